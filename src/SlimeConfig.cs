/*
 * Level data: a speed value copied onto every road piece, and roads made of platform entries. Each
 * entry gives a ring type, lane pattern, colors, random-color flags, a time offset and a speed for
 * moving rings.
 */
using UnityEngine;

public class SlimeConfig : MonoBehaviour {

    public float speedEarth = 5f;

    public Road[] roads;

    [System.Serializable]
    public class Road {
        public Platform[] platforms;
    }

    [System.Serializable]
    public class Platform {
        public SR_Ring_Type ringType;
        public SR_RoadGenerator_RingsCondition ringsCondition;
        public SR_RoadGenerator_Colors[] colors;
        /// <summary>
        /// In GenerateConfig these flags replace colors with one random color for all three lanes,
        /// or with three different colors in rotated order.
        /// </summary>
        public bool isRandomColor;
        public bool isRandomColors;
        public float timeOffset;
        public float moveSpeed = 0.5f;
    }
}
