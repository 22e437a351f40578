/*
 * Builds the hub scene at run time through the SceneKit helpers, storing each object it creates in
 * the fields of a new HubScene that becomes Current. Build makes the game select buttons, the
 * light, the camera, GGGame and the shared services. It then hands the half-built scene to
 * BuildRewards and then BuildRateLanguageSound, which wire buttons and panels to objects Build
 * already made. Open is used afterwards to press one game's button through Host.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// The hub scene ("Menu"): the game select screen with a button a mini-game, and the singletons
/// that live across the mini-games (time counter, loading screen, ads, rewarded video, analytics,
/// achievements, rate dialog).
/// </summary>
public class HubScene
{
	/// <summary>
	/// Replaced by every call to Build, so it always refers to the most recently built hub.
	/// </summary>
	public static HubScene Current;

	public GGGame ggGame;
	public GameObject selectContainer, bonusPanel, directionalLight, menuBackground;
	/// <summary>
	/// Sized from Scenes.Games and filled in that order; Open indexes it by (int)type, so the i-th
	/// entry of Scenes.Games must be the game whose MiniGameType value is i.
	/// </summary>
	public OpenMiniGame[] gameButtons = new OpenMiniGame[Scenes.Games.Length];
	public TimeCounter timeCounter;
	public LoadingScreen loadingScreen;
	public AdMob adMob;
	public RewardedVideoController rewardedVideo;
	public UILabel coinsLabel;
	public LanguageTexts languageTexts;
	public Pet.CustomCurrencyData crystals;
	public Pet.CustomCurrencyController crystalsController;
	// BuildRewards
	public UIButton simpleLockYes, shopLockYes, crystalsRewardYes, crystalsBuyYes;
	public UILabel crystalsLabel;
	public Pet.CustomCurrencyTBI crystalsGift;
	public LockItem adsLockItem, shopLockItem;
	public Pet.CustomCurrencyLI crystalsLockItem;
	public OpenBonusPanel openBonus, closeBonus;
	public Pet.DailyRewardsController dailyRewards;
	public Roulette roulette;
	public CustomTimeBasedItem rouletteSpin;
	public PlayerPrefsToUILabel crystalsCollected;

	public static void Build()
	{
		// Current is set before anything is created, so it holds the new scene while the rest of
		// Build runs.
		var s = Current = new HubScene();
		Transform ui = Obj("UI Root").transform;

		s.selectContainer = Obj("SelectContainer", ui);
		for (int i = 0; i < Scenes.Games.Length; i++) {
			// Each button is named after its game, for example "Btn_" plus the game's name, and is
			// parented to the select container so it belongs to that screen.
			s.gameButtons[i] = Add<OpenMiniGame>("Btn_" + Scenes.Games[i].name, s.selectContainer.transform);
			s.gameButtons[i].miniGame = Scenes.Games[i].type;
		}
		s.bonusPanel = Obj("BonusPanel", ui);
		s.directionalLight = Obj("Directional Light");
		s.directionalLight.AddComponent<Light>();
		s.menuBackground = Obj("MenuBackground");

		Camera camera = Add<Camera>("Main Camera");
		camera.tag = "MainCamera";

		s.ggGame = Add<GGGame>("GGGame");
		s.ggGame.selectContainer = s.selectContainer;
		s.ggGame.BonusPanel = s.bonusPanel;
		s.ggGame.directionalLight = s.directionalLight;
		// The menu background is the only object listed, and the flag below turns that list on.
		s.ggGame.objectsDeleteInMiniGames = new[] { s.menuBackground };
		s.ggGame.isDeleteObjectsInMiniGames = true;
		// Scene names are taken in the same order as Scenes.Games, so index i here, gameButtons[i]
		// and Scenes.Games[i] all describe the same game.
		s.ggGame.sceneNames.sceneNames = System.Array.ConvertAll(Scenes.Games, g => g.scene);

		s.timeCounter = Add<TimeCounter>("TimeCounter");

		s.loadingScreen = Add<LoadingScreen>("LoadingScreen", ui);
		// The false argument, as with the other dialogs here, makes the loading UI start hidden in
		// the hub, while the loader scene builds it without that argument.
		s.loadingScreen.loadingScreenUI = Obj("LoadingScreenUI", s.loadingScreen.transform, false);
		s.loadingScreen.loadingLabelUI = Add<UILabel>("LoadingLabel", s.loadingScreen.loadingScreenUI.transform);
		s.loadingScreen.progressPercentLabelUI = Add<UILabel>("ProgressLabel", s.loadingScreen.loadingScreenUI.transform);

		s.adMob = Add<AdMob>("AdMob");
		s.adMob.dntDestroyOnLoad = true;
		s.adMob.useRewardBasedVideo = true;
		s.adMob.useMediation = true;
		s.adMob.scenesToShowNormalBanner = new[] { 1, 2, 3, 4, 5, 6, 7 };

		s.rewardedVideo = Add<RewardedVideoController>("RewardedVideoController", ui);
		RewardedVideoController rv = s.rewardedVideo;
		s.coinsLabel = Add<UILabel>("CoinsLabel", ui);
		// A one-element array that holds only the coins label shown in the hub.
		rv.coinsLabelsUI = new[] { s.coinsLabel };
		// The reward dialog and the lock dialogs below all hang under the controller's own
		// transform, and their Yes buttons are wired later in BuildRewards.
		rv.rewardDialogUI = Obj("RewardDialog", rv.transform, false);
		rv.rewardFreeUI = Obj("Free", rv.rewardDialogUI.transform);
		rv.rewardVideoUI = Obj("Video", rv.rewardDialogUI.transform);
		rv.simpleLockDialogUI = Obj("SimpleLockDialog", rv.transform, false);
		rv.shopLockDialogUI = Obj("ShopLockDialog", rv.transform, false);
		rv.shopLockPriceLabel = Add<UILabel>("Price", rv.shopLockDialogUI.transform);
		rv.simpleLockUI = Obj("SimpleLockUI", rv.transform, false);
		rv.shopLockUI = Obj("ShopLockUI", rv.transform, false);
		rv.audioSource = rv.gameObject.AddComponent<AudioSource>();
		rv.denySound = AudioClip.Create("deny", 0.3f);

		Add<Pet.Analytics>("Analytics");
		Add<AchieveManager>("AchieveManager");
		Add<RateDialog>("RateDialog");

		s.languageTexts = Add<LanguageTexts>("LanguageTexts");
		// Each entry pairs a lookup name with its English and Russian strings, built through the
		// Text helper.
		s.languageTexts.texts = new[] {
			Text("LevelPassed_01", "Level", "Уровень"),
			Text("LevelPassed_02", "passed!", "пройден!"),
			Text("Completed", "completed", "пройдено"),
			Text("RateText", "Do you like the game? Rate it!", "Нравится игра? Оцените её!"),
			Text("RateThanks", "Thank you!", "Спасибо!"),
		};

		s.crystals = Add<Pet.CustomCurrencyData>("CustomCurrencyData");
		s.crystals.getCCSound = AudioClip.Create("crystal", 0.3f);
		s.crystalsController = Add<Pet.CustomCurrencyController>("CustomCurrencyController", ui);
		Pet.CustomCurrencyController cc = s.crystalsController;
		cc.rewardDialogUI = Obj("CrystalsRewardDialog", cc.transform, false);
		cc.rewardRewardLabel = Add<UILabel>("Reward", cc.rewardDialogUI.transform);
		cc.noCrystalsDialogUI = Obj("NoCrystalsDialog", cc.transform, false);
		cc.buyDialogUI = Obj("CrystalsBuyDialog", cc.transform, false);
		cc.buyPriceLabel = Add<UILabel>("Price", cc.buyDialogUI.transform);

		// These two calls must stay last because both read fields that Build set above
		// (rewardedVideo, crystalsController, bonusPanel, selectContainer, ggGame).
		BuildRewards(s, ui);
		BuildRateLanguageSound(s, ui);
	}

	/// <summary>Ads, timed items, lock items, crystals, daily rewards, roulette and achievements.</summary>
	static void BuildRewards(HubScene s, Transform ui)
	{
		RewardedVideoController rv = s.rewardedVideo;
		// The reward dialog's Yes always passes true, and its button is not kept in a field,
		// unlike the two lock dialogs' buttons.
		Button("Yes", rv.rewardDialogUI.transform, () => rv.RewardDialogYes(true));
		s.simpleLockYes = Button("Yes", rv.simpleLockDialogUI.transform, rv.SimpleLockDialogYes);
		s.shopLockYes = Button("Yes", rv.shopLockDialogUI.transform, rv.ShopLockDialogYes);

		// Crystals: the balance's label, a gift by video, the crystal dialogs' buttons.
		s.crystals.useStartValue = true;
		s.crystalsLabel = Add<UILabel>("CrystalsLabel", ui);
		// The crystals label gets a scale tween to 1.2 on x and y, with z left at 1.
		s.crystalsLabel.gameObject.AddComponent<TweenScale>().to = new Vector3(1.2f, 1.2f, 1f);
		s.crystalsLabel.gameObject.AddComponent<Pet.CustomCurrencyLabelUpdater>();
		Pet.CustomCurrencyController cc = s.crystalsController;
		// The crystal dialogs created in Build get their Yes buttons here, each calling the
		// controller's matching handler.
		s.crystalsRewardYes = Button("Yes", cc.rewardDialogUI.transform, cc.RewardDialogYes);
		s.crystalsBuyYes = Button("Yes", cc.buyDialogUI.transform, cc.BuyDialogYes);
		s.crystalsGift = Add<Pet.CustomCurrencyTBI>("CrystalsGift", ui);
		s.crystalsGift.itemIndex = 10;
		s.crystalsGift.rewardType = TypeOfReward.Video;
		s.crystalsGift.timerLabel = Add<UILabel>("Timer", s.crystalsGift.transform);

		// Lock items: one unlocked by ads (the controller's lock UI), two bought (their own lock UI).
		Transform shop = Obj("LockItems", ui).transform;
		// A shared factory for the three lock items. The generic T lets the crystals item come
		// back as Pet.CustomCurrencyLI, so its currency fields can be set after the call.
		T Lock<T>(string name, TypeOfLock type, int index, int price) where T : LockItem
		{
			T item = Add<T>(name, shop);
			item.typeLock = type;
			item.itemIndex = index;
			item.price = price;
			item.lockOnStart = true;
			// For example AdsItem (Simple) gets true, while ShopItem and CrystalsItem (Shop) get
			// false.
			item.useGlobalLock = type == TypeOfLock.Simple;
			item.localLockUI = Obj("LockUI", item.transform);
			item.priceLabel = LabelInBox("Price", item.transform);
			item.currentCountAdsLabelUI = LabelInBox("CountAds", item.transform);
			// Clicking the item itself opens its lock dialog through ShowLockDialog.
			EventDelegate.Add(item.gameObject.AddComponent<UIButton>().onClick, item.ShowLockDialog);
			return item;
		}
		// The ads item has price 0, and the shop items cost 100 and 50.
		s.adsLockItem = Lock<LockItem>("AdsItem", TypeOfLock.Simple, 1, 0);
		s.shopLockItem = Lock<LockItem>("ShopItem", TypeOfLock.Shop, 2, 100);
		s.crystalsLockItem = Lock<Pet.CustomCurrencyLI>("CrystalsItem", TypeOfLock.Shop, 3, 50);
		// Only this item is priced in crystals. It also gets an icon that the other two lock items
		// lack.
		s.crystalsLockItem.currencyType = Pet.CurrencyType.Crystals;
		s.crystalsLockItem.currencyIcon = Add<UI2DSprite>("Icon", s.crystalsLockItem.transform);

		// The bonus panel: daily rewards, the roulette and the crystals collected.
		Transform panel = s.bonusPanel.transform;
		// The open button sits on the select screen and the close button sits inside the panel,
		// and both point at the same bonus panel.
		s.openBonus = Add<OpenBonusPanel>("Btn_Bonus", s.selectContainer.transform);
		s.openBonus.bonusPanel = s.bonusPanel;
		// Only the opening button has active set to true; the close button keeps its default.
		s.openBonus.active = true;
		s.closeBonus = Add<OpenBonusPanel>("Btn_Close", panel);
		s.closeBonus.bonusPanel = s.bonusPanel;
		// Closing the panel shows the rate window while it is due, else a spaced interstitial.
		EventDelegate.Add(s.closeBonus.onFinished, s.ggGame.ShowIntBanner);

		Pet.DailyRewardsController dr = s.dailyRewards = Add<Pet.DailyRewardsController>("DailyRewards", panel);
		// Seven days, each a reward type with its value kept as a string, such as (Money, "100")
		// or (GameItem, "ball").
		var week = new[] {
			(Pet.DailyRewardType.Money, "100"), (Pet.DailyRewardType.Crystals, "10"), (Pet.DailyRewardType.Money, "200"),
			(Pet.DailyRewardType.GameItem, "ball"), (Pet.DailyRewardType.Crystals, "20"), (Pet.DailyRewardType.Money, "500"),
			(Pet.DailyRewardType.Custom, "chest"),
		};
		// Both arrays are sized from week, so adding a tuple adds a reward and a matching "Day"
		// object, named from 1 ("Day1" to "Day7").
		dr.rewards = new Pet.DailyReward[week.Length];
		dr.items = new Pet.DailyRewardItemMono[week.Length];
		for (int i = 0; i < week.Length; i++) {
			dr.rewards[i] = new Pet.DailyReward { type = week[i].Item1, value = week[i].Item2 };
			Pet.DailyRewardItemMono item = dr.items[i] = Add<Pet.DailyRewardItemMono>("Day" + (i + 1), dr.transform);
			item.rewardIcon = Add<UI2DSprite>("Icon", item.transform);
			item.rewardValueLabel = Add<UILabel>("Value", item.transform);
			item.dayLabel = Add<UILabel>("Day", item.transform);
			item.claimedBg = Obj("Claimed", item.transform, false);
			item.activeBg = Obj("Active", item.transform, false);
		}
		// The claim button gets a sprite, a box collider and a child label here rather than
		// through a helper.
		dr.claimButton = Add<Pet.ClaimButton>("Btn_Claim", dr.transform);
		dr.claimButton.gameObject.AddComponent<UI2DSprite>();
		dr.claimButton.gameObject.AddComponent<BoxCollider>();
		Add<UILabel>("Label", dr.claimButton.transform);

		Roulette r = s.roulette = Add<Roulette>("Roulette", panel);
		// Six prize amounts from 10 to 500.
		r.prizes = new[] { 10, 20, 50, 100, 200, 500 };
		r.wheelTween = Add<TweenRotation>("Wheel", r.transform);
		// Left disabled so the wheel does not turn until the roulette starts the tween, and each
		// spin then runs for 3 seconds.
		r.wheelTween.enabled = false;
		r.wheelTween.duration = 3f;
		// The spin item and the roulette reference each other, and the roulette's button is the
		// UIButton added to the spin item's object.
		CustomTimeBasedItem spin = s.rouletteSpin = Add<CustomTimeBasedItem>("Btn_Spin", r.transform);
		spin.itemIndex = 11;
		spin.rouletteScript = r;
		r.theButton = spin.gameObject.AddComponent<UIButton>();
		spin.freeButton = Obj("Free", spin.transform);
		spin.videoButton = Obj("Video", spin.transform);
		spin.crystalsButton = Obj("Crystals", spin.transform);
		spin.timerLabel = Add<UILabel>("Timer", spin.transform);

		s.crystalsCollected = Add<PlayerPrefsToUILabel>("CrystalsCollected", panel);
		s.crystalsCollected.gameObject.AddComponent<UILabel>();
		// The key is "Achieve_" followed by the enum member's name, for example
		// "Achieve_CollectCrystal".
		s.crystalsCollected.playerPrefsKey = "Achieve_" + AchieveManager.TypeAchive.CollectCrystal;
		s.crystalsCollected.defaultValue = "0";
		s.crystalsCollected.prefix = "Crystals collected: ";
	}

	/// <summary>
	/// Set by BuildRateLanguageSound.
	/// </summary>
	public StarsRateController rateController;
	public LanguageChanger languageChanger;
	public SoundPlayer soundPlayer;
	public SoundVolumeController soundButton;
	public GameObject settingsPanel;
	public Tab[] tabs;
	public OpenUrl moreGamesButton;

	/// <summary>The rate window, language, sound and the small components.</summary>
	static void BuildRateLanguageSound(HubScene s, Transform ui)
	{
		// Makes a Sprite that carries only a name, used for every sprite this method assigns.
		Sprite Sprite(string name) { return new Sprite { name = name }; }

		// The rate window is a Resources prefab: the text, five stars that light up, a close button.
		s.rateController = Add<StarsRateController>("StarsRateController", ui);
		s.rateController.prefabParent = ui;
		s.rateController.prefabPath = "Prefabs/RateWindow";
		s.rateController.andoidURL = "market://details?id=" + Application.identifier;
		// The window is built here and registered under the controller's prefabPath below. Because
		// the same field feeds both, the path the controller loads and the registered resource
		// always match.
		GameObject window = Prefab("RateWindow");
		window.AddComponent<UIPanel>();
		StarRate_Pref pref = window.AddComponent<StarRate_Pref>();
		pref.textRate = Add<UILabel>("TextRate", window.transform);
		pref.textAfterRate = Add<UILabel>("TextAfterRate", window.transform, false);
		pref.starsParent = Obj("Stars", window.transform).transform;
		pref.deltaEnableStar = 0.2f;
		pref.stars = new StarRate[5];
		for (int i = 0; i < pref.stars.Length; i++) {
			StarRate star = pref.stars[i] = Add<StarRate>("Star_" + (i + 1), pref.starsParent);
			// Star values run from 1 to 5 in child order.
			star.value = i + 1;
			// The lit part of each star starts hidden, and a disabled alpha tween fades it in from
			// 0 over 0.3 seconds when it is played.
			star.activeStar = Obj("ActiveStar", star.transform, false);
			star.activeStar.AddComponent<UI2DSprite>();
			star.tweenAlpha = star.activeStar.AddComponent<TweenAlpha>();
			star.tweenAlpha.from = 0f;
			star.tweenAlpha.duration = 0.3f;
			star.tweenAlpha.enabled = false;
		}
		Add<StarRate_BtnClose>("BtnClose", window.transform);
		Host.RegisterResource(s.rateController.prefabPath, window);

		s.languageChanger = Add<LanguageChanger>("LanguageChanger");
		// One sprite (the logo) and one label (the play text) switch with the language, each with
		// an English and a Russian value.
		s.languageChanger.spritesLanguageInfo = new[] {
			new SpriteLanguageInfo { ui2dSprite = Add<UI2DSprite>("Logo", ui), english = Sprite("logo_en"), russian = Sprite("logo_ru") },
		};
		s.languageChanger.labelsLanguageInfo = new[] {
			new LabelLanguageInfo { uiLabel = Add<UILabel>("PlayLabel", ui), english = "Play", russian = "Играть" },
		};

		// A build's Resources/Sounds folder.
		foreach (string clip in new[] { "Click", "Music" }) Host.RegisterResource("Sounds/" + clip, AudioClip.Create(clip, 1f));
		// The SoundPlayer gets two AudioSources: the one-shot source is listed first in sources
		// and the loop source second.
		s.soundPlayer = Add<SoundPlayer>("SoundPlayer");
		s.soundPlayer.oneShotSoundsSource = s.soundPlayer.gameObject.AddComponent<AudioSource>();
		s.soundPlayer.loopSoundSource = s.soundPlayer.gameObject.AddComponent<AudioSource>();
		s.soundPlayer.sources = new[] { s.soundPlayer.oneShotSoundsSource, s.soundPlayer.loopSoundSource };

		s.soundButton = Add<SoundVolumeController>("BtnSound", ui);
		s.soundButton.spr = s.soundButton.gameObject.AddComponent<UI2DSprite>();
		s.soundButton.btn = s.soundButton.gameObject.AddComponent<UIButton>();
		s.soundButton.spriteOn = Sprite("sound_on");
		s.soundButton.spriteOff = Sprite("sound_off");

		// The settings panel brings its shade along; its tabs swap their sprites.
		s.settingsPanel = Obj("SettingsPanel", ui, false);
		// Both the panel and its shade start hidden, and CopyActive on the panel points at the
		// shade.
		s.settingsPanel.AddComponent<CopyActive>().copyObject = Obj("SettingsShade", ui, false);
		// The cross-wiring below uses 1 - i, so it only works for exactly two tabs.
		s.tabs = new Tab[2];
		for (int i = 0; i < s.tabs.Length; i++) {
			s.tabs[i] = Add<Tab>("Tab_" + i, s.settingsPanel.transform);
			// Each tab starts on its off sprite, and the same Sprite object is stored as
			// spriteOff.
			s.tabs[i].gameObject.AddComponent<UI2DSprite>().sprite2D = s.tabs[i].spriteOff = Sprite("tab_off");
			s.tabs[i].spriteOn = Sprite("tab_on");
			s.tabs[i].gameObject.AddComponent<UIButton>();
		}
		// Runs as a second loop because tab i's click also targets tab 1 - i, which must already
		// exist. For example, clicking tab 0 calls TabSetActive_True on tab 0 and
		// TabSetActive_False on tab 1.
		for (int i = 0; i < s.tabs.Length; i++) {
			var onClick = s.tabs[i].GetComponent<UIButton>().onClick;
			onClick.Add(new EventDelegate(s.tabs[i], "TabSetActive_True"));
			onClick.Add(new EventDelegate(s.tabs[1 - i], "TabSetActive_False"));
		}
		s.moreGamesButton = Add<OpenUrl>("BtnMoreGames", s.settingsPanel.transform);
		s.moreGamesButton.andoidURL = "market://search?q=pub:Developer";

		SpriteRenderer market = Add<SpriteRenderer>("MarketBadge", ui);
		market.gameObject.AddComponent<ChangeMarketSprite>().spriteRend = market;
		// Two sprites are given to the badge, iOS first and Android second.
		market.GetComponent<ChangeMarketSprite>().sprites = new[] { Sprite("market_ios"), Sprite("market_android") };

		GameObject particles = Obj("MenuParticles", ui);
		particles.AddComponent<ParticleSystem>();
		particles.AddComponent<ParticleSystemRenderer>();
		particles.AddComponent<ParticleNoTimeScale>();
		Add<MeshRenderer>("MenuBackgroundTex").gameObject.AddComponent<animatedTex>();
	}

	/// <summary>
	/// Wraps one key with its English and Russian strings for the LanguageTexts array.
	/// </summary>
	static LanguageText Text(string name, string english, string russian)
	{
		return new LanguageText { name = name, english = english, russian = russian };
	}

	/// <summary>Clicks the hub's button for the game; its scene loads at the start of the next frame.</summary>
	public void Open(MiniGameType type)
	{
		// The cast relies on gameButtons being in MiniGameType order. Host.Step follows the click
		// so that the load the click starts has run when Open returns.
		Host.Click(gameButtons[(int)type]);
		Host.Step();
	}
}
