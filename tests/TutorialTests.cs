/*
 * A shown hint is the third '/'-separated part of the '/Hint: ' line in the screen dump, or null
 * when no hint is shown. The hints open in the order touchDown, release, collectCoins, goodLuck.
 * Each one sets timeScale to 0 until Close, and is recorded in a tutorial_ key so it does not come
 * back.
 */
using UnityEngine;
using Xunit;

/// <summary>The tutorial's hints.</summary>
public class TutorialTests
{
    static string Hint(Play play)
    {
        var line = System.Array.Find(play.Screen().Split('\n'), l => l.Contains("/Hint: "));
        return line == null ? null : line.Split('/')[2];
    }

    [Fact]
    public void EachHintShowsOnceInOrderAndPausesTheGameUntilClosed()
    {
        using var play = new Play();
        play.Run(Play.ToChooser + "\nclick Solo\nwait 0.1");
        Assert.Equal("touchDown", Hint(play));
        Assert.Equal(0, Time.timeScale);
        play.Run("click Close");
        Assert.Null(Hint(play));
        Assert.Equal(1, Time.timeScale);

        play.Run("click Tap\nwait 0.6");
        Assert.Equal("release", Hint(play));
        play.Run("click Close\nPlayer.TapUp\nwait 0.2");
        Assert.Equal("collectCoins", Hint(play));
        play.Run("click Close\nwait 4\nclick Restart\nwait 0.1");
        Assert.Equal("goodLuck", Hint(play));
        play.Run("click Close\nclick Restart\nwait 0.1");
        Assert.Null(Hint(play));
    }

    [Fact]
    public void AHintWaitsForTheOneBeforeItAndForNoHintToBeOpen()
    {
        using var play = new Play();
        // Events that arrive before touchDown are dropped, not queued: no hint opens, time keeps
        // running and no key is set. While touchDown is open, release is also ignored, and it
        // opens only when sent again after Close.
        play.Run("Tutorial.RecieveEvent release\nTutorial.RecieveEvent collectCoins\nTutorial.RecieveEvent goodLuck\nwait 0.1");
        Assert.Null(Hint(play));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial_release") + PlayerPrefs.GetInt("tutorial_collectCoins") + PlayerPrefs.GetInt("tutorial_goodLuck"));

        play.Run("Tutorial.RecieveEvent touchDown\nTutorial.RecieveEvent release\nwait 0.1");
        Assert.Equal("touchDown", Hint(play));
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial_release"));
        play.Run("click Close\nTutorial.RecieveEvent release\nwait 0.1");
        Assert.Equal("release", Hint(play));
    }
}
