/*
 * Data for a flying action: a sprite name, a particle Transform and a Players value.
 */
using UnityEngine;
using System;

[Serializable]
public class EcRecipetFly : EcActionBase
{
	string _spriteName;
	 Transform _particleEffect;
     Assets.Scripts.Match3.Players _player;

    /// <summary>
    /// The base constructor still sets Id to EcRecipetFly.
    /// </summary>
    public EcRecipetFly()
	{

	}

	public Transform ParticleEffect
	{
		get { return _particleEffect; }
		set { _particleEffect = value; }
	}

	public string SpriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

    public Assets.Scripts.Match3.Players Player
    {
        get
        {
            return _player;
        }

        set
        {
            _player = value;
        }
    }
}
