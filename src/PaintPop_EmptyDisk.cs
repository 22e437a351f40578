using UnityEngine;
using System.Collections;

/// <summary>
/// A disk's place in the level with its walls, which rotate in front of it and block the shots.
/// Only the first countWall walls are used.
/// </summary>
public class PaintPop_EmptyDisk : MonoBehaviour {
    public PaintPop_LevelController_WallSettings[] walls;
    public int countWall;

    [Header("Destroy Walls")]
    public float destroyForce = 5f;
    public float timeHideWalls = 1f;

    private Vector3[] startPositions;

    private void Awake() {
        startPositions = new Vector3[walls.Length];
        for (int i = 0; i < walls.Length; i++) {
            startPositions[i] = walls[i].wallParent.localPosition;
        }
    }

    public void SetCountWall(int _count) {
        countWall = _count;
    }

    public void WallSetActive(bool _active) {
        for (int i = 0; i < walls.Length; i++) {
            walls[i].wallParent.gameObject.SetActive(_active && i < countWall);
        }
    }

    public PaintPop_WallRotation[] GetAllWallsRotation() {
        PaintPop_WallRotation[] wallsRotation = new PaintPop_WallRotation[walls.Length];
        for (int i = 0; i < walls.Length; i++) {
            wallsRotation[i] = walls[i].wallRotation;
        }
        return wallsRotation;
    }

    /// <summary>
    /// Puts broken walls back in place with their bodies still.
    /// </summary>
    public void ResetWalls() {
        StopAllCoroutines();
        for (int i = 0; i < walls.Length; i++) {
            walls[i].rb.isKinematic = true;
            walls[i].rb.velocity = Vector3.zero;
            walls[i].wallParent.localPosition = startPositions[i];
        }
    }

    /// <summary>
    /// Breaks the walls: their bodies are pushed away from the disk and the walls are hidden a
    /// moment later.
    /// </summary>
    public void StartDestoryWalls() {
        for (int i = 0; i < countWall; i++) {
            walls[i].rb.isKinematic = false;
            walls[i].rb.AddForce((walls[i].wallParent.position - transform.position + Vector3.forward) * destroyForce, ForceMode.Impulse);
        }
        StartCoroutine(HideWalls_Cor());
    }

    private IEnumerator HideWalls_Cor() {
        yield return new WaitForSeconds(timeHideWalls);
        WallSetActive(false);
    }
}
