/*
 * Builds a road as a chain of parts. Generate first plans one step vector per part. A basic road
 * has 50 steps: each bends a road piece's mesh onto the previous piece, and the last piece is a
 * jumper. A fly road has 11 straight pieces. Both kinds add rings, mark special parts and push one
 * camera waypoint per part. endRotationZ is never reset, so the roll carries into the next road.
 * DestroyAllParts clears both part lists, and Init also clears camera waypoints and any target
 * before a new run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SlimeRoad_RoadGenerator : MonoBehaviour {
    public static SlimeRoad_RoadGenerator Instance;
    private SlimeRoad_RoadGenerator_Type type;
    [Header("Part Size")]
    public Vector3 partSize;
    [Header("Part Prefab")]
    public GameObject partPrefab;
    public Transform partsParent;
    [Header("Fly Part Prefab")]
    public GameObject flyPartPrefab;
    [Header("Ring")]
    public GameObject ringPrefab;
    /// <summary>
    /// Step added to curRingReveal for each ring placed. curRingReveal restarts at 0 each road and
    /// is passed to SetRing, giving 0, 0.25, 0.5 and so on.
    /// </summary>
    public float ringRevealDelta = 0.25f;
    private float curRingReveal;
    [Header("Jumper")]
    public GameObject partJumperPrefab;
    [Header("Target")]
    public GameObject targetPrefab;

    /// <summary>
    /// Local position where the next part is placed, advanced by each step vector.
    /// </summary>
    private Vector3 endPosition = Vector3.zero;
    /// <summary>
    /// Roll in degrees applied around each part's forward axis, random-walked and clamped to ±15.
    /// </summary>
    private float endRotationZ;

    /// <summary>
    /// One step vector per part of the current road.
    /// </summary>
    private Vector3[] roadPathVectors;

    public Material[] mats;

    private int countGeneratedParts;
    private int countNeedGenerateParts;
    [HideInInspector]
    public List<SlimeRoad_Part> parts = new List<SlimeRoad_Part>();
    /// <summary>
    /// Parts handed over through AddPartInDestroyList. They are kept apart from parts but still
    /// removed by DestroyAllParts.
    /// </summary>
    public List<SlimeRoad_Part> forDelete = new List<SlimeRoad_Part>();
    [HideInInspector]
    public int howManyRoadsWasGenerated;

    [Header("Camera Positions")]
    public Vector3 cameraPositionsOffset;

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        parts = new List<SlimeRoad_Part>();
    }

    /// <summary>
    /// Destroys current parts almost at once, clears camera waypoints and removes any target. It
    /// also resets the counter so the next road counts as the first.
    /// </summary>
    public void Init() {
        howManyRoadsWasGenerated = 0;
        DestroyAllParts(true);
        SlimeRoad_CameraMoveController.Instance.Clear();
        if (SlimeRoad_Target.Instance != null) {
            Destroy(SlimeRoad_Target.Instance.gameObject);
        }
    }

    public void Generate(SlimeRoad_RoadGenerator_Type _type, Vector3 startPosition) {
        endPosition = startPosition;
        countGeneratedParts = 0;
        parts.Clear();
        curRingReveal = 0;

        // isLastBasicRoad decides whether the road built now ends at the target. This is always
        // true up to level 3; later it is true once currentScore has reached scoreToEndLevel.
        if (SlimeRoad_Controller.Instance.currentLevel <= 3) {
            SlimeRoad_Controller.Instance.isLastBasicRoad = true;
        } else {
            SlimeRoad_Controller.Instance.isLastBasicRoad = SlimeRoad_Controller.Instance.currentScore >= SlimeRoad_Controller.Instance.scoreToEndLevel;
        }

        type = _type;
        if (type == SlimeRoad_RoadGenerator_Type.BasicParts) {
            countNeedGenerateParts = 50;
        } else {
            countNeedGenerateParts = 11;
        }

        Vector3 drift = Vector3.zero;
        // drift is added to every step's direction and is re-rolled at step 17, then every 15 to
        // 19 steps.
        int nextChangedVec = 17;
        roadPathVectors = new Vector3[countNeedGenerateParts];
        if (type == SlimeRoad_RoadGenerator_Type.BasicParts) {
            for (int i = 0; i < roadPathVectors.Length; i++) {
                if (i == 0) {
                    roadPathVectors[i] = Vector3.forward;
                } else if (i < roadPathVectors.Length - 7) {
                    // Each step adds drift to the previous 0.2-long step, then x and y are clamped
                    // to limit how far the road leans. For example, (0,0,0.2) plus drift x 0.01
                    // gives (0.01,0,0.2), which is then normalized back to 0.2.
                    if (i == nextChangedVec) {
                        drift.x = UnityEngine.Random.Range(-0.016f, 0.016f);
                        drift.y = UnityEngine.Random.Range(-0.014f, 0.014f);
                        nextChangedVec += UnityEngine.Random.Range(15, 20);
                    }
                    roadPathVectors[i] = roadPathVectors[i - 1] + drift;
                    roadPathVectors[i].x = Mathf.Clamp(roadPathVectors[i].x, -0.08f, 0.08f);
                    roadPathVectors[i].y = Mathf.Clamp(roadPathVectors[i].y, -0.077f, 0.077f);
                } else {
                    // The last 7 steps each close 30% of the remaining turn toward the upward
                    // slope (0, 0.5, 1), so the road rises into the jumper.
                    roadPathVectors[i] = Vector3.Lerp(roadPathVectors[i - 1].normalized, new Vector3(0f, 0.5f, 1f).normalized, 0.3f);
                }
                roadPathVectors[i].Normalize();
                // Every basic step ends up 0.2 long, matching the 0.2 forward offset GenerateMesh
                // uses to chain parts.
                roadPathVectors[i] *= 0.2f;
            }
        } else {
            for (int i = 0; i < roadPathVectors.Length; i++) {
                // Fly roads are a straight line of 1-unit forward steps.
                roadPathVectors[i] = Vector3.forward;
            }
        }

        if (type == SlimeRoad_RoadGenerator_Type.FlyParts) {
            tempIntForCrystal = UnityEngine.Random.Range(3, 6);
        }

        if (type == SlimeRoad_RoadGenerator_Type.BasicParts) {
            SlimeRoad_CameraMoveController.Instance.Clear();
        }

        // Parts are created in order, so each call sees the previous part as the last entry of
        // parts.
        for (int i = 0; i < roadPathVectors.Length; i++) {
            if (type == SlimeRoad_RoadGenerator_Type.BasicParts) {
                GenerateMesh(roadPathVectors[i]);
            }

            if (type == SlimeRoad_RoadGenerator_Type.FlyParts) {
                GenerateFlyPart(roadPathVectors[i]);
            }
        }
        howManyRoadsWasGenerated++;
    }

    GameObject go;   
    Vector3[] vertices;
    void GenerateMesh(Vector3 vec) {
        // The final part of a basic road is the jumper prefab; every other part uses partPrefab.
        if (countGeneratedParts + 1 != countNeedGenerateParts) {
            go = Instantiate(partPrefab, partsParent);
        } else {
            go = Instantiate(partJumperPrefab, partsParent);
        }
        SlimeRoad_Part part = go.GetComponent<SlimeRoad_Part>();

        go.transform.localPosition = endPosition;
        // Aims the part along its step, then rolls it by endRotationZ around its own forward axis.
        go.transform.LookAt(go.transform.position + vec);
        go.transform.Rotate(go.transform.forward, endRotationZ, Space.World);

        vertices = part.mf.mesh.vertices;
        // Each listed vertex is placed where the previous part's rotation puts its delta around
        // endPosition, converted into this part's local space. This makes those vertices follow
        // the previous part's orientation. The first part of a road keeps its mesh unchanged.
        for (int i = 0; i < part.verticesInfo.Count; i++) {
            if (parts.Count != 0) {
                vertices[part.verticesInfo[i].vertexIndex] = go.transform.InverseTransformPoint(endPosition + parts[parts.Count - 1].transform.rotation * go.GetComponent<SlimeRoad_Part>().verticesInfo[i].delta);
            }
        }

        // Temporary parenting places the part 0.2 along the previous part's forward axis. This
        // ties the chain to the previous part's actual end rather than to endPosition.
        if (parts.Count != 0) {
            go.transform.SetParent(parts[parts.Count - 1].transform);
            go.transform.localPosition = Vector3.forward * 0.2f;
            go.transform.SetParent(partsParent);
        }

        part.mf.mesh.vertices = vertices;
        // The collider gets the edited mesh so collisions follow the bent shape.
        part.mc.sharedMesh = part.mf.mesh;

        // The roll drifts by up to 2 degrees per part. Over the last five parts it instead loses
        // 40% per part so the road levels out; for example, 10 becomes 6, then 3.6.
        if (countGeneratedParts + 5 < countNeedGenerateParts) {
            endRotationZ += UnityEngine.Random.Range(-2f, 2f);
        } else {
            endRotationZ -= endRotationZ * 0.4f;
        }
        endRotationZ = Mathf.Clamp(endRotationZ, -15f, 15f);

        endPosition += vec;

        if (countGeneratedParts + 1 != countNeedGenerateParts) {
            // The two materials alternate by part index, and the jumper keeps its prefab material.
            part.mr.material = mats[countGeneratedParts % 2];
        }
        // The first part of any road after the first becomes a StartJump part with its own speed
        // and length.
        if (countGeneratedParts == 0 && howManyRoadsWasGenerated > 0) {
            part.type = SlimeRoad_Part_Type.StartJump;
            part.partSpeedProgress = 1.5f;
            part.partLength = 2.2f;
        }
        // From part 5 up to the one before the jumper, even parts get a slime ring with a 42%
        // chance. They only get one if the part two back has none, since the current part is not
        // yet in the list. Odd parts are flagged isStartJump.
        if (countGeneratedParts >= 5 && countGeneratedParts + 1 != countNeedGenerateParts) {
            if (countGeneratedParts % 2 == 0) {
                if (UnityEngine.Random.Range(0f, 100f) <= 42 && parts[parts.Count - 2].ring == null) {
                    GameObject ringObject = Instantiate(ringPrefab);
                    part.SetRing(ringObject.GetComponent<SlimeRoad_Ring>(), SlimeRoad_Ring_Type.Slime, curRingReveal);
                    curRingReveal += ringRevealDelta;
                }
            } else {
                part.isStartJump = true;
            }
        }

        // Each part adds a camera waypoint at its position plus the offset rotated by the part.
        // The first and last parts pass other values, and the last part's values depend on whether
        // the road ends at the target.
        if (countGeneratedParts != 0 && countGeneratedParts + 1 != countNeedGenerateParts) {
            SlimeRoad_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 1, 0f);
        }else if (countGeneratedParts == 0) {
            SlimeRoad_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 2, -0.2f);
        }else if (countGeneratedParts + 1 == countNeedGenerateParts) {
            if (!SlimeRoad_Controller.Instance.isLastBasicRoad) {
                SlimeRoad_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 2, 0.5f);
            } else {
                SlimeRoad_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 10, 0.2f);
            }
        }

        parts.Add(part);
        countGeneratedParts++;

        // This is checked after the count is advanced, so only the final part of a last road
        // becomes JumpToTarget and spawns the target.
        if (SlimeRoad_Controller.Instance.isLastBasicRoad && countGeneratedParts == countNeedGenerateParts) {
            part.type = SlimeRoad_Part_Type.JumpToTarget;
            SpawnTarget();
        }
    }

    void SpawnTarget() {
        GameObject target = Instantiate(targetPrefab);
        // Places the target 0.5 up and 1.9 ahead of the final part, along world axes.
        target.transform.position = parts[parts.Count - 1].transform.position + new Vector3(0, 0.5f, 1.9f);
    }

    void GenerateFlyPart(Vector3 vec) {
        go = Instantiate(flyPartPrefab, partsParent);
        SlimeRoad_Part part = go.GetComponent<SlimeRoad_Part>();

        // Fly parts are neither rotated nor bent; each one sits one step further along
        // endPosition.
        go.transform.localPosition = endPosition;
        endPosition += vec;

        // Parts after index 3 each get a ring: crystal on the last part and slime on the rest.
        // With 11 parts that makes 7 rings.
        if (countGeneratedParts > 3) {
            GameObject ringObject = Instantiate(ringPrefab);
            if (countGeneratedParts + 1 == countNeedGenerateParts) {
                part.SetRing(ringObject.GetComponent<SlimeRoad_Ring>(), SlimeRoad_Ring_Type.Crystal, curRingReveal);
            } else {
                part.SetRing(ringObject.GetComponent<SlimeRoad_Ring>(), SlimeRoad_Ring_Type.Slime, curRingReveal);
            }
            curRingReveal += ringRevealDelta;
        }

        if (countGeneratedParts + 1 == countNeedGenerateParts) {
            part.type = SlimeRoad_Part_Type.EndFly;
        }

        if (countGeneratedParts != 0 && countGeneratedParts + 1 != countNeedGenerateParts) {
            SlimeRoad_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 1, 0f);
        } else if (countGeneratedParts == 0) {
            // The first fly part's waypoint is pushed one unit further forward in world space.
            SlimeRoad_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset + Vector3.forward, 1, 0f);
        } else if (countGeneratedParts + 1 == countNeedGenerateParts) {
            if (!SlimeRoad_Controller.Instance.isLastBasicRoad) {
                SlimeRoad_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 2, 1f);
            } else {
                SlimeRoad_CameraMoveController.Instance.AddVector(go.transform.position + go.transform.rotation * cameraPositionsOffset, 10, 0.2f);
            }
        }

        parts.Add(part);
        countGeneratedParts++;
    }

    /// <summary>
    /// Removes the part from the list before destroying it, so it no longer counts as the previous
    /// part or in DestroyAllParts.
    /// </summary>
    public void DestroyPart(SlimeRoad_Part _part) {
        if (parts.Contains(_part)) {
            parts.Remove(_part);
        }
        Destroy(_part.gameObject, 0.01f);
    }

    /// <summary>
    /// Breaks each listed part's ring, then destroys the parts either after 0.01 seconds or after 2
    /// ± 0.3 seconds, chosen randomly per part. Both lists are emptied afterwards.
    /// </summary>
    public void DestroyAllParts(bool isImmediately = false) {
        for (int i = 0; i < parts.Count; i++) {
            parts[i].BreakRing(1f);
            if (parts[i] != null) {
                if (isImmediately) {
                    Destroy(parts[i].gameObject, 0.01f);
                } else {
                    Destroy(parts[i].gameObject, 2 + UnityEngine.Random.Range(-0.3f, 0.3f));
                }
            }
        }
        parts.Clear();

        for (int i = 0; i < forDelete.Count; i++) {
            if (forDelete[i] != null && forDelete[i] != null) {
                if (isImmediately) {
                    Destroy(forDelete[i].gameObject, 0.01f);
                } else {
                    Destroy(forDelete[i].gameObject, 2 + UnityEngine.Random.Range(-0.3f, 0.3f));
                }
            }
        }
        forDelete.Clear();
    }

    /// <summary>
    /// Parts queued here stay outside parts but are destroyed by the next DestroyAllParts.
    /// </summary>
    public void AddPartInDestroyList(SlimeRoad_Part _part) {
        forDelete.Add(_part);
    }

    int tempIntForCrystal;
}

/// <summary>
/// One mesh vertex index plus the offset that GenerateMesh rotates by the previous part's rotation
/// and places at endPosition.
/// </summary>
[System.Serializable]
public class SlimeRoad_RoadGenerator_VertexInfo {
    public int vertexIndex;
    public Vector3 delta;
}
