using UnityEngine;

/// <summary>
/// The tube the water pours from; its sprites show the drops' colours.
/// </summary>
public class HG_Tube : MonoBehaviour
{
    public SpriteRenderer[] sprites;

    public void SetColors(Color[] _colors)
    {
        for (int i = 0; i < sprites.Length; i++)
            sprites[i].color = _colors[i % _colors.Length];
    }
}
