using UnityEngine;

public class PaintPop_BulletsController : MonoBehaviour
{
    public static PaintPop_BulletsController Instance;

    public PaintPop_Bullet GetBullet() { return null; }
}
