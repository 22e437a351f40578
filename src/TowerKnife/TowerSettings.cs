/*
 * Holds Inspector ranges for a tower and its parts and rolls concrete values from them.
 * TowerSettings.Init rolls the common and boss ring counts once, while the booster and boss
 * getters roll afresh on each read. TowerPartSettings.Init rolls size, hits, obstacles and gold
 * boosters, and its copy constructor re-rolls so each copy gets its own values.
 */
using UnityEngine;

namespace TowerKnife
{
    [System.Serializable]
    public class TowerSettings
    {
        [Header("Commont Part Settings")]
        [SerializeField]
        private RangeBetweenTwoValues commonRingsRange;
       /// <summary>
       /// Zero until Init runs, so Init must be called before CommonRingsCount or BossRingsCount is
       /// read.
       /// </summary>
       private int _commonRingsCount;
        [SerializeField]
        private RangeBetweenTwoValues boostersRange;
        private int _boostersCount;
        [SerializeField]
        private RangeBetweenTwoValues[] boostersChances;

        [Header("Boss Part Settings")]
        [SerializeField]
        private RangeBetweenTwoValues bossRingsRange;
        private int _bossRingsCount;
        [SerializeField]
        private RangeBetweenTwoValues boss1ColorsRange;
        [SerializeField]
        private RangeBetweenTwoValues boss1BlockWithSameColorsRange;

        [SerializeField]
        private RangeBetweenTwoValues boss2WallsRange;

        public int CommonRingsCount
        {
            get { return _commonRingsCount; }
        }
        public int BoostersCount
        {
            get
            {
                // Rolls 0–99 and returns the index of the last bucket [min, max) that contains the
                // roll. For example, buckets [0,50), [50,80) and [80,100) with roll 65 give 1. If
                // no bucket matches, the previous result is returned, which is 0 at first.
                int roll = Random.Range(0, 100);
                for (int i = 0; i < boostersChances.Length; i++)
                {
                    if(roll >= boostersChances[i].min && roll < boostersChances[i].max)
                    {
                        _boostersCount = i;
                    }
                }
                return _boostersCount;
            }
        }
        public int BossRingsCount
        {
            get { return _bossRingsCount; }
        }
        public int GetBoss1Color
        {
            // The +1 lets max itself come up: min 1 and max 3 can give 3 as well as 1 and 2.
            get { return (int)Random.Range(boss1ColorsRange.min, boss1ColorsRange.max + 1); }
        }
        public int GetBlockWithSameColors
        {
            get { return (int)Random.Range(boss1BlockWithSameColorsRange.min, boss1BlockWithSameColorsRange.max + 1); }
        }
        public int GetBoss2WallsIndex
        {
            // Unlike the other rolls, this one adds no +1 to max.
            get { return (int)Random.Range(boss2WallsRange.min, boss2WallsRange.max); }
        }

        public void Init()
        {
            _commonRingsCount = (int)Random.Range(commonRingsRange.min, commonRingsRange.max + 1);
            _bossRingsCount = (int)Random.Range(bossRingsRange.min, bossRingsRange.max + 1);
        }

        private int GetRandomValue()
        {
            return (int)Random.Range(boostersRange.min, boostersRange.max + 1);
        }
    }


    [System.Serializable]
    public class TowerPartSettings
    {
        [SerializeField]
        private RangeBetweenTwoValues sizeRange;
        [SerializeField]
        private float sizeStep = 0.2f;
        private float _sizeValue;

        [SerializeField]
        private RangeBetweenTwoValues hitsRange;
        private int _hitsValue;

        [SerializeField]
        private RangeBetweenTwoValues obstaclesRange;
        private int _obstaclesValue;

        [SerializeField]
        private RangeBetweenTwoValues goldBoostersRange;
        private int _goldBoostersCount;
        [SerializeField]
        private float[] goldBoostersChances;

        public float GetSizeOffset
        {
            get { return _sizeValue; }
        }
        public int GetHitsCount
        {
            get { return _hitsValue; }
        }
        public int GetObstaclesCount
        {
            get { return _obstaclesValue; }
        }
        public int GoldBoostersCount
        {
            get {
                MyDebug.Log("GoldBoostersCount: " + _goldBoostersCount);
                return _goldBoostersCount; }
        }
        public float GoldBoostersChance
        {
            get { return goldBoostersChances[_goldBoostersCount]; }
        }

        public TowerPartSettings(TowerPartSettings settings)
        {
            sizeRange = settings.sizeRange;
            _sizeValue = settings.GetSizeOffset;

            sizeStep = settings.sizeStep;

            hitsRange = settings.hitsRange;
            _hitsValue = settings.GetHitsCount;
            
            obstaclesRange = settings.obstaclesRange;
            _obstaclesValue = settings.GetObstaclesCount;

            goldBoostersRange = settings.goldBoostersRange;
            _goldBoostersCount = settings.GoldBoostersCount;
            // The chances array is shared with the source rather than duplicated. The rolled
            // values copied above are replaced when Init runs.
            goldBoostersChances = settings.goldBoostersChances;

            Init();
        }

        public void Init()
        {
            // A base of 15 steps plus a rolled number of steps, minus 1: sizeStep 0.2 with a roll
            // of 3 gives 3 + 0.6 - 1 = 2.6.
            _sizeValue = sizeStep * 15 + sizeStep* (int)Random.Range(sizeRange.min, sizeRange.max + 1) -1;
            _hitsValue = (int)Random.Range(hitsRange.min, hitsRange.max + 1);
            _obstaclesValue = (int)Random.Range(obstaclesRange.min, obstaclesRange.max + 1);
            // GoldBoostersChance indexes goldBoostersChances with this count, so the array needs
            // more entries than goldBoostersRange.max.
            _goldBoostersCount = (int)Random.Range(goldBoostersRange.min, goldBoostersRange.max + 1);
        }
    }
}
