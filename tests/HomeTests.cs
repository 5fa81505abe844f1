/*
 * Drives the home screen with the text commands that Program.Run takes (tap, key, wait) and then
 * reads LevelManager's panels, page text, sprites, positions and audio. Each test starts through
 * Game.Start, which gives it a new data folder unless one is passed in; the sound test passes the
 * same folder twice to see that its settings outlive a restart. The tests run one at a time, as
 * set for the whole assembly, because Player keeps the engine's objects and coroutines in static
 * lists.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    [Fact]
    public void LevelList_NextShowsPage2WithItsIconsAndBothArrowsWrapRound()
    {
        // Play leaves home for the level list, and NextButton turns to page 2.
        var lm = Game.Start();
        Game.Run("tap Play", "tap NextButton");
        Assert.False(lm.HomeScreenPanel.activeSelf);
        Assert.Equal("2/2", lm.PageText.text);
        // Only active children count as entries shown. Page 2 holds exactly one, level 16, so with
        // 15 levels on page 1 there are 16 levels on two pages. Icon names end in the page index
        // counted from 0, so level_icon_1 belongs to page 2.
        var entry = Assert.Single(Game.Children(lm.LevelsContainer), e => e.activeSelf);
        Assert.Equal(("16", "level_icon_1"), (entry.GetComponentInChildren<Text>().text, entry.GetComponent<Image>().sprite.name));
        // The arrows, home and settings icons switch to the page-2 set as well, not only the level
        // icons.
        Assert.Equal(new[] { "previous_arrow_1", "next_arrow_1", "home_icon_1", "settings_icon_1" },
            new[] { lm.PreviousButton, lm.NextButton, lm.HomeButton, lm.SettingsButton }.Select(i => i.sprite.name));
        // Next on the last page wraps to page 1, and Previous on page 1 wraps back to 2/2.
        Game.Run("tap NextButton");
        Assert.Equal("1/2", lm.PageText.text);
        Game.Run("tap PreviousButton");
        Assert.Equal("2/2", lm.PageText.text);
    }

    [Fact]
    public void Panels_CloseFromTheirButtons_AndEscapeClosesTheTopmostThenGoesHome()
    {
        var lm = Game.Start();
        Game.Run("tap Store", "tap StoreCloseButton", "tap SettingsButton", "tap HowToPlayButton", "tap HowToPlayCloseButton");
        Assert.False(lm.StorePanel.activeSelf || lm.HowToPlayPanel.activeSelf);
        Game.Run("tap SettingsCloseButton");
        Assert.False(lm.SettingsPanel.activeSelf);

        // Escape from the store shown over home closes only the store, and home stays.
        Game.Run("tap Store", "key Escape");
        Assert.True(!lm.StorePanel.activeSelf && lm.HomeScreenPanel.activeSelf);
        // From the level list, Escape first closes the topmost panel (How to Play) and leaves
        // Settings open beneath it.
        Game.Run("tap Play", "tap SettingsButton", "tap HowToPlayButton", "key Escape");
        Assert.True(!lm.HowToPlayPanel.activeSelf && lm.SettingsPanel.activeSelf);
        Game.Run("key Escape");
        // With Settings closed, the level list still shows and home is not back yet; only the next
        // Escape returns home.
        Assert.True(!lm.SettingsPanel.activeSelf && !lm.HomeScreenPanel.activeSelf);
        Game.Run("key Escape");
        Assert.True(lm.HomeScreenPanel.activeSelf);
        Game.Run("tap Play", "tap HomeButton");
        Assert.True(lm.HomeScreenPanel.activeSelf);
    }

    [Fact]
    public void Sound_ButtonsMuteAndSwapEveryIcon_AndAreKeptAfterARestart()
    {
        string data = Game.NewDataFolder();
        var lm = Game.Start(data);
        // Music and effects are muted on home, then level 1 and its settings are opened, so every
        // copy of both icons exists when they are checked.
        Game.Run("tap MusicHomeImage", "tap EffectsHomeImage", "tap 1", "tap SettingsImage");
        var li = lm.Li;
        // The three music icons sit on home, the level list and the level's settings, and a toggle
        // on one must update all of them; the same holds for the three effects icons.
        var music = new[] { lm.MusicHomeImage, lm.MusicLevelsImage, li.MusicImage };
        var effects = new[] { lm.EffectsHomeImage, lm.EffectsLevelsImage, li.EffectsImage };
        Assert.True(lm.GetComponent<AudioSource>().mute);
        Assert.All(music, i => Assert.Equal("music_on", i.sprite.name));
        Assert.All(effects, i => Assert.Equal("mute_on", i.sprite.name));
        // The effects mute must also reach the level's hotspot sound, the AudioSource on child 0
        // of the original image.
        Assert.True(li.OriginalImage.transform.GetChild(0).GetComponent<AudioSource>().mute);

        Game.Run("tap MusicImage");
        Assert.False(lm.GetComponent<AudioSource>().mute);
        Assert.All(music, i => Assert.Equal("music_off", i.sprite.name));
        Game.Run("tap MusicImage");

        lm = Game.Start(data);
        Assert.True(lm.GetComponent<AudioSource>().mute);
        Assert.Equal(("music_on", "mute_on"), (lm.MusicHomeImage.sprite.name, lm.EffectsHomeImage.sprite.name));
    }

    [Fact]
    public void Support_PrintsTheAddress_AndPrivacyPolicyOpensOnTopAndCloses()
    {
        var lm = Game.Start();
        var output = new StringWriter();
        var console = Console.Out;
        // The opened address is only seen as an OpenURL line on the console, so Console.Out is
        // redirected to a StringWriter for this one tap.
        Console.SetOut(output);
        Game.Run("tap Support");
        Console.SetOut(console);
        Assert.Contains("OpenURL https://www.paypal.me/ExampleDonations", output.ToString());

        Game.Run("tap PrivacyPolicy");
        Assert.True(lm.PrivacyPolicyPanel.activeSelf);
        // Tap picks the last matching button in hierarchy order, so the privacy panel has to come
        // after every child of the Canvas except the hide-banner button and panel for its close
        // button to be reached.
        Assert.Equal(new[] { lm.PrivacyPolicyPanel, lm.HideBannerButton, lm.HideBannerPanel }, Game.Children(lm.Canvas).TakeLast(3));
        Game.Run("tap PrivacyPolicyCloseButton");
        Assert.False(lm.PrivacyPolicyPanel.activeSelf);
    }

    [Fact]
    public void HomeBackground_FadesToTheOtherPicture_OnlyWhileHomeShows()
    {
        var lm = Game.Start();
        var image = lm.HomescreenImage;
        var first = image.sprite;
        // Game.Start has already waited 2 s. After 3.3 s more the fade has begun (alpha below 1),
        // but the picture has not changed yet.
        Game.Run("wait 3.3");
        Assert.True(image.color.a < 1 && image.sprite == first);
        // After 1.5 s more the fade is over and the other picture shows.
        Game.Run("wait 1.5");
        Assert.True(image.color.a >= 1 && image.sprite != first);

        // These 6 s let any fade already running finish. The next 6 s must change neither sprite
        // nor alpha, which shows that the fade only runs while home is up.
        Game.Run("tap Play", "wait 6");
        var still = (image.sprite, image.color.a);
        Game.Run("wait 6");
        Assert.Equal(still, (image.sprite, image.color.a));
    }

    [Fact]
    public void Roamers_MoveInsideTheCanvasOnlyWhileHomeShows()
    {
        var lm = Game.Start();
        // As the first sibling, the background is drawn behind everything else under the same
        // parent.
        Assert.Equal(0, lm.HomescreenImage.transform.GetSiblingIndex());
        var roamers = Game.Children(lm.ButtonPanel.transform).Where(g => g.GetComponent<Roamer>() != null).Select(g => (RectTransform)g.transform).ToList();
        var before = roamers.Select(r => r.anchoredPosition).ToList();
        Game.Run("wait 20");
        Assert.All(roamers.Zip(before), p => Assert.NotEqual(p.Second, p.First.anchoredPosition));
        // 480 and 900 lie 60 units inside half of the 1080 by 1920 reference resolution that the
        // CanvasScaler stub uses by default.
        Assert.All(roamers, r => Assert.True(Math.Abs(r.anchoredPosition.x) <= 480 && Math.Abs(r.anchoredPosition.y) <= 900));

        before = roamers.Select(r => r.anchoredPosition).ToList();
        // After Play, one second more must leave every roamer where it was.
        Game.Run("tap Play", "wait 1");
        Assert.Equal(before, roamers.Select(r => r.anchoredPosition));
    }
}
