/*
 * Target at the end of the final road. It keeps only one instance, destroying any earlier one, and
 * plays a position tween with a randomized duration. Its color comes from the road palette. On the
 * first trigger it places a blot at the hit point, picks a reward by horizontal distance from
 * centerPoint, sends it to the controller and disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SR_Target : MonoBehaviour {
    public static SR_Target Instance;
    public Transform centerPoint;
    public TweenPosition tweenPos;
    public Transform blot;
    private float blotDepth;
    public Material colorMaterial;

    public SR_Target_Reward[] rewardInfos;

    private void Awake() {
        if (Instance != null) {
            Destroy(Instance.gameObject);
        }
        Instance = this;
    }

    private void Start() {
        // Varies the duration by up to 20 percent either way, so 5 seconds becomes 4 to 6.
        tweenPos.duration += Random.Range(-1f, 1f) * (tweenPos.duration * 0.2f);
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
        StartCoroutine(InitColor_Cor());
    }

    private IEnumerator InitColor_Cor() {
        // Reads the road color one frame-end later, not in Start.
        yield return new WaitForEndOfFrame();
        colorMaterial.color = SR_ColorSettings.Instance.currentColorSettings.road[1];
    }

    private void OnTriggerEnter(Collider coll) {
        // Trigger callbacks still reach a disabled behaviour.
        if (!enabled) return;
        tweenPos.enabled = false;
        blot.gameObject.SetActive(true);
        blot.GetComponent<Blot>().ChangeColor(SR_Ball.Instance.GetColor());
        // The blot moves to the hit position, and its original local depth is then restored.
        blotDepth = blot.transform.localPosition.z;
        blot.transform.position = coll.transform.position;
        blot.transform.localPosition = new Vector3(blot.transform.localPosition.x, blot.transform.localPosition.y, blotDepth);

        float distanceX = Mathf.Abs(coll.transform.position.x - centerPoint.position.x);
        // The distance is scaled by 1000 to compare with integer thresholds, so 0.012 units
        // becomes 12.
        int resultIndex = CalculateResult(distanceX * 1000f);
        SR_Controller.Instance.GameOver_Target(rewardInfos[resultIndex].textScore, rewardInfos[resultIndex].money, rewardInfos[resultIndex].color);
        enabled = false;
    }

    /// <summary>
    /// Returns the first reward whose threshold is above the distance, or the last reward when none
    /// is. With thresholds 10, 30 and 60, a distance of 12 gives index 1 and 75 gives index 2.
    /// </summary>
    private int CalculateResult(float _distance) {
        for (int i = 0; i < rewardInfos.Length; i++) {
            if (_distance < rewardInfos[i].distanceToResult) return i;
        }
        return rewardInfos.Length - 1;
    }
}

[System.Serializable]
public class SR_Target_Reward {
    public int distanceToResult;
    public string textScore;
    public int money;
    public Color color;
}
