/*
 * Draws a trail behind the ball from a fixed pool of max prefab instances, reused in ring order
 * through current. While the trail is active, LateUpdate fills the path the ball covered since the
 * last frame with evenly spaced pieces. Every live piece then shrinks each frame and, once small
 * enough, is parked at spawnPos, and UpdateMove adds a small sideways sway. ParticleFlySetActive
 * switches the trail and its slow mode. It reads the ball transform found in Start, so it has to
 * come after Start.
 */
using UnityEngine;

public class SlimeRoad_ParticleFly : MonoBehaviour {
    [Header("Settings")]
    public GameObject prefab;
    private Vector3 startSize;
    public int max = 500;
    public float speedResize;
    public float speedResizeSlow;
    public float countPerDistane = 200f;
    [Header("Info")]
    private bool isActive;
    private bool isSlow;
    private Transform[] objs;
    private bool[] enabledObjs;
    private Vector3[] scalesObjs;
    public int current;
    private Vector3 oldPos;
    private Vector3 curPos;
    private Vector3 tempVec;
    private int steps;
    private float tempFloat;
    private float swayPhase;
    Vector3 placePos = Vector3.zero;
    private Transform ballTr;
    private SlimeRoad_Ball ball;
    public static SlimeRoad_ParticleFly Instance;

    private Vector3 spawnPos = new Vector3(0f, 100f, 0f);

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        enabledObjs = new bool[max];
        scalesObjs = new Vector3[max];
        objs = new Transform[max];
        startSize = prefab.transform.localScale;
        for (int i = 0; i < max; i++) {
            objs[i] = Instantiate(prefab, transform).transform;
            objs[i].position = spawnPos;
            scalesObjs[i] = startSize;
        }
        ball = SlimeRoad_Ball.Instance;
        ballTr = ball.transform;
    }

    private void LateUpdate() {
        if (isActive) {
            curPos = ballTr.position;
            tempFloat = (curPos - oldPos).magnitude;
            // The number of pieces follows the distance moved. For example, a move of 0.05 with
            // countPerDistane 200 gives 10 steps, so the loop places 11 pieces 0.005 apart, from
            // oldPos to curPos.
            steps = (int)(tempFloat * countPerDistane);
            if (steps != 0) {
                tempVec = (curPos - oldPos) / steps;
            } else {
                // A move too short for one step still places a single piece at oldPos.
                tempVec = Vector3.zero;
            }
            for (int i = 0; i <= steps; i++) {
                enabledObjs[current] = true;
                scalesObjs[current] = startSize;
                placePos.x = (oldPos.x + tempVec.x * i);
                placePos.y = (oldPos.y + tempVec.y * i);
                placePos.z = (oldPos.z + tempVec.z * i);
                objs[current].position = placePos;
                current++;
                // Wraps around, so once all max pieces are in use the oldest are reused, even if
                // they have not yet shrunk away.
                if (current >= max) {
                    current = 0;
                }
            }
            oldPos = curPos;
        }

        // Pieces shrink at speedResize during normal play and at speedResizeSlow when slow or
        // inactive. This uses scaled time, unlike the pulse in the emission code.
        tempFloat = (isSlow || !isActive ? speedResizeSlow : speedResize) * Time.deltaTime;
        for (int i = 0; i < max; i++) {
            if (enabledObjs[i]) {
                scalesObjs[i].x -= tempFloat;
                scalesObjs[i].y -= tempFloat;
                scalesObjs[i].z -= tempFloat;
                // All three axes lose the same amount, so x alone decides. At 0.02 or below the
                // piece is disabled and moved to spawnPos instead of being scaled further.
                if (scalesObjs[i].x <= 0.02f) {
                    enabledObjs[i] = false;
                    objs[i].position = spawnPos;
                } else {
                    objs[i].localScale = scalesObjs[i];
                }
            }
        }

        UpdateMove();
    }

    void UpdateMove() {

        if (isActive) {
            if (isSlow) {
                tempFloat = 0.2f * Time.deltaTime;
            } else {
                tempFloat = 0.4f * Time.deltaTime;
            }
        }else {
            tempFloat = 0.01f * Time.deltaTime;
        }
        
        for (int i = 0; i < max; i++) {
            if (enabledObjs[i]) {
                // For positive z, the phase is 0.4·z wrapped into [0,2). The sideways push is
                // (fraction − 0.5) in the first half and (0.5 − fraction) in the second, times the
                // rate. For example, z 1 gives phase 0.4 and a push of −0.1 times the rate.
                swayPhase = objs[i].position.z * 0.4f % 2;
                tempVec = objs[i].position;
                if (swayPhase <= 1f) {
                    tempVec.x += (swayPhase % 1f - 0.5f) * tempFloat;
                }else {
                    tempVec.x += (1f - swayPhase % 1f - 0.5f) * tempFloat;
                }
                objs[i].position = tempVec;
            }
        }
    }

    public void ParticleFlySetActive(bool _active, bool _isSlow) {
        isActive = _active;
        isSlow = _isSlow;
        if (isActive) {
            // Setting both positions to the ball makes the first active frame start the trail at
            // the ball. Without it, the trail would bridge from where it last stopped.
            oldPos = ballTr.position;
            curPos = ballTr.position;
        }
    }
}
