using UnityEngine;

public class PaintPop_EmptyDisk : MonoBehaviour
{
    public PaintPop_LevelController_WallSettings[] walls;

    public void SetCountWall(int _count) { }
    public void WallSetActive(bool _active) { }
    public PaintPop_WallRotation[] GetAllWallsRotation() { return null; }
    public void ResetWalls() { }
    public void StartDestoryWalls() { }
}
