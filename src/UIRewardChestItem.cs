/*
 * Waits delay seconds with an empty float tween, then shrinks the item while it jumps to target
 * over 0.6 s, and destroys it when the jump ends.
 */
using UnityEngine;
using DG.Tweening;
using Match3;

public class UIRewardChestItem : MonoBehaviour {
    
    public GameObject CountObj;
    public UILabel CountItem;
    public UISprite Icon;

    public void AnimateThisReward(Transform target, float delay = 0)
    {
        DOVirtual.Float(0, 1, delay, value => { }).OnComplete(() =>
        {
            transform.DOScale(0.01f, 0.6f);
            // target.position is read when the delay ends, not when the animation is requested.
            transform.DOJump(target.position, 0.3f, 1, 0.6f).OnComplete(() =>
            {
                NGUITools.Destroy(gameObject);
            });
        });
    }
}
