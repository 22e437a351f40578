/*
 * Forwards a click to GGGame to open the chosen mini game.
 */
using UnityEngine;

public class OpenMiniGame : MonoBehaviour 
{
	public MiniGameType miniGame; 

	void OnClick() {
		if (GGGame.Instance != null) {
			GGGame.Instance.OpenMiniGame (miniGame);
		}
	}
}
