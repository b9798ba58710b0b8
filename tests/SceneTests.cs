/*
 * Each test starts a fresh Play launch, drives the host with text commands, then checks engine
 * objects or the captured printout. Time-based values are compared to a given number of decimal
 * digits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The small pieces: store badges, the loading text, scene switching, the ads/cloud test, effects, joints and the rotor.</summary>
public class SceneTests
{
    [Fact]
    public void TheGoogleBadgeShowsAndTheAmazonOneHides()
    {
        using var play = new Play();
        var screen = play.Screen();
        Assert.Contains("Stores/GooglePlay: Google Play", screen);
        Assert.DoesNotContain("Amazon", screen);
    }

    [Fact]
    public void TheLoadingTextCyclesAndWrapsEvenWhilePaused()
    {
        using var play = new Play();
        play.Run("GameController.SetPause true");
        // Each round dumps the screen and then waits 0.52 s. The label is the last word of the
        // 'Loading:' line. Four rounds go from one dot to three and back to one, even though the
        // game was paused first.
        var seen = Enumerable.Range(0, 4).Select(i => play.Run("screen\nwait 0.52").Split('\n').First(l => l.Contains("Loading:")).Split(' ').Last());
        Assert.Equal(new[] { "Loading.", "Loading..", "Loading...", "Loading." }, seen);
    }

    [Fact]
    public void NextSceneMovesOnAndWrapsToTheFirst()
    {
        using var play = new Play();
        play.Run("click NextScene");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Object.FindObjectOfType<TestAds>());
        play.Run("click NextScene");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameController.Instance);
    }

    [Fact]
    public void TheAdsTestSceneReportsTheAdDataAndTheCharactersSheet()
    {
        using var play = new Play();
        play.Run("click NextScene");
        var panel = GameObject.Find("LoadingPanel");
        Assert.True(panel.activeSelf);
        // Right after the switch the loading panel is visible. After 0.04 s the data has loaded,
        // the text holds the full report and the panel is hidden.
        play.Run("wait 0.04");

        var text = GameObject.Find("CharText").GetComponent<UnityEngine.UI.Text>().text;
        Assert.Equal("Загрузка данных..\nНе загружены данные по Crosspromo и Youtube\n<color=red>Облако недоступно</color>\n"
            + "Загружены данные из <b>файла</b>\n0 - Ann (21) <color=red>0.9</color>\n1 - Bob (34) <color=red>0.75</color>\n2 - Eve (28) <color=red>1</color>\n", text);
        Assert.False(panel.activeSelf);

        play.Run("click Reward");
        Assert.Equal("Reward\n", GameObject.Find("CharText").GetComponent<UnityEngine.UI.Text>().text);
        play.Run("click Restart");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheEffectsPulseScrollSplashAndRise()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Solo\nwait 1");
        // The flare brightness follows 30 + 20·sin(20t), so it stays between 10 and 50. The UV
        // offset moves 0.5 per second of Time.time.
        Assert.Equal(30 + Mathf.Sin(Time.time * 20) * 20, Object.FindObjectOfType<LensFlare>().brightness, 3);
        Assert.Equal(Time.time * 0.5f, Object.FindObjectOfType<ScrollUV>().GetComponent<Renderer>().material.mainTextureOffset.x, 3);

        play.Run("GameController.EndLevel 0 1");
        var splash = GameObject.Find("SplashEffect(Clone)");
        var text = GameController.Instance.jumpText;
        float y = text.transform.position.y;
        play.Run("wait 0.6");
        Assert.False(splash.GetComponent<ParticleSystem>().emission.enabled);
        Assert.Equal(y + 0.3f, text.transform.position.y, 1);
        play.Run("wait 2.6");
        // Unity's == null is true for destroyed objects. The jump text is gone by 3.2 s after the
        // level ends, and the splash by 3.6 s.
        Assert.True(text == null);
        play.Run("wait 0.4");
        Assert.True(splash == null);
    }

    [Fact]
    public void TheDiversPoseSetsEveryJointsSpring()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Solo\nHuman0(Clone).Joint 50");
        Assert.All(GameController.Instance.pc.human.GetComponent<PoseController>().joints, j => Assert.Equal(50, j.spring));
    }

    [Fact]
    public void TheRotorPushesItsBodyOnceAndLogsItsTravel()
    {
        using var play = new Play();
        play.Run("click NextScene");
        var rotor = GameObject.Find("Rotor");
        var log = play.Run("wait 2").Split('\n');
        Assert.Equal(5, rotor.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.InRange(rotor.transform.position.z, 4.8f, 5.1f);
        // The log line is taken from second to last because the last element follows the final
        // newline.
        Assert.Matches(@"^2 4\.\d+ 5$", log[log.Length - 2]);
    }
}
