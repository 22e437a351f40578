using UnityEngine;
using Firebase.Analytics;

namespace Pet
{
	/// <summary>
	/// Sends the game's events to Firebase Analytics.
	/// </summary>
	public class Analytics : MonoBehaviour
	{
		public static Analytics Instance;

		void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// An item that built no event (such as CustomCurrencyTBI) logs nothing.
		/// </summary>
		public void AddLog(AnalitycsEvent _event)
		{
			if (_event == null)
			{
				return;
			}
			FirebaseAnalytics.LogEvent(_event.name, _event.parameters.ToArray());
		}
	}
} // Pet Namespace
