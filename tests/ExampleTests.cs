using System.IO;
using Xunit;

/// <summary>The example host as a user starts it, with a command script on standard input.</summary>
public class ExampleTests
{
    [Fact]
    public void ACommandScriptShowsTheStartMenuThenTheShop()
    {
        using var play = new Play();
        var input = System.Console.In;
        System.Console.SetIn(new StringReader("screen\nclick Play\nscreen\nNoSuchThing.Method\n"));
        try { Program.Main(); }
        finally { System.Console.SetIn(input); }

        Assert.Contains("Canvas/StartMenu/Play/Text: Play", play.Printed);
        Assert.Contains("Canvas/MarketMenu/Content/ShopItem(Clone)/Name: Swimmer", play.Printed);
        Assert.Contains("Canvas/MarketMenu/Forward/NextPageText: Next", play.Printed);
        Assert.Contains("No active NoSuchThing", play.Printed);
    }
}
