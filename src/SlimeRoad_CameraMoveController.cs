/*
 * Maps a ball position to a camera position by interpolating along a list of points ordered by z,
 * after adding an offset. AddVector fills the list and Clear empties it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlimeRoad_CameraMoveController : MonoBehaviour
{
    public static SlimeRoad_CameraMoveController Instance;

    public Vector3 offset;
    public List<Vector3> cameraPositions = new List<Vector3>();
    Vector3 ballPosAndOffset;
    Vector3 startVector;
    Vector3 endVector;
    Vector3 result;
    int startIndex;
    float progress;
    [Header("Debug")]
    public bool isDebug;
    void Awake()
    {
        Instance = this;
    }
    public Vector3 GetCameraPosition(Vector3 _ballPos)
    {
        ballPosAndOffset = _ballPos + offset;
        // The list needs at least one point; an empty list throws here.
        startIndex = GetStartIndex(ballPosAndOffset);

        // Past the last point, or with a single point, the camera stays at the last point.
        if (startIndex == cameraPositions.Count - 1) return cameraPositions[startIndex];

        startVector = cameraPositions[startIndex];
        endVector = cameraPositions[startIndex + 1];

        // Progress by z alone; e.g. start z 0, end z 10, shifted ball z 4 gives 0.4. Before the
        // first point it is negative, so the line extends backward. Equal z on neighbouring points
        // divides by zero.
        progress = (ballPosAndOffset.z - startVector.z) / (endVector.z - startVector.z);
        result = startVector + ((endVector - startVector) * progress);

        return result;
    }
    private int GetStartIndex(Vector3 _pos)
    {
        // Scans from the end for the last point whose z is below the position; if none is, index 0
        // is used.
        for (int i = cameraPositions.Count - 1; i >= 0; i--)
        {
            if (_pos.z > cameraPositions[i].z) return i;
        }

        return 0;
    }
    public void AddVector(Vector3 _vec, int _count = 1, float _delta = 0)
    {
        for (int i = 0; i < _count; i++)
        {
            // E.g. vec z -3, count 3, delta 2 adds z -3, -1 and 1.
            cameraPositions.Add(_vec + Vector3.forward * _delta * i);
        }
    }
    public void Clear()
    {
        cameraPositions.Clear();
    }
}
