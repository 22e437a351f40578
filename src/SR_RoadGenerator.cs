/*
 * Builds the level road one piece at a time from levelConfig. Generate plans a wandering path of
 * fixed-length direction steps for the current road, builds the first ten pieces at once and the
 * rest in a coroutine. Each piece is snapped onto the previous one and given an alternating
 * material, rings from its platform entry and a camera waypoint. CheckNeedGenerateNextRoad starts
 * the next road when the ball nears endPosition, and isGeneratingNow keeps two builds from
 * overlapping. GenerateConfig builds random roads from preset fragments separated by empty
 * platforms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SR_RoadGenerator : MonoBehaviour {
    public static SR_RoadGenerator Instance;

    /// <summary>
    /// Pieces currently on the road, in build order; GenerateMesh reads the last entry to attach
    /// the next piece to it.
    /// </summary>
    public List<SR_Part> parts = new List<SR_Part>();
    /// <summary>
    /// Pieces handed over through AddPartInDestroyList; DestroyAllParts destroys them along with
    /// parts.
    /// </summary>
    public List<SR_Part> forDelete = new List<SR_Part>();

    public SlimeConfig levelConfig;

    /// <summary>
    /// Position where the next piece is placed. After each piece it becomes that piece's position,
    /// so after a road it is its end, which is checked against the ball.
    /// </summary>
    [HideInInspector]
    public Vector3 endPosition = Vector3.zero;
    /// <summary>
    /// Compared with a squared distance, so 10 means a radius of about 3.16 units.
    /// </summary>
    public float generateNextRoadSqrDistance = 10f;

    [Header("Part Size")]
    public Vector3 partSize;
    [Header("Part Prefab")]
    public GameObject partPrefab;
    public Transform partsParent;
    [Header("Rings")]
    public GameObject ringBallPrefab;
    public GameObject ringSelectorPrefab;
    public GameObject ringCoinPrefab;
    [Header("Jumper")]
    public GameObject partJumperPrefab;
    [Header("Target")]
    public GameObject targetPrefab;

    /// <summary>
    /// Roll carried from piece to piece in degrees. It is not reset when a new road starts.
    /// </summary>
    private float endRotationZ;
    /// <summary>
    /// One direction per piece of the current road, each 0.2 long.
    /// </summary>
    private Vector3[] roadPathVectors;
    /// <summary>
    /// Indexed by piece count modulo 2, so at least two entries are needed.
    /// </summary>
    public Material[] mats;
    private int countGeneratedParts;
    private int countNeedGenerateParts;
    /// <summary>
    /// Index of the road being built. It goes up only after DelayedGenerate has placed every piece.
    /// </summary>
    public int howManyRoadsWasGenerated;

    [Header("Camera Positions")]
    public Vector3 cameraPositionsOffset;

    /// <summary>
    /// Set while a road is being built, including the delayed part.
    /// </summary>
    private bool isGeneratingNow;
    private Vector3[] vertices;
    private GameObject go;
    private float[] tempOffsetsX;
    private int _countRings;

    [Header("SR_RoadGenerator_RingsCondition_Settings")]
    public SR_RoadGenerator_RingsCondition_Settings[] ringscondition_settings;
    [Header("SR_RoadGenerator_Colors_Settings")]
    public Material[] colorsMaterials_settings;

    [Header("Road Generation")]
    public SlimeConfig generatedConfig;
    public int fragmentsInPresets = 10;
    public int countEmptyPlaftorms = 1;
    public SR_RoadGenerator_RoadsFragmentsPresets[] rf_presets;
    public SlimeConfig.Platform emptyPlatform;
    private int _countRoads;
    private int _countFragments;
    private int _countParts;
    private int _presetIndex;
    private int _indexPlatform;
    private int _rndColorsStart;
    public SR_RoadGenerator_Colors _rndColor;
    /// <summary>
    /// The three colors twice in a row, so any three consecutive entries hold all three colors in a
    /// rotated order.
    /// </summary>
    private SR_RoadGenerator_Colors[] _rndColors = new SR_RoadGenerator_Colors[6] {
        SR_RoadGenerator_Colors.Color_01,
        SR_RoadGenerator_Colors.Color_02,
        SR_RoadGenerator_Colors.Color_03,
        SR_RoadGenerator_Colors.Color_01,
        SR_RoadGenerator_Colors.Color_02,
        SR_RoadGenerator_Colors.Color_03
    };

    private void Awake() {
        Instance = this;
        parts = new List<SR_Part>();
    }

    private void Start() {

    }

    /// <summary>
    /// Resets for a new level: stops a pending delayed build, destroys all pieces almost at once,
    /// clears the camera path and removes any target.
    /// </summary>
    public void Init() {
        StopAllCoroutines();
        SR_Controller.Instance.isLastBasicRoad = false;
        howManyRoadsWasGenerated = 0;
        DestroyAllParts(true);
        SR_CameraMoveController.Instance.Clear();
        if (SR_Target.Instance != null) Destroy(SR_Target.Instance.gameObject);
    }

    /// <summary>
    /// Starts a road only when no build is running, the ball is within the trigger distance of the
    /// road end, and roads remain. The new road starts past the end by the ball's jumpVector.
    /// </summary>
    public void CheckNeedGenerateNextRoad() {
        if (!isGeneratingNow) {
            if ((endPosition - SR_Ball.Instance.transform.position).sqrMagnitude <= generateNextRoadSqrDistance) {
                if (howManyRoadsWasGenerated != levelConfig.roads.Length) {
                    Generate(endPosition + SR_Ball.Instance.jumpVector);
                }
            }
        }
    }

    public void Generate(Vector3 startPosition, bool isClear = false) {
        isGeneratingNow = true;

        endPosition = startPosition;
        countGeneratedParts = 0;
        if (isClear) parts.Clear();

        // The road whose index reaches roads.Length - 1 is the last one. With three roads, index 2
        // is last.
        if (howManyRoadsWasGenerated >= levelConfig.roads.Length - 1) {
            SR_Controller.Instance.isLastBasicRoad = true;
        }

        countNeedGenerateParts = levelConfig.roads[howManyRoadsWasGenerated].platforms.Length;

        Vector3 tempVec = Vector3.zero;
        // Steering changes at indices divisible by tempCount, and tempCount is rerolled to 20–29
        // at each change. For example, a change at 25 that picks 22 makes the next change at 44.
        int tempCount = 25;
        roadPathVectors = new Vector3[countNeedGenerateParts];

        // The first step points straight ahead. Middle steps add a small drift, re-picked at each
        // change, to the previous direction and clamp the sideways and vertical parts. The last
        // seven steps turn 30 percent of the way each step toward an upward-forward heading.
        for (int i = 0; i < roadPathVectors.Length; i++) {
            if (i == 0) {
                roadPathVectors[i] = Vector3.forward;
            } else if (i < roadPathVectors.Length - 7) {
                if (i % tempCount == 0) {
                    tempVec.x = Random.Range(-.016f, .016f);
                    tempVec.y = Random.Range(-.014f, .014f);
                    tempCount = Random.Range(20, 30);
                }
                roadPathVectors[i] = roadPathVectors[i - 1] + tempVec;
                // The clamp applies before normalizing, when z is about 1, so 0.08 limits the
                // sideways lean to roughly 4.6 degrees.
                roadPathVectors[i].x = Mathf.Clamp(roadPathVectors[i].x, -.08f, .08f);
                roadPathVectors[i].y = Mathf.Clamp(roadPathVectors[i].y, -.077f, .077f);
            } else {
                roadPathVectors[i] = Vector3.Lerp(roadPathVectors[i - 1].normalized, new Vector3(0f, .5f, 2.5f).normalized, 0.3f);
            }

            // Every step is scaled to 0.2, which is the same forward offset each piece takes from
            // the previous one.
            roadPathVectors[i].Normalize();
            roadPathVectors[i] *= 0.2f;
        }

        // Passes every 25th point of the summed path to the cube generator. A 100-piece road gives
        // the points at steps 0, 25, 50 and 75.
        Vector3 tempSum = endPosition;
        for (int i = 0; i < roadPathVectors.Length; i++) {
            if (i % 25 == 0) SR_CubesGenerator.Instance.AddVector(tempSum);
            tempSum += roadPathVectors[i];
        }

        SR_CubesGenerator.Instance.Generate();
        // The first ten pieces appear at once, and the rest are spread over later frames.
        for (int i = 0; i < 10 && i < roadPathVectors.Length; i++) {
            GenerateMesh(roadPathVectors[i]);
        }
        StartCoroutine(DelayedGenerate());
    }

    /// <summary>
    /// Waits two frames, then places one piece every 0.03 seconds. A road of 80 pieces takes about
    /// 2.1 seconds for its last 70. The road index goes up and the busy flag clears only after the
    /// final pause, so no new road can start earlier.
    /// </summary>
    private IEnumerator DelayedGenerate() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        for (int i = 10; i < roadPathVectors.Length; i++) {
            yield return new WaitForSeconds(0.03f);
            GenerateMesh(roadPathVectors[i]);
        }
        yield return new WaitForSeconds(0.05f);
        howManyRoadsWasGenerated++;
        isGeneratingNow = false;
    }

    private void GenerateMesh(Vector3 vec) {
        // The last piece of each road uses the jumper prefab.
        if (countGeneratedParts + 1 != countNeedGenerateParts) {
            go = Instantiate(partPrefab, partsParent);
        } else {
            go = Instantiate(partJumperPrefab, partsParent);
        }

        SR_Part tempPart = go.GetComponent<SR_Part>();

        go.transform.localPosition = endPosition;
        // The piece first faces along its step direction and is then rolled by endRotationZ about
        // its own forward axis.
        go.transform.LookAt(go.transform.position + vec);
        go.transform.Rotate(go.transform.forward, endRotationZ, Space.World);

        // For every piece after a road's first, each listed vertex is placed at endPosition plus
        // its delta, rotated by the previous piece's rotation. This point is converted into the
        // new piece's local space while the piece is still at endPosition and before it is moved.
        // The edited array is written back to the mesh further down.
        vertices = tempPart.mf.mesh.vertices;
        for (int i = 0; i < tempPart.verticesInfo.Count; i++) {
            if(countGeneratedParts > 0)
            vertices[tempPart.verticesInfo[i].vertexIndex] = go.transform.InverseTransformPoint(endPosition + parts[parts.Count - 1].transform.rotation * tempPart.verticesInfo[i].delta);
        }

        // Briefly parenting to the previous piece puts the new one 0.2 ahead along that piece's
        // facing. SetParent keeps the world pose by default when the piece is moved back under
        // partsParent.
        if (countGeneratedParts > 0) {
            go.transform.SetParent(parts[parts.Count - 1].transform);
            go.transform.localPosition = Vector3.forward * 0.2f;
            go.transform.SetParent(partsParent);
        }

        tempPart.mf.mesh.vertices = vertices;

        // Roll changes by up to 2 degrees per piece until the last five pieces. There each step
        // removes 40 percent of it, for example 10, 6, 3.6. It stays clamped to ±15.
        if (countGeneratedParts + 5 < countNeedGenerateParts) {
            endRotationZ += Random.Range(-2f, 2f);
        } else {
            endRotationZ -= endRotationZ * 0.4f;
        }

        endRotationZ = Mathf.Clamp(endRotationZ, -15f, 15f);

        // The next piece is placed from this piece's final position.
        endPosition = go.transform.position;
        
        if (countGeneratedParts + 1 != countNeedGenerateParts) {
            // Road pieces alternate between the two materials; the jumper keeps its own material.
            tempPart.mr.material = mats[countGeneratedParts % 2];
        }
        tempPart.partSpeedProgress = levelConfig.speedEarth;

        // Rings are placed only from the sixth piece on and never on the jumper. The platform
        // index equals the piece index, so the first five platform entries of a road are never
        // read.
        if (countGeneratedParts >= 5 && countGeneratedParts + 1 < countNeedGenerateParts) {
            SlimeConfig.Platform tempPlatform;
            tempPlatform = levelConfig.roads[howManyRoadsWasGenerated].platforms[countGeneratedParts];
            SpawnRings(tempPart, tempPlatform);
        }

        // Each piece except the last adds a camera waypoint at the piece plus
        // cameraPositionsOffset in the piece's orientation. The first piece gets different
        // arguments. The last piece gets its own pair of values, depending on whether this is the
        // final road.
        if (countGeneratedParts != 0 && countGeneratedParts + 1 != countNeedGenerateParts) {
            SR_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 1, 0f);
        } else if (countGeneratedParts == 0) {
            SR_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 2, -0.2f);
        } else if (countGeneratedParts + 1 == countNeedGenerateParts) {
            if (!SR_Controller.Instance.isLastBasicRoad) {
                SR_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 2, 1f);
            } else {
                SR_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 10, 0.2f);
            }
        }

        // Pieces are tagged with their index and road, and the counter advances only after the
        // piece is added to parts.
        tempPart.index = countGeneratedParts;
        tempPart.road = howManyRoadsWasGenerated;
        parts.Add(tempPart);
        countGeneratedParts++;

        // The final piece of the last road becomes the jump-to-target piece, and the target is
        // placed after it.
        if (SR_Controller.Instance.isLastBasicRoad && countGeneratedParts == countNeedGenerateParts) {
            tempPart.type = SR_Part_Type.JumpToTarget;
            SpawnTarget();
        }
    }

    /// <summary>
    /// Spawns one ring for each true entry in the lane mask of the platform's condition. Ring i
    /// gets colors[i] and side offset tempOffsetsX[i], while c fills the result array densely. A
    /// mask of true, false, true gives two rings, using entries 0 and 2.
    /// </summary>
    private void SpawnRings(SR_Part _part, SlimeConfig.Platform _platform) {
        // Conditions with three lanes use the piece's three-lane offsets; all others use the
        // four-lane offsets.
        tempOffsetsX = (GetMaxCountRings(_platform.ringsCondition) == 3) ? _part.offsets_X_For3Colors : _part.offsets_X_For4Colors;
        _countRings = GetCountRings(_platform.ringsCondition);
        SR_Ring[] spawnedRings = new SR_Ring[_countRings];
        int c = 0;
        for (int i = 0; i < ringscondition_settings[(int)_platform.ringsCondition].bools.Length; i++) {
            if (ringscondition_settings[(int)_platform.ringsCondition].bools[i]) {
                GameObject tempGo = null;
                if(_platform.ringType == SR_Ring_Type.Ball) {
                    tempGo = Instantiate(ringBallPrefab); 
                } else if(_platform.ringType == SR_Ring_Type.Selector) {
                    tempGo = Instantiate(ringSelectorPrefab);
                } else if (_platform.ringType == SR_Ring_Type.Coin) {
                    tempGo = Instantiate(ringCoinPrefab);
                }
                spawnedRings[c] = tempGo.GetComponent<SR_Ring>();
                spawnedRings[c].color = _platform.colors[i];
                spawnedRings[c].transform.SetParent(_part.transform);
                spawnedRings[c].transform.localPosition = Vector3.right * tempOffsetsX[i];
                spawnedRings[c].transform.localRotation = Quaternion.identity;

                // A moving condition marks the whole piece as having moving rings, at the
                // platform's speed.
                if(ringscondition_settings[(int)_platform.ringsCondition].isMove) {
                    _part.isMoveRing = true;
                    _part.speedMoveRing = _platform.moveSpeed;
                }

                c++;
            }
        }
        _part.SetRings(spawnedRings, _platform.ringsCondition);
    }

    /// <summary>
    /// Places the target at a fixed offset up and ahead of the last piece.
    /// </summary>
    private void SpawnTarget() {
        GameObject go = Instantiate(targetPrefab);
        go.transform.position = parts[parts.Count - 1].transform.position + new Vector3(0f, 0.18f, 1.55f);
    }

    /// <summary>
    /// The piece leaves the list at once, but its object stays in the scene for five more seconds.
    /// </summary>
    public void DestroyPart(SR_Part _part) {
        if(parts.Contains(_part))parts.Remove(_part);
        Destroy(_part.gameObject, 5f);
    }

    /// <summary>
    /// Calls BreakRing on each piece before destroying it. Objects go after 0.01 seconds when
    /// isImmediately is set, otherwise at random between 1.7 and 2.3 seconds. Both lists are
    /// cleared at the end.
    /// </summary>
    public void DestroyAllParts(bool isImmediately = false) {
        for (int i = 0; i < parts.Count; i++) {
            parts[i].BreakRing();
            if (parts[i] != null) {
                if (isImmediately) {
                    Destroy(parts[i].gameObject, 0.01f);
                } else {
                    Destroy(parts[i].gameObject, 2f + Random.Range(-0.3f, 0.3f));
                }
            }

        }
        parts.Clear();
        for (int i = 0; i < forDelete.Count; i++) {
            if (forDelete[i] != null) {
                if (isImmediately) {
                    Destroy(forDelete[i].gameObject, 0.01f);
                } else {
                    Destroy(forDelete[i].gameObject, 2f + Random.Range(-0.3f, 0.3f));
                }
            }
        }
        forDelete.Clear();
    }

    public void AddPartInDestroyList(SR_Part _part) {
        forDelete.Add(_part);
    }

    /// <summary>
    /// Number of true lanes in the condition's mask, which is the size SpawnRings gives its ring
    /// array.
    /// </summary>
    public int GetCountRings(SR_RoadGenerator_RingsCondition _ringsCondition) {
        int result = 0;
        for (int i = 0; i < ringscondition_settings[(int)_ringsCondition].bools.Length; i++) {
            if (ringscondition_settings[(int)_ringsCondition].bools[i]) result++;
        }
        return result;
    }

    /// <summary>
    /// Conditions with values 0 to 11 use three lanes; higher values use four.
    /// </summary>
    public int GetMaxCountRings(SR_RoadGenerator_RingsCondition _ringsCondition) {
        return (int)_ringsCondition <= 11 ? 3 : 4;
    }

    /// <summary>
    /// Indexed by the color's enum value, so colorsMaterials_settings must follow the enum order.
    /// </summary>
    public Material GetMaterialColor(SR_RoadGenerator_Colors _color) {
        return colorsMaterials_settings[(int)_color];
    }

    /// <summary>
    /// Fills and returns generatedConfig with random roads for a level. Each road has four
    /// fragments of fragmentsInPresets platforms, and each platform is followed by
    /// countEmptyPlaftorms empty ones. The defaults 10 and 1 give 80 platforms per road.
    /// </summary>
    public SlimeConfig GenerateConfig(int _level) {
        // Levels up to 3 get one road. Levels below 105 get level / 15 + 1 roads, so level 40 gets
        // 3 and level 104 gets 7. From 105 on the count is 8 to 10, because the random upper bound
        // is exclusive.
        if (_level <= 3) _countRoads = 1;
        else if(_level < 105) _countRoads = _level / 15 + 1;
        else _countRoads = 7 + Random.Range(1, 4);

        generatedConfig.roads = new SlimeConfig.Road[_countRoads];
        for (int i = 0; i < generatedConfig.roads.Length; i++) {
            _countFragments = 4;
            _countParts = _countFragments * fragmentsInPresets;

            generatedConfig.roads[i] = new SlimeConfig.Road();
            generatedConfig.roads[i].platforms = new SlimeConfig.Platform[_countParts * (countEmptyPlaftorms + 1)];

            for (int fragment = 0; fragment < _countFragments; fragment++) {
                // The first fragment of every road always uses preset 0.
                _presetIndex = (fragment != 0) ? UnityEngine.Random.Range(0, rf_presets.Length) : 0;

                // p steps over slots in strides of empty count + 1. With the defaults, fragment 1
                // fills slots 20, 22, …, 38, and the empty platform fills 21, 23, …, 39.
                for (int p = 0; p < fragmentsInPresets * (countEmptyPlaftorms + 1); p+= (countEmptyPlaftorms + 1)) {
                    _indexPlatform = fragmentsInPresets * fragment * (countEmptyPlaftorms + 1) + p;
                    // Platform is a class, so this slot holds the preset's own object and the
                    // color changes below modify that preset.
                    generatedConfig.roads[i].platforms[_indexPlatform] = rf_presets[_presetIndex].platformsPreset[p / (countEmptyPlaftorms + 1)];
                    if (generatedConfig.roads[i].platforms[_indexPlatform].isRandomColor) {
                        // All three lanes get the same color, drawn from the first three enum
                        // values.
                        _rndColor = (SR_RoadGenerator_Colors)UnityEngine.Random.Range(0, 3);
                        generatedConfig.roads[i].platforms[_indexPlatform].colors = new SR_RoadGenerator_Colors[3] {
                            _rndColor,
                            _rndColor,
                            _rndColor
                        };
                    }
                    if (generatedConfig.roads[i].platforms[_indexPlatform].isRandomColors) {
                        // The start index is 0 to 3, so start + 2 stays within the six entries.
                        // Start 1 gives Color_02, Color_03, Color_01.
                        _rndColorsStart = UnityEngine.Random.Range(0, _rndColors.Length - 2);
                        generatedConfig.roads[i].platforms[_indexPlatform].colors = new SR_RoadGenerator_Colors[3] {
                            _rndColors[_rndColorsStart],
                            _rndColors[_rndColorsStart+1],
                            _rndColors[_rndColorsStart+2]
                        };
                    }

                    // Every gap slot holds the same emptyPlatform object.
                    for (int j = 0; j < countEmptyPlaftorms; j++) {
                        generatedConfig.roads[i].platforms[_indexPlatform + 1 + j] = emptyPlatform;
                    }
                }
            }
        }
        return generatedConfig;
    }
}

/// <summary>
/// One fragment's platforms. GenerateConfig reads fragmentsInPresets entries from each preset.
/// </summary>
[System.Serializable]
public class SR_RoadGenerator_RoadsFragmentsPresets {
    public SlimeConfig.Platform[] platformsPreset;
}

/// <summary>
/// A vertex to reposition when joining a piece to the previous one, with its offset from the join
/// point before it is rotated by the previous piece's rotation.
/// </summary>
[System.Serializable]
public class SR_RoadGenerator_VertexInfo {
    public int vertexIndex;
    public Vector3 delta;
}

/// <summary>
/// One flag per lane saying whether a ring is placed there, and whether that condition's rings
/// move.
/// </summary>
[System.Serializable]
public class SR_RoadGenerator_RingsCondition_Settings {
    [Header("Bools")]
    public bool[] bools;
    [Header("IsMove")]
    public bool isMove;
}
