/*
 * Loads the named scene additively on click, so the current scene stays loaded.
 */
using UnityEngine;

public class Amaze_BtnGame : MonoBehaviour
{
    public string scene;

    void OnClick()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }
}
