using UnityEngine;

public class SR_Controller : MonoBehaviour
{
    public static SR_Controller Instance;

    public SR_Controller_State state;
    public bool isLastBasicRoad;

    public void RingTake(SR_Ring _ring, bool _x) { }
    public void GameOver_Target(string _text, int _money, Color _color) { }
}
