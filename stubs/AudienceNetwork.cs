// A plain stand-in for the Facebook Audience Network SDK for Unity, with only the members that the
// project calls; no ad server is reached. A placement id of the form <digits>_<digits> loads.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    public enum AdPosition
    {
        BOTTOM
    }

    /// <summary>
    /// What the stand-in's three kinds of ad share.
    /// </summary>
    public abstract class StandInAdBase
    {
        internal const string Placement = @"^\d+_\d+$";
        internal StandInAd ad;

        /// <summary>
        /// The real SDK answers through this object; the stand-in answers through the next frame.
        /// </summary>
        public void Register(GameObject gameObject)
        {
        }

        public bool IsValid()
        {
            return ad.IsLoaded;
        }
    }

    public class AdView : StandInAdBase
    {
        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;

        public AdView(string placementId, AdSize size)
        {
            ad = new StandInAd("Audience Network banner", placementId, Placement);
        }

        public void LoadAd()
        {
            ad.Load(() => AdViewDidLoad?.Invoke(), error => AdViewDidFailWithError?.Invoke(error));
        }

        public bool Show(AdPosition position)
        {
            return ad.Show();
        }
    }

    public class InterstitialAd : StandInAdBase
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId)
        {
            ad = new StandInAd("Audience Network interstitial", placementId, Placement);
        }

        public void LoadAd()
        {
            ad.Load(() => InterstitialAdDidLoad?.Invoke(), error => InterstitialAdDidFailWithError?.Invoke(error));
        }

        public bool Show()
        {
            return ad.Show();
        }
    }

    public class RewardedVideoAd : StandInAdBase
    {
        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;

        public RewardedVideoAd(string placementId)
        {
            ad = new StandInAd("Audience Network rewarded video", placementId, Placement);
        }

        public void LoadAd()
        {
            ad.Load(() => RewardedVideoAdDidLoad?.Invoke(), error => RewardedVideoAdDidFailWithError?.Invoke(error));
        }

        public bool Show()
        {
            return ad.Show();
        }
    }
}
