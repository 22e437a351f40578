/*
 * Plays the knife game's sounds through one shared AudioSource. Each public method passes its clip
 * to PlayOneShot, so a new sound plays over any that are still going instead of cutting them off,
 * and the source's assigned clip is left as it is.
 */
using UnityEngine;

namespace TowerKnife
{
    /// <summary>
    /// Plays the knife game's sounds, each from its own clip, on one audio source.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;

        /// <summary>
        /// Every sound goes through this source, so it must be assigned.
        /// </summary>
        public AudioSource audioSource;

        [Header("Clips")]
        public AudioClip towerHit;
        public AudioClip knifeHit;
        public AudioClip wallHit;
        public AudioClip ringBrake;
        public AudioClip win;
        public AudioClip loose;
        public AudioClip getMoney;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Callers use these named methods, so a clip can be swapped in the inspector without
        /// changing them.
        /// </summary>
        public void PlayTowerHit() { Play(towerHit); }
        public void PlayKnifeHit() { Play(knifeHit); }
        public void PlayWallHit() { Play(wallHit); }
        public void PlayRingBrake() { Play(ringBrake); }
        public void PlayWin() { Play(win); }
        public void PlayLoose() { Play(loose); }
        public void PlayGetMoney() { Play(getMoney); }

        void Play(AudioClip clip)
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
