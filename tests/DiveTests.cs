/*
 * Plays whole levels through the Play host and checks the game controller's results: the active
 * map place, where the diver and buoys stand, what the judge prints, and how coins, streaks and
 * saved money change. Most tests skip the tutorial, reach the mode chooser, pick Solo or Mirror
 * and dive. Number reads the figures the win and lose menus print, and the theory calls EndLevel
 * directly to check the judge.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Levels, dives, the judge, coins, the mirror mode and the trampoline.</summary>
public class DiveTests
{
    static GameController Game { get { return GameController.Instance; } }

    /// <summary>The number at the end of the screen line with that name.</summary>
    static int Number(string screen, string name)
    {
        // Takes the first screen line containing the name and parses its last space-separated
        // word: "WinMenu/WinMoneyGet: + 3" gives 3. A missing line or a word that is not a number
        // throws.
        return int.Parse(screen.Split('\n').First(l => l.Contains(name)).Split(' ').Last());
    }

    [Fact]
    public void StartingALevelBuildsTheMapDiverCoinsCameraAndBuoys()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nGameController.GimmeMoney 20\nclick Solo");

        Assert.Equal("map0", Game.currentMap.name);
        Assert.Same(Game.currentMap.places[0], Game.jp);
        Assert.False(Game.currentMap.places[1].gameObject.activeSelf);
        Assert.Equal(2, Game.coinsInLevel.Count);
        Assert.Equal(Game.jp.camera.transform.position, Camera.main.transform.position);
        Assert.Equal(new Vector3(0, 10, 0), Game.pc.human.transform.position);
        // Instantiate names the clone after its source plus "(Clone)", so this diver is a copy of
        // Human0.
        Assert.Equal("Human0(Clone)", Game.pc.human.name);
        Assert.Equal(7.5f, Game.jp.buoyMin.transform.position.z);
        Assert.Equal(12.5f, Game.jp.buoyMax.transform.position.z);
        Assert.Contains("GameMenu/GameMoney: 20", play.Screen());
    }

    [Fact]
    public void AHeadFirstDiveWinsCoinsAndStreakThenTheNextLevelUsesTheNextPlace()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Solo");
        play.Dive(0.15f);

        var screen = play.Screen();
        Assert.Contains("JumpText(Clone): Success", screen);
        Assert.Contains("WinMenu/WinStreak: 1", screen);
        // A first win pays 3 coins, which are saved to PlayerPrefs at once.
        Assert.Contains("WinMenu/WinMoneyGet: + 3", screen);
        Assert.Contains("WinMenu/WinMoneyNow: 3", screen);
        Assert.Equal(3, PlayerPrefs.GetInt("money"));

        play.Run("click Next");
        Assert.Same(Game.currentMap.places[1], Game.jp);
        // The second place starts the diver 2 higher, at y 12 instead of 10.
        Assert.Equal(new Vector3(0, 12, 0), Game.pc.human.transform.position);
        Assert.Contains("GameMenu/GameMoney: 3", play.Screen());
        var human = Game.pc.human;
        play.Run("wait 2.5");
        // Waiting 2.5 s on the new level keeps the same diver object.
        Assert.Same(human, Game.pc.human);
    }

    [Fact]
    public void ALossShowsTheReasonKeepsTheCoinsAndResetsTheStreak()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Solo");
        // The first dive wins, so the later loss has coins to keep; the second dive, made without
        // the extra argument, is judged Backflop.
        play.Dive(0.15f, 6);
        int before = PlayerPrefs.GetInt("money");
        play.Dive(0.15f);

        var screen = play.Screen();
        Assert.Contains("LoseMenu/Reason: Backflop", screen);
        Assert.Contains("LoseMenu/LoseStreak: 1", screen);
        int kept = before + Number(screen, "LoseMoneyGet");
        Assert.True(before > 0);
        Assert.Equal(kept, Number(screen, "LoseMoneyNow"));
        Assert.Equal(kept, PlayerPrefs.GetInt("money"));

        play.Run("click Restart");
        Assert.Same(Game.currentMap.places[0], Game.jp);
        Assert.False(Game.loseMenu.activeSelf);
        Assert.True(Game.gameMenu.activeSelf);
    }

    [Fact]
    public void CoinsOnTheFlightPathAreCollected()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Solo");
        var coins = Game.coinsInLevel.ToList();
        play.Dive(0, 2);

        Assert.True(Game.jumpText != null);
        // Unity's overloaded == reports destroyed objects as null, which Assert.Null would not
        // see, so the collected coins are checked with ==.
        Assert.All(coins, c => Assert.True(c == null));
        Assert.Equal(2, PlayerPrefs.GetInt("money"));
        Assert.Equal("2", Game.marketController.moneyMarketValue.text);
    }

    /// <summary>
    /// The rows change one input at a time: at z 0 the dive is Out of Range; at z 10, angle 90 with
    /// t 0.5 is Cannonball; t 1 makes it Bellyflop; angle 270 makes it Backflop; angle 0 with t 1
    /// is Success. Only Success opens the win menu.
    /// </summary>
    [Theory]
    [InlineData(0, 90, 0.5f, "Out of Range", false)]
    [InlineData(10, 90, 0.5f, "Cannonball", false)]
    [InlineData(10, 90, 1, "Bellyflop", false)]
    [InlineData(10, 270, 1, "Backflop", false)]
    [InlineData(10, 0, 1, "Success", true)]
    public void TheJudgeGivesTheFirstReasonThatAppliesAndWinsOnlyWithoutOne(float z, float angle, float t, string text, bool win)
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Solo");
        Game.pc.human.transform.position = new Vector3(0, -0.5f, z);
        play.Run("GameController.EndLevel " + angle + " " + t);

        Assert.Contains("JumpText(Clone): " + text, play.Screen());
        // After 1.8 s exactly one of the win and lose menus is open.
        play.Run("wait 1.8");
        Assert.Equal(win, Game.winMenu.activeSelf);
        Assert.Equal(!win, Game.loseMenu.activeSelf);
    }

    [Fact]
    public void TheBuoysNarrowAsTheStreakGrows()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Solo");
        for (int i = 0; i < 4; i++) play.Dive(i % 2 == 0 ? 0.15f : 0, 6);

        Assert.Equal("4", Game.winStreakText.text);
        Assert.Same(Game.currentMap.places[0], Game.jp);
        // With a streak of 4 each buoy has moved 0.5 inward, from 7.5 and 12.5 to 8 and 12.
        Assert.Equal(8, Game.jp.buoyMin.transform.position.z);
        Assert.Equal(12, Game.jp.buoyMax.transform.position.z);
    }

    [Fact]
    public void InMirrorModeTheBotDivesFirstThenThePlayerMatchesItsRotation()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Mirror");
        Assert.Contains("GameMenu/Look: Watch the bot", play.Screen());
        play.Run("click Tap\nwait 0.6");
        Assert.False(Game.pc.isSit);

        // Five seconds later the prompt has changed from watching the bot to repeating its dive,
        // and the player's controller is enabled.
        play.Run("wait 5");
        var screen = play.Screen();
        Assert.Contains("GameMenu/Repeat: Repeat its dive", screen);
        Assert.DoesNotContain("Look", screen);
        Assert.True(Game.pc.enabled);

        play.Dive(0.2f);
        Assert.True(Game.winMenu.activeSelf);
    }

    [Fact]
    public void AMirrorWinOnAnEvenStreakOnlyAddsTheStreakAsABonus()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Mirror\nwait 5.5");
        var screen = play.Dive(0.2f) + play.Screen();
        Assert.Contains("WinMenu/WinStreak: 1", screen);
        Assert.Equal(Number(screen, "WinMoneyGet"), PlayerPrefs.GetInt("money"));

        play.Run("wait 7.5");
        int before = PlayerPrefs.GetInt("money");
        screen = play.Dive(0) + play.Screen();
        Assert.Contains("WinMenu/WinStreak: 2", screen);
        // On streak 2 the money rises by the shown WinMoneyGet plus 2 more: before + get + 2.
        Assert.Equal(before + Number(screen, "WinMoneyGet") + 2, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void InMirrorModeARotationMoreThan70DegreesFromTheBotsIsTheWrongAngle()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run(Play.ToChooser + "\nclick Mirror\nwait 5.5");
        // With 0.6 the rotation ends more than 70 degrees from the bot's, which the judge prints
        // as Wrong angle and counts as a loss.
        play.Dive(0.6f);

        Assert.Contains("JumpText(Clone): Wrong angle", play.Screen());
        Assert.True(Game.loseMenu.activeSelf);
    }

    [Fact]
    public void OnThePortTheTrampolineBouncesTheBotAndThePlayer()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run("click Play\nGameController.GimmeMoney 280\nclick Forward\nclick Right\nclick Right\nclick Right\nclick Right\nclick Right");
        Assert.Contains("NextPageText: Buy", play.Screen());
        play.Run("click Forward\nclick Forward\nclick Mirror");
        Assert.Equal("map5", Game.currentMap.name);

        play.Run("wait 3.5");
        var bot = Object.FindObjectOfType<BotController>().GetComponent<Rigidbody>();
        float towardTheTrampoline = bot.velocity.z;
        // The output of these 4.5 s includes a position at x 0.0, y about 6 and z about 5.
        var bounces = play.Run("wait 4.5");
        Assert.Matches(@"\(0\.0, 6\.\d, 5\.\d\)", bounces);
        // From the trampoline the bot re-aims at the buoys, nearer, in a shorter fall.
        Assert.True(bot.velocity.z > towardTheTrampoline + 0.1f);
        var botSplash = GameObject.Find("SplashEffect(Clone)").transform.position;
        // The bot's splash lands between the two buoys' z positions.
        Assert.InRange(botSplash.z, Game.jp.buoyMin.transform.position.z, Game.jp.buoyMax.transform.position.z);

        Assert.Matches(@"\(0\.0, 6\.\d, 5\.\d\)", play.Dive(0, 5));
        Assert.True(Game.winMenu.activeSelf);
    }
}
