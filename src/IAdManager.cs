/*
 * Loads banner, interstitial and rewarded-video ads from two sources by walking ordered lists of
 * ad unit ids. A subclass makes the real calls through the abstract Load methods and reports each
 * result to the protected Call methods: code 0 goes on to showing, and code 1 moves to the next
 * untried id. Only when both lists are spent is the matching failed method called. Interstitials
 * and videos can also be loaded ahead into a cache flag and used later, and a video shown right
 * away is guarded by a countdown coroutine that abandons the load on timeout. Start calls InitAd,
 * and until it fills the working lists every request finds them empty and loads nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorneLio
{
    public abstract class IAdManager : MonoBehaviour
    {
        #region 子类引用

        protected bool isDebug = false;

        /// <summary>
        /// 自动加载超时时间
        /// TimeOut is the value each countdown starts from and TotalTime returns to after it runs
        /// out. TotalTime is the live counter that CountDown decrements.
        /// </summary>
        protected int TimeOut = 60;
        public int TotalTime = 60;

        #endregion

        #region 全局参数配置

        /// <summary>
        /// The per-platform lists below are configuration. The working lists fbInterstitials,
        /// mobVideos and so on are separate fields, into which the subclass's InitAd copies the
        /// platform's lists.
        /// </summary>
        public string googleAppId_ios;

        public string googleAppId_Android;

        public List<string> fbInterstitials_Android = new List<string>();

        public List<string> mobInterstitials_Android = new List<string>();

        public List<string> fbInterstitials_iOS = new List<string>();

        public List<string> mobInterstitials_iOS = new List<string>();

        public List<string> fbVideos_Android = new List<string>();

        public List<string> mobVideos_Android = new List<string>();

        public List<string> fbVideos_iOS = new List<string>();

        public List<string> mobVideos_iOS = new List<string>();

        public List<string> fbBanner_Android = new List<string>();

        public List<string> mobBanner_Android = new List<string>();

        public List<string> fbBanner_iOS = new List<string>();

        public List<string> mobBanner_iOS = new List<string>();

        #endregion

        #region IAD管理

        //插页广告加载方式
        protected List<string> fbInterstitials = new List<string>();
        protected List<string> mobInterstitials = new List<string>();
        //激励视频加载方式
        protected List<string> fbVideos = new List<string>();
        protected List<string> mobVideos = new List<string>();
        //FB Banner
        protected List<string> fbBanners = new List<string>();
        protected List<string> mobBanners = new List<string>();

        /// <summary>
        /// Each count is how many ids of its list the current request has tried. The Show helpers
        /// increment first and then read index count - 1, so the next id loaded is at index count.
        /// Resetting a count to zero starts its list over from the first id.
        /// </summary>
        protected int fbIntersCount = 0;
        protected int mobIntersCount = 0;

        protected int fbVideoCount = 0;
        protected int mobVideoCount = 0;

        protected int fbBannerCount = 0;
        protected int mobBannerCount = 0;

        /// <summary>
        /// Set when a load made with isShow false succeeds, and cleared once the cache is used by
        /// ShowInterstitial; videoLoad below works the same way for videos.
        /// </summary>
        protected bool interstitialsLoad = false;

        protected bool videoLoad = false;

        #endregion

        /// <summary>
        /// Unity calls this once before the object's first frame update.
        /// </summary>
        public void Start()
        {
            InitAd();
        }

        #region FB Banner
        /// <summary>
        /// Banners try the mob list first and go to fb only when mob is empty or spent, while
        /// interstitials and videos start with fb. Example with mob [A, B] and fb [C]: A fails and
        /// B is loaded, B fails and C is loaded, then C fails and LoadBannerFailed is called once.
        /// When both lists are empty nothing happens.
        /// </summary>
        public void ShowBanner() {
            fbBannerCount = 0;
            mobBannerCount = 0;
            if (mobBanners.Count > 0)
            {
                ShowMobBanner();
            }
            else if (fbBanners.Count > 0) {
                ShowFbBanner();
            }
        }
        /// <summary>
        /// Once the list is spent the counter still grows but nothing is loaded; every Show helper
        /// below follows the same pattern.
        /// </summary>
        private void ShowFbBanner() {
            fbBannerCount++;
            if (fbBannerCount > fbBanners.Count)
            { }
            else
                LoadFBBanner(fbBanners[fbBannerCount - 1]);
        }
        private void ShowMobBanner()
        {
            mobBannerCount++;
            if (mobBannerCount > mobBanners.Count)
            { }
            else
                LoadMobBanner(mobBanners[mobBannerCount - 1]);
        }
        public abstract void LoadMobBanner(string id);
        /// <summary>
        /// On code 1 it retries within the mob list first, so mob is spent before fb is tried. Code
        /// 0, or any other code, ends the chain without a further call.
        /// </summary>
        protected void MobBannerCall(int code, string mgs) {
            Debug.Log(code + ":" + mgs);
            if (code == 1)
            {
                if (mobBanners.Count > mobBannerCount)
                {
                    ShowMobBanner();
                }
                else
                {
                    // After a ShowBanner that began with mob, fbBannerCount is still 0 here, so
                    // the whole fb list remains to be tried.
                    if (fbBannerCount < fbBanners.Count)
                    {
                        ShowFbBanner();
                    }
                    else
                    {
                        LoadBannerFailed(code, mgs);
                    }
                }
            }
            else if (code == 0)
            { }
        }
        public abstract void LoadFBBanner(string id);
        /// <summary>
        /// When fb was reached from the mob chain, mobBannerCount already equals the list size, so
        /// spending fb goes straight to LoadBannerFailed.
        /// </summary>
        protected void FBBannerCall(int code, string mgs) {
            Debug.Log(code + ":" + mgs);
            if (code == 1)
            {
                if (fbBanners.Count > fbBannerCount)
                {
                    ShowFbBanner();
                }
                else
                {
                    if (mobBannerCount < mobBanners.Count)
                    {
                        ShowMobBanner();
                    }
                    else
                    {
                        LoadBannerFailed(code, mgs);
                    }
                }
            }
            else if (code == 0)
            { }
        }
        public abstract void LoadBannerFailed(int code, string mgs);
        #endregion

        #region FB插页广告加载

        /// <summary>
        /// A success here only sets interstitialsLoad, so a later ShowInterstitial can use the
        /// cache.
        /// </summary>
        public void LoadInterstitialCache() {
            ShowInterstitial(false);
        }

        /// <summary>
        /// The cache flag is cleared only when IsShowInterstitial returns true. Otherwise a fresh
        /// load is started, and it shows the ad on success.
        /// </summary>
        public void ShowInterstitial()
        {
            if (ShowInterstitialCache())
            {
                Debug.Log("Load cache interstitial");
                interstitialsLoad = false;
            }
            else
            {
                ShowInterstitial(true);
            }
        }
        public bool ShowInterstitialCache() {
            if (interstitialsLoad)
            {
                return IsShowInterstitial();
            }
            return false;
        }
        /// <summary>
        /// isShowCall is a single field, so a success from an earlier request that is still pending
        /// follows the latest request's isShow choice. The counters are reset as well.
        /// </summary>
        public void ShowInterstitial(bool isShow)
        {
            fbIntersCount = 0;
            mobIntersCount = 0;
            // The closure captures isShow, and type is 1 for an fb success or 2 for a mob success.
            isShowCall = delegate (int type, string mgs) {
                Debug.Log("showcallback");
                if (isShow)
                {
                    ShowInterstitial(type, mgs);
                }
                else
                {
                    interstitialsLoad = true;
                }
            };
            if (fbInterstitials.Count > 0)
            {
                ShowFBInterstitial();
            }
            else if (mobInterstitials.Count > 0)
            {
                ShowMobInterstitial();
            }
        }
        private void ShowFBInterstitial()
        {
            fbIntersCount++;
            if (fbIntersCount > fbInterstitials.Count)
            {
            }
            else
                LoadFBInterstitia(fbInterstitials[fbIntersCount - 1]);
        }
        private void ShowMobInterstitial()
        {
            mobIntersCount++;
            if (mobIntersCount > mobInterstitials.Count)
            {
            }
            else
                LoadMobInterstitia(mobInterstitials[mobIntersCount - 1]);
        }
        /// <summary>
        /// An fb failure switches to mob before the next fb id is tried, and MobInterstitiaCall
        /// switches back, so the lists alternate. Example with fb [F1, F2] and mob [M1, M2]: F1
        /// fails and M1 is loaded, M1 fails and F2 is loaded, F2 fails and M2 is loaded, then M2
        /// fails and LoadInterstitialFailed is called once.
        /// </summary>
        protected void FInterstitiaCall(int code, string mgs) {
            if (code == 1)
            {
                if (mobInterstitials.Count > mobIntersCount)
                {
                    ShowMobInterstitial();
                }
                else
                {
                    if (fbIntersCount < fbInterstitials.Count)
                    {
                        ShowFBInterstitial();
                    }
                    else
                    {
                        LoadInterstitialFailed(code, mgs);
                    }
                }
            }
            else if (code == 0)
            {
                // Requires that a ShowInterstitial(bool) call has already set isShowCall.
                isShowCall(1, mgs);
            }
        }
        /// <summary>
        /// Mirrors FInterstitiaCall with the lists swapped, and reports a success as type 2.
        /// </summary>
        protected void MobInterstitiaCall(int code, string mgs)
        {
            Debug.Log(code + ":" + mgs);
            if (code == 1)
            {
                if (fbInterstitials.Count > fbIntersCount)
                {
                    ShowFBInterstitial();
                }
                else
                {
                    if (mobIntersCount < mobInterstitials.Count)
                    {
                        ShowMobInterstitial();
                    }
                    else
                    {
                        LoadInterstitialFailed(code, mgs);
                    }
                }
            }
            else if (code == 0)
            {
                isShowCall(2, mgs);
            }
        }
        public abstract void LoadFBInterstitia(string id);
        public abstract void LoadMobInterstitia(string id);

        /// <summary>
        /// Per-request success handler, where type 1 means fb and 2 means mob.
        /// </summary>
        public delegate void ShowInterstitialCall(int type, string mgs);

        private ShowInterstitialCall isShowCall;
        #endregion

        #region FB视频激励加载

        /// <summary>
        /// Works like ShowInterstitial. A cached video is used when IsShowVideo returns true, and
        /// otherwise a fresh load is started with the timeout running.
        /// </summary>
        public void ShowRewardBasedVideo()
        {
            if (ShowRewardBasedVideoCache())
            {
                Debug.Log("Load cache video");
                videoLoad = false;
            }
            else
            {
                ShowRewardBasedVideo(true);
            }
        }
        /// <summary>
        /// Loads a video ahead with no countdown, and a success only sets videoLoad.
        /// </summary>
        public void LoadRewardBasedVideoCache() {
            ShowRewardBasedVideo(false);
        }
        public bool ShowRewardBasedVideoCache()
        {
            if (videoLoad)
            {
                return IsShowVideo();
            }
            return false;
        }
        /// <summary>
        /// The countdown runs only when the video is to be shown right away, not for a cache load.
        /// A new call stops the countdown of the earlier one.
        /// The callbacks stop it by name, so its string name must match the CountDown method.
        /// </summary>
        public void ShowRewardBasedVideo(bool isShow)
        {
            fbVideoCount = 0;
            mobVideoCount = 0;
            StopCoroutine("CountDown");
            // Assigning a handler here also re-arms FVideoCall and MobVideoCall after a timeout
            // has set the field to null.
            isShowVideoCall = delegate (int type, string mgs) {
                if (isShow)
                {
                    ShowVideo(type, mgs);
                }
                else {
                    videoLoad = true;
                }
            };
            if (fbVideos.Count > 0)
            {
                ShowFBVideo();
            }
            else if (mobVideos.Count > 0)
            {
                ShowMobVideo();
            }
            if(isShow)
            StartCoroutine("CountDown");
        }
        
        private void ShowFBVideo()
        {
            fbVideoCount++;
            if (fbVideoCount > fbVideos.Count)
            {
            }
            else
                LoadFBVideo(fbVideos[fbVideoCount - 1]);
        }
        private void ShowMobVideo()
        {
            mobVideoCount++;
            if (mobVideoCount > mobVideos.Count)
            {
            }
            else
                LoadMobVideo(mobVideos[mobVideoCount - 1]);
        }
        /// <summary>
        /// The countdown is stopped on final failure and on success, so it only keeps running while
        /// a load is still pending. Once it has run out, the pending load's answers are ignored.
        /// </summary>
        protected void FVideoCall(int code, string mgs) {
            if (isShowVideoCall == null)
                return;
            // Uses the same alternating order as the interstitial chain, and the countdown keeps
            // running while ids remain.
            if (code == 1)
            {
                if (mobVideos.Count > mobVideoCount)
                {
                    ShowMobVideo();
                }
                else
                {
                    if (fbVideoCount < fbVideos.Count)
                    {
                        ShowFBVideo();
                    }
                    else
                    {
                        StopCoroutine("CountDown");
                        LoadVideoFaied(code, mgs);
                    }
                }
            }
            else if (code == 0)
            {
                StopCoroutine("CountDown");
                isShowVideoCall(1, mgs);
            }
        }
        /// <summary>
        /// Checks the success code first but otherwise mirrors FVideoCall with the lists swapped,
        /// reporting a success as type 2.
        /// </summary>
        protected void MobVideoCall(int code,string mgs) { 
            if (isShowVideoCall == null)
                return;
            if (code == 0)
            {
                StopCoroutine("CountDown");
                isShowVideoCall(2, mgs);
            }
            else if (code == 1)
            {
                if (fbVideos.Count > fbVideoCount)
                {
                    ShowFBVideo();
                }
                else
                {
                    if (mobVideoCount < mobVideos.Count)
                    {
                        ShowMobVideo();
                    }
                    else
                    {
                        StopCoroutine("CountDown");
                        LoadVideoFaied(code, mgs);
                    }
                }
            }
        }
        public abstract void LoadFBVideo(string id);
        public abstract void LoadMobVideo(string id);

        public delegate void ShowVideoCall(int type, string mgs);

        /// <summary>
        /// Null after a timeout until the next ShowRewardBasedVideo(bool) sets it again.
        /// </summary>
        private ShowVideoCall isShowVideoCall;
        #endregion

        #region 公共方法
        public abstract void InitAd();

        /// <summary>
        /// Asked only after a cache load has succeeded, and a true result makes the caller clear
        /// interstitialsLoad.
        /// </summary>
        public abstract bool IsShowInterstitial();

        public abstract bool IsShowVideo();

        /// <summary>
        /// Receives type 1 for fb or 2 for mob when a load made to be shown succeeds.
        /// </summary>
        public abstract void ShowInterstitial(int type, string mgs);

        public abstract void LoadInterstitialFailed(int code, string mgs);

        public abstract void ShowVideo(int type, string mgs);

        /// <summary>
        /// Receives code 1 both when every video id has failed and on timeout, where the message is
        /// "Time Out".
        /// </summary>
        public abstract void LoadVideoFaied(int code, string mgs);


        /// <summary>
        /// This counts TotalTime down from TimeOut once a second until it drops below zero; with
        /// TimeOut 60 that takes about 61 seconds. When it runs out, TotalTime is reset to TimeOut,
        /// the pending load is cancelled and the video is reported as failed.
        /// </summary>
        private IEnumerator CountDown() {
            // Restarting from TimeOut on each run means a countdown stopped early does not carry
            // its remaining time into the next one.
            TotalTime = TimeOut;
            while (TotalTime >= 0)
            {                
                yield return new WaitForSeconds(1f);
                TotalTime--;
                Debug.Log("Time !--"+TotalTime);
            }
            TotalTime = TimeOut;
            Debug.Log("Time Out!");
            // With the handler null, FVideoCall and MobVideoCall return at once. The still pending
            // load can then neither show a video nor report a second failure.
            isShowVideoCall = null;
            LoadVideoFaied(1, "Time Out");
        }
        #endregion
    }
}
