/*
 * Drives the debug console through Play command scripts and checks what it shows and what it
 * saves. Each test opens it with three quick presses, logs through Debug and reads the visible
 * lines back with Logs. Set changes private fields of the single console instance by reflection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The debug console: log capture, its modes, visibility, listeners and saved logs.</summary>
public class ConsoleTests
{
    /// <summary>
    /// global:: is needed because this property's own name would otherwise shadow the console type
    /// inside the class.
    /// </summary>
    static global::Console Console { get { return global::Console.Instance; } }

    const string Open = "click OpenButton\nclick OpenButton\nclick OpenButton";

    /// <summary>The log lines the console shows: its text boxes are named after their type and text.</summary>
    static string[] Logs(Play play)
    {
        // Only objects active in the hierarchy count, so a hidden console or an expired line gives
        // no entry.
        return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.name.Contains("Log: ")).Select(g => g.GetComponent<UnityEngine.UI.Text>().text).ToArray();
    }

    static void Set(string field, object value)
    {
        typeof(global::Console).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Console, value);
    }

    [Fact]
    public void TheConsoleCapturesLogsAndShowsListenersActionsFpsAndTimeScale()
    {
        using var play = new Play();
        play.Run(Open + "\nwait 2");
        var screen = play.Screen();
        Assert.Contains("Module: numOfQ = 0", screen);
        Assert.Contains("Module: angularSpeed =   0.00", screen);
        Assert.Contains("Module: 20.0 ms (50 fps)", screen);
        Assert.Contains("Module: Gimme 100 coins", screen);

        play.Run("click btnIncrease 1\nwait 0.02");
        // One press of btnIncrease 1 takes the time scale from 1 to 1.05, checked to three decimal
        // places.
        Assert.Equal(1.05f, Time.timeScale, 3);
        Assert.Contains("Module: Timescale = 1.05", play.Screen());

        Debug.Log("hello");
        var log = Assert.Single(Logs(play));
        // A line holds the message, the calling file and line, and the play time in whole seconds:
        // about 2.02 s of play prints as 2s.
        Assert.Matches(@"^hello // ConsoleTests\.cs:\d+, .*// time: 2s\.$", log);
    }

    [Fact]
    public void TempLogDropsExpiredLinesAndChangeModeCyclesThroughTheFullLog()
    {
        using var play = new Play();
        play.Run(Open);
        Debug.Log("first");
        play.Run("wait 6");
        Assert.Empty(Logs(play));
        Debug.Log("second");
        Assert.Single(Logs(play), l => l.StartsWith("second"));

        // Button 2 switches to the full log, which still holds the expired "first"; a second press
        // returns to the temporary log. Splitting at the first space strips the " //" suffix.
        play.Run("click btn 2");
        Assert.Equal(new[] { "first", "second" }, Logs(play).Select(l => l.Split(' ')[0]));
        play.Run("click btn 2");
        Assert.Equal(new[] { "second" }, Logs(play).Select(l => l.Split(' ')[0]));
    }

    [Fact]
    public void HidingKeepsTheModeForLaterAndTheOpenButtonNeedsThreeQuickPresses()
    {
        using var play = new Play();
        play.Run("");
        Debug.Log("while hidden");
        Assert.Empty(Logs(play));
        // A 0.3 s pause before the third press keeps the console closed.
        play.Run("click OpenButton\nclick OpenButton\nwait 0.3\nclick OpenButton");
        Assert.DoesNotContain("Hide console", play.Screen());

        play.Run(Open + "\nclick btn 2");
        Assert.Single(Logs(play));
        // Button 1 hides the console; reopening it restores the full-log mode, so the line logged
        // while hidden shows again.
        play.Run("click btn 1");
        Assert.DoesNotContain("Hide console", play.Screen());
        Assert.Empty(Logs(play));

        play.Run(Open);
        Assert.Contains("Hide console", play.Screen());
        Assert.Single(Logs(play));
    }

    [Fact]
    public void ErrorsOnlyAndTheFilterDropOtherMessages()
    {
        using var play = new Play();
        play.Run(Open);
        Set("writeOnlyError", true);
        Debug.Log("plain");
        Debug.LogError("broken");
        Assert.Equal(new[] { "broken" }, Logs(play).Select(l => l.Split(' ')[0]));

        Set("writeOnlyError", false);
        // With the filter set to "keep", "drop me" is dropped and "keep me" is shown, while
        // "broken" stays from before.
        Set("filter", "keep");
        Debug.Log("drop me");
        Debug.Log("keep me");
        Assert.Equal(new[] { "broken", "keep" }, Logs(play).Select(l => l.Split(' ')[0]));
    }

    [Fact]
    public void EveryTenthMessageSavesTheLogsAndTheNextLaunchDeletesThem()
    {
        using var play = new Play();
        play.Run("");
        // Nine messages save nothing; the tenth saves all ten lines, oldest first under
        // Console_log0, together with their count.
        for (int i = 1; i < 10; i++) Debug.Log("message " + i);
        Assert.False(PlayerPrefs.HasKey("Console_logCount"));
        Debug.Log("message 10");
        Assert.Equal(10, PlayerPrefs.GetInt("Console_logCount"));
        Assert.StartsWith("message 1 //", PlayerPrefs.GetString("Console_log0"));

        play.Run("wait 0.02");
        // Starting again after a relaunch deletes the saved count and lines.
        play.Relaunch();
        play.Run("");
        Assert.False(PlayerPrefs.HasKey("Console_logCount"));
        Assert.False(PlayerPrefs.HasKey("Console_log0"));
    }

    [Fact]
    public void EditingAValueStepsIntsByTheWholeSensitivityAndFloatsByAllOfIt()
    {
        using var play = new Play();
        // Index 2 goes up, up, then down, so numOfQ runs 0, 1, 2, 1; one press at index 3 moves
        // angularSpeed from 0 to 0.5.
        play.Run(Open + "\nclick btnIncrease 2\nclick btnIncrease 2\nclick btnDecrease 2\nclick btnIncrease 3");
        var player = GameController.Instance.pc;
        Assert.Equal(1, player.numOfQ);
        Assert.Equal(0.5f, player.angularSpeed);
        Assert.Contains("Module: numOfQ = 1", play.Screen());

        // With a sensitivity of 0.9 on the first listener, a further increase leaves numOfQ at 1:
        // an int moves only by whole steps.
        Console.vListeners[0].editSensivity = 0.9f;
        play.Run("click btnIncrease 2");
        Assert.Equal(1, player.numOfQ);
    }
}
