/*
 * Moves a ball along a chain of road parts handed out by SlimeRoad_Controller, and steers a follow
 * camera behind it. Each frame Update advances progress through the current part. UpdateMove
 * places targetPosition, which is parented to that part, and eases the ball toward it.
 * UpdateCamera asks SlimeRoad_CameraMoveController for a camera spot and lerps the camera there.
 * When progress reaches 1 the part ends and NextPart switches to the controller's next part,
 * except on jump parts, which start a super-jump tween and wait for TweenSuperJumpEnd. PreInit and
 * then Init must run before play so that curPart and the camera are in place.
 */
using UnityEngine;
using System.Collections.Generic;
public class SlimeRoad_Ball : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; SlimeRoad_ColorSettings reaches the ball through it to recolour it.
    /// </summary>
    public static SlimeRoad_Ball Instance;
    /// <summary>
    /// The point the ball chases. Inside the current part, local z is distance along the part, x is
    /// steering and y is jump height.
    /// </summary>
    public Transform targetPosition;
    /// <summary>
    /// Camera helper only: it is parented to the part for a moment, projected onto the part's
    /// centre line, then detached again.
    /// </summary>
    public Transform targetPosition2;
    /// <summary>
    /// Share of the remaining gap the ball closes per second; e.g. 10 at 60 fps closes about 1/6 of
    /// the gap each frame.
    /// </summary>
    public float followSpeed;
    [Header("Jump")]
    public AnimationCurve jumpCurve;
    public float jumpHeight;
    /// <summary>
    /// Runs from 0 to 1 through jumpCurve; reaching 1 counts as a landing and resets it to 0.
    /// </summary>
    public float jumpProgress;
    public TweenScale tweenScale;
    public TweenScale tweenScaleSuperJump;
    public TweenScale tweenScaleSuperJump_Reverse;
    [Header("Vibration")]
    public int timeVibrationMS;
    public AudioSource jumpSound;
    [Header("CurPart")]
    public SlimeRoad_Part curPart;
    /// <summary>
    /// Goes from 0 to 1 across the part. It is parked at -100 during a super jump so the
    /// end-of-part check in Update does not fire again.
    /// </summary>
    public float curPartProgress;
    [Header("Camera")]
    public Camera ballCamera;
    public Transform ballCameraTargetPosition;
    public Vector3 cameraPos;
    public Vector3 cameraFollowSpeeds;
    [Header("Particles")]
    [HideInInspector] public bool isParticleFly;
    public ParticleSystem particleHit;
    /// <summary>
    /// Cached module so SetColor can change the hit particles' start colour.
    /// </summary>
    [HideInInspector] public ParticleSystem.MainModule _main_particleHit;
    [Header("Ball")]
    public MeshRenderer mr;
    public Material materialBall;
    [Header("Blot")]
    public GameObject blotPrefab;
    private Transform blotsParent;
    [Header("Jump In Target")]
    public Vector3 jit_vec;
    /// <summary>
    /// Working velocity for the jump into the target; Init reloads it from jit_vec.
    /// </summary>
    private Vector3 jit_vec_copy;
    [Header("Models")]
    public Transform modelsParent;
    public GameObject[] models;
    SlimeRoad_Controller_State state { get { return slimeRoad_Controller.state; } }
    SlimeRoad_Controller slimeRoad_Controller;
    void Awake()
    {
        Instance = this;
        _main_particleHit = particleHit.main;
    }
    void Start()
    {
        slimeRoad_Controller = SlimeRoad_Controller.Instance;
    }
    /// <summary>
    /// A null part detaches the target and clears curPart, so UpdateMove stops moving the target
    /// and the ball only settles onto it.
    /// </summary>
    public void NextPart(SlimeRoad_Part _part)
    {
        if (_part == null)
        {
            targetPosition.SetParent(null);
            curPart = null;
        }
        else
        {
            // Leaving an EndFly part sets jumpProgress to 1, so the next jumping frame counts as a
            // landing, unless the new part is a start-jump part and resets it below.
            if (curPart != null && curPart.type == SlimeRoad_Part_Type.EndFly)
            {
                jumpProgress = 1;
            }

            curPart = _part;
            curPart.StartPart();
            // SetParent keeps the world position, so localPosition now gives the old point in the
            // new part's space.
            targetPosition.SetParent(curPart.transform);
            curPartProgress = 0;
            // A target within ±1 of the new part's origin along z snaps to z 0, so the walk along
            // the part starts at its beginning; e.g. z 0.6 becomes 0, while z 1.5 is kept.
            if (targetPosition.localPosition.z >= -1f && targetPosition.localPosition.z <= 1f)
            {
                targetPosition.localPosition = new Vector3(targetPosition.localPosition.x, targetPosition.localPosition.y, 0);
            }
            if (curPart.isStartJump)
            {
                jumpProgress = 0;
            }
        }
    }
    void Update()
    {
        if (state == SlimeRoad_Controller_State.S0_None || state == SlimeRoad_Controller_State.S6_End) return;
        UpdateMove();
        UpdateCamera();

        if (curPartProgress >= 1)
        {
            if (curPart != null)
            {
                // Jump parts do not end here: their speed is frozen, progress is parked, and the
                // super-jump scale tween takes over. The part advances later in TweenSuperJumpEnd.
                if (curPart.type == SlimeRoad_Part_Type.JumpToFly || curPart.type == SlimeRoad_Part_Type.JumpToTarget)
                {
                    curPart.partSpeedProgress = 0;
                    curPartProgress = -100;

                    tweenScale.enabled = false;
                    tweenScaleSuperJump.ResetToBeginning();
                    tweenScaleSuperJump.PlayForward();
                    return;
                }
                else
                {
                    curPart.EndPart();
                }
            }

            // Hands the finished part to the controller and switches to what it returns; a null
            // result detaches the target.
            NextPart(SlimeRoad_Controller.Instance.BallNeedNextPart(curPart));
        }
    }
    void UpdateCamera()
    {
        if (curPart != null)
        {
            // Fly parts keep the target's height but zero x, so the camera centres on the road
            // while it follows the ball up and down.
            if (curPart.type == SlimeRoad_Part_Type.JumpToFly)
            {
                targetPosition2.SetParent(targetPosition.parent);
                targetPosition2.position = targetPosition.position;

                tempVec = targetPosition2.localPosition;
                tempVec.x = 0;
                targetPosition2.localPosition = tempVec;
            }
            else
            {
                // Other parts keep only the target's local z, which puts the point on the part's
                // centre line and gives it the part's rotation.
                targetPosition2.SetParent(targetPosition.parent);
                targetPosition2.position = targetPosition.position;
                tempVec.x = 0;
                tempVec.y = 0;
                tempVec.z = targetPosition2.transform.localPosition.z;
                targetPosition2.transform.localPosition = tempVec;
                targetPosition2.rotation = curPart.transform.rotation;
            }

            // A target more than about 0.71 units (square root of 0.5) from the centre-line point
            // is framed directly; closer than that, the camera frames the centre line and ignores
            // steering.
            if ((targetPosition.position - targetPosition2.position).sqrMagnitude > 0.5f)
            {
                ballCameraTargetPosition.position = SlimeRoad_CameraMoveController.Instance.GetCameraPosition(targetPosition.position + Vector3.forward * 0);
                ballCameraTargetPosition.transform.LookAt(targetPosition.position + Vector3.up * 0.25f);
            }
            else
            {
                ballCameraTargetPosition.position = SlimeRoad_CameraMoveController.Instance.GetCameraPosition(targetPosition2.position);
                ballCameraTargetPosition.transform.LookAt(targetPosition2.position + Vector3.up * 0.25f);
            }

            targetPosition2.SetParent(null);
        }
        else
        {
            // With no part, the camera aims at a point 0.4 units back along world z from the
            // target.
            ballCameraTargetPosition.position = SlimeRoad_CameraMoveController.Instance.GetCameraPosition(targetPosition.position - Vector3.forward * 0.4f);
            ballCameraTargetPosition.transform.LookAt(targetPosition.position);
        }

        // Factor 7·deltaTime: at 60 fps the camera covers about 12% of the remaining gap each
        // frame.
        ballCamera.transform.rotation = Quaternion.Lerp(ballCamera.transform.rotation, ballCameraTargetPosition.rotation, 7 * Time.deltaTime);
        ballCamera.transform.position = Vector3.Lerp(ballCamera.transform.position, ballCameraTargetPosition.position, 7 * Time.deltaTime);
    }
    void UpdateMove()
    {
        // Jump into target is a simple arc: velocity moves the target, and velocity loses 1.2
        // units/s of height every second. The part logic below is skipped.
        if (state == SlimeRoad_Controller_State.S5_JumpInTarget)
        {
            targetPosition.position += jit_vec_copy * Time.deltaTime;
            jit_vec_copy += Vector3.down * Time.deltaTime * 1.2f;

            transform.position += (targetPosition.position - transform.position) * followSpeed * Time.deltaTime;
            return;
        }

        if (curPart != null)
        {
            // partSpeedProgress is progress per second; e.g. 0.5 makes a part last 2 s.
            curPartProgress += Time.deltaTime * curPart.partSpeedProgress;

            if (state == SlimeRoad_Controller_State.S1_Jumping)
            {
                if (curPart.type == SlimeRoad_Part_Type.StartJump)
                {
                    // Start jump: while the target is more than 0.15 above the part, it steers and
                    // falls 4 units/s with jumpProgress held at 0. Once down, the part itself is
                    // switched to Basic and the fly particles stop.
                    if (curPart.transform.position.y + 0.15f < targetPosition.position.y)
                    {
                        // Steering x is currentRotationValue × maxMoveX; e.g. 0.5 × 1 gives x 0.5.
                        targetPosition.localPosition = new Vector3(slimeRoad_Controller.currentRotationValue * maxMoveX, targetPosition.localPosition.y, targetPosition.localPosition.z);
                        targetPosition.localPosition += Vector3.down * Time.deltaTime * 4f;
                        jumpProgress = 0;
                    }
                    else
                    {
                        curPart.type = SlimeRoad_Part_Type.Basic;
                        ParticleFlySetActive(false);
                    }
                }
                else
                {
                    if (curPart.type == SlimeRoad_Part_Type.Basic)
                    {
                        // Basic hops advance 2.5 per second, so each lasts 0.4 s, and steering
                        // applies.
                        jumpProgress += Time.deltaTime * 2.5f;
                        targetPosition.localPosition = new Vector3(slimeRoad_Controller.currentRotationValue * maxMoveX, jumpCurve.Evaluate(jumpProgress) * jumpHeight, targetPosition.localPosition.z);
                    }
                    else
                    {
                        // Other parts hop more slowly, about 0.56 s per hop, and keep x unchanged.
                        jumpProgress += Time.deltaTime * 1.8f;
                        targetPosition.localPosition = new Vector3(targetPosition.localPosition.x, jumpCurve.Evaluate(jumpProgress) * jumpHeight, targetPosition.localPosition.z);
                    }
                }

                // Landing: the squash tween plays unless the super-jump tween is running; then
                // sound, a blot, hit particles just under the ball, and vibration.
                if (jumpProgress >= 1)
                {
                    jumpProgress = 0;
                    if (!tweenScaleSuperJump.enabled)
                    {
                        tweenScale.ResetToBeginning();
                        tweenScale.PlayForward();
                    }

                    jumpSound.Play();
                    InstantiateBlot();
                    particleHit.transform.position = transform.position + Vector3.down * 0.1f;
                    particleHit.Play();
                    ParticleFlySetActive(false);
                    Vibration.Vibrate(timeVibrationMS);
                }
            }

            targetPosition.rotation = curPart.transform.rotation;
            // The model eases toward the part's rotation at 3·deltaTime, while the target snaps to
            // it.
            modelsParent.transform.rotation = Quaternion.Lerp(modelsParent.transform.rotation, targetPosition.transform.rotation, 3 * Time.deltaTime);

            // Fly: the target steers and rises 3 units/s until it is at least 0.15 above the
            // part's origin height.
            if (state == SlimeRoad_Controller_State.S3_Fly)
            {
                targetPosition.localPosition = new Vector3(slimeRoad_Controller.currentRotationValue * maxMoveX, targetPosition.localPosition.y, targetPosition.localPosition.z);

                if (curPart.transform.position.y + 0.15f > targetPosition.position.y)
                {
                    targetPosition.localPosition += Vector3.up * Time.deltaTime * 3;
                }
            }

            // Forward speed is partSpeedProgress × partLength, so local z covers partLength while
            // curPartProgress goes from 0 to 1.
            targetPosition.localPosition += Vector3.forward * Time.deltaTime * curPart.partSpeedProgress * curPart.partLength;
        }

        transform.position += (targetPosition.position - transform.position) * followSpeed * Time.deltaTime;
    }
    public void PreInit()
    {
        // Puts the target and the ball at the world origin before Init builds the road around
        // them.
        targetPosition.position = Vector3.zero;
        transform.position = targetPosition.position;
    }
    public void Init()
    {
        // Takes the first part, then three more, marking each one left behind isNeedDestroy;
        // curPart ends as the fourth part returned. Each call must return a part, since curPart is
        // dereferenced.
        NextPart(SlimeRoad_Controller.Instance.BallNeedNextPart(null));
        for (int i = 0; i < 3; i++)
        {
            curPart.isNeedDestroy = true;
            NextPart(SlimeRoad_Controller.Instance.BallNeedNextPart(curPart));
        }

        // Same projection as UpdateCamera, but the camera is placed at once instead of lerped.
        targetPosition2.SetParent(targetPosition.parent);
        targetPosition2.position = targetPosition.position;
        tempVec.x = 0;
        tempVec.y = 0;
        tempVec.z = targetPosition2.transform.localPosition.z;
        targetPosition2.transform.localPosition = tempVec;
        targetPosition2.rotation = curPart.transform.rotation;

        ballCameraTargetPosition.position = SlimeRoad_CameraMoveController.Instance.GetCameraPosition(targetPosition2.position);
        ballCameraTargetPosition.transform.LookAt(targetPosition2.position + Vector3.up * 0.25f);
        ballCamera.transform.position = ballCameraTargetPosition.position;
        ballCamera.transform.rotation = ballCameraTargetPosition.rotation;
        targetPosition2.SetParent(null);

        DestroyBlots();
        particleHit.Clear();

        ModelSetActive(true);
        // Restores the starting velocity for the next jump into the target.
        jit_vec_copy = jit_vec;
    }
    /// <summary>
    /// Where jump parts finish: the reverse tween plays, then the part ends and the next one is
    /// taken, because Update returned before doing so.
    /// </summary>
    public void TweenSuperJumpEnd()
    {
        tweenScaleSuperJump_Reverse.ResetToBeginning();
        tweenScaleSuperJump_Reverse.PlayForward();
        curPart.EndPart();
        NextPart(SlimeRoad_Controller.Instance.BallNeedNextPart(curPart));
    }
    public void ParticleFlySetActive(bool _active)
    {
        // With a Neon ball, fly particles and isParticleFly are left as they are.
        if (SlimeRoad_Controller.Instance.currentSelectItem_Ball.slimeRoad_ColorSettings_Type ==
            SlimeRoad_ColorSettings_Type.Neon)
        {
            return;
        }

        isParticleFly = _active;

        if (_active)
        {
            // The second flag is true only while jumping into the target.
            SlimeRoad_ParticleFly.Instance.ParticleFlySetActive(_active, state == SlimeRoad_Controller_State.S5_JumpInTarget);
        }
        else
        {
            SlimeRoad_ParticleFly.Instance.ParticleFlySetActive(_active, false);
        }
    }
    public void ChangeModel(int _index)
    {
        for (int i = 0; i < models.Length; i++)
        {
            models[i].SetActive(false);
        }

        // An index past the end shows model 0 but leaves materialBall, the saved index and the
        // colour unchanged; a negative index throws.
        if (_index >= models.Length)
        {
            Debug.LogError("_index >= models.Length");
            models[0].SetActive(true);
        }
        else
        {
            models[_index].SetActive(true);
            // materialBall feeds blot colour and, outside Basic, the particle colour.
            materialBall = models[_index].transform.GetComponent<MeshRenderer>().sharedMaterial;
            PlayerPrefs.SetInt("SlimeRoad_Controller_CurrentBall", _index);
            // Re-applies the current colour so the particle colour follows the newly chosen
            // material.
            SetColor(mr.sharedMaterial.color);
        }
    }
    public void ModelSetActive(bool _active)
    {
        modelsParent.gameObject.SetActive(_active);
    }
    public void SetColor(Color _clr)
    {
        // Changes the shared material, so every renderer using it changes too.
        mr.sharedMaterial.color = _clr;

        // Basic balls give particles the set colour; other types use the model material's colour.
        if (SlimeRoad_Controller.Instance.currentSelectItem_Ball.slimeRoad_ColorSettings_Type == SlimeRoad_ColorSettings_Type.Basic)
        {
            _main_particleHit.startColor = _clr;
        }
        else
        {
            _main_particleHit.startColor = materialBall.color;
        }
    }

    #region Blot
    public void InstantiateBlot()
    {
        // Created once at the scene root and reused as the parent of all blots.
        if (blotsParent == null)
        {
            blotsParent = new GameObject().transform;
            blotsParent.gameObject.name = "BlotsParent";
        }

        // Casts 2 units down from 1 unit above the target, so only surfaces within 1 unit above or
        // below it, on raycastLayerMask, get a blot.
        ray = new Ray(targetPosition.position + Vector3.up, Vector3.down);

        if (Physics.Raycast(ray, out hit, 2, raycastLayerMask))
        {
            GameObject blot = Instantiate(blotPrefab, blotsParent);
            // Raised 0.005 along world up so the decal sits just above the surface it hit.
            blot.transform.position = hit.point + Vector3.up * 0.005f;
            // Looking at a point along the normal turns the blot's forward axis to the surface
            // normal.
            blot.transform.LookAt(blot.transform.position + hit.normal.normalized);
            blot.transform.localScale = Vector3.one * 0.2f;
            blot.GetComponent<Blot>().ChangeColor(materialBall.color);
            blot.GetComponent<Blot>().timeDestroy = 3f;
            // Tracked so DestroyBlots can remove them when Init runs.
            blots.Add(blot);
        }
    }
    public void DestroyBlots()
    {
        for (int i = 0; i < blots.Count; i++)
        {
            Destroy(blots[i]);
        }

        blots.Clear();
    }
    #endregion

    #region Temp
    /// <summary>
    /// Scratch vector shared by UpdateCamera and Init.
    /// </summary>
    Vector3 tempVec;
    private RaycastHit hit;
    private Ray ray;
    public LayerMask raycastLayerMask;

    private List<GameObject> blots = new List<GameObject>();
    #endregion

    [Header("Move")]
    public float maxMoveX = 1;
}
