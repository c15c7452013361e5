/*
 * Runs the game from text commands instead of a screen. Run registers the two scene builders with
 * Engine, loads the menu and runs one frame. Each input line then goes to Do, which acts on the
 * scene and ends with a frame in which game time does not move. Press and type reach objects by
 * name through Find. The builders give each object the name of the script field it fills, so those
 * names are what commands use. Modals are GameObjects with a Canvas, and a modal counts as hidden
 * while that canvas is disabled.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Does the engine's part: builds the "Main Menu" and "Game Page" scenes, names each object after
//the field that it fills, then runs typed commands, one a line, with the stand-in's player loop.
public static class Start
{
    /// <summary>
    /// A wait is split into frames of at most a tenth of a second each. For example, wait 0.25
    /// gives Ceiling(2.5) = 3 frames of about 0.083 seconds.
    /// </summary>
    const int FramesPerSecond = 10;

    /// <summary>
    /// This clip belongs to no scene object. Instantiate remaps only references that point inside
    /// the copied tree, so every copied button keeps pointing at this one clip.
    /// </summary>
    static readonly AudioClip click = new AudioClip { name = "click" };

    public static void Main()
    {
        Run(Console.In);
    }

    //Ends on Application.Quit or at the end of the input.
    public static void Run(TextReader input)
    {
        bool running = true;
        // The lambda captures the local flag. Pressing the quit button raises quitting, which
        // clears the flag, and the loop stops before it reads another line.
        Application.quitting += () => running = false;
        Engine.AddScene("Main Menu", MainMenu);
        Engine.AddScene("Game Page", GamePage);
        SceneManager.LoadScene("Main Menu");
        // Runs Start on the menu's behaviours before the first command, without moving game time.
        Engine.Frame(0);

        string line;
        // running is tested before ReadLine, so the line after a quit is left unread in the
        // reader.
        while (running && (line = input.ReadLine()) != null)
        {
            Do(line);
        }
    }

    //Runs one command, then a frame in which game time does not move.
    public static void Do(string line)
    {
        // Only the first space splits the line, so the rest keeps its own spaces. For example,
        // "type introFullNameInput Ada Lovelace" gives the command "type" and the rest
        // "introFullNameInput Ada Lovelace".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        try
        {
            switch (words[0])
            {
                case "press":
                    Button button = Find<Button>(rest);
                    // Find gives null when no object has the name. Press gives false when the
                    // button is not interactable or is hidden. Both cases print the same refusal.
                    Console.WriteLine(button != null && button.Press() ? "pressed " + rest : rest + " can't be pressed");
                    break;
                case "type":
                    // Splits the rest again: the field name, then the text with its spaces kept.
                    string[] field = rest.Split(' ', 2);
                    InputField input = Find<InputField>(field[0]);
                    // A field can be typed into only while it is shown, the same rule that applies
                    // to a press.
                    if (input != null && Engine.Shown(input.gameObject))
                    {
                        // "type NAME" with no text clears the field.
                        input.text = field.Length > 1 ? field[1] : string.Empty;
                    }
                    else
                    {
                        Console.WriteLine(field[0] + " can't be typed into");
                    }
                    break;
                case "copy":
                    GUIUtility.systemCopyBuffer = rest;
                    break;
                case "wait":
                    // InvariantCulture makes "0.5" parse the same in any locale. A malformed
                    // number throws, and the catch below prints the exception.
                    float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
                    // For example, wait 1 gives 10 frames of 0.1 seconds. Zero or a negative
                    // number gives no frames, so the division below never sees zero frames.
                    int frames = (int)Math.Ceiling(seconds * FramesPerSecond);
                    for (int i = 0; i < frames; i++)
                    {
                        Engine.Frame(seconds / frames);
                    }
                    break;
                case "show":
                    foreach (GameObject root in Engine.roots.ToList())
                    {
                        Show(root, string.Empty);
                    }
                    break;
                // A blank line does nothing, but the frame after the switch still runs.
                case "":
                    break;
                default:
                    Console.WriteLine("Commands: press NAME, type NAME TEXT, copy TEXT, wait SECONDS, show");
                    break;
            }
            // This frame lets new copies run Start and lets Update react to the command, while
            // timers keep their value.
            Engine.Frame(0);
        }
        catch (Exception e)
        {
            //As the engine's console does, the exception is printed and the game runs on.
            Console.WriteLine(e);
        }
    }

    //Prefers the object that a click can reach when several share the name.
    public static T Find<T>(string name) where T : Component
    {
        // Objects lists roots in the order they were loaded or spawned, with parents before
        // children, so found keeps that order.
        var found = Engine.Objects.Where(o => o.name == name).Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
        // For example, "cancelButton" exists in the About Modal prefab, which is outside the
        // scene, and in its spawned copy. The copy is shown, so it wins. When no match is shown,
        // the first match is returned, so a press on it still reports it can't be pressed.
        return found.FirstOrDefault(c => Engine.Shown(c.gameObject)) ?? found.FirstOrDefault();
    }

    //Prints what is on screen: the shown canvases with their texts, fields, buttons and slide.
    static void Show(GameObject obj, string indent)
    {
        // A disabled canvas hides its whole subtree, so none of its children are printed.
        if (obj.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled)
        {
            return;
        }
        string line = indent + obj.name;
        if (obj.GetComponent<Text>() is Text text)
        {
            line += ": \"" + text.text + "\" (" + text.color + ")";
        }
        if (obj.GetComponent<InputField>() is InputField input)
        {
            line += ": [" + input.text + "]";
        }
        if (obj.GetComponent<Image>() is Image image)
        {
            // A missing sprite leaves nothing after the colon.
            line += ": " + image.sprite?.name;
        }
        if (obj.GetComponent<Button>() is Button button)
        {
            line += button.interactable ? " (button)" : " (button, can't be pressed)";
        }
        Console.WriteLine(line);
        foreach (GameObject child in obj.children)
        {
            Show(child, indent + "  ");
        }
    }

    static GameObject[] MainMenu()
    {
        // The modal prefabs have no parent and are not returned with the menu. They stay out of
        // the scene until an opener instantiates a copy.
        GameObject menu = Modal(null, "Main Menu", true);
        MenuManager manager = menu.AddComponent<MenuManager>();
        manager.licenseInfo = NewButton(menu, "licenseInfo");
        // The licence message is a child named "Text" under the licenseInfo button.
        Add<Text>(manager.licenseInfo.gameObject, "Text");

        GameObject startModal = Modal(null, "Start Modal", true);
        StartModalFunctions start = startModal.AddComponent<StartModalFunctions>();
        start.startButton = NewButton(startModal, "startButton");
        start.closeButton = NewButton(startModal, "closeButton");
        // Of the four openers, only gameStarter is also stored on the manager.
        manager.gameStarter = Opener(menu, "gameStarter", startModal);

        GameObject registerModal = Modal(null, "Register Modal", true);
        RegisterModalFunctions register = registerModal.AddComponent<RegisterModalFunctions>();
        register.textLink = NewButton(registerModal, "textLink");
        register.codeInput = Add<InputField>(registerModal, "codeInput");
        register.pasteButton = NewButton(registerModal, "pasteButton");
        register.submitCode = NewButton(registerModal, "submitCode");
        register.closeButton = NewButton(registerModal, "closeButton");
        register.messagePanel = Add<Text>(registerModal, "messagePanel");
        Opener(menu, "openRegister", registerModal);

        GameObject aboutModal = Modal(null, "About Modal", true);
        aboutModal.AddComponent<AboutModalFunctions>().cancelButton = NewButton(aboutModal, "cancelButton");
        Opener(menu, "openAbout", aboutModal);

        GameObject quitModal = Modal(null, "Quit Modal", true);
        QuitModalFunctions quit = quitModal.AddComponent<QuitModalFunctions>();
        quit.quitButton = NewButton(quitModal, "quitButton");
        quit.cancelButton = NewButton(quitModal, "cancelButton");
        Opener(menu, "openQuit", quitModal);

        return new[] { menu };
    }

    static GameObject[] GamePage()
    {
        GameObject page = Modal(null, "GameManager", true);
        GameManager game = page.AddComponent<GameManager>();
        // Each round lasts 60 seconds of game time.
        game.roundTime = 60;
        game.gameTimer = Add<Text>(page, "gameTimer");
        game.slideImage = Add<Image>(page, "slideImage");
        game.sectionAdviceMessage = Add<Text>(page, "sectionAdviceMessage");
        game.passButton = NewButton(page, "passButton");
        game.failButton = NewButton(page, "failButton");

        // The game page's modals are its children and start with their canvas disabled, so they
        // and their buttons are hidden until the canvas is enabled.
        game.nameModal = Modal(page, "nameModal", false);
        game.introFullNameInput = Add<InputField>(game.nameModal, "introFullNameInput");
        game.nameModalButton = NewButton(game.nameModal, "nameModalButton");

        game.sectionStartModal = Modal(page, "sectionStartModal", false);
        game.sectionStartTitle = Add<Text>(game.sectionStartModal, "sectionStartTitle");
        game.sectionStartAdviceText = Add<Text>(game.sectionStartModal, "sectionStartAdviceText");
        game.starterStartButton = NewButton(game.sectionStartModal, "starterStartButton");

        game.halfWayModal = Modal(page, "halfWayModal", false);
        game.halfwayStartButton = NewButton(game.halfWayModal, "halfwayStartButton");

        game.diagnosisResultsModal = Modal(page, "diagnosisResultsModal", false);
        game.accuracyText = Add<Text>(game.diagnosisResultsModal, "accuracyText");
        game.repeatText = Add<Text>(game.diagnosisResultsModal, "repeatText");
        game.classText = Add<Text>(game.diagnosisResultsModal, "classText");
        game.speedText = Add<Text>(game.diagnosisResultsModal, "speedText");
        game.tendencyText = Add<Text>(game.diagnosisResultsModal, "tendencyText");
        game.diagnoseResultsButton = NewButton(game.diagnosisResultsModal, "diagnoseResultsButton");

        game.diagnosisAdviceModal = Modal(page, "diagnosisAdviceModal", false);
        game.advicePanelText = Add<Text>(game.diagnosisAdviceModal, "advicePanelText");
        game.diagnoseAdviceButton = NewButton(game.diagnosisAdviceModal, "diagnoseAdviceButton");

        game.compareResultsPassModal = Modal(page, "compareResultsPassModal", false);
        game.compareResultsPassText = Add<Text>(game.compareResultsPassModal, "compareResultsPassText");
        game.compareResultsPassButton = NewButton(game.compareResultsPassModal, "compareResultsPassButton");

        game.compareResultsFailModal = Modal(page, "compareResultsFailModal", false);
        game.compareResultsFailText = Add<Text>(game.compareResultsFailModal, "compareResultsFailText");
        game.compareResultsFailButton = NewButton(game.compareResultsFailModal, "compareResultsFailButton");

        game.compareResultsFinalModal = Modal(page, "compareResultsFinalModal", false);
        game.finalNameInput = Add<InputField>(game.compareResultsFinalModal, "finalNameInput");
        game.finalFileSavePath = Add<Text>(game.compareResultsFinalModal, "finalFileSavePath");
        game.finalGenerateReportsButton = NewButton(game.compareResultsFinalModal, "finalGenerateReportsButton");
        GameObject closePanel = Modal(game.compareResultsFinalModal, "closeFinalButtonPanel", false);
        // The nested panel's Canvas is handed over rather than its GameObject. Enabling that
        // canvas shows the success message and the close button.
        game.closeFinalButtonPanel = closePanel.GetComponent<Canvas>();
        game.successMessage = Add<Text>(closePanel, "successMessage");
        game.closeFinalPageButton = NewButton(closePanel, "closeFinalPageButton");

        game.timeOutModal = Modal(page, "timeOutModal", false);
        game.timeOutButton = NewButton(game.timeOutModal, "timeOutButton");

        return new[] { page };
    }

    static GameObject Modal(GameObject parent, string name, bool shown)
    {
        var modal = new GameObject(name, parent);
        // Both Shown and Show test this flag, so it decides what a command can reach and what gets
        // printed.
        modal.AddComponent<Canvas>().enabled = shown;
        return modal;
    }

    static T Add<T>(GameObject parent, string name) where T : Component, new()
    {
        // Each control gets its own child object, named so that Find can reach it.
        return new GameObject(name, parent).AddComponent<T>();
    }

    //Every button plays the click clip when it is pressed.
    static Button NewButton(GameObject parent, string name)
    {
        Button button = Add<Button>(parent, name);
        button.gameObject.AddComponent<ButtonClickSound>().buttonPressSound = click;
        return button;
    }

    //Each press of the button opens a copy of the modal prefab.
    static Button Opener(GameObject parent, string name, GameObject modal)
    {
        Button button = NewButton(parent, name);
        // The button's OpenModalButtons holds the prefab, not a copy.
        button.gameObject.AddComponent<OpenModalButtons>().modal = modal;
        return button;
    }
}
