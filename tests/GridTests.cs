/*
 * Places objects with GridPlacer, GridScaler, DynamicGridScaler, LevelCubeGridTiler and
 * LevelCubeTransformUpdater in level First. It checks the resulting positions and scales against
 * the grid's segments of 2, 2 and 4. Add gives each object a MeshRenderer before the component
 * under test, so the scalers have a renderer to show or hide. Other tests build a bare scene
 * without a player to check warnings and waiting, and follow two connector pipes as the player
 * moves.
 */
using UnityEngine;
using Xunit;

/// <summary>Grid placement and scaling, and connector pipes, in level "First" (segments 2, 2 and 4).</summary>
public class GridTests
{
    static T Add<T>(string name) where T : Component
    {
        GameObject go = Scene.Make(name);
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<T>();
    }

    [Fact]
    public void ObjectsArePlacedScaledAndTiledOnTheGridAndFollowThePlayersTarget()
    {
        Scene.First();
        // Grid position (1, 2, 3) times segments (2, 2, 4) gives world position (2, 4, 12).
        Add<GridPlacer>("Placer").relativePosition = new Vector3(1, 2, 3);
        GridScaler plane = Add<GridScaler>("Plane");
        plane.relativeGridScale = new Vector3(1, 1, 1);
        plane.scalingAPlane = true;
        GridScaler beatLong = Add<GridScaler>("Beat long");
        beatLong.relativeGridScale = new Vector3(1, 1, 1);
        beatLong.zScaleFromBeatLength = true;
        beatLong.targetInstrumentName = "Drums";
        beatLong.targetBeatName = "Kick";
        DynamicGridScaler growing = Add<DynamicGridScaler>("Growing");
        growing.relativeGridScale = new Vector3(1, 1, 1);
        growing.zScaleFromBeatLength = true;
        growing.targetInstrumentName = "Drums";
        growing.targetBeatName = "Kick";
        Add<LevelCubeGridTiler>("Tiler");
        LevelCubeTransformUpdater updater = Add<LevelCubeTransformUpdater>("Updater");
        updater.targetTransform = Scene.Make("Follower").transform;
        updater.gridRelativePosition = new Vector3(1, 0, 2);
        Engine.RunFrames(2);

        Assert.Equal(new Vector3(2, 4, 12), GameObject.Find("Placer").transform.position);
        // A plane is scaled to a tenth of the segment sizes: (0.2, 0.2, 0.4).
        Assert.Equal(new Vector3(0.2f, 0.2f, 0.4f), plane.transform.localScale);
        Assert.True(plane.renderer.enabled);
        // x and y take the segment sizes; z comes from the kick's beat length and works out to 4.
        Assert.Equal(new Vector3(2, 2, 4 / 0.2f * 0.2f), beatLong.transform.localScale);
        Assert.True(beatLong.renderer.enabled);
        // Only a range is checked for z here, along with forward movement of the object.
        Assert.InRange(growing.transform.localScale.z, 0.16f, 4);
        Assert.True(growing.transform.position.z > 0);
        Transform tiler = GameObject.Find("Tiler").transform;
        Assert.Equal(new Vector3(4, -10, 48), tiler.position);
        Assert.Equal(new Vector3(32 * 1.2f, 1, 144 * (1 + 1 / 100f)), tiler.localScale);
        // Compared through ToString, so float differences below the printed precision do not fail
        // the check.
        Assert.Equal(new Vector2(5, 100).ToString(), tiler.GetComponent<MeshRenderer>().material.mainTextureScale.ToString());

        Scene.RunToStep(3);
        ContinuosMovementPlayer movement = Scene.Player.GetComponent<ContinuosMovementPlayer>();
        // When updating only on steps, the follower sits at the player's target cell plus (1, 0,
        // 2) grid units, which is (2, 0, 8) in world units.
        Assert.Equal(movement.TargetGridPos + new Vector3(2, 0, 8), updater.targetTransform.position);
        updater.updatePositionOnStepOnly = false;
        updater.gridPositionRelativeToPlayerZOnly = true;
        Engine.Frame();
        // When following every frame and relative to the player's z only, x and y stay at the
        // fixed offsets 2 and 0, and z stays 7.5 to 8 ahead of the player.
        Assert.Equal((2, 0), (updater.targetTransform.position.x, updater.targetTransform.position.y));
        Assert.InRange(updater.targetTransform.position.z - Scene.Player.transform.position.z, 7.5f, 8);
    }

    [Fact]
    public void ABeatLongScalerWaitsForThePlayerAndWarnsOfAMissingBeat()
    {
        GridScaler scaler = null;
        string printed = Scene.Printed(() =>
        {
            // A bare clocked scene with a single bar and no player, in which the scaler asks for a
            // Snare beat that the drums lack.
            Scene.Clocked(600, () =>
            {
                Scene.Make("LevelCube", "LevelCube").AddComponent<LevelCube>().axisSizes = new Vector3(4, 4, 4);
                FirstLevel.MakeBars(1);
                scaler = Add<GridScaler>("Beat long");
                scaler.zScaleFromBeatLength = true;
                scaler.targetInstrumentName = "Drums";
                scaler.targetBeatName = "Snare";
            });
            Engine.RunFrames(2);
        });
        Assert.Contains("WARNING: BeatLengthFromInstrumentAndBeatNames() couldn't find a beat length", printed);
        // Without a player, the renderer stays hidden.
        Assert.False(scaler.renderer.enabled);
        Scene.Make("Player", "Player");
        Engine.Frame();
        Assert.True(scaler.renderer.enabled);
        // Once a player exists the renderer shows, with a z scale of 0 because no beat length was
        // found.
        Assert.Equal(0, scaler.transform.localScale.z);
    }

    [Fact]
    public void APipeKeepsPaceWithThePlayerAndTheSpecialPipeSpeedsUp()
    {
        Scene.First();
        Engine.Frame();
        LevelConnectorPipe pipe = Scene.Make("Pipe", position: new Vector3(4, 4, -50)).AddComponent<LevelConnectorPipe>();
        pipe.linkDistanceSpeedToPlayerSpeed = true;
        pipe.spawnAtPlayerZ = true;
        pipe.spawnAtPlayerOffset = new Vector3(0, 0, 10);
        pipe.rotationsPerStep = 0.1f;
        SpecialLevelConnectorPipe special = Scene.Make("Special pipe").AddComponent<SpecialLevelConnectorPipe>();
        Engine.Frame();
        // Linked to player speed, the pipe covers one z segment, 4, per step.
        Assert.Equal(4, pipe.distancePerStep, 3);
        float gap = pipe.transform.position.z - Scene.Player.transform.position.z;
        // Spawned at the player's z plus the offset of 10, less up to one unit of movement since
        // the spawn.
        Assert.InRange(gap, 9, 10.01f);
        Engine.RunSeconds(0.5f);
        // Half a second later the gap has held within 0.5, so the pipe keeps pace with the player.
        Assert.InRange(pipe.transform.position.z - Scene.Player.transform.position.z, gap - 0.5f, gap + 0.5f);
        Assert.NotEqual(0, pipe.transform.rotation.eulerAngles.z);
        Assert.InRange(special.distancePerStep, 10.05f, 10.2f);
        Assert.InRange(special.transform.position.z, 0.5f * 10 / 0.2f, 0.6f * 10.2f / 0.2f);
    }
}
