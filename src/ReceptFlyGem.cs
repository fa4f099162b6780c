/*
 * Pooled view with a sprite and two particle systems; Stop returns its transform to the pool named
 * by PoolName.
 */
using UnityEngine;
using Assets.Scripts.Match3;
using PathologicalGames;

public class ReceptFlyGem : MonoBehaviour
{
    public UISprite View;
    public PoolNames PoolName;
    public ParticleSystem PS;
    public ParticleSystem PS2;
    public void Stop()
    {
        PoolManager.Pools[PoolName.ToString()].Despawn(transform);
    }

}
