/*
 * Checks what the first launch writes to PlayerPrefs, and that money, a purchase and the chosen
 * diver survive a relaunch.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchSeedsTheCatalogueAndALaterLaunchKeepsMoneyBuysAndChoices()
    {
        using var play = new Play();
        play.Run("");
        Assert.Equal(6, PlayerPrefs.GetInt("numberOfhuman"));
        Assert.Equal(7, PlayerPrefs.GetInt("numberOflocation"));
        Assert.Equal(1, PlayerPrefs.GetInt("item_human_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("item_location_0"));
        Assert.Equal(0, PlayerPrefs.GetInt("item_human_1"));
        Assert.Equal(0, PlayerPrefs.GetInt("money"));

        // Of the 40 coins given, 15 remain after the relaunch, so buying the second diver cost 25.
        play.Run("click Play\nGameController.GimmeMoney 40\nclick Right\nclick Forward\nclick Forward\nwait 0.02");
        play.Relaunch();
        play.Run("click Play");
        Assert.Equal(15, PlayerPrefs.GetInt("money"));
        Assert.Equal(1, PlayerPrefs.GetInt("item_human_1"));
        Assert.Equal(1, PlayerPrefs.GetInt("currenthuman"));
        // The shop page shows the bought diver as sold and selected.
        Assert.Contains("Name: Sport Girl\nCanvas/MarketMenu/Content/ShopItem(Clone)/Sold: Sold\nCanvas/MarketMenu/Content/ShopItem(Clone)/Select/SelectText: Selected", play.Screen());
    }
}
