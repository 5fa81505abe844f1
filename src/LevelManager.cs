/*
 * Runs the game's main menu: it checks connectivity, loads the player's saved progress and level
 * definitions from a spreadsheet, then pages the levels into a grid of pooled buttons. The
 * start-up order in CheckInternetConnection matters, because later steps read the saved state
 * (Lf), the level list (AllLevelData) and the object pool that earlier steps fill. Store clicks
 * are handed to the IAP manager, which calls back into SetUnlimited, SetNoAds, BoughtHints and
 * BoughtCheats; each of these updates Lf, refreshes any open level (Li) and writes the save file.
 * Coroutines animate the home screen and panels, and the name panel animation sets IsLoaded, which
 * the banner ad request waits for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GoogleSheetsToUnity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LevelManager : MonoBehaviour
{
    #region Structs

    /// <summary>
    /// Marked Serializable because BinaryFormatter writes the whole struct to local_ftd.dat, so
    /// every field here is persisted.
    /// </summary>
    [Serializable]
    public struct LocalFtd
    {
        //completed/ not completed
        public Dictionary<int,bool> Levels;    
        public int NumberOfHints;
        public int NumberOfCheats;
        public bool NoAds;
        public bool Unlimited;
        public bool EffectsMuted;
        public bool MusicMuted;
    }
    /// <summary>
    /// One level as read from the sheet; Completed comes from the saved Lf.Levels entry, not from
    /// the sheet.
    /// </summary>
    public struct LevelData
    {
        public int Number;
        public Ftd Original;
        public List<Ftd> Differences;
        public bool Completed;
    }
    /// <summary>
    /// Id is the number in the Hotspot_N column title it came from; the four floats are parsed from
    /// a "x,y,width,height" cell.
    /// </summary>
    public struct Hotspot
    {
        public int Id;
        public float X;
        public float Y;
        public float Width;
        public float Height;
    }
    /// <summary>
    /// Url comes from the row's Image column; Hints is filled only for differences, from their
    /// matching Hint row.
    /// </summary>
    public struct Ftd
    {
        public string Url;
        public List<Hotspot> Hotspots;
        public List<Hotspot> Hints;
    }

    #endregion

    #region Inspector Fields

    public Canvas Canvas;
    public GameObject Roamer;
    public GameObject NoInternetPanel;
    public GameObject HomeScreenPanel;
    public GameObject ButtonPanel;
    public GameObject NamePanel;
    public GameObject BottomPanel;
    public GameObject StorePanel;
    public GameObject SettingsPanel;
    public GameObject HowToPlayPanel;
    public GameObject NoAdsHomeButton;
    public GameObject NoAdsLevelsButton;
    public GameObject EverythingHomeButton;
    public GameObject EverythingLevelsButton;
    public GameObject PrivacyPolicyPanel;
    public Button Hint1HomeButton;
    public Button Hint1LevelsButton;
    public Button Hint2HomeButton;
    public Button Hint2LevelsButton;
    public Button Hint3HomeButton;
    public Button Hint3LevelsButton;
    public Button Cheat1HomeButton;
    public Button Cheat1LevelsButton;
    public Button Cheat2HomeButton;
    public Button Cheat2LevelsButton;
    public Button Cheat3HomeButton;
    public Button Cheat3LevelsButton;
    public RectTransform LevelsContainer;
    public GameObject HideBannerButton;
    public GameObject HideBannerPanel;

    #endregion

    #region Fields
    
    public List<LevelData> AllLevelData;
    public Text PageText;
    public Image PreviousButton;
    public Image NextButton;
    public Image HomeButton;
    public Image SettingsButton;
    public GameObject LoadingPanel;
    public Slider LoadingSlider;
    /// <summary>
    /// Zero-based page of 15 levels; LoadLevels shows levels PageIndex*15 up to 15 more.
    /// </summary>
    public int PageIndex;
    public Image EffectsHomeImage;
    public Image EffectsLevelsImage;
    public Image MusicHomeImage;
    public Image MusicLevelsImage;
    public Image HomescreenImage;
    public LocalFtd Lf;
    /// <summary>
    /// When not null a level is open, and purchases and Escape handling take it into account.
    /// </summary>
    public LevelInfo Li;
    public bool LevelScreenShowing = false;
    public int LevelCompleteWait;    //number of seconds to show the toast after the popup appears
    public int NoInternetWait;     //number of seconds to show the message that no internet is available
    public int MaxRoamers;     //maximum pictures in the background
    public int MaxPageColor;    //maximum page colors
    public float TuneVolChange;    //by how much per loop the volume should change
    public float TuneVolMax;  //maximum tune volume
    public float TuneVolMin;  //minimum tune volume
    public float HomeFadeInterval;  //time between each fade in/out
    /// <summary>
    /// Set by NamePanelAnimation when it finishes; CheckIfLoaded polls it before requesting the
    /// banner.
    /// </summary>
    public bool IsLoaded;

    /// <summary>
    /// Counts calls to CheckForInterstitial; an interstitial is requested only when it is even.
    /// </summary>
    private int _showInterstitial;
    /// <summary>
    /// Stays false when ads are off at start-up and is cleared by DestroyBannerAdClick, which turns
    /// HideBannerAd and ShowBannerAd into no-ops.
    /// </summary>
    public bool _bannerAdIsShowing;
    private List<Sprite> _homescreenImages;
    /// <summary>
    /// Nothing here resets it, so it counts failed sheet loads across every call to LoadDatabase.
    /// </summary>
    private int _databaseTries;    //failed loads of the sheet so far
    private const int MaxDatabaseTries = 3;    //loads of the sheet before the player is told

    #endregion

    #region Class References

    private AdScript _adScript;
    private IAPManager _iapManager;

    #endregion

    private void Start()
    {
         StartCoroutine(CheckInternetConnection());
    }

    private void Update()
    {
        // Escape closes the first open panel in this order: how-to-play, settings, store; only
        // when none is open, no level is open and the home screen is hidden does it return home.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (HowToPlayPanel.activeSelf)
            {
                HowToPlayPanel.SetActive(false);
            }
            else if (SettingsPanel.activeSelf)
            {
                SettingsPanel.SetActive(false);
            }
            else if (StorePanel.activeSelf)
            {
                StorePanel.SetActive(false);
            }
            else   
            if (!HomeScreenPanel.activeSelf && Li == null)
            {
                HomeButtonClick();
            }
        }
    }

    private IEnumerator CheckInternetConnection()
    {
        // With no network the game mutes the tune, shows the notice for NoInternetWait seconds and
        // quits.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GetComponent<AudioSource>().mute = true;
            NoInternetPanel.SetActive(true);
            yield return new WaitForSeconds(NoInternetWait);
            Application.Quit();
        }
        else
        {
            // The save must be loaded first: the ad setup reads Lf.NoAds and the sheet load reads
            // and extends Lf.Levels.
            LoadLocalFtd();
            SetupIapScript();
            SetupAdScript();
            LoadDatabase();
            // The pool and the level list must both exist before LoadLevels pulls pooled buttons
            // for AllLevelData.
            CreatePool();
            ResizeGrid();
            LoadLevels();
            SetTuneVolStart();
            // Sprites must be gathered before FadeOutIn starts, since it picks from them at once.
            GetHomescreenImages();
            StartCoroutine(FadeOutIn());
            CreateRoamers();
            StartCoroutine(BottomPanelAnimation());
            StartCoroutine(NamePanelAnimation());
        }
    }

    #region Store Button Clicks

    public void NoAdClick()
    {
        _iapManager.Buy_No_Ads();
    }

    public void Hint1Click()
    {
        _iapManager.Buy_Hint_1();
    }

    public void Hint2Click()
    {
        _iapManager.Buy_Hint_2();
    }

    public void Hint3Click()
    {
        _iapManager.Buy_Hint_3();
    }

    public void Cheat1Click()
    {
        _iapManager.Buy_Cheat_1();
    }

    public void Cheat2Click()
    {
        _iapManager.Buy_Cheat_2();
    }

    public void Cheat3Click()
    {
        _iapManager.Buy_Cheat_3();
    }

    public void EverythingClick()
    {
        _iapManager.Buy_Everything();
    }

    #endregion

    #region IAP Methods

    /// <summary>
    /// Disables all twelve hint and cheat buttons and both Everything buttons, then tints each
    /// Everything image (0.5, 0, 0) and its parent frame (0.5, 0.5, 0).
    /// </summary>
    public void DisableUnlimitedButtons()
    {
        Hint1HomeButton.interactable = false;
        Hint1LevelsButton.interactable = false;
        Hint2HomeButton.interactable = false;
        Hint2LevelsButton.interactable = false;
        Hint3HomeButton.interactable = false;
        Hint3LevelsButton.interactable = false;
        Cheat1HomeButton.interactable = false;
        Cheat1LevelsButton.interactable = false;
        Cheat2HomeButton.interactable = false;
        Cheat2LevelsButton.interactable = false;
        Cheat3HomeButton.interactable = false;
        Cheat3LevelsButton.interactable = false;
        EverythingHomeButton.GetComponent<Button>().interactable = false;
        var ehb = EverythingHomeButton.GetComponent<Image>();
        ehb.color = DisableEnableColor(ehb.color, .5f, 0, 0, 1);
        var ehbFrame = ehb.transform.parent.GetComponent<Image>();
        ehbFrame.color = DisableEnableColor(ehbFrame.color, .5f, .5f, 0, 1);
        EverythingLevelsButton.GetComponent<Button>().interactable = false;
        var elb = EverythingLevelsButton.GetComponent<Image>();
        elb.color = DisableEnableColor(elb.color, .5f, 0, 0, 1);
        var elbFrame = elb.transform.parent.GetComponent<Image>();
        elbFrame.color = DisableEnableColor(elbFrame.color, .5f, .5f, 0, 1);
    }

    /// <summary>
    /// Called after an unlimited purchase; the flag is saved, and an open level gets its buttons
    /// disabled and its counts refreshed.
    /// </summary>
    public void SetUnlimited()
    {
        Lf.Unlimited = true;
        DisableUnlimitedButtons();
        if (Li != null)
        {
            Li.DisableUnlimitedButtons();
            Li.UpdateCheatCount();
            Li.UpdateHintCount();
        }
        SaveLocalFtd();
    }

    /// <summary>
    /// Banner controls are hidden before Lf.NoAds is set, because UpdateBannerControls returns
    /// early once NoAds is true and would leave them on screen.
    /// </summary>
    public void SetNoAds()
    {
        DisableNoAdsButton();

        if (Li != null)
        {
            Li.DisableNoAdsButton();
        }
        DestroyBannerAdClick();
        Lf.NoAds = true;
        SaveLocalFtd();
    }

    /// <summary>
    /// Adds the bought amount to the stored count, refreshes an open level's counter and saves at
    /// once.
    /// </summary>
    public void BoughtHints(int amount)
    {
        Lf.NumberOfHints += amount;
        if (Li != null)
        {
            Li.UpdateHintCount();
        }
        SaveLocalFtd();
    }

    public void BoughtCheats(int amount)
    {
        Lf.NumberOfCheats += amount;
        if (Li != null)
        {
            Li.UpdateCheatCount();
        }
        SaveLocalFtd();
    }
    
    #endregion

    #region General Button Click Methods

    public void SupportButtonClick()
    {
        Application.OpenURL("https://www.paypal.me/ExampleDonations");
    }

    public void PrivacyPolicyClick()
    {
        // The panel is moved to the end of its parent so it draws over its siblings;
        // SetHideBannerTab then moves the banner controls after it so they stay on top.
        PrivacyPolicyPanel.SetActive(true);
        PrivacyPolicyPanel.transform.SetAsLastSibling();
        SetHideBannerTab();
    }

    public void ClosePrivacyPolicy()
    {
        if (PrivacyPolicyPanel.activeSelf)
        {
            PrivacyPolicyPanel.SetActive(false);
            SetHideBannerTab();
        }
    }

    public void SetHideBannerTab()
    {
        HideBannerButton.transform.SetAsLastSibling();
        HideBannerPanel.transform.SetAsLastSibling();
    }

    private void DisableNoAdsButton()
    {
        NoAdsHomeButton.GetComponent<Button>().interactable = false;
        var nah = NoAdsHomeButton.GetComponent<Image>();
        nah.color = DisableEnableColor(nah.color, .5f, 0, 0, 1);
        var nahFrame = nah.transform.parent.GetComponent<Image>();
        nahFrame.color = DisableEnableColor(nahFrame.color,.5f,.5f,0,1);
        NoAdsLevelsButton.GetComponent<Button>().interactable = false;
        var nal = NoAdsLevelsButton.GetComponent<Image>();
        nal.color = DisableEnableColor(nal.color,.5f,0,0,1);
        var nalFrame = nal.transform.parent.GetComponent<Image>();
        nalFrame.color = DisableEnableColor(nalFrame.color, .5f, .5f, 0, 1);
    }

    /// <summary>
    /// The result is built from r, g, b and a alone.
    /// </summary>
    public Color DisableEnableColor(Color color, float r, float g, float b, float a)
    {
        return new Color(r, g, b, a);
    }

    #endregion

    #region Home Screen Animation

    /// <summary>
    /// Loads homescreen_0, homescreen_1 and so on, stopping at the first missing index, so the
    /// resource numbers must have no gaps.
    /// </summary>
    private void GetHomescreenImages()
    {
        int i = 0;
        _homescreenImages = new List<Sprite>();
        while (true)
        {
            Sprite img = Resources.Load<Sprite>(string.Format("homescreen_{0}",i++));
            if (img != null)
            {
                _homescreenImages.Add(img);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Needs at least one homescreen sprite. While the home screen is shown, every cycle waits 5
    /// seconds, lowers alpha by HomeFadeInterval each frame until it reaches 0 or less, swaps to a
    /// different sprite, then raises alpha back to 1 or more; while the panel is hidden it just
    /// polls each frame.
    /// </summary>
    private IEnumerator FadeOutIn()
    {
        HomescreenImage.sprite = _homescreenImages[Random.Range(0, _homescreenImages.Count)];
        while (true)
        {
            while (HomeScreenPanel.activeSelf)
            {
                yield return new WaitForSeconds(5);
                while (HomescreenImage.color.a > 0)
                {
                    float r = HomescreenImage.color.r;
                    float g = HomescreenImage.color.g;
                    float b = HomescreenImage.color.b;
                    float a = HomescreenImage.color.a - HomeFadeInterval;
                    HomescreenImage.color = new Color(r,g,b,a);
                    yield return null;
                }
                // Draws again until the sprite differs from the one on screen, so with one sprite
                // this never exits.
                while (true)
                {
                    Sprite randSprite = _homescreenImages[Random.Range(0, _homescreenImages.Count)];
                    if (HomescreenImage.sprite == randSprite)
                        randSprite = _homescreenImages[Random.Range(0, _homescreenImages.Count)];
                    else
                    {
                        HomescreenImage.sprite = randSprite;
                        break;
                    }
                }
                while (HomescreenImage.color.a < 1)
                {
                    float r = HomescreenImage.color.r;
                    float g = HomescreenImage.color.g;
                    float b = HomescreenImage.color.b;
                    float a = HomescreenImage.color.a + HomeFadeInterval;
                    HomescreenImage.color = new Color(r, g, b, a);
                    yield return null;
                }
            }
            yield return null;
        }
    }
    #endregion

    #region Name Panel Animation
    
    /// <summary>
    /// Shrinks the panel to 500 high in 20 equal frame steps, e.g. 900 high gives a 20-unit step
    /// per frame; the last step is clamped to exactly 500. If it already starts at 500 or less, it
    /// marks loading done at once.
    /// </summary>
    private IEnumerator NamePanelAnimation()
    {
        RectTransform nameRt = NamePanel.GetComponent<RectTransform>();
        float maxHeight = 500;
        float diff = nameRt.sizeDelta.y - maxHeight;
        float change = diff / 20;
        while (nameRt.sizeDelta.y > maxHeight)
        {
            float check = nameRt.sizeDelta.y - change;
            nameRt.sizeDelta = check > maxHeight ? new Vector2(nameRt.sizeDelta.x,check) : new Vector2(nameRt.sizeDelta.x,maxHeight);
            yield return null;
        }

        // Finishing this animation is the signal for CheckIfLoaded to request the banner and for
        // the hide-banner controls to appear.
        IsLoaded = true;
        UpdateBannerControls(true);
    }
    #endregion

    #region Bottom Panel Animation

    /// <summary>
    /// Same 20-step shrink as the name panel, down to a height of 10, with nothing signalled at the
    /// end.
    /// </summary>
    private IEnumerator BottomPanelAnimation()
    {
        RectTransform bottomRt = BottomPanel.GetComponent<RectTransform>();
        float minHeight = 10;
        float diff = bottomRt.sizeDelta.y - minHeight;
        float change = diff / 20;
        while (bottomRt.sizeDelta.y > minHeight)
        {
            float check = bottomRt.sizeDelta.y - change;
            bottomRt.sizeDelta = check > minHeight ? new Vector2(bottomRt.sizeDelta.x,check) : new Vector2(bottomRt.sizeDelta.x,minHeight);
            yield return null;
        }
    }

    #endregion
    
    #region Local FTD

    /// <summary>
    /// Restores saved progress and settings, then applies them to the sound, the icons and the
    /// purchased store buttons. Without a save file it starts a new player with 5 hints and 5
    /// cheats and writes that file at once.
    /// </summary>
    private void LoadLocalFtd()
    {
        if (File.Exists(Application.persistentDataPath + "/local_ftd.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/local_ftd.dat", FileMode.Open);
            var data = (LocalFtd) bf.Deserialize(file);
            // The saved dictionary is copied into a new one owned by Lf.
            Lf.Levels = new Dictionary<int, bool>(data.Levels);
            Lf.NoAds = data.NoAds;
            Lf.NumberOfHints = data.NumberOfHints;
            Lf.NumberOfCheats = data.NumberOfCheats;
            Lf.EffectsMuted = data.EffectsMuted;
            Lf.MusicMuted = data.MusicMuted;
            Lf.Unlimited = data.Unlimited;
            CheckForMusic();
            SetEffectsIcon();
            SetMusicIcon();
            if(Lf.NoAds)
                DisableNoAdsButton();
            if(Lf.Unlimited)
                DisableUnlimitedButtons();
            file.Close();
        }
        else
        {
            Lf.Levels = new Dictionary<int, bool>();
            Lf.NoAds = false;
            Lf.EffectsMuted = false;
            Lf.MusicMuted = false;
            Lf.Unlimited = false;
            Lf.NumberOfHints = 5;  //starting amount of hints
            Lf.NumberOfCheats = 5;  //starting amount of cheats
            SaveLocalFtd();
        }
    }

    /// <summary>
    /// File.Create truncates, so every save rewrites the whole file from the current Lf.
    /// </summary>
    public void SaveLocalFtd()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/local_ftd.dat");
        bf.Serialize(file, Lf);
        file.Close();
    }

    /// <summary>
    /// A level missing from the save is added as not completed and saved right away, so each new
    /// sheet level costs one file write during LoadDatabase.
    /// </summary>
    private bool GetLocalLevel(int number)
    {
        if (!Lf.Levels.ContainsKey(number))
        {
            Lf.Levels.Add(number,false);
            SaveLocalFtd();
        }
        return Lf.Levels[number];
    }
    
    #endregion

    #region Object Pool

    private void CreatePool()
    {
        ObjectPooler.Current.CreatePool();
    }
    #endregion

    #region Resize Grid Layout Group

    /// <summary>
    /// Scales only the grid's horizontal spacing by screen aspect over reference aspect: a
    /// 1080x1920 reference (0.5625) on a 1080x2340 screen (about 0.4615) gives about 0.82. The
    /// current spacing is multiplied, so each call compounds.
    /// </summary>
    private void ResizeGrid()
    {
        CanvasScaler cs = Canvas.GetComponentInParent<CanvasScaler>();
        var referenceRatio = cs.referenceResolution.x / cs.referenceResolution.y;
        var aspectRatio = (double)Screen.width/ (double)Screen.height; 
        var change = aspectRatio / referenceRatio;
        var glg = LevelsContainer.GetComponent<GridLayoutGroup>();
        glg.spacing = new Vector2(glg.spacing.x * (float)change, glg.spacing.y);
    }
    #endregion

    #region Database

    /// <summary>
    /// Rows are read in groups: Original_K starts a level, then each Difference_Ka/Hint_Ka pair,
    /// with the letter stepping a, b, c, adds one difference. A difference only joins the level
    /// when its Hint row is seen. Any other title closes the level: it sets Number to ++key and
    /// re-reads the same row under the new key. For example, "Original_1" seen while key is 0 gives
    /// the open level Number 1, then starts level 1. So a level's Number is one more than the K in
    /// its row titles, and completion is looked up under that K.
    /// </summary>
    public void LoadDatabase()
    {
        try
        {
            var sm = new SpreadSheetManager();
            GS2U_SpreadSheet ss = sm.LoadSpreadSheet("Find The Difference");
            // Reset on every attempt so a retry after a failure does not keep partial levels.
            AllLevelData = new List<LevelData>();
            GS2U_Worksheet ws = ss.LoadWorkSheet("FTD");
            WorksheetData wsd = ws.LoadAllWorksheetInformation();
            var lct = ws.GetColumnTitles();
            int key = 0;
            LevelData ld = new LevelData();
            Ftd ftd = new Ftd();
            char diff = 'a';
            for(int i = 0; i < wsd.rows.Count; i++)
            {
                int id = 0;
                RowData rd = wsd.rows[i];

                //original
                if (rd.rowTitle == string.Format("Original_{0}", key))
                {
                    // The first Original row arrives while ld.Number is still 0, so no empty level
                    // is added before it.
                    if (ld.Number > 0)
                    {
                        AllLevelData.Add(ld);
                    }

                    diff = 'a';
                    ld = new LevelData();
                    ld.Differences = new List<Ftd>();
                    ld.Original = new Ftd();
                    ld.Completed = GetLocalLevel(key);
                    ld.Original.Url = rd.cells[lct.FindIndex(x => x == "Image")].value;
                    ld.Original.Hotspots = SetupHotspots(id, lct, rd);
                    continue;
                }

                //difference
                if (rd.rowTitle == string.Format("Difference_{0}{1}", key, diff))
                {
                    ftd = new Ftd();
                    ftd.Url = rd.cells[lct.FindIndex(x => x == "Image")].value;
                    ftd.Hotspots = SetupHotspots(id, lct, rd);
                    continue;
                }

                //hint
                if (rd.rowTitle == string.Format("Hint_{0}{1}", key, diff))
                {
                    ftd.Hints = SetupHotspots(id, lct, rd);
                    ld.Differences.Add(ftd);
                    diff++;
                    continue;
                }
                
                //anything else
                ld.Number = ++key;
                i--;
            }
            //add last level
            ld.Number = ++key;
            AllLevelData.Add(ld);
        }
        catch
        {
            //tried again a few times, then told as when there is no internet
            if (++_databaseTries < MaxDatabaseTries)
            {
                LoadDatabase();
            }
            else
            {
                GetComponent<AudioSource>().mute = true;
                NoInternetPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Scans column titles Hotspot_id, Hotspot_id+1 and so on until a title is missing. Empty cells
    /// are skipped, but the id still advances, so Ids keep their column numbers. Every caller
    /// passes 0.
    /// </summary>
    private List<Hotspot> SetupHotspots(int id, List<string> lct, RowData rd)
    {
        List<Hotspot> ret = new List<Hotspot>();
        while (true)    //gets out when no hotspot is found
        {
            int index = lct.FindIndex(x => x == string.Format("Hotspot_{0}", id));
            if (index < 0)
                break;
            string hs = rd.cells[index].value;
            if (!string.IsNullOrEmpty(hs))
            {
                ret.Add(GetHotspot(hs,id));
            }
            id++;
        }
        return ret;
    }
    #endregion

    #region Load Levels

    /// <summary>
    /// Hides every child of the container, then activates one pooled button for each level on the
    /// current page. For example, with 37 levels and PageIndex 2, levels 30 to 36 are shown and the
    /// text reads "3/3". The page colour, PageIndex modulo MaxPageColor, picks which Page_N sprite
    /// folder the icons and arrows come from.
    /// </summary>
    public void LoadLevels()
    {
        for(int i = 0; i < LevelsContainer.childCount; i++)
        {
            LevelsContainer.GetChild(i).gameObject.SetActive(false);
        }
        var minIndex = PageIndex * 15;
        var maxIndex = Math.Min(minIndex + 15, AllLevelData.Count);
        var pageColor = PageIndex % MaxPageColor;
        for (int i = minIndex; i < maxIndex; i++)          //gets the current 15 levels
        {
            GameObject nl = ObjectPooler.Current.GetPooledObject();
            nl.transform.SetParent(LevelsContainer, false);
            nl.GetComponent<RectTransform>().localScale = new Vector2(1,1);
            var ls = AllLevelData[i].Completed ? string.Format("Page_{0}/level_icon_completed_{0}",pageColor) : string.Format("Page_{0}/level_icon_{0}", pageColor);
            nl.GetComponent<Image>().sprite = Resources.Load<Sprite>(ls);
            nl.SetActive(true);
            SetLevelData(nl, AllLevelData[i]);
        }

        int pageCount = Mathf.CeilToInt(AllLevelData.Count / 15f);
        PageText.text = string.Format("{0}/{1}", PageIndex + 1, pageCount);
        PreviousButton.sprite = Resources.Load<Sprite>(string.Format("Page_{0}/previous_arrow_{0}",pageColor));
        NextButton.sprite = Resources.Load<Sprite>(string.Format("Page_{0}/next_arrow_{0}", pageColor));
        HomeButton.sprite = Resources.Load<Sprite>(string.Format("Page_{0}/home_icon_{0}", pageColor));
        SettingsButton.sprite = Resources.Load<Sprite>(string.Format("Page_{0}/settings_icon_{0}", pageColor));
    }

    /// <summary>
    /// Copies the level's number, original and differences into the button's LevelClick and gives
    /// it this manager.
    /// </summary>
    public void SetLevelData(GameObject go, LevelData ld)
    {
        var text = go.GetComponentInChildren<Text>();
        text.text = ld.Number.ToString();
        var lc = go.GetComponent<LevelClick>();
        lc.Ld.Number = ld.Number;
        lc.Ld.Original = ld.Original;
        lc.Ld.Differences = ld.Differences;
        lc.GetMainClass(this);
    }

    public void NextButtonClick()
    {
        int pageCount = Mathf.CeilToInt(AllLevelData.Count / 15f);
        // Wraps around: from the last page it goes back to page 0.
        PageIndex = PageIndex == pageCount - 1 ? 0 : PageIndex+1;
        LoadLevels();
    }

    public void PreviousButtonClick()
    {
        int pageCount = Mathf.CeilToInt(AllLevelData.Count / 15f);
        // Wraps around: from page 0 it goes to the last page.
        PageIndex = PageIndex == 0 ? pageCount - 1 : PageIndex - 1;
        LoadLevels();
    }
    #endregion

    /// <summary>
    /// Parses "x,y,width,height" with the invariant culture, so "0.25,0.4,0.1,0.1" gives X 0.25
    /// whatever the device locale. Any other number of parts returns an all-zero hotspot with Id 0.
    /// </summary>
    private Hotspot GetHotspot(string hs, int id)
    {
        var values = hs.Split(',');
        if (values.Length == 4)
        {
            return new Hotspot
            {
                Id = id,
                X = Convert.ToSingle(values[0], CultureInfo.InvariantCulture),
                Y = Convert.ToSingle(values[1], CultureInfo.InvariantCulture),
                Width = Convert.ToSingle(values[2], CultureInfo.InvariantCulture),
                Height = Convert.ToSingle(values[3], CultureInfo.InvariantCulture)
            };
        }
        return new Hotspot{};
    }

    #region Home Button

    public void HomeButtonClick()
    {
        HomeScreenPanel.SetActive(true);
    }
    #endregion

    #region Banner Controls
    
    public void HideBannerAd()
    {
        if (_bannerAdIsShowing)
        {
            UpdateBannerControls(false);
            _adScript.HideBannerAd();
        }
    }

    public void ShowBannerAd()
    {
        if (_bannerAdIsShowing)
        {
            UpdateBannerControls(true);
            _adScript.ShowBannerAd();
        }
    }

    /// <summary>
    /// Requests an interstitial on the 1st, 3rd, 5th call and so on; with no-ads bought it returns
    /// before touching the counter or the ad script.
    /// </summary>
    public void CheckForInterstitial()
    {
        if (Lf.NoAds)
            return;
        if (_showInterstitial % 2 == 0)
        {
            _adScript.RequestInterstitial();
        }
        _showInterstitial++;
    }

    public void UpdateBannerControls(bool visibility)
    {
        if (Lf.NoAds)
            return;
        HideBannerButton.SetActive(visibility);
        HideBannerPanel.SetActive(visibility);
    }

    public void DestroyBannerAdClick()
    {
        _bannerAdIsShowing = false;
        UpdateBannerControls(false);
        _adScript.DestroyBannerAd();
    }
    #endregion

    #region Setup scripts

    /// <summary>
    /// With no-ads already bought no AdScript is created; the banner flag stays false, so the
    /// banner methods never reach the null script.
    /// </summary>
    private void SetupAdScript()
    {
        if (Lf.NoAds)
            return;
        _showInterstitial = 0;
        _bannerAdIsShowing = true;
        _adScript = new AdScript();
        _adScript.GetMainClass(this);
        StartCoroutine(CheckIfLoaded());
    }

    private IEnumerator CheckIfLoaded()
    {
        while (!IsLoaded)
        {
            yield return null;
        }
        // NoAds is checked again because it may have been bought while waiting for loading to
        // finish.
        if (!Lf.NoAds)
        {
            _adScript.RequestBanner();
        }
    }

    private void SetupIapScript()
    {
        _iapManager = new IAPManager();
        _iapManager.SetMainClass(this);
    }
    #endregion

    #region Play Button
    public void PlayButtonClick()
    {
        HomeScreenPanel.SetActive(false);
    }
    #endregion

    #region Store Button
    public void StoreButtonClick()
    {
        StorePanel.SetActive(true);
    }
    #endregion

    #region Settings Panel

    public void SettingsButtonClick()
    {
        SettingsPanel.SetActive(true);
        SetMusicIcon();
        SetEffectsIcon();
    }

    public void MusicButtonClick()
    {
        Lf.MusicMuted = !Lf.MusicMuted;
        CheckForMusic();
        SetMusicIcon();
        SaveLocalFtd();
    }

    public void CheckForMusic()
    {
        AudioSource tune = GetComponent<AudioSource>();
        tune.mute = Lf.MusicMuted;
    }

    public void EffectsButtonClick()
    {
        Lf.EffectsMuted = !Lf.EffectsMuted;
        SetEffectsIcon();
        SaveLocalFtd();
    }

    public void CloseButtonClick()
    {
        if (StorePanel.activeSelf)
        {
            StorePanel.SetActive(false);
        }
        else if (HowToPlayPanel.activeSelf)
        {
            HowToPlayPanel.SetActive(false);
        }
        else if (SettingsPanel.activeSelf)
        {
            SettingsPanel.SetActive(false);
        }
    }

    public void HowToPlayButtonClick()
    {
        HowToPlayPanel.SetActive(true);
    }

    #endregion

    #region Roamers

    /// <summary>
    /// Each new roamer is moved to the front of the panel's children so it draws behind the
    /// buttons; the home image is then moved before them all so it draws behind the roamers.
    /// </summary>
    private void CreateRoamers()
    {
        for (int a = 0; a < MaxRoamers; a++)
        {
            var ro = Instantiate(Roamer);
            var script = ro.GetComponent<Roamer>();
            script.GetMainClass(this);
            ro.transform.SetParent(ButtonPanel.transform, false);
            ro.transform.SetAsFirstSibling();
        }
        HomescreenImage.transform.SetAsFirstSibling();
    }
    #endregion
    
    #region FTD Tune
    public void RaiseTuneVolume()
    {
        StartCoroutine(SlowlyRaiseTune());
    }

    /// <summary>
    /// Each step raises the volume by TuneVolChange and also waits TuneVolChange seconds; e.g. a
    /// step of 0.05 from 0.2 to a maximum of 1 takes 16 steps and 0.8 seconds. It stops early once
    /// LevelScreenShowing turns false.
    /// </summary>
    private IEnumerator SlowlyRaiseTune()
    {
        AudioSource audio = GetComponent<AudioSource>();
        while (audio.volume < TuneVolMax && LevelScreenShowing)
        {
            audio.volume += TuneVolChange;
            yield return new WaitForSeconds(TuneVolChange);
        }
    }

    private void SetTuneVolStart()
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.volume = TuneVolMax;
    }
    #endregion

    #region Effects
    /// <summary>
    /// The home and levels copies of the icon are kept in step with the saved effects flag.
    /// </summary>
    public void SetEffectsIcon()
    {
        var newSprite =  Lf.EffectsMuted
            ? Resources.Load<Sprite>("mute_on")
            : Resources.Load<Sprite>("mute_off");
        EffectsHomeImage.sprite = newSprite;
        EffectsLevelsImage.sprite = newSprite;
    }
    #endregion

    #region Music
    public void SetMusicIcon()
    {
        var newSprite =  Lf.MusicMuted
            ? Resources.Load<Sprite>("music_on")
            : Resources.Load<Sprite>("music_off");
        MusicHomeImage.sprite = newSprite;
        MusicLevelsImage.sprite = newSprite;
    }
    #endregion
}
