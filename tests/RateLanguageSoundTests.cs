/*
 * Covers the rate window, the language switch, the sound toggle and the sound player, the settings
 * panel, the menu effects and the Blot sprite. The rate window is opened the way the game opens
 * it, through CloseBonusPanel. Results are read from Host.OpenedUrls, FirebaseAnalytics.logged and
 * MobileAds.shown. Host.Run moves time forward so that delayed effects, such as the store link,
 * closing the window and removing clips, can be checked on both sides of their delay.
 */
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RateLanguageSoundTests
{
	/// <summary>The player opens the bonus panel and taps its close button, which shows the rate
	/// window while it is due, else an interstitial.</summary>
	static void CloseBonusPanel(HubScene hub)
	{
		Host.Click(hub.openBonus);
		Host.Click(hub.closeBonus);
		// The extra step lets the window or the ad appear before the caller checks.
		Host.Step();
	}

	/// <summary>The hub with the rate window opened the way the game opens it.</summary>
	static HubScene HubWithRateWindow()
	{
		HubScene hub = Scenes.StartHub();
		CloseBonusPanel(hub);
		return hub;
	}

	/// <summary>
	/// A star counts as lit when its activeStar object is active.
	/// </summary>
	static bool Lit(StarRate star) { return star.activeStar.activeSelf; }

	[Fact]
	public void FiveStarsLightEveryStarOpenTheStoreAndCloseTheWindow()
	{
		HubScene hub = HubWithRateWindow();
		GameObject window = hub.rateController.rateWindow;
		StarRate_Pref pref = window.GetComponent<StarRate_Pref>();
		Assert.Equal("Do you like the game? Rate it!", pref.textRate.text);

		// Clicking the fifth star swaps the prompt for the thanks text at once.
		Host.Click(pref.stars[4]);
		Assert.Equal("Thank you!", pref.textAfterRate.text);
		Assert.True(pref.textAfterRate.gameObject.activeSelf);
		Assert.False(pref.textRate.gameObject.activeSelf);
		// At 0.85 s every star is lit but the store has not opened. By 1.05 s the Android store
		// link has opened and the window is destroyed, so the link waits on a delay between those
		// times.
		Host.Run(0.85f);
		Assert.All(pref.stars, s => Assert.True(Lit(s)));
		Assert.Empty(Host.OpenedUrls);
		Host.Run(0.2f);
		Assert.Equal(new[] { hub.rateController.andoidURL }, Host.OpenedUrls);
		Assert.True(window == null);
		Assert.Contains("RateStar : 5()", FirebaseAnalytics.logged);

		// Rated: never asked again, and the interstitial is shown instead, spaced by AdMob.
		Assert.False(RateDialog.Instance.dialogOpened);
		Assert.True(RateDialog.Instance.isUserClickButtonRate);
		Assert.False(MobileAds.shown.ContainsKey("interstitial"));
		// Both later closings skip the rate window. The first shows an interstitial and the second
		// is held back by the spacing, so the count stays at 1.
		CloseBonusPanel(hub);
		CloseBonusPanel(hub);
		Assert.True(hub.rateController.rateWindow == null);
		Assert.Equal(1, MobileAds.shown["interstitial"]);
		// Advances 61 seconds in 1-second steps, past the interstitial spacing.
		Host.Run(61f, 1f);
		CloseBonusPanel(hub);
		Assert.Equal(2, MobileAds.shown["interstitial"]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TwoStarsLightTwoThankAndCloseWithoutTheStore()
	{
		HubScene hub = HubWithRateWindow();
		GameObject window = hub.rateController.rateWindow;
		StarRate_Pref pref = window.GetComponent<StarRate_Pref>();

		// The first click decides: clicking star 4 after star 2 changes nothing, so two stars stay
		// lit and only the 2-star event is logged.
		Host.Click(pref.stars[1]);
		Host.Click(pref.stars[3]);
		Host.Run(0.5f);
		Assert.True(Lit(pref.stars[0]) && Lit(pref.stars[1]));
		// By 0.5 s the lit star has faded fully in.
		Assert.Equal(1f, pref.stars[0].activeStar.GetComponent<UI2DSprite>().alpha);
		Assert.False(pref.stars[2].activeStar.activeSelf || pref.stars[3].activeStar.activeSelf);
		Assert.True(window != null && window.activeSelf);

		// A low rating closes the window within 2.5 s in total, without opening the store.
		Host.Run(2f);
		Assert.True(window == null);
		Assert.Empty(Host.OpenedUrls);
		Assert.Contains("RateStar : 2()", FirebaseAnalytics.logged);
		Assert.DoesNotContain("RateStar : 4()", FirebaseAnalytics.logged);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RateWindowOpensOnlyWhenDue()
	{
		HubScene hub = HubWithRateWindow();
		GameObject window = hub.rateController.rateWindow;
		Assert.True(window.activeInHierarchy);
		// The window is created under prefabParent.
		Assert.Same(hub.rateController.prefabParent, window.transform.parent);
		// Once shown, the window is no longer due.
		Assert.False(RateDialog.Instance.IsNeedShowRateDialog_InGame());

		// Closed unrated: not asked again while the game runs.
		Host.Click(window.GetComponentInChildren<StarRate_BtnClose>());
		// The step lets the close button's effect finish before the window is checked.
		Host.Step();
		Assert.True(window == null);
		Assert.False(RateDialog.Instance.IsNeedShowRateDialog_InGame());
		Assert.False(RateDialog.Instance.isUserClickButtonRate);

		// Inside a mini-game it is never shown.
		hub = Scenes.StartHub();
		// With canShowInRuntime false on the new hub the window stays closed, and closing the
		// panel falls back to one interstitial.
		RateDialog.Instance.canShowInRuntime = false;
		CloseBonusPanel(hub);
		Assert.True(hub.rateController.rateWindow == null);
		Assert.Equal(1, MobileAds.shown["interstitial"]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LanguageFollowsTheSystemLanguage()
	{
		HubScene hub = Scenes.StartHub();
		UI2DSprite logo = hub.languageChanger.spritesLanguageInfo[0].ui2dSprite;
		UILabel play = hub.languageChanger.labelsLanguageInfo[0].uiLabel;
		Assert.Equal("logo_en", logo.sprite2D.name);
		Assert.Equal("Play", play.text);
		Assert.Equal("Thank you!", LanguageTexts.Instance.GetText("RateThanks"));

		// Host lets the test set Application.systemLanguage, and ApplyCurrentlanguage reads it
		// again to swap the logo, the labels and the texts.
		Application.systemLanguage = SystemLanguage.Russian;
		hub.languageChanger.ApplyCurrentlanguage();
		Assert.Equal("logo_ru", logo.sprite2D.name);
		Assert.Equal("Играть", play.text);
		Assert.Equal("Спасибо!", LanguageTexts.Instance.GetText("RateThanks"));

		// An unknown key returns null and writes a line starting with "Error: " to Host.Log, which
		// does not count toward Host.Errors.
		Assert.Null(LanguageTexts.Instance.GetText("NoSuchText"));
		Assert.Contains(Host.Log, l => l.StartsWith("Error: ") && l.Contains("NoSuchText"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoundButtonTogglesTheVolumeAndKeepsIt()
	{
		HubScene hub = Scenes.StartHub();
		Assert.Equal(1f, AudioListener.volume);

		// One click mutes the listener and sets both the sprite and the button's normal sprite to
		// spriteOff.
		Host.Click(hub.soundButton);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Same(hub.soundButton.spriteOff, hub.soundButton.spr.sprite2D);
		Assert.Same(hub.soundButton.spriteOff, hub.soundButton.btn.normalSprite2D);

		// The next start reads the saved choice.
		AudioListener.volume = 1f;
		// The volume was put back to 1 by hand, so reading 0 after the reload proves it came from
		// the saved setting.
		SceneManager.LoadScene(Scenes.Hub);
		Host.Step();
		hub = HubScene.Current;
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(hub.soundButton.isOn);

		Host.Click(hub.soundButton);
		Assert.Equal(1f, AudioListener.volume);
		// Turning sound back on saves 1 under SoundVolumeController_isOn.
		Assert.Equal(1, PlayerPrefs.GetInt("SoundVolumeController_isOn"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoundPlayerPlaysItsClips()
	{
		HubScene hub = Scenes.StartHub();
		SoundPlayer player = hub.soundPlayer;
		AudioClip click = Resources.Load<AudioClip>("Sounds/Click"), music = Resources.Load<AudioClip>("Sounds/Music");

		// PlaySound makes a child named "OneShotObject_" plus the clip name, which plays the clip
		// once and is gone by 2.1 s.
		player.PlaySound(click);
		AudioSource oneShot = player.transform.Find("OneShotObject_Click").GetComponent<AudioSource>();
		Assert.Equal(new[] { click }, oneShot.played);
		Host.Run(2.1f);
		Assert.True(oneShot == null);

		// The loop is started with a 0.5 s delay: at 0.4 s it has not begun, and at 0.6 s it plays
		// the music clip on loop.
		player.PlayLoopSound(music, 0.5f);
		Host.Run(0.4f);
		Assert.False(player.loopSoundSource.isPlaying);
		Host.Run(0.2f);
		Assert.True(player.loopSoundSource.isPlaying && player.loopSoundSource.loop);
		Assert.Same(music, player.loopSoundSource.clip);

		player.StopLoopSound();
		Assert.False(player.loopSoundSource.isPlaying);
		// StopLoopSound stops the loop source, and a clip named Unknown leaves the player with no
		// children.
		player.PlaySound(AudioClip.Create("Unknown", 1f));
		Assert.Equal(0, player.transform.childCount);

		// Muted: the sources made later are muted too, and a named loop follows the unmuting.
		player.MuteSounds(true);
		player.PlaySound(click);
		player.PlayLoopSound(music, 0f, "Bg");
		// A named loop gets a child called "LoopSoundObject_" plus the name, and it keeps playing
		// while muted.
		AudioSource bg = player.transform.Find("LoopSoundObject_Bg").GetComponent<AudioSource>();
		Assert.True(player.transform.Find("OneShotObject_Click").GetComponent<AudioSource>().mute);
		Assert.True(bg.mute && bg.isPlaying);
		player.MuteSounds(false);
		Assert.False(bg.mute);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SettingsPanelBringsItsShadeAndTabsSwapSprites()
	{
		HubScene hub = Scenes.StartHub();
		// CopyActive makes the shade follow the panel's active state, on when the panel opens and
		// off when it closes.
		GameObject shade = hub.settingsPanel.GetComponent<CopyActive>().copyObject;

		hub.settingsPanel.SetActive(true);
		Assert.True(shade.activeSelf);
		// The tabs act as a group: the clicked tab gets tab_on on both its sprite and its button,
		// and the other gets tab_off.
		Host.Click(hub.tabs[1]);
		Assert.Equal("tab_on", hub.tabs[1].GetComponent<UI2DSprite>().sprite2D.name);
		Assert.Equal("tab_on", hub.tabs[1].GetComponent<UIButton>().normalSprite2D.name);
		Assert.Equal("tab_off", hub.tabs[0].GetComponent<UI2DSprite>().sprite2D.name);
		Host.Click(hub.tabs[0]);
		Assert.Equal("tab_on", hub.tabs[0].GetComponent<UI2DSprite>().sprite2D.name);
		Assert.Equal("tab_off", hub.tabs[1].GetComponent<UI2DSprite>().sprite2D.name);

		// The more-games button opens its Android URL.
		Host.Click(hub.moreGamesButton);
		Assert.Equal(new[] { hub.moreGamesButton.andoidURL }, Host.OpenedUrls);

		hub.settingsPanel.SetActive(false);
		Assert.False(shade.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MenuEffectsRun()
	{
		Scenes.StartHub();
		Host.Run(1f);
		// The background scrolls its texture offset by 0.5 per second of game time.
		Assert.Equal(Time.time * 0.5f, GameObject.Find("MenuBackgroundTex").GetComponent<Renderer>().material.mainTextureOffset.y);

		// Paused, the particles still move on real time.
		ParticleSystem particles = GameObject.Find("MenuParticles").GetComponent<ParticleSystem>();
		// With timeScale at 0, half a second of real time moves the particle time forward by 0.5.
		Time.timeScale = 0f;
		Host.Run(0.5f);
		Assert.Equal(0.5f, particles.time, 2);
		Assert.Equal("market_android", GameObject.Find("MarketBadge").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BlotTakesASpriteAndTheColourAndGoesAfterItsTime()
	{
		Scenes.StartHub();
		// Builds a Blot prefab by hand with two sprites and a 3-second lifetime; the test then
		// works on an instance of it.
		GameObject prefab = SceneKit.Prefab("Blot");
		Blot blot = prefab.AddComponent<Blot>();
		blot.spriteRenderer = prefab.AddComponent<SpriteRenderer>();
		blot.blotSprites = new[] { new Sprite { name = "blot_0" }, new Sprite { name = "blot_1" } };
		blot.timeDestroy = 3f;

		blot = Object.Instantiate(prefab).GetComponent<Blot>();
		blot.ChangeColor(Color.red);
		// After one step the blot shows one of its two sprites and wears the colour given to
		// ChangeColor.
		Host.Step();
		Assert.Contains(blot.spriteRenderer.sprite, blot.blotSprites);
		Assert.Equal(Color.red, blot.spriteRenderer.color);
		// The blot survives 2.9 s and is gone by 3.1 s, matching timeDestroy of 3.
		Host.Run(2.9f);
		Assert.True(blot != null);
		Host.Run(0.2f);
		Assert.True(blot == null);
		Assert.Empty(Host.Errors);
	}
}
