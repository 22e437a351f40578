/*
 * Pulses the emission of a set of materials. Each frame a brightness factor moves linearly between
 * minValue and maxValue and back, and each material that has an emission color gets its base color
 * from startColor times that factor. SetColorsFromMaterials fills startColor from every material's
 * current emission, and ResetMaterial refreshes the entry for a single material.
 */
using UnityEngine;

public class SlimeRoad_MaterialEmission : MonoBehaviour {
    public static SlimeRoad_MaterialEmission Instance;
    public Material[] materials;
    public Color[] startColor;
    /// <summary>
    /// Brightness factor that scales every base color. With the defaults it starts at 1 and is
    /// rising, so the first frame clamps it to maxValue 1 and it turns downward.
    /// </summary>
    private float value = 1f;
    public float speed = 1f;
    public float minValue = 0.5f;
    public float maxValue = 1f;
    private bool isUp;
    private Color tempColor;

    private void Awake() {
        Instance = this;
        value = 1;
        isUp = true;
    }

    [ContextMenu("SetColorsFromMaterials")]
    public void SetColorsFromMaterials() {
        startColor = new Color[materials.Length];
        for (int i = 0; i < materials.Length; i++) {
            startColor[i] = materials[i].GetColor("_EmissionColor");
        }
    }

    public void ResetMaterial(Material _mat) {
        for (int i = 0; i < materials.Length; i++) {
            if(materials[i] == _mat) {
                startColor[i] = materials[i].GetColor("_EmissionColor");
            }
        }
    }

    private void Update() {
        if (isUp) {
            // Uses unscaled time so the pulse keeps its pace when Time.timeScale changes. For
            // example, speed 1 takes half a second to go from 1 to 0.5.
            value += Time.unscaledDeltaTime * speed;
            if(value >= maxValue) {
                value = maxValue;
                isUp = false;
            }
        } else {
            value -= Time.unscaledDeltaTime * speed;
            if(value <= minValue) {
                value = minValue;
                isUp = true;
            }
        }
        for (int i = 0; i < materials.Length; i++) {
            if (materials[i].HasProperty("_EmissionColor")) {
                tempColor = startColor[i] * value;
                materials[i].SetColor("_EmissionColor", tempColor);
            }
        }
    }
}
