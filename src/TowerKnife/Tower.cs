using System.Collections.Generic;
using UnityEngine;

namespace TowerKnife
{
    /// <summary>
    /// Builds the tower of rings for the level on OnGameStart, restacks it when a ring breaks and
    /// wins the round when the last ring is gone. towerParts runs from the top ring to the bottom
    /// one, the order TowerPart.FindIndex reads it in; the parts are this object's only children.
    /// </summary>
    public class Tower : MonoBehaviour
    {
        public static Tower Instance;

        public TowerType towerType;
        public TowerProperties towerProperties;

        [Header("Parts")]
        public TowerPart towerPartPrefab;
        public float partMoveSpeed = 0.1f;

        void Awake()
        {
            Instance = this;
        }

        void OnEnable()
        {
            GameController.OnGameStart += BuildTower;
            GameController.OnSlowDownSpeed += SlowDown;
            GameController.OnSpeedNormalize += NormalizeSpeed;
            GameController.OnReduceObstacles += ReduceObstacles;
        }

        void OnDisable()
        {
            GameController.OnGameStart -= BuildTower;
            GameController.OnSlowDownSpeed -= SlowDown;
            GameController.OnSpeedNormalize -= NormalizeSpeed;
            GameController.OnReduceObstacles -= ReduceObstacles;
        }

        /// <summary>
        /// Common rings at the bottom, boss rings above them, one spawnHeightInterval apart. Every
        /// ring gets its own rolled part settings and rotation; gold bonuses come with a ring's
        /// settings, other bonuses go to random rings. The player gets one knife per ring life.
        /// </summary>
        void BuildTower(int lvlIndex)
        {
            GameController gc = GameController.Instance;
            LevelSettings levelSettings = gc.GetLevelSettings();
            levelSettings.InitLevel();
            int commonCount = levelSettings.towerSettings.CommonRingsCount;
            int partsCount = commonCount + levelSettings.towerSettings.BossRingsCount;
            int knifesCount = 0;

            for (int i = 0; i < partsCount; i++)
            {
                Vector3 position = transform.position + Vector3.up * i * towerProperties.spawnHeightInterval;
                TowerPart part = Instantiate(towerPartPrefab, position, Quaternion.identity, transform);
                towerProperties.towerParts.Insert(0, part);
                part.CrashPart += OnPartCrash;

                TowerPartSettings settings = new TowerPartSettings(levelSettings.towerPartsSettings);
                part.InitPart(i, i >= commonCount, levelSettings.bossType, partMoveSpeed, position);
                part.SetSettings(settings);
                knifesCount += part.lifeCount;

                if (Random.Range(0f, 100f) < settings.GoldBoostersChance)
                {
                    for (int j = 0; j < settings.GoldBoostersCount; j++)
                    {
                        part.SpawnBonus(gc.goldBonusPrefab);
                    }
                }

                TowerRotator rotator = part.GetComponent<TowerRotator>();
                rotator.SetSettings(levelSettings.rotationSettings);
                rotator.EnableRotate();
            }

            int boostersCount = levelSettings.towerSettings.BoostersCount;
            for (int i = 0; i < boostersCount; i++)
            {
                towerProperties.towerParts[Random.Range(0, partsCount)].SpawnBonus(gc.GetRandomBonusPrefab());
            }

            gc.UpdateKnifeCounter(knifesCount, false);
            gc.SetProgressSteps(partsCount);
            gc.UpdateProgress(partsCount);
        }

        /// <summary>
        /// Runs after the part's own Crash has taken it out of towerParts: the rings left move down.
        /// </summary>
        void OnPartCrash()
        {
            foreach (TowerPart part in towerProperties.towerParts)
            {
                part.UpdateProperties();
                part.isMoving = true;
            }

            GameController.Instance.UpdateProgress(towerProperties.towerParts.Count);

            if (towerProperties.towerParts.Count == 0)
            {
                GameController.Instance.Win();
            }
        }

        void SlowDown(float slowFactor)
        {
            foreach (TowerPart part in towerProperties.towerParts)
            {
                part.GetComponent<TowerRotator>().SetSlowdownFactor(slowFactor);
            }
        }

        void NormalizeSpeed()
        {
            SlowDown(0f);
        }

        void ReduceObstacles()
        {
            foreach (TowerPart part in towerProperties.towerParts)
            {
                part.ReduceObstaclesByHalf();
            }
        }
    }

    [System.Serializable]
    public class TowerProperties
    {
        public List<TowerPart> towerParts = new List<TowerPart>();
        public float spawnHeightInterval;
    }
}
