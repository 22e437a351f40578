/*
 * Tests the hub's ads and rewards: the banner and interstitial spacing, rewarded video events and
 * their one-shot listeners, the crystal gift, spending crystals and coins on lock items, unlocking
 * by video, the daily reward and the roulette. Video rewards are only checked after WatchVideo
 * moves time on. Cooldowns are ended by writing a past time into an item's PlayerPrefs key with
 * Ago and letting the item check it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RewardsTests
{
	/// <summary>AdMob raises the video events from end-of-frame coroutines, two frames on.</summary>
	static void WatchVideo() { Host.Run(0.1f); }

	/// <summary>
	/// Gives the time that many seconds ago as DateTime.ToBinary text, which the time-based items
	/// accept as their last-use time. 301 seconds is enough to end the gift and spin cooldowns.
	/// </summary>
	static string Ago(double seconds) { return DateTime.Now.AddSeconds(-seconds).ToBinary().ToString(); }

	[Fact]
	public void BannerShowsInGameScenesAndInterstitialsKeepTheirSpacing()
	{
		HubScene hub = Scenes.StartHub();
		Assert.False(MobileAds.shown.ContainsKey("banner"));
		// Opening a game scene shows the banner once.
		hub.Open(MiniGameType.G3_HG);
		Assert.Equal(1, MobileAds.shown["banner"]);

		// A second interstitial right after the first is dropped. It is still dropped after 59 s
		// and shown after 61 s, so the spacing lies between those two times.
		hub.adMob.ShowInterstitialBanner();
		hub.adMob.ShowInterstitialBanner();
		Assert.Equal(1, MobileAds.shown["interstitial"]);
		Host.Run(59f, 1f);
		hub.adMob.ShowInterstitialBanner();
		Assert.Equal(1, MobileAds.shown["interstitial"]);
		Host.Run(2f, 1f);
		hub.adMob.ShowInterstitialBanner();
		Assert.Equal(2, MobileAds.shown["interstitial"]);
	}

	[Fact]
	public void AdsListedForTheFirstSceneWaitForStart()
	{
		// Ads fill, the counts are cleared and the hub is registered with scene 0 listed for both
		// banner types. The interstitial shows, and Host records no errors when the first scene
		// starts.
		MobileAds.fill = true;
		MobileAds.shown.Clear();
		Host.Reset();
		Host.RegisterScene(Scenes.Hub, () => {
			HubScene.Build();
			HubScene.Current.adMob.scenesToShowIntBanner = HubScene.Current.adMob.scenesToShowNormalBanner = new[] { 0 };
		});
		SceneManager.LoadScene(Scenes.Hub);
		Host.Step();
		Assert.Empty(Host.Errors);
		HubScene.Current.adMob.ShowInterstitialBanner();
		Assert.Equal(1, MobileAds.shown["interstitial"]);
	}

	[Fact]
	public void RewardedVideoIsBroadcastOrReportedNotShown()
	{
		HubScene hub = Scenes.StartHub();
		var calls = new List<string>();
		// "shown" is raised for every video, while the "_Clear" listener is dropped after its
		// first call.
		AdMob.OnRewardedVideoShown += () => calls.Add("shown");
		AdMob.OnRewardedVideoShown_Clear += () => calls.Add("clear");
		AdMob.OnRewardedVideoNotShown += () => calls.Add("not shown");

		hub.adMob.ShowVideoBanner();
		WatchVideo();
		// One video raises "shown" then "clear", in that order.
		Assert.Equal(new[] { "shown", "clear" }, calls);
		// The one-shot listener is paid once: the next video only broadcasts.
		hub.adMob.ShowVideoBanner();
		WatchVideo();
		Assert.Equal(new[] { "shown", "clear", "shown" }, calls);

		// A failed load reports it and drops the one-shot listeners; nothing is shown after it.
		MobileAds.fill = false;
		// With fill off the load fails: "not shown" is raised and GetDelegates comes back empty,
		// so the one-shot listeners are gone.
		hub.adMob.CreateAndLoadRewardedAd();
		WatchVideo();
		Assert.Equal(new[] { "shown", "clear", "shown", "not shown" }, calls);
		Assert.Empty(AdMob.GetDelegates());
		hub.adMob.ShowVideoBanner();
		WatchVideo();
		// The later ShowVideoBanner adds no call and is not counted, so "rewarded" stays at the
		// two earlier shows.
		Assert.Equal(4, calls.Count);
		Assert.Equal(2, MobileAds.shown["rewarded"]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CrystalGiftPaidByVideoWaitsForItsCooldown()
	{
		HubScene hub = Scenes.StartHub();
		Pet.CustomCurrencyTBI gift = hub.crystalsGift;
		Pet.CustomCurrencyController cc = hub.crystalsController;
		// The gift offers 100 crystals through the reward dialog.
		Host.Click(gift);
		Assert.True(cc.rewardDialogUI.activeSelf);
		Assert.Equal("100", cc.rewardRewardLabel.text);

		Host.Click(hub.crystalsRewardYes);
		WatchVideo();
		Assert.Equal(100, hub.crystals.currentValue);
		Assert.Equal("100", hub.crystalsLabel.text);
		Assert.False(cc.rewardDialogUI.activeSelf);
		Assert.False(gift.available);
		// The timer text starts with "00:0", so the cooldown shown is under ten minutes.
		Assert.StartsWith("00:0", gift.timerLabel.text);

		// Unavailable: a click is denied and a later video pays nothing.
		Host.Click(gift);
		Assert.Same(hub.rewardedVideo.denySound, hub.rewardedVideo.audioSource.played.Last());
		hub.adMob.ShowVideoBanner();
		WatchVideo();
		Assert.Equal(100, hub.crystals.currentValue);

		// UpdateIndicator reads timebaseditem_10_lastTime again; the gift stays unavailable until
		// that time is moved 301 s into the past.
		gift.UpdateIndicator();
		Assert.False(gift.available);
		PlayerPrefs.SetString("timebaseditem_10_lastTime", Ago(301));
		gift.UpdateIndicator();
		Assert.True(gift.available);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CrystalsAreCountedShownAndBuyALockItem()
	{
		HubScene hub = Scenes.StartHub();
		Pet.CustomCurrencyController cc = hub.crystalsController;
		Pet.CustomCurrencyLI item = hub.crystalsLockItem;
		// With no crystals, a click opens the no-crystals dialog instead of the buy dialog.
		Assert.True(item.localLockUI.activeSelf);
		Host.Click(item);
		Assert.True(cc.noCrystalsDialogUI.activeSelf);
		Assert.False(cc.buyDialogUI.activeSelf);

		// AddCustomCurrency updates the label and saves CustomCurrencyValue.
		hub.crystals.AddCustomCurrency(60);
		Assert.Equal("60", hub.crystalsLabel.text);
		Assert.Equal(60, PlayerPrefs.GetInt("CustomCurrencyValue"));
		Host.Click(item);
		// At a price of 50, 60 − 50 leaves 10; the item unlocks and lockitem_3 is saved as 1.
		Assert.Equal("50", cc.buyPriceLabel.text);
		Host.Click(hub.crystalsBuyYes);
		Assert.Equal("10", hub.crystalsLabel.text);
		Assert.True(item.available);
		Assert.False(item.localLockUI.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("lockitem_3"));

		// Spending counts toward no achievement; the bonus panel shows the crystals collected.
		Assert.Equal(60, PlayerPrefs.GetInt("Achieve_CollectCrystal"));
		// Achieve_CollectCrystal stays at the 60 added, and the bonus panel needs one step before
		// its label shows it.
		Host.Click(hub.openBonus);
		Host.Step();
		Assert.Equal("Crystals collected: 60", hub.crystalsCollected.labelUI.text);

		// A hidden label shows the amount again once shown; one with no scale tween starts too.
		hub.crystalsLabel.gameObject.SetActive(false);
		// The label is hidden while 5 are added, and once shown again it reads 15 (10 + 5).
		hub.crystals.AddCustomCurrency(5);
		hub.crystalsLabel.gameObject.SetActive(true);
		Assert.Equal("15", hub.crystalsLabel.text);
		// A label updater added to a bare UILabel fills in the amount after its first step.
		UILabel plain = SceneKit.Add<UILabel>("PlainCrystalsLabel");
		plain.gameObject.AddComponent<Pet.CustomCurrencyLabelUpdater>();
		Host.Step();
		Assert.Equal("15", plain.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LockItemsUnlockByAnAdOrWithEnoughCoins()
	{
		HubScene hub = Scenes.StartHub();
		RewardedVideoController rv = hub.rewardedVideo;
		LockItem shopItem = hub.shopLockItem;
		// The shop lock costs 100 coins.
		Host.Click(shopItem);
		Assert.True(rv.shopLockDialogUI.activeSelf);
		Assert.Equal("100", rv.shopLockPriceLabel.text);

		// With 60 coins CanBuy(100) is false, so Yes is refused with the deny sound and the dialog
		// stays open.
		rv.AddCurrency(60);
		Assert.Equal("60", hub.coinsLabel.text);
		Assert.False(rv.CanBuy(100));
		Host.Click(hub.shopLockYes);
		Assert.False(shopItem.available);
		Assert.True(rv.shopLockDialogUI.activeSelf);
		Assert.Same(rv.denySound, rv.audioSource.played.Last());

		// At 100 coins the purchase goes through: the balance 0 is saved, lockitem_2 is set and
		// the purchase is logged.
		rv.AddCurrency(40);
		Host.Click(hub.shopLockYes);
		Assert.True(shopItem.available);
		Assert.False(shopItem.localLockUI.activeSelf);
		Assert.False(rv.shopLockDialogUI.activeSelf);
		Assert.Equal("0", hub.coinsLabel.text);
		Assert.Equal(0, PlayerPrefs.GetInt("RewardedVideoController_Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("lockitem_2"));
		Assert.Contains("Buy(ShopType=Shop, Category=, Index=2, Price=100)", FirebaseAnalytics.logged);

		Host.Click(hub.adsLockItem);
		Assert.True(rv.simpleLockDialogUI.activeSelf);
		// The ad lock stays locked right after Yes and opens only after the video.
		Host.Click(hub.simpleLockYes);
		Assert.False(hub.adsLockItem.available);
		WatchVideo();
		Assert.True(hub.adsLockItem.available);
		Assert.False(rv.simpleLockUI.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("lockitem_1"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DailyRewardIsClaimedOnceADay()
	{
		HubScene hub = Scenes.StartHub();
		Pet.DailyRewardsController dr = hub.dailyRewards;
		Host.Click(hub.openBonus);
		Host.Step();
		Assert.True(hub.bonusPanel.activeSelf);
		// At first Day 1 is the active item and can be claimed.
		Assert.Equal("Day 1", dr.items[0].dayLabel.text);
		Assert.True(dr.items[0].activeBg.activeSelf);
		Assert.True(dr.claimButton.isEnabled);

		// Claiming pays 100 coins and disables the button, so a second click pays nothing.
		Host.Click(dr.claimButton);
		Assert.Equal("100", hub.coinsLabel.text);
		Assert.True(dr.items[0].claimedBg.activeSelf);
		Assert.False(dr.items[0].activeBg.activeSelf);
		Assert.False(dr.claimButton.isEnabled);
		Host.Click(dr.claimButton);
		Assert.Equal("100", hub.coinsLabel.text);

		// The next day the second reward is due.
		PlayerPrefs.SetString("DailyRewardsController_LastClaim", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
		// Yesterday's date was written as yyyy-MM-dd, so reopening the panel treats it as a new
		// day.
		Host.Click(hub.closeBonus);
		Assert.False(hub.bonusPanel.activeSelf);
		Host.Click(hub.openBonus);
		Assert.True(dr.items[0].claimedBg.activeSelf);
		Assert.True(dr.items[1].activeBg.activeSelf);
		Assert.True(dr.claimButton.isEnabled);
		Host.Click(dr.claimButton);
		// The Day 2 reward is 10 crystals.
		Assert.Equal(10, hub.crystals.currentValue);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RouletteSpinsFreeThenByVideoThenForCrystals()
	{
		HubScene hub = Scenes.StartHub();
		Host.Click(hub.openBonus);
		Host.Step();
		CustomTimeBasedItem spin = hub.rouletteSpin;
		Roulette roulette = hub.roulette;
		Assert.Equal(CustomTimeBasedItem.RouletteState.Free, spin.state);

		// Checks that a prize is pending, runs until it is given, and requires the coin gain to be
		// one of the roulette's prizes.
		void Stop()
		{
			int before = int.Parse(hub.coinsLabel.text);
			Assert.True(roulette.isToGive);
			Assert.True(Host.RunUntil(() => !roulette.isToGive));
			Assert.Contains(int.Parse(hub.coinsLabel.text) - before, roulette.prizes);
		}

		// Free: paid at once, the spin is saved at once; the panel stays open until the prize.
		Host.Click(spin);
		// Using the free spin sets the video counter to 2, which allows two video spins.
		Assert.Equal(2, PlayerPrefs.GetInt("timebaseditem_11_video_shown"));
		Assert.False(spin.available);
		Assert.Contains("RouletteFree()", FirebaseAnalytics.logged);
		Host.Click(hub.closeBonus);
		Assert.True(hub.bonusPanel.activeSelf);
		Stop();
		Assert.Equal(CustomTimeBasedItem.RouletteState.Video, spin.state);

		// Each video spin lowers the counter from 2 to 1 to 0, after which the state moves to
		// Crystals.
		for (int left = 1; left >= 0; left--) {
			Host.Click(spin);
			WatchVideo();
			Assert.Equal(left, PlayerPrefs.GetInt("timebaseditem_11_video_shown"));
			Stop();
		}
		Assert.Equal(CustomTimeBasedItem.RouletteState.Crystals, spin.state);

		// With no crystals the spin is denied. With 15 crystals one spin costs 10, which leaves 5.
		Host.Click(spin);
		Assert.False(roulette.isToGive);
		Assert.Same(hub.rewardedVideo.denySound, hub.rewardedVideo.audioSource.played.Last());
		hub.crystals.AddCustomCurrency(15);
		Host.Click(spin);
		Assert.Equal(5, hub.crystals.currentValue);
		Stop();

		// The free spin's cooldown ends.
		PlayerPrefs.SetString("timebaseditem_11_lastTime", Ago(301));
		// One step is enough for the item to read the moved time and report Free again.
		Host.Step();
		Assert.Equal(CustomTimeBasedItem.RouletteState.Free, spin.state);
		Assert.Empty(Host.Errors);
	}
}
