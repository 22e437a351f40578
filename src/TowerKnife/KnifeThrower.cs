using UnityEngine;

namespace TowerKnife
{
    public class KnifeThrower : MonoBehaviour
    {
        public static KnifeThrower Instance;

        public GameObject knifePrefab;
    }
}
