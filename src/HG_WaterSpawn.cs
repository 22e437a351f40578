/*
 * Carries no data or behaviour; HG_Level holds one through its waterSpawn field.
 */
using UnityEngine;

public class HG_WaterSpawn : MonoBehaviour
{
}
