/*
 * Holds the two labels of a reward display, sets their text and a shared color, and destroys its
 * object when EndTween is called.
 */
using UnityEngine;

public class SR_Reward : MonoBehaviour {
    public UILabel rewardLabel_streak;
    public UILabel rewardLabel_value;

    public void ChangeText(string labelStreak, string labelValue) {
        rewardLabel_streak.text = labelStreak;
        rewardLabel_value.text = labelValue;
    }

    public void ChangeColor(Color _clr) {
        rewardLabel_streak.color = _clr;
        rewardLabel_value.color = _clr;
    }

    public void EndTween() {
        Destroy(gameObject);
    }
}
