using UnityEngine;

/// <summary>
/// The bonus wheel. coins is the number of spins left before the wheel costs crystals (saved under
/// "Roulette_Coins"); a spin turns the wheel to a random sector and gives that sector's coins when
/// it stops.
/// </summary>
public class Roulette : MonoBehaviour
{
    public static Roulette Instance;

    public delegate void RouletteStopped();
    public static event RouletteStopped OnRouletteStopped;

    [Header("Spins")]
    public int coins;
    public int maxCoins = 3;
    public int crystalPrice = 10;

    [Header("Wheel")]
    public TweenRotation wheelTween;
    public int turns = 5;
    public int[] prizes;
    public UIButton theButton;

    [HideInInspector]
    public bool isToGive;

    private int prizeIndex;

    void Awake()
    {
        Instance = this;
        coins = PlayerPrefs.GetInt("Roulette_Coins", maxCoins);
    }

    /// <summary>
    /// Spends one spin at once, so the caller can save the spins left, and starts the wheel.
    /// </summary>
    public void ApplyRotation()
    {
        if (coins > 0)
        {
            coins--;
        }
        PlayerPrefs.SetInt("Roulette_Coins", coins);

        isToGive = true;
        theButton.enabled = false;

        prizeIndex = Random.Range(0, prizes.Length);
        wheelTween.from = new Vector3(0f, 0f, wheelTween.to.z % 360f);
        wheelTween.to = new Vector3(0f, 0f, -360f * turns - 360f * prizeIndex / prizes.Length);
        EventDelegate.Set(wheelTween.onFinished, GiveReward);
        wheelTween.ResetToBeginning();
        wheelTween.PlayForward();
    }

    void GiveReward()
    {
        if (RewardedVideoController.Instance)
        {
            RewardedVideoController.Instance.AddCurrency(prizes[prizeIndex]);
        }
        isToGive = false;

        if (OnRouletteStopped != null)
        {
            OnRouletteStopped();
        }
    }
}
