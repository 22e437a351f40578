using UnityEngine;

/// <summary>
/// The disk the player paints: each good shot paints its next part, and it is full once all
/// maxIndex parts are painted.
/// </summary>
public class PaintPop_Disk : MonoBehaviour {
    public int maxIndex;
    public int curIndex;

    [Header("Parts")]
    public PaintPop_Part[] parts;

    private void Awake() {
        maxIndex = parts.Length;
    }

    /// <summary>
    /// Shows the next part in the material with its start tween; every painted part plays its hit
    /// tweens.
    /// </summary>
    public void PaintPart(Material _material) {
        PaintPop_Part part = parts[curIndex];
        part.mr.material = _material;
        part.gameObject.SetActive(true);
        part.tweenScaleStart.ResetToBeginning();
        part.tweenScaleStart.PlayForward();

        curIndex++;
        for (int i = 0; i < curIndex; i++) {
            parts[i].ActivateTweenHit();
        }
    }

    public bool IsFull() {
        return curIndex >= maxIndex;
    }

    /// <summary>
    /// Hides every part, so the disk is empty again.
    /// </summary>
    public void ResetDisk() {
        curIndex = 0;
        for (int i = 0; i < parts.Length; i++) {
            parts[i].gameObject.SetActive(false);
        }
    }
}
