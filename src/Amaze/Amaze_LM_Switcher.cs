/*
 * Represents one paintable editor cell. NGUI press and drag-over events set its state from the
 * mouse buttons held down. SetState shows the child object whose index equals the state's integer
 * value and hides the rest.
 */
using UnityEngine;

namespace Amaze
{
	public class Amaze_LM_Switcher : MonoBehaviour
	{
		[Header("UI")]
		public UIWidget widget;

		[Header("State")]
		public Amaze_LM_Switcher_State state;

		[Header("Other")]
		public GameObject[] stateGameObjects;

		public void SetState(Amaze_LM_Switcher_State _state)
		{
			state = _state;

			for (int i = 0; i < stateGameObjects.Length; i++)
			{
				if (stateGameObjects [i] != null) {
					// The order of stateGameObjects must match the order of the enum values; null
					// slots are skipped.
					stateGameObjects [i].SetActive (((int)_state == i) ? (true) : (false));
				}
			}
		}

		void OnPress()
		{
			SwitcherDrag ();
		}

		void OnDragOver()
		{
			SwitcherDrag ();
		}

		public void SwitcherDrag()
		{
			// If several buttons are held, the later checks overwrite the earlier ones, so Start
			// beats Wall and Wall beats Floor.
			if (Input.GetMouseButton (0)) {
				SetState (Amaze_LM_Switcher_State.Floor);
			}

			if (Input.GetMouseButton (1)) {
				SetState (Amaze_LM_Switcher_State.Wall);
			}

			if (Input.GetMouseButton (2)) {
				SetState (Amaze_LM_Switcher_State.Start);
			}
		}
	}
}
