using UnityEngine;

public class Roulette : MonoBehaviour
{
    public static Roulette Instance;

    public delegate void RouletteStopped();
    public static event RouletteStopped OnRouletteStopped;

    public int coins;
    public int maxCoins;
    public int crystalPrice;
    public UIButton theButton;
    public bool isToGive;

    public void ApplyRotation() { }
}
