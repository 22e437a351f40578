using UnityEngine;

public class PaintPop_Disk : MonoBehaviour
{
    public int maxIndex;
}
