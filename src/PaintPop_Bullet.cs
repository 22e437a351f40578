using UnityEngine;

public class PaintPop_Bullet : MonoBehaviour
{
    public PaintPop_Controller_Mode type;

    public void Shoot() { }
}
