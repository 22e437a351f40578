using UnityEngine;

public class SR_Ball : MonoBehaviour
{
    public static SR_Ball Instance;

    public Vector3 jumpVector;

    public Color GetColor() { return Color.white; }
}
