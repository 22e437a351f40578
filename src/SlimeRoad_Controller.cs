/*
 * Runs one level of the slime road game: it loads the saved level, works out how many rings are
 * needed to win, builds the first road through the road generator and waits for a tap. Parts and
 * rings call back into it as the ball moves, through BallNeedNextPart, ChangeState, RingTake,
 * MissRing and GameOver. It turns those calls into score, the progress bar, streak rewards, the
 * win and lose windows, a once-per-round second chance and ads. Init runs after Start caches the
 * three singletons and is reused by every reset, so anything a fresh round needs is set there.
 */
using System.Collections;
using Pet;
using UnityEngine;

public class SlimeRoad_Controller : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other objects can reach the controller from their own Start; a second
    /// controller would overwrite it.
    /// </summary>
    public static SlimeRoad_Controller Instance;

    [Header("GameState")]
    public SlimeRoad_Controller_State state;

    [Header("Level")]
    public int currentLevel;
    public float levelProgress;

    [Header("Level Settings")]
    public int scoreToEndLevel;
    [HideInInspector]
    public bool isLastBasicRoad;

    int __currentScore;
    /// <summary>
    /// Assigning clamps the score to 0..scoreToEndLevel and restarts the progress tween at 95 % of
    /// the score fraction, so the bar only becomes full through the win's SetProgressBarValue(1).
    /// Example: 5 of 10 rings gives 0.475.
    /// </summary>
    public int currentScore
    {
        get
        {
            return __currentScore;
        }
        set
        {
            __currentScore = value;

            __currentScore = Mathf.Clamp(__currentScore, 0, scoreToEndLevel);

            SetProgressBarValue((float)__currentScore / scoreToEndLevel * 0.95f);
        }
    }


    [Header("Particles")]
    public ParticleSystem[] fireworksParticles;
    public AudioSource fireworksSound;
    public GameObject particleRingTakePrefab;
    public GameObject particleRingTakePrefab_Crystal;

    [Header("Second Chance")]
    public SlimeRoadSecondChanceTBI slimeRoadSecondChanceTBI;
    public GameObject secondChanceWindow;
    public TweenFill tweenFill;
    /// <summary>
    /// Limits the second-chance offer to one per round; OpenSecondChanceWindow sets it and Init
    /// clears it.
    /// </summary>
    public bool isWasSecondChanceShowAtThisRound;

    [Header("Level UI")]
    public UI2DSprite progressBar;
    public UISlider progressSlider;
    /// <summary>
    /// Its to value also holds the last requested progress, which IsNeedShowSecondChanceWindow
    /// reads.
    /// </summary>
    TweenFill tweenFill_progressBar;
    /// <summary>
    /// Last value passed to SetProgressBarValue; the lose screen turns it into a percentage.
    /// </summary>
    float progressBarValue;
    public UILabel labelCurLevel;
    public UILabel labelNextLevel;

    [Header("GameOver")]
    public GameObject gameOverWindowLose;
    public GameObject gameOverWindowWin;
    public UILabel percentLabel;
    public UILabel winLabel;
    public TweenPosition winTweenPos;
    public TweenAlpha winTweenAlpha;

    [Header("Side Move")]
    public float currentRotationValue;
    public float oldPosX;
    public float mousePosX;
    public float rotateSpeed;
    public float maxRotateSpeed;

    SlimeRoad_RoadGenerator roadGenerator;
    SlimeRoad_ColorSettings colorSettings;
    SlimeRoad_Ball ball;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        roadGenerator = SlimeRoad_RoadGenerator.Instance;
        colorSettings = SlimeRoad_ColorSettings.Instance;
        ball = SlimeRoad_Ball.Instance;

        if (RateDialog.Instance != null)
        {
            RateDialog.Instance.canShowInRuntime = false;
        }

        tweenFill_progressBar = progressBar.GetComponent<TweenFill>();

        // The saved ball index is used directly as an index into ballsInShop, defaulting to the
        // first ball.
        ballsInShop[PlayerPrefs.GetInt("SlimeRoad_Controller_CurrentBall", 0)].SelectThis();

        // PreInit must run before Init, because Init derives the ring target and the color set
        // from currentLevel.
        PreInit();

        Init();

        if (Analytics.Instance != null)
        {
            AnalitycsEvent ae = new AnalitycsEvent(AnalitycsEventType.SlimeRoadGame + "GameOpened");
            Analytics.Instance.AddLog(ae);
        }
    }

    private void Update()
    {
        UpdateRotation();

        // The slider follows the bar's animated fill each frame, not the target value.
        if (progressSlider != null)
        {
            progressSlider.Set(progressBar.fillAmount, true);
        }
    }

    float sideStep;
    /// <summary>
    /// Steers only while exactly one touch is down. Any other count clears oldPosX, which marks "no
    /// previous sample", so the first frame of a drag only records a position. The step is the
    /// horizontal move in screen widths times rotateSpeed and unscaled frame time, so time-scale
    /// tweens do not slow steering. It is then capped at maxRotateSpeed per second. Example: a move
    /// of 0.1 screen widths with rotateSpeed 50 and dt 0.02 gives 0.1, and with maxRotateSpeed 3 it
    /// is capped to 0.06.
    /// </summary>
    void UpdateRotation()
    {
        if (Input.touches.Length != 1)
        {
            oldPosX = 0;
            return;
        }

        // With a single touch, Input.mousePosition follows that touch because Unity simulates the
        // mouse from touches by default.
        mousePosX = Input.mousePosition.x / Screen.width;

        if (oldPosX != 0)
        {
            sideStep = (mousePosX - oldPosX) * rotateSpeed * Time.unscaledDeltaTime;

            sideStep = Mathf.Clamp(sideStep, -maxRotateSpeed * Time.unscaledDeltaTime, maxRotateSpeed * Time.unscaledDeltaTime);

            SideMove(sideStep);
        }

        oldPosX = mousePosX;
    }

    public void SideMove(float value)
    {
        currentRotationValue += value;

        currentRotationValue = Mathf.Clamp(currentRotationValue, -1, 1);
    }

    void PreInit()
    {
        currentLevel = PlayerPrefs.GetInt("SlimeRoad_CurrentLevel", 1);
    }

    /// <summary>
    /// Sets up a fresh round for the current level; ResetGame calls it again. scoreToEndLevel is 3
    /// + 0.75 per level, truncated and held within 5..200: level 1 needs 5 rings, level 4 needs 6,
    /// level 10 needs 10, and the 200 cap is reached at level 263.
    /// </summary>
    void Init()
    {
        progressBar.fillAmount = 0;

        scoreToEndLevel = Mathf.Clamp((int)(3 + 0.75f * currentLevel), 5, 200);

        // Assigned after scoreToEndLevel so that the setter's clamp and bar fraction use the new
        // target.
        currentScore = 0;

        labelCurLevel.text = string.Empty + currentLevel;
        labelNextLevel.text = string.Empty + (currentLevel + 1);

        ball.PreInit();

        // Color sets cycle by level: with 4 sets, level 5 uses set 0 again.
        colorSettings.SetSettings((currentLevel - 1) % colorSettings.colorSettings.Length);

        roadGenerator.Init();
        // The first road starts slightly below and behind the ball's position.
        roadGenerator.Generate(SlimeRoad_RoadGenerator_Type.BasicParts, ball.transform.position + new Vector3(0, -0.1f, -0.6f));

        // S0_None waits for GameTap before jumping starts.
        ChangeState(SlimeRoad_Controller_State.S0_None);

        ball.Init();
        tapToGoWindow.SetActive(true);

        ButtonsContainerSetActive(true);

        isWasSecondChanceShowAtThisRound = false;
        secondChanceWindow.SetActive(false);
        currentRotationValue = 0;

        if (AchieveManager.Instance != null)
        {
            AchieveManager.Instance.SetLevel(AchieveManager.TypeAchive.SlimeRoad_LevelReached, currentLevel);
        }

        HideFireworks();
    }

    /// <summary>
    /// Treats the generator's parts list as a queue: the finished part is removed and the new head
    /// is returned, or null when no parts remain. Passing null only reads the head.
    /// </summary>
    public SlimeRoad_Part BallNeedNextPart(SlimeRoad_Part oldPart)
    {
        if (oldPart != null)
        {
            roadGenerator.parts.Remove(oldPart);
        }

        if (roadGenerator.parts.Count != 0)
        {
            return roadGenerator.parts[0];
        }

        return null;
    }

    /// <summary>
    /// state is assigned before the switch, so the nested calls in S2 and S4 leave the final state
    /// as S3_Fly or S1_Jumping. S2 spawns flying parts 2 units above the ball. S4 spawns normal
    /// parts 2 below and 2 ahead for the landing.
    /// </summary>
    public void ChangeState(SlimeRoad_Controller_State _state)
    {
        state = _state;

        switch (_state)
        {
            case SlimeRoad_Controller_State.S0_None:
                ball.ParticleFlySetActive(false);
                break;
            case SlimeRoad_Controller_State.S1_Jumping:
                break;
            case SlimeRoad_Controller_State.S2_StartFly:
                ball.ParticleFlySetActive(true);
                roadGenerator.Generate(SlimeRoad_RoadGenerator_Type.FlyParts, ball.transform.position + new Vector3(0, 2f, 0));
                soundStartFly.Play();
                ChangeState(SlimeRoad_Controller_State.S3_Fly);
                break;
            case SlimeRoad_Controller_State.S3_Fly:
                break;
            case SlimeRoad_Controller_State.S4_EndFly:
                roadGenerator.Generate(SlimeRoad_RoadGenerator_Type.BasicParts, ball.transform.position + new Vector3(0, -2f, 2f));
                ChangeState(SlimeRoad_Controller_State.S1_Jumping);
                break;
            case SlimeRoad_Controller_State.S5_JumpInTarget:
                ball.ParticleFlySetActive(true);
                soundStartFly.Play();
                break;
            case SlimeRoad_Controller_State.S6_End:
                ball.ParticleFlySetActive(false);
                break;
        }
    }

    /// <summary>
    /// Always ends the round in S6_End first. A win fills the bar, levels up and grants one custom
    /// currency. A loss shows the percentage reached, may offer a second chance, and plays a burst
    /// tinted from the level's ring colors.
    /// </summary>
    public void GameOver(bool isWin)
    {
        ChangeState(SlimeRoad_Controller_State.S6_End);

        if (isWin)
        {
            ShowFireworks();

            gameOverWindowWin.SetActive(true);
            if (LanguageTexts.Instance != null)
            {
                winLabel.text = LanguageTexts.Instance.GetText("LevelPassed_01") + "  " + currentLevel + "  " +
                    LanguageTexts.Instance.GetText("LevelPassed_02");
            }
            else
            {
                winLabel.text = @"Level   " + currentLevel + "   Completed";
            }

            winTweenPos.ResetToBeginning();
            winTweenPos.PlayForward();


            winTweenAlpha.ResetToBeginning();
            winTweenAlpha.PlayForward();

            SetProgressBarValue(1f);

            if (Analytics.Instance != null)
            {
                AnalitycsEvent ae = new AnalitycsEvent(AnalitycsEventType.SlimeRoadGame + "_LevelReached_" + currentLevel);
                Analytics.Instance.AddLog(ae);
            }

            if (soundWin != null)
            {
                soundWin.Play();
            }

            // LevelUp saves the new level straight away, so the win counts even if no next round
            // is started.
            LevelUp();

            if (CustomCurrencyData.Instance)
            {
                CustomCurrencyData.Instance.AddCustomCurrency(1, true);
            }
        }
        else
        {
            gameOverWindowLose.SetActive(true);
            if (LanguageTexts.Instance != null)
            {
                // progressBarValue is at most 0.95 before a win, so a loss reads at most 95 %; a
                // value of 0.475 shows as 47 %.
                percentLabel.text = (int)(progressBarValue * 100) + "% " + LanguageTexts.Instance.GetText("Completed");
            }
            else
            {
                percentLabel.text = (int)(progressBarValue * 100) + "% Completed";
            }


            if (IsNeedShowSecondChanceWindow())
            {
                OpenSecondChanceWindow();
            }

            // The burst faces the ball camera and is destroyed after 5 seconds.
            GameObject go = Instantiate(loseParticlePrefab);
            go.GetComponent<SlimeRoad_ParticleRingTake>().SetColor(colorSettings.currentColorSettings.takeRing);
            go.transform.position = ball.transform.position;
            go.transform.LookAt(ball.ballCamera.transform);
            Destroy(go, 5f);

            // Each lose sprite gets a random rotation, a random color from the ring palette and a
            // random sprite, then replays its scale tween.
            for (int i = 0; i < loseSpr.Length; i++)
            {
                loseSpr[i].transform.Rotate(transform.forward, Random.Range(0f, 360f));
                loseSpr[i].color = colorSettings.currentColorSettings.takeRing[Random.Range(0, colorSettings.currentColorSettings.takeRing.Length)];
                loseSpr[i].sprite2D = loseSprites[Random.Range(0, loseSprites.Length)];

                loseSpr[i].GetComponent<TweenScale>().ResetToBeginning();
                loseSpr[i].GetComponent<TweenScale>().PlayForward();
            }

            soundLose.Play();
        }
    }

    [ContextMenu("FastGameOver")]
    public void FastGameOver()
    {
        // Editor menu shortcut; going through BtnReset also counts it toward the ad interval.
        ChangeState(SlimeRoad_Controller_State.S6_End);

        BtnReset();
    }

    /// <summary>
    /// Runs the normal win first, then hides the ball and shows a reward with the given text,
    /// amount and color. The amount is added through the rewarded video controller.
    /// </summary>
    public void GameOver_Target(string _text, int _money, Color _clr)
    {
        GameOver(true);
        ball.ModelSetActive(false);

        GameObject go = Instantiate(rewardAfterTargetPrefab, rewardsParent);

        if (RewardedVideoController.Instance != null)
        {
            RewardedVideoController.Instance.AddCurrency(_money, true);
        }

        go.GetComponent<SlimeRoad_Reward>().ChangeText(_text,
            @"+" + _money);
        go.GetComponent<SlimeRoad_Reward>().ChangeColor(_clr);

        go.GetComponent<SlimeRoad_ParticleRingTake>().SetColor(_clr);

        soundTake.Play();
    }

    void LevelUp()
    {
        currentLevel++;
        PlayerPrefs.SetInt("SlimeRoad_CurrentLevel", currentLevel);
    }

    public void GameTap()
    {
        // Only the waiting state reacts, so taps during play are ignored.
        if (state == SlimeRoad_Controller_State.S0_None)
        {
            tapToGoWindow.SetActive(false);
            ChangeState(SlimeRoad_Controller_State.S1_Jumping);
        }
    }

    /// <summary>
    /// If this is called after the win's LevelUp, currentLevel - 1 is the level just passed, and
    /// IsNeedShowIntBanner decides based on that level.
    /// </summary>
    public void ResetGameAfterWin()
    {
        if (IsNeedShowIntBanner() && AdMob.Instance != null)
        {
            AdMob.Instance.ShowInterstitial();
        }

        ResetGame();
    }

    public void ResetGame()
    {
        Init();

        gameOverWindowLose.SetActive(false);
        gameOverWindowWin.SetActive(false);
    }

    public void BtnReset()
    {
        // countLoses lives only in memory; every tenth call shows an interstitial and restarts the
        // count.
        countLoses++;

        if (countLoses >= 10)
        {
            countLoses = 0;
            if (AdMob.Instance != null)
            {
                AdMob.Instance.ShowInterstitial();
            }
        }

        ResetGame();
    }

    void OpenSecondChanceWindow()
    {
        isWasSecondChanceShowAtThisRound = true;

        secondChanceWindow.SetActive(true);

        tweenFill.ResetToBeginning();
        tweenFill.PlayForward();
    }

    /// <summary>
    /// Unlike ResetGame, this skips Init, so level, score, streak and road stay as they were, and
    /// the round resumes after the next tap. The shop buttons stay hidden for the resumed run.
    /// </summary>
    public void ActivateSecondChance()
    {
        gameOverWindowLose.SetActive(false);
        secondChanceWindow.SetActive(false);

        ChangeState(SlimeRoad_Controller_State.S0_None);

        tapToGoWindow.SetActive(true);
        ButtonsContainerSetActive(false);

        if (ball.curPart != null && ball.curPart.ring != null)
        {
            ball.curPart.ring.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the indicator before reading available. The bar target must be at least 0.4, which
    /// is about 42 % of the rings: with 10 needed, 5 rings (0.475) qualify and 4 (0.38) do not.
    /// </summary>
    bool IsNeedShowSecondChanceWindow()
    {
        slimeRoadSecondChanceTBI.UpdateIndicator();

        if (isWasSecondChanceShowAtThisRound)
        {
            return false;
        }

        if (!slimeRoadSecondChanceTBI.available)
        {
            return false;
        }

        if (tweenFill_progressBar.to >= 0.4f)
        {
            return true;
        }

        return false;
    }

    public void SecondChanceDeclined()
    {
        secondChanceWindow.SetActive(false);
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

    /// <summary>
    /// True when currentLevel - 1 is even or at least 100. Example: passing level 2 leaves
    /// currentLevel at 3, which gives 2 and shows the ad; passing level 3 gives 3 and shows no ad.
    /// </summary>
    bool IsNeedShowIntBanner()
    {
        if (currentLevel - 1 >= 100)
        {
            return true;
        }


        if ((currentLevel - 1) % 2 == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Slime rings play the take sound and may grant a streak reward; crystal rings only spawn
    /// their effect, since Ring.Take passes false for them. The streak grows after the reward, so
    /// the reward uses the streak as it stood before this ring.
    /// </summary>
    public void RingTake(SlimeRoad_Ring _ring, bool _isGenerateReward)
    {
        GameObject go = null;
        if (_ring.type == SlimeRoad_Ring_Type.Slime)
        {
            go = Instantiate(particleRingTakePrefab);

            soundTake.Play();
        }
        if (_ring.type == SlimeRoad_Ring_Type.Crystal)
        {
            go = Instantiate(particleRingTakePrefab_Crystal);
        }

        go.transform.position = _ring.ringCenter.transform.position;
        go.transform.rotation = _ring.ringCenter.transform.rotation;
        Destroy(go, 5f);

        if (_isGenerateReward)
        {
            GenerateReward();
        }

        currentStreak++;
    }

    public void MissRing()
    {
        // Any miss drops the streak back to the lowest tier.
        currentStreak = 0;
    }

    public void ShowIntBanner()
    {
        if (AdMob.Instance)
        {
            AdMob.Instance.ShowInterstitialBanner();
        }
    }

    [ContextMenu("ClearPlayerPrefs")]
    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// The tween starts from the currently shown fill, so a new value set mid-animation continues
    /// from where the bar is instead of jumping.
    /// </summary>
    public void SetProgressBarValue(float _value)
    {
        progressBarValue = _value;

        tweenFill_progressBar.from = progressBar.fillAmount;
        tweenFill_progressBar.to = progressBarValue;

        tweenFill_progressBar.ResetToBeginning();
        tweenFill_progressBar.PlayForward();
    }

    /// <summary>
    /// The base amount is 2 + level / 10, held within 5..15, so levels up to 30 give 5 and level
    /// 130 and above give 15. It is then multiplied by the streak multiplier, halved, and truncated
    /// when credited and shown. Example: level 50 gives 7, times 2 is 14, halved is 7.
    /// </summary>
    public void GenerateReward()
    {
        GameObject go = Instantiate(rewardPrefab, rewardsParent);


        SlimeRoad_Streak streak = GetStreak();
        float XP = Mathf.Clamp(2 + currentLevel / 10f, 5, 15);
        XP *= streak.multiplier;

        XP *= 0.5f;

        if (RewardedVideoController.Instance != null)
        {
            RewardedVideoController.Instance.AddCurrency((int)(XP), true);
        }

        go.GetComponent<SlimeRoad_Reward>().ChangeText(streak.textStreak,
            @"+" + (int)(XP));
        go.GetComponent<SlimeRoad_Reward>().ChangeColor(ball.materialBall.color);
    }

    [SerializeField]
    SlimeRoad_Streak[] streakInfo;
    /// <summary>
    /// Expects streakInfo sorted by ascending minValue and scans from the end for the highest tier
    /// the streak reaches. Below every tier it falls back to the first entry, and an empty array
    /// yields null. Example: minValues 0, 3 and 6 with a streak of 4 pick the middle tier.
    /// </summary>
    SlimeRoad_Streak GetStreak()
    {
        if (streakInfo.Length == 0)
        {
            return null;
        }

        for (int i = streakInfo.Length - 1; i >= 0; i--)
        {
            if (currentStreak >= streakInfo[i].minValue)
            {
                return streakInfo[i];
            }
        }

        return streakInfo[0];
    }
    [Header("Streak")]
    public int currentStreak = 0;

    #region Shop

    [Header("Lose")]
    public GameObject loseParticlePrefab;
    public UI2DSprite[] loseSpr;
    public Sprite[] loseSprites;

    [HideInInspector]
    public int countLoses;

    [Header("UI")]
    public GameObject tapToGoWindow;

    [Header("Reward")]
    public GameObject rewardPrefab;
    public Transform rewardsParent;

    [Header("Reward After Target")]
    public GameObject rewardAfterTargetPrefab;

    [Header("Sounds")]
    public AudioSource soundWin;

    [Header("Sounds")]
    public AudioSource soundTake;
    public AudioSource soundLose;
    public AudioSource soundStartFly;

    [Header("Select")]
    public GameObject buttonsContainer;
    public GameObject selectBallsAndRoads;
    public GameObject selectBalls;
    public GameObject selectRoads;

    [Header("Shop")]
    public SlimeRoad_SelectItem[] ballsInShop;
    public SlimeRoad_SelectItem[] roadsInShop;
    public SlimeRoad_SelectItem currentSelectItem_Ball;
    public SlimeRoad_SelectItem currentSelectItem_Road;

    public UIScrollView selectSV;

    public void ButtonsContainerSetActive(bool _active)
    {
        buttonsContainer.gameObject.SetActive(_active);
    }

    public void OpenShopBalls()
    {
        selectBallsAndRoads.SetActive(true);
        selectBalls.gameObject.SetActive(true);
        selectRoads.gameObject.SetActive(false);

        ResetScrollView();

        // The scroll view is reset now and again at the end of the frame, once the newly shown
        // list has been through a frame.
        StartCoroutine(ResetScrollView_Cor());
    }

    void ResetScrollView()
    {
        if (selectSV != null)
        {
            selectSV.ResetPosition();
        }
    }


    IEnumerator ResetScrollView_Cor()
    {
        yield return new WaitForEndOfFrame();

        ResetScrollView();
    }

    public void CloseShopBalls()
    {
        selectBallsAndRoads.SetActive(false);
        selectBalls.gameObject.SetActive(false);
    }


    public void OpenShopRoads()
    {
        selectBallsAndRoads.SetActive(true);
        selectBalls.gameObject.SetActive(false);
        selectRoads.gameObject.SetActive(true);

        ResetScrollView();

        StartCoroutine(ResetScrollView_Cor());
    }

    public void CloseShopRoads()
    {
        selectBallsAndRoads.SetActive(false);
        selectRoads.gameObject.SetActive(false);
    }

    public void CloseShops()
    {
        CloseShopBalls();
        CloseShopRoads();
    }
    #endregion
}

/// <summary>
/// One streak tier: GetStreak picks the last tier whose minValue the streak reaches, and
/// GenerateReward uses its label and multiplier.
/// </summary>
[System.Serializable]
internal class SlimeRoad_Streak
{
    public int minValue;
    public string textStreak = string.Empty;
    public float multiplier = 1f;
}
