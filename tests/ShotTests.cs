/*
 * Checks the shots of level First's turret step by step: their cells, parent, warning icon, trail,
 * move effects and removal once they leave the cube or hit something fatal. Each test puts effect
 * prefabs into the shot prefab before the first frame spawns shots, then advances the clock with
 * Scene.RunToStep and reads positions back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The turret of level "First" at (8, 4, 24) fires shots that move one cell left a step.</summary>
public class ShotTests
{
    [Fact]
    public void TheTurretFiresOnItsPatternAndTheShotWalksItsCellsWithItsWarningAndTrailUntilItLeavesTheCube()
    {
        Scene.First();
        StepShot prefab = Scene.Find<StepTurret>("StepTurret").shotPrefab.GetComponent<StepShot>();
        // The prefab is changed before the first frame so the shot cloned then carries these
        // effects.
        prefab.offCubePFX = new[] { Engine.Prefab(Scene.Make("Off cube PFX")) };
        prefab.movePFX = new[] { Engine.Prefab(Scene.Make("Move PFX", "MovePFX")) };
        Engine.Frame();
        StepShot shot = GameObject.Find("StepShot(Clone)").GetComponent<StepShot>();
        Engine.Frame();
        // From the turret at x 8, one 2-unit cell left per step gives x 6, 4, 2 and 0 at the same
        // height and depth.
        Vector3[] cells = { new Vector3(6, 4, 24), new Vector3(4, 4, 24), new Vector3(2, 4, 24), new Vector3(0, 4, 24) };
        Assert.Equal(cells, shot.positions);
        Assert.Same(GameObject.Find("Shots Master Parent").transform, shot.transform.parent);
        // Before its first move the shot reports no last position as float.MaxValue.
        Assert.Equal(float.MaxValue, shot.GetLastPosition().x);

        Scene.RunToStep(2);
        Assert.Equal(cells[0], shot.transform.position);
        Assert.Equal(cells[0], shot.GetLastPosition());
        // The warning icon marks the cell the shot will move to next.
        Assert.Equal(cells[1], shot.GetComponentInChildren<Warning_Icon>().GetComponent<ParticleSystem>().particles.Last().position);
        Scene.RunToStep(3);
        Assert.Equal(cells[1], shot.transform.position);
        Assert.Equal(cells[0], shot.GetLastPosition());
        LineRenderer trail = shot.GetComponentInChildren<StepLineTrail>().lr;
        // The trail runs from the current cell back to the previous one.
        Assert.Equal(new[] { cells[1], cells[0] }, trail.positions.Take(2));
        Assert.Equal(0.25f, trail.endWidth);
        Assert.Equal(new[] { Vector3.left }, shot.absoluteDirectionVectors);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("MovePFX").Length);

        // By step 5 the pattern has fired a second shot, both kept under the shared parent.
        Scene.RunToStep(5);
        Engine.Frame();
        Assert.Equal(2, GameObject.Find("Shots Master Parent").transform.childCount);
        Scene.RunToStep(6);
        Engine.Frame();
        // Leaving the cube after its last cell destroys the shot, and the off-cube effect appears
        // at that cell, x 0.
        Assert.True(shot == null);
        Assert.Equal(cells[3], GameObject.Find("Off cube PFX(Clone)").transform.position);
    }

    [Fact]
    public void ShotsLeaveAtTheSpawnPointAndPlayTheirEffectOnAFatalCollision()
    {
        Scene.First();
        StepShot prefab = Scene.Find<StepTurret>("StepTurret").shotPrefab.GetComponent<StepShot>();
        prefab.fatalCollisionPFX = new[] { Engine.Prefab(Scene.Make("Fatal PFX")) };
        prefab.iconGO = prefab.transform.GetChild(0).gameObject;
        // With trailForward the trail points ahead, so its first two points match the shot's first
        // two cells.
        prefab.GetComponentInChildren<StepLineTrail>().trailForward = true;
        StepTurret atStart = Scene.Make("Turret toward Start").AddComponent<StepTurret>();
        atStart.relativeGridPosition = new Vector3(4, 0, 0);
        atStart.shotPattern = new[] { true, false, false, false, false, false, false, false };
        atStart.shotPrefab = prefab.gameObject;
        Engine.RunFrames(2);
        StepShot[] shots = GameObject.Find("Shots Master Parent").GetComponentsInChildren<StepShot>();
        // The added turret's shot is told apart by its first cell (6, 0, 0).
        StepShot toStart = shots.Single(s => s.positions[0] == new Vector3(6, 0, 0)), other = shots.Single(s => s != toStart);

        Scene.RunToStep(2);
        Assert.Equal(toStart.positions.Take(2), toStart.GetComponentInChildren<StepLineTrail>().lr.positions.Take(2));
        Scene.RunToStep(3);
        Engine.Frame();
        Assert.True(toStart == null);

        Vector3 otherAt = other.transform.position;
        // A fatal collision hides the icon's particles at once and destroys the shot a frame
        // later, spawning the effect where it stood.
        other.OnFatalCollision();
        Assert.False(other.iconGO.GetComponent<ParticleSystem>().renderer.enabled);
        Engine.Frame();
        Assert.True(other == null);
        Assert.Equal(otherAt, GameObject.Find("Fatal PFX(Clone)").transform.position);
    }
}
