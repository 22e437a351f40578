/*
 * Camera that only follows the ball downward: when it is at or above the ball's height plus
 * heightOffset it snaps to that height, and otherwise it stays put. Reset restores the local
 * position captured in Start.
 */
using UnityEngine;

public class HelixCamera : MonoBehaviour
{
    public static HelixCamera Instance;

    public Transform ball;
    public float heightOffset;
    Vector3 tempPos;

    Vector3 startPos;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        startPos = transform.localPosition;
    }

    public void Reset()
    {
        transform.localPosition = startPos;
    }

    void Update()
    {
        if (transform.position.y >= ball.transform.position.y + heightOffset)
        {
            tempPos = transform.position;
            tempPos.y = ball.transform.position.y + heightOffset;
            transform.position = tempPos;
        }
    }
}
