using System.Collections.Generic;
using UnityEngine;

public class SR_Part : MonoBehaviour
{
    public SR_Part_Type type;
    public MeshFilter mf;
    public MeshRenderer mr;
    public List<SR_RoadGenerator_VertexInfo> verticesInfo;
    public float partSpeedProgress;
    public float[] offsets_X_For3Colors;
    public float[] offsets_X_For4Colors;
    public bool isMoveRing;
    public float speedMoveRing;
    public int index;
    public int road;

    public void SetRings(SR_Ring[] _rings, SR_RoadGenerator_RingsCondition _condition) { }
    public void BreakRing() { }
}
