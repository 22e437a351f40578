/*
 * Lets a developer sketch hint curves in play mode: H toggles drawing, which turns the normal line
 * drawer off while active and back on afterwards. Each mouse press starts a new empty "_hint"
 * object. While the button is held, the cursor is mapped into world-like units, and a prefab
 * segment is added each time it has moved at least `distance` from the last kept point. Releasing
 * the button ends the curve. Start destroys this component's game object, so none of this runs
 * once the scene has started.
 */
using UnityEngine;
using System.Collections.Generic; 
 
public class HG_HintsDrawer : MonoBehaviour
{ 
    public bool isDrawEnabled;

    [Header("Settings")]
    public float distance;

    [Header("Input")]
    Vector2 mouse;
    Vector2 oldMouse;

    [Header("Prefab")]
    public GameObject prefab;

    float tempFloat;
    int tempInt;
    Vector3 tempVec;
    float screenWidth, screenHeight;

    [Header("Info")]
    public GameObject curCurve;
    public List<Vector2> curPoints = new List<Vector2>();

    public void DrawSetEnable(bool _isEnable)
    {
        isDrawEnabled = _isEnable;

        if(isDrawEnabled)
        {
            HG_Draw.Instance.DrawSetEnable(false);
            Debug.Log("Hints Drawer Active =" + isDrawEnabled);
        }
        else
        {
            HG_Draw.Instance.DrawSetEnable(true);
            // Vector2.zero doubles as "no previous mouse position".
            oldMouse = Vector2.zero;
        }
    }

    private void Start()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            DrawSetEnable(!isDrawEnabled);
        }

        if (isDrawEnabled)
        {
            UpdateDraw();
        }
    }

    void UpdateDraw()
    {
        if (Input.GetMouseButtonDown(0))
        {
            NewCurve();
        }
        if (Input.GetMouseButtonUp(0))
        {
            EndCurve();
            return;
        }

        if (Input.GetMouseButton(0))
        {
            // Holding the button with no curve started in this drawing session adds nothing.
            if (curCurve == null)
                return;

            screenWidth = Screen.width;
            screenHeight = Screen.height;

            mouse = Input.mousePosition; 
            mouse.x -= screenWidth * 0.5f;
            mouse.y -= screenHeight * 0.5f;
            mouse.x /= screenWidth;
            mouse.y /= screenHeight;

            // Maps the screen to a view 10 units tall centred on the origin: on 1920x1080, a
            // cursor at (1440, 810) becomes (0.25, 0.25) and then (4.44, 2.5).
            mouse.x *= (screenWidth / screenHeight) * 10f;
            mouse.y *= 10f;

            // A cursor exactly at the screen centre maps to zero and is treated as having no
            // previous position, so the point is still offered.
            if (oldMouse != Vector2.zero)
            {
                if (mouse != oldMouse)
                {
                    TryAddNewPoint(mouse);
                }
            }
            else
            {
                TryAddNewPoint(mouse);
            }

            oldMouse = mouse;
        }
        else
        {
            oldMouse = Vector2.zero;
        }
    }

    void NewCurve()
    {
        curPoints.Clear();

        curCurve = new GameObject();
        curCurve.name = "_hint";
    }

    void EndCurve()
    {
        if (curCurve != null)
        {
            curCurve = null;
        }
    }

    void TryAddNewPoint(Vector2 _vec)
    {
        if (curPoints.Count == 0)
        {
            curPoints.Add(_vec);
        }
        else
        {
            // The first point is only stored; each later point becomes a segment from the last
            // kept point, so points closer than `distance` are dropped.
            if ((curPoints[curPoints.Count - 1] - _vec).magnitude >= distance)
            {
                Add2DCollider(curPoints[curPoints.Count - 1], _vec);
                curPoints.Add(_vec);
                tempFloat = (curPoints[curPoints.Count - 1] - curPoints[curPoints.Count - 2]).magnitude;
            }
        }
    }

    public void Add2DCollider(Vector2 v1, Vector2 v2)
    {
        GameObject segment = Instantiate(prefab);
        segment.transform.SetParent(curCurve.transform);
        // The segment sits at the midpoint with a fixed size, whatever the gap between the points.
        segment.transform.position = v1 + (v2 - v1) * 0.5f;
        segment.transform.localScale = new Vector3(0.2f, 0.08f, 1f);

        // Vector2.Angle returns 0 to 180, so the sign comes from the y order. For v1 (0,0) and v2
        // (1,1), v1 - v2 points at 135 degrees; v1 is lower, so the segment rotates by -135 and
        // its x axis lies along the line.
        tempFloat = Vector2.Angle(v1 - v2, Vector2.right);
        segment.transform.Rotate(Vector3.forward, v1.y > v2.y ? tempFloat : -tempFloat);
    }
}
