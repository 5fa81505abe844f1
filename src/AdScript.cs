using AdNetwork;

public class AdScript
{
    private LevelManager _lm;
    private BannerView _bannerView;

    public void GetMainClass(LevelManager lm)
    {
        _lm = lm;
    }

    public void RequestBanner()
    {
        _bannerView = new BannerView();
        _bannerView.Show();
    }

    /// <summary>
    /// A level can be opened before the banner has been requested, so there may be no banner yet.
    /// </summary>
    public void HideBannerAd()
    {
        _bannerView?.Hide();
    }

    public void ShowBannerAd()
    {
        _bannerView?.Show();
    }

    public void DestroyBannerAd()
    {
        _bannerView?.Destroy();
        _bannerView = null;
    }

    public void RequestInterstitial()
    {
        new InterstitialAd().Show();
    }
}
