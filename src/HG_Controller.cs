using UnityEngine;

/// <summary>
/// Singleton that runs one round: it loads the level prefab HG_Level_&lt;currentLevel&gt; (past the
/// last one, the levels again from the first), puts the glasses and the water on the level's marks,
/// ends the round once, and pays for a win.
/// </summary>
public class HG_Controller : MonoBehaviour
{
    public static HG_Controller Instance;

    [Header("State")]
    public bool isStart;

    [Header("Glasses")]
    public HG_Glass glass;
    public HG_Glass glass2;

    [Header("Tube")]
    public HG_Tube tube;

    [Header("Level")]
    public int currentLevel;
    public Transform levelParent;
    public HG_Level level;

    [Header("Hints")]
    public int countHints;

    [Header("Type")]
    public HG_Controller_Type type;
    public GameObject[] typeBackgrounds;

    [Header("Reward")]
    public int reward = 50;
    int currentReward;

    [Header("GameOver")]
    public GameObject gameOverWindowWin;
    public GameObject gameOverWindowLose;
    public UILabel winLabel;
    public UILabel rewardLabel;
    public GameObject btnReward_x3;

    [Header("Sounds")]
    public AudioSource soundCollision;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        currentLevel = PlayerPrefs.GetInt("HG_Controller_CurrentLevel", 1);
        Init();
    }

    /// <summary>
    /// Replaces the level, puts the glasses on the level's glass marks (a level without glass2
    /// parks it) and the water on its spawn, and lets the player draw.
    /// </summary>
    void Init()
    {
        gameOverWindowWin.SetActive(false);
        gameOverWindowLose.SetActive(false);

        if (level != null)
            Destroy(level.gameObject);
        // Past the last level that exists, the levels come again from the first; currentLevel
        // goes on counting.
        int countLevels = 0;
        while (ResourcesLoader.LoadGameObject("HG_Level_" + (countLevels + 1)) != null)
            countLevels++;
        level = Instantiate(ResourcesLoader.LoadGameObject("HG_Level_" + ((currentLevel - 1) % countLevels + 1)), levelParent).GetComponent<HG_Level>();

        // The level's glasses only mark where the player's glasses stand.
        level.glass.gameObject.SetActive(false);
        glass.ResetGlass(level.glass.transform);
        if (level.glass2 != null)
            level.glass2.gameObject.SetActive(false);
        glass2.ResetGlass(level.glass2 != null ? level.glass2.transform : null);

        // A pour still running stops, and the old drops are reset before the new count is set, so
        // none keeps a place in a glass.
        HG_WaterController.Instance.isPour = false;
        HG_WaterController.Instance.ResetWater();
        HG_WaterController.Instance.SetWaterCountDrops(level.countDrops);
        HG_WaterController.Instance.SetWaterSpawn(level.waterSpawn);
        tube.transform.position = level.waterSpawn.transform.position;
        tube.transform.rotation = level.waterSpawn.transform.rotation;

        ShowHint();

        HG_Draw.Instance.ResetLine();
        HG_Draw.Instance.DrawSetEnable(true);
        isStart = true;
    }

    /// <summary>
    /// Ends the round once: later calls (a glass still out of the border) are ignored until Init.
    /// A win saves the next level and pays the reward; a loss shows its window.
    /// </summary>
    public void GameOver(bool _isWin)
    {
        if (!isStart)
            return;
        isStart = false;
        HG_Draw.Instance.DrawSetEnable(false);

        if (_isWin)
        {
            gameOverWindowWin.SetActive(true);
            if (LanguageTexts.Instance != null)
                winLabel.text = LanguageTexts.Instance.GetText("LevelPassed_01") + "  " + currentLevel + "  " + LanguageTexts.Instance.GetText("LevelPassed_02");
            else
                winLabel.text = string.Format("Level {0} Passed", currentLevel);

            LevelUp();

            currentReward = reward;
            rewardLabel.text = "+" + currentReward;
            AddCurrency(currentReward);
            btnReward_x3.SetActive(true);
        }
        else
        {
            gameOverWindowLose.SetActive(true);
        }
    }

    void LevelUp()
    {
        currentLevel++;
        PlayerPrefs.SetInt("HG_Controller_CurrentLevel", currentLevel);
        // Hints bought for a level are not kept for the next one.
        countHints = 0;
    }

    void AddCurrency(int _amount)
    {
        if (RewardedVideoController.Instance != null)
            RewardedVideoController.Instance.AddCurrency(_amount, true);
    }

    /// <summary>
    /// The win needs every enabled glass filled.
    /// </summary>
    public void GlassFilled()
    {
        if (glass.isGlassFilled && (!glass2.isGlassEnabled || glass2.isGlassFilled))
            GameOver(true);
    }

    /// <summary>
    /// Shows the level's first countHints hints and hides the rest.
    /// </summary>
    public void ShowHint()
    {
        for (int i = 0; i < level.hints.Length; i++)
            level.hints[i].SetActive(i < countHints);
    }

    /// <summary>
    /// Pays the win's reward twice more, so the round pays three times it.
    /// </summary>
    public void IncreaseReward_x3()
    {
        AddCurrency(currentReward * 2);
        currentReward *= 3;
        rewardLabel.text = "+" + currentReward;
        btnReward_x3.SetActive(false);
    }

    public void SetType(HG_Controller_Type _type)
    {
        type = _type;
        for (int i = 0; i < typeBackgrounds.Length; i++)
            typeBackgrounds[i].SetActive(i == (int)type);
    }

    public void PlaySoundCollision()
    {
        soundCollision.Play();
    }

    public void BtnNext()
    {
        Init();
    }

    public void BtnRetry()
    {
        Init();
    }
}
