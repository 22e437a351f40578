/*
 * Turns all game audio on or off through AudioListener.volume. The choice is saved under a
 * preference key that is read at wake, with on as the default, and the button sprite and the
 * sounds button state are updated to match.
 */
using UnityEngine;

public class SoundVolumeController : MonoBehaviour 
{
    public bool isOn;

	[Header ("UI")]
	public UI2DSprite spr;
	public UIButton btn;

	[Header ("Sprites")]
    public Sprite spriteOn;
    public Sprite spriteOff;

	[Header ("Slime Sound")]
	public UIButton btnSounds;

    void Awake()
    {
        isOn = PlayerPrefs.GetInt("SoundVolumeController_isOn", 1) == 1;
        Apply();
    }

    private void Apply()
    {
        AudioListener.volume = isOn ? 1f : 0f;
        spr.sprite2D = isOn ? spriteOn : spriteOff;
		btn.normalSprite2D = isOn ? spriteOn : spriteOff;
		if (btnSounds) {
			btnSounds.isEnabled = isOn;
		}
    }

    void OnClick()
    {
        isOn = !isOn;

        PlayerPrefs.SetInt("SoundVolumeController_isOn", isOn ? 1 : 0);

        Apply();
    }

    /// <summary>
    /// Public entry point for event bindings, since OnClick is private.
    /// </summary>
    public void PublicOnClick()
    {
        OnClick();
    }
}
