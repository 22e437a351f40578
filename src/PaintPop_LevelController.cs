/*
 * Builds the obstacle layout of a level and drives its rotating walls. Init resets the walls. Only
 * when the level number differs from the last one generated does it replace the empty disks, which
 * are lined up ahead of the controller's disk. It then fills both walls of each disk with random
 * runs of active parts, whose count and width grow with the level through weighted rolls in
 * GetRandomIndex. Afterwards it hides all walls and gives every wall a rotation program copied
 * from a preset and scaled in speed.
 */
using UnityEngine;

public class PaintPop_LevelController : MonoBehaviour {
    /// <summary>
    /// Set in Awake and read by other components such as the player, so the last instance to wake
    /// is the one they see.
    /// </summary>
    public static PaintPop_LevelController Instance;

    [Header("Empty Disks")]
    public GameObject emptyDiskPrefab;


    /// <summary>
    /// Preset chosen for the wall being set up; previousWallPreset keeps the one before it so that
    /// the two walls of a disk get different presets.
    /// </summary>
    private int wallPreset;
    private int previousWallPreset;

    private PaintPop_Controller pp_controller;

    /// <summary>
    /// Overwritten by every GetRandomIndex call with the cumulative intervals of its latest roll.
    /// </summary>
    public ChanceValuesForRandomize[] chanceValues;

    [Header("RotationWall")]
    public PaintPop_WallRotation[] wallsRotation; //from emptydisk
    /// <summary>
    /// Indexed by preset number modulo the array length, so a preset index larger than the array
    /// still maps to an entry.
    /// </summary>
    public PP_Presets[] presets;

    [Header("Rotation Settings")]
    public Vector2 easyRot;
    public Vector2 mediumRot;
    public Vector2 hardRot;

    [Header("Settings")]
    public float DISTANCE_BETWEEN_DISKS = 3f;
    public float TIME_MOVE_TO_DISK = 2f;

    public System.Collections.Generic.List<PaintPop_EmptyDisk> emptydisks = new System.Collections.Generic.List<PaintPop_EmptyDisk>();



    /// <summary>
    /// Level whose layout currently exists; -1 forces generation on the first Init, and replaying
    /// the same level keeps the same disks and walls.
    /// </summary>
    private int lastGeneratedLevel = -1;

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Number of wall runs, 1 to 4, from weights that open up as the level rises. Level 1 gives
    /// weights 75,0,0,0 and so always one run. Level 10 gives 75,27,9,0 (the last is negative and
    /// counts as zero), so one run with chance 75/111.
    /// </summary>
    private int GetCountPartsWall(int _level) {
        return 1 + GetRandomIndex(new float[] { 75, Mathf.Min((_level - 1) * 3, 50), Mathf.Min((_level - 1) * 1, 50), Mathf.Min((_level - 30) * 0.7f, 50) });
    }

    /// <summary>
    /// Returns 1 to 5. GenerateWall's Random.Range(1, maxWidth) excludes the top, so the widest run
    /// is one less than this value, although 1 still yields width 1. Level 1 weights 25,35,0,0,0
    /// give 1 or 2, so every run is one part wide.
    /// </summary>
    private int GetMaxWidthWall(int _level) {
        return 1 + GetRandomIndex(new float[] { 25, 35, Mathf.Min((_level - 1) * 3, 50), Mathf.Min((_level - 20) * 1, 50), Mathf.Min((_level - 50) * 1, 10) });
    }

    /// <summary>
    /// Disk count by level band: 1 up to level 2, 2 up to 12, 2 or 3 up to 20 (integer Range
    /// excludes its maximum), 3 up to 30, then 3 or 4.
    /// </summary>
    public int GetCountDisksInLevel(int _level) {
        if (_level <= 2) {
            return 1;
        }
        else if (_level <= 12) {
            return 2;
        }
        else if (_level <= 20) {
            return UnityEngine.Random.Range(2, 4);
        }
        else if (_level <= 30) {
            return 3;
        }

        return UnityEngine.Random.Range(3, 5);
    }

    

    /// <summary>
    /// Needs PaintPop_Controller.Instance to exist. ResetWalls acts on the disks present before any
    /// replacement. Each disk is given exactly two walls, walls[0] and walls[1], so the prefab must
    /// have at least two.
    /// </summary>
    public void Init(int _level) {
        pp_controller = PaintPop_Controller.Instance;

        ResetWalls();
        if (lastGeneratedLevel != _level) {
            pp_controller.countDisksInLevel = GetCountDisksInLevel(_level);
            GenerateEmptyDisks(pp_controller.countDisksInLevel);

            for (int i = 0; i < emptydisks.Count; i++) {
                GenerateWall(emptydisks[i].walls[0], GetCountPartsWall(_level), GetMaxWidthWall(_level));
                GenerateWall(emptydisks[i].walls[1], GetCountPartsWall(_level), GetMaxWidthWall(_level));
                emptydisks[i].SetCountWall(2);
            }
        }

        // Runs on every Init, with or without a new layout, so all walls begin the level hidden.
        ClearWalls();
        //Rotation
        InitRotation(_level);

        

        lastGeneratedLevel = _level;
    }

   

    /// <summary>
    /// Old disks are destroyed after a short delay, but the list is cleared at once, so they linger
    /// briefly while no longer being tracked. Disk i is placed DISTANCE_BETWEEN_DISKS * i ahead of
    /// the controller's disk. With a spacing of 3, three disks sit at 0, 3 and 6 units forward.
    /// </summary>
    public void GenerateEmptyDisks(int _count) {
        for (int i = 0; i < emptydisks.Count; i++) {
            Destroy(emptydisks[i].gameObject, 0.01f);
        }
        emptydisks.Clear();

        Vector3 fdPos = pp_controller.disk.transform.position;

        for (int i = 0; i < _count; i++) {
            GameObject g = Instantiate(emptyDiskPrefab, transform);
            g.transform.position = fdPos + Vector3.forward * DISTANCE_BETWEEN_DISKS * i;

            emptydisks.Add(g.GetComponent<PaintPop_EmptyDisk>());
        }
    }

    public void ClearWalls() {
        for (int i = 0;i < emptydisks.Count; i++) {
            emptydisks[i].WallSetActive(false);
        }
    }

    /// <summary>
    /// Marks countParts non-overlapping runs in a freshly allocated wp_active and activates those
    /// parts; this method never deactivates any part. A run that overlaps an active part is rolled
    /// again by stepping the loop back, so overlaps are never applied. Runs may touch end to end.
    /// </summary>
    public void GenerateWall(PaintPop_LevelController_WallSettings _wall, int countParts, int maxWidth) {
        _wall.wp_active = new bool[_wall.wallParts.Length];
        int start;
        int width;
        bool success;
        for (int i = 0; i < countParts; i++) {
            width = Random.Range(1, maxWidth );
            // Exclusive upper bound: start + width stays at or below Length - 1, so the last part is
            // never the end of a run.
            start = Random.Range(0, _wall.wallParts.Length - width );
            //Check
            success = true;
            for (int j = start; j < start + width; j++) {
                if (_wall.wp_active[j]) {
                    success = false;
                    break;
                }
            }
            //Apply
            if (success) {
                for (int j = start; j < start + width; j++) {
                    _wall.wp_active[j] = true;
                    _wall.wallParts[j].SetActive(true);
                }
            }
            else {
                i--;
            }
        }
    }

    /// <summary>
    /// Weighted pick: each weight, clamped to zero if negative (this changes the caller's array),
    /// becomes a half-open interval stacked after the previous one, and a roll over the total picks
    /// the interval holding it. Weights 25,35,0 give [0,25), [25,60) and [60,60), so a roll of 40
    /// returns 1. A float roll can equal the total, and an all-zero total rolls 0; neither lies in
    /// an interval, so a uniform index is returned instead.
    /// </summary>
    private int GetRandomIndex(float[] chance) {
        chanceValues = new ChanceValuesForRandomize[chance.Length];

        for (int i = 0; i < chanceValues.Length; i++) {
            chanceValues[i] = new ChanceValuesForRandomize();

            if (chance[i] < 0) {
                chance[i] = 0;
            }

            chanceValues[i].minValue = (i == 0) ? 0 : chanceValues[i - 1].maxValue;
            chanceValues[i].maxValue = chanceValues[i].minValue + chance[i];
        }
        float roll = Random.Range(0, chanceValues[chance.Length - 1].maxValue);

        for (int i = 0; i < chance.Length; i++) {
            if (roll >= chanceValues[i].minValue && roll < chanceValues[i].maxValue) {
                return i;
            }
        }

        return Random.Range(0, chance.Length);
    }

    /// <summary>
    /// Levels up to 7 use easyRot, up to 40 mediumRot, and higher levels hardRot. The cast
    /// truncates, so a range of 0 to 5 yields 0 to 4 unless the roll lands exactly on 5.
    /// </summary>
    public int GetRotationPresetIndex(int _level) {
        if (_level <= 7) {
            return (int)Random.Range(easyRot.x, easyRot.y);
        }
        else if (_level <= 40) {
            return (int)Random.Range(mediumRot.x, mediumRot.y);
        }

        return (int)Random.Range(hardRot.x, hardRot.y);
    }


    /// <summary>
    /// For every wall after the first on a disk, the preset is rolled again until it differs from
    /// the previous wall's. The first wall of the next disk is not checked and may repeat it.
    /// </summary>
    private void InitRotation(int _level) {
        for (int i = 0; i < emptydisks.Count; i++) {
            for (int j = 0; j < emptydisks[i].walls.Length; j++) {
                do {
                    wallPreset = GetRotationPresetIndex(_level);
                } while (j != 0 && wallPreset == previousWallPreset);
                previousWallPreset = wallPreset;

                InitRotation(emptydisks[i].walls[j].wallRotation, wallPreset);
            }
        }

        wallsRotation = emptydisks[0].GetAllWallsRotation();
    }

    /// <summary>
    /// Copies each preset step into new RotSet objects, so that scaling their speed below leaves
    /// the shared preset untouched. It then switches rotation on and restarts the wall from its
    /// initial pose.
    /// </summary>
    private void InitRotation(PaintPop_WallRotation _wallRotation, int presetIndex) {
        _wallRotation.isRotate = true;
        _wallRotation.curProgram = new System.Collections.Generic.List<PaintPop_LevelController_RotSet>();
        for (int i = 0; i < presets[presetIndex % presets.Length].program.Count; i++) {
            PaintPop_LevelController_RotSet r = new PaintPop_LevelController_RotSet();
            r.speed = presets[presetIndex % presets.Length].program[i].speed;
            r.time = presets[presetIndex % presets.Length].program[i].time;

            _wallRotation.curProgram.Add(r);
        }

        // The speed multiplier steps up every 15 preset indices, from 0.6 to a maximum of 1.1 at
        // index 120 or above. For example, presetIndex 45 gives 3/8*0.5+0.6 = 0.7875.
        float multiplySpeed = Mathf.Min(presetIndex / 15, 8) / 8f * 0.5f + 0.6f;
        for (int i = 0; i < _wallRotation.curProgram.Count; i++) {
            _wallRotation.curProgram[i].speed *= multiplySpeed;
        }

        _wallRotation.FullResetRotation();
    }

    public void PauseRotation() {
        for (int i = 0; i < wallsRotation.Length; i++) {
            wallsRotation[i].isRotate = false;
        }
    }

    public void UnPauseRotation() {
        for (int i = 0;i < wallsRotation.Length; i++) {
            wallsRotation[i].isRotate = true;
        }
    }

    /// <summary>
    /// Acts on the disk at the controller's current index, which must lie within emptydisks.
    /// </summary>
    public void StartDestoryWalls() {
        emptydisks[pp_controller.curDiskIndex].StartDestoryWalls();
    }

    public void ResetWalls() {
        for (int i = 0; i < emptydisks.Count; i++) {
            emptydisks[i].ResetWalls();
        }
    }
}

[System.Serializable]
public class PaintPop_LevelController_WallSettings {
    public Transform wallParent;
    public GameObject justMesh;
    public Rigidbody rb;

    public PaintPop_WallRotation wallRotation;

    [HideInInspector]
    public bool[] wp_active;
    public GameObject[] wallParts;
}

[System.Serializable]
public class PP_Presets {
    public System.Collections.Generic.List<PaintPop_LevelController_RotSet> program;
}

[System.Serializable]
public class PaintPop_LevelController_RotSet {
    public float time;
    public float speed;
}
