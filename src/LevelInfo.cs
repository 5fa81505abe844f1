/*
 * Runs the screen for one level of a spot-the-differences game, where the player finds matching
 * spots on two pictures. CreateHotspots gives both pictures a tappable object for each difference
 * and then appends the hint markers after them. Each item's state lives in its Image sprite:
 * "item_found" means found and "hint_found" means a hint is showing. Taps and the cheat button
 * mark an item found on both pictures, clear its hint marker and count it. UpdateItemsFound then
 * records the finished level through the manager reached as Lc.Lm and shows the complete panel
 * after a wait. SetClickClass must run before the other methods, since nearly all of them go
 * through Lc; SetMaxHiddenItems sets the count that pairs each item with its hint marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lives on the level screen object and is destroyed with it, both when leaving and when moving on
/// to the next level.
/// </summary>
public class LevelInfo : MonoBehaviour
{
    /// <summary>
    /// Selects which clip PlaySound loads: "ding" for a tap, "hint" for a hint and "cheat" for a
    /// cheat.
    /// </summary>
    enum Types
    {
        Normal,
        Hint,
        Cheat,
    }

    #region Public Variables
    public LevelClick Lc;
    public Button Hint1Button;
    public Button Hint2Button;
    public Button Hint3Button;
    public Button Cheat1Button;
    public Button Cheat2Button;
    public Button Cheat3Button;
    public GameObject NoAdsButton;
    public GameObject EverythingButton;
    public Image OriginalImage;
    public Image DifferenceImage;
    public Image LevelHomeImage;
    public Image SettingsImage;
    public Image LevelCompleteHomeImage;
    public Image LevelCompleteNextImage;
    public Image HintImage;
    public Image SkipImage;
    public Image CheatImage;
    public Text NumberOfHintsText;
    public Text NumberOfCheatsText;
    public Text FoundText;
    public GameObject HotSpotPref;
    public GameObject LevelCompletePanel;
    public GameObject ConfirmPanel;
    public GameObject SettingsPanel;
    public GameObject HowToPlayPanel;
    public Image EffectsImage;
    public Image MusicImage;
    #endregion

    #region Private Variables
    /// <summary>
    /// Counts the items found by taps or cheats; UpdateItemsFound compares it with _maxHiddenItems.
    /// </summary>
    private int _itemsFound;
    /// <summary>
    /// This is both the number of items to find and the offset from item child i to its hint marker
    /// child i + _maxHiddenItems. Until SetMaxHiddenItems runs it is 0, so the hint and cheat loops
    /// examine nothing.
    /// </summary>
    private int _maxHiddenItems;
    #endregion

    #region Unity
    /// <summary>
    /// Escape closes the top panel first, with How To Play before Settings. With neither panel open
    /// it leaves the level, even while the confirm panel is showing.
    /// </summary>
    void Update()
    {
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
            else
            {
                LevelHomeButtonClick();
            }
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Stores the click context first, because the checks below and every later method read the
    /// manager through Lc.Lm. It then dims the no-ads button and the unlimited-related buttons when
    /// those options are already set, and refreshes both counters.
    /// </summary>
    public void SetClickClass(LevelClick lc)
    {
        Lc = lc;

        if (Lc.Lm.Lf.NoAds)
        {
            DisableNoAdsButton();
        }

        if (Lc.Lm.Lf.Unlimited)
        {
            DisableUnlimitedButtons();
        }

        UpdateCheatCount();
        UpdateHintCount();
    }
    #endregion

    #region Button Clicks
    /// <summary>
    /// Leaving the level destroys this whole screen object, so any coroutine started on it, such as
    /// a pending level-complete wait, stops with it. The loading panel, lent to this screen while
    /// the pictures load, is handed back first so that it is not destroyed with it.
    /// </summary>
    public void LevelHomeButtonClick()
    {
        // The panel is reparented to the canvas with worldPositionStays false, so it keeps its
        // layout values and survives the Destroy below.
        Lc.Lm.LoadingPanel.SetActive(false);
        Lc.Lm.LoadingPanel.transform.SetParent(Lc.Lm.Canvas.transform, false);
        if (LevelCompletePanel.activeSelf)
        {
            LevelCompletePanel.SetActive(false);
        }

        Lc.Lm.ShowBannerAd();
        Lc.Lm.LevelScreenShowing = true;
        Lc.Lm.RaiseTuneVolume();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// While the complete panel is up, Skip moves on at once; otherwise it opens the confirm panel
    /// and waits for Yes or No.
    /// </summary>
    public void SkipButtonClick()
    {
        if (LevelCompletePanel.activeSelf)
        {
            LevelCompletePanel.SetActive(false);
            MoveToNextLevel();
        }
        else
        {
            ConfirmPanel.SetActive(true);
        }
    }

    /// <summary>
    /// The confirm panel is not hidden here because MoveToNextLevel destroys the whole screen.
    /// </summary>
    public void YesButtonClick()
    {
        MoveToNextLevel();
    }

    public void NoButtonClick()
    {
        ConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// Opens the next level by reusing the level list's own button path, so the new screen is built
    /// as if its entry had been clicked.
    /// </summary>
    public void MoveToNextLevel()
    {
        // Unity carries out Destroy at the end of the frame, so the rest of this method still runs
        // and can use Lc.
        Destroy(this.gameObject);

        // The current Number is used directly as the index of the next entry, and the choice wraps
        // to 0 past the last index. For example, with 30 entries, Number 30 gives 30 > 29, so
        // index 0; Number 16 gives index 16.
        int nextIndex = Lc.Ld.Number > Lc.Lm.AllLevelData.Count - 1 ? 0 : Lc.Ld.Number;
        // Pages hold 15 levels: index 16 gives page 1, so the list is reloaded for that page if it
        // differs from the one showing.
        int nextPage = nextIndex / 15;

        if (nextPage != Lc.Lm.PageIndex)
        {
            Lc.Lm.PageIndex = nextPage;
            Lc.Lm.LoadLevels();
        }

        // The pooled object is filled with the next level's data and its onClick listeners are run
        // to open that level.
        GameObject skippedEntry = ObjectPooler.Current.GetSkippedObj();

        Lc.Lm.SetLevelData(skippedEntry, Lc.Lm.AllLevelData[nextIndex]);
        skippedEntry.GetComponent<Button>().onClick.Invoke();
    }

    public void Hint1Click()
    {
        Lc.Lm.Hint1Click();
    }

    public void Hint2Click()
    {
        Lc.Lm.Hint2Click();
    }

    public void Hint3Click()
    {
        Lc.Lm.Hint3Click();
    }

    public void Cheat1Click()
    {
        Lc.Lm.Cheat1Click();
    }

    public void Cheat2Click()
    {
        Lc.Lm.Cheat2Click();
    }

    public void Cheat3Click()
    {
        Lc.Lm.Cheat3Click();
    }

    public void EverythingClick()
    {
        Lc.Lm.EverythingClick();
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Turns off the Everything button and the six Hint and Cheat buttons, and recolours the
    /// Everything button and its parent frame through DisableEnableColor.
    /// </summary>
    public void DisableUnlimitedButtons()
    {
        EverythingButton.GetComponent<Button>().interactable = false;

        Image buttonImg = EverythingButton.GetComponent<Image>();
        buttonImg.color = Lc.Lm.DisableEnableColor(buttonImg.color, 0.5f, 0f, 0f, 1f);
        Image frameImg = buttonImg.transform.parent.GetComponent<Image>();
        frameImg.color = Lc.Lm.DisableEnableColor(frameImg.color, 0.5f, 0.5f, 0f, 1f);

        Cheat1Button.interactable = false;
        Cheat2Button.interactable = false;
        Cheat3Button.interactable = false;
        Hint1Button.interactable = false;
        Hint2Button.interactable = false;
        Hint3Button.interactable = false;
    }

    public void DisableNoAdsButton()
    {
        NoAdsButton.GetComponent<Button>().interactable = false;

        Image buttonImg = NoAdsButton.GetComponent<Image>();
        buttonImg.color = Lc.Lm.DisableEnableColor(buttonImg.color, 0.5f, 0f, 0f, 1f);
        Image frameImg = buttonImg.transform.parent.GetComponent<Image>();
        frameImg.color = Lc.Lm.DisableEnableColor(frameImg.color, 0.5f, 0.5f, 0f, 1f);
    }

    /// <summary>
    /// Passing true makes the hint button non-interactable and passes 0.5 into its frame and count
    /// colours; false passes 1. The same rule applies to the cheat version below.
    /// </summary>
    private void DisableEnableHintButton(bool isDisabled)
    {
        float colorVal = isDisabled ? 0.5f : 1;

        HintImage.GetComponent<Button>().interactable = !isDisabled;
        Image hintsFrame = NumberOfHintsText.transform.parent.GetComponent<Image>();
        hintsFrame.color = Lc.Lm.DisableEnableColor(hintsFrame.color, colorVal, 0f, 0f, colorVal);
        NumberOfHintsText.color = Lc.Lm.DisableEnableColor(NumberOfHintsText.color, 1f, 1f, 1f, colorVal);
    }

    private void DisableEnableCheatButton(bool isDisabled)
    {
        float colorVal = isDisabled ? 0.5f : 1;

        CheatImage.GetComponent<Button>().interactable = !isDisabled;
        Image cheatsFrame = NumberOfCheatsText.transform.parent.GetComponent<Image>();
        cheatsFrame.color = Lc.Lm.DisableEnableColor(cheatsFrame.color, colorVal, 0f, 0f, colorVal);
        NumberOfCheatsText.color = Lc.Lm.DisableEnableColor(NumberOfCheatsText.color, 1f, 1f, 1f, colorVal);
    }

    /// <summary>
    /// With no hints left and unlimited off, the tap opens the settings panel instead and nothing
    /// is used up.
    /// </summary>
    public void HintButtonClick()
    {
        if (Lc.Lm.Lf.NumberOfHints <= 0 && !Lc.Lm.Lf.Unlimited)
        {
            SettingsButtonClick();
            return;
        }

        // The hint button stays disabled while a hint is showing. It is enabled again when the
        // hinted difference is found, by a tap or by a cheat, or at once if none can be hinted.
        DisableEnableHintButton(true);

        // Both pictures share one child layout: items 0 to _maxHiddenItems - 1, then hint markers,
        // so either picture's count serves for index checks.
        int total = OriginalImage.transform.childCount;

        List<Transform> candidates = new List<Transform>();

        // The sprite comparisons below rely on Resources.Load handing back the same loaded asset
        // on each call.
        Sprite itemFound = Resources.Load<Sprite>("item_found");
        Sprite hintFound = Resources.Load<Sprite>("hint_found");

        // A candidate is the hint marker of any item not yet found. Items whose marker index i +
        // _maxHiddenItems falls past the last child are skipped.
        for (int i = 0; i < _maxHiddenItems; i++)
        {
            Transform t = OriginalImage.transform.GetChild(i);
            Image tImg = t.GetComponent<Image>();

            if (tImg.sprite == itemFound)
            {
                continue;
            }

            int check = i + _maxHiddenItems;

            if (total - 1 < check)
            {
                continue;
            }

            Transform t2 = OriginalImage.transform.GetChild(check);
            candidates.Add(t2);
        }

        // Nothing can be hinted, so the button is enabled again and no hint is spent.
        if (candidates.Count <= 0)
        {
            DisableEnableHintButton(false);
            return;
        }

        // Random.Range with int arguments excludes its upper bound, so every candidate index 0 to
        // Count - 1 can be picked.
        Transform chosen = candidates[Random.Range(0, candidates.Count)];
        Image chosenImg = chosen.GetComponent<Image>();

        chosenImg.sprite = hintFound;
        chosenImg.color = Color.white;

        chosenImg.gameObject.AddComponent<HintAnimation>();

        // The matching marker on the other picture sits at the same sibling index. The candidates
        // come from OriginalImage, so the first branch runs and marks DifferenceImage.
        int trueIndex = chosen.GetSiblingIndex();

        if (chosen.parent.name.Equals(OriginalImage.name))
        {
            Transform dif = DifferenceImage.transform.GetChild(trueIndex);
            Image difImg = dif.GetComponent<Image>();
            difImg.sprite = hintFound;
            difImg.color = Color.white;

            difImg.gameObject.AddComponent<HintAnimation>();
        }
        else
        {
            Transform dif = OriginalImage.transform.GetChild(trueIndex);
            Image difImg = dif.GetComponent<Image>();
            difImg.sprite = hintFound;
            difImg.color = Color.white;

            difImg.gameObject.AddComponent<HintAnimation>();
        }

        if (!Lc.Lm.Lf.EffectsMuted)
        {
            PlaySound(chosen.gameObject, Types.Hint);
        }

        // In unlimited mode the counter still goes down, but UpdateHintCount shows ∞ instead of
        // the number.
        Lc.Lm.Lf.NumberOfHints--;
        Lc.Lm.SaveLocalFtd();
        UpdateHintCount();
    }

    /// <summary>
    /// With no cheats left and unlimited off, it opens settings instead. Otherwise it reveals one
    /// unfound item, preferring the one whose hint is showing.
    /// </summary>
    public void CheatButtonClick()
    {
        if (Lc.Lm.Lf.NumberOfCheats <= 0 && !Lc.Lm.Lf.Unlimited)
        {
            SettingsButtonClick();
            return;
        }

        int total = OriginalImage.transform.childCount;

        List<Transform> candidates = new List<Transform>();

        Sprite itemFound = Resources.Load<Sprite>("item_found");
        Sprite hintFound = Resources.Load<Sprite>("hint_found");

        // Candidates are the unfound items themselves, not their hint markers. An item with no
        // marker slot is still a candidate.
        for (int i = 0; i < _maxHiddenItems; i++)
        {
            Transform t = OriginalImage.transform.GetChild(i);
            Image tImg = t.GetComponent<Image>();

            if (tImg.sprite == itemFound)
            {
                continue;
            }

            int check = i + _maxHiddenItems;
            
            if(total - 1 < check)
            {
                candidates.Add(t);
                continue;
            }

            Transform t2 = OriginalImage.transform.GetChild(check);
            Image tImg2 = t2.GetComponent<Image>();

            // When an item's hint is showing, the list is cut down to that item alone and the loop
            // stops, so a cheat always resolves the active hint.
            if(tImg2.sprite == hintFound)
            {
                candidates.Clear();
                candidates.Add(t);
                break;
            }

            candidates.Add(t);
        }

        // If every item is already found, the method returns before anything is spent.
        if (candidates.Count <= 0)
        {
            return;
        }

        Transform chosen = candidates[Random.Range(0, candidates.Count)];
        Image chosenImg = chosen.GetComponent<Image>();

        chosenImg.sprite = itemFound;
        chosenImg.color = Color.white;

        chosenImg.gameObject.AddComponent<CheatAnimation>();

        int trueIndex = chosen.GetSiblingIndex();

        // The revealed item's marker is cleared on both pictures and its sound silenced. The hint
        // button is then re-enabled so a new hint can be asked for.
        int getHintCheck = trueIndex + _maxHiddenItems;
        if (total - 1 >= getHintCheck)
        {
            Transform getHint = OriginalImage.transform.GetChild(getHintCheck);
            Image getHintImg = getHint.GetComponent<Image>();

            if (getHintImg.sprite == hintFound)
            {
                getHintImg.sprite = null;
                getHintImg.color = Color.clear;

                MuteAudio(getHint.gameObject);

                DisableEnableHintButton(false);
            }
        }

        if (total - 1 >= getHintCheck)
        {
            Transform dHint = DifferenceImage.transform.GetChild(getHintCheck);
            Image hintImg = dHint.GetComponent<Image>();

            if (hintImg.sprite == hintFound)
            {
                hintImg.sprite = null;
                hintImg.color = Color.clear;

                MuteAudio(hintImg.gameObject);

                DisableEnableHintButton(false);
            }
        }

        if (chosen.parent.name.Equals(OriginalImage.name))
        {
            Transform dif = DifferenceImage.transform.GetChild(trueIndex);
            Image difImg = dif.GetComponent<Image>();
            difImg.sprite = itemFound;
            difImg.color = Color.white;

            difImg.gameObject.AddComponent<CheatAnimation>();
        }
        else
        {
            Transform dif = OriginalImage.transform.GetChild(trueIndex);
            Image difImg = dif.GetComponent<Image>();
            difImg.sprite = itemFound;
            difImg.color = Color.white;

            difImg.gameObject.AddComponent<CheatAnimation>();
        }

        if (!Lc.Lm.Lf.EffectsMuted)
        {
            PlaySound(chosen.gameObject, Types.Cheat);
        }

        // A cheat counts toward completion like a tap, so the last item found this way also
        // finishes the level.
        _itemsFound += 1;
        Lc.Lm.Lf.NumberOfCheats--;
        Lc.Lm.SaveLocalFtd();
        UpdateCheatCount();

        StartCoroutine(UpdateItemsFound());
    }

    public void SettingsButtonClick()
    {
        SettingsPanel.SetActive(true);
        SetEffectsIcon();
        SetMusicIcon();
    }

    /// <summary>
    /// Toggles the saved flag and refreshes the icon both on the manager and on this screen before
    /// saving.
    /// </summary>
    public void EffectsButtonClick()
    {
        Lc.Lm.Lf.EffectsMuted = !Lc.Lm.Lf.EffectsMuted;
        Lc.Lm.SetEffectsIcon();
        SetEffectsIcon();
        Lc.Lm.SaveLocalFtd();
    }

    /// <summary>
    /// Music also goes through CheckForMusic, so the tune reacts to the new flag at once.
    /// </summary>
    public void MusicButtonClick()
    {
        Lc.Lm.Lf.MusicMuted = !Lc.Lm.Lf.MusicMuted;
        Lc.Lm.CheckForMusic();
        Lc.Lm.SetMusicIcon();
        SetMusicIcon();
        Lc.Lm.SaveLocalFtd();
    }

    /// <summary>
    /// Closes only the topmost panel, with How To Play before Settings, matching the Escape order
    /// in Update.
    /// </summary>
    public void CloseButtonClick()
    {
        if (HowToPlayPanel.activeSelf)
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

    public void NoAdsButtonClick()
    {
        Lc.Lm.NoAdClick();
    }
    #endregion

    #region Icons
    /// <summary>
    /// The "mute_on" icon shows while effects are muted; the music icon below uses the same rule.
    /// </summary>
    private void SetEffectsIcon()
    {
        EffectsImage.sprite = Lc.Lm.Lf.EffectsMuted ? Resources.Load<Sprite>("mute_on") : Resources.Load<Sprite>("mute_off");
    }

    private void SetMusicIcon()
    {
        MusicImage.sprite = Lc.Lm.Lf.MusicMuted ? Resources.Load<Sprite>("music_on") : Resources.Load<Sprite>("music_off");
    }
    #endregion

    #region Hotspots
    /// <summary>
    /// Each hotspot makes two objects, one under each picture, added in the same order so that item
    /// i has the same sibling index in both. Each listener captures its own object, so a tap
    /// reports exactly which copy was hit.
    /// </summary>
    public void CreateHotspots(LevelManager.Ftd ftd)
    {
        foreach(var hotspot in ftd.Hotspots)
        {
            GameObject originalHotspot = Instantiate(HotSpotPref);
            originalHotspot.name = $"original_hs_{hotspot.Id}";
            originalHotspot.GetComponent<Button>().onClick.AddListener(() => { HotspotClick(originalHotspot); });
            originalHotspot.transform.SetParent(OriginalImage.transform, false);
            SetHotspotLocation(originalHotspot, hotspot);

            GameObject diffHotspot = Instantiate(HotSpotPref);
            diffHotspot.name = $"difference_hs_{hotspot.Id}";
            diffHotspot.GetComponent<Button>().onClick.AddListener(() => { HotspotClick(diffHotspot); });
            diffHotspot.transform.SetParent(DifferenceImage.transform, false);
            SetHotspotLocation(diffHotspot, hotspot);
        }

        // Hint markers come after all items, giving the item-to-marker offset the hint and cheat
        // code expects.
        foreach(var hint in ftd.Hints)
        {
            GameObject hintHotspot = Instantiate(HotSpotPref);
            Image hintImg = hintHotspot.GetComponent<Image>();
            // Markers take no raycasts, so they neither block taps on items nor respond to taps
            // themselves.
            hintImg.raycastTarget = false;
            hintHotspot.name = $"hint_original_hs_{hint.Id}";
            hintHotspot.transform.SetParent(OriginalImage.transform, false);
            SetHotspotLocation(hintHotspot, hint);

            GameObject diffHintHotspot = Instantiate(HotSpotPref);
            Image diffHintImg = diffHintHotspot.GetComponent<Image>();
            diffHintImg.raycastTarget = false;
            diffHintHotspot.name = $"hint_difference_hs_{hint.Id}";
            diffHintHotspot.transform.SetParent(DifferenceImage.transform, false);
            SetHotspotLocation(diffHintHotspot, hint);
        }
    }

    /// <summary>
    /// Marks the tapped item found on both pictures, clears any hint showing for it, plays the tap
    /// sound and updates the count. Tapping an item that is already found does nothing, so it is
    /// never counted twice.
    /// </summary>
    public void HotspotClick(GameObject go)
    {
        Image goImage = go.GetComponent<Image>();
        Sprite itemFoundSpr = Resources.Load<Sprite>("item_found");

        if (goImage.sprite == itemFoundSpr)
        {
            return;
        }

        int total = OriginalImage.transform.childCount;
        int trueIndex = go.transform.GetSiblingIndex();

        goImage.sprite = itemFoundSpr;
        goImage.color = Color.white;

        Sprite hintFoundSpr = Resources.Load<Sprite>("hint_found");

        // The marker is looked up on both pictures, and the hint button is re-enabled if this item
        // was the hinted one.
        int getHintCheck = trueIndex + _maxHiddenItems;
        if(total - 1 >= getHintCheck)
        {
            Transform getHint = OriginalImage.transform.GetChild(getHintCheck);
            Image getHintImg = getHint.GetComponent<Image>();

            if(getHintImg.sprite == hintFoundSpr)
            {
                getHintImg.sprite = null;
                getHintImg.color = Color.clear;

                MuteAudio(getHint.gameObject);

                DisableEnableHintButton(false);
            }
        }

        if (total - 1 >= getHintCheck)
        {
            Transform dHint = DifferenceImage.transform.GetChild(getHintCheck);
            Image hintImg = dHint.GetComponent<Image>();

            if (hintImg.sprite == hintFoundSpr)
            {
                hintImg.sprite = null;
                hintImg.color = Color.clear;

                MuteAudio(hintImg.gameObject);

                DisableEnableHintButton(false);
            }
        }

        // A tap on either picture mirrors its found state to the same sibling index on the other
        // picture.
        if (go.transform.parent.name.Equals(OriginalImage.name))
        {
            Transform dif = DifferenceImage.transform.GetChild(trueIndex);
            Image difImg = dif.GetComponent<Image>();
            difImg.sprite = itemFoundSpr;
            difImg.color = Color.white;
        }
        else
        {
            Transform dif = OriginalImage.transform.GetChild(go.transform.GetSiblingIndex());
            Image difImg = dif.GetComponent<Image>();
            difImg.sprite = itemFoundSpr;
            difImg.color = Color.white;
        }

        if (!Lc.Lm.Lf.EffectsMuted)
        {
            PlaySound(go, Types.Normal);
        }

        _itemsFound += 1;

        StartCoroutine(UpdateItemsFound());
    }

    /// <summary>
    /// Silences the marker's AudioSource, so a hint sound still playing stops when its item is
    /// found.
    /// </summary>
    private void MuteAudio(GameObject go)
    {
        AudioSource audio = go.GetComponent<AudioSource>();
        audio.volume = 0;
        audio.mute = true;
    }

    /// <summary>
    /// Loads the clip for the given type into the object's own AudioSource at full volume and plays
    /// it.
    /// </summary>
    private void PlaySound(GameObject go, Types type)
    {
        AudioSource audio = go.GetComponent<AudioSource>();

        switch (type)
        {
            case Types.Normal:
                {
                    audio.clip = Resources.Load<AudioClip>("ding");
                    break;
                }
            case Types.Hint:
                {
                    audio.clip = Resources.Load<AudioClip>("hint");
                    break;
                }
            case Types.Cheat:
                {
                    audio.clip = Resources.Load<AudioClip>("cheat");
                    break;
                }
        }

        audio.volume = 1;
        audio.Play();
    }

    /// <summary>
    /// Scales X, Width and Height by the screen aspect ratio divided by the reference aspect ratio;
    /// Y is left as given. For example, reference 1080x1920 gives 0.5625 and screen 1080x2340 gives
    /// 0.4615, so cf is about 0.82, and X 200 with width 100 become about 164 and 82.
    /// </summary>
    private void SetHotspotLocation(GameObject hotspot, LevelManager.Hotspot hs)
    {
        CanvasScaler scaler = Lc.Lm.Canvas.GetComponentInParent<CanvasScaler>();
        double referenceRatio = scaler.referenceResolution.x / scaler.referenceResolution.y;
        double screenRatio = (double)Screen.width / (double)Screen.height;
        double cf = screenRatio / referenceRatio;

        RectTransform hsRes = hotspot.GetComponent<RectTransform>();

        hsRes.anchoredPosition = new Vector2(hs.X * (float)cf, hs.Y);
        hsRes.sizeDelta = new Vector2(hs.Width * (float)cf, hs.Height * (float)cf);
    }
    #endregion

    #region Required Hidden Items
    /// <summary>
    /// Sets the target and at once refreshes the counter text, for example "0/7". A total of 0
    /// never completes the level.
    /// </summary>
    public void SetMaxHiddenItems(int total)
    {
        _maxHiddenItems = total;
        StartCoroutine(UpdateItemsFound());
    }

    /// <summary>
    /// Refreshes the found counter. When the last item is found, it records the level as completed,
    /// reloads the list, locks the controls and shows the complete panel after the manager's wait.
    /// </summary>
    private IEnumerator UpdateItemsFound()
    {
        FoundText.text = $"{_itemsFound}/{_maxHiddenItems}";

        if(_itemsFound == _maxHiddenItems && _maxHiddenItems != 0)
        {
            Lc.Ld.Completed = true;

            // The updated entry is put back at the position of the entry with the same Number. If
            // no entry matches, FindIndex gives -1 and RemoveAt throws.
            int allIndex = Lc.Lm.AllLevelData.FindIndex(x => x.Number == Lc.Ld.Number);
            Lc.Lm.AllLevelData.RemoveAt(allIndex);
            Lc.Lm.AllLevelData.Insert(allIndex, Lc.Ld);

            // Levels is indexed from Number - 1, so level 1 sets Levels[0].
            Lc.Lm.Lf.Levels[Lc.Ld.Number - 1] = true;
            Lc.Lm.SaveLocalFtd();

            Lc.Lm.LoadLevels();

            DisableControls();

            Lc.Lm.CheckForInterstitial();

            // Leaving the level during this wait destroys the screen and stops the coroutine, so
            // the panel never appears.
            yield return new WaitForSeconds(Lc.Lm.LevelCompleteWait);

            LevelCompletePanel.SetActive(true);
        }
    }

    /// <summary>
    /// Locks Settings, Home, Skip, hint and cheat once the level is complete, leaving only the
    /// complete panel's buttons in use.
    /// </summary>
    private void DisableControls()
    {
        FoundText.color = Lc.Lm.DisableEnableColor(FoundText.color, 1f, 1f, 1f, 0.5f);
        SettingsImage.GetComponent<Button>().interactable = false;
        LevelHomeImage.GetComponent<Button>().interactable = false;
        SkipImage.GetComponent<Button>().interactable = false;
        DisableEnableCheatButton(true);
        DisableEnableHintButton(true);
    }
    #endregion

    #region Theme Stuff
    /// <summary>
    /// Loads each icon from the folder for the colour index. For example, 2 gives
    /// "Page_2/hint_icon_2", and Resources.Load returns null if no such sprite exists.
    /// </summary>
    public void SetUpImages(int colorIndex)
    {
        Sprite sprite = Resources.Load<Sprite>($"Page_{colorIndex}/level_return_icon_{colorIndex}");
        LevelHomeImage.sprite = sprite;
        LevelCompleteHomeImage.sprite = sprite;
        SettingsImage.sprite = Resources.Load<Sprite>($"Page_{colorIndex}/settings_icon_{colorIndex}");
        HintImage.sprite = Resources.Load<Sprite>($"Page_{colorIndex}/hint_icon_{colorIndex}");
        SkipImage.sprite = Resources.Load<Sprite>($"Page_{colorIndex}/skip_icon_{colorIndex}");
        CheatImage.sprite = Resources.Load<Sprite>($"Page_{colorIndex}/cheat_icon_{colorIndex}");
        LevelCompleteNextImage.sprite = Resources.Load<Sprite>($"Page_{colorIndex}/next_icon_{colorIndex}");
    }
    #endregion

    #region Update Hint and Cheat Count
    /// <summary>
    /// Unlimited mode shows a bold "∞" in place of the stored count; the hint count below does the
    /// same.
    /// </summary>
    public void UpdateCheatCount()
    {
        if(Lc.Lm.Lf.Unlimited)
        {
            NumberOfCheatsText.text = "∞";
            NumberOfCheatsText.fontStyle = FontStyle.Bold;
        }
        else
        {
            NumberOfCheatsText.text = Lc.Lm.Lf.NumberOfCheats.ToString();
            NumberOfCheatsText.fontStyle = FontStyle.Normal;
        }
    }

    public void UpdateHintCount()
    {
        if (Lc.Lm.Lf.Unlimited)
        {
            NumberOfHintsText.text = "∞";
            NumberOfHintsText.fontStyle = FontStyle.Bold;
        }
        else
        {
            NumberOfHintsText.text = Lc.Lm.Lf.NumberOfHints.ToString();
            NumberOfHintsText.fontStyle = FontStyle.Normal;
        }
    }
    #endregion
}
