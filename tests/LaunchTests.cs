using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchSeedsTheCatalogueAndALaterLaunchKeepsMoney()
    {
        using var play = new Play();
        play.Run("");
        Assert.Equal(6, PlayerPrefs.GetInt("numberOfhuman"));
        Assert.Equal(7, PlayerPrefs.GetInt("numberOflocation"));
        Assert.Equal(1, PlayerPrefs.GetInt("item_human_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("item_location_0"));
        Assert.Equal(0, PlayerPrefs.GetInt("item_human_1"));
        Assert.Equal(0, PlayerPrefs.GetInt("money"));

        play.Run("click Play\nGameController.GimmeMoney 40\nwait 0.02");
        play.Relaunch();
        play.Run("");
        Assert.Equal(40, PlayerPrefs.GetInt("money"));
    }
}
