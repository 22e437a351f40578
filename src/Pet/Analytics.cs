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

		public void AddLog(AnalitycsEvent _event)
		{
			FirebaseAnalytics.LogEvent(_event.name, _event.parameters.ToArray());
		}
	}
} // Pet Namespace
