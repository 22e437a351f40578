using UnityEngine;

/// <summary>
/// Runs the ball along the road's parts, lets each part take the rings the ball passes through,
/// jumps to the next road or into the target, and asks the generator for the next road.
/// </summary>
public class SR_Ball : MonoBehaviour {
    public static SR_Ball Instance;

    /// <summary>From a road's last part to the next road's first part.</summary>
    [Header("Jump")]
    public Vector3 jumpVector;
    public float jumpHeight = 0.5f;
    public float jumpTime = 0.8f;

    [Header("Move")]
    public float maxMoveX = 0.3f;

    [Header("CurPart")]
    public SR_Part curPart;
    public float curPartProgress;

    [Header("Ball")]
    public MeshRenderer mr;

    private SR_Controller controller;
    private SR_RoadGenerator roadGenerator;
    private Vector3 jumpFrom;
    private Vector3 jumpTo;
    private float jumpProgress;

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Puts the ball on the first part of the road just generated.
    /// </summary>
    public void Init() {
        controller = SR_Controller.Instance;
        roadGenerator = SR_RoadGenerator.Instance;
        curPart = roadGenerator.parts[0];
        curPartProgress = 0;
        transform.position = GetPartPoint(curPart, 0f);
    }

    private void Update() {
        if (controller.state == SR_Controller_State.S1_Jumping) {
            UpdateRoad();
        } else if (controller.state == SR_Controller_State.S4_JumpToNext || controller.state == SR_Controller_State.S5_JumpInTarget) {
            UpdateJump();
        }
    }

    /// <summary>
    /// A part is crossed in 1 / partSpeedProgress seconds; a road's last part leads into a jump.
    /// </summary>
    private void UpdateRoad() {
        curPartProgress += Time.deltaTime * curPart.partSpeedProgress;
        if (curPartProgress < 1f) {
            transform.position = GetPartPoint(curPart, curPartProgress);
        } else if (curPart.type == SR_Part_Type.JumpToNext || curPart.type == SR_Part_Type.JumpToTarget) {
            StartJump();
        } else {
            NextPart();
        }
        roadGenerator.CheckNeedGenerateNextRoad();
    }

    /// <summary>
    /// Leaves the finished part (the generator's first) and enters the next, whose rings are
    /// checked at once.
    /// </summary>
    private void NextPart() {
        curPart.EndPart();
        roadGenerator.parts.Remove(curPart);
        curPart = roadGenerator.parts[0];
        curPartProgress = 0f;
        transform.position = GetPartPoint(curPart, 0f);
        curPart.StartPart();
    }

    /// <summary>
    /// Jumps to the next road's first part, or straight ahead into the target's plane, where the
    /// target's trigger ends the level.
    /// </summary>
    private void StartJump() {
        jumpFrom = transform.position;
        jumpProgress = 0f;
        if (curPart.type == SR_Part_Type.JumpToNext) {
            controller.state = SR_Controller_State.S4_JumpToNext;
            jumpTo = GetPartPoint(roadGenerator.parts[roadGenerator.parts.IndexOf(curPart) + 1], 0f);
        } else {
            controller.state = SR_Controller_State.S5_JumpInTarget;
            Vector3 target = SR_Target.Instance.transform.position;
            jumpTo = new Vector3(jumpFrom.x, target.y, target.z);
        }
    }

    private void UpdateJump() {
        jumpProgress = Mathf.Min(jumpProgress + Time.deltaTime / jumpTime, 1f);
        transform.position = Vector3.Lerp(jumpFrom, jumpTo, jumpProgress) + Vector3.up * Mathf.Sin(jumpProgress * Mathf.PI) * jumpHeight;
        if (jumpProgress >= 1f && controller.state == SR_Controller_State.S4_JumpToNext) {
            controller.state = SR_Controller_State.S1_Jumping;
            NextPart();
        }
    }

    /// <summary>
    /// The point on a part at the steering offset, _progress of the way to the next part (0.2
    /// ahead).
    /// </summary>
    private Vector3 GetPartPoint(SR_Part _part, float _progress) {
        return _part.transform.TransformPoint(new Vector3(controller.currentRotationValue * maxMoveX, 0f, 0.2f * _progress));
    }

    public void SetColor(Color _clr) {
        mr.material.color = _clr;
    }

    public Color GetColor() {
        return mr.material.color;
    }
}
