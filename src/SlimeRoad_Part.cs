/*
 * Represents one road segment the ball travels over and judges its optional ring. StartPart
 * measures the horizontal gap between the ring center and the ball's target position. Inside
 * distanceTake the ring is taken; inside maxDistanceLose it is a miss that loses the round while
 * jumping; beyond that the ring only breaks. EndPart queues the part for removal and turns special
 * part types into controller state changes. Update swings a moving ring back and forth and
 * destroys the part once the ball is 2 units away.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlimeRoad_Part : MonoBehaviour
{
    [Header("Type")]
    public SlimeRoad_Part_Type type;

    [Header("Mesh")]
    public MeshRenderer mr;
    public MeshFilter mf;
    public MeshCollider mc;

    [Header("Ring")]
    public SlimeRoad_Ring ring;
    public float distanceTake;
    public float maxDistanceLose;

    // MOVE RING
    [Header("Ring Move")]
    public bool isMoveRing;
    public float speedMoveRing;
    /// <summary>
    /// Ring offset as a fraction of moveMaxValue, kept around -1..1.
    /// </summary>
    float moveValue;
    float moveMaxValue;
    bool moveDirRight;

    // DESTROY AFTER BALL
    [HideInInspector]
    public bool isNeedDestroy;

    SlimeRoad_Ball ball;

    [HideInInspector]
    public bool isStartJump = false;

    #region Generate

    [Header("Vertices Info")]
    public List<SlimeRoad_RoadGenerator_VertexInfo> verticesInfo;
    [Header("Distance And Speed")]
    public float partLength = .2f;
    public float partSpeedProgress = 4f;

    #endregion


    // Start is called before the first frame update
    void Start()
    {
        ball = SlimeRoad_Ball.Instance;
    }

    /// <summary>
    /// The middle branch is reachable only when distanceTake is below maxDistanceLose. While
    /// flying, a taken slime ring shrinks away over 0.5 s, and a taken crystal also starts a
    /// time-scale tween and the crystal break effect.
    /// </summary>
    public void StartPart()
    {
        if (ring != null)
        {
            float distanceFromTargetPosition = Mathf.Abs(ring.ringCenter.position.x - SlimeRoad_Ball.Instance.targetPosition.position.x);

            if (distanceFromTargetPosition < distanceTake)
            {
                if (ring.type == SlimeRoad_Ring_Type.Slime)
                {
                    RingChangeMaterial(ball.materialBall);
                }
                else if (ring.type == SlimeRoad_Ring_Type.Crystal)
                {

                }

                ring.Take();

                if (SlimeRoad_Controller.Instance.state == SlimeRoad_Controller_State.S3_Fly)
                {
                    if (ring.type == SlimeRoad_Ring_Type.Slime)
                    {
                        ring.BreakRing2(.5f);
                    }
                    else
                    {
                        SlimeRoad_TweenTimeScale.Instance.PlayTween(.4f, 1f, .8f);
                        ring.BreakRing3();
                    }
                }
            }
            else if (distanceFromTargetPosition < maxDistanceLose)
            {
                SlimeRoad_Controller.Instance.MissRing();
                CheckIsFly();
                // Only a jumping ball loses on a near miss; in flight, CheckIsFly ends the flight
                // instead.
                if (SlimeRoad_Controller.Instance.state == SlimeRoad_Controller_State.S1_Jumping)
                {
                    SlimeRoad_Controller.Instance.GameOver(false);
                }
            }
            else if (distanceFromTargetPosition >= maxDistanceLose)
            {
                // A far miss breaks the ring and resets the streak, but does not end the round.
                SlimeRoad_Controller.Instance.MissRing();
                CheckIsFly();
                BreakRing();
            }
        }
    }

    /// <summary>
    /// A miss in flight turns this part into EndFly, sets the ball's progress on it to 1 and clears
    /// the generated parts, so the following EndPart switches the controller to S4_EndFly, which
    /// builds a landing road.
    /// </summary>
    void CheckIsFly()
    {
        if (SlimeRoad_Controller.Instance.state == SlimeRoad_Controller_State.S3_Fly)
        {
            type = SlimeRoad_Part_Type.EndFly;
            ball.curPartProgress = 1f;
            SlimeRoad_RoadGenerator.Instance.DestroyAllParts(false);
        }
    }

    public void EndPart()
    {
        // The part stays in place until Update sees the ball 2 units away.
        isNeedDestroy = true;
        SlimeRoad_RoadGenerator.Instance.AddPartInDestroyList(this);

        if (type == SlimeRoad_Part_Type.JumpToFly)
        {
            SlimeRoad_Controller.Instance.ChangeState(SlimeRoad_Controller_State.S2_StartFly);
        }
        else if (type == SlimeRoad_Part_Type.JumpToTarget)
        {
            SlimeRoad_Controller.Instance.ChangeState(SlimeRoad_Controller_State.S5_JumpInTarget);
        }
        else if (type == SlimeRoad_Part_Type.EndFly)
        {
            SlimeRoad_Controller.Instance.ChangeState(SlimeRoad_Controller_State.S4_EndFly);
        }
    }

    void RingChangeMaterial(Material _mat)
    {
        ring.ChangeMaterial(_mat);
    }

    /// <summary>
    /// Places the ring at the part's origin and offsets it by a random fraction of the ball's
    /// maxMoveX. It gives the ring a 1-in-3 chance to move, starting to the right half the time.
    /// Example: with maxMoveX 0.5 and moveValue -0.3, the ring sits at x -0.15.
    /// </summary>
    public void SetRing(SlimeRoad_Ring _ring, SlimeRoad_Ring_Type _typeRing, float _revealTime)
    {
        ring = _ring;
        ring.transform.SetParent(transform);
        ring.transform.localPosition = Vector3.zero;
        ring.transform.localRotation = Quaternion.identity;

        moveMaxValue = SlimeRoad_Ball.Instance.maxMoveX;
        moveValue = Random.Range(-1f, 1f);
        ring.transform.localPosition += Vector3.right * moveValue * moveMaxValue;

        // Enable move
        isMoveRing = Random.Range(0, 3) == 0 ? true : false;
        // Enable dir of move

        moveDirRight = Random.Range(0, 2) == 0 ? true : false;

        ring.Init(_typeRing, _revealTime);
    }

    public void BreakRing(float _forceMultiplier = 1)
    {
        if (ring != null)
        {
            ring.BreakRing(_forceMultiplier);
        }
    }

    /// <summary>
    /// The direction flips only once moveValue passes ±1, so it can overshoot by one frame's step
    /// before turning back.
    /// </summary>
    void Update()
    {
        if (isMoveRing)
        {
            if (moveDirRight)
            {
                moveValue += Time.deltaTime * speedMoveRing;

                if (moveValue >= 1)
                {
                    moveDirRight = !moveDirRight;
                }
            }
            else
            {
                moveValue -= Time.deltaTime * speedMoveRing;

                if (moveValue <= -1)
                {
                    moveDirRight = !moveDirRight;
                }
            }

            ring.transform.localPosition = new Vector3(moveValue * moveMaxValue, ring.transform.localPosition.y, ring.transform.localPosition.z);
        }

        if (isNeedDestroy)
        {
            // A squared distance of 4 means 2 units; DestroyPart clears the flag, so this runs
            // once.
            if ((transform.position - ball.transform.position).sqrMagnitude >= 4f)
            {
                DestroyPart();
            }
        }
    }

    void DestroyPart()
    {
        isNeedDestroy = false;
        SlimeRoad_RoadGenerator.Instance.DestroyPart(this);
    }

    /// <summary>
    /// Editor tool that records each mesh vertex lying exactly on z = 0, with its index and local
    /// position, into verticesInfo.
    /// </summary>
    [ContextMenu("CalculateVertexInfo")]
    public void CalculateVertexInfo()
    {
        Vector3[] vertices = mf.sharedMesh.vertices;
        verticesInfo = new List<SlimeRoad_RoadGenerator_VertexInfo>();

        for (int i = 0; i < vertices.Length; i++)
        {
            if (vertices[i].z != 0f)
            {
                continue;
            }

            SlimeRoad_RoadGenerator_VertexInfo vi = new SlimeRoad_RoadGenerator_VertexInfo();
            vi.vertexIndex = i;
            vi.delta = vertices[i];

            verticesInfo.Add(vi);
        }
    }
}
