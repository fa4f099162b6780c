/*
 * Data for a flying action, holding three transforms: a particle effect, TurnsTransform and a boom
 * particle.
 */
using System;
using UnityEngine;

[Serializable]
public class EcWinFly : EcActionBase
{
	 /// <summary>
	 /// These are private and not serialized by Unity, so they are filled only through the
	 /// properties.
	 /// </summary>
	 Transform _particleEffect;
	 Transform _turnsTransform;
	 Transform _particleBoom;

	public Transform ParticleEffect {
		get { return _particleEffect; }
		set { _particleEffect = value; }
	}

	public Transform TurnsTransform {
		get { return _turnsTransform; }
		set { _turnsTransform = value; }
	}

	public Transform ParticleEffectBoom {
		get { return _particleBoom; }
		set { _particleBoom = value; }
	}
}
