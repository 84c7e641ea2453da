/*
 * Drives the app end to end: PlayerRun.Run takes a settings folder and a script of commands (tap,
 * key, drag, type, resize, show) and returns what the player printed, and PlayerRun.Prefs reads
 * back the saved prefs.txt. Folder seeds that file, Shows cuts the output into the frames printed
 * by show and fails on any player error or exception, and Texts and Buttons pull control texts out
 * of a frame. Each test makes its own folders, so saved settings carry over only between runs that
 * share one.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The menus, run through the player as their user runs them.
/// </summary>
public class MenuJobTests
{
    /// <summary>
    /// A prefs.txt line: name, type tag and value, tab-separated; it picks English, so runs seeded
    /// with it open on the main menu instead of the language choice.
    /// </summary>
    internal const string English = "language\ti\t1\n";

    /// <summary>
    /// A new settings folder holding the given prefs.txt lines.
    /// </summary>
    internal static string Folder(string prefs)
    {
        string folder = PlayerRun.NewFolder();
        File.WriteAllText(Path.Combine(folder, "prefs.txt"), prefs);
        return folder;
    }

    /// <summary>
    /// The frames the `show` commands printed, in order; every command must have found its control,
    /// and the app threw nothing.
    /// </summary>
    internal static string[] Shows(string output)
    {
        Assert.DoesNotContain("player:", output);
        Assert.DoesNotContain("Exception: ", output);
        // Each frame ends at its banner line, so the piece after the final banner is dropped;
        // output with no banner line gives no frames, so a run that ends before any show yields an
        // empty array.
        string[] parts = Regex.Split(output, "^banner .*\n", RegexOptions.Multiline);
        return parts.Take(parts.Length - 1).ToArray();
    }

    /// <summary>
    /// The texts of one kind of record in a frame, in drawing order.
    /// </summary>
    static string[] Texts(string frame, string kind)
    {
        // Matches the kind, any suffix such as #0, a bracketed rectangle and the quoted text:
        // SelectionGrid#0 [720 304 480 135] "SELECT MODEL" gives SELECT MODEL.
        return Regex.Matches(frame, "^" + kind + "\\S* \\[[^\\]]*\\] \"([^\"]*)\"", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>
    /// A list screen's buttons; everything else it draws must be a hidden entry (an empty Space label).
    /// </summary>
    static string[] Buttons(string frame)
    {
        // Every Label line must be an empty text in the Space style; the Button texts come back in
        // drawing order.
        Assert.All(frame.Split('\n').Where(l => l.StartsWith("Label ")), l => Assert.Contains("\"\" style=Space", l));
        return Texts(frame, "Button");
    }

    [Fact]
    public void FirstStartAsksTheLanguageAndKeepsIt()
    {
        string folder = PlayerRun.NewFolder();
        string[] shows = Shows(PlayerRun.Run(folder, "show\ntap English\nshow\n"));
        // A second run on the same folder shows the menu at once, so the choice was saved.
        string[] again = Shows(PlayerRun.Run(folder, "show\n"));
        string[] menu = { "SELECT MODEL", "OPTIONS", "RATE", "SUPPORT US", "EXIT" };

        Assert.Equal(new[] { "Русский", "English" }, Texts(shows[0], "SelectionGrid"));
        Assert.Equal(menu, Texts(shows[1], "SelectionGrid"));
        Assert.Equal(menu, Texts(again[0], "SelectionGrid"));
    }

    [Fact]
    public void EachButtonOpensItsScreenAndBackWalksTheHistory()
    {
        string output = PlayerRun.Run(Folder(English),
            "tap SELECT MODEL\nshow\ntap <<\nshow\ntap OPTIONS\nshow\ntap Language\nshow\ntap English\n" +
            "tap Crosshair\nshow\nkey Escape\ntap Color scheme\nshow\nkey Escape\ntap Other\nshow\nkey Escape\n" +
            "tap Back\nshow\ntap RATE\nshow\ntap Later\ntap SUPPORT US\nshow\nkey Escape\nshow\n" +
            "tap SELECT MODEL\ntap USSR\ntap Heavy tank\ntap VIII\ntap IS-3\n" +
            "tap <<\nshow\nkey Escape\nshow\ntap <<\nshow\nkey Escape\nshow\ntap <<\nshow\n");
        string[] shows = Shows(output);
        string exit = Folder(English);
        string[] afterExit = Shows(PlayerRun.Run(exit, "tap EXIT\nshow\ntap OPTIONS\n"));

        // One mark per show, in order; Escape steps back as << does, and the last five climb from
        // the model back to the first list.
        string[] marks = { "USSR", "SELECT MODEL", "Language", "Русский", "Crosshair size:", "Spaced armor",
            "Zoom speed:", "SELECT MODEL", "Please rate the app!", "POTATO", "SELECT MODEL",
            "IS-3", "VIII", "Heavy tank", "USSR", "SELECT MODEL" };
        Assert.Equal(marks.Length, shows.Length);
        for (int i = 0; i < marks.Length; i++)
        {
            Assert.Contains("\"" + marks[i] + "\"", shows[i]);
        }
        // shows[11] is the IS-3 list reached by << from the model choice, so the stock/top grid
        // must be gone.
        Assert.DoesNotContain("\"stock\"", shows[11]);
        // Exit ends the app, and only its quit saves the settings.
        Assert.Empty(afterExit);
        Assert.Contains("zoomSpeed\tf\t1\n", PlayerRun.Prefs(exit));
    }

    [Fact]
    public void ModelListsOfferOnlyWhatHasModels()
    {
        string output = PlayerRun.Run(Folder(English),
            "tap SELECT MODEL\nshow\ntap USSR\nshow\ntap Heavy tank\nshow\ntap VIII\nshow\ntap IS-3\nshow\n" +
            "tap <<\ntap <<\ntap <<\ntap <<\ntap USA\ntap Medium tank\ntap VI\ntap M4A3/76\nshow\nscene\n");
        string[] shows = Shows(output);

        // Each level lists only choices with a model under them, then the << back button.
        Assert.Equal(new[] { "USSR", "USA", "<<" }, Buttons(shows[0]));
        Assert.Equal(new[] { "Heavy tank", "<<" }, Buttons(shows[1]));
        Assert.Equal(new[] { "VIII", "<<" }, Buttons(shows[2]));
        Assert.Equal(new[] { "IS-3", "<<" }, Buttons(shows[3]));
        Assert.Equal(new[] { "stock", "top" }, Texts(shows[4], "SelectionGrid"));
        // One file: the model opens at once, in the view.
        Assert.Contains("\"Choose shell\"", shows[5]);
        Assert.Contains("\nM4A3/76/Hull/armor tag=armor", output);

        // The same path in Russian; tapping топ picks that file, and the drag moves the crosshair
        // from its start at (1088, 360) onto the turret.
        string[] ru = Shows(PlayerRun.Run(PlayerRun.NewFolder(), "tap Русский\ntap ВЫБРАТЬ МОДЕЛЬ\ntap СССР\n" +
            "tap Тяжелый танк\ntap VIII\nshow\ntap ИС-3\nshow\ntap топ\ndrag 1088 360 684 378\nshow\n"));
        Assert.Equal(new[] { "ИС-3", "<<" }, Buttons(ru[0]));
        Assert.Equal(new[] { "сток", "топ" }, Texts(ru[1], "SelectionGrid"));
        // The top turret's 175 mm front plate under the crosshair.
        Assert.Contains("1: Броня: 175.0мм", ru[2]);
    }

    [Fact]
    public void OtherOptionsSaveOnOkResetAndLeaveOnCancel()
    {
        string folder = Folder(English);
        // The two coordinate taps set the sliders to 3.0 and 60. Reset shows the defaults 1.0 and
        // 50 without saving, and Cancel leaves, so the next visit shows the saved 3.0 and 60
        // again.
        string[] shows = Shows(PlayerRun.Run(folder, "tap OPTIONS\ntap Other\ntap 730 248\ntap 532 338\n" +
            "tap Never sleep\ntap OK\ntap Other\nshow\ntap Reset\nshow\ntap Cancel\ntap Other\nshow\n"));
        string saved = PlayerRun.Prefs(folder);
        // A second run resets and confirms, so the defaults are saved.
        PlayerRun.Run(folder, "tap OPTIONS\ntap Other\ntap Reset\ntap OK\n");

        Assert.Equal(new[] { "Zoom speed:", "3.0", "Rotaton speed:", "60" }, Texts(shows[0], "Label"));
        Assert.Equal(new[] { "Zoom speed:", "1.0", "Rotaton speed:", "50" }, Texts(shows[1], "Label"));
        Assert.Equal(new[] { "Zoom speed:", "3.0", "Rotaton speed:", "60" }, Texts(shows[2], "Label"));
        // Never sleep shows no value to read; the saved setting does.
        Assert.Contains("sleepTimeout\ti\t-1\n", saved);
        // -1 and -2 are SleepTimeout's NeverSleep and SystemSetting.
        Assert.Contains("sleepTimeout\ti\t-2\n", PlayerRun.Prefs(folder));
    }

    [Fact]
    public void RateOpensTheStoreOrWaitsAndShowsByItselfAtTheTenthStart()
    {
        string[] shows = Shows(PlayerRun.Run(Folder(English), "tap RATE\nshow\ntap Rate\nshow\ntap RATE\ntap Later\nshow\ntap 640 108\nshow\n"));
        // With 9 launches stored this start is the tenth, so the reminder opens without a tap, and
        // disableReminderShow is stored afterwards.
        string tenth = Folder(English + "launchesCount\ti\t9\n");
        string[] started = Shows(PlayerRun.Run(tenth, "show\nkey Escape\nshow\n"));

        Assert.Equal(new[] { "Please rate the app!" }, Texts(shows[0], "Label"));
        string rated = shows[1].Split('\n')[0];
        // A Rate tap prints its OpenURL line at the top of the next frame; 640 108 is the main
        // menu's banner.
        Assert.StartsWith("OpenURL: market://details?id=", rated);
        // The main menu's banner opens another page of the store.
        string bannerPage = shows[3].Split('\n')[0];
        Assert.StartsWith("OpenURL: market://details?id=", bannerPage);
        Assert.NotEqual(bannerPage, rated);
        Assert.DoesNotContain("OpenURL", shows[2]);
        Assert.Contains("\"SELECT MODEL\"", shows[2]);
        Assert.Contains("\"Please rate the app!\"", started[0]);
        Assert.Contains("\"SELECT MODEL\"", started[1]);
        Assert.Contains("disableReminderShow\ti\t1\n", PlayerRun.Prefs(tenth));
    }

    [Fact]
    public void SettingsSurviveARestartAndResetSettingsWipesThem()
    {
        string folder = Folder(English);
        // The tap at 575 158 sets the crosshair size to 40, as the restarted run shows.
        PlayerRun.Run(folder, "tap OPTIONS\ntap Crosshair\ntap 575 158\ntap OK\ntap Language\ntap Русский\n");
        // The taps find the Russian labels: the language survived the restart.
        string[] restarted = Shows(PlayerRun.Run(folder, "tap НАСТРОЙКИ\ntap Прицел\nshow\n"));
        // Main's resetSettings=true argument clears the prefs, so the language question comes
        // back.
        string[] reset = Shows(PlayerRun.Run(folder, "show\n", "Main", "resetSettings=true"));

        Assert.Contains("\"40\" style=SliderDigit", restarted[0]);
        Assert.Equal(new[] { "Русский", "English" }, Texts(reset[0], "SelectionGrid"));
        // Only GUIController's launch count is saved.
        Assert.Equal("launchesCount\ti\t1\n", PlayerRun.Prefs(folder));
    }

    [Fact]
    public void ScreensLayOutForANewSize()
    {
        string[] shows = Shows(PlayerRun.Run(Folder(English), "resize 1920 1080\nshow\ntap OPTIONS\nshow\n"));

        // On 1920 × 1080 the 480-wide grid sits at x = (1920 − 480) / 2 = 720, centred.
        Assert.Contains("SelectionGrid#0 [720 304 480 135] \"SELECT MODEL\"", shows[0]);
        Assert.Contains("SelectionGrid#0 [720 202 480 135] \"Language\"", shows[1]);
    }
}
