using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Runs the game as the start builds it, on a temporary HOME with a Documents folder as the
//desktops have, and keeps what it prints.
static class Scenes
{
    public static readonly StringWriter Output = new StringWriter();

    [ModuleInitializer]
    internal static void UseTemporaryHome()
    {
        string home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        Environment.SetEnvironmentVariable("HOME", home);
        Console.SetOut(Output);
    }

    //Starts at the Main Menu with what a test's own call puts in PlayerPrefs.
    public static void Open(int licences)
    {
        PlayerPrefs.SetInt("licNo", licences);
        Start.Run(new StringReader(string.Empty));
        Output.GetStringBuilder().Clear();
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Start.Do(line);
        }
    }

    public static string Text(string name)
    {
        return Start.Find<Text>(name).text;
    }

    public static bool Shown(string name)
    {
        return Engine.Shown(Start.Find<Component>(name).gameObject);
    }

    public static bool CanPress(string name)
    {
        return Start.Find<Button>(name).interactable;
    }
}
