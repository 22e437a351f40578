using UnityEngine;

public class PaintPop_ColorsController : MonoBehaviour
{
    public static PaintPop_ColorsController Instance;

    public void Init(int _level, bool _x) { }
    public void ChangeMaterial_Bullet(PaintPop_Bullet _bullet) { }
}
