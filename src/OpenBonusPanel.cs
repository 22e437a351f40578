/*
 * On click, sets the bonus panel to the active flag. Closing is refused while the roulette is
 * giving and otherwise runs onFinished first. Opening also opens the daily rewards window and
 * centres on uiCenterOnClick.
 */
using UnityEngine;

public class OpenBonusPanel : MonoBehaviour {

	public GameObject bonusPanel;
	public bool active;
	public UICenterOnClick uiCenterOnClick;

	public System.Collections.Generic.List<EventDelegate> onFinished = new System.Collections.Generic.List<EventDelegate>();

	void OnClick ()
	{
		if (!active)
		{
			if (Roulette.Instance != null && Roulette.Instance.isToGive) {
				return;
			}
			EventDelegate.Execute (onFinished);
		}
		bonusPanel.SetActive (active);

		if (Pet.DailyRewardsController.Instance && active) {
			Pet.DailyRewardsController.Instance.OpenRewardsWindow ();
			if (uiCenterOnClick != null) {
				uiCenterOnClick.Click ();
			}
		}
	}
}
