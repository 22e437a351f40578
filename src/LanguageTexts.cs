/*
 * Looks up localized strings by name in an Inspector array. For an unknown name it logs an error
 * and returns null. It picks the Russian or English field by the same rule as LanguageChanger.
 */
using UnityEngine;

public class LanguageTexts : MonoBehaviour
{
    public static LanguageTexts Instance;

    public LanguageText[] texts;

    private LanguageText tempText;

    public bool IsDebugInverseLanguages;

    private void Awake()
    {
        Instance = this;
    }

    public string GetText(string _name)
    {
        tempText = GetTextByName(_name);

        if(tempText == null)
        {
            Debug.LogError("Text With Name  " + _name + "  Dont Found");

            return null;
        }

        if (Application.systemLanguage == SystemLanguage.Russian && !IsDebugInverseLanguages)
        {
            return tempText.russian;
        }
        return tempText.english;
    }

    /// <summary>
    /// Linear search that returns the first match, so a duplicated name always resolves to its
    /// earliest entry.
    /// </summary>
    private LanguageText GetTextByName(string _name)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            if(texts[i].name == _name)
            {
                return texts[i];
            }
        }
        return null;
    }
}

[System.Serializable]
public class LanguageText
{
    public string name;
    public string english;
    public string russian;
}
