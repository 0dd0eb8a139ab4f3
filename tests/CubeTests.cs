/*
 * Builds a 4 × 4 × 4 LevelCube with one division per axis and lets BasicCubeDisplay turn it into
 * line objects and particles. It then checks how RateBuilderCubeDisplay orders and grows those
 * lines. Every test starts from the Cube helper, which loads the scene, runs one frame and returns
 * the builder; later asserts find the spawned lines by tag, by name or through the builder's
 * lineGOs list. The last test also checks that FlashingStepLineRenderer widens a line on a step
 * frame and that a BuildingLine is drawn in its parent's local space.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The cube wireframe, its building and flashing lines.</summary>
public class CubeTests
{
    /// <summary>
    /// Shared across tests so they can check by reference that each edge or interior line uses the
    /// material it was handed.
    /// </summary>
    static readonly Material boundryMaterial = new Material(), interiorMaterial = new Material();

    /// <summary>A 4 × 4 × 4 cube of two segments an axis, shown by a BasicCubeDisplay with a RateBuilderCubeDisplay.</summary>
    static RateBuilderCubeDisplay Cube(string mode, float secondsToBuild, Vector3 position = default)
    {
        RateBuilderCubeDisplay builder = null;
        Scene.Load(() =>
        {
            FirstLevel.MakePalette(FirstLevel.palette, "XAxisLine", "YAxisLine", "ZAxisLine");
            FirstLevel.MakeClock(600, 10);
            // position sets where the cube sits; the ordering test moves it to x = 10, so start
            // points at x = 12 pick out the middle plane.
            LevelCube cube = Scene.Make("LevelCube", "LevelCube", position).AddComponent<LevelCube>();
            cube.axisSizes = new Vector3(4, 4, 4);
            cube.axisDivisions = Vector3.one;
            GameObject go = Scene.Make("BasicCubeDisplay", "BasicCubeDisplay");
            go.AddComponent<ParticleSystem>();
            BasicCubeDisplay display = go.AddComponent<BasicCubeDisplay>();
            display.lc = cube;
            display.pointParticles = true;
            display.boundryLineMaterial = boundryMaterial;
            display.interiorLineMaterial = interiorMaterial;
            builder = go.AddComponent<RateBuilderCubeDisplay>();
            builder.mode = mode;
            builder.secondsToBuild = secondsToBuild;
        });
        // One frame lets the display create its lines before the builder is returned.
        Engine.Frame();
        return builder;
    }

    [Fact]
    public void TheDisplayBuildsTheEdgesAndTheInteriorGridWithoutDuplicatesAndTheBuilderGrowsThemAll()
    {
        RateBuilderCubeDisplay builder = Cube(string.Empty, 1f);
        GameObject[] edges = GameObject.FindGameObjectsWithTag("CubeBoundryLine");
        GameObject[] interior = GameObject.FindGameObjectsWithTag("CubeInteriorLine");
        // Three points per axis (0, 2, 4) give 3 × 3 lines along each axis, 27 in all. The 12 cube
        // edges are split off, which leaves 15 interior lines, five per axis.
        Assert.Equal(12, edges.Length);
        Assert.Equal(15, interior.Length);
        // No interior line repeats an edge's points, so no edge is drawn twice.
        Assert.DoesNotContain(interior, i => edges.Any(e => e.GetComponent<BuildingLine>().pointV3s.SequenceEqual(i.GetComponent<BuildingLine>().pointV3s)));
        Assert.All(edges, e => Assert.Same(boundryMaterial, e.GetComponent<LineRenderer>().material));
        Assert.All(interior, i => Assert.Same(interiorMaterial, i.GetComponent<LineRenderer>().material));
        Assert.All(edges.Concat(interior), l =>
        {
            Vector3 along = l.GetComponent<BuildingLine>().pointV3s[1] - l.GetComponent<BuildingLine>().pointV3s[0];
            // The colour class follows the axis the line runs along, read from the non-zero
            // component of end minus start.
            Assert.Equal(along.x != 0 ? "XAxisLine" : along.y != 0 ? "YAxisLine" : "ZAxisLine", l.GetComponent<ColorElement>().elementClass);
        });
        // One point particle per grid point: 3 × 3 × 3 = 27.
        Assert.Equal(27, GameObject.Find("BasicCubeDisplay").GetComponent<ParticleSystem>().particleCount);
        // The builder holds the edges first, then the interior lines, in the order the tag
        // searches return them.
        Assert.Equal(edges.Concat(interior), builder.lineGOs);

        Engine.RunSeconds(0.5f);
        int started = builder.lineGOs.Count(l => l.GetComponent<BuildingLine>().state != "ready");
        // Halfway through a one-second build, roughly half of the 27 lines have left the ready
        // state; the range allows for frame timing.
        Assert.InRange(started, 5, 22);
        Assert.True(Engine.RunUntil(() => builder.lineGOs.All(l => l.GetComponent<BuildingLine>().state == "active"), 2));
        // Once active, each line's renderer has reached the line's full end point.
        Assert.All(builder.lineGOs, l => Assert.Equal(l.GetComponent<BuildingLine>().pointV3s[1], l.GetComponent<LineRenderer>().positions[1]));
    }

    [Fact]
    public void TheBuilderOrdersLinesZYXAscendingAndWarnsOfAnUnknownMode()
    {
        RateBuilderCubeDisplay builder = Cube("ZYX Ascending", 1f, new Vector3(10, 0, 0));
        Vector3[] starts = builder.lineGOs.Select(l => l.GetComponent<BuildingLine>().pointV3s[0]).ToArray();
        Assert.Equal(27, starts.Length);
        // With the cube starting at x = 10, only lines along y or z can start at the middle x of
        // 12: three of each, and none of them edges.
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("CubeInteriorLine").Count(i => i.GetComponent<BuildingLine>().pointV3s[0].x == 12));
        // Start points must already be sorted by z, then y, then x.
        Assert.Equal(starts.OrderBy(s => s.z).ThenBy(s => s.y).ThenBy(s => s.x), starts);

        // A second cube with an unknown mode still builds, but it prints a warning.
        string printed = Scene.Printed(() => Cube("Spiral", 1f));
        Assert.Contains("WARNING: RateBuilderCubeDisplay mode string set to a mode that does not exist", printed);
    }

    [Fact]
    public void LinesFlashOnEachStepAndChildLinesBuildInLocalSpace()
    {
        RateBuilderCubeDisplay builder = Cube(string.Empty, 0f);
        LineRenderer line = GameObject.Find("xL y0 z0").GetComponent<LineRenderer>();
        FlashingStepLineRenderer flashing = line.GetComponent<FlashingStepLineRenderer>();
        // Waits for a step frame, then runs one more frame; by then the line is widened to between
        // 1.5 times and sizeBoost times its original width.
        Engine.RunUntil(() => Scene.Clock.stepFrame, 1);
        Engine.Frame();
        float widened = line.startWidth;
        Assert.InRange(widened, flashing.originalSize * 1.5f, flashing.originalSize * flashing.sizeBoost);
        Engine.Frame();
        // A frame later the width is shrinking back: at least 0.01 narrower, but not below the
        // original.
        Assert.InRange(line.startWidth, flashing.originalSize, widened - 0.01f);

        GameObject parent = Scene.Make("Parent");
        GameObject child = Scene.Make("Child", parent: parent);
        child.AddComponent<LineRenderer>();
        BuildingLine building = child.AddComponent<BuildingLine>();
        // Setup writes the first point to the renderer at once; the end point arrives only when
        // the line has finished building.
        building.SetupBuildingLine(new[] { new Vector3(0, 0, 2), new Vector3(0, 0, 4) });
        Assert.Equal(new Vector3(0, 0, 2), child.GetComponent<LineRenderer>().positions[0]);
        // Added after the child exists. The next frame turns off world space on the child's
        // renderer and leaves the renderer enabled.
        parent.AddComponent<DisableWorldSpaceInChildLineRenderers>();
        Engine.Frame();
        Assert.False(child.GetComponent<LineRenderer>().useWorldSpace);
        Assert.True(child.GetComponent<LineRenderer>().enabled);
        Assert.Equal("building", building.state);
        Assert.True(Engine.RunUntil(() => building.state == "active", 1));
        Assert.Equal(new Vector3(0, 0, 4), child.GetComponent<LineRenderer>().positions[1]);
    }
}
