using UnityEngine;

public class SR_CubesGenerator : MonoBehaviour
{
    public static SR_CubesGenerator Instance;

    public void AddVector(Vector3 _vector) { }
    public void Generate() { }
}
