using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

public class AdManager 
{

    //AM
    public bool canShow;
    public float lIntTime;


    private BannerView amBanner;
    private InterstitialAd amInt;
    private RewardBasedVideoAd amRWVid;
    private bool amBannerVisible = false;
    private bool amBannerLoaded = false;
    private float mins = 230;

    public AdManager() 
    {
        this.lIntTime = Time.time;

        // --------- Initialize Admob ----------
        string amAppid = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(amAppid);

        SetUpBan();


        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        this.amInt = new InterstitialAd(adUnitId);

        // Called when the ad is closed.
        this.amInt.OnAdClosed += this.HandleAMIntClosed;

        // Create an empty ad request.
        RequestAMInt();

        // One shared rewarded-video instance; handlers are added here once, so building a second
        // AdManager would deliver each event twice.
        this.amRWVid = RewardBasedVideoAd.Instance;
        amRWVid.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        amRWVid.OnAdClosed += this.HandleRewardBasedVideoClosed;
        amRWVid.OnAdStarted += this.HandleRewardBasedVideoStarted;
    }

    private void SetUpBan()
    {
        string amBannerUnitId = "YOUR_BANNER_AD_UNIT_ID";
        this.amBanner = new BannerView(amBannerUnitId, AdSize.SmartBanner, AdPosition.Top);
        // Created hidden so nothing appears until ShowBanner is called after a successful load.
        this.amBanner.Hide();

        // Called when an ad request has successfully loaded.
        this.amBanner.OnAdLoaded += this.HandleAMBannerLoaded;
        // Called when an ad request failed to load.
        this.amBanner.OnAdFailedToLoad += this.HandleAMBannerFailedToLoad;

        // Create an empty ad request.

        RequestAMBanner();
    }

    private void RequestAMBanner()
    {
        AdRequest request = this.CreateAdRequest();
        this.amBanner.LoadAd(request);
    }

    private void RequestAMInt()
    {
        AdRequest amRequest = this.CreateAdRequest();
        this.amInt.LoadAd(amRequest);
    }

    public void ShowInt()
    {
        // Interstitials are throttled by game time: the first needs 230 seconds since
        // construction, later ones 190 seconds since the last show, because mins drops to 190
        // after a show.
        if(Time.time - lIntTime < mins)
        {
            return;
        }
        if (amInt.IsLoaded())
        {
            amInt.Show();
            lIntTime = Time.time;
            // From here on the gap is 190 seconds, so an interstitial shown at t=300 allows the
            // next at t=490.
            mins = 190f;
        }
        else
        {
            // A call inside the cooldown returns without loading; only a call after the cooldown
            // with nothing ready starts a new load.
            this.RequestAMInt();
        }
    }

    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
        .AddTestDevice("SIMULATOR")
        .AddKeyword("game")
        .TagForChildDirectedTreatment(true)
            .Build();
    }

    public void ShowBanner()
    {
        if(amBanner == null)
        {
            return;
        }
        // Before the first load completes this only requests an ad; the caller must call
        // ShowBanner again after HandleAMBannerLoaded fires.
        if(amBannerLoaded)
        {
            this.amBanner.Show();
            this.canShow = true;
            this.amBannerVisible = true;
        }
        else
        {
            RequestAMBanner();
        }
        
    }

    public void HideBanner()
    {
        if (amBannerVisible)
        {
            this.amBanner.Hide();
            this.canShow = false;
            this.amBannerVisible = false;

            //New fresh request for ad for next time
            RequestAMBanner();

        }
    }

    public void HandleAMIntClosed(object sender, EventArgs args)
    {
        this.RequestAMInt();
    }

    public void HandleAMBannerLoaded(object sender, EventArgs args)
    {
        this.amBannerLoaded = true;
        // A load finishing while the banner should be hidden must not leave it on screen, since a
        // reload after HideBanner can make it show again.
        if(!canShow)
        {
            amBanner.Hide();
        }
    }

    public void HandleAMBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // A failed load clears the loaded flag, so the next ShowBanner requests again instead of
        // showing. A banner hidden here is also marked as not to be shown, so a later load keeps it
        // hidden.
        amBannerLoaded = false;
        if (amBannerVisible)
        {
            amBanner.Hide();
            canShow = false;
            amBannerVisible = false;
        }
    }

    public bool IsRWVidReady()
    {
        return amRWVid.IsLoaded();
    }

    /// <summary>
    /// Returns false and starts a load when nothing is ready, so the caller must not wait for
    /// reward callbacks in that case.
    /// </summary>
    public bool ShowRWVid()
    {
        if (amRWVid.IsLoaded())
        {
            amRWVid.Show();
            return true;
        }
        else
        {
            RequestRWVid();
            return false;
        }
    }

    public void RequestRWVid()
    {
        // Create an empty ad request.
        AdRequest request = this.CreateAdRequest();
        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

        // Load the rewarded video ad with the request.
        this.amRWVid.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// Only a video watched to the end reaches RWFinished; closing early raises only the closed
    /// event.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        GamePlay.sharedGamePlay.RWFinished();
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        GamePlay.sharedGamePlay.RWDismissed();
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        GamePlay.sharedGamePlay.RWVidStarted();
    }
}
