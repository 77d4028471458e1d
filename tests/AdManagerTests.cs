using System;
using System.IO;
using LorneLio;
using UnityEngine;
using Xunit;

// One class: the tests share the console and the Unity stand-in's static state.
public class AdManagerTests
{
    private readonly StringWriter output = new StringWriter();

    public AdManagerTests()
    {
        // xUnit builds a new instance for each test, so each test redirects the console to its own
        // empty writer.
        Console.SetOut(output);
    }

    /// <summary>
    /// Puts an AdManager in the scene, sets its fields as the Inspector would, and plays the frame
    /// in which Start runs.
    /// </summary>
    private static AdManager Scene(Action<AdManager> inspector)
    {
        // AddComponent only queues the component; Start waits for the next frame, so inspector can
        // still fill the lists Start reads.
        AdManager ads = new GameObject("Ads").AddComponent<AdManager>();
        inspector(ads);
        Play(1);
        return ads;
    }

    private static void Play(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Update(1f);
    }

    [Fact]
    public void StartOnIPhoneUsesTheIosIds()
    {
        // Platform is static and shared by every test, so finally puts back Android, the value the
        // other tests rely on.
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            AdManager ads = Scene(a =>
            {
                a.googleAppId_ios = "ca-app-pub-1~1";
                a.googleAppId_Android = "ca-app-pub-2~2";
                a.mobBanner_iOS.Add("ca-app-pub-1/1");
                a.mobBanner_Android.Add("ca-app-pub-2/2");
            });
            // The banner load is posted; the extra frame lets its answer arrive and the banner
            // show.
            ads.ShowBanner();
            Play(1);
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
        Assert.Contains("started with app id ca-app-pub-1~1", output.ToString());
        Assert.Contains("Google Mobile Ads banner ca-app-pub-1/1 shown", output.ToString());
        // No Android id may appear anywhere in the output, not even the Android app id.
        Assert.DoesNotContain("ca-app-pub-2", output.ToString());
    }

    [Fact]
    public void BannerSkipsAFailedIdAndReportsWhenAllFail()
    {
        Scene(a => a.mobBanner_Android.AddRange(new[] { "bad", "ca-app-pub-1/2" })).ShowBanner();
        // Two frames, one per answer: frame 1 fails bad, and frame 2 loads the next id and shows
        // it.
        Play(2);
        Assert.Contains("No ad for id bad", output.ToString());
        Assert.Contains("Google Mobile Ads banner ca-app-pub-1/2 shown", output.ToString());

        AdManager failing = Scene(a =>
        {
            a.mobBanner_Android.Add("bad");
            a.fbBanner_Android.Add("worse");
        });
        failing.ShowBanner();
        Play(2);
        // Both ids fail, and the report carries the message of worse, the last one that failed.
        Assert.Contains("Banner failed to load: 1:No ad for id worse", output.ToString());
    }

    [Fact]
    public void InterstitialNowFallsBackFromFbToMob()
    {
        AdManager ads = Scene(a =>
        {
            a.fbInterstitials_Android.Add("bad");
            a.mobInterstitials_Android.Add("ca-app-pub-1/3");
        });
        // The fb id fails on the first frame and the mob id loads and shows on the second.
        ads.ShowInterstitial();
        Play(2);
        Assert.Contains("Google Mobile Ads interstitial ca-app-pub-1/3 shown", output.ToString());
    }

    [Fact]
    public void InterstitialCacheIsShownOnce()
    {
        // 1_3 has the Audience Network form of digits, underscore, digits, so it loads.
        AdManager ads = Scene(a => a.fbInterstitials_Android.Add("1_3"));
        ads.LoadInterstitialCache();
        Play(1);
        // Loading a cache shows nothing by itself.
        Assert.DoesNotContain("shown", output.ToString());
        Assert.True(ads.ShowInterstitialCache());
        Assert.Contains("Audience Network interstitial 1_3 shown", output.ToString());
        // The first show used the ad up, so with no new load there is nothing left to show.
        Assert.False(ads.ShowInterstitialCache());
    }

    [Fact]
    public void RewardedVideoNowStopsTheCountdownOnShowAndOnFailure()
    {
        Scene(a => a.mobVideos_Android.Add("ca-app-pub-1/4")).ShowRewardBasedVideo();
        Play(70);
        Assert.Contains("Google Mobile Ads rewarded video ca-app-pub-1/4 shown", output.ToString());
        // Seventy frames outlast the countdown, yet no Time line appears, because showing the
        // video stopped it.
        Assert.DoesNotContain("Time", output.ToString());

        AdManager failing = Scene(a =>
        {
            a.fbVideos_Android.Add("bad");
            a.mobVideos_Android.Add("worse");
        });
        failing.ShowRewardBasedVideo();
        Play(70);
        Assert.Contains("Video failed to load: 1:No ad for id worse", output.ToString());
        Assert.DoesNotContain("Time Out!", output.ToString());
        // The count stays at 59, so it stopped when the last load failed, before running out and
        // being reset to 60.
        Assert.Equal(59, failing.TotalTime);
    }

    [Fact]
    public void RewardedVideoCacheIsShownLater()
    {
        AdManager ads = Scene(a => a.fbVideos_Android.Add("1_5"));
        ads.LoadRewardBasedVideoCache();
        Play(70);
        // Loading the video cache starts no countdown and shows nothing, even after seventy
        // frames.
        Assert.DoesNotContain("Time", output.ToString());
        Assert.DoesNotContain("shown", output.ToString());
        Assert.True(ads.ShowRewardBasedVideoCache());
        Assert.Contains("Audience Network rewarded video 1_5 shown", output.ToString());
    }

    [Fact]
    public void CountdownRunsOutAndResets()
    {
        AdManager ads = Scene(a => { });
        ads.ShowRewardBasedVideo();
        Play(1);
        // With no ids at all, one second of play takes the count to 59; sixty more seconds run it
        // out, print Time Out! and set it back to 60.
        Assert.Equal(59, ads.TotalTime);
        Play(60);
        Assert.Contains("Time Out!", output.ToString());
        Assert.Equal(60, ads.TotalTime);
    }
}
