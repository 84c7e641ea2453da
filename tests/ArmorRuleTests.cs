/*
 * Checks ArmorCalculator's rules on single flat plates, then the colour palettes that Global
 * builds. Shot aims a projectile angle degrees off the plate normal. AP and HEAT wrap a tag and
 * thickness in an Armor and call CollideAP_APCR or CollideHEAT, which update the projectile
 * through ref. The asserts therefore read both the returned Impact and the projectile's new
 * penetration, direction and Initiated flag.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the penetration and colour jobs rest on: ArmorCalculator's ricochet, overmatch and jet
/// rules, effective thickness, and the palettes of plates and buttons.
/// </summary>
public class ArmorRuleTests
{
    // Every plate faces -z; a shell flies `angle` degrees off the plate's normal, in the x-z plane.
    static readonly Vector3 normal = new Vector3(0, 0, -1);

    static Vector3 Direction(float angle)
    {
        // Angle 0 gives (0, 0, 1), straight into the plate against its normal; 60° gives about
        // (0.866, 0, 0.5).
        float r = angle * Mathf.Deg2Rad;
        return new Vector3(MathF.Sin(r), 0, MathF.Cos(r));
    }

    static Projectile Shot(string type, float caliber, float penetration, float angle)
    {
        Projectile p = new Projectile(type, caliber, penetration);
        p.Direction = Direction(angle);
        return p;
    }

    static Impact AP(ref Projectile p, string tag, float thickness)
    {
        Armor armor = new Armor(tag, thickness, normal);
        return ArmorCalculator.CollideAP_APCR(ref p, ref armor, Vector3.zero);
    }

    static Impact HEAT(ref Projectile p, string tag, float thickness, float z, float lastZ)
    {
        Armor armor = new Armor(tag, thickness, normal);
        // Hits sit on the z axis at z, with lastZ as the point before; the jet test sets them 0.4
        // units apart.
        return ArmorCalculator.CollideHEAT(ref p, ref armor, new Vector3(0, 0, z), new Vector3(0, 0, lastZ));
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, expected + " expected, got " + actual);
    }

    /// <summary>
    /// Each row fires with penetration 200, so a ricochet that takes a quarter costs 50 and leaves
    /// 150.
    /// </summary>
    [Theory]
    [InlineData("AP", 100, 75, 50, true)]     // past AP's 70°: a ricochet
    [InlineData("APCR", 100, 69, 50, false)]  // under the ricochet angle
    [InlineData("AP", 150, 75, 50, false)]    // caliber 3 × thickness forbids it
    public void RicochetTakesAQuarterAndReflects(string type, float caliber, float angle, float thickness, bool ricochet)
    {
        Projectile p = Shot(type, caliber, 200, angle);
        Impact impact = AP(ref p, "armor", thickness);

        Assert.Equal(ricochet, impact.ricocheted);
        Assert.Equal(!ricochet, impact.penetrated);
        if (ricochet)
        {
            Assert.Equal(150f, p.Penetration);
            Assert.Equal(50f, impact.penLoss);
            // The plate's normal lies along z, so the reflection flips only the z component.
            Near(new Vector3(Direction(angle).x, 0, -Direction(angle).z), p.Direction);
        }
        else
        {
            Near(Direction(angle), p.Direction);
        }
    }

    [Theory]
    [InlineData(100, 100, 60, 55)]            // plain normalization: 5°
    [InlineData(100, 50, 60, 46)]             // caliber 2 × thickness: 5 × 1.4 × 2 = 14°
    [InlineData(100, 20, 30, 0)]              // 5 × 1.4 × 5 = 35° is more than 30°: clamped at 0
    [InlineData(100, 0, 80, 0)]               // zero thickness: taken head-on
    public void NormalizationGrowsWithOvermatch(float caliber, float thickness, float angle, float normAngle)
    {
        Projectile p = Shot("AP", caliber, 200, angle);
        Impact impact = AP(ref p, "armor", thickness);

        Assert.Equal(angle, impact.entryAngle, 2);
        Assert.Equal(normAngle, impact.normAngle, 2);
        // The loss is the thickness over the cosine of the normalized angle: the first row leaves
        // 200 − 100 / cos 55° ≈ 200 − 174.3 = 25.7, the second 200 − 50 / cos 46° ≈ 128.0.
        Assert.Equal(200 - thickness / MathF.Cos(normAngle * Mathf.Deg2Rad), p.Penetration, 2);
        Assert.True(impact.penetrated);
    }

    [Fact]
    public void OuterModulesTakeTheirFlatThicknessWhateverTheAngle()
    {
        Projectile ap = Shot("AP", 100, 200, 85);
        // At 85°, past AP's ricochet angle, a track neither bounces nor costs more than its flat
        // 20.
        Impact track = AP(ref ap, "track", 20);
        Assert.False(track.ricocheted);
        Assert.Equal(180f, ap.Penetration);
        Assert.False(ap.Initiated);

        Projectile stopped = Shot("AP", 100, 20, 0);
        // Penetration equal to the gun's 20 is not enough.
        Assert.False(AP(ref stopped, "gun", 20).penetrated);
    }

    [Fact]
    public void HeatJetStartsAtAnOuterModuleThenLosesHalfAUnitAndCannotRicochet()
    {
        Projectile p = Shot("HEAT", 100, 300, 88);
        // Going through the 20 mm track leaves 280 and starts the jet.
        HEAT(ref p, "track", 20, 0, 0);
        Assert.True(p.Initiated);
        Assert.Equal(280f, p.Penetration);

        // 0.4 units on, the jet has 80 % left; 88° is past HEAT's 85°, yet the jet goes through.
        Impact plate = HEAT(ref p, "armor", 5, 0.4f, 0);
        Assert.False(plate.ricocheted);
        Assert.True(plate.penetrated);
        // Worked: 280 × 0.8 = 224, then 5 / cos 88° ≈ 143.3 comes off, leaving about 80.7.
        Assert.Equal(224 - 5 / MathF.Cos(88 * Mathf.Deg2Rad), p.Penetration, 2);

        // Without a jet the same plate bounces the shell at no cost.
        Projectile q = Shot("HEAT", 100, 300, 88);
        Impact bounce = HEAT(ref q, "armor", 5, 0, 0);
        Assert.True(bounce.ricocheted);
        Assert.Equal(0f, bounce.penLoss);
        Assert.Equal(300f, q.Penetration);
        Assert.False(q.Initiated);
        Near(new Vector3(Direction(88).x, 0, -Direction(88).z), q.Direction);

        // A plate that stops the shell sets off no jet; one it goes through does.
        Projectile weak = Shot("HEAT", 100, 50, 0);
        // 50 against 100 stops the shell; 150 gets through and starts the jet.
        HEAT(ref weak, "armor", 100, 0, 0);
        Assert.False(weak.Initiated);
        Projectile strong = Shot("HEAT", 100, 150, 0);
        HEAT(ref strong, "armor", 100, 0, 0);
        Assert.True(strong.Initiated);
    }

    [Theory]
    [InlineData("armor", 60, 40)]
    [InlineData("armor", 90, float.PositiveInfinity)]   // a grazing plate
    [InlineData("track", 60, 20)]
    public void EffectiveThicknessUsesTheAngleOnlyForPlates(string tag, float angle, float expected)
    {
        // For a plate, 20 / cos 60° = 40; the track row keeps its 20 whatever the angle.
        Assert.Equal(expected, ArmorCalculator.EffectiveThickness(tag, 20, angle), 3);
    }

    [Fact]
    public void PenetrationMustExceedTheThickness()
    {
        Armor track = new Armor("track", 50, normal);
        float residual;
        // At exactly the thickness the plate holds and the residual is 0; half a unit over goes
        // through with 0.5 left.
        Assert.False(track.TryPenetrate(0, 50, out residual));
        Assert.Equal(0f, residual);
        Assert.True(track.TryPenetrate(0, 50.5f, out residual));
        Assert.Equal(0.5f, residual);
    }

    [Fact]
    public void ImpactThicknessTakesTheEntryAngleOnlyForHighExplosive()
    {
        // Thickness 100 at entry angle 60°: HE_HESH takes 100 / cos 60° = 200, AP the flat 100.
        Impact impact = new Impact("armor", Vector3.zero, 100, 60, 0, 0, false, false, 0);
        Assert.Equal(200f, impact.GetEffectiveThickness("HE_HESH"), 3);
        Assert.Equal(100f, impact.GetEffectiveThickness("AP"), 3);
    }

    /// <summary>
    /// Compares red, green and blue only, summing their differences against 0.005; alpha is not
    /// checked.
    /// </summary>
    static void Same(Color[] expected, Color[] actual)
    {
        Assert.Equal(expected.Length, actual.Length);
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.True(Mathf.Abs(expected[i].r - actual[i].r) + Mathf.Abs(expected[i].g - actual[i].g)
                + Mathf.Abs(expected[i].b - actual[i].b) < 0.005f, expected[i] + " expected, got " + actual[i]);
        }
    }

    static Color Rgb(float r, float g, float b)
    {
        return new Color(r, g, b, 1);
    }

    static readonly Color red = Rgb(1, 0, 0), chartreuse = Rgb(0.5f, 1, 0), cyan = Rgb(0, 1, 1);

    [Fact]
    public void ArmorPaletteSpreadsHuesFromMinToMax()
    {
        // Hues run from 0 at the thinnest to 0.5 at the thickest: 10 gives 0 (red), 20 gives 0.25
        // (chartreuse), 30 gives 0.5 (cyan). A single thickness takes the middle hue, 0.25.
        Same(new[] { red, chartreuse, cyan }, Global.GenArmorPalette(new float[] { 10, 20, 30 }, new HueRange(0, 0.5f)));
        Same(new[] { chartreuse }, Global.GenArmorPalette(new float[] { 10 }, new HueRange(0, 0.5f)));
    }

    [Fact]
    public void ScreenPaletteSaturatesWithThickness()
    {
        ArmorScreenColor screen = new ArmorScreenColor(0.5f);
        Color half = Rgb(0.5f, 1, 1), threeQuarters = Rgb(0.25f, 1, 1);
        // Colours follow the input order, unsorted: the thickest, 30, is fully saturated cyan, the
        // thinnest, 10, half saturated, and 20 in between at 0.75; two equal thicknesses both get
        // 0.75.
        Same(new[] { cyan, half, threeQuarters }, Global.GenScreenPalette(new float[] { 30, 10, 20 }, screen));
        Same(new[] { threeQuarters, threeQuarters }, Global.GenScreenPalette(new float[] { 20, 20 }, screen));

        // A new hue keeps each colour's saturation and brightness.
        Color[] colors = { half, Rgb(0.8f, 0.4f, 0.4f) };
        // The array is changed in place: (0.8, 0.4, 0.4) has saturation 0.5 and brightness 0.8, so
        // under the cyan hue it becomes (0.4, 0.8, 0.8).
        Global.GenSpacedPalette(screen, ref colors);
        Same(new[] { half, Rgb(0.4f, 0.8f, 0.8f) }, colors);
    }
}
