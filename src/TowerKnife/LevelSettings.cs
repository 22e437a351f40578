/*
 * Holds serializable level data for the tower game. LevelSettings groups tower, part and rotation
 * settings, and InitLevel initialises the tower and picks a boss type. Tower part settings are
 * collected with AddTPS, then read back by index or summed for gold boosters. RotationSettings
 * turns an inspector range and a start direction into a random speed and a direction sign.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TowerKnife
{
    [System.Serializable]
    public class RangeBetweenTwoValues
    {
        public float min;
        public float max;
    }


    [System.Serializable]
    public class LevelSettings
    {
		public LevelDifficulity difficulity;
        public int levelIndex = -1;
        
        public TowerSettings towerSettings;
        public TowerPartSettings towerPartsSettings;
        public RotationSettings rotationSettings;

        [HideInInspector]
        public int bossType;

        [HideInInspector]
        public List<TowerPartSettings> tpsList = new List<TowerPartSettings>();

        bool settingsLoaded = false;

        public void InitLevel() {
            MyDebug.Log("InitLevel");
            towerSettings.Init();
            // The integer overload excludes the maximum, so bossType is 0 or 1.
            bossType = Random.Range(0, 2);
        }

        public void AddTPS(TowerPartSettings tps) {
            tpsList.Add(tps);
        }

        public TowerPartSettings GetTPSByIndex(int index) {
            // Throws if index is outside the parts added so far.
            return tpsList[index];
        }

        public bool IsSettingsLoaded() {
            return settingsLoaded;
        }

        public void SetLoaded() {
            settingsLoaded = true;
        }

        public int GetGoldBonusesCount() {
            int goldBonuses = 0;
            foreach(var tps in tpsList) {
                // An empty list gives 0.
                goldBonuses += tps.GoldBoostersCount;
            }
            return goldBonuses;
        }
    }

    [System.Serializable]
    public class RotationSettings
    {
        [SerializeField]
        RangeBetweenTwoValues rotationSpeedRange;

        [SerializeField]
        TowerPartRotateDirection startRotateDirection = TowerPartRotateDirection.Left;

        public float directionChangeChance = 30f;

        public float speedChangeChance = 30f;

        public float changeTickSeconds = 15f;

        public int GetRotationSpeed
        {
            get
            {
                // The float range includes both ends and the result is then truncated: min 10 and
                // max 20 give 10 to 20, and 21 only when exactly 21 is drawn.
                return (int)Random.Range(rotationSpeedRange.min, rotationSpeedRange.max + 1);
            }
        }

        public int RotateDirection
        {
            get
            {
                if (startRotateDirection == TowerPartRotateDirection.Random)
                {
                    // Draws 0 to 99, and only 51 to 99 give -1, so -1 comes up 49 times in 100 and
                    // 1 comes up 51 times.
                    return Random.Range(0, 100) > 50 ? -1 : 1;
                }
                else
                {
                    return (int)startRotateDirection;
                }
            }
        }
    }
}
