using UnityEngine;

public class PaintPop_Controller : MonoBehaviour
{
    public static PaintPop_Controller Instance;

    public int countDisksInLevel;
    public int curDiskIndex;
    public int currentLevel;
    public PaintPop_Controller_Mode mode;
    public PaintPop_Controller_State state;
    public PaintPop_Player player;
    public AudioSource soundRainbowAttackActivated;
    public PaintPop_Disk disk;

    public void OnRaycast_Ok() { }
    public void OnRaycast_Near() { }
    public void OnRaycast_Lose() { }
    public void ActivateSecondChance() { }
}
