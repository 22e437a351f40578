/*
 * Landing target spawned at the end of the last road, with Awake keeping only the newest instance.
 * Start varies the position tween's duration by up to ±20%, plays it, and at the end of the frame
 * colors the target from the current road color. When something enters the trigger, the tween
 * stops and a blot in the ball's color appears at the contact point. A reward is then chosen by
 * horizontal distance from centerPoint and passed to GameOver_Target, and the target disables
 * itself.
 */
using UnityEngine;
using System.Collections;

public class SlimeRoad_Target : MonoBehaviour {
    public static SlimeRoad_Target Instance;
    private float blotDepth;

    public Transform centerPoint;
    public TweenPosition tweenPos;
    public Transform blot;

    public Material colorMaterial;

    public SlimeRoad_Target_Reward[] rewardInfos;

    [Header("Models")]
    public GameObject[] targetModels;

    public void SetTargetModels(int _index) {
        for(int i = 0; i < targetModels.Length; i++) {
            targetModels[i].SetActive(false);
        }
        targetModels[_index].SetActive(true);
    }

    private void Awake() {
        if(Instance != null) {
            Destroy(Instance.gameObject);
        }
        Instance = this;
    }

    void Start () {
        // For example, a duration of 2 becomes something between 1.6 and 2.4.
        tweenPos.duration += Random.Range(-1f, 1f) * (tweenPos.duration * 0.2f);
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
        StartCoroutine(InitColor_Cor());
	}
	
    IEnumerator InitColor_Cor() {
        yield return new WaitForEndOfFrame();
        colorMaterial.color = SlimeRoad_ColorSettings.Instance.currentColorSettings.road[1];
    }

    void OnTriggerEnter(Collider coll) {
        tweenPos.enabled = false;
        blot.gameObject.SetActive(true);
        blot.GetComponent<Blot>().ChangeColor(SlimeRoad_Ball.Instance.materialBall.color);
        // The blot moves to the hit point but keeps its original local depth.
        blotDepth = blot.transform.localPosition.z;
        blot.transform.position = coll.transform.position;
        blot.transform.localPosition = new Vector3(blot.transform.localPosition.x, blot.transform.localPosition.y, blotDepth);

        float distance = Mathf.Abs(coll.transform.position.x - centerPoint.position.x);

        // The world-unit distance times 1000 is compared with integer thresholds; for example,
        // 0.05 off center gives 50.
        int index = CalculateResult(distance * 1000f);

        SlimeRoad_Controller.Instance.GameOver_Target(rewardInfos[index].textScore, rewardInfos[index].money, rewardInfos[index].color);
        this.enabled = false;
    }

    /// <summary>
    /// Returns the first reward whose threshold exceeds the distance, so entries must be ordered by
    /// rising threshold. Any distance beyond all thresholds gets the last entry.
    /// </summary>
    int CalculateResult(float _distance) {
        for(int i = 0; i < rewardInfos.Length; i++) {
            if (_distance < rewardInfos[i].distanceToResult) {
                return i;
            }
        }
        return rewardInfos.Length - 1;
    }
}

[System.Serializable]
public class SlimeRoad_Target_Reward {
    public int distanceToResult;
    public string textScore;
    public int money;
    public Color color;
}
