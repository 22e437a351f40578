using UnityEngine;

public class HelixSelectBall : MonoBehaviour
{
    public void SelectThisBall() { }
}
