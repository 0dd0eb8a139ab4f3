/*
 * Builds small scenes with Scene.Load, runs them with Engine, then reads stub state to check two
 * things. The first test checks the points stored on Vectrosity lines and the removal of timed
 * lines. The second samples each frame to check blinking, timed destruction with a unique
 * material, a looping colour fade and step sounds.
 */
using System.Linq;
using UnityEngine;
using Vectrosity;
using Xunit;

/// <summary>Vector lines and the small behaviours.</summary>
public class BehaviourTests
{
    [Fact]
    public void VectorLinesAreDrawnWhereTheirObjectsSayAndTheRectAndRingGoAfterTheirLifetime()
    {
        VectorLineSideLines sides = null;
        Scene.Load(() =>
        {
            sides = Scene.Make("Sides").AddComponent<VectorLineSideLines>();
            sides.vlLineXYPositions = new[] { new Vector2(1, 2), new Vector2(3, 4) };
            VectorLineTrackRect rect = Scene.Make("Rect", position: new Vector3(10, 0, 5)).AddComponent<VectorLineTrackRect>();
            rect.rectWidth = 4;
            rect.rectHeight = 2;
            rect.lifetime = 0.2f;
            VectorLineTrackRing ring = Scene.Make("Ring", position: new Vector3(0, 0, 7)).AddComponent<VectorLineTrackRing>();
            ring.ellipseXRadius = 3;
            ring.ellipseYRadius = 2;
            ring.ellipseResolution = 8;
            ring.lifetime = 0.2f;
        });
        // drawnLines is static and outlives each test, so it is emptied before the first frame;
        // the indexes below expect the two side lines first, then the rect, then the ring.
        VectorLine.drawnLines.Clear();
        Engine.Frame();
        Assert.Equal(new[] { new Vector3(1, 2, 0), new Vector3(1, 2, 10000) }, VectorLine.drawnLines[0].points3);
        Assert.Equal(new Vector3(3, 4, 10000), VectorLine.drawnLines[1].points3[1]);
        // A 4 by 2 rect at (10, 0, 5) spans x 8 to 12 and y 0 to 2 at z 5; the fifth point repeats
        // the first to close it.
        Assert.Equal(new[] { new Vector3(8, 0, 5), new Vector3(8, 2, 5), new Vector3(12, 2, 5), new Vector3(12, 0, 5), new Vector3(8, 0, 5) }, VectorLine.drawnLines[2].points3);
        Vector3[] ring = VectorLine.drawnLines[3].points3;
        // The stub stores two points per segment for a discrete ellipse, so 8 segments give 16
        // points.
        Assert.Equal(16, ring.Length);
        Assert.All(ring, p => Assert.Equal(1, p.x * p.x / 9 + p.y * p.y / 4, 3));
        Assert.All(ring, p => Assert.Equal(7, p.z));
        // Point 1 ends segment 0 and point 2 starts segment 1, both at angle 2π/8.
        Assert.Equal(ring[1], ring[2]);
        // The last point, at angle 2π, matches the first only up to float error, so the
        // approximate == is used rather than Assert.Equal.
        Assert.True(ring[0] == ring[15]);

        Engine.RunSeconds(0.3f);
        Assert.Equal(2, VectorLine.drawnLines.Count);
        Assert.Null(GameObject.Find("Rect"));
        Assert.Null(GameObject.Find("Ring"));
    }

    [Fact]
    public void SmallBehavioursBlinkExpireFadeAndSoundOnTheirTimes()
    {
        GameObject target = null, expiring = null, camera = null;
        Material shared = new Material();
        FadeColor fade = null;
        AudioSource sound = null;
        Scene.Load(() =>
        {
            StepClock clock = FirstLevel.MakeClock(600, 30);
            target = Scene.Make("Target");
            RepeatedEnableDisable blinking = Scene.Make("Blinking").AddComponent<RepeatedEnableDisable>();
            blinking.targetGO = target;
            blinking.resetEveryRealtimeSeconds = 0.1f;
            expiring = Scene.Make("Expiring");
            expiring.AddComponent<MeshRenderer>().sharedMaterials = new[] { shared };
            TimedDestroy timed = expiring.AddComponent<TimedDestroy>();
            timed.timerSeconds = 0.2f;
            timed.destroyUniqueMaterial = true;
            GameObject text = Scene.Make("Text");
            text.AddComponent<TextMesh>();
            fade = text.AddComponent<FadeColor>();
            fade.fadeSeconds = 0.2f;
            fade.startColor = new Color32(0, 0, 0, 255);
            fade.endColor = new Color32(200, 100, 50, 255);
            fade.looping = true;
            camera = Scene.Make("Camera", position: new Vector3(1, 2, 3));
            GameObject step = Scene.Make("StepSound");
            sound = step.AddComponent<AudioSource>();
            StepSound stepSound = step.AddComponent<StepSound>();
            stepSound.sc = clock;
            stepSound.playerCamera = camera;
        });
        Engine.Frame();
        // Reading material makes the renderer's own copy of shared; it is read before the 0.2 s
        // timer ends, so that its destruction with the object can be checked.
        Material own = expiring.GetComponent<MeshRenderer>().material;
        int hidden = 0;
        byte lastRed = 0;
        bool restarted = false;
        Engine.RunUntil(() =>
        {
            if (!target.activeSelf) hidden++;
            // The fade raises red from 0 to 200 over 0.2 s and loops, so a red lower than the last
            // frame's shows that it restarted.
            byte red = fade.GetComponent<TextMesh>().color.r > 0 ? ((Color32)fade.GetComponent<TextMesh>().color).r : (byte)0;
            if (red < lastRed) restarted = true;
            lastRed = red;
            return Time.time > 0.35f;
        }, 1);
        Assert.InRange(hidden, 2, 4);
        Assert.True(restarted);
        Assert.True(expiring == null);
        Assert.True(own == null);
        Assert.False(shared == null);
        // Each clock step should play the step sound once.
        Assert.Equal(Scene.Clock.steps, sound.plays);
        Assert.Equal(camera.transform.position, sound.transform.position);
    }
}
