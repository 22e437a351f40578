using UnityEngine;

/// <summary>
/// A level prefab (Resources "HG_Level_&lt;n&gt;"): marks for the glasses (glass2 may be null) and
/// the water spawn, the number of drops (0 keeps the previous count) and the hints.
/// </summary>
public class HG_Level : MonoBehaviour
{
    [Header("Marks")]
    public HG_Glass glass;
    public HG_Glass glass2;
    public HG_WaterSpawn waterSpawn;

    [Header("Water")]
    public int countDrops;

    [Header("Hints")]
    public GameObject[] hints;
}
