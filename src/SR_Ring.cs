/*
 * Sets up a road pickup by type and reports pickups to the controller. Ball rings get a 1.2 times
 * brighter copy of their palette emission, selector rings tint their second material slot, and
 * coins are left unchanged.
 */
using UnityEngine;

public class SR_Ring : MonoBehaviour {
    [Header("Type")]
    public SR_Ring_Type ringType;

    [Header("COLOR")]
    public SR_RoadGenerator_Colors color;

    [Header("Center")]
    public Transform ringCenter;
    [Header("Type Objects")]
    public GameObject takeObjects;
    [Header("Sounds")]
    public AudioClip crystalSound;
    [Header("MeshRenderer")]
    public MeshRenderer mr;

    private Color emissionColor;

    public void Init() {
        if(ringType == SR_Ring_Type.Ball) {
            if(mr != null) {
                emissionColor = SR_RoadGenerator.Instance.GetMaterialColor(color).GetColor("_EmissionColor");
                mr.material.SetColor("_EmissionColor", emissionColor * 1.2f);
            }
        } else if (ringType == SR_Ring_Type.Selector) {
            // Renderer.materials returns an array copy, so the slot is edited in that array and
            // the whole array is assigned back.
            Material[] mats = mr.materials;
            emissionColor = SR_RoadGenerator.Instance.GetMaterialColor(color).GetColor("_EmissionColor");
            // Dividing by the largest component brings the brightest channel to 1, so (2, 1, 0.5)
            // becomes (1, 0.5, 0.25).
            mats[1].color = emissionColor / emissionColor.maxColorComponent;
            mr.materials = mats;
        } else if (ringType == SR_Ring_Type.Coin) {

        }
    }

    public void Take() {
        // The second argument is false only for selector rings.
        SR_Controller.Instance.RingTake(this, ringType != SR_Ring_Type.Selector);
    }

}
