using UnityEngine;

public class HG_Draw : MonoBehaviour
{
    public static HG_Draw Instance;

    public bool isDrawEnabled;

    public void DrawSetEnable(bool _enable) { }
    public void SetColor(int _index) { }
}
