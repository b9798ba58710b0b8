/*
 * Presses each link and rating button and compares the single OpenURL line it prints, both for the
 * usual company and for one named Nobody whose links are empty.
 */
using Xunit;

/// <summary>The policy, store, more-games, video and rating links.</summary>
public class LinkTests
{
    [Fact]
    public void TheLinkButtonsOpenTheCompanysAddresses()
    {
        using var play = new Play();
        Assert.Equal("OpenURL: http://publisher03.example/privacy-policy\n", play.Run("click Policy"));
        Assert.Equal("OpenURL: market://details?id=com.example.diver\n", play.Run("click StorePage"));
        Assert.Equal("OpenURL: https://play.google.com/store/apps/developer?id=LANRIDOR,+Llc\n", play.Run("click MoreGames"));
        Assert.Equal("OpenURL: https://www.youtube.com/channel/YOUR_CHANNEL_ID?sub_confirmation=1\n", play.Run("click YouTube"));
    }

    [Fact]
    public void ThreeStarsWriteAMailAndFiveOpenTheStorePage()
    {
        using var play = new Play();
        // Three stars write a rating mail and light the first three stars.
        Assert.Equal("OpenURL: mailto:support@publisher03.example?subject=Diver&body=I rate this game at 3\n", play.Run("click Star 3"));
        var stars = UnityEngine.Object.FindObjectOfType<RateAs>();
        Assert.Equal(new[] { true, true, true, false, false }, System.Array.ConvertAll(stars.starsOn, s => s.activeSelf));
        // Five stars open the store page instead.
        Assert.Equal("OpenURL: market://details?id=com.example.diver\n", play.Run("click Star 5"));

        // Hiding the rating panel turns every off-star back on.
        play.Run("RatePanel.SetActive false");
        Assert.All(stars.starsOff, s => Assert.True(s.activeSelf));
    }

    [Fact]
    public void ACompanyWithNoCaseOpensTheEmptyPolicyNoGameListAndAMailWithoutAddress()
    {
        // With no case for this company, the policy address is empty, MoreGames prints nothing and
        // the mail has no recipient.
        using var play = new Play("Nobody");
        Assert.Equal("OpenURL: \n", play.Run("click Policy"));
        Assert.Equal("", play.Run("click MoreGames"));
        Assert.Equal("OpenURL: mailto:?subject=Diver&body=I rate this game at 1\n", play.Run("click Star 1"));
    }
}
