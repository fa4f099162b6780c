/*
 * Plays a short win intro on activation. The logo bounces to full size over 0.8 s, holds for 0.5
 * s, then fades to alpha 0 while moving up to y 300 in 0.25 s, about 1.55 s in all. The window
 * closes itself when that ends, and particles and a sound start at the same time.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class UIWindowPreWin : SimpleWindow
{
    public UISprite Logo;
    public Transform ParticleEffect;

    public UIWindowPreWin()
    {   
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        Sequence s = DOTween.Sequence();
        s.Append(Logo.transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutBounce));
        s.Append(Logo.transform.DOScale(Vector3.one, 0.5f));
        s.Append(DOTween.To(() => Logo.alpha, x => Logo.alpha = x, 0, 0.25f));
        // Join runs the move alongside the fade rather than after it.
        s.Join(Logo.transform.DOLocalMove(new Vector3(0, 300f, 0f), 0.25f));
        s.Play();
        s.OnComplete(DeactivateThis);

        ParticleEffect.gameObject.SetActive(true);

        MasterAudio.PlaySound(SoundNames.JamDay.ToString());
    }
}
