/*
 * Holds one wall piece's renderer and tweens and replays its hit animation. The EditorSet
 * context-menu action sorts the tweeners by tween group: group 0 is the start scale tween, and
 * groups 1 and 2 become hit tweens. ActivateTweenHit rewinds and plays all of those hit tweens
 * together.
 */
using UnityEngine;

public class PaintPop_Part : MonoBehaviour {
    public MeshRenderer mr;

    public TweenScale tweenScaleStart;
    [Header("Tweens Hit")]
    public UITweener[] tweensHit;

    public void ActivateTweenHit() {
        for (int i = tweensHit.Length -1; i >= 0 ; i--) {
            tweensHit[i].ResetToBeginning();
            tweensHit[i].PlayForward();
        }
    }

    [ContextMenu("EditorSet")]
    public void EditorSet() {
        mr = GetComponent<MeshRenderer>();

        TweenPosition tp;

        TweenPosition[] tps = GetComponents<TweenPosition>();
        foreach (TweenPosition tp0 in tps) {
            if (tp0.tweenGroup == 1) {
                //forward
                tp = tp0;
                tp.from = transform.localPosition;
                // The target is 0.08 along the piece's own forward plus 0.1 along world forward,
                // converted into parent space because tween positions are local.
                tp.to = transform.parent.InverseTransformPoint(transform.position + transform.forward * 0.08f + Vector3.forward * 0.1f);
                tp.delay = 0 * 0.04f;
                tp.duration = 0.4f;
            }
            else if (tp0.tweenGroup == 2) {
                //reverse
                tp = tp0;
                tp.from = transform.parent.InverseTransformPoint(transform.position + transform.forward * 0.08f + Vector3.forward * 0.1f);
                tp.to = transform.localPosition;
                // The return begins as the 0.4 s outward move ends, so a hit lasts 0.8 s.
                tp.delay = 0.4f;
                tp.duration = 0.4f;
            }
        }

        System.Collections.Generic.List<UITweener> temp = new System.Collections.Generic.List<UITweener>();
        UITweener[] tws = GetComponents<UITweener>();
        for(int i = 0; i < tws.Length; i++) {
            if(tws[i].tweenGroup == 0) {
                // The group 0 tweener must be a TweenScale, or this cast throws.
                tweenScaleStart = (TweenScale)tws[i];
            }
            else if(tws[i].tweenGroup == 1) {
                temp.Add(tws[i]);
            }
            else if(tws[i].tweenGroup == 2) {
                temp.Add(tws[i]);
            }
        }

        tweensHit = temp.ToArray();
    }
}
