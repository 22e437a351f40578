/*
 * At Start, every listed sprite and label switches to Russian when the system language is Russian,
 * and to English otherwise. IsDebugInverseLanguages makes a Russian device take English as well.
 */
using UnityEngine;

public class LanguageChanger : MonoBehaviour
{
    public SpriteLanguageInfo[] spritesLanguageInfo;
    public LabelLanguageInfo[] labelsLanguageInfo;

    public bool IsDebugInverseLanguages;


    private void Start()
    {
        ApplyCurrentlanguage();
    }

    /// <summary>
    /// Public so the swap can be rerun; the info classes skip entries that lack a target or a
    /// value.
    /// </summary>
    public void ApplyCurrentlanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Russian && !IsDebugInverseLanguages)
        {
            ApplyRussianLanguage();
        }
        else
        {
            ApplyEnglishLanguage();
        }
    }


    private void ApplyRussianLanguage()
    {
        foreach (SpriteLanguageInfo spriteInfo in spritesLanguageInfo)
        {
            spriteInfo.ApplyRussianLanguage();
        }

        foreach (LabelLanguageInfo labelInfo in labelsLanguageInfo)
        {
            labelInfo.ApplyRussianLanguage();
        }
    }

    private void ApplyEnglishLanguage()
    {
        foreach (SpriteLanguageInfo spriteInfo in spritesLanguageInfo)
        {
            spriteInfo.ApplyEnglishLanguage();
        }

        foreach (LabelLanguageInfo labelInfo in labelsLanguageInfo)
        {
            labelInfo.ApplyEnglishLanguage();
        }
    }
}
