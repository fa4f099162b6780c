/*
 * Data for a flying action. The public fields FlyEffectTransform, SpriteNameBefore and
 * curDixieType are serialized by Unity. The three property-backed transforms are private and are
 * filled only in code.
 */
using System;
using Assets.Scripts.Match3;
using Ricimi;
using UnityEngine;

[Serializable]
public class EcPumkinFly : EcActionBase {
    Transform _particleEffect;
    public Transform FlyEffectTransform;
    Transform _turnsTransform;
    Transform _particleBoom;

    /// <summary>
    /// Starts empty rather than null, and curDixieType starts as baklajan.
    /// </summary>
    public string SpriteNameBefore = string.Empty;
    public StickerType curDixieType = StickerType.baklajan;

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
