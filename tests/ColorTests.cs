/*
 * Builds small scenes around a ColorElementManager and its PaletteSerializer, then checks the
 * PlayerPrefs strings they write and the colours they hand out. The Palette helper loads a fresh
 * scene and lets each test set fields on the serializer or the manager before the first
 * Engine.Frame runs. It leaves the manager in a static field that the asserts read afterwards.
 * Passing reusePrefs keeps the previous PlayerPrefs file, which is how a second load reads back or
 * clears what the first load saved.
 */
using System.Linq;
using UnityEngine;
using Vectrosity;
using Xunit;

/// <summary>Palettes kept in PlayerPrefs, element classes assigned to their colours, and what ColorElement colours.</summary>
public class ColorTests
{
    /// <summary>
    /// Set by every Palette call and read by the test that made it; the assembly runs tests one at
    /// a time, so no other test overwrites it mid-test.
    /// </summary>
    static ColorElementManager manager;

    /// <summary>
    /// set runs inside the scene build, after MakePalette and before the first Engine.Frame, so its
    /// field values are in place when that frame runs; build adds extra objects to the same scene.
    /// </summary>
    static void Palette(System.Action<PaletteSerializer, ColorElementManager> set, System.Action build = null, bool reusePrefs = false)
    {
        Scene.Load(() =>
        {
            manager = FirstLevel.MakePalette(FirstLevel.palette, "Lines", "Sky", "Mesh");
            set(GameObject.Find("PaletteSerializer").GetComponent<PaletteSerializer>(), manager);
            build?.Invoke();
        }, keepPrefs: reusePrefs);
        Engine.Frame();
    }

    [Fact]
    public void PalettesAreSavedClearedAndReadBackColourByColour()
    {
        Palette((serializer, _) => serializer.paletteColors1 = new[] { new Color32(1, 2, 3, 4) });
        PaletteSerializer saved = GameObject.Find("PaletteSerializer").GetComponent<PaletteSerializer>();
        // Slot 1 holds the one colour given to paletteColors1, in Color32's ToString form, which
        // ColorFromColor32String turns back into the same colour.
        Assert.Equal("RGBA(1, 2, 3, 4)", PlayerPrefs.GetString("Palettes|1"));
        // Iterator 0 still yields the level palette, and the manager keeps that same palette as
        // its paletteArray.
        Assert.Equal(FirstLevel.palette, saved.ColorPaletteFromPaletteIterator(0));
        Assert.Equal(FirstLevel.palette, manager.paletteArray);
        Assert.Equal(new Color32(200, 64, 255, 255), ColorPlus.ColorFromColor32String(new Color32(200, 64, 255, 255).ToString()));

        // The second load uses the same prefs file with clearing on and saving off, so both slots
        // come back as empty strings.
        Palette((serializer, _) => { serializer.clearSerializedPalettes = true; serializer.serializePalette = false; serializer.paletteColors0 = new Color32[0]; }, reusePrefs: true);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Palettes|0"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Palettes|1"));
    }

    [Fact]
    public void ClassesGetRandomOrManualColoursThatTabSavesAndASavedSlotRestores()
    {
        // Only Sky is assigned by hand; Lines and Mesh get their indexes from the manager, and
        // every index must still fall between 0 and 4.
        Palette((_, m) => m.manualElementClassAssignments = new[] { "Sky,3" });
        Assert.All(manager.elementClassAssignments, a => Assert.InRange(int.Parse(a.Split(',')[1]), 0, 4));
        // Assignments follow the class order given to MakePalette, so Sky, the second class, sits
        // at index 1.
        Assert.Equal("Sky,3", manager.elementClassAssignments[1]);
        Assert.Equal(FirstLevel.palette[3], manager.GetColorFromElementClass("Sky"));
        // Declared outside the lambda because Printed takes an Action, so the result can only be
        // captured from inside it.
        Color32 unknown = default;
        // An unknown class prints a miss and falls back to white.
        Assert.Contains("did not find a match for: Floor", Scene.Printed(() => unknown = manager.GetColorFromElementClass("Floor")));
        Assert.Equal((Color32)Color.white, unknown);
        string[] assigned = manager.elementClassAssignments;

        // After two Tab presses, each followed by a frame, slot 0 of level Test holds the current
        // assignments joined with & and slot 1 holds nothing.
        Input.PressKey(KeyCode.Tab);
        Engine.Frame();
        Input.PressKey(KeyCode.Tab);
        Engine.Frame();
        Assert.Equal(string.Join("&", assigned), PlayerPrefs.GetString("PaletteAssociations|Test|0|0"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("PaletteAssociations|Test|0|1"));

        // A reload on the same prefs with random assignment off reads slot 0 back and gives the
        // exact strings captured before.
        Palette((_, m) => m.randomPaletteAssociation = false, reusePrefs: true);
        Assert.Equal(assigned, manager.elementClassAssignments);
        // With the clear flag set, the load empties the saved slot.
        Palette((_, m) => m.clearSerialziedElementClassAssignments = true, reusePrefs: true);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("PaletteAssociations|Test|0|0"));
    }

    [Fact]
    public void AnElementColoursItsParticlesLinesSkyboxVectorLinesAndMaterials()
    {
        GameObject all = null, several = null;
        // Lines, Sky and Mesh map to palette entries 1, 2 and 4. The build adds one object that
        // carries every colourable component and one object with two materials.
        Palette((_, m) => m.manualElementClassAssignments = new[] { "Lines,1", "Sky,2", "Mesh,4" }, () =>
        {
            all = Scene.Make("All");
            all.AddComponent<ParticleSystem>();
            all.AddComponent<LineRenderer>();
            all.AddComponent<Camera>();
            all.AddComponent<Skybox>().material = new Material();
            all.AddComponent<VectorLineTrackRing>().ellipseResolution = 4;
            all.AddComponent<MeshRenderer>();
            all.AddComponent<ColorElement>().elementClass = "Lines";
            several = Scene.Make("Several");
            several.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
            ColorElement element = several.AddComponent<ColorElement>();
            element.elementClass = "Mesh";
            element.multipleMaterials = true;
            // Names pair with materials by position: the first material gets _Color and the second
            // gets _Emission, which the last assertion checks.
            element.shaderColorNames = new[] { "_Color", "_Emission" };
        });
        Color lines = FirstLevel.palette[1], mesh = FirstLevel.palette[4];
        Assert.Equal(lines, all.GetComponent<ParticleSystem>().startColor);
        Assert.Equal((lines, lines), (all.GetComponent<LineRenderer>().startColor, all.GetComponent<LineRenderer>().endColor));
        Assert.Equal(lines, all.GetComponent<Skybox>().material.colors["_Tint"]);
        Assert.Equal(lines, all.GetComponent<VectorLineTrackRing>().vlColor);
        // A single-material renderer without shaderColorNames is coloured through _Color.
        Assert.Equal(lines, all.GetComponent<MeshRenderer>().material.colors["_Color"]);
        Assert.Equal(new[] { mesh, mesh }, several.GetComponent<MeshRenderer>().materials.Select((m, i) => m.colors[i == 0 ? "_Color" : "_Emission"]));

        // An element that starts before the manager still gets its colour from the serialized palette.
        GameObject early = null;
        Scene.Load(() =>
        {
            early = Scene.Make("Early");
            early.AddComponent<LineRenderer>();
            early.AddComponent<ColorElement>().elementClass = "Lines";
            // paletteArray is emptied and Lines is pinned to index 2, so the expected colour is
            // entry 2 of the palette.
            ColorElementManager late = FirstLevel.MakePalette(FirstLevel.palette, "Lines");
            late.paletteArray = new Color32[0];
            late.manualElementClassAssignments = new[] { "Lines,2" };
        });
        Engine.Frame();
        Assert.Equal((Color)FirstLevel.palette[2], early.GetComponent<LineRenderer>().startColor);
    }
}
