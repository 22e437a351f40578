using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the ring parts: each is a clone of the part prefab with a flat ring sector as its mesh.
/// </summary>
public class MeshGenerator : MonoBehaviour
{
    public static MeshGenerator Instance;

    [Header("Part Prefab")]
    public GameObject partPrefab;

    [Header("Ring Shape")]
    public float innerRadius;
    public float outerRadius;
    public float height;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The sector runs from angleOffsetUnit - angleUnit to angleOffsetUnit units, anglePerUnit degrees
    /// each, with one edge per unit; the crystal point sits on top in its middle.
    /// </summary>
    public GameObject GenerateMesh(Part _part)
    {
        GameObject partObj = Instantiate(partPrefab);
        HelixPart helixPart = partObj.GetComponent<HelixPart>();
        TypePart_Properties properties = BlockGenerator.Instance.typePart_Properties[_part.typePartIndex];
        float anglePerUnit = BlockGenerator.Instance.anglePerUnit;
        float startAngle = (_part.angleOffsetUnit - _part.angleUnit) * anglePerUnit;
        Vector3 halfHeight = Vector3.up * height * 0.5f;

        // Four vertices per edge: top inner, top outer, bottom inner, bottom outer.
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        for (int i = 0; i <= _part.angleUnit; i++)
        {
            Vector3 dir = Direction(startAngle + i * anglePerUnit);
            vertices.Add(dir * innerRadius + halfHeight);
            vertices.Add(dir * outerRadius + halfHeight);
            vertices.Add(dir * innerRadius - halfHeight);
            vertices.Add(dir * outerRadius - halfHeight);

            if (i > 0)
            {
                int a = (i - 1) * 4, b = i * 4;
                AddQuad(triangles, a, b, b + 1, a + 1);
                AddQuad(triangles, a + 2, a + 3, b + 3, b + 2);
                AddQuad(triangles, a + 1, b + 1, b + 3, a + 3);
                AddQuad(triangles, a, a + 2, b + 2, b);
            }
        }
        int last = _part.angleUnit * 4;
        AddQuad(triangles, 0, 1, 3, 2);
        AddQuad(triangles, last, last + 2, last + 3, last + 1);

        Mesh mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        partObj.GetComponent<MeshFilter>().mesh = mesh;
        helixPart.mc.sharedMesh = mesh;

        helixPart.mr.sharedMaterial = properties.material;
        helixPart.isDeath = _part.typePart == TypePart.Death;
        helixPart.pointForCrystal.localPosition = Direction(startAngle + _part.angleUnit * anglePerUnit * 0.5f) * (innerRadius + outerRadius) * 0.5f + halfHeight;

        return partObj;
    }

    private Vector3 Direction(float _angle)
    {
        return new Vector3(Mathf.Cos(_angle * Mathf.Deg2Rad), 0, Mathf.Sin(_angle * Mathf.Deg2Rad));
    }

    private void AddQuad(List<int> _triangles, int _a, int _b, int _c, int _d)
    {
        _triangles.AddRange(new int[] { _a, _b, _c, _a, _c, _d });
    }
}
