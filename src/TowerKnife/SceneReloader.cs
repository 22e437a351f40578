using UnityEngine;
using UnityEngine.SceneManagement;

namespace TowerKnife
{
    public class SceneReloader : MonoBehaviour
    {
        public static SceneReloader Instance;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Additive: the scene is unloaded and loaded again beside the scenes that stay (the hub);
        /// otherwise it replaces every loaded scene.
        /// </summary>
        public void ReloadScene(string _sceneName, bool _additive)
        {
            if (_additive)
            {
                SceneManager.UnloadSceneAsync(_sceneName);
                SceneManager.LoadScene(_sceneName, LoadSceneMode.Additive);
            }
            else
            {
                SceneManager.LoadScene(_sceneName);
            }
        }
    }
}
