/*
 * Checks what a fresh start shows and saves, and how it reacts when the network or the sheet
 * cannot be reached or the device writes decimals with a comma.
 */
using System.Linq;
using AdNetwork;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void Start_ShowsHomeOverTheFirstPageAndSavesFiveHintsAndCheats()
    {
        var lm = Game.Start();

        // Show lists only active objects, so the loading screen must be hidden or gone after the 2
        // s that Game.Start waits.
        Assert.DoesNotContain("LoadingScreen", Player.Show());
        Assert.True(lm.HomeScreenPanel.activeSelf);
        Assert.Equal("1/2", lm.PageText.text);
        var entries = Game.Children(lm.LevelsContainer).Where(e => e.activeSelf).ToList();
        Assert.Equal(Enumerable.Range(1, 15).Select(n => n.ToString()), entries.Select(e => e.GetComponentInChildren<Text>().text));
        Assert.All(entries, e => Assert.Equal("level_icon_0", e.GetComponent<Image>().sprite.name));
        Assert.Equal((5, 5), (Game.Save().NumberOfHints, Game.Save().NumberOfCheats));
        Assert.Equal(4, Game.Children(lm.ButtonPanel.transform).Count(g => g.GetComponent<Roamer>() != null));
        Assert.Equal(1, lm.GetComponent<AudioSource>().volume);
        Assert.True(Ads.BannerShowing);
        Assert.True(lm.HideBannerButton.activeSelf);
    }

    [Fact]
    public void NoInternet_ShowsTheNoticeMutesTheTuneAndEndsAfterThreeSeconds()
    {
        // Game.Start sets FTD_NO_INTERNET to 1 when internet is false.
        var lm = Game.Start(internet: false);

        Assert.True(lm.NoInternetPanel.activeSelf);
        Assert.True(lm.GetComponent<AudioSource>().mute);
        // Counting Game.Start's 2 s, the game has not quit at 2.9 s but has quit at 3.1 s, three
        // seconds after the start.
        Game.Run("wait 0.9");
        Assert.False(Player.Quit);
        Game.Run("wait 0.2");
        Assert.True(Player.Quit);
    }

    [Fact]
    public void SheetOutOfReach_IsToldAsWithNoInternet() => Game.Without("FTD.tsv", () =>
    {
        var lm = Game.Start();
        Assert.True(lm.NoInternetPanel.activeSelf);
        Assert.True(lm.GetComponent<AudioSource>().mute);
    });

    [Fact]
    public void Hotspots_ReadTheSheetsDecimalPointWhereTheDeviceWritesACommaInstead()
    {
        var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
        (comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", ".");
        var before = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = comma;
        try
        {
            Assert.Equal(-250.5f, Game.Start().AllLevelData[0].Differences[0].Hotspots[0].X);
        }
        finally
        {
            // The culture is restored even if the assert fails, because the tests run one after
            // another on shared state.
            System.Globalization.CultureInfo.CurrentCulture = before;
        }
    }
}
