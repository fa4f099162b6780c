/*
 * Data for a flying action: sprite names before and after, a particle Transform, a wait time and a
 * path of Vector3 points.
 */
using UnityEngine;
using System;

[Serializable]
public class EcCartFly : EcActionBase
{
	string _spriteNameBefore;
	string _spriteNameAfter;
	 Transform _particleEffect;
     float _timeWait;
     Vector3[] _path;

    /// <summary>
    /// The base constructor still runs, so Id becomes EcCartFly.
    /// </summary>
    public EcCartFly()
	{

	}

	public Transform ParticleEffect
	{
		get { return _particleEffect; }
		set { _particleEffect = value; }
	}

	public string SpriteNameBefore
	{
		get { return _spriteNameBefore; }
		set { _spriteNameBefore = value; }
	}

	public string SpriteNameAfter
	{
		get { return _spriteNameAfter; }
		set { _spriteNameAfter = value; }
	}

    public float TimeWait
    {
        get
        {
            return _timeWait;
        }

        set
        {
            _timeWait = value;
        }
    }

    public Vector3[] Path
    {
        get
        {
            return _path;
        }

        // Stores the caller's array reference, so later edits to that array change this path too.
        set
        {
            _path = value;
        }
    }
}
