using UnityEngine;

/// <summary>
/// The colour themes; a level's theme colours the road and the ball, and the target reads it.
/// </summary>
public class SR_ColorSettings : MonoBehaviour {
    public static SR_ColorSettings Instance;

    [HideInInspector]
    public SlimeRoad_ColorSettings_ColorSetting currentColorSettings;
    public SlimeRoad_ColorSettings_ColorSetting[] colorSettings;

    private void Awake() {
        Instance = this;
    }

    public void SetSettings(int _index) {
        currentColorSettings = colorSettings[_index];
        SR_RoadGenerator.Instance.mats[0].color = currentColorSettings.road[0];
        SR_RoadGenerator.Instance.mats[1].color = currentColorSettings.road[1];
        SR_Ball.Instance.SetColor(currentColorSettings.ballColor);
    }
}
