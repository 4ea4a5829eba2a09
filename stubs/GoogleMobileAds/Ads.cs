// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): no ad service and no network here. Requests load at
// once; a shown interstitial closes on the next frame; a shown rewarded video reports started on the next frame, then,
// a second later, rewarded and closed, in that order.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) { }
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top }

	public class AdRequest
	{
		public class Builder
		{
			/// <summary>
			/// The builder ignores its arguments (test devices, keywords, the child-directed tag);
			/// the real builder records them in the request it builds.
			/// </summary>
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder AddKeyword(string keyword) { return this; }
			public Builder TagForChildDirectedTreatment(bool tag) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class Reward : EventArgs { }

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		/// <summary>
		/// Never raised in this stub, so a load never fails; the real plug-in raises it when an ad
		/// request fails.
		/// </summary>
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public bool isShowing { get; private set; }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request)
		{
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public void Show() { isShowing = true; Debug.Log("Ad: banner shown"); }
		public void Hide() { isShowing = false; }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdClosed;
		bool loaded;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("Ad: interstitial shown");
			Later.Run(0f, () => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
		}
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdStarted;
		bool loaded;

		static RewardBasedVideoAd()
		{
			EngineLoop.onReset += () => instance = null;
		}

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null) instance = new RewardBasedVideoAd();
				return instance;
			}
		}

		public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }
		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("Ad: rewarded video shown");
			Later.Run(0f, () => { if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty); });
			Later.Run(1f, () =>
			{
				if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
				if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
			});
		}
	}
}
