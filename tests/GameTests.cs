/*
 * Plays the game through the same text commands a player would type, checking the licence count on
 * the menu, each modal, the round timer, the section flow and the PDF reports. Answer reads the
 * private right answers from GameManager by reflection, so a round can be scored to a chosen
 * percentage. Round and PassSection chain rounds together, with a first diagnosis round at 50% and
 * a repeat at 100%.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class GameTests
{
    [Fact]
    public void MenuCountsLicences()
    {
        Open(0);
        // With no licences left, the start button is disabled and licenseInfo opens the store
        // address.
        Assert.Equal("You currently have 0 licenses remaining.\n Click here to visit our website to purchase more.", Text("Text"));
        Assert.False(CanPress("gameStarter"));
        Do("press licenseInfo");
        Assert.Contains("OpenURL: http://vendor.example/store", Output.ToString());

        PlayerPrefs.SetInt("licNo", 1);
        // The frame lets the menu pick up the licence count that was just written.
        Engine.Frame(0);
        Assert.Equal("You currently have 1 licence Remaining.", Text("Text"));
        Assert.True(CanPress("gameStarter"));

        Open(3);
        Assert.Equal("You currently have 3 licences Remaining.", Text("Text"));
        Do("press licenseInfo");
        // With licences left, pressing licenseInfo opens no address.
        Assert.DoesNotContain("OpenURL", Output.ToString());
    }

    [Theory]
    [InlineData("openAbout", "About Modal", "cancelButton")]
    [InlineData("openQuit", "Quit Modal", "cancelButton")]
    [InlineData("gameStarter", "Start Modal", "closeButton")]
    [InlineData("openRegister", "Register Modal", "closeButton")]
    public void ModalOpensAndCloses(string opener, string modal, string closer)
    {
        Open(1);
        Do("press " + opener);
        Assert.True(Shown(modal));

        Do("press " + closer);
        Assert.False(Shown(modal));
        // Closing schedules the copy's removal after a delay, and one second of frames lets it
        // leave the roots.
        Do("wait 1");
        Assert.DoesNotContain(Engine.roots, r => r.name == modal);
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        var input = new StringReader("press openQuit\npress quitButton\nleft unread");
        Start.Run(input);
        // The quit clears the run flag before the third line is read, so that line is still in the
        // reader.
        Assert.Equal("left unread", input.ReadLine());
    }

    [Fact]
    public void StartUsesALicenceAndNeedsOne()
    {
        Open(0);
        Do("press gameStarter");
        // Without a licence, no copy of the start modal is spawned.
        Assert.DoesNotContain(Engine.roots, r => r.name == "Start Modal");

        Open(1);
        Do("press gameStarter", "press startButton");
        Assert.Equal(0, PlayerPrefs.GetInt("licNo"));
        Assert.True(Shown("nameModal"));
    }

    [Fact]
    public void TimerCountsDownAndTimesOut()
    {
        EnterGame("Ada");
        Do("press starterStartButton", "wait 1");
        // After 1 of 60 seconds the timer reads "59" in white, at 10 seconds left it turns yellow
        // and at 5 seconds left it turns red.
        Assert.Equal(("59", Color.white), Timer());
        Do("wait 49");
        Assert.Equal(("10", Color.yellow), Timer());
        Do("wait 5");
        Assert.Equal(("05", Color.red), Timer());

        // Pressing pass answers one slide only; the 6-second wait then runs the clock past zero.
        Do("press passButton", "wait 6");
        Assert.True(Shown("timeOutModal"));
        Do("press timeOutButton");
        Assert.Equal("Section 1", Text("sectionStartTitle"));
        Do("press starterStartButton");
        Assert.Equal("60", Timer().text);
        // After a restart the first half again shows slides 0 to 29 in order.
        Assert.Equal(Enumerable.Range(0, 30), Answer(30));
    }

    [Fact]
    public void PlayThroughRepeatsASectionUntilItImproves()
    {
        Open(1);
        Do("press gameStarter", "press startButton", "press nameModalButton");
        // With the name left empty, the name modal stays open.
        Assert.True(Shown("nameModal"));
        Do("type introFullNameInput Ada Lovelace", "press nameModalButton");
        Assert.Contains(ResultsCalculators.GetSectionAdvice(0), Text("sectionStartAdviceText"));

        Do("press starterStartButton");
        Assert.Equal(Enumerable.Range(0, 30), Answer(30));
        Assert.True(Shown("halfWayModal"));
        Do("press halfwayStartButton");
        List<int> shuffled = Answer(0);
        // The second half shows the same 30 slides in a shuffled order.
        Assert.NotEqual(Enumerable.Range(0, 30), shuffled);
        Assert.Equal(Enumerable.Range(0, 30), shuffled.OrderBy(i => i));
        // All 30 right in the first half and all 30 wrong in the second give 50% accuracy and 0%
        // repeatability.
        Assert.Equal("Accuracy Score: 50%", Text("accuracyText"));
        Assert.Equal("Repeatability Score: 0%", Text("repeatText"));
        Do("press diagnoseResultsButton");
        Assert.StartsWith("Accuracy Advice\nYour accuracy score demonstrates you have average", Text("advicePanelText"));
        Do("press diagnoseAdviceButton");
        Assert.Equal("Repeat of Section 1", Text("sectionStartTitle"));

        Round(30, 0);
        // A repeat that scores no better than the first round leads to the fail modal and another
        // repeat. Scoring 100% then passes.
        Assert.EndsWith("Initial Accuracy Score: 50%\nLatest Accuracy Score: 50%", Text("compareResultsFailText"));
        Do("press compareResultsFailButton");
        Round(30, 30);
        Assert.StartsWith("Well done Ada", Text("compareResultsPassText"));
        Do("press compareResultsPassButton");
        Assert.Equal("Section 2", Text("sectionStartTitle"));

        PassSection(1);
        PassSection(2);
        Assert.True(Shown("compareResultsFinalModal"));
        Assert.Equal("Ada Lovelace", Start.Find<InputField>("finalNameInput").text);
    }

    [Fact]
    public void GenerateReportsWritesBothPdfs()
    {
        EnterGame("Grace Hopper");
        PassSection(0);
        PassSection(1);
        PassSection(2);
        // Reports go under the home folder in a folder named after the player and today's date,
        // written MM-dd-yyyy.
        string folder = Environment.GetEnvironmentVariable("HOME") + "/Documents/Human Calibration/Grace Hopper (" + DateTime.Today.ToString("MM-dd-yyyy") + ")/";

        //A report that can't be written is told, and can be tried again.
        Directory.CreateDirectory(folder + "Report.pdf");
        Do("press finalGenerateReportsButton");
        Assert.StartsWith("The Report and Certificate could not be generated.", Text("successMessage"));
        Directory.Delete(folder + "Report.pdf");

        Do("press finalGenerateReportsButton");
        Assert.EndsWith("\n" + folder, Text("successMessage"));
        // After a successful write, the generate button can't be pressed again.
        Assert.False(CanPress("finalGenerateReportsButton"));
        Assert.Contains("(Grace Hopper)", PdfText(folder + "Certificate.pdf"));
        string report = PdfText(folder + "Report.pdf");
        Assert.Contains("(Section 3)", report);
        Assert.Contains("(Accuracy Score: 50%)", report);
        Assert.Contains("(Accuracy Score: 100%)", report);

        Do("press closeFinalPageButton");
        Assert.Equal("Main Menu", Engine.roots[0].name);
    }

    [Fact]
    public void EveryPressPlaysTheClick()
    {
        Open(1);
        Do("press openAbout", "press cancelButton");
        Assert.Equal(2, Regex.Matches(Output.ToString(), "PlayOneShot: click").Count);
    }

    static void EnterGame(string name)
    {
        Open(1);
        Do("press gameStarter", "press startButton", "type introFullNameInput " + name, "press nameModalButton");
    }

    //Answers the first diagnosis round at 50% and the repeat at 100%, which moves on.
    static void PassSection(int section)
    {
        Assert.Equal("Section " + (section + 1), Text("sectionStartTitle"));
        Round(30, 0);
        Do("press diagnoseResultsButton", "press diagnoseAdviceButton");
        Round(30, 30);
        // After the third section the final modal is shown and has no pass button, so "show" only
        // runs a command and its frame.
        Do(section < 2 ? "press compareResultsPassButton" : "show");
    }

    static void Round(int right1, int right2)
    {
        Do("press starterStartButton");
        Answer(right1);
        Do("press halfwayStartButton");
        Answer(right2);
    }

    //Judges the 30 slides of a part, the first `right` of them correctly; returns the slides shown.
    static List<int> Answer(int right)
    {
        var game = Start.Find<GameManager>("GameManager");
        // The private field holds, for each section, the right answer for each slide index.
        var truth = (bool[][])typeof(GameManager).GetField("sectionResults", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        var shown = new List<int>();
        for (int k = 0; k < 30; k++)
        {
            // Slide sprites are blank placeholders named after their resource path, so the regex
            // reads the section and slide index from the sprite's name.
            Match slide = Regex.Match(Start.Find<Image>("slideImage").sprite.name, @"^slides/s(\d)pic(\d+)$");
            int section = int.Parse(slide.Groups[1].Value), index = int.Parse(slide.Groups[2].Value);
            shown.Add(index);
            // A pass press is right exactly when the slide's truth is true, so the comparison
            // picks the right answer for the first `right` slides and the wrong answer for the
            // rest. Half a second per slide keeps a 30-slide part at 15 seconds, inside the
            // 60-second round.
            Do("wait 0.5", truth[section][index] == k < right ? "press passButton" : "press failButton");
        }
        return shown;
    }

    static (string text, Color color) Timer()
    {
        Text timer = Start.Find<Text>("gameTimer");
        return (timer.text, timer.color);
    }

    static string PdfText(string file)
    {
        // The raw content stream of page 1 holds its text as PDF string literals in parentheses,
        // which is why the asserts wrap their text in "( )".
        return Encoding.ASCII.GetString(new PdfReader(file).GetPageContent(1));
    }
}
