using UnityEngine;

/// <summary>
/// A ball in the select window: picking it hands its model, material and colour to the game.
/// </summary>
public class HelixSelectBall : MonoBehaviour
{
    [Header("Ball")]
    public int ballModelIndex;
    // Left empty to keep the model's own material.
    public Material material;
    public Color color;
    // True: the ball takes the level's colour scheme instead of color.
    public bool isNeedUseBasicColor = true;

    public void SelectThisBall()
    {
        HelixGame.Instance.SelectPreparedBall(ballModelIndex, material, color, isNeedUseBasicColor);
    }
}
