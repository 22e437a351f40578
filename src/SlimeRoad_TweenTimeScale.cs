/*
 * Moves Time.timeScale linearly from one value to another at a set rate after PlayTween, stopping
 * exactly at the target value.
 */
using UnityEngine;

public class SlimeRoad_TweenTimeScale : MonoBehaviour {
    public static SlimeRoad_TweenTimeScale Instance;
    private float curTimeScale;
    private float valueFrom;
    private float valueTo;
    private float speed;
    private bool isActive;
    private bool isUp;

    private void Awake() {
        Instance = this;
    }

    public void PlayTween(float _valueFrom, float _valueTo, float _speed) {
        isActive = true;
        valueFrom = _valueFrom;
        valueTo = _valueTo;
        speed = _speed;
        // Equal from and to values count as falling, so the tween ends on the first Update.
        isUp = _valueFrom < _valueTo;
        curTimeScale = valueFrom;
        Time.timeScale = curTimeScale;
    }

    private void Update() {
        if (isActive) {
            // Time.deltaTime itself shrinks with timeScale, so the tween runs slower while time is
            // slowed. For example, speed 1 starting from 0.2 first adds about 0.2 per real second.
            curTimeScale += speed * Time.deltaTime * (isUp ? 1f : -1f);
            if (isUp) {
                if (curTimeScale >= valueTo) {
                    curTimeScale = valueTo;
                    isActive = false;
                }
            } else {
                if (curTimeScale <= valueTo) {
                    curTimeScale = valueTo;
                    isActive = false;
                }
            }
            Time.timeScale = curTimeScale;
        }
    }
}
