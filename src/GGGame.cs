/*
 * Acts as the hub scene controller. Awake publishes a static Instance and resets the global time
 * and sleep settings. OpenMiniGame switches the time counter mode, loads the matching scene on top
 * of the current one and schedules the listed objects for destruction. LoadSceneAdditive shows the
 * loading screen and hides the selection container. The sceneLoaded handler registered in OnEnable
 * hides that screen again once any scene finishes loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GGGame : MonoBehaviour {

	public static GGGame Instance;

	[Header ("Other")]
	public GameObject selectContainer;
	public GameObject BonusPanel;
	public GameObject directionalLight;

	[Header ("Delete In Mini Games(Optimization)")]
	public GameObject[] objectsDeleteInMiniGames;
	public bool isDeleteObjectsInMiniGames;

	[Header ("Scenes names")]
	public SceneNames sceneNames;

	void Awake() {
		Instance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Time scale and the fixed step are forced back to 1 and 0.02 s each time this object
		// wakes.
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		BonusPanel.SetActive (false);

		RenderSettings.skybox = null;
	}

	public void DeleteObjectsInMiniGames() {
		for (int i = 0; i < objectsDeleteInMiniGames.Length; i++) {
			if (isDeleteObjectsInMiniGames && objectsDeleteInMiniGames [i] != null) {
				// Object i is destroyed 1 + i × 0.05 s from now, so with five objects the last one
				// goes at 1.2 s; with the flag off, nothing is destroyed.
				Destroy (objectsDeleteInMiniGames [i], 1f + i * 0.05f);
			}
		}
	}

	public void ShowIntBanner() {
		Debug.Log ("TryShowInt");
		// The interstitial is skipped whenever the rate dialog is due in game.
		if (RateDialog.Instance != null && RateDialog.Instance.IsNeedShowRateDialog_InGame ()) {
			return;
		}

		if (AdMob.Instance) {
			AdMob.Instance.ShowInterstitialBanner ();
		}
	}

	[ContextMenu("Clear Player Prefs")]
	public void ClearPlayerPrefs() {
		PlayerPrefs.DeleteAll ();
	}

	public void OpenMiniGame(MiniGameType _miniGame) {
		switch (_miniGame) {
		case MiniGameType.G1_Helix:
			TimeCounter.Instance.ChangeType (TimeCounterType.InHelixGame);
			// sceneNames is indexed by the enum's integer value, so its order must match
			// MiniGameType.
			LoadSceneAdditive(sceneNames.sceneNames[(int)_miniGame]);
			break;

		case MiniGameType.G2_SlimeRoad:
			TimeCounter.Instance.ChangeType (TimeCounterType.InSlimeRoadGame);
			directionalLight.SetActive (false);
			LoadSceneAdditive(sceneNames.sceneNames[(int)_miniGame]);
			break;

		case MiniGameType.G3_HG:
			TimeCounter.Instance.ChangeType (TimeCounterType.InGameHG);
			LoadSceneAdditive(sceneNames.sceneNames[(int)_miniGame]);
			break;

		case MiniGameType.G4_KH:
			TimeCounter.Instance.ChangeType (TimeCounterType.InTowerHit);
			directionalLight.SetActive (false);
			LoadSceneAdditive(sceneNames.sceneNames[(int)_miniGame]);
			if(Pet.Analytics.Instance) {
				Pet.Analytics.Instance.AddLog(new Pet.AnalitycsEvent(Pet.AnalitycsEventType.TowerKnife + "_GameOpened"));
			}
			break;

		case MiniGameType.G5_PaintPop:
			TimeCounter.Instance.ChangeType (TimeCounterType.InPaintPop);
			LoadSceneAdditive(sceneNames.sceneNames[(int)_miniGame]);
			break;

		case MiniGameType.G6_SR:
			TimeCounter.Instance.ChangeType (TimeCounterType.InSRGame);
			directionalLight.SetActive (false);
			LoadSceneAdditive(sceneNames.sceneNames[(int)_miniGame]);
			break;

		case MiniGameType.G7_Amaze:
			TimeCounter.Instance.ChangeType (TimeCounterType.InAmazeGame);
			directionalLight.SetActive (false);
			LoadSceneAdditive(sceneNames.sceneNames[(int)_miniGame]);
			break;
		}
		// These two steps run for any enum value, even one without a case above; the key suffix is
		// the enum's integer value.
		PlayerPrefs.SetInt ("Achieve_Daily_Play4Games_" + (int)_miniGame, 1);
		DeleteObjectsInMiniGames ();
	}

	public void LoadSceneAdditive(string _scene) {
		if (LoadingScreen.Instance) {
			LoadingScreen.Instance.progressPercentLabelUI.gameObject.SetActive (false);
			LoadingScreen.Instance.Show ();
			StartCoroutine (LoadingScreen.Instance.LabelUpdate()); 
		}
		// Additive mode keeps the current scene loaded underneath the mini game.
		SceneManager.LoadScene (_scene, LoadSceneMode.Additive);
		selectContainer.SetActive (false);
	}

	void OnEnable() {
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDisable() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	/// <summary>
	/// Fires for every scene load, not only the mini games, and hides the loading screen each time.
	/// </summary>
	void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		if (LoadingScreen.Instance) {
			LoadingScreen.Instance.Hide ();
		}
	}
}

[System.Serializable]
public class SceneNames
{
	public string[] sceneNames;
}
