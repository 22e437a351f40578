using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places decorative cubes beside the road at the points the road generator hands over.
/// </summary>
public class SR_CubesGenerator : MonoBehaviour {
    public static SR_CubesGenerator Instance;

    [Header("Cube Prefab")]
    public GameObject cubePrefab;
    public Transform cubesParent;
    [Header("Side Offset")]
    public float minOffsetX = 1f;
    public float maxOffsetX = 2f;

    private List<Vector3> vectors = new List<Vector3>();

    private void Awake() {
        Instance = this;
    }

    public void AddVector(Vector3 _vector) {
        vectors.Add(_vector);
    }

    /// <summary>
    /// One cube on each side of every point handed over since the last call.
    /// </summary>
    public void Generate() {
        for (int i = 0; i < vectors.Count; i++) {
            for (int side = -1; side <= 1; side += 2) {
                Instantiate(cubePrefab, vectors[i] + Vector3.right * side * Random.Range(minOffsetX, maxOffsetX), Quaternion.identity, cubesParent);
            }
        }
        vectors.Clear();
    }
}
