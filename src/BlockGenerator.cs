/*
 * Builds one helix ring as a GameObject. GenerateBlock fills a circle of 360 / anglePerUnit units
 * with Part slices, some from fixed patterns and the rest from weighted random picks. It then asks
 * MeshGenerator for a mesh for each non-empty slice and parents the meshes under a new block.
 * AddPart appends a slice and subtracts its width from restUnitFill, a counter shared by all these
 * steps. GetRandomIndex picks the type of each next slice, and ColorsSettings also reads the part
 * materials through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockGenerator : MonoBehaviour
{
    public static BlockGenerator Instance;

    [Header("Part Settings")]
    public TypePart_Properties[] typePart_Properties;

    [Header("Block Prefab")]
    public GameObject blockPrefab;

    List<Part> partsList = new List<Part>();

    /// <summary>
    /// Units still unassigned in the block being built; reset by GenerateBlock and reduced by
    /// AddPart.
    /// </summary>
    public int restUnitFill;
    public int anglePerUnit;
    int nextTypeIndex;

    /// <summary>
    /// Maps a part index to its type; the same index is used into typePart_Properties and the
    /// chance array.
    /// </summary>
    TypePart[] typeParts = { TypePart.Empty, TypePart.Basic, TypePart.Death };

    public ChanceValuesForRandomize[] chanceValues;

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
    }

    public GameObject GenerateBlock(float[] chance, PositionInfo posInfo)
    {
        partsList = new List<Part>();
        // For example, anglePerUnit 10 gives 36 units to fill.
        restUnitFill = 360 / anglePerUnit;

        // The moving pattern's widths are fixed and not clamped, so restUnitFill can end at or
        // below zero and the random fill loop is skipped.
        if (IsNeedMovePart() && posInfo == PositionInfo.Center)
        {
            AddPart(1, posInfo, 10);
            AddPart(0, posInfo, 6);
            AddPart(2, posInfo, 4, true);
            AddPart(0, posInfo, 6);
            AddPart(1, posInfo, 10);
        }
        else if(posInfo != PositionInfo.Last)
        {
            // Other blocks open with an Empty gap; the last block opens with a Basic part instead.
            AddPart(0, posInfo);
        }
        else
        {
            AddPart(1, posInfo);
        }

        while (restUnitFill > 0)
        {
            nextTypeIndex = GetRandomIndex(chance, partsList[partsList.Count - 1].typePartIndex);
            AddPart(nextTypeIndex, posInfo);
        }

        GameObject blockObj = Instantiate(blockPrefab);
        HelixBlock helixBlock = blockObj.GetComponent<HelixBlock>();

        for (int i=0; i<partsList.Count; i++)
        {
            // Empty slices get no mesh, which leaves a gap in the ring.
            if (typePart_Properties[partsList[i].typePartIndex].typePart != TypePart.Empty)
            {
                GameObject partObj = MeshGenerator.Instance.GenerateMesh(partsList[i]);
                partObj.transform.SetParent(blockObj.transform);
                partObj.transform.localPosition = Vector3.zero;
                partObj.GetComponent<HelixPart>().parentBlock = helixBlock;
                helixBlock.partsInBlock.Add(partObj.GetComponent<HelixPart>());

                if (partsList[i].isRotate)
                {
                    partObj.GetComponent<HelixPart>().ActivateRotation();
                }
            }
        }

        // Non-center blocks get a random yaw; center blocks get a fixed 150 degrees.
        if (posInfo != PositionInfo.Center)
        {
            blockObj.transform.Rotate(Vector3.up, Random.Range(0f, 360f));
        }
        else
        {
            blockObj.transform.Rotate(Vector3.up, 150);
        }

        helixBlock.isLast = (posInfo == PositionInfo.Last);

        return blockObj;
    }

    bool IsNeedMovePart()
    {
        // The chance in percent is capped at 20. For example, level 50 with 100 blocks created
        // gives 5 + 5 = 10, about one block in ten.
        if(Random.Range(0f, 100f) <= Mathf.Min(20, (HelixGame.Instance.currentLevel * 0.1f) + (HelixGame.Instance.howManyBlockWasCreated * 0.05f)))
        {
            return true;
        }
        return false;
    }

    void AddPart(int _typePartIndex, PositionInfo posInfo, int _angleUnit = -1, bool _isNeedRotate = false)
    {
        Part tempPart = new Part();
        tempPart.typePartIndex = _typePartIndex;
        tempPart.typePart = typeParts[tempPart.typePartIndex];
        // The offset is the count still remaining before this slice. With 36 units, a first slice
        // of 5 gets offset 36 and the next slice gets 31.
        tempPart.angleOffsetUnit = restUnitFill;

        if (_angleUnit == -1)
        {
            // Integer Random.Range excludes the max, and the width is then clipped so a random
            // slice never exceeds the units left.
            tempPart.angleUnit = Random.Range(typePart_Properties[tempPart.typePartIndex].minAngleUnit, typePart_Properties[tempPart.typePartIndex].maxAngleUnit);
            tempPart.angleUnit = Mathf.Min(tempPart.angleUnit, restUnitFill);
        }
        else
        {
            tempPart.angleUnit = _angleUnit;
        }

        if(_isNeedRotate)
        {
            tempPart.isRotate = true;
        }

        restUnitFill -= tempPart.angleUnit;

        partsList.Add(tempPart);
    }

    int GetRandomIndex(float[] chance, int prevValue)
    {
        for (int i = 0; i < chanceValues.Length; i++)
        {
            // Builds back-to-back ranges from the weights, cutting the previous type's weight to
            // 30%. Chance {50, 40, 10} after index 0 gives [0,15), [15,55), [55,65). This expects
            // chance and chanceValues to be the same length.
            chanceValues[i].minValue = (i == 0) ? 0 : chanceValues[i - 1].maxValue;
            if (i != prevValue)
            {
                chanceValues[i].maxValue = chanceValues[i].minValue + chance[i];
            }
            else
            {
                chanceValues[i].maxValue = chanceValues[i].minValue + chance[i] * 0.3f;
            }
        }

        // Float Random.Range can return the top bound itself, which no half-open range holds, so
        // that roll falls through to a uniform pick.
        float roll = Random.Range(0, chanceValues[chance.Length - 1].maxValue);

        for (int i = 0; i < chance.Length; i++)
        {
            if (roll >= chanceValues[i].minValue && roll < chanceValues[i].maxValue)
            {
                return i;
            }
        }

        return Random.Range(0, chance.Length);
    }
}

[System.Serializable]
public class Part
{
    public int angleUnit;
    /// <summary>
    /// Units remaining when the slice was added, as set by AddPart.
    /// </summary>
    public int angleOffsetUnit;

    public int typePartIndex;
    public TypePart typePart;

    public bool isRotate;
    public float rotateValue;
}

[System.Serializable]
public class TypePart_Properties
{
    public TypePart typePart;
    public int minAngleUnit;
    public int maxAngleUnit;
    public Material material;
    public Material material_original;
}

[System.Serializable]
public class ChanceValuesForRandomize
{
    public float minValue;
    public float maxValue;
}
