using UnityEngine;

public class MeshGenerator : MonoBehaviour
{
    public static MeshGenerator Instance;

    public GameObject GenerateMesh(Part _part) { return null; }
}
