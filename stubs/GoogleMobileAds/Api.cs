// Stand-in for the Google Mobile Ads SDK: ads load at once and "show" as a line on standard output.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// appId is ignored and nothing is set up in this stub, unlike the real SDK, which starts
        /// its services here.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public abstract class FullScreenAd
    {
        protected string id;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;

        /// <summary>
        /// The ad counts as loaded at once, with no network request, and OnAdLoaded is raised
        /// inside the LoadAd call itself.
        /// </summary>
        protected void Load()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        protected bool Present(string kind)
        {
            if (!loaded) return false;
            loaded = false;
            Console.WriteLine("[ad] " + kind + " " + id);
            return true;
        }

        protected void Close() => OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) { id = adUnitId; }

        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            if (Present("interstitial")) Close();
        }

        public void Destroy() { }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            id = adUnitId;
            Load();
        }

        public void Show()
        {
            if (!Present("rewarded video")) return;
            // The reward is always 1 "coins" here, while the real SDK gives the type and amount
            // set for the ad unit.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            Close();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        readonly string id;
        readonly AdPosition position;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { id = adUnitId; this.position = position; }
        public void LoadAd(AdRequest request) { Console.WriteLine("[ad] banner at the " + position.ToString().ToLower() + " " + id); }
        public void Destroy() { }
    }
}
