/*
 * Throws knives in the tower knife game. GameController's events set two flags, haveKnifes and
 * paused, which Update checks together with gameStarted on each press before it spawns a knife at
 * this object's position and rotation. Each throw takes one knife off GameController's counter.
 * haveKnifes turns false only when OnKnifesRanOut arrives, because the counter itself is never
 * read here.
 */
using UnityEngine;

namespace TowerKnife
{
    /// <summary>
    /// Throws a knife from its own position on each tap while the round runs, knives remain and the
    /// game is not paused.
    /// </summary>
    public class KnifeThrower : MonoBehaviour
    {
        public static KnifeThrower Instance;

        public GameObject knifePrefab;
        public float bounceSpeed = 10f;

        private bool haveKnifes;
        private bool paused;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// GameController's events are static and outlive this object, so the handlers are added in
        /// OnEnable and removed in OnDisable to stop a disabled or destroyed thrower from reacting.
        /// </summary>
        void OnEnable()
        {
            GameController.OnGameStart += OnGameStart;
            GameController.OnKnifesRanOut += OnKnifesRanOut;
            GameController.OnKnifesAdd += OnKnifesAdd;
            GameController.OnGamePause += OnGamePause;
            GameController.OnGameUnPause += OnGameUnPause;
        }

        void OnDisable()
        {
            GameController.OnGameStart -= OnGameStart;
            GameController.OnKnifesRanOut -= OnKnifesRanOut;
            GameController.OnKnifesAdd -= OnKnifesAdd;
            GameController.OnGamePause -= OnGamePause;
            GameController.OnGameUnPause -= OnGameUnPause;
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0) && haveKnifes && !paused && GameController.Instance.gameStarted)
            {
                ThrowKnife();
            }
        }

        void ThrowKnife()
        {
            GameObject knife = Instantiate(knifePrefab, transform.position, transform.rotation);
            // Every knife takes this thrower's bounce speed in place of the prefab's own value, so
            // this field sets how fast knives bounce.
            knife.GetComponent<Knife>().bounceSpeed = bounceSpeed;
            GameController.Instance.UpdateKnifeCounter(-1);
        }

        /// <summary>
        /// Any game start, whatever the level, turns throwing back on.
        /// </summary>
        void OnGameStart(int lvlIndex)
        {
            haveKnifes = true;
        }

        void OnKnifesRanOut()
        {
            haveKnifes = false;
        }

        void OnKnifesAdd()
        {
            haveKnifes = true;
        }

        void OnGamePause()
        {
            paused = true;
        }

        void OnGameUnPause()
        {
            paused = false;
        }
    }
}
