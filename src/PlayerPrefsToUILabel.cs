/*
 * Writes one stored preference, wrapped in prefix and postfix, into a UILabel once at start,
 * taking the label from this object when none is assigned.
 */
using System;
using UnityEngine;

public class PlayerPrefsToUILabel : MonoBehaviour {
	[Header ("UILabel")]
	public UILabel labelUI;

	[Header ("PlayerPrefs Settings")]
	public PlayerPrefsToUILabel_Type type;
	public string playerPrefsKey;
	public string defaultValue;

	[Header ("For Int")]
	public float addIntValue;

	[Header ("Prefix / Postfix")]
	public string prefix = string.Empty;
	public string postfix = string.Empty;

	void Start () {
		if (labelUI == null) {
			labelUI = GetComponent<UILabel> ();
			if (labelUI == null) {
				Debug.LogError ("labelUI == null");
				return;
			} 
		}
		labelUI.text = prefix + GetPlayerPrefsValue () + postfix;
	}

	string GetPlayerPrefsValue () {
		// A missing key returns defaultValue whatever the type.
		if (!PlayerPrefs.HasKey (playerPrefsKey)) {
			return defaultValue;
		}

		if (type == PlayerPrefsToUILabel_Type.Int) {
			// Adding the float addIntValue makes the sum a float: a stored 3 plus 1 gives "4", and
			// plus 0.5 gives "3.5".
			return (PlayerPrefs.GetInt (playerPrefsKey) + addIntValue) + string.Empty;
		}

		else if (type == PlayerPrefsToUILabel_Type.Float) {
			// The number is formatted with the current culture, so 3.5 may read as 3,5.
			return (PlayerPrefs.GetFloat (playerPrefsKey)) + string.Empty;
		}

		else if (type == PlayerPrefsToUILabel_Type.String) {
			return PlayerPrefs.GetString (playerPrefsKey);
		}

		return defaultValue;
	}
}
