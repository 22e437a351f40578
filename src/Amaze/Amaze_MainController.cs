/*
 * Runs a session of the maze game. It restores the saved level number, then Init sets up the ball
 * settings, the level controller and the ball in that order, because each reads state the previous
 * one prepared. While isStart is true, a play timer runs and the ball accepts swipes. GameOverWin,
 * reached by clearing the floor or by SkipLevel, stops play, shows the win window, advances and
 * saves the level, and plays fireworks. BtnPlayAfterWin grants a time-based reward, sometimes
 * shows an interstitial, and calls Init again for the next level. Other singletons such as
 * analytics, ads and currency are used only when their instances exist.
 */
using UnityEngine;

namespace Amaze
{
    public class Amaze_MainController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; Amaze_SelectItem reads currentLevel through it.
        /// </summary>
        public static Amaze_MainController Instance;

        /// <summary>
        /// True while a level is in play. It gates both the timer and the ball's input.
        /// </summary>
        public bool isStart;

        [Header("Controllers")]
        public Amaze_LevelController levelController;
        public Amaze_BallSettings ballSettings;

        [Header("Ball")]
        public Amaze_Ball ball;

        [Header("Level")]
        public int currentLevel;


        public UILabel currentLevelLabelUI;

        public int minLevelRandom;
        public int maxlevelRandom;

        [Header("Particles")]
        public ParticleSystem[] fireworksParticles;
        public AudioSource fireworksSound;

        [Header("GameOver")]
        public GameObject gameOverWindowWin;
        
        public UILabel winLabel;

        public TweenPosition winTweenPos;
        
        public TweenAlpha winTweenAlpha;

        [Header("UI")]
        public GameObject btnSkipLevel;

        [Header("Game Timer")]
        public float gameTimer = 0;

        private void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            currentLevel = PlayerPrefs.GetInt("Amaze_CurrentLevel", 1);
            Init();

            if (RateDialog.Instance != null)
            {
                RateDialog.Instance.canShowInRuntime = false;
            }

            if (TimeCounter.Instance != null)
            {
                TimeCounter.Instance.ChangeType(TimeCounterType.InAmazeGame);
            }

            if(Pet.Analytics.Instance != null)
            {
                Pet.AnalitycsEvent analitycsEvent = new Pet.AnalitycsEvent(Pet.AnalitycsEventType.GameAmaze + "GameOpened");

                Pet.Analytics.Instance.AddLog(analitycsEvent);
            }
        }

        public void Init()
        {
            isStart = true;
            gameTimer = 0f;
            
            gameOverWindowWin.SetActive(false);

            currentLevelLabelUI.text = currentLevel + "";
            // The background color must be picked before levelController.Init, because
            // UpdateColors reads it, and ball.Init must come last, because it reads the level and
            // the cell size.
            ballSettings.SetBackGroundColor(currentLevel);
            ballSettings.SetCurIndexSetting(PlayerPrefs.GetInt("Amaze_Shop_Balls_CurrentItemNum", 0));
            levelController.Init(currentLevel);

            ball.Init();

            btnSkipLevel.SetActive(true);
        }


        /// <summary>
        /// Pays 150 for a level cleared in under 10 seconds. From 10 to 20 seconds it subtracts 10
        /// per whole second over 10, and from 20 seconds on it pays 50. Example: 14.7 seconds gives
        /// 150 - 40 = 110.
        /// </summary>
        void GiveReward()
        {
            int _amountToGive = 150;            
            
            if(gameTimer >= 10f)
            {
                if(gameTimer >= 20f)
                {
                    _amountToGive -= 100;
                    
                }
                else
                {
                    _amountToGive -= ((int)gameTimer - 10) * 10;
                    
                }
            }

            

            if(RewardedVideoController.Instance != null)
            {
                RewardedVideoController.Instance.AddCurrency(_amountToGive, true);
                
            }

            if(Pet.CustomCurrencyData.Instance)
            {
                Pet.CustomCurrencyData.Instance.AddCustomCurrency(1, true);
            }
        }

        public void GameOverWin()
        {
            // Clearing isStart stops both the play timer and the ball's swipe handling.
            isStart = false;
            
            gameOverWindowWin.SetActive(true);
            btnSkipLevel.SetActive(false);

            if (LanguageTexts.Instance != null)
            {
                winLabel.text = LanguageTexts.Instance.GetText("LevelPassed_01") + "  " + currentLevel + "  " + LanguageTexts.Instance.GetText("LevelPassed_02");
            }
            else
            { 
                winLabel.text = string.Format("Level {0} Passed", currentLevel);
            }
            
            winTweenPos.ResetToBeginning();
            winTweenPos.PlayForward();

            winTweenAlpha.ResetToBeginning();
            winTweenAlpha.PlayForward();
            
            // Clears the stored random pick, so the next level above minLevelRandom draws a new
            // one.
            PlayerPrefs.SetInt("Amaze_CurrentRandomLevel", -1);

            if (Pet.Analytics.Instance != null)
            {
                Pet.AnalitycsEvent analitycsEvent = new Pet.AnalitycsEvent(Pet.AnalitycsEventType.GameAmaze + "_LevelReached_" + currentLevel);

                Pet.Analytics.Instance.AddLog(analitycsEvent);
            }

            // The level number is advanced and saved here, before the player presses play, so the
            // win label above still shows the level just cleared.
            LevelUp();
            ballSettings.RandomizeSpriteIndex();
            ShowFireworks();
        }
        
        void LevelUp()
        { 
            currentLevel += 1;
            PlayerPrefs.SetInt("Amaze_CurrentLevel", currentLevel);
        }

        public void BtnPlayAfterWin()
        {
            GiveReward();

            // currentLevel has already been advanced here, so the interstitial shows after
            // clearing levels 3, 6, 9 and so on. Example: after winning level 3, (4 - 1) % 3 = 0.
            if (IsNeedShowIntBanner() == true)
            {
                if (AdMob.Instance != null)
                {
                    AdMob.Instance.ShowInterstitial();
                }
            }

            Init();
        }

        bool IsNeedShowIntBanner()
        {
            if ((currentLevel-1) % 3 == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A skip is handled as a win, so it also advances the saved level.
        /// </summary>
        public void SkipLevel()
        {
            GameOverWin();
        }

        public void ShowFireworks()
        {
            for (int i = 0; i < fireworksParticles.Length; i++)
            {
                fireworksParticles[i].Play();
            }
            fireworksSound.Play();
        }
        
        public void HideFireworks()
        {
            for (int i = 0; i < fireworksParticles.Length; i++)
            {
                fireworksParticles[i].Clear(true);
            }
        }

        private void Update()
        {
            if (isStart == true)
            {
                gameTimer += Time.deltaTime;
            }
        }

        [ContextMenu("Clear Player Prefs")]
        public void ClearPlayerPrefs()
        { 
            // Deletes every PlayerPrefs key of the application, not only the Amaze keys.
            PlayerPrefs.DeleteAll();
        }

        public void ShowIntBanner()
        {
            if (AdMob.Instance)
            {
                AdMob.Instance.ShowInterstitialBanner();
            }
        }
    }
}
