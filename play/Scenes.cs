// Does the Unity editor's part for the two scenes, which are not written as scene files: builds the
// objects that they would hold, each named after the inspector field that points at it, with the
// components that the scripts look up on it, and wires each button to the handler the scene would.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each name is both the start of a button's field name, as in Hint1HomeButton, and, with Click
/// added, the name of the script method that StoreButtons wires to that button. A script without
/// such an instance method makes Delegate.CreateDelegate throw while the scene is built.
/// </summary>
public static class Scenes
{
    private static readonly string[] Packs = { "Hint1", "Hint2", "Hint3", "Cheat1", "Cheat2", "Cheat3" };

    /// <summary>Empties the engine, registers both scenes and loads "LoadingScreen".</summary>
    public static void Load()
    {
        Player.Reset();
        // Registering only stores the builders, so nothing of the level screen exists until a load
        // runs BuildLevelScreen.
        SceneManager.Register("LoadingScreen", () => new GameObject("LoadingScreen").AddComponent<LoadingScreen>());
        SceneManager.Register("LevelScreen", BuildLevelScreen);
        // In this engine the load queues the current roots for destruction and runs the builder
        // before it returns, so the loading screen's object exists once Load ends.
        SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Single);
    }

    private static GameObject Make(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// An object with an Image (a Text or Slider where the script's field of that name asks for
    /// one), a Button when it has a handler, set into the script's field of the same name if any.
    /// </summary>
    private static GameObject Bind(Component script, string name, Transform parent, Action onClick = null, bool active = true)
    {
        var go = Make(name, parent, active);
        // GetField finds only public fields, so a name the script has no public field for gives
        // null. The object still gets an Image, and a Button when it has a handler, but no field
        // is set.
        var field = script.GetType().GetField(name);
        if (field?.FieldType == typeof(Text))
            go.AddComponent<Text>();
        else if (field?.FieldType == typeof(Slider))
            go.AddComponent<Slider>();
        else
            go.AddComponent<Image>();
        if (onClick != null)
            go.AddComponent<Button>().onClick.AddListener(onClick);
        // A GameObject field gets the object itself. Any other type gets the component of that
        // type on it, which is the Text or Slider added above, or null when no component of that
        // type was added.
        field?.SetValue(script, field.FieldType == typeof(GameObject) ? go : go.GetComponent(field.FieldType));
        return go;
    }

    /// <summary>The no-ads and everything buttons, each in a frame, and the six hint and cheat packs.</summary>
    private static void StoreButtons(Component script, Transform panel, string where, Action noAds, Action everything)
    {
        // The frame is bound first and its transform becomes the button's parent; with where set
        // to Home this makes NoAdsHomeFrame holding NoAdsHomeButton.
        Bind(script, $"NoAds{where}Button", Bind(script, $"NoAds{where}Frame", panel).transform, noAds);
        Bind(script, $"Everything{where}Button", Bind(script, $"Everything{where}Frame", panel).transform, everything);
        // The packs sit straight in the panel, each named with its where part: Hint1 with Levels
        // gives Hint1LevelsButton, wired to the script's Hint1Click.
        foreach (var pack in Packs)
            Bind(script, $"{pack}{where}Button", panel, (Action)Delegate.CreateDelegate(typeof(Action), script, pack + "Click"));
    }

    private static void Size(GameObject go, float x, float y) => go.GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);

    private static void BuildLevelScreen()
    {
        // The LevelManager sits on the camera object, beside its Camera and AudioSource.
        var camera = Make("Main Camera", null);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        var lm = camera.AddComponent<LevelManager>();
        // These stand for inspector values and are set after AddComponent, which runs Awake at
        // once, so Awake still sees their defaults.
        lm.LevelCompleteWait = 2;
        lm.NoInternetWait = 3;
        lm.MaxRoamers = 4;
        lm.MaxPageColor = 2;
        lm.TuneVolChange = 0.05f;
        lm.TuneVolMax = 1;
        lm.TuneVolMin = 0.3f;
        lm.HomeFadeInterval = 0.05f;

        // A prefab stays out of the scene; each Instantiate runs its recipe again, so every copy
        // is a new object with its own components.
        var hotspot = GameObject.Prefab("Hotspot", () =>
        {
            var go = Make("Hotspot", null);
            go.AddComponent<Image>().color = Color.clear;
            go.AddComponent<Button>();
            go.AddComponent<AudioSource>();
            go.AddComponent<MuteEffects>();
            return go;
        });
        // Every level panel copy is given this one hotspot prefab.
        var levelPanel = GameObject.Prefab("LevelPanel", () => BuildLevelPanel(hotspot));
        var pooler = Make("ObjectPooler", null).AddComponent<ObjectPooler>();
        // CreatePool makes this many entries up front, plus one more for a skipped level; the
        // pooler itself is a root object outside the Canvas.
        pooler.PooledAmount = 15;
        pooler.PooledObject = GameObject.Prefab("LevelEntry", () =>
        {
            var go = Make("LevelEntry", null);
            go.AddComponent<Image>();
            var lc = go.AddComponent<LevelClick>();
            // Each entry's LevelClick holds the level panel prefab, and its Button calls that
            // entry's own LevelButtonClick; the Number child carries the entry's Text.
            lc.LevelPanelPrefab = levelPanel;
            go.AddComponent<Button>().onClick.AddListener(lc.LevelButtonClick);
            Make("Number", go.transform).AddComponent<Text>();
            return go;
        });
        lm.Roamer = GameObject.Prefab("Roamer", () =>
        {
            var go = Make("Roamer", null);
            go.AddComponent<Image>();
            // At Speed 150 and 30 frames a second, a roamer moves at most 5 units a frame on each
            // axis. With the 1080 by 1920 canvas and this 120 size, Roamer keeps its centre within
            // 480 and 900 of the canvas centre.
            go.AddComponent<Roamer>().Speed = 150;
            Size(go, 120, 120);
            return go;
        });

        var canvas = Make("Canvas", null);
        lm.Canvas = canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        Size(canvas, 1080, 1920);
        var c = canvas.transform;

        // LevelList gets no component and sets no field; it only groups the level page's objects
        // under the Canvas.
        var list = Make("LevelList", c).transform;
        Bind(lm, "LevelsContainer", list).AddComponent<GridLayoutGroup>().spacing = new Vector2(40, 40);
        Bind(lm, "PageText", list);
        Bind(lm, "PreviousButton", list, lm.PreviousButtonClick);
        Bind(lm, "NextButton", list, lm.NextButtonClick);
        Bind(lm, "HomeButton", list, lm.HomeButtonClick);
        Bind(lm, "SettingsButton", list, lm.SettingsButtonClick);

        var home = Bind(lm, "HomeScreenPanel", c).transform;
        var buttons = Bind(lm, "ButtonPanel", home).transform;
        Bind(lm, "HomescreenImage", buttons);
        Bind(lm, "Play", buttons, lm.PlayButtonClick);
        Bind(lm, "Store", buttons, lm.StoreButtonClick);
        Bind(lm, "Support", buttons, lm.SupportButtonClick);
        Bind(lm, "PrivacyPolicy", buttons, lm.PrivacyPolicyClick);
        Bind(lm, "EffectsHomeImage", buttons, lm.EffectsButtonClick);
        Bind(lm, "MusicHomeImage", buttons, lm.MusicButtonClick);
        Size(Bind(lm, "NamePanel", home), 1080, 900);
        Size(Bind(lm, "BottomPanel", home), 1080, 300);

        // These panels start inactive, and activeInHierarchy walks up the parents, so nothing
        // inside one counts as active until the panel itself is switched on.
        var store = Bind(lm, "StorePanel", c, active: false).transform;
        var settings = Bind(lm, "SettingsPanel", c, active: false).transform;
        // Both sets call the same two LevelManager handlers; the store gets names ending in
        // HomeButton and the settings panel names ending in LevelsButton.
        StoreButtons(lm, store, "Home", lm.NoAdClick, lm.EverythingClick);
        StoreButtons(lm, settings, "Levels", lm.NoAdClick, lm.EverythingClick);
        Bind(lm, "StoreCloseButton", store, lm.CloseButtonClick);
        Bind(lm, "EffectsLevelsImage", settings, lm.EffectsButtonClick);
        Bind(lm, "MusicLevelsImage", settings, lm.MusicButtonClick);
        Bind(lm, "HowToPlayButton", settings, lm.HowToPlayButtonClick);
        Bind(lm, "SettingsCloseButton", settings, lm.CloseButtonClick);
        Bind(lm, "HowToPlayCloseButton", Bind(lm, "HowToPlayPanel", c, active: false).transform, lm.CloseButtonClick);
        Bind(lm, "PrivacyPolicyCloseButton", Bind(lm, "PrivacyPolicyPanel", c, active: false).transform, lm.ClosePrivacyPolicy);
        Bind(lm, "NoInternetPanel", c, active: false);
        Bind(lm, "LoadingSlider", Bind(lm, "LoadingPanel", c, active: false).transform);
        Bind(lm, "HideBannerPanel", c, active: false);
        Bind(lm, "HideBannerButton", c, lm.DestroyBannerAdClick, active: false);
    }

    /// <summary>
    /// Runs again for each Instantiate of the level panel prefab, so every opened level gets fresh
    /// objects and a fresh LevelInfo.
    /// </summary>
    private static GameObject BuildLevelPanel(GameObject hotspot)
    {
        var go = Make("LevelPanel", null);
        var li = go.AddComponent<LevelInfo>();
        li.HotSpotPref = hotspot;
        var p = go.transform;
        Bind(li, "OriginalImage", p);
        Bind(li, "DifferenceImage", p);
        Bind(li, "FoundText", p);
        Bind(li, "LevelHomeImage", p, li.LevelHomeButtonClick);
        Bind(li, "SettingsImage", p, li.SettingsButtonClick);
        Bind(li, "HintImage", p, li.HintButtonClick);
        Bind(li, "SkipImage", p, li.SkipButtonClick);
        Bind(li, "CheatImage", p, li.CheatButtonClick);
        Bind(li, "NumberOfHintsText", Bind(li, "HintsFrame", p).transform);
        Bind(li, "NumberOfCheatsText", Bind(li, "CheatsFrame", p).transform);

        var confirm = Bind(li, "ConfirmPanel", p, active: false).transform;
        Bind(li, "Yes", confirm, li.YesButtonClick);
        Bind(li, "No", confirm, li.NoButtonClick);
        var complete = Bind(li, "LevelCompletePanel", p, active: false).transform;
        // The complete panel reuses the level's home and skip handlers, so its next button goes
        // the same way as skipping.
        Bind(li, "LevelCompleteHomeImage", complete, li.LevelHomeButtonClick);
        Bind(li, "LevelCompleteNextImage", complete, li.SkipButtonClick);

        var settings = Bind(li, "SettingsPanel", p, active: false).transform;
        // where is empty here, so the names are NoAdsButton, NoAdsFrame, Hint1Button and so on.
        StoreButtons(li, settings, "", li.NoAdsButtonClick, li.EverythingClick);
        Bind(li, "EffectsImage", settings, li.EffectsButtonClick);
        Bind(li, "MusicImage", settings, li.MusicButtonClick);
        Bind(li, "LevelHowToPlayButton", settings, li.HowToPlayButtonClick);
        Bind(li, "LevelSettingsCloseButton", settings, li.CloseButtonClick);
        Bind(li, "LevelHowToPlayCloseButton", Bind(li, "HowToPlayPanel", p, active: false).transform, li.CloseButtonClick);
        return go;
    }
}
