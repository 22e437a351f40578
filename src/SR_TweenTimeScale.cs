/*
 * Ramps Time.timeScale linearly from one value to another at a set rate and stops exactly on the
 * target. PlayTween applies the start value at once, and Update advances it each frame until done.
 */
using UnityEngine;

public class SR_TweenTimeScale : MonoBehaviour {
    public static SR_TweenTimeScale Instance;

    float curTimeScale;
    float valueFrom;
    float valueTo;
    float speed;

    bool isActive;
    bool isUp;

    private void Awake() {
        Instance = this;
    }

    public void PlayTween(float _valueFrom, float _valueTo, float _speed) {
        isActive = true;
        valueFrom = _valueFrom;
        valueTo = _valueTo;
        speed = _speed;
        // Equal start and end values count as a decrease, so the tween ends on the next Update.
        isUp = _valueFrom < _valueTo;
        curTimeScale = valueFrom;
        Time.timeScale = curTimeScale;
    }

    private void Update() {
        if (isActive) {
            // Time.deltaTime is itself scaled by timeScale, so the ramp moves more slowly as the
            // scale gets smaller.
            curTimeScale += speed * Time.deltaTime * ((isUp) ? 1f : -1f);
            if (isUp) {
                if(curTimeScale >= valueTo) {
                    curTimeScale = valueTo;
                    isActive = false;
                }
            } else {
                if(curTimeScale <= valueTo) {
                    curTimeScale = valueTo;
                    isActive = false;
                }
            }
            Time.timeScale = curTimeScale;
        }
    }
}
