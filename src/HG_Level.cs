using UnityEngine;

public class HG_Level : MonoBehaviour
{
    public HG_Glass glass;
    public HG_Glass glass2;
    public HG_WaterSpawn waterSpawn;
}
