/*
 * Pulses the emission of a set of materials. Each frame a brightness factor moves back and forth
 * between minValue and maxValue, and each material's emission is set to its stored base color
 * times that factor. startColor must match materials index for index; it can be filled from the
 * materials or refreshed for one material.
 */
using UnityEngine;

public class SR_MaterialEmission : MonoBehaviour {
    public static SR_MaterialEmission Instance;

    public Material[] materials;
    public Color[] startColor;

    public float speed = 1f;
    public float minValue = 0.5f;
    public float maxValue = 1f;

    private bool isUp;
    private Color tempColor;
    private float value = 1f;

    private void Awake() {
        Instance = this;
        value = 1f;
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
            if(materials[i] == _mat) startColor[i] = materials[i].GetColor("_EmissionColor");
        }
    }

    /// <summary>
    /// Unscaled time keeps the pulse running while Time.timeScale changes. With speed 1 and bounds
    /// 0.5 to 1, one full down-and-up cycle takes about one second.
    /// </summary>
    private void Update() {
        if (isUp) {
            value += Time.unscaledDeltaTime * speed;
            if(value >= maxValue) {
                value = maxValue;
                isUp = false;
            }
        } else {
            value -= Time.unscaledDeltaTime * speed;
            if (value <= minValue) {
                value = minValue;
                isUp = true;
            }
        }

        for (int i = 0; i < materials.Length; i++) {
            if(materials[i].HasProperty("_EmissionColor")) {
                tempColor = startColor[i] * value;
                materials[i].SetColor("_EmissionColor", tempColor);
            }
        }
    }
}
