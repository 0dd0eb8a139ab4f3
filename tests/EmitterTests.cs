/*
 * Tests BeatEmitter timing against the drum kick of level First. It also tests BeatCollectable and
 * BeatEmitterUnlocker turning emitters on for a number of steps. AddEmitter puts a drums emitter
 * with three particles per emission on a fresh object. CountEmissions runs frames up to an
 * absolute time and counts those on which the emitter reports an emission. Because that limit is a
 * point in Time.time rather than a duration, a later count must pass a later time or start from a
 * reloaded level.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Collectables and beat emitters, in level "First", whose drums kick every 0.4 s at 300 bpm.</summary>
public class EmitterTests
{
    /// <summary>
    /// beatName picks the drum beat; a name the drums lack, such as Snare, makes the emitter warn
    /// that it found no beat times.
    /// </summary>
    static BeatEmitter AddEmitter(string name, string beatName = "Kick")
    {
        GameObject go = Scene.Make(name);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<ColorElement>().elementClass = "BeatParticles";
        BeatEmitter emitter = go.AddComponent<BeatEmitter>();
        emitter.targetInstrumentName = "Drums";
        emitter.targetBeatName = beatName;
        emitter.emissionPositions = new[] { go.transform };
        emitter.emissionCountPerEmission = 3;
        return emitter;
    }

    static int CountEmissions(BeatEmitter emitter, float seconds)
    {
        int emissions = 0;
        // The timeout is one second past the target time, so the loop ends even if time stops
        // advancing.
        Engine.RunUntil(() => { if (emitter.EmittedThisFrame) emissions++; return Time.time > seconds; }, seconds + 1);
        return emissions;
    }

    [Fact]
    public void TouchingACollectableDestroysItCountsItAndUnlocksItsEmittersForItsSteps()
    {
        Scene.First();
        BeatEmitter kick = Scene.Find<BeatEmitter>("Kick Emitter");
        kick.unlockableEmissions = true;
        GameObject holder = Scene.Make("Unlocker");
        BeatEmitterUnlocker unlocker = holder.AddComponent<BeatEmitterUnlocker>();
        // Two steps of unlock, at 0.2 s a step, last 0.4 s, so the emitter is locked again after
        // the later half-second run.
        unlocker.emittersToUnlock = new[] { kick.gameObject };
        unlocker.unlockSteps = new[] { 2f };
        GameObject collectable = Scene.Make("Collectable", "BeatCollectable", new Vector3(4, 0, 8), holder);
        collectable.AddComponent<Collider>();
        collectable.AddComponent<BeatCollectable>();
        // One emitter with two steps is a mismatch, which warns on the first frame.
        BeatEmitterUnlocker mismatched = Scene.Make("Mismatched").AddComponent<BeatEmitterUnlocker>();
        mismatched.emittersToUnlock = new[] { kick.gameObject };
        mismatched.unlockSteps = new[] { 1f, 2f };
        Assert.Contains("WARNING: BeatEmitterUnlocker has a different number of emitters", Scene.Printed(Engine.Frame));

        Assert.False(kick.unlockedEmissions);
        // The player runs into the collectable within three seconds, and the destroyed object then
        // compares equal to null.
        Assert.True(Engine.RunUntil(() => collectable == null, 3));
        Assert.Equal(1, Scene.Player.GetComponent<ContinuosMovementPlayer>().beatsCollected);
        Assert.True(kick.unlockedEmissions);
        Engine.RunSeconds(0.5f);
        Assert.False(kick.unlockedEmissions);
    }

    [Fact]
    public void EmittersEmitAtEachBeatStartOrEachSubEmissionOfIt()
    {
        Scene.First();
        BeatEmitter kick = Scene.Find<BeatEmitter>("Kick Emitter");
        BeatEmitter continuous = AddEmitter("Continuous");
        continuous.continuousEmission = true;
        continuous.perBeatEmissionRatePerSecond = 10;
        Engine.Frame();
        // The kick fires every 0.4 s over the 12-second track: 0, 0.4, … 11.6, thirty times,
        // compared within 1e-4.
        Assert.Equal(Enumerable.Range(0, 30).Select(i => i * 0.4f), kick.emissionTimes, new Close());
        // At ten per second the sub-emissions are 0.1 s apart, giving offsets of 0 and 0.1 s from
        // each beat start.
        Assert.Equal(new[] { 0f, 0.1f }, continuous.perBeatEmissionTimes, new Close());
        Assert.Equal(8, kick.GetComponent<ParticleSystem>().particleCount);
        Assert.Equal(0.2f, kick.particleLifeTime, 3);

        // Kicks at 0, 0.4, 0.8 and 1.2 s fall before 1.25 s, so there are four emissions.
        Assert.Equal(4, CountEmissions(kick, 1.25f));
        // Reloaded so that the next count starts again from time zero.
        Scene.First();
        continuous = AddEmitter("Continuous");
        continuous.continuousEmission = true;
        continuous.perBeatEmissionRatePerSecond = 10;
        // Each of those four kicks adds a sub-emission 0.1 s later. 1.3 s is past the limit, so 0,
        // 0.1, 0.4, 0.5, 0.8, 0.9 and 1.2 give seven.
        Assert.Equal(7, CountEmissions(continuous, 1.25f));
    }

    [Fact]
    public void LockedEmittersWaitForAnUnlockAndDynamicOnesForACorrectlyRatedMove()
    {
        Scene.First();
        BeatEmitter locked = AddEmitter("Locked");
        locked.unlockableEmissions = true;
        BeatEmitter dynamic = AddEmitter("Dynamic");
        dynamic.dynamicEmissions = true;
        BeatEmitter unlockedByTheKick = AddEmitter("Unlocked by the kick");
        unlockedByTheKick.unlockableEmissions = true;
        GameObject watcher = Scene.Make("Watcher");
        BeatEmitterUnlocker unlocker = watcher.AddComponent<BeatEmitterUnlocker>();
        unlocker.emittersToUnlock = new[] { unlockedByTheKick.gameObject };
        // Ten steps of unlock, triggered when the kick emitter fires on the first beat timer of
        // Bar 2.
        unlocker.unlockSteps = new[] { 10f };
        UnlockBeatFromAnotherBeat watch = watcher.AddComponent<UnlockBeatFromAnotherBeat>();
        watch.unlockingBeat = GameObject.Find("Bar 2").GetComponentsInChildren<MusicalBeatTimer>()[0];
        watch.unlockingBeatEmitter = Scene.Find<BeatEmitter>("Kick Emitter");
        AddEmitter("Missing beat", "Snare");
        Assert.Contains("WARNING: BeatTimesFromInstrumentAndBeatNames() is returning no BeatTimes", Scene.Printed(Engine.Frame));

        // Neither the locked emitter nor the dynamic one emits on its own up to 0.6 s.
        Assert.Equal(0, CountEmissions(locked, 0.6f) + CountEmissions(dynamic, 0.6f));
        Assert.False(unlockedByTheKick.unlockedEmissions);
        Assert.True(Engine.RunUntil(() => unlockedByTheKick.unlockedEmissions, 0.5f));
        // The unlock from Bar 2's kick lands between 0.8 and 0.9 s.
        Assert.InRange(Time.time, 0.8f, 0.9f);

        locked.UnlockBeatEmitter(1f);
        // The target time is offset from now because CountEmissions stops at an absolute time.
        Assert.True(CountEmissions(locked, Time.time + 0.5f) > 0);
        // After the button press and one frame, the dynamic emitter must emit within 0.1 s.
        Input.PressButton("Left Button");
        Engine.Frame();
        Assert.True(Engine.RunUntil(() => dynamic.EmittedThisFrame, 0.1f));
    }

    /// <summary>
    /// A float comparer with a 1e-4 tolerance. Every value hashes to 0, so a hash never separates
    /// two nearly equal floats and Equals always decides.
    /// </summary>
    class Close : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-4f; }
        public int GetHashCode(float f) { return 0; }
    }
}
