using UnityEngine;

/// <summary>
/// Achievement progress, saved under "Achieve_" plus the achievement's name.
/// </summary>
public class AchieveManager : MonoBehaviour
{
    public enum TypeAchive
    {
        Helix_LevelReached,
        SlimeRoad_LevelReached,
        KH_DestroyWood,
        KH_Apple,
        CollectCrystal,
        Daily_CollectCrystal
    }

    public static AchieveManager Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Keeps the highest level reached.
    /// </summary>
    public void SetLevel(TypeAchive _type, int _level)
    {
        if (_level > PlayerPrefs.GetInt("Achieve_" + _type, 0))
        {
            PlayerPrefs.SetInt("Achieve_" + _type, _level);
        }
    }

    public void AddLevel(TypeAchive _type, int _count)
    {
        PlayerPrefs.SetInt("Achieve_" + _type, PlayerPrefs.GetInt("Achieve_" + _type, 0) + _count);
    }
}
