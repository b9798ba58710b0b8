/*
 * Each test starts a fresh launch and checks the shop's forward-button label, its item views and
 * the PlayerPrefs keys money, item_human_N and currenthuman. The shop opens on the human page with
 * diver 0 selected. Right and Left page through the items. Forward moves on, buys or refuses,
 * depending on whether the shown item is owned and whether the coins cover it.
 */
using UnityEngine;
using Xunit;

/// <summary>The shop's pages, labels, buying and choosing.</summary>
public class ShopTests
{
    static string Label(Play play)
    {
        var line = play.Screen().Split('\n');
        // Returns the second ': '-separated part of the NextPageText line, such as Next, Buy or
        // Start.
        return System.Array.Find(line, l => l.Contains("NextPageText")).Split(": ")[1];
    }

    [Fact]
    public void BrowsingThePagesShowsWhatForwardWillDo()
    {
        using var play = new Play();
        play.Run("click Play");
        Assert.Equal("Next", Label(play));
        Assert.False(GameController.Instance.marketController.leftButton.activeSelf);
        play.Run("click Right");
        // With no coins, the item after the first is unaffordable, so Forward refuses.
        Assert.Equal("Not enouht money", Label(play));
        play.Run("click Left");
        Assert.Equal("Next", Label(play));

        // Forward from the owned, selected diver opens the location page. It lists Lighthouse and
        // no divers, and its label is Start.
        play.Run("click Forward");
        Assert.Equal("location", GameController.Instance.marketController.currentPage);
        Assert.Equal("Start", Label(play));
        var page = play.Screen();
        Assert.Contains("Content/ShopItem(Clone)/Name: Lighthouse", page);
        Assert.DoesNotContain("Name: Swimmer", page);
        play.Run("click Back");
        Assert.Equal("human", GameController.Instance.marketController.currentPage);
        play.Run("click Back");
        Assert.True(GameController.Instance.startMenu.activeSelf);
        Assert.False(GameController.Instance.marketMenu.activeSelf);
    }

    [Fact]
    public void BuyingTakesTheCoinsOwnsTheItemAndCallsAnalyticsAndAds()
    {
        using var play = new Play();
        play.Run("click Play\nGameController.GimmeMoney 30\nclick Right");
        Assert.Equal("Buy", Label(play));
        var printed = play.Run("click Forward");

        // Starting from 30 coins, 5 are left after the buy, so this item costs 25. The buy also
        // prints an analytics event and a no-ad line for buyitem.
        Assert.Equal(5, PlayerPrefs.GetInt("money"));
        Assert.Equal(1, PlayerPrefs.GetInt("item_human_1"));
        Assert.Equal("Next", Label(play));
        Assert.Contains("Analytics event: Buy Item = Sport Girl", printed);
        Assert.Contains("No ad shown for buyitem", printed);
        // Buying does not select the item, so currenthuman stays 0. Item 2 stays locked, with its
        // Buy button and a not-enough-money note, because only 5 coins remain.
        Assert.Equal(0, PlayerPrefs.GetInt("currenthuman"));

        var items = GameController.Instance.marketController.shopItems;
        Assert.True(items[0].selection.activeSelf);
        Assert.True(items[1].soldButton.activeSelf);
        Assert.False(items[1].buyButton.gameObject.activeSelf);
        Assert.True(items[2].buyButton.gameObject.activeSelf);
        Assert.True(items[2].lockImage.gameObject.activeSelf);
        Assert.Contains("Content/ShopItem(Clone)/NotEnoughMoney: Not enough money", play.Screen());
    }

    [Fact]
    public void ChoosingAnOwnedItemSavesItAndMovesOn()
    {
        using var play = new Play();
        play.Run("click Play\nGameController.GimmeMoney 30\nclick Right\nclick Forward\nclick Select 2");
        Assert.Equal(1, PlayerPrefs.GetInt("currenthuman"));
        // Once item 1 is owned, Select 2 saves currenthuman as 1. Later, Solo spawns
        // Human1(Clone), which shows that the saved choice picks the diver.
        Assert.Contains("Swimmer\nCanvas/MarketMenu/Content/ShopItem(Clone)/Sold: Sold\nCanvas/MarketMenu/Content/ShopItem(Clone)/Select/SelectText: Select\n", play.Screen());

        play.Run("click Forward");
        Assert.Equal("location", GameController.Instance.marketController.currentPage);
        play.Run("click Forward");
        Assert.True(GameController.Instance.gameMenuChooser.activeSelf);
        play.Run("click Solo");
        Assert.Equal("Human1(Clone)", GameController.Instance.pc.human.name);
    }

    [Fact]
    public void WithoutEnoughCoinsABuyIsRefusedAndAnUnownedItemIsNotSelected()
    {
        using var play = new Play();
        var printed = play.Run("click Play\nGameController.GimmeMoney 10\nclick Right\nclick Forward");
        Assert.DoesNotContain("Buy Item", printed);
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        Assert.Equal(0, PlayerPrefs.GetInt("item_human_1"));

        // Clicking Buy directly still prints the analytics event, but with 10 coins the money and
        // ownership stay unchanged.
        printed = play.Run("click Buy 1");
        Assert.Contains("Analytics event: Buy Item = Sport Girl", printed);
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        Assert.Equal(0, PlayerPrefs.GetInt("item_human_1"));

        play.Run("click Select 2");
        // Selecting an unowned item leaves the saved choice at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("currenthuman"));
        Assert.Equal("Not enouht money", Label(play));
    }

    [Fact]
    public void GimmeMoneyFromTheConsoleGivesCoinsAndRefreshesTheShop()
    {
        using var play = new Play();
        play.Run("click Play\nclick Right\nclick OpenButton\nclick OpenButton\nclick OpenButton");
        Assert.Equal("Not enouht money", Label(play));
        // After three OpenButton clicks, btn 3 raises the coins from 0 to 100. The money text and
        // the label update at once, and the label now reads Buy.
        play.Run("click btn 3");

        Assert.Equal(100, PlayerPrefs.GetInt("money"));
        Assert.Contains("MarketMoney: 100", play.Screen());
        Assert.Equal("Buy", Label(play));
    }
}
