using UnityEngine;

namespace TowerKnife
{
    public class SceneReloader : MonoBehaviour
    {
        public static SceneReloader Instance;

        public void ReloadScene(string _sceneName, bool _x) { }
    }
}
