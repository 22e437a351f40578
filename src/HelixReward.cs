/*
 * Floating reward label. Start aims its position tween at a random point inside the min/max
 * rectangle at z 0 and replays the tween from the beginning. Text and color are set through the
 * two setters, and EndTween destroys the object.
 */
using UnityEngine;

public class HelixReward : MonoBehaviour
{
    public UILabel rewardLabel;
    public TweenPosition tweenPos;
    public Vector2 minEndPosition;
    public Vector2 maxEndPosition;


    public void ChangeText(string labelText)
    {
        rewardLabel.text = labelText;
    }

    public void ChangeColor(Color _clr)
    {
        rewardLabel.color = _clr;
    }

    void Start()
    {
        tweenPos.to = new Vector3(
            Random.Range(minEndPosition.x, maxEndPosition.x),
            Random.Range(minEndPosition.y, maxEndPosition.y),
            0
            );
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
    }

    public void EndTween()
    {
        Destroy(gameObject);
    }
}
