/*
 * Runs one round of the knife-throwing game and acts as its hub. Awake publishes the component as
 * Instance and maps the three fixed difficulties to their settings. Start picks a location and,
 * when a fast-start level index is stored in PlayerPrefs, launches that level at once. Other
 * scripts report knife counts, progress, bonus hits and failures through the public methods, and
 * the controller turns these into static events that listeners subscribe to. A round ends in Win
 * or GameOver, and both raise OnGameEnd. The next round begins by writing the level index to
 * PlayerPrefs and reloading the scene, where Start reads it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TowerKnife
{
    public class MyDebug
    {
        /// <summary>
        /// Accepts a message and does nothing with it, so every MyDebug.Log call below produces no
        /// output.
        /// </summary>
        public static void Log(string message)
        {
        }
    }

    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Raised by LoadLevelWithDifficulity with the index of the level that has just started.
        /// </summary>
        public delegate void GameStartedEvent(int lvlIndex);
        public static event GameStartedEvent OnGameStart;

        public delegate void KnifesRanOutEvent();
        public static event KnifesRanOutEvent OnKnifesRanOut;

        public delegate void KnifesAddEvent();
        public static event KnifesAddEvent OnKnifesAdd;

        public delegate void GameEndEvent();
        public static event GameEndEvent OnGameEnd;

        public delegate void GameOverEvent();
        public static event GameOverEvent OnGameOver;

        /// <summary>
        /// Raised by Win with the index already advanced to the next level, e.g. 4 after finishing
        /// level 3.
        /// </summary>
        public delegate void WinEvent(int lvlIndex);
        public static event WinEvent OnWin;

        public delegate void GamePauseEvent();
        public static event GamePauseEvent OnGamePause;

        public delegate void GameUnPauseEvent();
        public static event GameUnPauseEvent OnGameUnPause;

        /// <summary>
        /// OnSlowDownSpeed carries slowdownFactor, and OnSpeedNormalize follows once slowSpeedTime
        /// seconds of scaled time have passed.
        /// </summary>
        public delegate void SlowDownSpeedEvent(float slowFactor);
        public delegate void SpeedNormalizeEvent();
        public static event SlowDownSpeedEvent OnSlowDownSpeed;
        public static event SpeedNormalizeEvent OnSpeedNormalize;

        public delegate void ExplosionInitEvent();
        public static event ExplosionInitEvent OnExplosionInit;

        public delegate void ReduceObstaclesEvent();
        public static event ReduceObstaclesEvent OnReduceObstacles;

        public delegate void LightningInitEvent();
        public static event LightningInitEvent OnLightningInit;

        /// <summary>
        /// Set in Awake, so the last GameController to wake replaces any earlier one.
        /// </summary>
        public static GameController Instance;

        [Header("Game Settings")]
        public bool gameStarted;

        //Intro
        public bool alwaysFastStart = true;

        //Bonuses
        [Header("Bonuses Settings")]
        public int goldBonusAmount = 40;

        //Slow
        public float slowSpeedTime = 15f;
        public float slowdownFactor = 0.4f;

        //Shield
        public bool haveShield = false;

        [Header("UI Settings")]
        public UISlider levelProgressSlider;
        public UI2DSprite progressIndicator;
        public UILabel knifeCounterLabel;
        public GameObject gameWindow;
        public GameObject settingsWindow;
        public GameObject winWindow;
        public GameObject gameOverWindow;

        public UILabel rewardMoney;
        public UILabel rewardCrystal;

        [Header("Second Chance")]
        public TowerKnife_TBI towerKnifeTBI;
        public GameObject secondChanceWindow;
        public TweenFill tweenFill;
        /// <summary>
        /// Limits the second-chance offer to one per round. It is set when the window opens and
        /// cleared when CheckFastGame starts a level.
        /// </summary>
        public bool isWasSecondChanceShowAtThisRound;

        public List<GameObject> bonusesPrefabs = new List<GameObject>();
        public GameObject goldBonusPrefab;

        public GameObject shieldEffect;

        [Header("Levels Settings")]
        public bool randomLocationOnStart = true;
        public GameObject[] locations;
        public Color[] colorsForLocation;
        public List<LevelDifficulity> levelDifficulties = new List<LevelDifficulity>();
        /// <summary>
        /// Chosen by LoadLevelWithDifficulity and read by GetLevelSettings.
        /// </summary>
        private LevelDifficulity levelDifficulity;
        public List<LevelSettings> levelsCustomSettings = new List<LevelSettings>();

        [Header("Difficulity Settings")]
        //Levels settings
        public LevelSettings easySettings;
        public LevelSettings normalSettings;
        public LevelSettings hardSettings;
        /// <summary>
        /// Filled in Awake with the three fixed difficulties. Custom is never a key and is handled
        /// separately in GetLevelSettings.
        /// </summary>
        private SortedList<LevelDifficulity, LevelSettings> settingsList = new SortedList<LevelDifficulity, LevelSettings>();

        public int playerKnifeIndex;
        [HideInInspector]
        public int playingLvlIndex = -1;
        /// <summary>
        /// Knives left to throw; UpdateKnifeCounter keeps it at zero or above.
        /// </summary>
        private int knifeCount;
        private int winCounter;
        private int deathCounter;

        public static string currentPlayerLevelPrefKey = "CurrentPlayerLevel";
        public static string currentPlayerKnifePrefKey = "CurrentPlayerKnife";
        /// <summary>
        /// While this key exists, the next Start launches the stored level at once. CheckFastGame
        /// deletes it after use.
        /// </summary>
        private string fastGameStartPrefKey = "FastGameLvlIndex";
        private string winCounterPrefKey = "WinCounter";
        private string deathCounterPrefKey = "DeathCounter";

        void Awake()
        {
            // Knives and other scripts reach the controller through Instance, so it is set before
            // anything else here.
            Instance = this;
            settingsList.Add(LevelDifficulity.Easy, easySettings);
            settingsList.Add(LevelDifficulity.Normal, normalSettings);
            settingsList.Add(LevelDifficulity.Hard, hardSettings);

            // GameSettings.Instance must already be set here, or this line throws a
            // NullReferenceException.
            playerKnifeIndex = GameSettings.Instance.playerKnife;
        }

        void Start()
        {
            //Setup fast game for testing 
            if (alwaysFastStart)
            {
                // With alwaysFastStart on, the saved current level is written as the fast-start
                // index, so CheckFastGame always finds the key and play starts immediately.
                PlayerPrefs.SetInt(fastGameStartPrefKey, GameSettings.Instance.currentLevel);
            }

            if (randomLocationOnStart)
            {
                // The int overload of Random.Range excludes the upper bound, so with three
                // locations it picks 0, 1 or 2; locations must not be empty.
                SetLocation(Random.Range(0, locations.Length));
            }

            CheckFastGame();

        }

        private void SetLocation(int locationIndex)
        {
            locations[locationIndex].SetActive(true);
            // colorsForLocation is indexed in parallel with locations and needs at least as many
            // entries. One color serves as both background and fog, so distant geometry fades into
            // the sky.
            Camera.main.backgroundColor = colorsForLocation[locationIndex];
            RenderSettings.fog = true;
            RenderSettings.fogColor = colorsForLocation[locationIndex];
            RenderSettings.fogMode = FogMode.Linear;
            // Linear fog is clear up to 65 units from the camera and full at 120.
            RenderSettings.fogStartDistance = 65;
            RenderSettings.fogEndDistance = 120;
            RenderSettings.ambientLight = Color.white;
        }

        private void CheckFastGame()
        {
            if (PlayerPrefs.HasKey(fastGameStartPrefKey))
            {
                MyDebug.Log("Fast Game Founded!");
                int fastGameStartIndex = PlayerPrefs.GetInt(fastGameStartPrefKey, 0);

                deathCounter = PlayerPrefs.GetInt(deathCounterPrefKey, 0);
                winCounter = PlayerPrefs.GetInt(winCounterPrefKey, 0);

                // Stored indices past the end of levelDifficulties fall back to Hard. For example,
                // with five entries index 7 plays Hard, while index 2 uses entry 2.
                if (fastGameStartIndex >= levelDifficulties.Count)
                {
                    LoadLevelWithDifficulity(fastGameStartIndex, LevelDifficulity.Hard);
                }
                else
                {
                    LoadLevelWithDifficulity(fastGameStartIndex, levelDifficulties[fastGameStartIndex]);
                }
                
                // Deleting the key means a later scene load without a new write leaves the game
                // window hidden and starts nothing.
                PlayerPrefs.DeleteKey(fastGameStartPrefKey);
                isWasSecondChanceShowAtThisRound = false;
                secondChanceWindow.SetActive(false);

                gameWindow.SetActive(true);
            }
            else
            {
                gameWindow.SetActive(false);
            }
        }

        public GameObject GetRandomBonusPrefab()
        {
            // Picks uniformly with the upper bound excluded; an empty bonusesPrefabs list throws.
            return bonusesPrefabs[Random.Range(0, bonusesPrefabs.Count)];
        }

        /// <summary>
        /// With increment true, value is added, and negative values subtract; otherwise value
        /// replaces the count. Any result at or below zero is clamped to 0 and raises
        /// OnKnifesRanOut. For example, count 1 with value -1 gives 0 and fires the event, and
        /// setting 0 directly fires it too.
        /// </summary>
        public void UpdateKnifeCounter(int value, bool increment = true)
        {
            if (increment)
            {
                knifeCount += value;
            }
            else
            {
                knifeCount = value;
            }

            if (knifeCount <= 0)
            {
                knifeCount = 0;

                if (OnKnifesRanOut != null)
                {
                    OnKnifesRanOut();
                }
            }
            knifeCounterLabel.text = knifeCount.ToString();
        }

        public void SetProgressSteps(int steps)
        {
            // One more than steps, so the slider has exactly steps intervals: steps 4 gives five
            // positions 0, 0.25, 0.5, 0.75 and 1.
            levelProgressSlider.numberOfSteps = steps + 1;
        }

        public void UpdateProgress(int value)
        {
            // value counts what remains, and the slider fills as it drops. With five positions,
            // value 4 gives (-4+4)/4 = 0, value 1 gives 3/4 = 0.75, and value 0 gives 1. Casting
            // the divisor to float keeps the division from truncating.
            levelProgressSlider.Set(
                (-value + (levelProgressSlider.numberOfSteps - 1)) / (float)(levelProgressSlider.numberOfSteps - 1),
                true);
            progressIndicator.fillAmount = levelProgressSlider.value;
        }

        public void LoadLevelWithDifficulity(int levelIndex, LevelDifficulity lvlDifficulity)
        {
            // Both values are stored before OnGameStart fires, so GetLevelSettings already
            // reflects this level inside any listener.
            levelDifficulity = lvlDifficulity;
            playingLvlIndex = levelIndex;

            gameStarted = true;
            gameWindow.SetActive(true);

            if (OnGameStart != null)
            {
                OnGameStart(playingLvlIndex);
            }
        }

        public LevelSettings GetLevelSettings()
        {
            // Custom levels take their settings by level index from levelsCustomSettings, which
            // needs an entry for playingLvlIndex. Other difficulties share the per-difficulty
            // settings in settingsList.
            if (levelDifficulity == LevelDifficulity.Custom)
            {
                return levelsCustomSettings[playingLvlIndex];
            }


            return settingsList[levelDifficulity];
        }

        public void RestartCurrentLevel()
        {
            MyDebug.Log("RestartCurrentLevel!");
            // Storing the unchanged index makes CheckFastGame in the reloaded scene start the same
            // level.
            PlayerPrefs.SetInt(fastGameStartPrefKey, playingLvlIndex);
            ReloadGameScene();
        }

        public IEnumerator PlayNextLevel()
        {
            MyDebug.Log("PlayNextLevel!");
            // Win has already advanced playingLvlIndex, so the reloaded scene starts the next
            // level.
            PlayerPrefs.SetInt(fastGameStartPrefKey, playingLvlIndex);
            PlayerPrefs.SetInt(deathCounterPrefKey, 0); //Reset death counter
            // The realtime wait keeps the two-second pause running even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(2f);
            ShowBannerOnWin();
            ReloadGameScene();
        }

        public void ReloadGameScene()
        {
            // Everything in the scene is rebuilt, so round state that must survive the reload is
            // written to PlayerPrefs first.
            SceneReloader.Instance.ReloadScene("ToweKnife_game", true);
        }

        public void Win()
        {
            MyDebug.Log("Win!");
            SoundManager.Instance.PlayWin();
            gameStarted = false;
            // Advanced before saving, rewarding and the analytics log, so all of them see the next
            // level's index.
            playingLvlIndex++;

            GameSettings.Instance.SaveCurrentLevel(playingLvlIndex);

            if (OnWin != null)
            {
                OnWin(playingLvlIndex);
            }

            if (OnGameEnd != null)
            {
                MyDebug.Log("OnGameEnd:");
                OnGameEnd();
            }

            // Logs the reached level as a 1-based number: finishing index 0 leaves playingLvlIndex
            // at 1 and logs _LevelReached_2.
            if (Pet.Analytics.Instance) Pet.Analytics.Instance.AddLog(new Pet.AnalitycsEvent(Pet.AnalitycsEventType.TowerKnife + "_LevelReached_" + (playingLvlIndex + 1)));
            AddRewardsOnWin();
            winWindow.SetActive(true);
            // The coroutine waits, may show an interstitial, then reloads into the next level.
            StartCoroutine(PlayNextLevel());
        }

        private void AddRewardsOnWin()
        {
            // GetLevelRewardMoney is called twice and returns the same amount both times, because
            // playingLvlIndex does not change in between. One crystal is added alongside.
            RewardedVideoController.Instance.AddCurrency(GetLevelRewardMoney(), true);
            Pet.CustomCurrencyData.Instance.AddCustomCurrency(1, true);

            rewardMoney.text = "+" + GetLevelRewardMoney();
            rewardCrystal.text = "+" + 1;
        }

        private int GetLevelRewardMoney()
        {
            // Tiers on the already-advanced index: 0–5 give 50, 6–10 give 100 and 11–20 give 125.
            // From 21 on, the amount grows by 25 per ten levels through integer division, e.g. 21
            // gives 75 + 2*25 = 125, 30 gives 150 and 45 gives 175.
            int moneyValue = 50;

            if(playingLvlIndex >= 6 && playingLvlIndex <= 10)
            {
                moneyValue = 100;
            }
            else if (playingLvlIndex >= 11 && playingLvlIndex <= 20)
            {
                moneyValue = 125;
            }
            else if (playingLvlIndex >= 21)
            {
                moneyValue = 75 + (playingLvlIndex / 10) * 25;
            }

            return moneyValue;
        }

        public void GameOver()
        {
            MyDebug.Log("GameOver!");
            SoundManager.Instance.PlayLoose();

            // Cleared before the events fire, so listeners see the round as stopped.
            gameStarted = false;

            if (OnGameOver != null)
            {
                OnGameOver();
            }

            if (OnGameEnd != null)
            {
                OnGameEnd();
            }

            gameOverWindow.SetActive(true);

            // The game-over window is shown first, and the second-chance window opens over it at
            // most once per round.
            if (IsNeedShowSecondChanceWindow())
            {
                OpenSecondChanceWindow();
            }

            ShowBannerOnGameOver();
        }

        /// <summary>
        /// Counts every death. On the tenth, the counter wraps to 0 and an interstitial is shown
        /// when AdMob is present. The count is persisted across reloads, and PlayNextLevel resets
        /// it to 0.
        /// </summary>
        private void ShowBannerOnGameOver()
        {
            deathCounter++;

            if(deathCounter >= 10)
            {
                deathCounter = 0;

                if (AdMob.Instance)
                {
                    AdMob.Instance.ShowInterstitial();
                }
            }

            MyDebug.Log("deathCounter: " + deathCounter);
            PlayerPrefs.SetInt(deathCounterPrefKey, deathCounter);
        }

        private void ShowBannerOnWin()
        {
            // winCounter is only counted and stored; the ad timing below depends on the advanced
            // level index alone.
            winCounter++;

            // Up to 15, an ad follows indices 3, 6, 9, 12 and 15. Index 16 matches no branch. From
            // 17 to 50 every even index gets one, and above 50 every win does.
            if(playingLvlIndex <= 15)
            {
                if (playingLvlIndex > 0 && playingLvlIndex % 3 == 0)
                {
                    if (AdMob.Instance)
                    {
                        AdMob.Instance.ShowInterstitial();
                    }
                }
            }
            else if(playingLvlIndex > 16 && playingLvlIndex <= 50)
            {
                if (playingLvlIndex % 2  == 0 )
                {
                    if (AdMob.Instance)
                    {
                        AdMob.Instance.ShowInterstitial();
                    }
                }
            }
            else if(playingLvlIndex > 50)
            {
                if (AdMob.Instance)
                {
                    AdMob.Instance.ShowInterstitial();
                }
            }

            

            PlayerPrefs.SetInt(winCounterPrefKey, winCounter);
        }

        private void OpenSecondChanceWindow()
        {
            // Marked before showing, so a second GameOver in this round skips the offer.
            isWasSecondChanceShowAtThisRound = true;
            secondChanceWindow.SetActive(true);
            // Restarting the tween from its beginning makes each offer replay the whole fill.
            tweenFill.ResetToBeginning();
            tweenFill.PlayForward();
        }

        public void ActivateSecondChance()
        {
            // Resumes the round with one knife added, then raises OnKnifesAdd so listeners react
            // to the new knife.
            gameStarted = true;
            UpdateKnifeCounter(1);

            if (OnKnifesAdd != null)
            {
                OnKnifesAdd();
            }

            gameOverWindow.SetActive(false);
            secondChanceWindow.SetActive(false);
        }

        private bool IsNeedShowSecondChanceWindow()
        {
            // The indicator is refreshed before available is read, so the check uses its current
            // state.
            towerKnifeTBI.UpdateIndicator();

            if (isWasSecondChanceShowAtThisRound == true)
            {
                return false;
            }

            if (towerKnifeTBI.available == false)
            {
                return false;
            }

            return true;
        }

        public void SecondChanceDeclined()
        {
            // Only the offer closes; the game-over window stays open.
            secondChanceWindow.SetActive(false);
        }

        public void KnifeFail()
        {
            MyDebug.Log("KnifeFail!");
            // A shield absorbs one failure: the knife is given back, OnKnifesAdd is raised, and
            // the shield and its effect are removed.
            if (!haveShield)
            {
                GameOver();
            }
            else
            {
                UpdateKnifeCounter(1);
                if (OnKnifesAdd != null)
                {
                    OnKnifesAdd();
                }
                haveShield = false;
                shieldEffect.SetActive(false);
            }
        }

        public void GamePause()
        {
            // Scaled time stops, which also stalls the WaitForSeconds in SlowDownTimer. The
            // realtime wait in PlayNextLevel keeps running.
            Time.timeScale = 0;
            if (OnGamePause != null)
            {
                OnGamePause();
            }
        }

        public void GameUnPause()
        {
            Time.timeScale = 1;
            if (OnGameUnPause != null)
            {
                OnGameUnPause();
            }
        }

        public void BonusHit(TowerBonus towerBonus)
        {
            MyDebug.Log("BonusHit!");

            // Every bonus, whatever its type, pays goldBonusAmount before its own effect.
            RewardedVideoController.Instance.AddCurrency(goldBonusAmount, true);

            if (towerBonus.type == TowerBonusType.Shield)
            {
                haveShield = true;

                shieldEffect.SetActive(true);
            }

            if (towerBonus.type == TowerBonusType.Gold)
            {
                SoundManager.Instance.PlayGetMoney();
                if (AchieveManager.Instance != null)
                {
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.KH_Apple, 1);
                }
            }
            
            if (towerBonus.type == TowerBonusType.SlowTower)
            {
                // The timer starts only when there are listeners, so without them no
                // OnSpeedNormalize follows.
                if (OnSlowDownSpeed != null)
                {
                    OnSlowDownSpeed(slowdownFactor);
                    // Started by name so NormalizeTowerSpeed can stop it by name.
                    StartCoroutine("SlowDownTimer");
                }
            }

            if (towerBonus.type == TowerBonusType.Explosion)
            {
                if (OnExplosionInit != null)
                {
                    OnExplosionInit();
                }
            }

            if(towerBonus.type == TowerBonusType.ObstacleReduce)
            {
                if (OnReduceObstacles != null)
                {
                    OnReduceObstacles();
                }
            }

            if (towerBonus.type == TowerBonusType.Lightning)
            {
                if(OnLightningInit != null)
                {
                    OnLightningInit();
                }
            }
        }

        IEnumerator SlowDownTimer()
        {
            yield return new WaitForSeconds(slowSpeedTime);
            NormalizeTowerSpeed();
        }

        private void NormalizeTowerSpeed()
        {
            MyDebug.Log("NormalizeTowerSpeed!");
            // Stops every SlowDownTimer still running on this component. When slow bonuses
            // overlap, the first timer to finish ends the slowdown for all of them.
            StopCoroutine("SlowDownTimer");
            if (OnSpeedNormalize != null)
            {
                OnSpeedNormalize();
            }
        }

        [ContextMenu("ClearPlayerPrefs")]
        public void ClearPlayerPrefs()
        {
            // Editor context-menu action that wipes every PlayerPrefs key, including the saved
            // level and counters.
            PlayerPrefs.DeleteAll();
        }
    }
}
