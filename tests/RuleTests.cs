/*
 * Checks the rules the game's pieces rest on. Pure helpers such as the vector math and the cycler
 * are called directly. Scene components are built through the Scene helpers, advanced by Engine
 * frames or clock steps, and then read back. The tempo sets the spacing: at 120 beats a minute a
 * beat is 0.5 seconds apart, at 600 a step is 0.1 seconds and at 60 a whole second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rules the game rests on: the vector helpers, the level cube, the beat projection, the step clock, ratings and cycles.</summary>
public class RuleTests
{
    [Fact]
    public void VectorHelpersCompareWithinPrecisionAndFindEachAxisBound()
    {
        // AlmostEqual accepts a gap of exactly the precision on an axis, 0.5 here, but rejects the
        // 0.6 gap on z below.
        Assert.True(V3Plus.AlmostEqual(new Vector3(1, 1, 1), new Vector3(1.5f, 0.5f, 1), 0.5f));
        Assert.False(V3Plus.AlmostEqual(new Vector3(1, 1, 1), new Vector3(1, 1, 1.6f), 0.5f));
        Assert.Equal(new Vector3(1, 2, 3), V3Plus.MakeV3Absolute(new Vector3(-1, 2, -3)));
        Vector3[] points = { new Vector3(0, 5, 0), new Vector3(5, 0, 5), new Vector3(2, 2, -1) };
        // The bounds are taken per axis, so they need not be input points: (0, 0, -1) mixes values
        // from two of them.
        Assert.Equal(new Vector3(0, 0, -1), V3ArrayMath.MinimumPointFromV3Array(points));
        Assert.Equal(new Vector3(5, 5, 5), V3ArrayMath.MaximumPointFromV3Array(points));
        Assert.Equal((0f, 5f, 0f, 5f, -1f, 5f), (V3ArrayMath.MinimumXPointFromV3Array(points), V3ArrayMath.MaximumXPointFromV3Array(points),
            V3ArrayMath.MinimumYPointFromV3Array(points), V3ArrayMath.MaximumYPointFromV3Array(points),
            V3ArrayMath.MinimumZPointFromV3Array(points), V3ArrayMath.MaximumZPointFromV3Array(points)));
        // An empty array yields float.MaxValue as its minimum instead of throwing.
        Assert.Equal(float.MaxValue, V3ArrayMath.MinimumXPointFromV3Array(new Vector3[0]));
    }

    [Fact]
    public void TheLevelCubeKeepsItsLimitsVerticesAndTheMovesThatStayInside()
    {
        LevelCube cube = null;
        Scene.Load(() =>
        {
            cube = Scene.Make("LevelCube", "LevelCube", new Vector3(10, 0, 0)).AddComponent<LevelCube>();
            cube.axisSizes = new Vector3(4, 4, 8);
            cube.axisDivisions = new Vector3(1, 1, 3);
            Scene.Make("Tiler").AddComponent<MeshRenderer>().gameObject.AddComponent<LevelCubeGridTiler>();
        });
        Engine.Frame();
        // The x limits run from the cube's x position 10 across its x size 4, and z runs from 0
        // across 8.
        Assert.Equal((10f, 14f, 0f, 8f), (cube.xLimits[0], cube.xLimits[1], cube.zLimits[0], cube.zLimits[1]));
        // The expected values fit divisions counted as interior planes with cells of 2 units on
        // every axis: x and y get 3 vertex planes and z gets 5, so 3 × 3 × 5 = 45 vertices ending
        // at the far corner, and 1 × 1 × 3 interior ones.
        Assert.Equal(45, cube.vertices.Length);
        Assert.Equal(new Vector3(14, 4, 8), cube.vertices.Last());
        Assert.Equal(new[] { new Vector3(12, 2, 2), new Vector3(12, 2, 4), new Vector3(12, 2, 6) }, cube.interiorVertices);
        Assert.Equal(new Vector3(12, -10, 4), GameObject.Find("Tiler").transform.position);
        // Grid units are cells of 2: grid (1, 1, 1) is the origin (10, 0, 0) plus 2 on each axis,
        // and scale (2, 1, 3) doubles to (4, 2, 6).
        Assert.Equal(new Vector3(12, 2, 2), cube.WorldPositionFromRelativeGridPosition(Vector3.one));
        Assert.Equal(new Vector3(4, 2, 6), cube.WorldScaleFromRelativeGridScale(new Vector3(2, 1, 3)));
        Assert.Equal(new Vector3(12, 0, 2), cube.NextPosition(new Vector3(10, 0, 0), new Vector3(1, 0, 1)));
        // A point 0.4 past the x limit of 14 still counts as inside, but one 0.6 past does not.
        Assert.True(cube.isPointInCube(new Vector3(14.4f, 0, 0)));
        Assert.False(cube.isPointInCube(new Vector3(14.6f, 0, 0)));

        Transform from = Scene.Make("From", position: new Vector3(10, 0, 0)).transform;
        // From (10, 0, 0) the pattern forward then right repeats one cell at a time until the next
        // move, to (16, 0, 6), would leave the cube, so five positions come back.
        Assert.Equal(new[] { new Vector3(10, 0, 2), new Vector3(12, 0, 2), new Vector3(12, 0, 4), new Vector3(14, 0, 4), new Vector3(14, 0, 6) },
            cube.PositionsFromTransformAndRelativeMovements(from, new[] { Vector3.forward, Vector3.right }));
        List<Vector3> never = null;
        // A zero movement never leaves the cube, so the method prints its warning and stops at a
        // bounded count instead of looping.
        Assert.Contains("possible cause is a movement pattern that will never leave the cube", Scene.Printed(() => never = cube.PositionsFromTransformAndRelativeMovements(from, new[] { Vector3.zero })));
        Assert.Equal(10002, never.Count);
    }

    [Fact]
    public void TheClockStepsOnWholeBarsOfBeatsAndKnowsWhenTheNextStepComes()
    {
        Scene.Clocked(120, () => { });
        Engine.Frame();
        // A 61 second clip could hold 122 beats from 0 to 60.5, yet the projection ends at 59.5
        // with 120.
        List<float> beats = Scene.Find<BeatEventProjector>("BeatEventProjector").ProjectBeatEvents(new AudioClip("61 s", 61));
        Assert.Equal(120, beats.Count);
        Assert.Equal(59.5f, beats.Last());

        Scene.Clocked(600, () => GameObject.Find("MusicJukebox").GetComponent<AudioSource>().clip = new AudioClip("Short", 0.9f));
        Scene.RunToStep(2);
        StepClock clock = Scene.Clock;
        // Step 1 falls at 0 and step 2 at 0.1, so at step 2 the last scheduled time is 0.1 and the
        // next is 0.2.
        Assert.Equal((0.1f, 0.2f), (clock.getLastScheduledStepTime(), clock.getNextScheduledStepTime()));
        double untilNext = (clock.getNextStepTime() - DateTime.Now).TotalSeconds;
        // getNextStepTime is a wall-clock DateTime, so the seconds until it equal 0.2 minus the
        // game time already passed, within 0.02.
        Assert.InRange(untilNext, 0.2f - Time.time - 0.02f, 0.2f - Time.time + 0.02f);
        Engine.RunSeconds(1);
        // With the 0.9 second clip, stepping stops at 8 steps instead of going on through the
        // extra second.
        Assert.Equal(8, clock.steps);
        Assert.Equal(8, clock.stepTimes.Count);
    }

    [Fact]
    public void RatingsTakeTheNarrowestWindowAroundTheNearestStep()
    {
        MovementRatingGenerator rating = null;
        Scene.Clocked(60, () => rating = Scene.Make("Rater").AddComponent<MovementRatingGenerator>());
        Engine.Frame();
        Engine.Frame();
        // At 0.97 the nearest step, at 1, is 0.03 away, which gives the narrowest level 0.
        rating.RateMovementTime(0.97f);
        Assert.Equal((0, true, true), (rating.LastRatingStringLevel, rating.IsCorrectRating, rating.UpdatedRating));
        // 0.12 from the step at 0 is still correct at level 2, while 0.4 is far from both steps
        // and gets level 5, an incorrect rating.
        rating.RateMovementTime(0.12f);
        Assert.Equal((2, true), (rating.LastRatingStringLevel, rating.IsCorrectRating));
        rating.RateMovementTime(0.4f);
        Assert.Equal((5, false), (rating.LastRatingStringLevel, rating.IsCorrectRating));
        Engine.Frame();
        Assert.False(rating.UpdatedRating);
    }

    [Fact]
    public void ACycleCompletesOverItsSecondsAndStaysComplete()
    {
        Assert.True(new CycleClasses.Cycler(0).isCycleCompleted());
        CycleClasses.Cycler cycler = new CycleClasses.Cycler(0.2f);
        Assert.InRange(cycler.GetCycleCompletion(), 0, 0.5f);
        Assert.False(cycler.isCycleCompleted());
        // After 250 milliseconds the 0.2 second cycle is past its length, and completion is held
        // at 1.
        System.Threading.Thread.Sleep(250);
        Assert.Equal(1, cycler.GetCycleCompletion());
        Assert.True(cycler.isCycleCompleted());
    }
}
