// Shared set-up for the job tests: a fresh engine and save folder, the scenes as the program builds them,
// and the program's own commands to drive them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string DataFolder;

    /// <summary>Starts the game as the program does, in "Loader", and runs on to the title screen.
    /// keepData starts again on the files the previous run saved.</summary>
    public static void Start(bool keepData = false)
    {
        Engine.Reset();
        if (!keepData || DataFolder == null)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
        }
        Application.persistentDataPath = DataFolder;
        Scenes.Register();
        Engine.Boot("Loader");
        Do("wait 2");
    }

    /// <summary>Runs the example program's commands ("wait 1", "press 0 Jump", ...).</summary>
    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    /// <summary>A player's stick pushed down, or left, for one UI step.</summary>
    public static readonly string[] Down = { "axis 0 -1 UIVertical", "wait 0.05", "axis 0 0 UIVertical", "wait 0.2" };
    public static readonly string[] Left = { "axis 0 -1 UIHorizontal", "wait 0.05", "axis 0 0 UIHorizontal", "wait 0.2" };

    /// <summary>The name of the selected UI object, or null.</summary>
    public static string Selected()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        return selected == null ? null : selected.name;
    }

    /// <summary>The text a TextController shows.</summary>
    public static string Shown(string path) { return Get<TextController>(path).String; }

    public static GameObject Find(string path) { return Program.Find(path); }

    public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }

    public static void NoErrors()
    {
        Assert.True(!Engine.Errors.Any(), string.Join("\n", Engine.Errors));
    }
}
