/*
 * Checks purchases and ads through the AppStore.Store and AdNetwork.Ads stubs. Store.pays decides
 * whether a purchase goes through, and Ads records whether the banner shows and how many
 * interstitials have been shown; Player.Reset sets these back to no payment, no banner and zero.
 * Purchases are read from the save and from the buttons' interactable state, in this run and after
 * a restart on the same data folder.
 */
using System.Linq;
using AdNetwork;
using AppStore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreAndAdsTests
{
    /// <summary>
    /// Tapping the three hotspots of the original image finds every pair of a level.
    /// </summary>
    private static readonly string[] FindAll = { "tap original_hs_0", "tap original_hs_1", "tap original_hs_2" };

    [Fact]
    public void Store_UnpaidGrantsNothing_PaidGrantsEveryPackEverywhereAndIsSaved()
    {
        string data = Game.NewDataFolder();
        var lm = Game.Start(data);
        // The home store, the level list's settings and level 1's settings are opened in turn,
        // because Tap only finds buttons on active objects.
        Game.Run("tap Store", "tap SettingsButton", "tap 1", "tap SettingsImage");
        // 18 commands, from tap Hint1HomeButton to tap Cheat3Button; the level's own buttons have
        // no suffix.
        var packs = new[] { "Home", "Levels", "" }.SelectMany(w => new[] { "Hint1", "Hint2", "Hint3", "Cheat1", "Cheat2", "Cheat3" }
            .Select(p => $"tap {p}{w}Button")).ToArray();
        Game.Run(packs);
        Game.Run("tap NoAdsHomeButton", "tap EverythingLevelsButton");
        var save = Game.Save();
        // While the store does not pay, nothing is granted, and the counts stay at their starting
        // 5.
        Assert.Equal((5, 5, false, false), (save.NumberOfHints, save.NumberOfCheats, save.NoAds, save.Unlimited));

        Store.pays = true;
        Game.Run(packs);
        var li = lm.Li;
        // Each pack is bought three times, so 5 + 3 × 35 = 110, which means the three hint packs,
        // and likewise the three cheat packs, add 35 together.
        Assert.Equal(("110", "110"), (li.NumberOfHintsText.text, li.NumberOfCheatsText.text));
        Game.Run("tap NoAdsButton", "tap EverythingHomeButton");
        // After Everything, the counts show ∞ in bold.
        Assert.Equal(("∞", FontStyle.Bold), (li.NumberOfCheatsText.text, li.NumberOfHintsText.fontStyle));
        var off = new[] { lm.NoAdsHomeButton, lm.NoAdsLevelsButton, li.NoAdsButton, lm.EverythingHomeButton, lm.EverythingLevelsButton, li.EverythingButton }
            .Select(g => g.GetComponent<Button>()).Concat(new[] { lm.Hint1HomeButton, lm.Cheat3LevelsButton, li.Hint2Button, li.Cheat1Button });
        Assert.DoesNotContain(off, b => b.interactable);
        // A bought button is also dimmed, here to 0.5 in red.
        Assert.Equal(0.5f, lm.NoAdsHomeButton.GetComponent<Image>().color.r);
        Game.Run("key Escape");
        Assert.False(Ads.BannerShowing || lm.HideBannerButton.activeSelf);
        save = Game.Save();
        Assert.Equal((110, 110, true, true), (save.NumberOfHints, save.NumberOfCheats, save.NoAds, save.Unlimited));

        // After a restart on the same folder, the bought buttons must still be off.
        lm = Game.Start(data);
        Assert.False(lm.NoAdsLevelsButton.GetComponent<Button>().interactable || lm.EverythingHomeButton.GetComponent<Button>().interactable || lm.Hint3HomeButton.interactable);
    }

    [Fact]
    public void Ads_BannerHidesInLevels_InterstitialAfterFirstAndThirdCompletion_HideButtonRemovesTheBanner()
    {
        var lm = Game.Start();
        Assert.True(Ads.BannerShowing && lm.HideBannerButton.activeSelf && lm.HideBannerPanel.activeSelf);
        var shown = new int[3];
        for (int level = 1; level <= 3; level++)
        {
            // The banner and its hide controls are hidden for as long as each level is open.
            Game.Run($"tap {level}");
            Assert.False(Ads.BannerShowing || lm.HideBannerButton.activeSelf || lm.HideBannerPanel.activeSelf);
            Game.Run(FindAll);
            Game.Run("key Escape");
            shown[level - 1] = Ads.InterstitialsShown;
        }
        // Interstitials are counted after each completion: 1, 1, 2, so one shows after the first
        // and the third completion but not the second.
        Assert.Equal(new[] { 1, 1, 2 }, shown);
        Assert.True(Ads.BannerShowing && lm.HideBannerButton.activeSelf);

        Game.Run("tap HideBannerButton");
        Assert.False(Ads.BannerShowing || lm.HideBannerButton.activeSelf || lm.HideBannerPanel.activeSelf);
        // Once hidden from its button, the banner stays away after a level is opened and left.
        Game.Run("tap 4", "key Escape");
        Assert.False(Ads.BannerShowing || lm.HideBannerButton.activeSelf);
    }

    [Fact]
    public void NoAdsOwnedAtStart_NoBannerNoHideControlsNoInterstitial()
    {
        string data = Game.NewDataFolder();
        Game.Start(data);
        Store.pays = true;
        // No Ads is bought and saved in the first run, and the second Game.Start then reads it
        // back.
        Game.Run("tap Store", "tap NoAdsHomeButton");

        var lm = Game.Start(data);
        Game.Run("tap 1");
        Game.Run(FindAll);
        Game.Run("key Escape");
        Assert.False(Ads.BannerShowing || lm.HideBannerButton.activeSelf || lm.HideBannerPanel.activeSelf);
        // Without No Ads the first completion would show one interstitial, as the test above
        // counts.
        Assert.Equal(0, Ads.InterstitialsShown);
    }
}
