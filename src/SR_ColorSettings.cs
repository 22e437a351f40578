using UnityEngine;

public class SR_ColorSettings : MonoBehaviour
{
    public static SR_ColorSettings Instance;

    public SlimeRoad_ColorSettings_ColorSetting currentColorSettings;
}
