/*
 * Plays level First through input and frames, checking stepping, steering, the cube display, the
 * cameras and the end sequence. Most tests load the level with Scene.First, then drive it with
 * Engine frames, button presses and RunUntil waits on the step clock or on object states.
 * SteerInBox is the one shared helper: it times a press so that the player is inside a MovementBox
 * when the press is read. One test never makes a player, to check that components waiting for one
 * stay silent.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level "First" as the example builds it.</summary>
public class PlayTests
{
    /// <summary>Presses the button while the player is entering the movement box, so it is still inside on the next frame.</summary>
    static void SteerInBox(string button)
    {
        Transform box = GameObject.FindGameObjectWithTag("MovementBox").transform;
        // Waits until the box is at least 1.5 ahead, so the press is aimed at a box the player is
        // approaching rather than one it is leaving.
        Assert.True(Engine.RunUntil(() => box.position.z - Scene.Player.transform.position.z > 1.5f, 5));
        Assert.True(Engine.RunUntil(() =>
        {
            Vector3 p = Scene.Player.transform.position, b = box.position;
            // The window is 0.5 to 1.5 behind the box centre in z and within 0.75 of it in x and
            // y.
            return p.z > b.z - 1.5f && p.z < b.z - 0.5f && Mathf.Abs(p.x - b.x) < 0.75f && Mathf.Abs(p.y - b.y) < 0.75f;
        }, 5));
        Input.PressButton(button);
        Engine.Frame();
    }

    [Fact]
    public void LevelFirstStepsOnTheProjectedBeatsAndSteersOneCellAPressInsideTheCube()
    {
        Scene.First();
        Engine.Frame();
        BeatEventProjector projector = Scene.Find<BeatEventProjector>("BeatEventProjector");
        // Twelve seconds at 0.2 s per step give 60 beat times. The clock holds the projector's
        // list object itself, not a copy.
        Assert.Equal(60, projector.idealBeatTimes.Count);
        Assert.Same(projector.idealBeatTimes, Scene.Clock.scheduledStepTimes);
        ContinuosMovementPlayer movement = Scene.Player.GetComponent<ContinuosMovementPlayer>();
        // The player starts aiming at cell (4, 0, 4).
        Assert.Equal(new Vector3(4, 0, 4), movement.TargetGridPos);

        SteerInBox("Right Button");
        Vector3 target = movement.TargetGridPos;
        // One press moves the target one x segment, from 4 to 6, and logs a stay followed by a
        // move.
        Assert.Equal(6, target.x);
        Assert.Equal(new[] { "stay", "move" }, movement.actions.Skip(movement.actions.Count - 2));
        Assert.True(Scene.Player.GetComponent<MovementRatingGenerator>().IsCorrectRating);
        // The beat icon spawned for the rating is set to vanish after 0.05 to 0.2 s.
        Assert.InRange(GameObject.Find("Beat Icon(Clone)").GetComponent<TimedDestroy>().timerSeconds, 0.05f, 0.2f);
        SteerInBox("Right Button");
        SteerInBox("Right Button");
        // The next two presses gain only one more cell: x stops at 8 and the last action is a
        // stay.
        Assert.Equal("stay", movement.actions.Last());
        Assert.Equal(8, movement.TargetGridPos.x);
        // Only one analytics event was sent over the three presses.
        Assert.Single(Scene.Find<Analytics>("GoogleAnalyticsGO").sentEvents);

        // Runs on to the step frame on which the player has reached x = 8.
        Engine.RunUntil(() => Scene.Player.transform.position.x >= 8 && Scene.Clock.stepFrame, 2);
        Assert.Equal(Scene.Clock.steps, Scene.Clock.stepTimes.Count);
        // Every step fired at its projected beat or up to 0.1 s after it, with one recorded time
        // per step.
        Assert.All(Scene.Clock.stepTimes.Select((t, i) => t - projector.idealBeatTimes[i]), late => Assert.InRange(late, 0, 0.1f));
        // The player moves 4 in z per step, so z is within 1.5 of 4 × (steps − 1).
        Assert.InRange(Scene.Player.transform.position.z, 4 * (Scene.Clock.steps - 1) - 1.5f, 4 * (Scene.Clock.steps - 1) + 1.5f);
    }

    [Fact]
    public void APlayerSpawnedInsideTheBoxHoldsItsCellAndSteersWithoutAnAnalyticsObject()
    {
        Scene.First();
        Transform box = GameObject.FindGameObjectWithTag("MovementBox").transform;
        // Moves the box onto the player's starting cell and stretches it 20 along z, so the player
        // starts inside it.
        box.position = new Vector3(4, 0, 0);
        box.localScale = new Vector3(1.5f, 1.5f, 20);
        // With the analytics object removed, a press must still steer and print no exception.
        Object.Destroy(GameObject.Find("GoogleAnalyticsGO"));
        Engine.RunFrames(2);
        // Inside the box, the player holds its starting x of 4 for two frames.
        Assert.Equal(4, Scene.Player.transform.position.x);
        string printed = Scene.Printed(() => { Input.PressButton("Right Button"); Engine.Frame(); });
        Assert.DoesNotContain("Exception", printed);
        Assert.Equal(new Vector3(6, 0, 4), Scene.Player.GetComponent<ContinuosMovementPlayer>().TargetGridPos);
    }

    [Fact]
    public void BeamHidingAndTheTransformUpdaterWaitQuietlyForThePlayer()
    {
        string printed = Scene.Printed(() =>
        {
            Scene.Clocked(600, () =>
            {
                Scene.Make("LevelCube", "LevelCube").AddComponent<LevelCube>().axisSizes = new Vector3(4, 4, 4);
                // No Player object is made, so these components run three frames with nothing to
                // follow.
                Scene.Make("BasicCubeDisplay", "BasicCubeDisplay").AddComponent<BasicCubeDisplayManipulator>();
                Scene.Make("Updater").AddComponent<LevelCubeTransformUpdater>();
            });
            Engine.RunFrames(3);
        });
        Assert.DoesNotContain("Exception", printed);
    }

    [Fact]
    public void BeamsBeyondTheDistanceAndUnderThePlayersCellsHideAndTheZEdgesStretch()
    {
        Scene.First();
        // A short build, so the cube is complete before step 8.
        Scene.Find<RateBuilderCubeDisplay>("BasicCubeDisplay").secondsToBuild = 0.3f;
        Scene.RunToStep(8);
        Engine.RunUntil(() => Scene.Clock.stepFrame, 1);
        float playerZ = Scene.Player.transform.position.z;
        ContinuosMovementPlayer movement = Scene.Player.GetComponent<ContinuosMovementPlayer>();
        BuildingLine[] lines = GameObject.Find("BasicCubeDisplay").GetComponentsInChildren<BuildingLine>();
        bool Shown(BuildingLine l) { return l.GetComponent<LineRenderer>().enabled; }

        // Lines that start more than 25 ahead of the player are hidden.
        Assert.All(lines.Where(l => l.pointV3s[0].z > playerZ + 24 + 1), l => Assert.False(Shown(l)));
        // The vertical beam at x = 4 on the player's target z is hidden, while the beam at z = 8,
        // already passed, stays shown.
        BuildingLine beamAtTarget = lines.Single(l => l.pointV3s[0] == new Vector3(4, 0, movement.TargetGridPos.z) && l.pointV3s[1].y == 8);
        Assert.False(Shown(beamAtTarget));
        BuildingLine beamPassed = lines.Single(l => l.pointV3s[0] == new Vector3(4, 0, 8) && l.pointV3s[1].y == 8);
        Assert.True(Shown(beamPassed));
        BuildingLine edge = GameObject.Find("x0 y0 zL").GetComponent<BuildingLine>();
        // The z edges stretch to end within one unit behind playerZ + 24, and the renderer's end
        // point matches the line's.
        Assert.InRange(edge.pointV3s[1].z, playerZ + 24 - 1, playerZ + 24);
        Assert.Equal(edge.pointV3s[1], edge.GetComponent<LineRenderer>().positions[1]);
    }

    [Fact]
    public void ThePlayerCameraFollowsBetweenStepsAndGlidesBackToStart()
    {
        Scene.First();
        GameObject cameraGO = GameObject.Find("Player Camera");
        ContinuousPlayerCamera continuous = Scene.Make("Continuous Camera").AddComponent<ContinuousPlayerCamera>();
        continuous.cameraOffset = new Vector3(1, 2, 3);
        Scene.RunToStep(6);
        // The player camera's offset from the player, which is subtracted before comparing z.
        Vector3 offset = new Vector3(0, 6, -12);
        // Once the offset is removed, the camera is no more than 5.5 behind the player and no more
        // than 0.5 ahead.
        Assert.InRange(cameraGO.transform.position.z - offset.z, Scene.Player.transform.position.z - 5.5f, Scene.Player.transform.position.z + 0.5f);
        // The continuous camera stays within one unit of the player's position plus its own
        // offset.
        Assert.InRange(Vector3.Distance(Scene.Player.transform.position + continuous.cameraOffset, continuous.transform.position), 0, 1);

        Engine.Frame();
        // With no player and stepping turned off, only the shift back to spawn moves the camera.
        Object.Destroy(Scene.Player);
        Scene.Clock.stepEnabled = false;
        cameraGO.GetComponent<BasicPlayerCamera>().EnterShiftToSpawnState();
        Engine.Frame();
        // The distance to spawn cell (4, 0, 0) plus the offset is measured on two frames to show
        // that the camera is closing in.
        float before = Vector3.Distance(cameraGO.transform.position, new Vector3(4, 0, 0) + offset);
        Engine.Frame();
        Assert.True(Vector3.Distance(cameraGO.transform.position, new Vector3(4, 0, 0) + offset) < before);
        Assert.True(Engine.RunUntil(() => cameraGO.GetComponent<BasicPlayerCamera>().cameraState == "static", 1));
        // In the static state, the camera has reached that position exactly.
        Assert.Equal(new Vector3(4, 0, 0) + offset, cameraGO.transform.position);
    }

    [Fact]
    public void TouchingEndRunsTheEndSequenceWithTheEndCamera()
    {
        Scene.First();
        LevelStateManager levelState = Scene.Find<LevelStateManager>("LevelStateManager");
        // Phases are shortened so that rotating and zooming finish within the waits below.
        levelState.endStateRotationSeconds = 0.5f;
        levelState.EndStateZoomSeconds = 0.3f;
        Engine.Frame();
        Assert.Equal(50, GameObject.Find("End").GetComponent<ParticleSystem>().particleCount);
        Transform endCamera = GameObject.Find("End Camera").transform;
        // The end state begins once the player's z is between 95 and 97.
        Assert.True(Engine.RunUntil(() => levelState.currentState == "end", 5));
        Assert.InRange(Scene.Player.transform.position.z, 95, 97);
        Engine.Frame();
        Assert.Equal("rotating", levelState.EndSubState);
        // The orbit centre used for the checks: x = 4, z = 96.
        Vector3 end = new Vector3(4, 0, 96);
        float radius = Vector3.Distance(endCamera.position, end);
        Vector3 orbitStart = endCamera.position;
        Engine.RunSeconds(0.2f);
        // While rotating, the camera keeps its distance from the end point within 0.01, yet it
        // moves more than one unit along the orbit.
        Assert.InRange(Vector3.Distance(endCamera.position, end), radius - 0.01f, radius + 0.01f);
        Assert.True(Vector3.Distance(endCamera.position, orbitStart) > 1);
        Assert.True(Engine.RunUntil(() => levelState.EndSubState == "zooming", 1));
        Engine.Frame();
        Vector3 zoomStart = endCamera.position;
        Engine.RunSeconds(0.1f);
        // While zooming, the camera closes in on the end point.
        Assert.True(Vector3.Distance(endCamera.position, end) < Vector3.Distance(zoomStart, end));
        Assert.True(Engine.RunUntil(() => levelState.EndSubState == "done", 1));
    }
}
