/*
 * Controls the player slime, which fires bullets and moves forward between disks. Init needs
 * countDisksInLevel to be set already, because the per-shot shrink is derived from it. Each Shoot
 * fires a pooled bullet from bulletPoint and reports the outcome to PaintPop_Controller after
 * raycastDelay: through raycasts in Basic mode, as a plain success in Rainbow mode.
 */
using UnityEngine;
using System.Collections;

public class PaintPop_Player : MonoBehaviour {
    [Header("Slime")]
    public Transform slime;
    public int curSlimeMaterialIndex;
    public Material[] slimeMaterials;
    private float decreaseScaleDelta;
    public TweenScale tweenScaleSlime;

    [Header("Bullet Point")]
    public Transform bulletPoint;


    [Header("Move To Next Disk")]
    public TweenPosition tweenPos;

    #region Raycast

    [Header("Raycast Settings")]
    public LayerMask raycastLayerMask;
    public float raycastDelay;
    public bool isDebugVectors;

    public Vector3[] raycastVectorsLose;
    public Vector3[] raycastVectorsNear;

    #endregion

    [Header("Reset")]
    Vector3 resetPosition;

    PaintPop_Controller pp_controller;
    PaintPop_LevelController pp_levelController;
    PaintPop_ColorsController pp_colorsController;
    private float phase;

    [Header("Slime SMR")]
    public SkinnedMeshRenderer slimeSMR;

    /// <summary>
    /// Random time offsets from Init that keep the two wobble blend shapes out of step.
    /// </summary>
    private float random0;
    private float random1;
    public float blendShape2_min = 10f;
    public float blendShape2_max = 30f;

    private void Awake() {
        resetPosition = transform.position;
    }

    public void Init() {
        pp_controller = PaintPop_Controller.Instance;
        pp_levelController = PaintPop_LevelController.Instance;
        pp_colorsController = PaintPop_ColorsController.Instance;
        // Spreads a total shrink of 0.5 over all shots of the level: 2 disks with a maxIndex of 10
        // remove 0.025 per shot from each axis.
        decreaseScaleDelta = 0.5f / (pp_controller.countDisksInLevel * pp_controller.disk.maxIndex);
        random0 = Random.Range(0f, 100f);
        random1 = Random.Range(0f, 100f);
        slimeSMR.SetBlendShapeWeight(2, blendShape2_min);
    }

    public void MoveToNextDisk() {
        tweenPos.from = transform.localPosition;
        tweenPos.to = transform.localPosition + Vector3.forward * pp_levelController.DISTANCE_BETWEEN_DISKS;
        tweenPos.duration = pp_levelController.TIME_MOVE_TO_DISK;
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
    }

    private void Update() {
        UpdateBlendShapes();
    }

    public void Shoot() {
        PaintPop_Bullet bul = PaintPop_BulletsController.Instance.GetBullet();

        bul.transform.SetParent(bulletPoint);
        bul.transform.localPosition = Vector3.zero;
        bul.transform.localRotation = Quaternion.identity;

        pp_colorsController.ChangeMaterial_Bullet(bul);
        // The bullet keeps the mode it was fired in; the delayed checks drop the result if the
        // controller's mode has changed since.
        bul.type = pp_controller.mode;
        bul.Shoot();

        if (pp_controller.mode == PaintPop_Controller_Mode.Basic) {
            StartCoroutine(RaycastCheck_Cor(bul.type));
        }
        else if (pp_controller.mode == PaintPop_Controller_Mode.Rainbow) {
            StartCoroutine(Rainbow_Cor(bul.type));
        }
        StartCoroutine(BlandShapes_Shoot_Cor());
        DecreaseScale();
    }

    /// <summary>
    /// The shrink is uniform, so only x is checked against the 0.2 floor.
    /// </summary>
    public void DecreaseScale() {
        slime.localScale -= Vector3.one * decreaseScaleDelta;
        if (slime.localScale.x <= 0.2f) {
            slime.localScale = Vector3.one * 0.2f;
        }
    }

    /// <summary>
    /// Lose rays are tested first, and the first hit ends the check with a loss. Otherwise every
    /// near ray that hits calls OnRaycast_Near, so one shot can report several near misses, and
    /// OnRaycast_Ok follows in every case.
    /// </summary>
    private IEnumerator RaycastCheck_Cor(PaintPop_Controller_Mode _mode) {
        yield return new WaitForSeconds(raycastDelay);

        if (pp_controller.state != PaintPop_Controller_State.S1_Game) {
            yield break;
        }

        if (pp_controller.mode != _mode) {
            yield break;
        }

        for (int i = 0; i < raycastVectorsLose.Length; i++) {
            if (isDebugVectors) {
                DebugRay(raycastVectorsLose[i], Color.red);
            }
            if (Raycast(raycastVectorsLose[i])) {
                pp_controller.OnRaycast_Lose();
                yield break;
            }
        }

        for (int i = 0; i < raycastVectorsNear.Length; i++) {
            if (isDebugVectors) {
                DebugRay(raycastVectorsNear[i], Color.green);
            }
            if (Raycast(raycastVectorsNear[i])) {
                pp_controller.OnRaycast_Near();
            }
        }

        pp_controller.OnRaycast_Ok();
    }

    private IEnumerator Rainbow_Cor(PaintPop_Controller_Mode _mode) {
        yield return new WaitForSeconds(raycastDelay);

        if (pp_controller.state != PaintPop_Controller_State.S1_Game) {
            yield break;
        }

        if (pp_controller.mode != _mode) {
            yield break;
        }

        pp_controller.OnRaycast_Ok();
    }

    private void DebugRay(Vector3 _vec, Color _color) {
        if (isDebugVectors) {
            Debug.DrawRay(bulletPoint.position, _vec * 2, _color, 0.5f);
        }
    }

    /// <summary>
    /// Casts up to 10 units from bulletPoint; only the direction of _vec matters, not its length.
    /// </summary>
    private bool Raycast(Vector3 _vec) {
        if (Physics.Raycast(bulletPoint.position, _vec, 10f, raycastLayerMask)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Remembers the index so that ResetSlimeMaterial can restore it after a temporary material. By
    /// default it also reinitialises the colour controller for currentLevel - 1, using the
    /// pp_controller set in Init.
    /// </summary>
    public void SetSlimeMaterial(int index, bool isReInitColorController = true) {
        curSlimeMaterialIndex = index;
        slimeSMR.material = slimeMaterials[curSlimeMaterialIndex];
        if (isReInitColorController) {
            PaintPop_ColorsController.Instance.Init(pp_controller.currentLevel - 1, true);
        }
         
    }

    public void SetSlimeMaterial(Material _mat) {
        slimeSMR.material = _mat;
    }

    public void ResetSlimeMaterial() {
        SetSlimeMaterial(curSlimeMaterialIndex, false);
    }

    /// <summary>
    /// Tweens the slime from its current, shrunken scale back to the tween's target.
    /// </summary>
    public void Reset() {
        transform.position = resetPosition;
        tweenScaleSlime.from = slime.localScale;
        tweenScaleSlime.ResetToBeginning();
        tweenScaleSlime.PlayForward();
    }

    private void UpdateBlendShapes() {
        // Triangle wave: phase climbs from 0 to 100 every 2 seconds, and |phase - 50| * 2 runs
        // from 100 down to 0 and back. Phase 25 gives weight 50.
        phase = ((random0 + Time.time) * 50f) % 100f;
        slimeSMR.SetBlendShapeWeight(0, Mathf.Abs(phase - 50f) * 2f);

        phase = ((random1 + Time.time) * 50f) % 100f;
        slimeSMR.SetBlendShapeWeight(1, Mathf.Abs(phase - 50f) * 2f);
    }

    public IEnumerator BlandShapes_Shoot_Cor() {
        // Starts only when shape 2 rests exactly at its minimum, so a shot fired during a pulse
        // does not start a second pulse.
        if(slimeSMR.GetBlendShapeWeight(2) != blendShape2_min) {
            yield break;
        }

        var curBS = blendShape2_min;
        // Rises at 200 per second until past the maximum, then falls past the minimum and snaps to
        // it; with 10 and 30, each half takes about 0.1 s of scaled time.
        do {
            curBS += Time.deltaTime * 200f;
            slimeSMR.SetBlendShapeWeight(2, curBS);
            yield return null;
        } while (curBS <= blendShape2_max);


        do {
            curBS -= Time.deltaTime * 200f;
            slimeSMR.SetBlendShapeWeight(2, curBS);
            yield return null;
        } while (curBS >= blendShape2_min);

        curBS = blendShape2_min;
        slimeSMR.SetBlendShapeWeight(2, curBS);

        yield break;
    }
}
