/*
 * Builds the level from the static settings. Build calls the helpers to make each group of
 * objects, and it links them through returned references, such as the step clock handed to the
 * step sound. Make names, tags, places and parents each object, and Add returns each component so
 * its fields can be set on the spot. The beat icon, the player and the shot are finished in full,
 * then passed to Engine.Prefab and given to the scripts that hold them as prefabs. bpm and
 * trackSeconds feed both the clock and the bar count.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds level "First" in code, as its scene would hold it (Unity scenes are not part of this
/// source), creating the objects in the order the scripts' Start calls rely on.
/// </summary>
public static class FirstLevel
{
    public static float bpm = 120;
    /// <summary>
    /// Track length in seconds; with bpm it sets the bar count in Build, and it is also the music
    /// clip's length in MakeClock.
    /// </summary>
    public static float trackSeconds = 16;
    /// <summary>The statistics server stand-in, on this machine; its port is the STATS_PORT setting.</summary>
    public static string statsServer = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("STATS_PORT") ?? "8077") + "/";

    /// <summary>
    /// Five colours. MakePalette gives this same array object to both the palette serializer and
    /// the colour element manager, so changing an element shows in both.
    /// </summary>
    public static readonly Color32[] palette =
    {
        new Color32(255, 64, 64, 255), new Color32(64, 255, 128, 255), new Color32(64, 128, 255, 255),
        new Color32(255, 220, 64, 255), new Color32(200, 64, 255, 255)
    };

    public static void Build()
    {
        MakePalette(palette, "XAxisLine", "YAxisLine", "ZAxisLine", "BeatParticles");
        StepClock stepClock = MakeClock(bpm, trackSeconds);

        // Bars of four beats: 16 s × 120 beats a minute / 60 = 32 beats, and 32 / 4 = 8 bars.
        // FloorToInt drops any partial last bar.
        MakeBars(Mathf.FloorToInt(trackSeconds * bpm / 60f / 4f));

        LevelCube levelCube = Add<LevelCube>(Make("LevelCube", "LevelCube"));
        // The cube is 8 units on x and y and 96 on z. Start sits at z 0 and End at z 96, and the
        // kick emission points sit halfway, at z 48.
        levelCube.axisSizes = new Vector3(8, 8, 96);
        levelCube.axisDivisions = new Vector3(3, 3, 23);
        GameObject display = Make("BasicCubeDisplay", "BasicCubeDisplay");
        BasicCubeDisplay cubeDisplay = Add<BasicCubeDisplay>(display);
        cubeDisplay.lc = levelCube;
        cubeDisplay.boundryLineSize = 0.3f;
        cubeDisplay.interiorLineSize = 0.1f;
        // The builder and the manipulator sit on the same object as BasicCubeDisplay.
        RateBuilderCubeDisplay builder = Add<RateBuilderCubeDisplay>(display);
        builder.mode = "ZYX Ascending";
        builder.secondsToBuild = 2;
        Add<BasicCubeDisplayManipulator>(display).beamDistanceMax = 6;

        // Away from the spawn point, so the player starts outside it and its first target is set.
        GameObject movementBox = Make("MovementBox", "MovementBox", new Vector3(-100, -100, -100));
        movementBox.transform.localScale = new Vector3(1.5f, 1.5f, 3);
        Add<MovementBox>(movementBox);
        Add<LevelStateManager>(Make("LevelStateManager", "LevelStateManager"));
        GameObject icon = Make("Beat Icon");
        Add<TextMesh>(icon);
        // The icon gets its TextMesh before it becomes a prefab, so every copy BeatIcon makes
        // carries one.
        Add<BeatIcon>(Make("BeatIcon", "BeatIcon")).icon = Engine.Prefab(icon);

        GameObject player = Make("Player", "Player");
        Add<ContinuosMovementPlayer>(player);
        Add<MovementRatingGenerator>(player);
        Add<Collider>(player);
        GameObject start = Make("Start", "Start", new Vector3(4, 0, 0));
        // The player becomes a prefab before the spawner starts, so the only object tagged Player
        // in the running scene is the copy spawned at Start's position (4, 0, 0).
        Add<PlayerSpawner>(start).playerPrefab = Engine.Prefab(player);
        Add<Analytics>(Make("GoogleAnalyticsGO", "GoogleAnalyticsGO"));

        GameObject playerCamera = Make("Player Camera");
        Add<Camera>(playerCamera);
        Add<BasicPlayerCamera>(playerCamera).cameraOffset = new Vector3(0, 6, -12);
        GameObject end = Make("End", "End", new Vector3(4, 0, 96));
        // Its Collider gives the end point a box for contacts with other colliders, such as the
        // player's.
        Add<Collider>(end);
        Add<ParticleSystem>(end).startLifetime = 6;
        GameObject endCamera = Make("End Camera");
        Add<Camera>(endCamera);
        BasicEndCamera basicEndCamera = Add<BasicEndCamera>(endCamera);
        basicEndCamera.zoomEndRelativePosition = new Vector3(2, 6, 20);
        basicEndCamera.zoomDestinationRelativePosition = new Vector3(2, 2, 24);

        // An empty parent; StepLine in Program finds it by name and counts its children as shots.
        Make("Shots Master Parent");
        StepTurret turret = Add<StepTurret>(Make("StepTurret"));
        turret.relativeGridPosition = new Vector3(4, 2, 6);
        turret.shotPattern = new[] { true, false, false, false };
        turret.shotPrefab = Engine.Prefab(MakeShot());

        GameObject emitter = Make("Kick Emitter", position: new Vector3(4, 0, 0));
        Add<ParticleSystem>(emitter);
        Add<ColorElement>(emitter).elementClass = "BeatParticles";
        BeatEmitter beatEmitter = Add<BeatEmitter>(emitter);
        beatEmitter.targetInstrumentName = "Drums";
        beatEmitter.targetBeatName = "Kick";
        // Two emission points, one on each side of the cube (x 0 and x 8), both halfway along it
        // at z 48.
        beatEmitter.emissionPositions = new[] { Make("Kick Left", position: new Vector3(0, 0, 48)).transform, Make("Kick Right", position: new Vector3(8, 0, 48)).transform };
        beatEmitter.emissionCountPerEmission = 4;
        beatEmitter.particleSize = 1;
        beatEmitter.emissionVelocity = 2;

        StatisticsHandler statistics = Add<StatisticsHandler>(Make("StatisticsHandler"));
        statistics.setSessionStart = true;
        statistics.endLevelStatsURL = statsServer + "levelstats.php?";
        statistics.endLifeStatsURL = statsServer + "lifestats.php?";
        Make("ReplayManager", "ReplayManager").AddComponent<ReplayManager>();
        GameObject stepSoundGO = Make("StepSound");
        Add<AudioSource>(stepSoundGO);
        StepSound stepSound = Add<StepSound>(stepSoundGO);
        // The sound gets the clock returned by MakeClock instead of looking it up by tag.
        stepSound.sc = stepClock;
        stepSound.playerCamera = playerCamera;
    }

    /// <summary>The palette serializer and the colour element manager, which assigns the classes to its colours.</summary>
    public static ColorElementManager MakePalette(Color32[] colors, params string[] elementClasses)
    {
        // The same colour array is stored in both components.
        Add<PaletteSerializer>(Make("PaletteSerializer", "PaletteSerializer")).paletteColors0 = colors;
        ColorElementManager colorElementManager = Add<ColorElementManager>(Make("ColorElementManager", "ColorElementManager"));
        colorElementManager.paletteArray = colors;
        colorElementManager.elementClasses = elementClasses;
        return colorElementManager;
    }

    /// <summary>The music track, the beat event projector and the step clock, which steps on its beats.</summary>
    public static StepClock MakeClock(float clockBpm, float clockTrackSeconds)
    {
        // The clip's length is clockTrackSeconds.
        Add<AudioSource>(Make("MusicJukebox", "MusicJukebox")).clip = new AudioClip("First track", clockTrackSeconds);
        BeatEventProjector projector = Add<BeatEventProjector>(Make("BeatEventProjector", "BeatEventProjector"));
        projector.beatsPerBar = 4;
        projector.beatFraction = 4;
        StepClock stepClock = Add<StepClock>(Make("StepClock", "StepClock"));
        stepClock.bpm = clockBpm;
        return stepClock;
    }

    /// <summary>The bars, each holding the drums, which hold a kick on the bar's first and third beats.</summary>
    public static void MakeBars(int barCount)
    {
        GameObject bars = Make("BarsParentGO", "BarsParentGO");
        // Bars are numbered from 1 to barCount inclusive; a count of 0 or less leaves the parent
        // with no bars.
        for (int b = 1; b <= barCount; b++)
        {
            GameObject bar = Make("Bar " + b, parent: bars);
            Add<MusicalBar>(bar).barIndex = b;
            GameObject drums = Make("Drums", parent: bar);
            Add<MusicalInstrumentTimer>(drums).instrumentName = "Drums";
            // Two kick timers in each bar, at positions 0 and 8, each 4 fractions long.
            foreach (float position in new[] { 0f, 8f })
            {
                MusicalBeatTimer kick = Add<MusicalBeatTimer>(Make("Kick", parent: drums));
                kick.beatName = "Kick";
                kick.beatPositionInBar = position;
                kick.beatLengthInBeatFractions = 4;
            }
        }
    }

    /// <summary>A shot moving one cell left a step, with its warning icon and trail.</summary>
    static GameObject MakeShot()
    {
        GameObject shot = Make("StepShot", "Shot");
        Add<ParticleSystem>(shot);
        Add<Collider>(shot);
        StepShot stepShot = Add<StepShot>(shot);
        // A single relative move of one cell to the left.
        stepShot.relativeMovements = new[] { Vector3.left };
        GameObject warningIcon = Make("Warning_Icon", parent: shot);
        Add<ParticleSystem>(warningIcon).startLifetime = 0.5f;
        Add<Warning_Icon>(warningIcon);
        StepLineTrail trail = Add<StepLineTrail>(Make("StepLineTrail", parent: shot));
        trail.trailSize = 1;
        return shot;
    }

    public static GameObject Make(string name, string tag = "Untagged", Vector3 position = default, GameObject parent = null)
    {
        // The tag defaults to "Untagged" when none is given.
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        // The position is set before the parent. Assigning transform.parent keeps the world
        // position, so the object stays where it was put.
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Returns the new component so a caller can set its fields in the same statement.
    /// </summary>
    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
}
