/*
 * Tests the store, the banner, the notification and the tester components in two ways. Some start
 * the player in-process through Host and tap labels. Others run it as a separate process through
 * PlayerRun and read the frames printed for each show command. Zip writes test packages for the
 * archive tests here and in PublicCallTests.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The store, the banner, the notification and the tester components.
/// </summary>
[Collection("scene")]
public class StoreAndToolsJobTests
{
    // A zip of the entries, each holding the text or else its own name.
    internal static void Zip(string file, string[] entries, string text = null)
    {
        using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
        {
            foreach (string entry in entries)
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry).Open()))
                {
                    writer.Write(text ?? entry);
                }
            }
        }
    }

    // An in-process scene past the language screen.
    static void Scene()
    {
        MenuRuleTests.Start("");
        Tap("English");
    }

    static void Tap(string label)
    {
        // The label is the assertion message, so a failing test names the control it could not
        // tap.
        Assert.True(Host.Tap(label), label);
    }

    static bool BannerShown()
    {
        // Only the most recently created banner is checked; the spaces keep the match to the whole
        // shown field.
        return BannerView.All.Last().ToString().Contains(" shown=True ");
    }

    [Fact]
    public void StoreListsProductsAndExplainsTheRefusedPayment()
    {
        // shows[0] is the store, shows[1] follows tapping a product, and shows[2] follows OK.
        string[] shows = MenuJobTests.Shows(PlayerRun.English("tap SUPPORT US\nshow\ntap POTATO\nshow\ntap OK\nshow\n"));

        string[] names = { "POTATO", "CAN OF BEANS", "PIZZA", "CAN OF CAVIAR" };
        string[] icons = { "Potato", "Beans", "Pizza", "Caviar" };
        for (int i = 0; i < 4; i++)
        {
            // Each product is grid cell i, with its name in quotes and its icon texture.
            Assert.Matches("SelectionGrid#" + i + @" \[.*\] """ + names[i] + @""" .* texture=" + icons[i] + "\n", shows[0]);
        }
        // In this run the payment is refused: the message replaces the product list, and OK brings
        // the list back.
        Assert.Matches(@"Label \[.*\] ""There was a problem with the payment.""", shows[1]);
        Assert.DoesNotContain("POTATO", shows[1]);
        Assert.Contains("\"CAN OF CAVIAR\"", shows[2]);
    }

    [Fact]
    public void BannerFollowsTheScreensAndStopsOnceAProductIsOwned()
    {
        Scene();
        Assert.False(BannerShown());
        Tap("OPTIONS");
        Assert.True(BannerShown());
        Tap("Back");
        Tap("SUPPORT US");
        Assert.False(BannerShown());
        Tap("<<");
        Tap("SELECT MODEL");
        Assert.True(BannerShown());
        foreach (string label in new[] { "USSR", "Heavy tank", "VIII", "IS-3", "stock" })
        {
            Tap(label);
        }
        // The banner shows in options and model selection but stays hidden in the store and once a
        // model is open.
        Assert.False(BannerShown());

        StoreStandIn.GrantReceipt("potato_first");
        Host.Key(KeyCode.Escape);
        Assert.True(BannerShown());
        Host.Wait(21);
        Host.Key(KeyCode.Escape);
        // After a 21-second wait and another Escape the frame lists IS-3, and the banner stays
        // hidden even there.
        Assert.Contains("\"IS-3\"", Host.PrintFrame());
        Assert.False(BannerShown());

        // A banner of other values, then the first one's again: the first one's values come back.
        AdsController ads = Camera.main.GetComponent<AdsController>();
        Assert.True(ads.SetBannerView("other", AdsController.BannerSize.Banner_320x50, AdPosition.Bottom));
        Assert.True(ads.SetBannerView("YOUR_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Top));
        // Going back to the first banner's values brings back its unit, its smart size and its top
        // position.
        Assert.StartsWith("banner unit=YOUR_AD_UNIT_ID size=smart position=Top ", BannerView.All.Last().ToString());
    }

    [Fact]
    public void NotificationOkGoesToTheMainMenu()
    {
        Scene();
        Tap("SELECT MODEL");
        Tap("USSR");
        GUIController.ShowNotification();
        Host.Frame();
        // The notification's text is the first Label of the frame.
        Assert.StartsWith("Attention! All the schemes", Host.LastFrame.First(r => r.kind == "Label").text);
        Tap("OK");
        Assert.Contains("\"SELECT MODEL\"", Host.PrintFrame());
    }

    [Fact]
    public void ArchiveTesterLoadsTheExtractedXmlAndReportsBrokenOrMissingFiles()
    {
        const string entry = "scripts/item_defs/vehicles/sweden/S01_Strv_74_A2.xml";
        string Run(string xml)
        {
            string root = PlayerRun.NewFolder(), game = Path.Combine(root, "game"), tmp = Path.Combine(root, "tmp");
            if (xml != null)
            {
                // With null xml no package is written, so extraction must fail.
                Zip(game + @"\res\packages\scripts.pkg", new[] { entry }, xml);
            }
            Directory.CreateDirectory(Path.Combine(tmp, "scripts"));
            // The link makes the backslash path lead to the scripts folder made just above, which
            // the check below looks in.
            Directory.CreateSymbolicLink(tmp + @"\scripts", Path.Combine(tmp, "scripts"));
            string output = PlayerRun.Run(root, "key E\n", "ArchiveTester", "gameFolder=" + game, "tmpFolder=" + tmp);
            // The XML file exists exactly when a package was written.
            Assert.Equal(xml != null, File.Exists(Path.Combine(tmp, entry)));
            return output;
        }

        string good = Run("<S01_Strv_74_A2><hull/></S01_Strv_74_A2>");
        Assert.Contains(@"tmp\" + entry, good);
        Assert.DoesNotContain("ERROR", good);
        // Unclosed XML is still extracted but reported as unreadable, and a missing package raises
        // an exception naming scripts.pkg.
        Assert.Contains("ERROR: Failed to get XmlDocument from: '", Run("<S01_Strv_74_A2><hull>"));
        Assert.Matches(@"Exception: \w+: .*scripts\.pkg", Run(null));
    }

    [Fact]
    public void StoreTesterQueuesMessagesAndShowsThemInOrder()
    {
        // Four keys queue four messages; each OK shows the next, and the last OK leaves the main
        // menu.
        string output = PlayerRun.English("key T\nkey I\nkey P\nkey S\nshow\ntap OK\nshow\ntap OK\nshow\ntap OK\nshow\n", "StoreTester");
        string[] shows = MenuJobTests.Shows(output);

        Assert.Matches("\"You donated a potato! Thank You!\"[^\n]*\nDrawTexture .* texture=Potato", shows[0]);
        Assert.Contains("\"The store reported the app as unknown.\"", shows[1]);
        Assert.Contains("\"Unknown purchase problem.\"", shows[2]);
        Assert.Contains("\"SELECT MODEL\"", shows[3]);
    }

    [Fact]
    public void StoreLoggerShowsHidesAndClearsTheStoreLog()
    {
        string[] shows = MenuJobTests.Shows(PlayerRun.English("tap SUPPORT US\ntap POTATO\ntap Show/Hide\nshow\ntap Clear\nshow\ntap Show/Hide\nshow\n",
            "StoreLogger", "enableLog=true"));

        // With enableLog=true the refused purchase is written to the log as it happens.
        Assert.Contains(@"\nPurchaser.OnPurchaseFailed: FAIL. Product: 'potato_first', PurchaseFailureReason: PaymentDeclined", shows[0]);
        // Clear empties the log but keeps it visible; the second Show/Hide hides it and keeps the
        // button.
        Assert.Matches(@"TextArea \[.*\] """" ", shows[1]);
        Assert.DoesNotContain("TextArea", shows[2]);
        Assert.Contains("\"Show/Hide\"", shows[2]);
    }

    [Fact]
    public void TwoDArrayLogsTheRelationOfItsFractions()
    {
        string output = PlayerRun.Run(PlayerRun.NewFolder(), "key G\n", "TwoDArray", "fraction1=MIN", "fraction2=BAN");

        // Carriage returns are removed, and a newline is added in front so that -1 also matches on
        // the first line.
        Assert.Contains("\n-1\n", "\n" + output.Replace("\r", ""));
    }
}
