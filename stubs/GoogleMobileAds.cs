// A plain stand-in for the Google Mobile Ads SDK for Unity, with only the members that the project
// calls; no ad server is reached. An ad unit id of the form ca-app-pub-<digits>/<digits> loads.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdSize
    {
        Banner
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("Google Mobile Ads started with app id " + appId);
        }
    }

    /// <summary>
    /// What the stand-in's three kinds of ad share.
    /// </summary>
    public abstract class StandInAdBase
    {
        internal const string AdUnit = @"^ca-app-pub-\d+/\d+$";
        internal StandInAd ad;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            ad.Load(() => OnAdLoaded?.Invoke(this, EventArgs.Empty),
                message => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }));
        }

        public bool IsLoaded()
        {
            return ad.IsLoaded;
        }

        public void Show()
        {
            ad.Show();
        }
    }

    public class BannerView : StandInAdBase
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            ad = new StandInAd("Google Mobile Ads banner", adUnitId, AdUnit);
        }
    }

    public class InterstitialAd : StandInAdBase
    {
        public InterstitialAd(string adUnitId)
        {
            ad = new StandInAd("Google Mobile Ads interstitial", adUnitId, AdUnit);
        }
    }

    public class RewardedAd : StandInAdBase
    {
        public RewardedAd(string adUnitId)
        {
            ad = new StandInAd("Google Mobile Ads rewarded video", adUnitId, AdUnit);
        }
    }
}
