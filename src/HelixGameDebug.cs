/*
 * Context-menu helper that jumps to value_SetCurrentLevel by setting the level one lower and
 * forcing a win, whose LevelUp saves it.
 */
using UnityEngine;

public class HelixGameDebug : MonoBehaviour
{
    public int value_SetCurrentLevel;

    [ContextMenu("SetCurrentLevel")]
    public void SetCurrentLevel()
    {
        if (HelixGame.Instance != null)
        {
            HelixGame.Instance.currentLevel = value_SetCurrentLevel - 1;
            HelixGame.Instance.GameOver(true);
        }
    }
}
