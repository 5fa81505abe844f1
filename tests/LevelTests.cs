/*
 * Plays levels through Program.Run commands and checks LevelInfo, which LevelManager.Li holds
 * while a level is open: the found counter, hotspot and marker sprites, hint and cheat counts with
 * their save, skip, escape and completion. In both images children 0 to 2 are hotspots and 3 to 5
 * hint markers, so marker i belongs to pair i - 3. Hotspots are tapped by name, original_hs_n or
 * difference_hs_n, and a tap in either image finds the pair.
 */
using System.Linq;
using AdNetwork;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// A level button counts as on when its Button is interactable.
    /// </summary>
    private static bool On(Image image) => image.GetComponent<Button>().interactable;

    /// <summary>The index of the hint marker that shows in the original image (hotspots are 0-2, markers 3-5).</summary>
    private static int Hinted(LevelInfo li) => Enumerable.Range(3, 3).Single(i => Game.Shows(li.OriginalImage, i) == "hint_found");

    [Fact]
    public void Level_CountsEachPairOnceAndCompletesTwoSecondsAfterTheLastFind()
    {
        var lm = Game.Start();
        // A tenth of a second (3 frames of 1/30 s) is enough for level 1 to load and the loading
        // panel to go.
        Game.Run("tap 1", "wait 0.1");
        var li = lm.Li;
        Assert.False(lm.LoadingPanel.activeSelf);
        Assert.True(lm.LoadingPanel.transform.parent == lm.Canvas.transform);
        Assert.Equal("0/3", li.FoundText.text);

        // The same pair tapped in both images counts once, so the counter only reaches 1/3.
        Game.Run("tap original_hs_0", "tap difference_hs_0");
        Assert.Equal("1/3", li.FoundText.text);
        Assert.Equal("item_found", Game.Shows(li.DifferenceImage, 0));
        Assert.Equal("ding", li.OriginalImage.transform.GetChild(0).GetComponent<AudioSource>().clip.name);

        // The last two pairs are found here. At 1.9 s the level already counts as completed
        // (page-1 completed icon, saved flag, every level button off), but the panel has not
        // opened.
        Game.Run("tap difference_hs_1", "tap original_hs_2", "wait 1.9");
        Assert.Equal("level_icon_completed_0", lm.LevelsContainer.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.True(Game.Save().Levels[0]);
        Assert.DoesNotContain(new[] { li.SkipImage, li.HintImage, li.CheatImage, li.SettingsImage, li.LevelHomeImage }, On);
        Assert.False(li.LevelCompletePanel.activeSelf);
        Game.Run("wait 0.2");
        Assert.True(li.LevelCompletePanel.activeSelf);
    }

    [Fact]
    public void Level_IsLeftWhenAPictureDoesNotCome_AndOpensOnceItDoes()
    {
        var lm = Game.Start();
        // difference.png is moved away only while the level is tapped and loading, so the picture
        // cannot come. The level is then left: no LevelInfo, no loading panel, and the banner is
        // back as on the level list.
        Game.Without("difference.png", () => Game.Run("tap 1", "wait 0.1"));
        Assert.True(lm.Li == null);
        Assert.False(lm.LoadingPanel.activeSelf);
        Assert.True(Ads.BannerShowing);

        // With the file in place again, the same tap opens the level, and the second image shows
        // the sprite named difference.
        Game.Run("tap 1", "wait 0.1");
        Assert.Equal("difference", lm.Li.DifferenceImage.sprite.name);
        Assert.False(lm.LoadingPanel.activeSelf);
    }

    [Fact]
    public void Hint_MarksAnUnfoundPairInBothImagesUntilItIsFound()
    {
        var lm = Game.Start();
        Game.Run("tap 1", "tap HintImage");
        var li = lm.Li;
        int marker = Hinted(li);
        Assert.Equal("hint_found", Game.Shows(li.DifferenceImage, marker));
        Assert.NotNull(li.DifferenceImage.transform.GetChild(marker).GetComponent<HintAnimation>());
        Assert.Equal("hint", li.OriginalImage.transform.GetChild(marker).GetComponent<AudioSource>().clip.name);
        // A hint uses one of the five hints given at start, and the 4 is both shown and saved.
        Assert.Equal(("4", 4), (li.NumberOfHintsText.text, Game.Save().NumberOfHints));
        // The hint button stays off while a hint is showing.
        Assert.False(On(li.HintImage));

        // Finding the hinted pair clears its marker in both images and silences the marker's
        // sound, and the hint button comes back on.
        Game.Run($"tap difference_hs_{marker - 3}");
        Assert.Null(Game.Shows(li.OriginalImage, marker));
        Assert.Null(Game.Shows(li.DifferenceImage, marker));
        Assert.Equal(0, li.DifferenceImage.transform.GetChild(marker).GetComponent<AudioSource>().volume);
        Assert.True(On(li.HintImage));

        // With no hints left, a tap on Hint opens the level's settings panel, which holds the hint
        // and cheat packs, and the count stays at 0.
        lm.Lf.NumberOfHints = 0;
        Game.Run("tap HintImage");
        Assert.True(li.SettingsPanel.activeSelf);
        Assert.Equal(0, lm.Lf.NumberOfHints);
    }

    [Fact]
    public void Cheat_RevealsTheHintedPairFirstAndCountsItAsFound()
    {
        var lm = Game.Start();
        Game.Run("tap 1", "tap HintImage");
        var li = lm.Li;
        int marker = Hinted(li);
        // With a hint showing, the cheat finds that hinted pair first: its original hotspot shows
        // item_found, the difference hotspot gets a CheatAnimation and the hint marker is cleared.
        Game.Run("tap CheatImage");
        Assert.Equal("item_found", Game.Shows(li.OriginalImage, marker - 3));
        Assert.NotNull(li.DifferenceImage.transform.GetChild(marker - 3).GetComponent<CheatAnimation>());
        Assert.Null(Game.Shows(li.DifferenceImage, marker));
        Assert.Equal("1/3", li.FoundText.text);
        Assert.Equal(("4", 4), (li.NumberOfCheatsText.text, Game.Save().NumberOfCheats));
        // The hint button is on again, because the hinted pair is now found.
        Assert.True(On(li.HintImage));

        lm.Lf.NumberOfCheats = 0;
        Game.Run("tap CheatImage");
        Assert.True(li.SettingsPanel.activeSelf);
    }

    [Fact]
    public void HintAndCheat_PickOnlyAPairNotYetFound()
    {
        var lm = Game.Start();
        // Pair 0 is found by hand first. The cheat must then pick another pair, so hotspot 0 gets
        // no CheatAnimation and the count becomes 2/3.
        Game.Run("tap 1", "tap original_hs_0", "tap CheatImage");
        var li = lm.Li;
        Assert.Null(li.OriginalImage.transform.GetChild(0).GetComponent<CheatAnimation>());
        Assert.Equal("2/3", li.FoundText.text);
        Game.Run("tap HintImage");
        // The hinted pair is still unfound, so its original hotspot shows no found sprite.
        Assert.Null(Game.Shows(li.OriginalImage, Hinted(li) - 3));
    }

    [Fact]
    public void Skip_AsksFirstThenOpensTheNextLevel_AndNextOnTheCompletePanelDoesNotAsk()
    {
        var lm = Game.Start();
        Game.Run("tap 1", "tap SkipImage", "tap No");
        var first = lm.Li;
        Assert.False(first.ConfirmPanel.activeSelf);
        Game.Run("tap SkipImage", "tap Yes");
        // == is used, not Assert.Null, because first still holds the reference to the closed
        // level, and only Unity-style == treats a destroyed component as null.
        Assert.True(first == null);
        Assert.Equal(2, lm.Li.Lc.Ld.Number);

        // Three of the five cheats find all three pairs. The 2.1 s wait passes the completion
        // delay, and Next opens level 3 with no confirm step.
        Game.Run("tap CheatImage", "tap CheatImage", "tap CheatImage", "wait 2.1", "tap LevelCompleteNextImage");
        Assert.Equal(3, lm.Li.Lc.Ld.Number);
        Assert.False(lm.Li.ConfirmPanel.activeSelf);
    }

    [Fact]
    public void Skip_FromLevel15LoadsPage2AndFromLevel16WrapsToLevel1()
    {
        var lm = Game.Start();
        // Skipping from level 15 opens level 16, which moves the level list to page 2.
        Game.Run("tap 15", "tap SkipImage", "tap Yes");
        Assert.Equal(("2/2", 16), (lm.PageText.text, lm.Li.Lc.Ld.Number));
        // Skipping the last level wraps to level 1 and back to page 1.
        Game.Run("tap SkipImage", "tap Yes");
        Assert.Equal(("1/2", 1), (lm.PageText.text, lm.Li.Lc.Ld.Number));
    }

    [Fact]
    public void Escape_ClosesTheLevelsPanelsFirstThenLeavesAndTheTuneRises()
    {
        var lm = Game.Start();
        Game.Run("tap Play", "tap 1", "wait 1");
        var tune = lm.GetComponent<AudioSource>();
        // While a level is open the tune plays at 0.3 and the banner is hidden; the check allows 3
        // decimal places.
        Assert.Equal(0.3f, tune.volume, 3);
        Assert.False(Ads.BannerShowing);

        // Escape closes How to Play first, then Settings, and only then the level.
        Game.Run("tap SettingsImage", "tap LevelHowToPlayButton", "key Escape");
        Assert.True(lm.Li.SettingsPanel.activeSelf && !lm.Li.HowToPlayPanel.activeSelf);
        Game.Run("key Escape");
        Assert.False(lm.Li.SettingsPanel.activeSelf);
        Game.Run("key Escape");
        Assert.True(lm.Li == null);
        // Leaving the level goes back to the level list, where the banner and its hide button show
        // again.
        Assert.False(lm.HomeScreenPanel.activeSelf);
        Assert.True(Ads.BannerShowing && lm.HideBannerButton.activeSelf);
        Game.Run("wait 1");
        // One second later the tune is back up to full volume.
        Assert.Equal(1, tune.volume);
    }
}
