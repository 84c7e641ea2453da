/*
 * Checks Settings' setters, the prefs loaded at start, the reminder and GUIController.GoBack.
 * Start points PLAYER_PREFS_DIR at a new folder, starts the scene in this process and then routes
 * Host.Output into a list, so later log lines can be searched but nothing printed during the start
 * itself is in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules the menus rest on: Settings' ranges, the reminder's one start, GUIController's history.
/// In the scene collection, since they share the app's statics with the in-process scenes.
/// </summary>
[Collection("scene")]
public class MenuRuleTests
{
    /// <summary>
    /// Starts the player's scene in this process on a settings folder holding prefs; the log is collected.
    /// </summary>
    internal static List<string> Start(string prefs)
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS_DIR", MenuJobTests.Folder(prefs));
        Assert.Equal(0, Player.Start(new string[0]));
        List<string> log = new List<string>();
        Host.Output = log.Add;
        return log;
    }

    [Theory]
    [InlineData("crosshairSize", 10, 16)]
    [InlineData("crosshairSize", 37, 36)]
    [InlineData("crosshairSize", 70, 64)]
    [InlineData("holderSize", 0.1f, 0.25f)]
    [InlineData("holderSize", 2, 1)]
    [InlineData("rotSpeedX", -1, 0)]
    [InlineData("rotSpeedX", 301, 300)]
    [InlineData("rotSpeedY", -1, 0)]
    [InlineData("rotSpeedY", 301, 300)]
    [InlineData("zoomSpeed", -1, 0)]
    [InlineData("zoomSpeed", 7, 6)]
    [InlineData("angle", 0, 0)]
    [InlineData("angle", 45, 90)]
    public void SettingsKeepValuesInTheirRange(string name, float value, float expected)
    {
        // Sets angle to a known 90 first, so the angle rows do not depend on what an earlier test
        // left.
        Settings.angle = 90;
        var property = typeof(Settings).GetProperty(name);
        // Int properties such as crosshairSize get the row value cast to int; the read-back goes
        // through Convert.ToSingle for either type.
        property.SetValue(null, property.PropertyType == typeof(int) ? (object)(int)value : value);

        Assert.Equal(expected, Convert.ToSingle(property.GetValue(null)));
    }

    [Theory]
    [InlineData(true, -1)]
    [InlineData(false, -2)]
    public void NeverSleepSetsTheScreensSleepTimeout(bool on, int timeout)
    {
        // Setting the opposite first makes the second assignment a real change, whichever state an
        // earlier test left.
        Settings.neverSleep = !on;
        Settings.neverSleep = on;

        Assert.Equal(timeout, Screen.sleepTimeout);
    }

    [Fact]
    public void LoadKeepsStoredValuesInRange()
    {
        string folder = MenuJobTests.Folder(MenuJobTests.English +
            "crosshairSize\ti\t70\nholderSize\tf\t3\nrotSpeed\tf\t500\nzoomSpeed\tf\t9\nangle\tf\t45\n");
        // A run that only quits still loads the out-of-range values and saves them clamped: 70 to
        // 64, 3 to 1, 500 to 300, 9 to 6, 45 to 90.
        PlayerRun.Run(folder, "quit\n");
        string prefs = PlayerRun.Prefs(folder);

        Assert.Contains("crosshairSize\ti\t64\n", prefs);
        Assert.Contains("holderSize\tf\t1\n", prefs);
        Assert.Contains("rotSpeed\tf\t300\n", prefs);
        Assert.Contains("zoomSpeed\tf\t6\n", prefs);
        Assert.Contains("angle\tf\t90\n", prefs);
    }

    [Fact]
    public void StoredNeverSleepKeepsTheScreenOnAfterAStart()
    {
        // Starts from SystemSetting, so -1 can only come from the stored pref.
        Screen.sleepTimeout = -2;
        Start(MenuJobTests.English + "sleepTimeout\ti\t-1\n");

        Assert.Equal(-1, Screen.sleepTimeout);
    }

    [Theory]
    [InlineData("launchesCount\ti\t10\n")]
    [InlineData("launchesCount\ti\t9\ndisableReminderShow\ti\t1\n")]
    public void ReminderShowsByItselfOnceAndNeverWhenTurnedOff(string prefs)
    {
        // Ten stored launches make this the eleventh start, past the one that shows the reminder;
        // the second row is the tenth start with the reminder turned off. Both open on the main
        // menu.
        string[] shows = MenuJobTests.Shows(PlayerRun.Run(MenuJobTests.Folder(MenuJobTests.English + prefs), "show\n"));

        Assert.Contains("\"SELECT MODEL\"", shows[0]);
    }

    [Fact]
    public void GoBackWithOnlyTheCurrentScreenStaysThere()
    {
        List<string> log = Start(MenuJobTests.English);
        // Host.Frame draws one frame, so LastFrame shows the screen after the refused GoBack.
        GUIController.GoBack();
        Host.Frame();

        Assert.Contains("Can't go back!", log);
        Assert.Contains(Host.LastFrame, r => r.text == "SELECT MODEL");
    }
}
