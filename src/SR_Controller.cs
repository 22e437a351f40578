using UnityEngine;

/// <summary>
/// Runs one SR level: builds its roads from the generated config, waits for the tap, steers the
/// ball, handles the rings the ball takes and ends the level on the target with its reward.
/// </summary>
public class SR_Controller : MonoBehaviour {
    public static SR_Controller Instance;

    [Header("GameState")]
    public SR_Controller_State state;

    [Header("Level")]
    public int currentLevel;
    public UILabel labelCurLevel;
    [HideInInspector]
    public bool isLastBasicRoad;
    /// <summary>Rings the ball has taken this level.</summary>
    public int ringsTaken;

    [Header("Side Move")]
    public float currentRotationValue;
    public float oldPosX;
    public float mousePosX;
    public float rotateSpeed;
    public float maxRotateSpeed;

    [Header("UI")]
    public GameObject tapToGoWindow;

    [Header("Particles")]
    public GameObject particleRingTakePrefab;

    [Header("Reward")]
    public GameObject rewardPrefab;
    public Transform rewardsParent;

    [Header("Reward After Target")]
    public GameObject rewardAfterTargetPrefab;

    private SR_RoadGenerator roadGenerator;
    private SR_Ball ball;

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        roadGenerator = SR_RoadGenerator.Instance;
        ball = SR_Ball.Instance;
        currentLevel = PlayerPrefs.GetInt("SR_Controller_CurrentLevel", 1);
        Init();
    }

    private void Update() {
        UpdateRotation();
    }

    /// <summary>
    /// Steers with a single touch, as SlimeRoad does: the horizontal move, normalised to the screen
    /// width and capped per second, changes currentRotationValue within [-1, 1].
    /// </summary>
    private void UpdateRotation() {
        if (Input.touches.Length != 1) {
            oldPosX = 0;
            return;
        }

        mousePosX = Input.mousePosition.x / Screen.width;
        if (oldPosX != 0) {
            float move = (mousePosX - oldPosX) * rotateSpeed * Time.unscaledDeltaTime;
            move = Mathf.Clamp(move, -maxRotateSpeed * Time.unscaledDeltaTime, maxRotateSpeed * Time.unscaledDeltaTime);
            currentRotationValue = Mathf.Clamp(currentRotationValue + move, -1, 1);
        }
        oldPosX = mousePosX;
    }

    /// <summary>
    /// Builds the level: colour theme by level, a config of level-dependent roads, the first road
    /// from the origin, and the ball on its first part, waiting in S0_None for GameTap.
    /// </summary>
    private void Init() {
        state = SR_Controller_State.S0_None;
        ringsTaken = 0;
        currentRotationValue = 0;
        labelCurLevel.text = string.Empty + currentLevel;

        SR_ColorSettings.Instance.SetSettings((currentLevel - 1) % SR_ColorSettings.Instance.colorSettings.Length);

        roadGenerator.Init();
        roadGenerator.levelConfig = roadGenerator.GenerateConfig(currentLevel);
        roadGenerator.Generate(Vector3.zero, true);

        ball.Init();
        tapToGoWindow.SetActive(true);
    }

    public void GameTap() {
        // Taps in any other state are ignored.
        if (state == SR_Controller_State.S0_None) {
            tapToGoWindow.SetActive(false);
            state = SR_Controller_State.S1_Jumping;
        }
    }

    /// <summary>
    /// Hides the taken ring and bursts particles in its colour; a Selector gives the ball its
    /// colour, the other rings a reward.
    /// </summary>
    public void RingTake(SR_Ring _ring, bool _isGenerateReward) {
        _ring.takeObjects.SetActive(false);
        ringsTaken++;

        Color ringColor = roadGenerator.GetMaterialColor(_ring.color).color;
        GameObject go = Instantiate(particleRingTakePrefab);
        go.transform.position = _ring.ringCenter.position;
        go.GetComponent<SR_ParticleRingTake>().SetColor(ringColor);
        Destroy(go, 5f);

        if (_ring.ringType == SR_Ring_Type.Selector) {
            ball.SetColor(ringColor);
        }
        if (_isGenerateReward) {
            GenerateReward();
        }
    }

    /// <summary>
    /// Pays clamp(2 + level / 10, 5, 15) × 0.5 coins, truncated (2 at level 1), as SlimeRoad's base
    /// reward, and shows it in the ball's colour.
    /// </summary>
    private void GenerateReward() {
        int reward = (int)(Mathf.Clamp(2 + currentLevel / 10f, 5, 15) * 0.5f);
        if (RewardedVideoController.Instance != null) {
            RewardedVideoController.Instance.AddCurrency(reward, true);
        }

        GameObject go = Instantiate(rewardPrefab, rewardsParent);
        go.GetComponent<SR_Reward>().ChangeText(string.Empty, "+" + reward);
        go.GetComponent<SR_Reward>().ChangeColor(ball.GetColor());
    }

    /// <summary>
    /// Ends the level on the target: the target's reward is shown and paid and the next level
    /// saved.
    /// </summary>
    public void GameOver_Target(string _text, int _money, Color _color) {
        state = SR_Controller_State.S6_End;
        currentLevel++;
        PlayerPrefs.SetInt("SR_Controller_CurrentLevel", currentLevel);

        if (RewardedVideoController.Instance != null) {
            RewardedVideoController.Instance.AddCurrency(_money, true);
        }

        GameObject go = Instantiate(rewardAfterTargetPrefab, rewardsParent);
        go.GetComponent<SR_Reward>().ChangeText(_text, "+" + _money);
        go.GetComponent<SR_Reward>().ChangeColor(_color);
        go.GetComponent<SR_ParticleRingTake>().SetColor(_color);
    }
}
