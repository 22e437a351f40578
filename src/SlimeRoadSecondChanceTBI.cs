using UnityEngine;

public class SlimeRoadSecondChanceTBI : TimeBasedItem
{
}
