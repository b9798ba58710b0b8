using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A launch of the example host on a fresh PlayerPrefs file, with what it prints captured. The
/// engine is static, so tests run one at a time.
/// </summary>
public sealed class Play : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = System.Console.Out;
    readonly string prefs = Path.GetTempFileName();

    /// <summary>A launch; a company name, when given, is the player setting for this launch.</summary>
    public Play(string company = null)
    {
        Environment.SetEnvironmentVariable("APP_COMPANY_NAME", company);
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        System.Console.SetOut(output);
        Host.Launch();
    }

    /// <summary>Runs host commands, a line each, and returns what they printed.</summary>
    public string Run(string commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var line in commands.Split('\n')) Host.Run(line);
        return output.ToString().Substring(from);
    }

    public string Screen() { return Run("screen"); }

    /// <summary>From the start menu through the shop, with the owned diver and location, to the mode chooser.</summary>
    public const string ToChooser = "click Play\nclick Forward\nclick Forward";

    /// <summary>As a player who has seen every hint on an earlier launch.</summary>
    public void SkipTutorial()
    {
        foreach (var ev in new[] { "touchDown", "release", "collectCoins", "goodLuck" }) PlayerPrefs.SetInt("tutorial_" + ev, 1);
    }

    /// <summary>
    /// Crouch, jump, then hold the tuck for tuckFor seconds (none when 0), and wait for the result.
    /// On the first place of a map, 0.15 s lands head first and wins, no tuck is a Bellyflop.
    /// </summary>
    public string Dive(float tuckFor, float waitAfter = 4)
    {
        string tuck = tuckFor > 0 ? "\nclick Tap\nwait " + tuckFor + "\nPlayer.TapUp" : "";
        return Run("click Tap\nwait 0.52\nPlayer.TapUp\nwait 0.28" + tuck + "\nwait " + waitAfter);
    }

    public string Printed { get { return output.ToString(); } }

    public void Relaunch() { Host.Launch(); }

    public void Dispose()
    {
        System.Console.SetOut(console);
        Environment.SetEnvironmentVariable("APP_COMPANY_NAME", null);
        PlayerPrefs.Save();
        File.Delete(prefs);
    }
}
