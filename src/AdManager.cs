/*
 * Connects the scene's ad manager to the two network SDKs. InitAd picks the platform's id lists
 * and starts Google Mobile Ads. Each Load method then creates one SDK ad object, keeps it in a
 * field and turns the SDK's answer into a call on the matching fb or mob callback: code 0 with the
 * id on load, code 1 with the error text on failure. Banners show themselves once loaded, while
 * interstitials and videos wait in their fields until a show method asks for them.
 */
using System;
using System.Collections.Generic;
using AudienceNetwork;
using GoogleMobileAds.Api;
using UnityEngine;

namespace LorneLio
{
    /// <summary>
    /// The ad manager that the scene holds. It meets the two networks through their SDKs:
    /// type 1 is "fb" (Facebook Audience Network), type 2 is "mob" (Google Mobile Ads).
    /// </summary>
    public class AdManager : IAdManager
    {
        /// <summary>
        /// One ad object per network and kind: each Load call replaces it and the show methods read
        /// it, so it is null until the first load of its kind.
        /// </summary>
        private AdView fbBanner;
        private BannerView mobBanner;
        private AudienceNetwork.InterstitialAd fbInterstitial;
        private GoogleMobileAds.Api.InterstitialAd mobInterstitial;
        private RewardedVideoAd fbVideo;
        private RewardedAd mobVideo;

        /// <summary>
        /// Copies the platform's lists into the working lists that the waterfalls read, then
        /// starts Google Mobile Ads with the platform's app id.
        /// </summary>
        public override void InitAd()
        {
            // Any platform other than IPhonePlayer takes the Android lists and app id.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Each working list is a fresh copy, so changes to it leave the platform list from
                // the Inspector untouched, and running InitAd again starts over from those lists.
                fbInterstitials = new List<string>(fbInterstitials_iOS);
                mobInterstitials = new List<string>(mobInterstitials_iOS);
                fbVideos = new List<string>(fbVideos_iOS);
                mobVideos = new List<string>(mobVideos_iOS);
                fbBanners = new List<string>(fbBanner_iOS);
                mobBanners = new List<string>(mobBanner_iOS);
                MobileAds.Initialize(googleAppId_ios);
            }
            else
            {
                fbInterstitials = new List<string>(fbInterstitials_Android);
                mobInterstitials = new List<string>(mobInterstitials_Android);
                fbVideos = new List<string>(fbVideos_Android);
                mobVideos = new List<string>(mobVideos_Android);
                fbBanners = new List<string>(fbBanner_Android);
                mobBanners = new List<string>(mobBanner_Android);
                MobileAds.Initialize(googleAppId_Android);
            }
        }

        #region Banner

        /// <summary>
        /// A banner is shown as soon as it loads.
        /// </summary>
        public override void LoadFBBanner(string id)
        {
            fbBanner = new AdView(id, AudienceNetwork.AdSize.BANNER_HEIGHT_50);
            // The Audience Network objects are registered with this component's game object; the
            // Google ones are not.
            fbBanner.Register(gameObject);
            // The handlers are set before LoadAd so that no answer arrives without them.
            fbBanner.AdViewDidLoad = delegate ()
            {
                // The banner is on screen before the success is reported.
                fbBanner.Show(AudienceNetwork.AdPosition.BOTTOM);
                FBBannerCall(0, id);
            };
            fbBanner.AdViewDidFailWithError = delegate (string error)
            {
                FBBannerCall(1, error);
            };
            fbBanner.LoadAd();
        }

        public override void LoadMobBanner(string id)
        {
            // The Google banner gets its bottom position when it is created and appears only once
            // OnAdLoaded fires.
            mobBanner = new BannerView(id, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
            mobBanner.OnAdLoaded += delegate (object sender, EventArgs args)
            {
                mobBanner.Show();
                MobBannerCall(0, id);
            };
            mobBanner.OnAdFailedToLoad += delegate (object sender, AdFailedToLoadEventArgs args)
            {
                MobBannerCall(1, args.Message);
            };
            // Each load sends a new request with no settings.
            mobBanner.LoadAd(new AdRequest.Builder().Build());
        }

        public override void LoadBannerFailed(int code, string mgs)
        {
            // For example, code 1 with No ad for id worse prints as Banner failed to load: 1:No ad
            // for id worse.
            Debug.Log("Banner failed to load: " + code + ":" + mgs);
        }

        #endregion

        #region Interstitial

        public override void LoadFBInterstitia(string id)
        {
            fbInterstitial = new AudienceNetwork.InterstitialAd(id);
            fbInterstitial.Register(gameObject);
            fbInterstitial.InterstitialAdDidLoad = delegate ()
            {
                // A load only reports success; nothing is shown until IsShowInterstitial or
                // ShowInterstitial.
                FInterstitiaCall(0, id);
            };
            fbInterstitial.InterstitialAdDidFailWithError = delegate (string error)
            {
                FInterstitiaCall(1, error);
            };
            fbInterstitial.LoadAd();
        }

        public override void LoadMobInterstitia(string id)
        {
            mobInterstitial = new GoogleMobileAds.Api.InterstitialAd(id);
            mobInterstitial.OnAdLoaded += delegate (object sender, EventArgs args)
            {
                MobInterstitiaCall(0, id);
            };
            mobInterstitial.OnAdFailedToLoad += delegate (object sender, AdFailedToLoadEventArgs args)
            {
                MobInterstitiaCall(1, args.Message);
            };
            mobInterstitial.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// Shows a loaded interstitial, fb first, then mob.
        /// </summary>
        public override bool IsShowInterstitial()
        {
            // Audience Network wins when both are ready; showing uses the ad up, so a second call
            // without a new load returns false.
            if (fbInterstitial != null && fbInterstitial.IsValid())
            {
                fbInterstitial.Show();
                return true;
            }
            if (mobInterstitial != null && mobInterstitial.IsLoaded())
            {
                mobInterstitial.Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Type 1 shows the Audience Network ad and type 2 the Google one; any other type shows
        /// nothing.
        /// </summary>
        public override void ShowInterstitial(int type, string mgs)
        {
            if (type == 1)
                fbInterstitial.Show();
            else if (type == 2)
                mobInterstitial.Show();
        }

        public override void LoadInterstitialFailed(int code, string mgs)
        {
            Debug.Log("Interstitial failed to load: " + code + ":" + mgs);
        }

        #endregion

        #region Rewarded video

        public override void LoadFBVideo(string id)
        {
            fbVideo = new RewardedVideoAd(id);
            fbVideo.Register(gameObject);
            fbVideo.RewardedVideoAdDidLoad = delegate ()
            {
                // Like the interstitials, a loaded video is only reported, with code 0 and its id,
                // and waits to be shown.
                FVideoCall(0, id);
            };
            fbVideo.RewardedVideoAdDidFailWithError = delegate (string error)
            {
                FVideoCall(1, error);
            };
            fbVideo.LoadAd();
        }

        public override void LoadMobVideo(string id)
        {
            mobVideo = new RewardedAd(id);
            mobVideo.OnAdLoaded += delegate (object sender, EventArgs args)
            {
                MobVideoCall(0, id);
            };
            mobVideo.OnAdFailedToLoad += delegate (object sender, AdFailedToLoadEventArgs args)
            {
                MobVideoCall(1, args.Message);
            };
            mobVideo.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// Shows a loaded video, fb first, then mob.
        /// </summary>
        public override bool IsShowVideo()
        {
            // The same order as IsShowInterstitial: the Audience Network video first, then the
            // Google one, each used up by its show.
            if (fbVideo != null && fbVideo.IsValid())
            {
                fbVideo.Show();
                return true;
            }
            if (mobVideo != null && mobVideo.IsLoaded())
            {
                mobVideo.Show();
                return true;
            }
            return false;
        }

        public override void ShowVideo(int type, string mgs)
        {
            // Same type numbers as ShowInterstitial: 1 for Audience Network, 2 for Google.
            if (type == 1)
                fbVideo.Show();
            else if (type == 2)
                mobVideo.Show();
        }

        public override void LoadVideoFaied(int code, string mgs)
        {
            Debug.Log("Video failed to load: " + code + ":" + mgs);
        }

        #endregion
    }
}
