using UnityEngine;

public class HG_Controller : MonoBehaviour
{
    public static HG_Controller Instance;

    public bool isStart;
    public HG_Glass glass;
    public HG_Glass glass2;
    public HG_Tube tube;
    public int currentLevel;
    public int countHints;

    public void GameOver(bool _isWin) { }
    public void GlassFilled() { }
    public void ShowHint() { }
    public void IncreaseReward_x3() { }
    public void SetType(HG_Controller_Type _type) { }
    public void PlaySoundCollision() { }
}
