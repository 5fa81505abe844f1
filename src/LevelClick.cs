/*
 * Opens a level when its button is clicked. It builds the level panel, moves the shared loading
 * panel into it, picks one difference set at random and downloads the original and difference
 * pictures in two coroutines. Each finished picture advances the loading slider by half, and the
 * second one hides the loading panel and hands it back to the canvas. A third coroutine lowers the
 * tune while the level screen is not showing.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI; 

public class LevelClick : MonoBehaviour
{
    public LevelManager.LevelData Ld;
    public LevelManager Lm;
    public GameObject LevelPanelPrefab;
    public bool Destroyed = false;

    /// <summary>
    /// Counts pictures finished for the current level. LoadLoadingScreen resets it, so a count of
    /// two means both pictures are done.
    /// </summary>
    private int _loadedCount = 0;

    public void GetMainClass(LevelManager lm)
    {
        Lm = lm;
    }

    IEnumerator GetImagesFromUrl(Action<Sprite> image, string url)
    {
            if (!string.IsNullOrEmpty(url))
            {
                var www = new WWW(url);
                www.threadPriority = ThreadPriority.Low;
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    // A picture that did not come leaves the level, once, rather than play it blank.
                    if (Lm.LoadingPanel.activeSelf)
                        Lm.Li.LevelHomeButtonClick();
                    yield break;
                }
                var texture = new Texture2D(1, 1, TextureFormat.DXT1, false);
                www.LoadImageIntoTexture(texture);
                www.Dispose();
                www = null;
                image(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f)));
            }
            // An empty url skips the download but still counts toward the two.
            if (Lm.LoadingPanel.activeSelf)
            {
                // The first finished picture sets 1/2f = 0.5 and the second sets 1.0.
                Lm.LoadingSlider.value = (++_loadedCount)/2f;
            if (_loadedCount == 2)
            {
                Lm.LoadingPanel.SetActive(false);
                // Moves it back under the canvas, out of the level panel it was put into in
                // LevelButtonClick.
                Lm.LoadingPanel.transform.SetParent(Lm.Canvas.transform, false);
            }
        }
    }


    public void LevelButtonClick()
    {
        Lm.LevelScreenShowing = false;
        Lm.HideBannerAd();
        // This runs before the coroutines start, so their count begins at zero.
        LoadLoadingScreen();

        GameObject go = Instantiate(LevelPanelPrefab);

        Lm.LoadingPanel.transform.SetParent(go.transform, false);

        Lm.Li = go.GetComponent<LevelInfo>();

        // Integer division: levels 1 to 15 give 0, and 16 to 30 give 1.
        Lm.Li.SetUpImages((Ld.Number - 1) / 15);


        StartCoroutine(GetImagesFromUrl((image) =>
        {
            Lm.Li.OriginalImage.sprite = image;
            Lm.Li.OriginalImage.color = Color.white;
        }, Ld.Original.Url));
        
        System.Random random = new System.Random();
        int differenceIndex = random.Next(Ld.Differences.Count);


        Lm.Li.SetClickClass(this);

        Lm.Li.CreateHotspots(Ld.Differences[differenceIndex]);
        Lm.Li.SetMaxHiddenItems(Ld.Differences[differenceIndex].Hotspots.Count);
        StartCoroutine(GetImagesFromUrl((image) =>
        {
            Lm.Li.DifferenceImage.sprite = image;
            Lm.Li.DifferenceImage.color = Color.white;
        }, Ld.Differences[differenceIndex].Url));

        go.transform.SetParent(Lm.Canvas.transform, false);
        var panelTransform = go.GetComponent<RectTransform>();
        panelTransform.anchoredPosition = new Vector2(panelTransform.anchoredPosition.x, 0);

        StartCoroutine(SlowlyLowerTune());
    }

    IEnumerator SlowlyLowerTune()
    {
        var audio = Lm.GetComponent<AudioSource>();
        // Stops at TuneVolMin or once the level screen shows again. The volume step is also the
        // wait in seconds between steps.
        while (audio.volume > Lm.TuneVolMin && !Lm.LevelScreenShowing)
        {
            audio.volume -= Lm.TuneVolChange;
            yield return new WaitForSeconds(Lm.TuneVolChange);
        }
    }

    private void LoadLoadingScreen()
    {
        _loadedCount = 0;
        Lm.LoadingSlider.value = 0;
        Lm.LoadingPanel.SetActive(true);
        Resources.UnloadUnusedAssets();
    }
}
