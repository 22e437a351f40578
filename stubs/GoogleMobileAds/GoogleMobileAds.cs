// Stand-in for the Google Mobile Ads plug-in (not Google's code): the ad service is not reachable
// here, so these classes play it. The service fills every request unless the host sets
// MobileAds.fill to false: LoadAd raises OnAdLoaded (or the failure event), Show raises opening,
// then, for a rewarded ad, OnUserEarnedReward, then closed. Nothing is shown.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		/// <summary>Stand-in only: whether the service fills ad requests.</summary>
		public static bool fill = true;
		/// <summary>Stand-in only: how many ads were shown, by kind.</summary>
		public static readonly Dictionary<string, int> shown = new Dictionary<string, int>();

		public static void Initialize(string appId) { }
		public static void SetiOSAppPauseOnBackground(bool pause) { }

		internal static void CountShown(string kind) { shown[kind] = shown.TryGetValue(kind, out int n) ? n + 1 : 1; }
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(), Leaderboard = new AdSize();
	}

	/// <summary>The stand-in service fills every request alike, so a request carries nothing.</summary>
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder AddExtra(string key, string value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
	public class AdErrorEventArgs : EventArgs { public string Message { get; set; } }
	public class CustomNativeEventArgs : EventArgs { }

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void LoadAd(AdRequest request)
		{
			if (MobileAds.fill) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}
		public void Show() { MobileAds.CountShown("banner"); }
		public void Hide() { }
		public void Destroy() { }
	}

	public class InterstitialAd
	{
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId) { }
		public bool IsLoaded() { return loaded; }
		public void LoadAd(AdRequest request)
		{
			loaded = MobileAds.fill;
			if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			MobileAds.CountShown("interstitial");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
		public void Destroy() { loaded = false; }
	}

	public class RewardedAd
	{
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad, OnAdFailedToShow;
		public event EventHandler<Reward> OnUserEarnedReward;

		public RewardedAd(string adUnitId) { }
		public bool IsLoaded() { return loaded; }
		public void LoadAd(AdRequest request)
		{
			loaded = MobileAds.fill;
			if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdErrorEventArgs { Message = "No fill" });
		}
		public void Show()
		{
			if (!loaded) { OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs { Message = "Not loaded" }); return; }
			loaded = false;
			MobileAds.CountShown("rewarded");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnUserEarnedReward?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
