using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads scenes through the engine stand-in, as the example does, with PlayerPrefs in a file of the test's own.</summary>
public static class Scene
{
    public static void Load(Action build, string level = "Test", bool keepPrefs = false)
    {
        Engine.Reset();
        if (!keepPrefs) PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "rhythm-tests-" + Guid.NewGuid() + ".json");
        Engine.RegisterLevel(level, build);
        Engine.LoadLevel(level);
    }

    /// <summary>A scene with the step clock of level "First" and what the build adds.</summary>
    public static void Clocked(float bpm, Action build) { Load(() => { FirstLevel.MakeClock(bpm, 30); build(); }); }

    /// <summary>
    /// Level "First" at 300 bpm, so that a step lasts 0.2 s. A frame that is slow for want of compiled code
    /// could carry the player past its movement box, so the first load warms the code up.
    /// </summary>
    public static void First()
    {
        FirstLevel.bpm = 300;
        FirstLevel.trackSeconds = 12;
        Load(FirstLevel.Build, "First");
        if (warm) return;
        warm = true;
        Engine.RunFrames(3);
        First();
    }

    static bool warm;

    public static T Find<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }
    public static StepClock Clock => Find<StepClock>("StepClock");
    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public static GameObject Make(string name, string tag = "Untagged", Vector3 position = default, GameObject parent = null) { return FirstLevel.Make(name, tag, position, parent); }

    /// <summary>Runs until the clock has made the given number of steps, ending on that step's frame.</summary>
    public static void RunToStep(int steps) { Assert.True(Engine.RunUntil(() => Clock.steps >= steps, 10), "steps stopped at " + Clock.steps); }

    /// <summary>What the scripts print while the action runs.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }
}
