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

    public Play()
    {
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

    public string Printed { get { return output.ToString(); } }

    public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    public void Relaunch() { Host.Launch(); }

    public void Dispose()
    {
        System.Console.SetOut(console);
        PlayerPrefs.Save();
        File.Delete(prefs);
    }
}
