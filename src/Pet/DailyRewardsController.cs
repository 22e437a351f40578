using UnityEngine;

namespace Pet
{
	public class DailyRewardsController : MonoBehaviour
	{
		public static DailyRewardsController Instance;

		public void OpenRewardsWindow() { }
		public void ClaimReward() { }
	}
} // Pet Namespace
