/*
 * Switches a tab between its on and off sprites on the UI2DSprite and, when one is present, on the
 * button's normal sprite.
 */
using UnityEngine;

public class Tab : MonoBehaviour 
{
    public Sprite spriteOn;
    public Sprite spriteOff;

    public void TabSetActive(bool isOn)
    {
        this.GetComponent<UI2DSprite>().sprite2D = isOn ? spriteOn : spriteOff;

        if (this.GetComponent<UIButton>() != null)
            this.GetComponent<UIButton>().normalSprite2D = isOn ? spriteOn : spriteOff;
    }

    /// <summary>
    /// Parameterless wrappers for bindings that cannot pass a bool.
    /// </summary>
    public void TabSetActive_True()
    {
        TabSetActive(true);
    }

    public void TabSetActive_False()
    {
        TabSetActive(false);
    }
}
