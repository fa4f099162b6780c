/*
 * Pooled particle effect that, when played, can tint its system from a board color table, tweens
 * itself by an offset at a speed measured in tiles, and later stops and returns to its pool.
 */
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.Match3;
using PathologicalGames;

public class ParticlesWithMove : ParticlesFromPool
{
    public Vector3 ToPosVector3;
    public float Speed;
    public int ColorId;
    public ParticleSystem Particles;
    public bool DoNotChangeStartColor;
    protected override void ExtendedPlayLogic()
    {
        if (!DoNotChangeStartColor)
        {
            // ColorId indexes BoardVisualController's ParticlesColors; it is skipped when
            // DoNotChangeStartColor is set.
            Particles.startColor = (Color) BoardVisualController.Instance.ParticlesColors[ColorId];
        }
        // Duration is the larger axis offset in tiles divided by Speed. Example: offset x 200 and
        // y 50, TileSize 100 and Speed 2 give max(1, 0.25), so the tween lasts 1 second.
        var timeDefuault = Mathf.Max(Mathf.Abs(ToPosVector3.x / Speed / BoardVisualController.Instance.TileSize)
            , Mathf.Abs(ToPosVector3.y / Speed / BoardVisualController.Instance.TileSize));
       
        // SetRelative makes ToPosVector3 an offset from the current local position rather than a
        // target point.
        transform.DOLocalMove(ToPosVector3, timeDefuault, false).SetEase(Ease.Linear).SetRelative();
        StartCoroutine(DelayStop(timeDefuault + 1));
    }
    protected override void Stop()
    {
        DisableParticleSystems();
        // The pool is looked up by PoolName's enum name.
        PoolManager.Pools[PoolName.ToString()].Despawn(transform);
    }

}
