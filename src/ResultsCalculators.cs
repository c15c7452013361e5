/*
 * Provides the static scoring helpers for GameManager. GetRandomList supplies the part-two slide
 * order. GenerateRoundScores turns two aligned arrays of 30 answers into accuracy, repeatability,
 * a rejector class, a speed label and a tendency score. GetSectionAdvice and GetAdvice map a
 * section index or those results to fixed text. The strings GenerateRoundScores produces are the
 * same strings GetAdvice compares against, so changing either side changes which advice is shown.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ResultsCalculators : MonoBehaviour
{
    /// <summary>
    /// Expected answer for each section and slide, laid out like GameManager's table; here it is
    /// read only to sort mistakes into rejector classes.
    /// </summary>
    static bool[][] sectionResults = new[]
    {
        //blister
        new[] { true, true, false, true, false, true, false, false, false, false, false, false, false, true, false, true, false, true, true, true, false, true, true, true, true, false, false, false, true, true},
        //clothespins
        new[] { false, true, false, true, true, false, true, false, true, true, false, false, true, true, false, true, true, false, false, true, false, true, true, false, true, false, false, false, false, true},
        //startful
        new[] { true, false, true, true, true, true, true, false, false, false, true, false, false, false, false, false, true, false, true, true, true, true, true, false, false, true, false, false, true, false}
    };

    /// <summary>
    /// Draws without replacement, so the result is a permutation of 0 to listLength-1, e.g. length
    /// 3 might give 2, 0, 1. A length of 0 returns an empty array.
    /// </summary>
    public static int[] GetRandomList(int listLength)
    {
        List<int> numberList = new List<int>();
        int[] randomArray = new int[listLength];

        for (int i = 0; i < listLength; i++)
        {
            numberList.Add(i);
        }
        Debug.Log(numberList.Count);

        for (int i = 0; i < listLength; i++)
        {
            // Unity's integer Random.Range excludes its maximum, so the index always falls within
            // the shrinking list.
            int index = Random.Range(0, numberList.Count);
            randomArray[i] = numberList[index];
            numberList.RemoveAt(index);
        }

        return randomArray;
    }

    /// <summary>
    /// Expects 30 non-null entries in each array, where index j in both refers to the same slide.
    /// </summary>
    public static GameManager.RoundDetail GenerateRoundScores(GameManager.SlideDetail[] part1Det, GameManager.SlideDetail[] part2Det, int sectionNo)
    {
        double correctCount1 = 0;
        double correctCount2 = 0;
        double identicalCount = 0;
        for (int j = 0; j < 30; j++)
        {
            // A slide counts as identical when its correctness matches in both parts; because the
            // expected answer is fixed, this also means the same button was chosen.
            if (part1Det[j].isCorrect)
            {
                correctCount1++;
                if (part2Det[j].isCorrect)
                {
                    identicalCount++;
                }
            }
            else if (!part2Det[j].isCorrect)
            {
                identicalCount++;
            }

            if (part2Det[j].isCorrect)
            {
                correctCount2++;
            }
        }
        // Example: 24 correct in part one and 21 in part two give 45/60, which is 75.
        double accuracy = (((correctCount1 + correctCount2) / 60) * 100);
        // Example: matching correctness on 27 of the 30 slides gives 90.
        double repeatability = ((identicalCount / 30) * 100);

        double rejectBias1 = 0;
        double rejectBias2 = 0;
        string classificationText = string.Empty;
        for (int j = 0; j < 30; j++)
        {
            // A mistake on a slide expected to pass means it was failed, adding 1; a mistake on a
            // slide expected to fail means it was passed, subtracting 1.
            if (sectionResults[sectionNo][j])
            {
                if (!part1Det[j].isCorrect)
                {
                    rejectBias1++;
                }
                if (!part2Det[j].isCorrect)
                {
                    rejectBias2++;
                }
            }
            else
            {
                if (!part1Det[j].isCorrect)
                {
                    rejectBias1--;
                }
                if (!part2Det[j].isCorrect)
                {
                    rejectBias2--;
                }

            }
        }
        // Example: 3 wrong fails and 5 wrong passes give -2, hence Under Rejector; a total of 0
        // counts as Over Rejector.
        if (rejectBias1 + rejectBias2 < 0)
        {
            classificationText = ("Under Rejector");
        }
        else
        {
            classificationText = ("Over Rejector");
        }

        double slowCount1 = 0;
        double slowCount2 = 0;
        double slowCount3 = 0;
        string speedText = string.Empty;
        for (int j = 0; j < 30; j++)
        {
            // Sums per-slide durations, so each average is the mean time spent on one slide.
            slowCount1 = slowCount1 + part1Det[j].timeFromLastSlide;
            slowCount2 = slowCount2 + part2Det[j].timeFromLastSlide;
            slowCount3 = slowCount3 + part1Det[j].timeFromLastSlide + part2Det[j].timeFromLastSlide;
        }
        double avgFirstGlanceSpeed = slowCount1 / 30;
        double avgSecondGlanceSpeed = slowCount2 / 30;
        double avgTotalSpeed = slowCount3 / 60;
        // Part one counts as the slower pass when its average exceeds the overall mean. Example: 3
        // s against 2 s per slide makes the mean 2.5, so part one is slower, and with 25 correct
        // against 22 the result is Slow Accuracy. When the correct counts are equal the result is
        // Fast Accuracy.
        if (avgFirstGlanceSpeed > avgTotalSpeed)
        {
            if (correctCount1 > correctCount2)
            {
                speedText = ("Slow Accuracy");
            }
            else
            {
                speedText = ("Fast Accuracy");
            }
        }
        else
        {
            if (correctCount2 > correctCount1)
            {
                speedText = ("Slow Accuracy");
            }
            else
            {
                speedText = ("Fast Accuracy");
            }
        }

        int score = 0;
        for (int j = 0; j < 30; j++)
        {
            // Each slide right in part one and wrong in part two subtracts 1, and each the other
            // way round adds 1. Example: 2 lost and 5 gained give 3.
            if (part1Det[j].isCorrect && !part2Det[j].isCorrect)
            {
                score--;
            }
            else if (!part1Det[j].isCorrect && part2Det[j].isCorrect)
            {
                score++;
            }
        }

        return new GameManager.RoundDetail(part1Det, part2Det, accuracy, repeatability, classificationText, speedText, score);
    }

    /// <summary>
    /// Indices 0 to 2 have criteria text; any other index returns an empty string.
    /// </summary>
    public static string GetSectionAdvice(int sectionNo)
    {
        string advice;
        switch (sectionNo)
        {
            case 0:
                advice = "The confectionaries with bright colours and fairly good print are acceptable. Reject all else.";
                break;
            case 1:
                advice = "Brand new clothes pins in good working order are acceptable. Reject all else.";
                break;
            case 2:
                advice = "Stones with less white than color and lines running fairly end to end are acceptable. Reject all else";
                break;
            default:
                advice = string.Empty;
                break;
        }
        return advice;
    }

    public static string GetAdvice(int accuracy, string classifyText, string speedText, int tendency)
    {
        string accuracyAdvice = "Accuracy Advice\n";
        string classificationAdvice = "Classification Advice\n";
        string speedAdvice = "Speed Advice\n";
        string tendencyAdvice = "Tendency Advice\n";

        //Determines the advice based on accuracy score
        if (accuracy < 49)
        {
            // This text covers a rounded accuracy of up to 48; 49 to 89 gets the middle text and
            // 90 and above the last, e.g. 72 is middle.
            accuracyAdvice += "Random guessing will yield results in the 45% to 55% range generally. If you require glasses, please use them in your next attempt. If you are tired please try again when you are better rested. Please review the inspection accept/reject criteria more closely on your next attempt.";
        }
        else if (accuracy < 90)
        {
            accuracyAdvice += "Your accuracy score demonstrates you have average to good inspection skills. Please read the corrections carefully to understand your specific inspection 'personality'.";
        }
        else
        {
            accuracyAdvice += "Your accuracy score demonstrates you have superior inspection skills. Please read the corrections carefully to understand your specific inspection 'personality'.";
        }

        //Determines the advice based on how you responded to the first two glances (This matters more in the second attempt)
        if (classifyText == "Under Rejector")
        {
            // Matches only the exact "Under Rejector" string; any other value gets the
            // over-rejector text.
            classificationAdvice += "You have the tendancy to be lenient when you hesitate.  Under rejection is one of the most direct causes of customer complaints. 100% of the time when you hesitate on a part it is a bad part and should be rejected.  Reject all parts you are unsure of.";
        }
        else
        {
            classificationAdvice += "You have the tendancy to be overly critical when you hesitate and are unsure of the acceptability of a part.  Over rejection is one of the direct causes of high internal rejects. 100% of the time when you hesitate on a part it is a good part and should be accepted.  Accept all parts you are unsure of.";
        }

        //Determines the advice on how long you looked at the parts before making a decision (applies to both attempts)
        if (speedText == "Slow Accuracy")
        {
            // Matches only the exact "Slow Accuracy" string; any other value gets the fast text.
            speedAdvice += "Quick decisions are not good for your accuracy.  When you fully inspect the part your accuracy is higher. If you do not know whether the part is acceptable or rejectable right away,have a closer look and apply the over/under rule that is specific to you if you are still not sure.";
        }
        else
        {
            speedAdvice += "You have a higher accuracy with parts you decided to accept or reject immediately. Your accuracy goes done the longer you look at a part. If you do not know whether the part is acceptable or rejectable right away, stop looking at the part and apply the over/under rule that is specific to you.";
        }

        //Determines the advice on how long you looked at the parts before making a decision (only applies to second attempt)
        if (tendency < 0)
        {
            // A tendency of exactly 0 gets the second-time text.
            tendencyAdvice += "Your accuracy is higher the first time you inspect a part. You must control your self doubt.  When hesitating apply the over/under rule specific to you.";
        }
        else
        {
            tendencyAdvice += "Your accuracy is higher the second time you inspect a part. Focus while inspecting, distraction is lowering your scores.  When hesitating apply the over/under rule specific to you.";
        }

        // Joins the four blocks with blank lines between them; the result also ends with two
        // newlines.
        string activeAdvice = accuracyAdvice + "\n\n";
        activeAdvice += classificationAdvice + "\n\n";
        activeAdvice += speedAdvice + "\n\n";
        activeAdvice += tendencyAdvice + "\n\n";

        return activeAdvice;
    }
}
