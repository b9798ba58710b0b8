/*
 * Walks once through the menus: the shop, the mode chooser, pause, a lost Mirror dive and back to
 * the start menu, checking which menus are open and which music plays.
 */
using UnityEngine;
using Xunit;

/// <summary>The menu moves of the game controller.</summary>
public class MenuTests
{
    static GameController Game { get { return GameController.Instance; } }

    [Fact]
    public void TheMenusOpenCloseChangeModeGoToTheShopAndPause()
    {
        using var play = new Play();
        play.SkipTutorial();
        play.Run("click Play");
        Assert.True(GameObject.Find("MainMusic").GetComponent<AudioSource>().isPlaying);

        play.Run("click Forward\nclick Forward");
        Assert.True(Game.gameMenuChooser.activeSelf);
        Assert.False(Game.marketMenu.activeSelf);
        play.Run("click ChooserBack");
        Assert.False(Game.gameMenuChooser.activeSelf);
        Assert.True(Game.marketMenu.activeSelf);

        // Choosing Mirror closes the chooser and swaps the main music for the menu sound.
        play.Run("click Forward\nclick Forward\nclick Mirror");
        Assert.Equal(GameController.GameMode.Mirror, Game.currentGameMode);
        Assert.False(Game.gameMenuChooser.activeSelf);
        Assert.True(GameObject.Find("MenuSound").GetComponent<AudioSource>().isPlaying);
        Assert.False(GameObject.Find("MainMusic").GetComponent<AudioSource>().isPlaying);

        play.Run("click Pause");
        // Pausing sets the time scale to 0; resuming puts it back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.pauseMenu.activeSelf);
        play.Run("click Resume");
        Assert.Equal(1, Time.timeScale);

        play.Run("wait 5.5");
        // The wait lets the bot dive first; a 0.6 dive then loses, so LoseShop can be pressed.
        play.Dive(0.6f);
        Assert.True(Game.pc.enabled);
        play.Run("click LoseShop");
        // Going to the shop disables the player and swaps the music back.
        Assert.False(Game.pc.enabled);
        Assert.True(Game.marketMenu.activeSelf);
        Assert.True(GameObject.Find("MainMusic").GetComponent<AudioSource>().isPlaying);
        Assert.False(GameObject.Find("MenuSound").GetComponent<AudioSource>().isPlaying);

        play.Run("GameController.OpenStartMenu");
        Assert.True(Game.startMenu.activeSelf);
        // The start menu moves the main camera to its start location and turns on the start light.
        Assert.Equal(Game.startCameraLocation.transform.position, Camera.main.transform.position);
        Assert.True(Game.startLight.activeSelf);
    }
}
