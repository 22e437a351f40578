/*
 * Pushes a color palette into shared materials for the tower and for BlockGenerator's part entries
 * 1 (Basic) and 2 (Death). SetSettings picks a palette. ApplyCurrentSettings writes its colors
 * into both the working and the original materials, then calls SetType with the type saved in
 * PlayerPrefs. SetType overwrites the working materials, either copying the originals back (Basic)
 * or copying a level-chosen Cats material, and saves the type. BlockGenerator.Instance and
 * HelixGame.Instance must already exist.
 */
using UnityEngine;

public class ColorsSettings : MonoBehaviour
{
    public static ColorsSettings Instance;

    [Header("Type")]
    public Helix_ColorSetting_Type type;

    [Header("Colors")]
    public ColorSetting[] colorSettings;

    [HideInInspector]
    public ColorSetting currentColorSettings;

    [Header("Objects")]
    public Material cylinderTowerMaterial;

    public Material cylinderTowerMaterial_Original;
    public UI2DSprite backgroundGradientUI;
    public Material basicTransparentMaterial;

    public Material[] materialsBasicBlock_Cats;
    public Material[] materialsDeathBlock_Cats;
    public Material[] materialsCylinder_Cats;

    HelixGame helixGame;

    [Header("Debug")]
    public int DebugColorIndex;

    [ContextMenu("SetType_Basic")]
    public void SetType_Basic()
    {
        SetType(Helix_ColorSetting_Type.Basic);
    }

    [ContextMenu("SetType_Cats")]
    public void SetType_Cats()
    {
        SetType(Helix_ColorSetting_Type.Cats);
    }

    public void SetType(Helix_ColorSetting_Type _type)
    {
        if (helixGame == null)
        {
            helixGame = HelixGame.Instance;
        }

        type = _type;
        switch (type)
        {
            case Helix_ColorSetting_Type.Basic:
                // CopyPropertiesFromMaterial overwrites the working materials, undoing any Cats
                // look.
                cylinderTowerMaterial.CopyPropertiesFromMaterial(cylinderTowerMaterial_Original);
                BlockGenerator.Instance.typePart_Properties[1].material.CopyPropertiesFromMaterial(BlockGenerator.Instance.typePart_Properties[1].material_original);
                BlockGenerator.Instance.typePart_Properties[2].material.CopyPropertiesFromMaterial(BlockGenerator.Instance.typePart_Properties[2].material_original);
                break;

            case Helix_ColorSetting_Type.Cats:
                // The level picks from the Cats sets cyclically; level 7 with 3 materials uses
                // index 1.
                cylinderTowerMaterial.CopyPropertiesFromMaterial(materialsCylinder_Cats[helixGame.currentLevel % materialsCylinder_Cats.Length]);
                BlockGenerator.Instance.typePart_Properties[1].material.CopyPropertiesFromMaterial(materialsBasicBlock_Cats[helixGame.currentLevel % materialsBasicBlock_Cats.Length]);
                BlockGenerator.Instance.typePart_Properties[2].material.CopyPropertiesFromMaterial(materialsDeathBlock_Cats[helixGame.currentLevel % materialsDeathBlock_Cats.Length]);
                break;
        }
        // The saved type is what ApplyCurrentSettings reapplies on the next palette change.
        PlayerPrefs.SetInt("Helix_ColorSetting_LastType", (int)this.type);
    }

    private void Awake()
    {
        Instance = this;
    }

    public void SetSettings(int _index)
    {
        // An index past the end is logged and replaced by a random palette rather than throwing.
        if (_index >= colorSettings.Length)
        {
            Debug.LogError("Wrong Color Index");
            _index = Random.Range(0, colorSettings.Length);
        }
        currentColorSettings = colorSettings[_index];
        ApplyCurrentSettings();
    }

    public void ApplyCurrentSettings()
    {
        // The ball's base color and its red gradient are rebuilt only when HelixGame asks for the
        // basic color.
        if (HelixGame.Instance.isNeedUseBasicColor)
        {
            HelixBall.Instance.SetBasicColor(currentColorSettings.ballColor);
        }
        cylinderTowerMaterial.color = currentColorSettings.towerColor;
        // Originals are tinted too, because SetType Basic copies them back over the working
        // materials.
        cylinderTowerMaterial_Original.color = currentColorSettings.towerColor;
        BlockGenerator.Instance.typePart_Properties[1].material.color = currentColorSettings.basicPartColor;
        BlockGenerator.Instance.typePart_Properties[1].material_original.color = currentColorSettings.basicPartColor;
        // The palette's deadly material becomes the stored original, so Basic copies it into the
        // shared one and the palette's own asset is only read.
        BlockGenerator.Instance.typePart_Properties[2].material_original = currentColorSettings.deathMaterial;
        backgroundGradientUI.gradientTop = currentColorSettings.backgroudGradientColorTop;
        backgroundGradientUI.gradientBottom = currentColorSettings.backgroudGradientColorBottom;

        // Must come last: it reapplies the saved type on top of the fresh colors. With nothing
        // saved, the stored value read is 0.
        SetType((Helix_ColorSetting_Type)PlayerPrefs.GetInt("Helix_ColorSetting_LastType", 0));
    }

    [ContextMenu("SetSettings")]
    public void SetSettings()
    {
        SetSettings(DebugColorIndex);
    }
}

[System.Serializable]
public class ColorSetting
{
    public Color ballColor;
    public Color towerColor;
    public Color basicPartColor;
    public Material deathMaterial;
    public Color backgroudGradientColorTop;
    public Color backgroudGradientColorBottom;
}
