using System;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Runs the player as its user does: a process of its own, commands on standard input, and what it
/// prints. Settings go to the given folder, so each test starts clean.
/// </summary>
static class PlayerRun
{
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// A run in a new settings folder that has already chosen English, so the main menu comes first.
    /// </summary>
    public static string English(string commands, params string[] args)
    {
        string prefs = NewFolder();
        Run(prefs, "tap English\nquit\n");
        return Run(prefs, commands, args);
    }

    public static string Run(string prefs, string commands, params string[] args)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardInputEncoding = new UTF8Encoding(false),
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "player.dll"));
        foreach (string arg in args)
        {
            info.ArgumentList.Add(arg);
        }
        info.Environment["PLAYER_PREFS_DIR"] = prefs;

        using (Process process = Process.Start(info))
        {
            process.StandardInput.Write(commands);
            process.StandardInput.Close();
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(120000))
            {
                process.Kill();
                throw new TimeoutException("player did not exit");
            }
            return output + error.Result;
        }
    }

    public static string Prefs(string prefs)
    {
        return File.ReadAllText(Path.Combine(prefs, "prefs.txt"));
    }
}
