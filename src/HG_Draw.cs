using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the player's line from the mouse, mapped to world units as HG_HintsDrawer does. Releasing
/// the button ends the line: the glasses' physics turn on and the water pours. One line a round.
/// </summary>
public class HG_Draw : MonoBehaviour
{
    public static HG_Draw Instance;

    public bool isDrawEnabled;
    bool isDrawing;

    [Header("Settings")]
    public float distance;

    [Header("Line")]
    public LineRenderer line;
    public EdgeCollider2D edge;
    public List<Vector2> curPoints = new List<Vector2>();

    [Header("Colors")]
    public Color[] colors;

    Vector2 mouse;

    private void Awake()
    {
        Instance = this;
    }

    public void DrawSetEnable(bool _enable)
    {
        isDrawEnabled = _enable;
    }

    public void SetColor(int _index)
    {
        line.startColor = colors[_index];
        line.endColor = colors[_index];
    }

    public void ResetLine()
    {
        isDrawing = false;
        curPoints.Clear();
        line.positionCount = 0;
        edge.enabled = false;
    }

    void Update()
    {
        if (isDrawEnabled)
        {
            UpdateDraw();
        }
    }

    void UpdateDraw()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ResetLine();
            isDrawing = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            EndCurve();
            return;
        }

        if (Input.GetMouseButton(0) && isDrawing)
        {
            // The screen centre becomes 0, the height spans 10 units and the width 10 units times
            // the aspect ratio.
            mouse = Input.mousePosition;
            mouse.x = (mouse.x - Screen.width * 0.5f) / Screen.height * 10f;
            mouse.y = (mouse.y - Screen.height * 0.5f) / Screen.height * 10f;

            TryAddNewPoint(mouse);
        }
    }

    void TryAddNewPoint(Vector2 _vec)
    {
        // A new point is added only after the pointer moves at least `distance` from the last one.
        if (curPoints.Count > 0 && (curPoints[curPoints.Count - 1] - _vec).magnitude < distance)
            return;

        curPoints.Add(_vec);
        line.positionCount = curPoints.Count;
        line.SetPosition(curPoints.Count - 1, _vec);
    }

    void EndCurve()
    {
        if (!isDrawing)
            return;
        isDrawing = false;

        // A tap draws no line, and the player may draw again.
        if (curPoints.Count < 2)
        {
            ResetLine();
            return;
        }

        edge.points = curPoints.ToArray();
        edge.enabled = true;
        DrawSetEnable(false);

        HG_Controller.Instance.glass.SetEnablePhysics(true);
        HG_Controller.Instance.glass2.SetEnablePhysics(true);
        HG_WaterController.Instance.StartPour();
    }
}
