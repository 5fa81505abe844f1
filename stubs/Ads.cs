// Stand-in for the ad network's SDK: it fetches and draws no ad; it prints and keeps whether a banner
// shows and how many interstitials were shown.
using System;

namespace AdNetwork
{
    public static class Ads
    {
        public static bool BannerShowing { get; internal set; }
        public static int InterstitialsShown { get; internal set; }

        internal static void Banner(bool showing, string what)
        {
            BannerShowing = showing;
            Console.WriteLine($"ads: banner {what}");
        }
    }

    public class BannerView
    {
        public void Show() { Ads.Banner(true, "shown"); }
        public void Hide() { Ads.Banner(false, "hidden"); }
        public void Destroy() { Ads.Banner(false, "destroyed"); }
    }

    public class InterstitialAd
    {
        public void Show()
        {
            Ads.InterstitialsShown++;
            Console.WriteLine($"ads: interstitial shown ({Ads.InterstitialsShown} so far)");
        }
    }
}
