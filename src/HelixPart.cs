/*
 * One segment of a ring. ThrowPart hands it to physics with a random local push and spin, and
 * disables its collider. On an immortal-ball hit it also turns translucent.
 * SecondChanceWasActivated swaps in the material of part type 1 and clears isDeath.
 * ActivateRotation starts a sway centred on the part's current angle.
 */
using UnityEngine;

public class HelixPart : MonoBehaviour
{
    public Rigidbody rb;
    public Vector3 vecForceMin;
    public Vector3 vecForceMax;


    public HelixBlock parentBlock;

    public bool isDeath;


    public MeshRenderer mr;
    public MeshCollider mc;

    [Header("Rotation")]
    public TweenRotation tweenRot;
    public float rotateAngle;

    [Header("Effect")]
    public float destroyAlpha;


    [Header("For Crystal")]
    public Transform pointForCrystal;


    public void ChangeColor(Color _clr)
    {
        mr.material.color = _clr;
    }

    public void ThrowPart(bool _isImmortalDestroy)
    {
        rb.isKinematic = false;
        mc.enabled = false;
        rb.AddRelativeForce(new Vector3(Random.Range(vecForceMin.x, vecForceMax.x),
            Random.Range(vecForceMin.y, vecForceMax.y),
            Random.Range(vecForceMin.z, vecForceMax.z)));

        rb.AddRelativeTorque(Random.onUnitSphere * 10);

        
        if (_isImmortalDestroy)
        {
            Color tempCurColor = mr.material.color;
            tempCurColor.a = destroyAlpha;
            mr.material = ColorsSettings.Instance.basicTransparentMaterial;
            mr.material.color = tempCurColor;
        }

        if(tweenRot.enabled)
        {
            tweenRot.enabled = false;
        }

    }

    public void SecondChanceWasActivated()
    {
        mr.material = BlockGenerator.Instance.typePart_Properties[1].material;

        GetComponent<HelixPart>().isDeath = false;
    }

    public void ActivateRotation()
    {
        tweenRot.from = transform.localRotation.eulerAngles + Vector3.up * rotateAngle * 0.5f;
        tweenRot.to = transform.localRotation.eulerAngles - Vector3.up * rotateAngle * 0.5f;
        // Each call moves the duration by up to ±20% of its current value, so 1 s becomes 0.8–1.2
        // s, and repeated calls keep drifting from that.
        tweenRot.duration += Random.Range(-0.2f * tweenRot.duration, 0.2f * tweenRot.duration);
        tweenRot.ResetToBeginning();
        tweenRot.PlayForward();
    }
}
