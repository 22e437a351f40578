/*
 * Groups the parts of one ring. It recolors them together, throws them when the ball smashes
 * through, and destroys the block after timeDestroy seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelixBlock : MonoBehaviour
{
    [HideInInspector]
    public bool isThrow;

    public List<HelixPart> partsInBlock = new List<HelixPart>();
    public float timeDestroy;

    public ParticleSystem throwEffect;

    public bool isLast;

    public void ChangeColor(Color _clr)
    {
        for (int i = 0; i < partsInBlock.Count; i++)
        {
            partsInBlock[i].ChangeColor(_clr);
        }

        var main = throwEffect.main;
        main.startColor = _clr;
    }

    public void ThrowBlock(bool _isImmortalDestroy)
    {
        // This guard lets a block be thrown only once, so HelixGame.BlockWasThrow is reported once
        // per block.
        if(isThrow)
        {
            return;
        }

        isThrow = true;
        // Detached so the thrown parts leave the rotating tower hierarchy.
        transform.SetParent(null);

        for (int i = 0; i < partsInBlock.Count; i++)
        {
            partsInBlock[i].ThrowPart(_isImmortalDestroy);
        }

        Destroy(gameObject, timeDestroy);

        // The throw particle effect is shown only for immortal smashes.
        if (_isImmortalDestroy)
        {
            throwEffect.gameObject.SetActive(true);
        }

        HelixGame.Instance.BlockWasThrow(_isImmortalDestroy);
    }

    public void SecondChanceWasActivated()
    {
        for(int i=0; i<partsInBlock.Count; i++)
        {
            partsInBlock[i].SecondChanceWasActivated();
        }
    }
}
