/*
 * Action data for subclasses that spawn particles. It holds a particle Transform and a PoolNames
 * value, and ToString prints both.
 */
using System;
using UnityEngine;

[Serializable]
public class EcActionParticleBase : EcActionBase
{
    /// <summary>
    /// These fields are private without SerializeField, so Unity's serializer skips them and they
    /// are set only through the properties.
    /// </summary>
    private Transform _particleEffect;
    private PoolNames _pool;

    public Transform ParticleEffect
    {
        get { return _particleEffect; }
        set { _particleEffect = value; }
    }

    public PoolNames Pool
    {
        get { return _pool; }
        set { _pool = value; }
    }

    public EcActionParticleBase()
    {
        
    }

    public override string ToString()
    {
        return string.Format("ParticleBase Pool {0} ParticleEffect {1}", _pool, _particleEffect);
    }
}
