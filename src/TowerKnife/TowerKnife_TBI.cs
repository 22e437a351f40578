using UnityEngine;

namespace TowerKnife
{
    public class TowerKnife_TBI : TimeBasedItem
    {
    }
}
