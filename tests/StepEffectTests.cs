/*
 * Checks effects driven by the step clock: a spawner, a particle sphere and its collapse, a
 * rotating object, an emitter that fires every few beats and lifetimes matched to step length.
 * Sphere builds a sphere effect at (1, 2, 3) with two child particle systems sharing 20 particles
 * on radius 5, and SphereParticles reads both systems back as one array. Tests set fields inside
 * the Scene.Clocked callback, then step the clock and check particle counts, positions and
 * lifetimes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Spawners and particle effects that follow the step clock.</summary>
public class StepEffectTests
{
    static Spawn_PFX_2 Sphere(GameObject parent = null)
    {
        GameObject sphere = Scene.Make("Sphere", position: new Vector3(1, 2, 3), parent: parent);
        Spawn_PFX_2 pfx = sphere.AddComponent<Spawn_PFX_2>();
        pfx.pss = new[] { Scene.Make("A", parent: sphere).AddComponent<ParticleSystem>(), Scene.Make("B", parent: sphere).AddComponent<ParticleSystem>() };
        pfx.sphereParticles = 20;
        pfx.sphereRadius = 5;
        return pfx;
    }

    static ParticleSystem.Particle[] SphereParticles(Spawn_PFX_2 pfx) { return pfx.pss.SelectMany(p => p.particles).ToArray(); }

    [Fact]
    public void TheSpawnerSpawnsEveryNStepsAndItsSpecialSphereIsEmittedToStay()
    {
        StepSpawner spawner = null;
        Scene.Clocked(600, () =>
        {
            spawner = Scene.Make("Spawner", position: new Vector3(1, 2, 3)).AddComponent<StepSpawner>();
            spawner.spawnedPrefab = Engine.Prefab(Scene.Make("Spawned", "Spawned"));
            spawner.specialSpawnedPrefab = Engine.Prefab(Sphere().gameObject);
            spawner.stepsBetweenSpawns = 2;
            spawner.spawnImmediately = true;
        });
        // Spawning immediately and then every 2 steps gives 3 spawned objects by step 5.
        Scene.RunToStep(5);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Spawned").Length);

        // The special sphere is spawned on demand, and its particles must keep a lifetime of 10000
        // and stay on radius 5 through the later steps.
        spawner.SpawnSpecialPrefab();
        Spawn_PFX_2 special = GameObject.Find("Sphere(Clone)").GetComponent<Spawn_PFX_2>();
        Scene.RunToStep(6);
        Scene.RunToStep(8);
        ParticleSystem.Particle[] particles = SphereParticles(special);
        Assert.Equal(20, particles.Length);
        Assert.All(particles, p => Assert.Equal(10000, p.lifetime));
        Assert.All(particles, p => Assert.Equal(5, Vector3.Distance(p.position, new Vector3(1, 2, 3)), 3));
    }

    [Fact]
    public void TheSphereCollapsesAndTheOtherEffectsRotateAndEmitOnTheirSteps()
    {
        Spawn_PFX_2 sphere = null;
        Spawn_PFX_1 rotating = null;
        ParticleSystem everyTwo = null;
        Scene.Clocked(600, () =>
        {
            sphere = Sphere();
            rotating = Scene.Make("Rotating").AddComponent<Spawn_PFX_1>();
            rotating.rotationsPerStep = 0.25f;
            GameObject every = Scene.Make("Every two");
            everyTwo = every.AddComponent<ParticleSystem>();
            PFX_SpawnEveryXBeats spawnEvery = every.AddComponent<PFX_SpawnEveryXBeats>();
            spawnEvery.spawnEveryXBeats = 2;
            spawnEvery.startDelayInBeats = 1;
            spawnEvery.spawnOnFirstBeat = true;
        });
        float turned = 0;
        // At 600 beats a minute there are 10 steps a second, so 0.25 rotations a step is 2.5 turns
        // or 900 degrees a second, summed over each frame's delta time.
        for (int i = 0; i < 3; i++) { Engine.Frame(); turned += Time.deltaTime * 900; }
        Assert.Equal(turned % 360, rotating.transform.rotation.eulerAngles.y, 0);
        Assert.All(SphereParticles(sphere), p => Assert.Equal(5, Vector3.Distance(p.position, new Vector3(1, 2, 3)), 3));

        // Collapsing over 2 steps puts particles born on the next step at half radius 2.5 and on
        // the one after at 0, and on the third step the sphere is back at full radius 5.
        sphere.EnterCollapseState(2);
        foreach (float radius in new[] { 2.5f, 0f, 5f })
        {
            int step = Scene.Clock.steps + 1;
            Scene.RunToStep(step);
            Assert.All(SphereParticles(sphere).Where(p => p.birth == Time.time), p => Assert.Equal(radius, Vector3.Distance(p.position, new Vector3(1, 2, 3)), 3));
        }
        Scene.RunToStep(5);
        // Firing every 2 beats after a 1 beat delay, plus the first beat, gives 3 particles by
        // step 5.
        Assert.Equal(3, everyTwo.particles.Count);
    }

    [Fact]
    public void AtSixtyBpmAStepLastsAWholeSecondForParticleLifetimesAndTheBeatCoefficient()
    {
        Spawn_PFX_2 sphere = null;
        ParticleSystem twoSteps = null;
        Scene.Clocked(60, () =>
        {
            sphere = Sphere();
            GameObject go = Scene.Make("Two steps");
            twoSteps = go.AddComponent<ParticleSystem>();
            go.AddComponent<PFX_LifetimeToSteps>();
        });
        Engine.RunFrames(6);
        // A step lasts one second here, so the start lifetime becomes 2 for two steps and each
        // sphere particle lives 1.
        Assert.Equal(2, twoSteps.startLifetime);
        Assert.All(SphereParticles(sphere), p => Assert.Equal(1, p.lifetime));
        Assert.InRange(Scene.Clock.getBeatCoefficent(), 0.01f, 0.2f);
    }
}
