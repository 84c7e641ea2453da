/*
 * Drives the model view end to end and reads its printed output. show prints one record per
 * control with rectangle, quoted text, style and colour; scene prints one line per model part with
 * its tag, rotation, renderer flag and colour, closed by a camera line. Scenes, Field, Floats,
 * Texts and ButtonColors slice those prints. IS3 and M4 are the taps from the main menu into each
 * model; most tests start through PlayerRun.English, the rest on a new folder whose first tap
 * answers the language question.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>
/// The model view, its bar and selectors, the shell screen and the options that
/// change what the view shows, each run through the player as its user runs it.
/// </summary>
public class ModelViewJobTests
{
    /// <summary>
    /// IS-3 has two files, so IS3 picks stock; M4A3/76 has one and opens at once.
    /// </summary>
    const string IS3 = "tap SELECT MODEL\ntap USSR\ntap Heavy tank\ntap VIII\ntap IS-3\ntap stock\n";
    const string M4 = "tap SELECT MODEL\ntap USA\ntap Medium tank\ntap VI\ntap M4A3/76\n";
    // The view's options button is an icon with no text: tap its centre.
    const string Options = "tap 175 653\n";

    static string[] Lines(string output)
    {
        return output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
    }

    // Each `scene` print: its lines up to and including the camera line.
    static List<string[]> Scenes(string output)
    {
        // Lines collect until a camera line closes a block; only tagged part lines and the camera
        // line are kept, and lines after the last camera line are dropped.
        List<string[]> scenes = new List<string[]>();
        List<string> block = new List<string>();
        foreach (string line in Lines(output))
        {
            block.Add(line);
            if (line.StartsWith("camera "))
            {
                scenes.Add(block.Where(l => l.Contains(" tag=") || l.StartsWith("camera ")).ToArray());
                block.Clear();
            }
        }
        return scenes;
    }

    // The text of a printed control: between its first quote and the closing one before the style.
    static string Text(string line)
    {
        // Takes the text from the first quote to the last quote that is followed by style=, so the
        // text may itself hold quotes.
        int start = line.IndexOf('"') + 1;
        return line.Substring(start, line.LastIndexOf("\" style=") - start);
    }

    static string[] Texts(string output, string having)
    {
        return Lines(output).Where(l => l.Contains(having)).Select(Text).ToArray();
    }

    // The value after `key` in a printed line, e.g. Field(line, "color=") gives "1.00,0.00,0.00,1.00".
    static string Field(string line, string key)
    {
        // A bracketed value such as rot=(0.00, 330.00, 0.00) runs to its closing bracket and keeps
        // it, since it holds spaces; any other value ends at the next space or the end of the
        // line.
        int start = line.IndexOf(key) + key.Length;
        int end = line[start] == '(' ? line.IndexOf(')', start) + 1 : line.IndexOf(' ', start);
        return line.Substring(start, (end < 0 ? line.Length : end) - start);
    }

    static float[] Floats(string text)
    {
        // Accepts both the bracketed (x, y, z) and the bare r,g,b,a forms, with a dot as decimal
        // point whatever the machine's culture.
        return text.Trim('(', ')').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    static float Distance(string camera)
    {
        float[] p = Floats(Field(camera, "pos="));
        return MathF.Sqrt(p[0] * p[0] + p[1] * p[1] + p[2] * p[2]);
    }

    // The colour of each button with that text, in the order the `show` prints came.
    static string[] ButtonColors(string output, string text)
    {
        return Lines(output).Where(l => l.StartsWith("Button ") && l.Contains(" \"" + text + "\" ")).Select(l => Field(l, "color=")).ToArray();
    }

    static string[] WithTag(string[] scene, string tag)
    {
        // The trailing space stops a tag from matching a longer tag that starts with it.
        return scene.Where(l => l.Contains(" tag=" + tag + " ")).ToArray();
    }

    [Fact]
    public void DragOrbitsPinchZoomsAndTurretTurnsWithinItsLimit()
    {
        // The first two drags swing the turret far to each side, a drag elsewhere orbits the
        // camera, and two pinches zoom in and out.
        string output = PlayerRun.English(M4 + "drag 640 330 1000 330\nscene\ndrag 640 330 100 330\nscene\n"
            + "drag 200 300 300 250\nscene\npinch 200\nscene\npinch -300\nscene\n");
        List<string[]> s = Scenes(output);

        // Long drags on the turret stop at the limits -30 and 30; the gun turns with it.
        string[] turret = s[0].Where(l => l.Contains("/Turret/")).ToArray();
        Assert.Equal(6, turret.Length);
        // -30° prints as 330 in the 0–360 range; the second drag brings all six lines to +30.
        Assert.All(turret, l => Assert.Equal("(0.00, 330.00, 0.00)", Field(l, "rot=")));
        Assert.All(s[1].Where(l => l.Contains("/Turret/")), l => Assert.Equal("(0.00, 30.00, 0.00)", Field(l, "rot=")));
        // The camera sits 10 from the origin: 4.33² + 5² + 7.5² ≈ 100.
        Assert.Equal("camera pos=(-4.33, 5.00, -7.50) rot=(30.00, 30.00, 0.00)", s[1].Last());

        // An orbit turns the camera about the model at the same distance.
        Assert.NotEqual(Field(s[1].Last(), "pos="), Field(s[2].Last(), "pos="));
        Assert.NotEqual(Field(s[1].Last(), "rot="), Field(s[2].Last(), "rot="));
        Assert.Equal(10f, Distance(s[2].Last()), 1);
        // A pinch changes only the distance, so the rotation stays.
        Assert.Equal(Field(s[2].Last(), "rot="), Field(s[3].Last(), "rot="));
        // Spreading the fingers comes closer, pinching them goes back further.
        Assert.True(Distance(s[3].Last()) < 9f);
        Assert.True(Distance(s[4].Last()) > Distance(s[3].Last()) + 1f);
    }

    [Fact]
    public void CrosshairShowsEachPlateAndTheVerdictForEachShell()
    {
        // Each aim drags the crosshair from its start at (1088, 360) to the target, then drags in
        // place before the show.
        const string front = "drag 1088 360 776 533\ndrag 776 533 776 533\nshow\n";
        const string turretSide = "drag 1088 360 620 360\ndrag 620 360 620 360\nshow\n";
        string output = PlayerRun.English(IS3 + front
            + "tap Choose shell\ntap APCR\ntap OK\n" + front
            + "tap Choose shell\ntap HEAT\ntap OK\n" + front
            + "drag 200 300 176 300\ndrag 776 533 620 360\ndrag 620 360 620 360\nshow\n"
            + "tap Choose shell\ntap AP\ntap OK\n" + turretSide);
        string[] info = Texts(output, "style=InfoStyle");

        // Of AP's two angles, the first is at entry and the second after normalization, both
        // measured from the plate's surface, so the factor is 1 / sin: 100 / sin 39.9° ≈ 155.9,
        // leaving 225 − 10 − 155.9 = 59.1. HEAT shows one angle: 100 / sin 34.9° ≈ 174.8. The AP
        // ricochet keeps 225 × 0.75 = 168.8 and goes on to the 30 mm roof: 30 / sin 54.1° ≈ 37.0,
        // leaving 131.7.
        Assert.Equal(new[]
        {
            "Shell AP : Caliber = 122mm, Penetration = 225mm\\n"
                + "1: Spaced armor: 10.0mm × 34.9°/90.0° = 10.0mm  [Penetrated]  Residual penetration: 215.0mm\\n"
                + "2: Armor: 100.0mm × 34.9°/39.9° = 155.9mm  [Penetrated]  Residual penetration: 59.1mm\\nResult: Damage",
            "Shell APCR : Caliber = 122mm, Penetration = 225mm\\n"
                + "1: Spaced armor: 10.0mm × 34.9°/69.1° = 10.7mm  [Penetrated]  Residual penetration: 214.3mm\\n"
                + "2: Armor: 100.0mm × 34.9°/36.9° = 166.6mm  [Penetrated]  Residual penetration: 47.7mm\\nResult: Damage",
            "Shell HEAT : Caliber = 122mm, Penetration = 225mm\\n"
                + "1: Spaced armor: 10.0mm × 34.9° = 17.5mm  [Penetrated]  Residual penetration: 207.5mm\\n"
                + "2: Armor: 100.0mm × 34.9° = 174.8mm [Not penetrated]\\nResult: No damage",
            // Grazing the turret side: HEAT stops at its ricochet, AP goes on into the hull roof.
            "Shell HEAT : Caliber = 122mm, Penetration = 225mm\\n"
                + "1: Armor: 120.0mm × 3.0° = 2302.5mm  [Ricochet]  Residual penetration: 225.0mm\\nResult: No damage",
            "Shell AP : Caliber = 122mm, Penetration = 225mm\\n"
                + "1: Armor: 120.0mm × 3.0°/3.0° = 2302.5mm  [Ricochet]  Residual penetration: 168.8mm\\n"
                + "2: Armor: 30.0mm × 25.6°/54.1° = 37.0mm  [Penetrated]  Residual penetration: 131.7mm\\nResult: Damage",
        }, info);

        // A stored HE shell, which the shell screen doesn't offer, is worked out too. Off the model, the
        // last hit stays.
        string[] he = Texts(PlayerRun.Run(MenuJobTests.Folder(MenuJobTests.English + "shellType\ts\tHE\n"),
            IS3 + front + "drag 776 533 1250 100\nshow\n"), "style=InfoStyle");
        // HE faces the same 174.8 as HEAT but, unlike it, still has 207.5 − 174.8 = 32.7 left.
        Assert.Equal("Shell HE : Caliber = 122mm, Penetration = 225mm\\n"
            + "1: Spaced armor: 10.0mm × 34.9° = 17.5mm  [Penetrated]  Residual penetration: 207.5mm\\n"
            + "2: Armor: 100.0mm × 34.9° = 174.8mm  [Penetrated]  Residual penetration: 32.7mm\\nResult: Damage", he[0]);
        Assert.StartsWith("Shell HE : ", he[1]);
    }

    [Fact]
    public void BarHidesAndShowsSpacedArmorChassisAndGun()
    {
        // Each bar button's text swaps between Hide and Show, so the second script taps the
        // swapped names.
        const string hide = "tap Hide spaced armor\ntap Hide chassis\ntap Hide gun\nshow\nscene\n";
        const string show = "tap Show spaced armor\ntap Show chassis\ntap Show gun\nshow\nscene\n";
        string output = PlayerRun.English(IS3 + "scene\n" + hide + show);
        List<string[]> s = Scenes(output);

        foreach (string tag in new[] { "spaced", "track", "gun" })
        {
            // After hiding, spaced armor, track and gun parts render nothing, while armor and
            // surveyingDevice parts still do.
            Assert.All(WithTag(s[1], tag), l => Assert.Contains("renderer=false", l));
        }
        Assert.All(WithTag(s[1], "armor").Concat(WithTag(s[1], "surveyingDevice")), l => Assert.Contains("renderer=true", l));
        // Showing all again gives a scene print equal line for line to the first.
        Assert.Equal(s[0], s[2]);
        // Keeps only button texts with a space in them; in this run that leaves the bars printed
        // by the two shows.
        string[] bar = Texts(output, "Button [").Where(t => t.Contains(" ")).ToArray();
        Assert.Equal(new[] { "Spaced armor", "Show spaced armor", "Show chassis", "Show gun", "Choose shell",
            "Spaced armor", "Hide spaced armor", "Hide chassis", "Hide gun", "Choose shell" }, bar);
    }

    [Fact]
    public void ArmorSelectorShadesOneThicknessAndAll()
    {
        // A first start: the language is picked in the same run.
        string output = PlayerRun.Run(PlayerRun.NewFolder(), "tap English\n" + IS3 + "scene\ntap Armor\nshow\ntap 75mm\nshow\nscene\n"
            + "tap Hide all\nshow\nscene\ntap Show all\nshow\nscene\n");
        List<string[]> s = Scenes(output);
        string white = "1.00,1.00,1.00,1.00", grey = "0.50,0.50,0.50,1.00";

        // Lines are compared by index, which needs both scene prints to list the same parts in the
        // same order; three plates change, all to white.
        string[] changed = s[1].Where((l, i) => l != s[0][i]).ToArray();
        Assert.Equal(3, changed.Length);
        Assert.All(changed, l => Assert.Equal(white, Field(l, "color=")));
        // Four shows: after opening the selector, after tapping 75mm, after Hide all and after
        // Show all. 75mm's button greys while it is picked and under Hide all; 100mm's greys only
        // under Hide all.
        Assert.Equal(new[] { "1.00,0.66,0.00,1.00", grey, grey, "1.00,0.66,0.00,1.00" }, ButtonColors(output, "75mm"));
        Assert.Equal(new[] { "1.00,0.99,0.00,1.00", "1.00,0.99,0.00,1.00", grey, "1.00,0.99,0.00,1.00" }, ButtonColors(output, "100mm"));

        // Hide all whitens every armor and surveyingDevice part, and Show all brings back the
        // first scene exactly.
        Assert.All(WithTag(s[2], "armor").Concat(WithTag(s[2], "surveyingDevice")), l => Assert.Equal(white, Field(l, "color=")));
        Assert.Equal(s[0], s[3]);
        Assert.Equal(new[] { "Hide all", "Hide all", "Show all", "Hide all" }, Texts(output, "SelectionGrid#0 "));
    }

    [Fact]
    public void SpacedSelectorHidesOneThicknessAndAll()
    {
        string output = PlayerRun.Run(PlayerRun.NewFolder(), "tap English\n" + IS3 + "tap Spaced armor\ntap 10mm\nshow\nscene\n"
            + "tap Hide all\nshow\nscene\ntap Show all\nshow\nscene\n");
        List<string[]> s = Scenes(output);

        // The first print already follows the 10mm tap: of the two spaced screens, the first is
        // hidden and the second shown.
        Assert.Equal(new[] { "false", "true" }, WithTag(s[0], "spaced").Select(l => Field(l, "renderer=")));
        Assert.Equal(new[] { "false", "false" }, WithTag(s[1], "spaced").Select(l => Field(l, "renderer=")));
        Assert.Equal(new[] { "true", "true" }, WithTag(s[2], "spaced").Select(l => Field(l, "renderer=")));
        // Buttons of hidden thicknesses print grey; once shown again, 10mm and 20mm take two
        // shades of the screen's blue.
        Assert.Equal(new[] { "0.50,0.50,0.50,1.00", "0.50,0.50,0.50,1.00", "0.50,0.75,1.00,1.00" }, ButtonColors(output, "10mm"));
        Assert.Equal(new[] { "0.00,0.50,1.00,1.00", "0.50,0.50,0.50,1.00", "0.00,0.50,1.00,1.00" }, ButtonColors(output, "20mm"));
        Assert.Equal(new[] { "Hide all", "Show all", "Hide all" }, Texts(output, "SelectionGrid#0 "));
    }

    [Fact]
    public void ShellScreenEditsByEveryInputAndAppliesOnOk()
    {
        const string shot = "drag 1088 360 776 533\ndrag 776 533 776 533\nshow\n";
        string output = PlayerRun.English(M4 + "tap Choose shell\ntap APCR\ntap 640 338\ntap -\ntap -\ntap 1036 428\nshow\n"
            + "tap 121 mm\ntype 150\ntap 150 mm\ntype abc\ntap 226 mm\ntype 9999\nshow\ntap OK\n" + shot
            + "tap Choose shell\ntap HEAT\ntap 1036 338\ntap Cancel\n" + shot
            + "tap Choose shell\ntap Reset\nshow\ntap OK\n" + shot
            + "drag 200 300 300 250\nscene\ntap Choose shell\nkey Escape\nscene\n");
        // Caliber: slider tapped at its middle (123), minus twice; penetration: plus once. Then typed: 150
        // taken, "abc" ignored, 9999 clamped to 525. Then Reset.
        Assert.Equal(new[] { "121 mm", "226 mm", "150 mm", "525 mm", "122 mm", "225 mm" }, Texts(output, "style=SliderDigit2"));
        // Keeps each report's first line, up to the first printed backslash-n.
        string[] info = Texts(output, "style=InfoStyle").Select(i => i.Substring(0, i.IndexOf("\\n"))).ToArray();
        // The first report follows OK, the second shows that HEAT and then Cancel kept APCR
        // 150/525, and the third follows Reset and OK.
        Assert.Equal(new[]
        {
            "Shell APCR : Caliber = 150mm, Penetration = 525mm",
            "Shell APCR : Caliber = 150mm, Penetration = 525mm",
            "Shell AP : Caliber = 122mm, Penetration = 225mm",
        }, info);
        // Escape leaves the screen as Cancel does: the view is as it was.
        List<string[]> s = Scenes(output);
        Assert.Equal(s[0].Last(), s[1].Last());
    }

    [Fact]
    public void CrosshairOptionsChangeThePreviewAndTheView()
    {
        // Two slider taps and Right set the preview to crosshair size 64, holder 1.0 and the
        // crosshair on the holder's right.
        const string edit = "tap 852 158\ntap 852 248\ntap Right\n";
        string output = PlayerRun.English(M4 + Options + "tap Crosshair\n" + edit + "show\ntap Reset\nshow\n"
            + edit + "tap Cancel\ntap Crosshair\nshow\n" + edit + "tap OK\ntap Back\ndrag 1088 360 776 533\nshow\n");
        // Keeps only enabled crosshair textures, cut before " enabled" so the rectangle stays.
        string[] shown = Lines(output).Where(l => l.StartsWith("GUITexture ") && l.EndsWith("enabled=true"))
            .Select(l => l.Substring(0, l.IndexOf(" enabled"))).ToArray();

        // Rectangles are x, y, width, height. With the defaults the 60 holder is centred on (1088,
        // 360), as 1058 + 30 and 330 + 30, with the 32 crosshair just above and left of it at
        // (1058 − 32, 330 − 32). After OK the 120 holder is centred on the drag's end, 716 + 60 =
        // 776 and 473 + 60 = 533, and the 64 crosshair sits just above its right edge at (716 +
        // 120, 473 − 64) = (836, 409).
        Assert.Equal(new[]
        {
            // Sizes 64 and 1.0 on the right, then Reset, then after Cancel the saved ones again.
            "GUITexture CrosshairHolderPrefab(Clone) [1028 300 120 120]", "GUITexture CrosshairPrefab(Clone) [1148 236 64 64]",
            "GUITexture CrosshairHolderPrefab(Clone) [1058 330 60 60]", "GUITexture CrosshairPrefab(Clone) [1026 298 32 32]",
            "GUITexture CrosshairHolderPrefab(Clone) [1058 330 60 60]", "GUITexture CrosshairPrefab(Clone) [1026 298 32 32]",
            // The view's own crosshair after OK, dragged to (776, 533).
            "GUITexture CrosshairHolderPrefab(Clone) [716 473 120 120]", "GUITexture CrosshairPrefab(Clone) [836 409 64 64]",
        }, shown);
    }

    [Fact]
    public void InvertedArmorColorsRecolorTheModelAndTheButtons()
    {
        string output = PlayerRun.English(M4 + "tap Armor\nshow\ntap OK\nscene\n" + Options
            + "tap Color scheme\ntap Armor\ntap Invert armor color scheme: green - thin, red - thick\ntap OK\ntap Back\ntap Back\n"
            + "scene\ntap Armor\nshow\n");
        string[] mm = { "20mm", "25mm", "40mm", "65mm", "90mm" };
        // For each thickness button, its first printed colour is before the inversion and its
        // second after.
        string[] before = mm.Select(t => ButtonColors(output, t)[0]).ToArray();
        string[] after = mm.Select(t => ButtonColors(output, t)[1]).ToArray();
        List<string[]> s = Scenes(output);

        Assert.Equal("1.00,0.00,0.00,1.00", before[0]);
        // Inverting reverses the colours across the five thicknesses, so 20mm, the thinnest, goes
        // from red to the old 90mm colour.
        Assert.Equal(before.Reverse(), after);
        // Plates in scene order: hull front, rear, sides, roof, floor; turret front, sides, rear, roof.
        int[] thickness = { 65, 40, 40, 40, 20, 20, 90, 65, 65, 65, 25 };
        for (int i = 0; i < thickness.Length; i++)
        {
            // Each armor plate is matched to the button of its thickness, in the scene before and
            // the one after.
            int t = Array.IndexOf(mm, thickness[i] + "mm");
            Near(before[t], Field(WithTag(s[0], "armor")[i], "color="));
            Near(after[t], Field(WithTag(s[1], "armor")[i], "color="));
        }
        // The gun shares the palette with the turret front, of the same thickness.
        Assert.All(s, scene => Assert.Equal(Field(WithTag(scene, "armor")[6], "color="), Field(WithTag(scene, "gun").Single(), "color=")));
    }

    // Colours printed with 2 decimals; the plates' and the buttons' may differ in the last one.
    static void Near(string expected, string actual)
    {
        // Passes when every channel differs by less than 0.015.
        Assert.True(Floats(expected).Zip(Floats(actual), (x, y) => Math.Abs(x - y)).Max() < 0.015f, expected + " expected, got " + actual);
    }

    [Fact]
    public void SpacedColorPresetAndSliderRecolorTheScreens()
    {
        string output = PlayerRun.English(IS3 + "tap Spaced armor\ntap OK\n" + Options + "tap Color scheme\ntap Spaced armor\nshow\n"
            + "tap Fuchsia\nshow\ntap 640 473\nshow\ntap OK\ntap Back\ntap Back\nscene\ntap Spaced armor\nshow\n");
        // The Colored labels are the scheme screen's samples, eight per show; the first and last
        // of each are checked.
        string[] samples = Lines(output).Where(l => l.StartsWith("Label ") && l.Contains("style=Colored")).Select(l => Field(l, "color=")).ToArray();

        // Default: light to full blue; Fuchsia: (1, 0.5, 1) to magenta; after the slider tap at
        // (640, 473): light to full cyan.
        Assert.Equal(new[] { "0.50,0.75,1.00,1.00", "0.00,0.50,1.00,1.00" }, new[] { samples[0], samples[7] });
        Assert.Equal(new[] { "1.00,0.50,1.00,1.00", "1.00,0.00,1.00,1.00" }, new[] { samples[8], samples[15] });
        Assert.Equal(new[] { "0.50,1.00,1.00,1.00", "0.00,1.00,1.00,1.00" }, new[] { samples[16], samples[23] });
        // The confirmed cyan reaches both spaced screens in the scene and the 10mm and 20mm
        // buttons.
        Assert.Equal(new[] { "0.50,1.00,1.00,1.00", "0.00,1.00,1.00,1.00" }, WithTag(Scenes(output)[0], "spaced").Select(l => Field(l, "color=")));
        Assert.Equal(new[] { "0.50,1.00,1.00,1.00" }, ButtonColors(output, "10mm"));
        Assert.Equal(new[] { "0.00,1.00,1.00,1.00" }, ButtonColors(output, "20mm"));
    }

    [Fact]
    public void ChassisColorSlidersRecolorTheTracks()
    {
        // Hue 0.25, saturation 0.5, brightness 0.8.
        string output = PlayerRun.English(M4 + Options + "tap Color scheme\ntap Chassis\ntap 460 262\ntap 586 382\ntap 737 502\nshow\n"
            + "tap OK\ntap Back\ntap Back\nscene\n");

        // Hue 0.25 is 90°, between yellow and green: brightness 0.8 gives green 0.8, saturation
        // 0.5 gives blue 0.8 × 0.5 = 0.4, and red lands halfway at 0.6. The sample label at (970,
        // 292) shows it, and both track parts take it.
        Assert.Contains("Label [970 292 180 180] \"\" style=Colored color=0.60,0.80,0.40,1.00", output);
        Assert.Equal(new[] { "0.60,0.80,0.40,1.00", "0.60,0.80,0.40,1.00" }, WithTag(Scenes(output)[0], "track").Select(l => Field(l, "color=")));
    }
}
