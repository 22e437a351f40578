/*
 * Holds an array of colors that Unity can serialize inside another component.
 */
using UnityEngine;

[System.Serializable]
public class HG_Colors
{
    public Color[] colors;
}
