/*
 * Builds a two-module armor model in memory, writes it out with ToByteArray and reads it back with
 * FromByteArray. It checks that the bytes, description, pitch tables and thickness queries
 * survive, and that damaged input gives null or an ArgumentException. Box and Model build fresh
 * objects on each call, so the tests share no state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Armor model files through the app's own ToByteArray and FromByteArray.
/// </summary>
public class ArmorModelFileTests
{
    static ArmorGroup Box(string identifier, float thickness)
    {
        // Four corners of a unit square in the z = 0 plane; the indices make two triangles, 0-1-2
        // and 2-1-3.
        Vector3[] v = { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0) };
        return ArmorGroup.Create(identifier, thickness, v, new int[] { 0, 1, 2, 2, 1, 3 });
    }

    static ArmorModel Model()
    {
        // The hull passes no pitch tables and 0 as the last argument, the gun passes both tables
        // and 1, so the model holds one module of each kind.
        ArmorModule hull = ArmorModule.Create("Hull", new ArmorGroup[] { Box("armor", 100), Box("spaced", 10), Box("track", 20) },
            new Vector3(0, 0.5f, 0), new FloatRange(-180, 180), null, null, 0);
        ArmorModule gun = ArmorModule.Create("Gun", new ArmorGroup[] { Box("gun", 200) }, new Vector3(0, 1, -2), new FloatRange(-30, 30),
            new Dictionary<float, float> { { 0, -5 }, { 90, -3 } }, new Dictionary<float, float> { { 0, 20 } }, 1);
        return ArmorModel.Create(new List<ArmorModule> { hull, gun }, new ArmorModelDesc("ИС-3", NATION.USSR, TYPE.HT, 7, KIND.TOP));
    }

    [Fact]
    public void RoundTripKeepsBothModuleVersions()
    {
        byte[] bytes = Model().ToByteArray();
        ArmorModel back = ArmorModel.FromByteArray(bytes);

        // Writing the read model again must give the same bytes, so a field the reader drops or
        // misplaces fails here.
        Assert.Equal(bytes, back.ToByteArray());
        // By this string the enums print as numbers: USSR as n: 0, HT as t: 2, TOP as k: 2.
        Assert.Equal("ИС-3, n: 0, t: 2, l: 7, k: 2", back.desc.ToString());
        Assert.Null(back.module[0].minPitches);
        Assert.Equal(new FloatRange(-30, 30), back.module[1].turretRot);
        Assert.Equal(-3, back.module[1].minPitches[90]);
        Assert.Equal(20, back.module[1].maxPitches[0]);
        // The asked tags give 100, 10 and 200 in that order; the list comes back ascending,
        // without the track's 20.
        Assert.Equal(new List<float> { 10, 100, 200 }, back.GetUniqueThicknessList("armor", "spaced", "gun"));
        Assert.True(back.HasScreen());
    }

    [Fact]
    public void ModuleReadersAgreeOnEachVersion()
    {
        ArmorModel model = Model();
        foreach (ArmorModule module in model.module)
        {
            byte[] bytes = module.ToByteArray();
            ArmorModule back = ArmorModule.FromByteArray(bytes);
            Assert.Equal(bytes, back.ToByteArray());
        }
    }

    [Fact]
    public void BrokenInputIsRefused()
    {
        byte[] group = Box("armor", 100).ToByteArray();

        byte[] badId = (byte[])group.Clone();
        badId[0] = 9;
        ByteArrayReader reader = new ByteArrayReader(badId);
        Assert.Null(ArmorGroup.FromByteArrayReader(ref reader));
        Assert.Null(ArmorGroup.FromByteArray(badId));

        byte[] negative = (byte[])group.Clone();
        // Writes the int -1 over the four bytes from offset 5.
        System.BitConverter.GetBytes(-1).CopyTo(negative, 5);
        reader = new ByteArrayReader(negative);
        Assert.Null(ArmorGroup.FromByteArrayReader(ref reader));
        Assert.Null(ArmorGroup.FromByteArray(negative));

        Assert.Null(ArmorGroup.FromByteArray(new byte[] { 0, 1, 2 }));
        Assert.Null(ArmorGroup.FromByteArray(group[..(group.Length - 1)]));
        Assert.Null(ArmorModule.FromByteArray_v0(new byte[20]));

        byte[] module = Model().module[1].ToByteArray();
        // Overwrites the module's first four bytes with the int 7, which its reader must refuse.
        System.BitConverter.GetBytes(7).CopyTo(module, 0);
        reader = new ByteArrayReader(module);
        Assert.Null(ArmorModule.FromByteArrayReader(ref reader));

        Assert.Null(ArmorModel.FromByteArray(null));
        byte[] model = Model().ToByteArray();
        // Unlike the group reader, the model reader throws on a cut-short array rather than
        // returning null; only null input gives null.
        Assert.ThrowsAny<System.ArgumentException>(() => ArmorModel.FromByteArray(model[..(model.Length - 3)]));
    }
}
