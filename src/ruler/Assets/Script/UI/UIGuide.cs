/*
 * Loops a hand gesture animation while enabled. The hand moves into place, the point and hand
 * tweens start, and then the hand slides right. The loop repeats every 2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class UIGuide : MonoBehaviour {
    public UITweener bar;
    public UISprite handSp;
    public UITweener hand;
    public UITweener point;

    Tweener mTweener1,mTweener2;

    void OnEnable() {
        bar.enabled = true;
        bar.ResetToBeginning();
        bar.PlayForward();
        Play();
    }

    /// <summary>
    /// Stops the repeat and kills both tweens, so no callback runs while the guide is hidden.
    /// </summary>
    void OnDisable() {
        CancelInvoke();
        mTweener1.Kill();
        mTweener2.Kill();
    }

    void Play() {
        handSp.alpha = 1;
        hand.enabled = false;
        point.gameObject.Active(false);
        mTweener1 = hand.transform.DOLocalMoveNew(new Vector3(-124, -126, 0), new Vector3(-135, -96, 0), 0.2f).OnComplete(()=>{
            point.gameObject.Active(true);
            point.enabled = true;
            point.ResetToBeginning();
            point.PlayForward();
            hand.enabled = true;
            hand.ResetToBeginning();
            hand.PlayForward();
        });
        // Runs alongside the first move, starting after 0.3 seconds and taking 1 second at
        // constant speed.
        mTweener2 = hand.transform.DOLocalMove(new Vector3(170, -96, 0), 1).SetEase(Ease.Linear).SetDelay(0.3f);
        Invoke("Play",2);
    }
}
