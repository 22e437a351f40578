/*
 * Switches the visual theme and colour palette. SetType toggles Basic or Neon looks: background,
 * skybox, ambient light, ring material, reward label outlines and script sets. SetSettings picks a
 * palette and ApplyCurrentSettings pushes it to the ball, road, jumper materials and UI.
 * ChangeRoad applies a road item's type and materials, saves its index and reapplies the palette;
 * it reads currentColorSettings, so a palette must be chosen first.
 */
using UnityEngine;
public class SlimeRoad_ColorSettings : MonoBehaviour
{
    public static SlimeRoad_ColorSettings Instance;
    /// <summary>
    /// Set by SetSettings; read by ApplyCurrentSettings and ChangeRoad.
    /// </summary>
    [HideInInspector] public SlimeRoad_ColorSettings_ColorSetting currentColorSettings;
    public SlimeRoad_ColorSettings_ColorSetting[] colorSettings;

    [Header("Type")]
    public SlimeRoad_ColorSettings_Type type;

    [Header("Roads")]
    public MaterialsArray[] roadMaterials;

    [Header("Jumper")]
    public Material[] jumper;

    [Header("Type - Basic")]
    public Behaviour[] basicScripts;

    [Header("Type - Neon")]
    public Camera mainCamera;
    public Material neonSkyboxMaterial;
    public Color basicLightingColor;
    public Color neonLightingColor;
    /// <summary>
    /// Enabled only while the type is Neon.
    /// </summary>
    public MonoBehaviour[] neonScripts;
    public Material ringMaterial;
    public Material ringMaterial_Original;

    [Header("Debug")]
    public int DebugColorIndex;
    void Awake()
    {
        Instance = this;
    }
    public void SetType(SlimeRoad_ColorSettings_Type _type)
    {
        type = _type;

        if (type == SlimeRoad_ColorSettings_Type.Basic)
        {
            mainCamera.clearFlags = CameraClearFlags.SolidColor;

            // The ring material is restored from its original before emission is reset; Neon
            // copies it from the selected road instead.
            ringMaterial.CopyPropertiesFromMaterial(ringMaterial_Original);
            SlimeRoad_MaterialEmission.Instance.ResetMaterial(ringMaterial);

            // No skybox and one flat ambient colour across sky, equator and ground.
            RenderSettings.skybox = null;
            RenderSettings.ambientEquatorColor = basicLightingColor;
            RenderSettings.ambientGroundColor = basicLightingColor;
            RenderSettings.ambientSkyColor = basicLightingColor;

            // Edits the reward prefab, so rewards spawned later get these outlines: 2×2 black
            // here, 0.5×0.5 white in Neon.
            SlimeRoad_Controller.Instance.rewardPrefab.GetComponent<SlimeRoad_Reward>().rewardLabel_streak.effectDistance = new Vector3(2, 2);
            SlimeRoad_Controller.Instance.rewardPrefab.GetComponent<SlimeRoad_Reward>().rewardLabel_value.effectDistance = new Vector3(2, 2);
            SlimeRoad_Controller.Instance.rewardPrefab.GetComponent<SlimeRoad_Reward>().rewardLabel_streak.effectColor = Color.black;
            SlimeRoad_Controller.Instance.rewardPrefab.GetComponent<SlimeRoad_Reward>().rewardLabel_value.effectColor = Color.black;
        }
        else if (type == SlimeRoad_ColorSettings_Type.Neon)
        {
            mainCamera.clearFlags = CameraClearFlags.Skybox;

            ringMaterial.CopyPropertiesFromMaterial(SlimeRoad_Controller.Instance.currentSelectItem_Road.neonRingMaterial);
            SlimeRoad_MaterialEmission.Instance.ResetMaterial(ringMaterial);

            RenderSettings.skybox = neonSkyboxMaterial;
            RenderSettings.ambientEquatorColor = neonLightingColor;
            RenderSettings.ambientGroundColor = neonLightingColor;
            RenderSettings.ambientSkyColor = neonLightingColor;

            SlimeRoad_Controller.Instance.rewardPrefab.GetComponent<SlimeRoad_Reward>().rewardLabel_streak.effectDistance = new Vector3(0.5f, 0.5f);
            SlimeRoad_Controller.Instance.rewardPrefab.GetComponent<SlimeRoad_Reward>().rewardLabel_value.effectDistance = new Vector3(0.5f, 0.5f);
            SlimeRoad_Controller.Instance.rewardPrefab.GetComponent<SlimeRoad_Reward>().rewardLabel_streak.effectColor = Color.white;
            SlimeRoad_Controller.Instance.rewardPrefab.GetComponent<SlimeRoad_Reward>().rewardLabel_value.effectColor = Color.white;
        }

        // A type that is neither Basic nor Neon turns off both script sets.
        for (int i = 0; i < basicScripts.Length; i++)
        {
            basicScripts[i].enabled = type == SlimeRoad_ColorSettings_Type.Basic;
        }
        for (int i = 0; i < neonScripts.Length; i++)
        {
            neonScripts[i].enabled = type == SlimeRoad_ColorSettings_Type.Neon;
        }
    }
    public void SetSettings(int _index)
    {
        // An index past the end logs and falls back to a random valid palette; a negative index is
        // not caught.
        if (_index >= colorSettings.Length)
        {
            Debug.LogError("Wrong Color Index");
            _index = Random.Range(0, colorSettings.Length);
        }

        currentColorSettings = colorSettings[_index];
        ApplyCurrentSettings();
    }
    public void ApplyCurrentSettings(bool isChangeRoad = true)
    {
        // Reselects the saved road item (default 0) before colouring; ChangeRoad passes false to
        // skip this.
        if (isChangeRoad) SlimeRoad_Controller.Instance.roadsInShop[PlayerPrefs.GetInt("SlimeRoad_ColorSettings_CurrentRoad", 0)].SelectThis();

        if (type == SlimeRoad_ColorSettings_Type.Basic)
        {
            SlimeRoad_Ball.Instance.SetColor(currentColorSettings.ballColor);

            // Road item 0 uses both palette road colours; every other road uses road[1] for both.
            // Palettes need at least two road colours.
            if (PlayerPrefs.GetInt("SlimeRoad_ColorSettings_CurrentRoad", 0) == 0)
            {
                SlimeRoad_RoadGenerator.Instance.mats[0].color = currentColorSettings.road[0];
                SlimeRoad_RoadGenerator.Instance.mats[1].color = currentColorSettings.road[1];
            }
            else
            {
                SlimeRoad_RoadGenerator.Instance.mats[0].color = currentColorSettings.road[1];
                SlimeRoad_RoadGenerator.Instance.mats[1].color = currentColorSettings.road[1];
            }

            jumper[0].color = currentColorSettings.road[0];
            jumper[1].color = currentColorSettings.road[1];
        }
        else if (type == SlimeRoad_ColorSettings_Type.Neon)
        {
            // Neon leaves ball and road colours alone: jumper 0 takes the road's emission colour
            // and jumper 1 is white.
            jumper[0].color = SlimeRoad_RoadGenerator.Instance.mats[0].GetColor("_EmissionColor");
            jumper[1].color = Color.white;
        }

        // UI colours follow the palette whatever the type.
        SlimeRoad_Controller.Instance.labelCurLevel.transform.parent.GetComponent<UI2DSprite>().color = currentColorSettings.road[1];
        SlimeRoad_Controller.Instance.labelNextLevel.transform.parent.GetComponent<UI2DSprite>().color = currentColorSettings.ballColor;
        SlimeRoad_Controller.Instance.progressBar.color = currentColorSettings.road[1];
    }
    public void ChangeRoad(SlimeRoad_SelectItem _road)
    {
        SetType(_road.slimeRoad_ColorSettings_Type);

        // A road index past roadMaterials logs and returns after SetType has already run, so the
        // type changes but the materials, target models and saved road do not.
        if (_road.itemIndex < roadMaterials.Length)
        {
            SlimeRoad_RoadGenerator.Instance.mats[0].CopyPropertiesFromMaterial(roadMaterials[_road.itemIndex].materials[0]);
            SlimeRoad_RoadGenerator.Instance.mats[1].CopyPropertiesFromMaterial(roadMaterials[_road.itemIndex].materials[1]);
            SlimeRoad_RoadGenerator.Instance.mats[2].CopyPropertiesFromMaterial(roadMaterials[_road.itemIndex].materials[2]);
            SlimeRoad_RoadGenerator.Instance.mats[3].CopyPropertiesFromMaterial(roadMaterials[_road.itemIndex].materials[3]);

            if (type == SlimeRoad_ColorSettings_Type.Basic)
            {
                // Basic overrides the copied material colours with road[1].
                SlimeRoad_RoadGenerator.Instance.mats[0].color = currentColorSettings.road[1];
                SlimeRoad_RoadGenerator.Instance.mats[1].color = currentColorSettings.road[1];
                SlimeRoad_RoadGenerator.Instance.mats[2].color = currentColorSettings.road[1];
                SlimeRoad_RoadGenerator.Instance.mats[3].color = currentColorSettings.road[1];
            }

            SlimeRoad_MaterialEmission.Instance.ResetMaterial(SlimeRoad_RoadGenerator.Instance.mats[2]);
            SlimeRoad_MaterialEmission.Instance.ResetMaterial(SlimeRoad_RoadGenerator.Instance.mats[3]);
        }
        else
        {
            Debug.LogError("_roadNum >= roadMaterials.Length");
            return;
        }

        // Updates the prefab for future targets, and the live target if one exists.
        SlimeRoad_RoadGenerator.Instance.targetPrefab.GetComponent<SlimeRoad_Target>().SetTargetModels(_road.targetModelIndex);
        if (SlimeRoad_Target.Instance != null)
        {
            SlimeRoad_Target.Instance.SetTargetModels(_road.targetModelIndex);
        }
        // Saves the road, then reapplies colours without reselecting the road item.
        PlayerPrefs.SetInt("SlimeRoad_ColorSettings_CurrentRoad", _road.itemIndex);
        ApplyCurrentSettings(false);
    }

    /// <summary>
    /// Inspector context-menu entry that applies DebugColorIndex.
    /// </summary>
    [ContextMenu("SetSettings")]
    public void SetSettings()
    {
        SetSettings(DebugColorIndex);
    }
}
/// <summary>
/// One palette: the ball colour plus road colours, of which indexes 0 and 1 are read here.
/// </summary>
[System.Serializable]
public class SlimeRoad_ColorSettings_ColorSetting
{
    public Color ballColor;
    public Color[] road;
    public Color[] takeRing;
}
/// <summary>
/// Wrapper that lets Unity serialize an array of material arrays, which it cannot do with nested
/// arrays.
/// </summary>
[System.Serializable]
public class MaterialsArray
{
    public Material[] materials;
}
