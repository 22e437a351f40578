using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the camera points the road generator adds along the road and moves the camera along them
/// after the ball, as SlimeRoad's camera does.
/// </summary>
public class SR_CameraMoveController : MonoBehaviour {
    public static SR_CameraMoveController Instance;

    public Transform cameraTransform;
    public Vector3 offset;
    public List<Vector3> cameraPositions = new List<Vector3>();

    private void Awake() {
        Instance = this;
    }

    private void LateUpdate() {
        Vector3 ballPos = SR_Ball.Instance.transform.position;
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, GetCameraPosition(ballPos), 7 * Time.deltaTime);
        cameraTransform.LookAt(ballPos);
    }

    /// <summary>
    /// Interpolates between the points by z; past the last point, or with a single point, this
    /// returns the last point.
    /// </summary>
    public Vector3 GetCameraPosition(Vector3 _ballPos) {
        Vector3 pos = _ballPos + offset;
        int startIndex = 0;
        for (int i = cameraPositions.Count - 1; i >= 0; i--) {
            if (pos.z > cameraPositions[i].z) {
                startIndex = i;
                break;
            }
        }
        if (startIndex == cameraPositions.Count - 1) return cameraPositions[startIndex];

        Vector3 startVector = cameraPositions[startIndex];
        Vector3 endVector = cameraPositions[startIndex + 1];
        return startVector + (endVector - startVector) * ((pos.z - startVector.z) / (endVector.z - startVector.z));
    }

    public void AddVector(Vector3 _vector, int _count = 1, float _delta = 0) {
        for (int i = 0; i < _count; i++) {
            // Example: _count 3, _delta 2 adds points at z+0, z+2 and z+4.
            cameraPositions.Add(_vector + Vector3.forward * _delta * i);
        }
    }

    public void Clear() {
        cameraPositions.Clear();
    }
}
