using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One road segment with its row of rings. StartPart takes the rings the ball passes through;
/// EndPart marks the part, which removes itself once the ball is 2 units past it.
/// </summary>
public class SR_Part : MonoBehaviour {
    [Header("Type")]
    public SR_Part_Type type;

    [Header("Mesh")]
    public MeshFilter mf;
    public MeshRenderer mr;

    [Header("Rings")]
    public SR_Ring[] rings;
    public float distanceTake = 0.08f;
    public float[] offsets_X_For3Colors;
    public float[] offsets_X_For4Colors;

    [Header("Ring Move")]
    public bool isMoveRing;
    public float speedMoveRing;
    private float moveValue;
    private bool moveDirRight;

    [Header("Vertices Info")]
    public List<SR_RoadGenerator_VertexInfo> verticesInfo;
    [Header("Speed")]
    public float partSpeedProgress;

    [HideInInspector]
    public int index;
    [HideInInspector]
    public int road;
    [HideInInspector]
    public bool isNeedDestroy;

    /// <summary>
    /// Keeps the part's rings and inits them; moving rings start from their lane and ping-pong
    /// across the ball's reach.
    /// </summary>
    public void SetRings(SR_Ring[] _rings, SR_RoadGenerator_RingsCondition _condition) {
        rings = _rings;
        for (int i = 0; i < rings.Length; i++) {
            rings[i].Init();
        }
        if (isMoveRing && rings.Length > 0) {
            moveValue = rings[0].transform.localPosition.x / SR_Ball.Instance.maxMoveX;
            moveDirRight = Random.Range(0, 2) == 0;
        }
    }

    /// <summary>
    /// Takes every ring whose sideways offset is within distanceTake of the ball's.
    /// </summary>
    public void StartPart() {
        float ballX = transform.InverseTransformPoint(SR_Ball.Instance.transform.position).x;
        for (int i = 0; i < rings.Length; i++) {
            if (Mathf.Abs(rings[i].transform.localPosition.x - ballX) < distanceTake) {
                rings[i].Take();
            }
        }
    }

    public void EndPart() {
        isNeedDestroy = true;
        SR_RoadGenerator.Instance.AddPartInDestroyList(this);
    }

    /// <summary>
    /// Hides the rings that are left.
    /// </summary>
    public void BreakRing() {
        for (int i = 0; i < rings.Length; i++) {
            if (rings[i] != null) rings[i].gameObject.SetActive(false);
        }
    }

    private void Update() {
        if (isMoveRing) {
            moveValue += Time.deltaTime * speedMoveRing * (moveDirRight ? 1f : -1f);
            if (moveValue >= 1f) moveDirRight = false;
            else if (moveValue <= -1f) moveDirRight = true;
            for (int i = 0; i < rings.Length; i++) {
                rings[i].transform.localPosition = new Vector3(moveValue * SR_Ball.Instance.maxMoveX, rings[i].transform.localPosition.y, rings[i].transform.localPosition.z);
            }
        }

        // A squared distance of 4 means 2 units.
        if (isNeedDestroy && (transform.position - SR_Ball.Instance.transform.position).sqrMagnitude >= 4f) {
            isNeedDestroy = false;
            SR_RoadGenerator.Instance.DestroyPart(this);
        }
    }

    // The road generator edits mf.mesh, which makes this part its own copy; it goes with the part.
    private void OnDestroy() {
        Destroy(mf.mesh);
    }
}
