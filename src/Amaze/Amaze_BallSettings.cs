/*
 * Holds the ball skins and a list of background colors, and tracks which skin, sprite and color
 * are current. Each skin has sprites plus parallel base and bright color arrays. The setters
 * choose indices, partly at random, and every GetCurrent_ getter reads the arrays through those
 * indices.
 */
using UnityEngine;

namespace Amaze
{
    [System.Serializable]
    public class BallSetting
    {
        public Sprite[] sprites;
        public Color[] colors;
        /// <summary>
        /// Indexed with the same curIndexColor as colors, so it must have at least as many entries.
        /// </summary>
        public Color[] brightColors;
        public bool isRotate;
    }

    public class Amaze_BallSettings : MonoBehaviour
    {
        [Header("Sprites And Colors Settings")]
        public BallSetting[] ballSettings;
         
        [Header("Current Setting Index")]
        public int curIndexSetting;
        public int curIndexSprite;
        public int curIndexColor;

        [Header("BackGround Colors")]
        public Color[] backGroundColors;

        public Color curBackGroundColor;

        public void SetBackGroundColor(int _index)
        { 
            // The modulo wraps any non-negative index. Example: index 12 with 5 colors selects
            // entry 2.
            curBackGroundColor = backGroundColors[_index % backGroundColors.Length];
        }

        public void SetCurIndexSetting(int _index, bool isRandomizeColor = true)
        {
            curIndexSetting = _index;
            RandomizeSpriteIndex();

            // When false, the old color index is kept, and it must still be in range for the new
            // skin's colors.
            if (isRandomizeColor == true)
            { 
                curIndexColor = Random.Range(0, ballSettings[curIndexSetting].colors.Length);
            }
        }

        /// <summary>
        /// Picks a random sprite of the current skin but avoids the current one by stepping forward
        /// and wrapping. Example: with 4 sprites and current 3, a roll of 3 becomes 4 and then 0. A
        /// skin with a single sprite stays on 0.
        /// </summary>
        public void RandomizeSpriteIndex()
        { 
            int _newSpriteIndex = Random.Range(0, ballSettings[curIndexSetting].sprites.Length);
            if (_newSpriteIndex == curIndexSprite)
            {
                _newSpriteIndex += 1;

                if (_newSpriteIndex >= ballSettings[curIndexSetting].sprites.Length)
                {
                    _newSpriteIndex = 0;
                }
            }

            curIndexSprite = _newSpriteIndex;
        }

        public Sprite GetCurrent_Sprite()
        {
            return ballSettings[curIndexSetting].sprites[curIndexSprite];
        }

        public Color GetCurrent_Color()
        {
            return ballSettings[curIndexSetting].colors[curIndexColor];
        }

        public Color GetCurrent_BrightColor()
        {
            return ballSettings[curIndexSetting].brightColors[curIndexColor];
        }
        
        public bool GetCurrent_IsRotate()
        {
            return ballSettings[curIndexSetting].isRotate;
        }

        public Color GetCurrent_BackGoundColor()
        { 
            return curBackGroundColor;
        }
    }
}
