/*
 * Calls the app's helpers directly in the test process and checks their results, edge cases and
 * failures. Tests that read host state first call ResetHost, so each starts from the src folder
 * and a fresh, empty settings folder. The remaining tests work on bytes, files or their own
 * objects. The HE/HESH theory builds a shell and a plate from each data row and compares the
 * rounded results of one collision.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The app's public calls, and the rules of TwoDArray and CollideHE_HESH. In the scene collection, as the
/// in-process scenes of other tests call IOHelper, Localization and Resources too.
/// </summary>
[Collection("scene")]
public class PublicCallTests
{
    /// <summary>
    /// Host.Reset takes the src folder under the root found from the test binaries, and a new
    /// folder from PlayerRun.NewFolder, so no settings carry over between tests.
    /// </summary>
    static void ResetHost()
    {
        Host.Reset(Path.Combine(Player.FindRoot(AppContext.BaseDirectory), "src"), PlayerRun.NewFolder());
    }

    [Fact]
    public void TankNamesAndFoldersConvertBothWays()
    {
        // Special characters such as '.', tab and '/' become braced numbers, and the reverse call
        // restores the exact name.
        Assert.Equal("Pz{41}Kpfw{41}{9}IV{36}2", IOHelper.ShortTankNameToFolder("Pz.Kpfw.\tIV/2"));
        Assert.Equal("Pz.Kpfw.\tIV/2", IOHelper.FolderToShortTankName("Pz{41}Kpfw{41}{9}IV{36}2"));
    }

    [Fact]
    public void MalformedFolderNamesGiveNull()
    {
        // A leading plus sign inside the braces is accepted, giving the character with code 3.
        Assert.Equal("a\u0003", IOHelper.FolderToShortTankName("a{+3}"));
        // An unclosed brace, a stray closing brace, empty braces, a number the call refuses such
        // as 44, a negative number, a range or a non-number each make the whole name null.
        foreach (string folder in new[] { "ab{12", "a}b", "{}", "{44}", "{-1}", "{1-2}", "{x}" })
        {
            Assert.True(IOHelper.FolderToShortTankName(folder) == null, folder);
        }
        Assert.Null(IOHelper.FolderToShortTankName(null));
        Assert.Null(IOHelper.ShortTankNameToFolder(null));
    }

    [Fact]
    public void CrypterRoundTrips()
    {
        // All 256 byte values go in, so every value must come back unchanged after decryption.
        byte[] all = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        byte[] encrypted = SimpleCrypter.Encrypt(all);
        Assert.NotEqual(all, encrypted);
        Assert.Equal(all, SimpleCrypter.Decrypt(encrypted));

        // Base64's '/' is written as '-' and read back.
        string text = SimpleCrypter.Encrypt("abZ");
        Assert.Contains('-', text);
        Assert.Equal("abZ", SimpleCrypter.Decrypt(text));
        // Empty text encrypts to null, not to an empty string.
        Assert.Null(SimpleCrypter.Encrypt(""));
        Assert.Null(SimpleCrypter.Decrypt((string)null));
    }

    [Fact]
    public void LocalizationTranslatesNamesThatDiffer()
    {
        ResetHost();
        Assert.Equal("ИС-3", Localization.TranslateToRu("IS-3"));
        Assert.Equal("IS-3", Localization.TranslateToEn("ИС-3"));
        // A name with no translation gives null rather than the name unchanged.
        Assert.Null(Localization.TranslateToRu("M4A3/76"));
        Assert.Null(Localization.TranslateToRu(null));
    }

    [Fact]
    public void ArmorMaterialsSpreadTheHues()
    {
        ResetHost();
        string Rgb(Material m) => $"{m.color.r:F2} {m.color.g:F2} {m.color.b:F2}";

        // Three materials spread evenly over hues 0 to 2/3 land on 0, 1/3 and 2/3, which are red,
        // green and blue at full brightness.
        Material[] three = MaterialGenerator.GetArmorMaterials(3, new HueRange(0f, 2f / 3f));
        Assert.Equal(new[] { "1.00 0.00 0.00", "0.00 1.00 0.00", "0.00 0.00 1.00" }, three.Select(Rgb));
        // A single material takes the middle of the range, hue 1/3, so it is green.
        Assert.Equal("0.00 1.00 0.00", Rgb(MaterialGenerator.GetArmorMaterials(1, new HueRange(0f, 2f / 3f)).Single()));
        Assert.Null(MaterialGenerator.GetArmorMaterials(0, new HueRange(0f, 1f)));
    }

    // Normalization 5, ricochet angle 70; the plate faces the shell, which comes in at `angle` degrees.
    [Theory]
    [InlineData("surveyingDevice", 20, 60, 100, 20, false, false, 0, 0, 20, 0)]
    [InlineData("gun", 200, 80, 100, 250, true, false, 80, 75, 200, 50)]
    [InlineData("armor", 50, 60, 80, 150, true, false, 60, 55, 87.17, 62.83)]
    [InlineData("armor", 30, 80, 90, 100, true, false, 80, 59, 58.25, 41.75)]
    [InlineData("armor", 40, 80, 100, 100, false, true, 80, 80, 25, 75)]
    public void HeHeshBranches(string tag, float thickness, float angle, float caliber, float penetration,
        bool penetrated, bool ricocheted, float entry, float norm, float loss, float left)
    {
        // A direction of (sin, 0, cos) against the plate normal (0, 0, -1) meets the plate at
        // exactly `angle` degrees.
        float sin = (float)Math.Sin(angle * Math.PI / 180), cos = (float)Math.Cos(angle * Math.PI / 180);
        Projectile shell = new Projectile("HE", caliber, penetration, 5f, 70f);
        shell.Direction = new Vector3(sin, 0f, cos);
        Armor armor = new Armor(tag, thickness, new Vector3(0f, 0f, -1f));

        // Shell and armor go by ref, so the call may change them; the last assertions read the
        // shell afterwards.
        Impact impact = ArmorCalculator.CollideHE_HESH(ref shell, ref armor, new Vector3(1f, 2f, 3f));

        Assert.Equal((penetrated, ricocheted), (impact.penetrated, impact.ricocheted));
        // In the third row the angle falls from 60 to 55, and the loss is 50 / cos 55° ≈ 87.17,
        // leaving 150 - 87.17 = 62.83. The shell's own Penetration must equal what remains.
        Assert.Equal(new[] { entry, norm, loss, left, left },
            new[] { impact.entryAngle, impact.normAngle, impact.penLoss, impact.penetration, shell.Penetration }.Select(v => (float)Math.Round(v, 2)));
        // After a ricochet the z part of the shell's direction changes sign; otherwise it is kept.
        // Checked to 4 decimals.
        Assert.Equal(ricocheted ? -cos : cos, shell.Direction.z, 4);
    }

    [Fact]
    public void ByteQueryChecksAndPops()
    {
        // Seven bytes: four for the int 7, two for "ab" and a final 9.
        byte[] bytes = BitConverter.GetBytes(7).Concat(Encoding.UTF8.GetBytes("ab")).Concat(new byte[] { 9 }).ToArray();
        Assert.Throws<ArgumentNullException>(() => ByteQuery.Create(null));
        // A start index below zero or equal to the length is refused.
        Assert.Throws<ArgumentOutOfRangeException>(() => ByteQuery.Create(bytes, -1));
        Assert.Throws<ArgumentOutOfRangeException>(() => ByteQuery.Create(bytes, bytes.Length));

        ByteQuery query = ByteQuery.Create(bytes);
        Assert.Equal(7, query.PopInt());
        // After the int only three bytes remain, so asking for four gives null. The next reads
        // show this consumes nothing.
        Assert.Null(query.Pop(4));
        Assert.Null(query.Pop(0));
        Assert.Equal("ab", query.PopString(2));
        Assert.Equal(new byte[] { 9 }, query.Pop(1));
        // Starting at index 6 reaches the final byte directly.
        Assert.Equal(9, ByteQuery.Create(bytes, 6).PopByte());
    }

    [Fact]
    public void ByteArrayWriterWritesInOrderAndStopsAtTheEnd()
    {
        // Nine bytes fit one byte, one int and one float exactly, so a tenth write throws.
        byte[] buffer = new byte[9];
        ByteArrayWriter writer = new ByteArrayWriter(buffer);
        writer.WriteByte(5);
        writer.WriteInt(-2);
        writer.WriteFloat(1.5f);

        Assert.Equal(new byte[] { 5 }.Concat(BitConverter.GetBytes(-2)).Concat(BitConverter.GetBytes(1.5f)), buffer);
        Assert.Throws<IndexOutOfRangeException>(() => writer.WriteByte(1));
    }

    [Fact]
    public void ArchiveExtractsTheSelectionAndClearsFolders()
    {
        string root = PlayerRun.NewFolder(), pkg = Path.Combine(root, "p.pkg"), dest = Path.Combine(root, "out");
        StoreAndToolsJobTests.Zip(pkg, new[] { "scripts/a.xml", "scripts/b", "scripts/sub/c.xml", "other/d.xml" });

        // Only a.xml is extracted: files without .xml, files in subfolders and files outside the
        // selected folder stay in the package.
        Assert.True(Archive.Extract(pkg, "scripts", dest));
        Assert.Equal(new[] { Path.Combine(dest, "scripts", "a.xml") }, Directory.GetFiles(root, "*", SearchOption.AllDirectories).Where(f => f != pkg));
        // A missing entry still returns true and leaves only an empty folder.
        Assert.True(Archive.ExtractFile(pkg, "none.xml", Path.Combine(root, "none")));
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(root, "none")));

        Archive.ClearFolder(dest);
        Assert.Empty(Directory.GetFileSystemEntries(dest));
        // A folder that does not exist throws, and is not created.
        Assert.Throws<DirectoryNotFoundException>(() => Archive.ClearFolder(Path.Combine(root, "missing")));
    }

    [Fact]
    public void GridAndIntegerSliderTakeAShortRowNegativeValuesAndNoStep()
    {
        ResetHost();
        Rect rect = new Rect(0, 0, 300, 100);

        // Four items at three per row leave a short second row; with nothing chosen the grid
        // returns -1.
        Assert.Equal(-1, MyGUI.SpacedGrid(rect, new[] { "a", "b", "c", "d" }, 3, new[] { true, true, true, true }, false));
        // -9 lies between the steps -10 and -5.
        Assert.Equal(-10, MyGUI.HorizontalSlider(rect, -9, -20, 0, 5, 99));
        // With a step of 0 both overloads return their last argument, 99.
        Assert.Equal(99, MyGUI.HorizontalSlider(rect, "Size:", 40, 40, 3, 0, 10, 0, 99));
        Assert.Equal(99, MyGUI.HorizontalSlider(rect, 3, 0, 10, 0, 99));
    }

    [Fact]
    public void ModelDataKeepsToItsOwnModelAndItsColours()
    {
        MenuRuleTests.Start(MenuJobTests.English);
        ArmorModel model = ArmorModel.FromByteArray(Resources.Load<TextAsset>("ArmorModels/USSR/HT/VIII/IS-3/stock").bytes);
        // Two instances of one loaded model must keep separate per-instance data.
        GameObject first = model.Instantiate(Vector3.zero, Settings.hueRange, Settings.trackColor, Settings.armorScreenColor);
        GameObject second = model.Instantiate(Vector3.zero, Settings.hueRange, Settings.trackColor, Settings.armorScreenColor);
        Host.Frame();
        string scene = Host.PrintScene();
        bool GunShown(GameObject go) => go.transform.GetComponentsInChildren<ArmorGroupData>().Single(g => g.tag == "gun").GetComponent<Renderer>().enabled;

        // Unshading plates that were never shaded leaves their colours.
        first.GetComponent<ArmorModelData>().UnshadeAllArmor();
        Assert.Equal(scene, Host.PrintScene());
        // Hiding the gun on the second instance must leave the first one's gun shown.
        second.GetComponent<ArmorModelData>().HideGun();
        Assert.True(GunShown(first));
        Assert.False(GunShown(second));
    }

    [Fact]
    public void TwoDArrayRelationsAgreeInBothOrders()
    {
        foreach (TwoDArray.FRACTION a in Enum.GetValues<TwoDArray.FRACTION>())
        {
            foreach (TwoDArray.FRACTION b in Enum.GetValues<TwoDArray.FRACTION>())
            {
                // Every pair is checked in both orders, including a fraction paired with itself.
                Assert.Equal(TwoDArray.GetRelation1(a, b), TwoDArray.GetRelation2(a, b));
            }
        }
    }
}
