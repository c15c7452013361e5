/*
 * Runs a timed inspection exercise in which the player marks the same 30 slides as pass or fail
 * twice per round, across three sections. Part one shows them in slide order and part two in the
 * shuffled order held in randomNumbers, and every answer is stored as a SlideDetail at its slide
 * index. After part two, ResultsCalculators folds both parts into a RoundDetail. Modal canvases
 * then carry the flow onward: name, section start, halfway, diagnosis, advice, compare, final
 * report. The shared counters sectionNumber, roundNumber and partNumber decide which modal follows
 * each click, and playerData keeps the scores that ReportGenerator prints.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public Text gameTimer;
    public Image slideImage;
    public Text sectionAdviceMessage;
    public Button passButton;
    public Button failButton;
    public GameObject nameModal;
    public InputField introFullNameInput;
    public Button nameModalButton;
    public GameObject sectionStartModal;
    public Text sectionStartTitle;
    public Text sectionStartAdviceText;
    public Button starterStartButton;
    public GameObject halfWayModal;
    public Button halfwayStartButton;
    public GameObject diagnosisResultsModal;
    public Text accuracyText;
    public Text repeatText;
    public Text classText;
    public Text speedText;
    public Text tendencyText;
    public Button diagnoseResultsButton;
    public GameObject diagnosisAdviceModal;
    public Text advicePanelText;
    public Button diagnoseAdviceButton;
    public GameObject compareResultsPassModal;
    public Text compareResultsPassText;
    public Button compareResultsPassButton;
    public GameObject compareResultsFailModal;
    public Text compareResultsFailText;
    public Button compareResultsFailButton;
    public GameObject compareResultsFinalModal;
    public InputField finalNameInput;
    public Text finalFileSavePath;
    public Button finalGenerateReportsButton;
    public Text successMessage;
    public Button closeFinalPageButton;
    public Canvas closeFinalButtonPanel;
    public GameObject timeOutModal;
    public Button timeOutButton;
    /// <summary>
    /// Seconds allowed for one part: StartSection resets the countdown to it, and ScoreRecorder
    /// measures elapsed time as roundTime minus remainingSeconds.
    /// </summary>
    public float roundTime;

    /// <summary>
    /// A permutation of 0 to 29 that sets the part-two slide order. It is rebuilt at load and after
    /// the diagnosis advice, but kept through failed repeats and into the next section.
    /// </summary>
    int[] randomNumbers;
    /// <summary>
    /// Ranges over 0 to 2 and indexes sectionResults, the rows of playerData and the slide resource
    /// names.
    /// </summary>
    int sectionNumber;
    /// <summary>
    /// A value of 1 marks the diagnosis attempt; later values are repeats, each compared against
    /// the stored first-round accuracy.
    /// </summary>
    int roundNumber;
    /// <summary>
    /// A value of 1 means ordered slides and 2 means shuffled slides; HalfwayModalClose is the only
    /// place that sets 2.
    /// </summary>
    int partNumber;
    bool gameInPlay;
    float timeStamp;
    float remainingSeconds;
    /// <summary>
    /// Elapsed seconds at the previous answer, so each SlideDetail can hold the time spent on its
    /// own slide; StartSection sets it back to 0 for every part.
    /// </summary>
    double timeStampLast;

    /// <summary>
    /// Position within the current part, from 0 to 29. In part two it indexes randomNumbers, not
    /// the slide itself.
    /// </summary>
    int slideCount = 0;

    /// <summary>
    /// Both arrays are indexed by slide number, so entry j of each refers to the same image. They
    /// are replaced only when a part one starts.
    /// </summary>
    SlideDetail[] part1Details;
    SlideDetail[] part2Details;

    RoundDetail currentRoundDetail;

    /// <summary>
    /// Row is the section. Column 0 holds the first-round result, stored after the advice modal;
    /// column 1 holds the round that improved on it. Failed repeats are not stored.
    /// </summary>
    RoundDetail[,] playerData;

    string playerName;
    string firstName;

    /// <summary>
    /// Expected answer for each section and slide. An answer counts as correct when the button's
    /// value (pass sends true, fail sends false) equals the entry. ResultsCalculators keeps its own
    /// copy for classification.
    /// </summary>
    bool[][] sectionResults = new[]
    {
        //blister
        new[] { true, true, false, true, false, true, false, false, false, false, false, false, false, true, false, true, false, true, true, true, false, true, true, true, true, false, false, false, true, true},
        //clothespins
        new[] { false, true, false, true, true, false, true, false, true, true, false, false, true, true, false, true, true, false, false, true, false, true, true, false, true, false, false, false, false, true},
        //startful
        new[] { true, false, true, true, true, true, true, false, false, false, true, false, false, false, false, false, true, false, true, true, true, true, true, false, false, true, false, false, true, false}
    };

    //Use this for initialization
    void OnLevelWasLoaded()
    {
        // Sets up a fresh session after the scene loads and ends by opening the name modal;
        // nothing plays until the later modals call StartSection.
        randomNumbers = ResultsCalculators.GetRandomList(30);
        playerData = new RoundDetail[3, 2];

        passButton.onClick.AddListener(() => { PassButtonClicked(); });
        failButton.onClick.AddListener(() => { FailButtonClicked(); });
        nameModalButton.onClick.AddListener(() => { IntroNameModalButton(); });
        starterStartButton.onClick.AddListener(() => { SectionStartModalClose(); });
        halfwayStartButton.onClick.AddListener(() => { HalfwayModalClose(); });
        diagnoseResultsButton.onClick.AddListener(() => { DiagnoseResultsModalClose(); });
        diagnoseAdviceButton.onClick.AddListener(() => { DiagnoseAdviceModalClose(); });
        compareResultsPassButton.onClick.AddListener(() => { CompareResultsPassModalClose(); });
        compareResultsFailButton.onClick.AddListener(() => { CompareResultsFailModalClose(); });
        finalGenerateReportsButton.onClick.AddListener(() => { GenerateReportsButtonClick(); });
        closeFinalPageButton.onClick.AddListener(() => { CloseToMenu(); });
        timeOutButton.onClick.AddListener(() => { TimeOutModalClose(); });

        sectionNumber = 0;
        roundNumber = 1;
        partNumber = 1;

        IntroNameModalEnabler();
    }   

    // Update is called once per frame
    void Update()
    {
        // The countdown only ticks while time remains and a part is in play, so it stays frozen
        // while modals are open.
        if (remainingSeconds > 0 && gameInPlay==true)
        {
            remainingSeconds -= Time.deltaTime;
            timeStamp = roundTime - remainingSeconds;
            // The "00" format rounds to whole seconds and keeps two digits, e.g. 7.6 shows as
            // "08".
            gameTimer.text = remainingSeconds.ToString("00");

            // Below 6 seconds the timer turns red, from 6 up to 11 it turns yellow, e.g. 8.2 is
            // yellow; otherwise it is white.
            if (remainingSeconds < 6f)
            {
                gameTimer.color = Color.red;
            }
            else if (remainingSeconds < 11f)
            {
                gameTimer.color = Color.yellow;
            }
            else
            {
                gameTimer.color = Color.white;
            }
        }
        // Once the countdown drops below zero the part stops. Closing the timeout modal sets
        // partNumber to 1, so the round restarts from part one and its answers are discarded.
        if (remainingSeconds < 0 && gameInPlay == true)
        {
            gameInPlay = false;
            TimeOutModalEnabler();
        }
    }

    //Load the first slide in the section
    public void StartSection(int sectionNo)
    {
        // Resets the per-part state; timeStampLast back at 0 makes the first answer's duration
        // count from the start of the part.
        slideCount = 0;
        gameInPlay = true;
        timeStampLast = 0;
        gameTimer.text = roundTime.ToString("00");
        remainingSeconds = roundTime;
        sectionAdviceMessage.text = ResultsCalculators.GetSectionAdvice(sectionNo);

        // Only part one allocates both arrays. That way a restarted round drops its old answers,
        // while part two keeps part one's entries and fills part2Details.
        if (partNumber == 1)
        {
            part1Details = new SlideDetail[30];
            part2Details = new SlideDetail[30];
            slideImage.sprite = Resources.Load<Sprite>("slides/s" + sectionNo + "pic0");
        }
        else
        {
            // Part two opens on randomNumbers[0], which matches slideCount 0 in NextSlide and
            // ScoreRecorder.
            slideImage.sprite = Resources.Load<Sprite>("slides/s" + sectionNo + "pic" + randomNumbers[0]);
        }
    }

    //Handles pass button click
    void PassButtonClicked()
    {
        ButtonPressHandler(true);        
    }

    //Handles fail button click
    void FailButtonClicked()
    {
        ButtonPressHandler(false);
    }

    //Determines what happens when button is clicked
    void ButtonPressHandler(bool enteredValue)
    {
        // Positions 0 to 28 record and advance; position 29 is the thirtieth slide and ends the
        // part. The answer is recorded before slideCount changes, so it is filed under the slide
        // that was on screen.
        if (slideCount < 29)
        {
            ScoreRecorder(enteredValue);
            slideCount++;
            NextSlide();
        }
        else
        {
            ScoreRecorder(enteredValue);

            //end of round
            gameInPlay = false;

            if (partNumber == 1)
            {
                halfWayModal.GetComponent<Canvas>().enabled = true;
            }
            else
            {
                // Both arrays are now complete, since part one and part two each filled all 30
                // slide indices.
                currentRoundDetail = ResultsCalculators.GenerateRoundScores(part1Details, part2Details, sectionNumber);

                // The first round always goes to diagnosis. A repeat passes only if its accuracy
                // is strictly higher than column 0, so 75 against 75 goes to the fail modal.
                if (roundNumber == 1) //This is the first attempt
                {
                    DiagnoseResultsModalEnabler();
                }
                else if (currentRoundDetail.accuracyScore > playerData[sectionNumber, 0].accuracyScore) //round 2 improved skill
                {
                    // Sections 0 and 1 lead to the pass modal and the next section; section 2 ends
                    // the session with the final modal.
                    if (sectionNumber < 2)
                    {
                        CompareRoundsPassModalEnabler();
                    }
                    else //final pass modal
                    {
                        CompareRoundsFinalModalEnabler();
                    }
                }
                else //round 2 didn't improve skill
                {
                    CompareRoundsFailModalEnabler();
                }
            }
        }
    }

    //Enables the next slide in the section
    void NextSlide()
    {
        if (partNumber == 1)
        {
            // Resource paths take the form "slides/s{section}pic{n}"; e.g. section 1 in part two
            // with randomNumbers[3] = 17 loads "slides/s1pic17".
            string path = "slides/s" + sectionNumber + "pic" + slideCount;
            Sprite nextSlide = Resources.Load<Sprite>(path);
            slideImage.sprite = nextSlide;
        }
        else
        {
            string path = "slides/s" + sectionNumber + "pic" + randomNumbers[slideCount];
            Sprite nextSlide = Resources.Load<Sprite>(path);
            slideImage.sprite = nextSlide;
        } 
    }

    //Adds entry to the report lists
    void ScoreRecorder(bool enteredValue)
    {
        if (partNumber == 1)
        {
            // In part one the position equals the slide index.
            bool truth = sectionResults[sectionNumber][slideCount];
            bool correct;

            if(truth == enteredValue)
            {
                correct = true;
            }
            else
            {
                correct = false;
            }

            // Example: with roundTime 60 and 52.5 seconds left, timeFromStart is 7.5; if the
            // previous answer came at 4.0, timeFromLast is 3.5.
            double timeFromStart = Convert.ToDouble(roundTime) - Convert.ToDouble(remainingSeconds);
            double timeFromLast = timeFromStart - timeStampLast;

            part1Details[slideCount] = new SlideDetail(correct, timeFromStart, timeFromLast);
            timeStampLast = timeFromStart;
        }
        else
        {
            // Maps the position to the slide actually shown, so part2Details[j] lines up with
            // part1Details[j] whatever the order.
            bool truth = sectionResults[sectionNumber][randomNumbers[slideCount]];
            bool correct;

            if (truth == enteredValue)
            {
                correct = true;
            }
            else
            {
                correct = false;
            }

            double timeFromStart = Convert.ToDouble(roundTime) - Convert.ToDouble(remainingSeconds);
            double timeFromLast = timeFromStart - timeStampLast;

            part2Details[randomNumbers[slideCount]] = new SlideDetail(correct, timeFromStart, timeFromLast);
            timeStampLast = timeFromStart;
        }
    }

    //Modal Enables
    void IntroNameModalEnabler()
    {
        nameModal.GetComponent<Canvas>().enabled = true;
    }

    void SectionStartModalEnabler()
    {
        // Any round after the first gets the repeat wording. Titles are 1-based, e.g.
        // sectionNumber 0 shows "Section 1".
        if (roundNumber > 1)
        {
            sectionStartTitle.text = "Repeat of Section " + (sectionNumber + 1);
            sectionStartAdviceText.text = "Try applying your custom training advice as you repeat this section again.  \n\nOnce again the inspection acceptance criteria for this section is:\n\n" + ResultsCalculators.GetSectionAdvice(sectionNumber);
        }
        else
        {
            sectionStartTitle.text = "Section " + (sectionNumber + 1);
            sectionStartAdviceText.text = "The inspection acceptance criteria for this section is:\n\n" + ResultsCalculators.GetSectionAdvice(sectionNumber);
        }
        

        sectionStartModal.GetComponent<Canvas>().enabled = true;
    }

    void DiagnoseResultsModalEnabler()
    {
        // Convert.ToInt32 rounds to the nearest integer, e.g. 43 correct answers out of 60 gives
        // 71.67, shown as 72%.
        accuracyText.text = "Accuracy Score: " + Convert.ToInt32(currentRoundDetail.accuracyScore) + "%";
        repeatText.text = "Repeatability Score: " + Convert.ToInt32(currentRoundDetail.repeatScore) + "%";
        classText.text = "Classification: You are an " + currentRoundDetail.classifyText;
        speedText.text = "When looking at a part you have " + currentRoundDetail.speedText;

        // A tendency score of exactly 0 falls into the "correctly" message.
        if(currentRoundDetail.tendencyScore < 0)
        {
            tendencyText.text = "You have a tendency to change your mind and incorrectly evaluate the part when looking at it for a second time";
        }
        else
        {
            tendencyText.text = "You have a tendency to change your mind and correctly evaluate the part when looking at it for a second time";
        }

        diagnosisResultsModal.GetComponent<Canvas>().enabled = true;
    }

    void DiagnoseAdviceModalEnabler()
    {
        // GetAdvice receives the rounded accuracy and the exact classification and speed strings
        // it compares against.
        advicePanelText.text = ResultsCalculators.GetAdvice(Convert.ToInt32(currentRoundDetail.accuracyScore), currentRoundDetail.classifyText, currentRoundDetail.speedText, currentRoundDetail.tendencyScore);

        diagnosisAdviceModal.GetComponent<Canvas>().enabled = true;
    }

    void CompareRoundsPassModalEnabler()
    {
        // Writes the improving round into column 1 after the text has read column 0 for the
        // initial score.
        compareResultsPassText.text = "Well done " + firstName + " you successfully improved your assessment skills.\n\nInitial Accuracy Score: " + Convert.ToInt32(playerData[sectionNumber, 0].accuracyScore) + "%" + "\nLatest Accuracy Score: " + Convert.ToInt32(currentRoundDetail.accuracyScore) + "%";
        playerData[sectionNumber, 1] = currentRoundDetail;
        compareResultsPassModal.GetComponent<Canvas>().enabled = true;
    }

    void CompareRoundsFailModalEnabler()
    {
        // Leaves playerData untouched, so only an improving repeat ever reaches column 1.
        compareResultsFailText.text = "Sorry " + firstName + " you failed to improve your accuracy. Please try again trying to implement the advice you were given.\n\nInitial Accuracy Score: " + Convert.ToInt32(playerData[sectionNumber, 0].accuracyScore) + "%" + "\nLatest Accuracy Score: " + Convert.ToInt32(currentRoundDetail.accuracyScore) + "%";
        compareResultsFailModal.GetComponent<Canvas>().enabled = true;
    }

    void CompareRoundsFinalModalEnabler()
    {
        // The last section's improving round completes playerData, which is the array
        // ReportGenerator reads for all three sections.
        playerData[sectionNumber, 1] = currentRoundDetail;
        finalNameInput.text = playerName;
        compareResultsFinalModal.GetComponent<Canvas>().enabled = true;
    }

    void TimeOutModalEnabler()
    {
        timeOutModal.GetComponent<Canvas>().enabled = true;
    }
    //Button Clicks

    void IntroNameModalButton()
    {
        // Empty input keeps the name modal open, so the session cannot start without a name.
        if (introFullNameInput.text != string.Empty)
        {
            //Sets the player name
            playerName = introFullNameInput.text;

            //Sets the player first name
            string[] splitNames = playerName.Split(' ');
            // The first name is the text before the first space, e.g. "Ann Lee" gives "Ann"; a
            // single word keeps the whole name.
            if (splitNames.Length > 1)
            {
                firstName = splitNames[0];
            }
            else
            {
                firstName = playerName;
            }

            //Close the modal
            nameModal.GetComponent<Canvas>().enabled = false;

            //Open Next Modal
            SectionStartModalEnabler();
        }
    }

    void SectionStartModalClose()
    {
        Debug.Log(firstName);

        //Close the modal
        sectionStartModal.GetComponent<Canvas>().enabled = false;

        //Start
        StartSection(sectionNumber);
    }

    void HalfwayModalClose()
    {
        partNumber = 2;

        //Close the modal
        halfWayModal.GetComponent<Canvas>().enabled = false;

        //Start
        StartSection(sectionNumber);
    }

    void DiagnoseResultsModalClose()
    {
        //Close the modal
        diagnosisResultsModal.GetComponent<Canvas>().enabled = false;

        //Open Next Modal
        DiagnoseAdviceModalEnabler();
    }

    /// <summary>
    /// Ends the diagnosis. The section is replayed as round two from part one, with a new part-two
    /// order.
    /// </summary>
    void DiagnoseAdviceModalClose()
    {
        //stores the diagnose results
        playerData[sectionNumber, 0] = currentRoundDetail;

        //clears the current round detail
        currentRoundDetail = null;

        //prepares random numbers for second round
        randomNumbers = ResultsCalculators.GetRandomList(30);

        //advances round number
        roundNumber = 2;

        //resets part number
        partNumber = 1;

        //Close the modal
        diagnosisAdviceModal.GetComponent<Canvas>().enabled = false;

        //Open Next Modal
        SectionStartModalEnabler();
    }

    /// <summary>
    /// Moves to the next section's first round; randomNumbers is not rebuilt, so its part two
    /// reuses the previous order.
    /// </summary>
    void CompareResultsPassModalClose()
    {
        //resets round number
        roundNumber = 1;

        //advances section number
        sectionNumber++;

        //resets part number
        partNumber = 1;

        //Close the modal
        compareResultsPassModal.GetComponent<Canvas>().enabled = false;

        //Open Next Modal
        SectionStartModalEnabler();
    }

    /// <summary>
    /// The next round replays the same section with the same part-two order. roundNumber only
    /// matters as 1 versus more than 1.
    /// </summary>
    void CompareResultsFailModalClose()
    {
        //advances round number
        roundNumber++;

        //resets part number
        partNumber = 1;

        //Close the modal
        compareResultsFailModal.GetComponent<Canvas>().enabled = false;

        //Open Next Modal
        SectionStartModalEnabler();
    }

    /// <summary>
    /// Restarts the current round from part one; roundNumber is unchanged, so a timed-out repeat is
    /// still judged against column 0.
    /// </summary>
    void TimeOutModalClose()
    {
        //resets part number
        partNumber = 1;

        //Close the modal
        timeOutModal.GetComponent<Canvas>().enabled = false;

        //Open Next Modal
        SectionStartModalEnabler();
    }

    void GenerateReportsButtonClick()
    {
        // Takes the name from the final input, which starts as the intro name but can be edited
        // before the files are written.
        string activeName = finalNameInput.text;

        string savePath = ReportGenerator.GenerateCertificate(activeName, playerData);

        if (savePath == null)
        {
            successMessage.text = "The Report and Certificate could not be generated. Please close any open copies of them and try again.";
        }
        else
        {
            successMessage.text = "Report and Certificate have been successfully generated, and can be found in the documents folder of this computer at the location below:\n" + savePath;
        }
        // The close panel appears whether or not the files were written.
        closeFinalButtonPanel.GetComponent<Canvas>().enabled = true;
        // Disabled after a click that wrote the files so they are written only once per visit.
        finalGenerateReportsButton.interactable = savePath == null;
    }

    void CloseToMenu()
    {
        compareResultsFinalModal.GetComponent<Canvas>().enabled = false;
        // Leaves the session by loading the menu scene by name, and the next load runs
        // OnLevelWasLoaded again.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main Menu");
    }


    //public class
    public class SlideDetail
    {
        /// <summary>
        /// One answer: whether it matched the expected value, seconds since the part began, and
        /// seconds since the previous answer.
        /// </summary>
        public bool isCorrect;
        public double timeFromStart;
        public double timeFromLastSlide;

        public SlideDetail(bool correct, double fromStart, double fromLast)
        {
            isCorrect = correct;
            timeFromStart = fromStart;
            timeFromLastSlide = fromLast;
        }

    }

    //public class
    public class RoundDetail
    {
        /// <summary>
        /// Keeps both answer arrays beside the derived scores. The sign of tendencyScore chooses
        /// the tendency text.
        /// </summary>
        public SlideDetail[] part1Details;
        public SlideDetail[] part2Details;

        public double accuracyScore;
        public double repeatScore;
        public string classifyText;
        public string speedText;
        public int tendencyScore;

        public RoundDetail(SlideDetail[] part1Det, SlideDetail[] part2Det, double accuracy, double repeat, string classify, string speed, int tendency)
        {
            part1Details = part1Det;
            part2Details = part2Det;
            accuracyScore = accuracy;
            repeatScore = repeat;
            classifyText = classify;
            speedText = speed;
            tendencyScore = tendency;
        }
    }
}
