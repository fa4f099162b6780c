using System.Collections;
using Assets.Scripts.Match3;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// A pooled effect: Play starts its particle systems, and after LifeTime it stops them and goes
/// back to the pool named by PoolName.
/// </summary>
public class ParticlesFromPool : MonoBehaviour
{
    public PoolNames PoolName = PoolNames.Effects;
    public Transform ParticleSystemT;
    public float LifeTime = 1f;

    /// <summary>Starts the effect; withChildren also starts the particle systems of its children.</summary>
    public void Play(bool withChildren = true)
    {
        foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : GetComponents<ParticleSystem>())
        {
            ps.gameObject.SetActive(true);
            ps.Play();
        }
        ExtendedPlayLogic();
    }

    /// <summary>What a kind of effect does on Play; by default it lives LifeTime seconds.</summary>
    protected virtual void ExtendedPlayLogic()
    {
        StartCoroutine(DelayStop(LifeTime));
    }

    protected IEnumerator DelayStop(float delay)
    {
        yield return new WaitForSeconds(delay);
        Stop();
    }

    public void ExternalStop()
    {
        StopAllCoroutines();
        Stop();
    }

    protected virtual void Stop()
    {
        DisableParticleSystems();
        PoolManager.Pools[PoolName.ToString()].Despawn(transform);
    }

    protected void DisableParticleSystems()
    {
        foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Stop();
            ps.gameObject.SetActive(false);
        }
    }
}
