/*
 * Runs the roulette spin control as a time-based item with three states. When the timer item is
 * available the spin is free, when the stored coin count is strictly between zero and maxCoins it
 * costs a video, and otherwise it costs crystals. UpdateEffect runs after every roulette stop and
 * picks the state, the buttons and the reward type. OnVideoShown applies the spin. The free and
 * video paths save rouletteScript.coins under the PlayerPrefs key
 * "timebaseditem_<itemIndex>_video_shown", and UpdateEffect reads that key back.
 */
using UnityEngine;
using Firebase.Analytics;
using Pet;

public class CustomTimeBasedItem : TimeBasedItem
{
    public enum RouletteState {Free, Video,Crystals};

    public Roulette rouletteScript;

    public GameObject freeButton;
    public GameObject videoButton;
    public GameObject crystalsButton;

    /// <summary>
    /// Holds the saved coin count, read from PlayerPrefs at each UpdateEffect call; it picks
    /// between the video state and the crystals state.
    /// </summary>
    public int rouletteVideoShown;
    public RouletteState state;
    void OnEnable()
    {
        // Recomputes the state each time a spin stops, so the next click sees the updated buttons;
        // OnDisable removes the same handler.
        Roulette.OnRouletteStopped += UpdateEffect;
    }
    void OnDisable()
    {
        Roulette.OnRouletteStopped -= UpdateEffect;
    }

    void Awake() { }

    public override void OnVideoShown()
    {
        if (state == RouletteState.Crystals)
        {
            rouletteScript.ApplyRotation();
        }
        else if (state == RouletteState.Video)
        {
            rouletteScript.ApplyRotation();
            PlayerPrefs.SetInt("timebaseditem_" + itemIndex + "_video_shown", rouletteScript.coins);
        }
        else if (state == RouletteState.Free)
        {
            rouletteScript.ApplyRotation();
            PlayerPrefs.SetInt("timebaseditem_" + itemIndex + "_video_shown", rouletteScript.coins);
            available = false;
            // Only the free spin starts the cooldown; video and crystal spins leave the timer
            // running.
            UpdateLastTime();
        }


        AdMob.OnRewardedVideoShown_Clear -= OnVideoShown;
    }
    public override void UpdateEffect()
    {
        // When nothing is stored the default is maxCoins, which falls into the crystals case
        // unless the item is available.
        rouletteVideoShown = PlayerPrefs.GetInt("timebaseditem_" + itemIndex + "_video_shown", rouletteScript.maxCoins);

        if (available)
        {
            state = RouletteState.Free;
            rewardType = TypeOfReward.Free;
            timerLabel.gameObject.SetActive(false);
            // A free spin restores the full coin count and stores it, so the video state is
            // available again after the cooldown starts.
            rouletteScript.coins = rouletteScript.maxCoins;
            freeButton.SetActive(true);
            videoButton.SetActive(false);
            crystalsButton.SetActive(false);
            rouletteScript.theButton.enabled = true;
            PlayerPrefs.SetInt("timebaseditem_" + itemIndex + "_video_shown", rouletteScript.coins);
        }
        else if (!available)
        {
            timerLabel.gameObject.SetActive(true);
            freeButton.SetActive(false);

            // With maxCoins 3, a stored value of 1 or 2 gives the video state, while 0 or 3 gives
            // the crystals state.
            if (rouletteVideoShown > 0 && rouletteVideoShown < rouletteScript.maxCoins)
            {
                rewardType = TypeOfReward.Video;
                state = RouletteState.Video;
                videoButton.SetActive(true);
                crystalsButton.SetActive(false);
                rouletteScript.theButton.enabled = true;
            }
            else
            {
                // The crystals state never opens the reward dialog, so rewardType is left as Free
                // here.
                rewardType = TypeOfReward.Free;
                state = RouletteState.Crystals;
                videoButton.SetActive(false);
                crystalsButton.SetActive(true);
                rouletteScript.theButton.enabled = true;
            }
        }
    }

    public override void CreateAnalitycsEvent()
    {
        string eventName = AnalitycsEventType.RouletteFree.ToString();
        if (state == RouletteState.Video)
        {
            eventName = AnalitycsEventType.RouletteVideo.ToString();
        }
        else if (state == RouletteState.Crystals)
        {
            eventName = "RouletteCrystals";
        }
        analitycsEvent = new AnalitycsEvent(eventName);
    }

    /// <summary>
    /// The video and free states go through the rewarded-video dialog. The crystals state charges
    /// crystalPrice through CustomCurrencyController and applies the spin directly.
    /// </summary>
    void OnClick()
    {
        if (state == RouletteState.Video || state == RouletteState.Free)
        {
            if (RewardedVideoController.Instance)
            {
                RewardedVideoController.Instance.SetTimeBasedItem(this, true);
                RewardedVideoController.Instance.ShowRewardDialog(rewardType, true);
                RewardedVideoController.Instance.RewardDialogYes(false);
            }
        }
        else if (state == RouletteState.Crystals)
        {
            if (CustomCurrencyController.Instance)
            {
                if (CustomCurrencyController.Instance.SpinRoulette(rouletteScript.crystalPrice))
                {
                    // A successful crystal payment grants the spin straight away without any
                    // video.
                    OnVideoShown();
                    if (Analytics.Instance) { Analytics.Instance.AddLog(analitycsEvent); }
                }
                else
                {
                    if (RewardedVideoController.Instance)
                    {
                        // Plays the deny feedback when SpinRoulette returns false.
                        RewardedVideoController.Instance.PlayDeny();
                    }
                }

            }            
        }
    }
}
