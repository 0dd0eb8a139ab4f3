/*
 * Exercises components that talk to the outside or to the engine: statistics sent to a local HTTP
 * server, a JSON track template written to disk, a beat monitor, a frame-rate counter and a level
 * reload. The statistics test points the static server address at a listener it starts, records
 * each request line and restores the address in finally. The other tests load a scene through the
 * Scene helpers, adjust component fields, advance frames or seconds and read results back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>Statistics, the track template, the beat monitor, the FPS counter and the level reload.</summary>
public class ServiceTests
{
    [Fact]
    public void StatisticsGoToTheServerAsGetRequestsAndItsErrorsArePrinted()
    {
        // Binding to port 0 lets the system pick a free port, which is released again so the HTTP
        // listener can take it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        List<string> received = new List<string>();
        // The background loop records method, path and query under a lock, since the test thread
        // reads the same list.
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context = server.GetContext();
                lock (received) received.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
                // Requests whose path contains "life" get a 500 so the handler's error printing
                // can be checked; all others succeed.
                context.Response.StatusCode = context.Request.Url.AbsolutePath.Contains("life") ? 500 : 200;
                context.Response.Close();
            }
        });
        string defaultServer = FirstLevel.statsServer;
        FirstLevel.statsServer = "http://127.0.0.1:" + port + "/";
        try
        {
            Scene.First();
            StatisticsHandler stats = Scene.Find<StatisticsHandler>("StatisticsHandler");
            // Loading the level sends one request by itself, before the test submits anything.
            Assert.True(Engine.RunUntil(() => { lock (received) return received.Count >= 1; }, 5));
            Assert.Equal("GET /levelstats.php?player_id=192.168.1.1&level_id=0&lives=2&moves=10", received.Last());
            Assert.InRange((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("SessionStart"))).TotalSeconds, 0, 10);

            // The move count is read first so both later requests can be checked against it.
            int moves = Scene.Player.GetComponent<ContinuosMovementPlayer>().actions.Count;
            // End-level statistics carry lives -1, end-life statistics carry lives 0 plus the life
            // and session seconds, and both carry the stored player id and the level name First.
            stats.SubmitEndLevelStats();
            string printed = Scene.Printed(() =>
            {
                stats.SubmitEndLifeStats(2.5f);
                // Waiting for both requests and then three more frames lets the 500 be printed
                // inside the captured output.
                Assert.True(Engine.RunUntil(() => { lock (received) return received.Any(r => r.Contains("First")) && received.Any(r => r.Contains("life")); }, 5));
                Engine.RunFrames(3);
            });
            string id = PlayerPrefs.GetString("PlayerID");
            Assert.Equal("GET /levelstats.php?player_id=" + id + "&level_id=First&lives=-1&moves=" + moves, received.Single(r => r.Contains("levelstats") && r.Contains("First")));
            Assert.StartsWith("GET /lifestats.php?player_id=" + id + "&level_id=First&lives=0&moves=" + moves + "&lifeSeconds=2.5&sessionSeconds=", received.Single(r => r.Contains("lifestats")));
            Assert.Contains("End Life Statistics Error: 500 Internal Server Error", printed);

            // A handler that keeps the stored session start begins the session now when none is stored yet.
            Scene.Load(() =>
            {
                Scene.Make("ReplayManager", "ReplayManager").AddComponent<ReplayManager>();
                Scene.Make("StatisticsHandler").AddComponent<StatisticsHandler>().submitTestEndLevelStats = false;
            });
            Engine.Frame();
            Assert.NotEqual(string.Empty, PlayerPrefs.GetString("SessionStart"));
        }
        finally
        {
            FirstLevel.statsServer = defaultServer;
            server.Stop();
        }
    }

    [Fact]
    public void TheTrackTemplateIsWrittenAsJsonForTheLoadedLevel()
    {
        // A fresh temporary data path keeps this run's file apart, and the folder is created
        // before the generator writes into it.
        string dataPath = Path.Combine(Path.GetTempPath(), "rhythm-data-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(dataPath, "Resources", "trackInfoJSONStrings"));
        Application.dataPath = dataPath;
        Scene.Load(() =>
        {
            TrackJSONGenerator generator = Scene.Make("Track").AddComponent<TrackJSONGenerator>();
            generator.instrumentNames = new[] { "Drums", "Bass" };
            generator.blankNotesPerInstrument = 2;
            generator.blankNotePositionsPerNote = 3;
        });
        Engine.Frame();
        // The file is named Test.json and keeps the instruments in the order given, each with the
        // set number of blank, inactive notes and positions per note.
        JsonElement track = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataPath, "Resources", "trackInfoJSONStrings", "Test.json"))).RootElement;
        JsonElement[] instruments = track.GetProperty("Instruments").EnumerateArray().ToArray();
        Assert.Equal(new[] { "Drums", "Bass" }, instruments.Select(i => i.GetProperty("Instrument Name").GetString()));
        JsonElement[] notes = instruments[1].GetProperty("Notes").EnumerateArray().ToArray();
        Assert.Equal(2, notes.Length);
        Assert.False(notes[0].GetProperty("Active Note").GetBoolean());
        JsonElement[] positions = notes[1].GetProperty("Note Positions").EnumerateArray().ToArray();
        Assert.Equal(3, positions.Length);
        Assert.Equal(0, positions[2].GetProperty("Bar Number").GetInt32());
    }

    [Fact]
    public void TheBeatMonitorMeasuresHowLateEachStepCame()
    {
        SynchronousBeatMonitor monitor = null;
        Scene.Clocked(600, () => monitor = Scene.Make("Monitor").AddComponent<SynchronousBeatMonitor>());
        // The measuring time is set after loading, and the 0.7 second run outlasts it.
        monitor.calculateBeatDeltasTime = 0.5f;
        Engine.RunSeconds(0.7f);
        Assert.InRange(monitor.beatDeltas.Count, 4, 7);
        // Each delta is a step's recorded time minus its ideal time i × 0.1 seconds, and each must
        // be between 0 and 0.05 seconds late.
        Assert.Equal(Scene.Clock.stepTimes.Take(monitor.beatDeltas.Count).Select((t, i) => t - i * 0.1f), monitor.beatDeltas);
        Assert.All(monitor.beatDeltas, d => Assert.InRange(d, 0, 0.05f));
    }

    [Fact]
    public void TheFpsCounterAveragesTheMeasuredFramesOnly()
    {
        FPS_Counter counter = null;
        Scene.Load(() => counter = Scene.Make("FPS").AddComponent<FPS_Counter>());
        // A minimum of 1000 puts every measured frame below it, so the below count equals the
        // measured frames, 5 of the 10 run, and the percentage is 100.
        counter.acceptableMinimumFPS = 1000;
        Engine.RunFrames(10);
        Assert.InRange(counter.FPSAverage, counter.FPSMinimum, counter.FPSMaximum);
        Assert.InRange(counter.FPSMaximum, 30, 120);
        Assert.Equal(5, counter.FramesBelowAcceptableMinimumFPS);
        Assert.Equal(100, counter.CalculatePercentOfTimeBelowAcceptableMinimumFPS());
    }

    [Fact]
    public void LoopbackLoadsLevelFirstAgainAfterItsFrames()
    {
        int builds = 0;
        Loopback loopback = null;
        // The callback counts how often level First is built; the component reloads it on frame
        // magicFrameNumber.
        Scene.Load(() => { builds++; loopback = Scene.Make("Loopback").AddComponent<Loopback>(); loopback.magicFrameNumber = 3; }, "First");
        Loopback first = loopback;
        Engine.RunFrames(2);
        Assert.Equal(1, builds);
        Engine.Frame();
        Assert.Equal(2, builds);
        // The reload destroys the first component, which the engine's == null comparison reports.
        Assert.True(first == null);
        Assert.Equal("First", Application.loadedLevelName);
    }
}
