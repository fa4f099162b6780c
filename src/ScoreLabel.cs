/*
 * Pooled score label; Stop despawns it from the pool named by PoolName once both the pool and the
 * transform are non-null.
 */
using UnityEngine;
using PathologicalGames;

public class ScoreLabel : MonoBehaviour
{
    public UILabel Score;
    public PoolNames PoolName;

    public void Stop()
    {
        var pool = PoolManager.Pools[PoolName.ToString()];
        if ((pool != null) && (transform != null)) pool.Despawn(transform);
    }

}
