/*
 * Controls one ring on a road part. Init chooses slime or crystal visuals and can delay its reveal
 * tween. Take scores the ring through the controller, and a crystal take also adds one custom
 * currency with its own sound. Three effects break it: a physics burst that tints the pieces red,
 * a single scale tween, and sets of position and scale tweens.
 */
using UnityEngine;

public class SlimeRoad_Ring : MonoBehaviour
{
    [Header("Type")]
    public SlimeRoad_Ring_Type type;

    [Header("Center")]
    public Transform ringCenter;

    [Header("Parts")]
    public Rigidbody[] parts;

    [Header("Type Objects")]
    public GameObject takeObjects;
    public GameObject to_slime;
    public GameObject to_crystal;

    public TweenScale tweenScale_BreakRing2;

    public TweenScale reveal;

    [Header("BreakRing3 - After Take Crystal")]
    public TweenPosition[] tweensPos_breakRing3;
    public TweenScale[] tweensScale_breakRing3;

    [Header("Sounds")]
    public AudioClip crystalSound;

    public void Init(SlimeRoad_Ring_Type _type, float _revealTime)
    {
        type = _type;

        switch (type)
        {
            case SlimeRoad_Ring_Type.Slime:
                to_slime.SetActive(true);
                to_crystal.SetActive(false);
                break;
            case SlimeRoad_Ring_Type.Crystal:
                to_slime.SetActive(false);
                to_crystal.SetActive(true);
                break;
        }

        // A reveal time of 0 skips the reveal tween entirely.
        if (_revealTime != 0)
        {
            reveal.ResetToBeginning();
            reveal.delay = _revealTime;
            reveal.PlayForward();
        }
    }

    public void ChangeMaterial(Material _mat)
    {
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].GetComponent<MeshRenderer>().material = _mat;
        }
    }

    public void Take()
    {
        takeObjects.SetActive(false);

        // Goes through the score setter, so the value is clamped and the progress bar advances.
        SlimeRoad_Controller.Instance.currentScore++;

        switch (type)
        {
            case SlimeRoad_Ring_Type.Slime:
                // Only slime rings request a streak reward.
                SlimeRoad_Controller.Instance.RingTake(this, true);
                break;
            case SlimeRoad_Ring_Type.Crystal:
                SlimeRoad_Controller.Instance.RingTake(this, false);

                if (Pet.CustomCurrencyData.Instance != null)
                {
                    Pet.CustomCurrencyData.Instance.AddCustomCurrency_ButAnotherSound(crystalSound, 1, true);
                }
                break;
        }
    }

    /// <summary>
    /// Pieces become non-kinematic with gravity off, so the explosion (15 times the multiplier,
    /// from 0.2 above the center, radius 1) pushes them in straight lines.
    /// </summary>
    public void BreakRing(float _forceMultiplier = 1)
    {
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].useGravity = false;
            parts[i].isKinematic = false;

            parts[i].AddExplosionForce(15 * _forceMultiplier, ringCenter.position + Vector3.up * 0.2f, 1);
            parts[i].GetComponent<MeshRenderer>().material.color = Color.red;
        }
    }

    public void BreakRing2(float _duration = 0.5f)
    {
        tweenScale_BreakRing2.duration = _duration;
        tweenScale_BreakRing2.ResetToBeginning();
        tweenScale_BreakRing2.PlayForward();
    }

    public void BreakRing3()
    {
        for (int i = 0; i < tweensPos_breakRing3.Length; i++)
        {
            tweensPos_breakRing3[i].ResetToBeginning();
            tweensPos_breakRing3[i].PlayForward();
        }
        for (int i = 0; i < tweensScale_breakRing3.Length; i++)
        {
            tweensScale_breakRing3[i].ResetToBeginning();
            tweensScale_breakRing3[i].PlayForward();
        }
    }

    [ContextMenu("BreakRing3 _ Change Tweens")]
    public void BreakRing3_ChangeTweens()
    {
        for (int i = 0; i < tweensPos_breakRing3.Length; i++)
        {
            tweensPos_breakRing3[i].to = tweensPos_breakRing3[i].from * 6f;
        }
    }
}
