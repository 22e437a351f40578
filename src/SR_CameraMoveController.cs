using UnityEngine;

public class SR_CameraMoveController : MonoBehaviour
{
    public static SR_CameraMoveController Instance;

    public void Clear() { }
    public void AddVector(Vector3 _vector, int _x = 1, float _y = 0) { }
}
