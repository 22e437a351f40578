using UnityEngine;

namespace TowerKnife
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;

        public void PlayTowerHit() { }
        public void PlayKnifeHit() { }
        public void PlayWallHit() { }
        public void PlayRingBrake() { }
        public void PlayWin() { }
        public void PlayLoose() { }
        public void PlayGetMoney() { }
    }
}
