/*
 * Plays a rotation program on rotateObject. Each step eases the speed linearly from its current
 * value to the step's speed over one second and turns until the step's time runs out. After the
 * last step, the program wraps to the first. While isRotate is false nothing advances, so both the
 * rotation and the step timers freeze.
 */
using UnityEngine;
using System;

public class PaintPop_WallRotation : MonoBehaviour {
    public bool isRotate;

    #region Program Vars
    //Current Wall Vars
    int curIndex;
    float curTimer;
    float curSpeed;
    float startSpeed;
    float targetSpeed;
    float progressChangeSpeed;

    //Start Rotation
    Quaternion startRotation;

    #endregion

    [Header("Rotate Object")]
    public Transform rotateObject;
    public Vector3 rotateAxis;

    [Header("Program")]
    public System.Collections.Generic.List<PaintPop_LevelController_RotSet> curProgram = new System.Collections.Generic.List<PaintPop_LevelController_RotSet>();

    private void Awake() {
        // Captured once so that FullResetRotation can restore the starting pose for a new level.
        startRotation = rotateObject.rotation;
    }

    #region Program
    public void ResetProgram() {
        curIndex = 0;
        StartRotate();
    }

    public void FullResetRotation() {
        rotateObject.rotation = startRotation;
        ResetProgram();
    }

    public void StartRotate() {
        // curProgram must have an entry at curIndex; an empty program throws here.
        PaintPop_LevelController_RotSet item = curProgram[curIndex];

        curTimer = item.time;
        // Easing starts from the current speed, so step changes and resets never make the speed
        // jump.
        startSpeed = curSpeed;
        targetSpeed = item.speed;
        progressChangeSpeed = 0;
    }

    private void Next() {
        if (curIndex + 1 < curProgram.Count) {
            curIndex++;
            StartRotate();
        }
        else {
            ResetProgram();
        }
    }
    #endregion

    private void Update() {
        if (!isRotate) {
            return;
        }
        //Change speed if curSpeed != targetSpeed
        if (progressChangeSpeed < 1) {
            // Progress reaches 1 after one second; for example, easing from 0 to 90 gives 45 at
            // half a second.
            progressChangeSpeed += Time.deltaTime;
            curSpeed = Mathf.Lerp(startSpeed, targetSpeed, progressChangeSpeed);
        }

        //Controlling timer
        if (curTimer > 0) {
            curTimer -= Time.deltaTime;
            if (curTimer <= 0) {
                Next();
            }
        }


        //Rotation
        rotateObject.Rotate(rotateAxis * curSpeed * Time.deltaTime);
    }
}
