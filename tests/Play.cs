using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: one collection, no parallel test classes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly string Prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-prefs.json");

    public static void Fresh(params (string key, int value)[] saved)
    {
        PlayerPrefs.FilePath = Prefs;
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
    }

    // Starts the Game scene on fresh saved data, as the host program does.
    public static void Start(params (string key, int value)[] saved)
    {
        Fresh(saved);
        Game.Start(Prefs);
    }

    // What the console printed while the commands ran, status lines included.
    public static string Output(params string[] commands) => Capture(() =>
    {
        foreach (var command in commands) Console.WriteLine(Game.Do(command));
    });

    public static string Capture(Action action)
    {
        var writer = new StringWriter();
        var console = Console.Out;
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }

    public static float PathY => Game.Path.transform.position.y;

    // Path_End's place above the path's pivot: (count + 1) x 12.8.
    public static float EndY => Game.Path.PathEndPrefab.transform.localPosition.y;

    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
}
