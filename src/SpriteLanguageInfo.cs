/*
 * Serializable pairs that bind one UI sprite or label to its Russian and English values. Each
 * Apply method leaves the target untouched when the target or that language's value is missing,
 * null or, for labels, empty, so the value set in the scene stays.
 */
using UnityEngine;

[System.Serializable]
public class SpriteLanguageInfo
{
    public UI2DSprite ui2dSprite;
    public Sprite russian;
    public Sprite english;


    public void ApplyRussianLanguage()
    {
        if (ui2dSprite == null) return;
        if (russian == null) return;

        ui2dSprite.sprite2D = russian;
    }

    public void ApplyEnglishLanguage()
    {
        if (ui2dSprite == null) return;
        if (english == null) return;

        ui2dSprite.sprite2D = english;
    }
}

[System.Serializable]
public class LabelLanguageInfo
{
    public UILabel uiLabel;
    public string russian;
    public string english;


    public void ApplyRussianLanguage()
    {
        if (uiLabel == null) return;
        if (string.IsNullOrEmpty(russian)) return;

        uiLabel.text = russian;
    }

    public void ApplyEnglishLanguage()
    {
        if (uiLabel == null) return;
        if (string.IsNullOrEmpty(english)) return;

        uiLabel.text = english;
    }
}
