using System.Collections.Generic;
using UnityEngine;

namespace TowerKnife
{
    public class Tower : MonoBehaviour
    {
        public static Tower Instance;

        public TowerType towerType;
        public TowerProperties towerProperties;
    }

    [System.Serializable]
    public class TowerProperties
    {
        public List<TowerPart> towerParts = new List<TowerPart>();
        public float spawnHeightInterval;
    }
}
