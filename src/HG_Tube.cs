using UnityEngine;

public class HG_Tube : MonoBehaviour
{
    public void SetColors(Color[] _colors) { }
}
