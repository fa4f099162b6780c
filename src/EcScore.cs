/*
 * Action data for showing a score: an amount, a color id and a particle Transform. With Score 50
 * and ColorId 2, ToString gives ScoreSpawner count 50 color 2.
 */
using UnityEngine;
using System;

[Serializable]
public class EcScore : EcActionBase
{
    int _score;
    int _color;
    Transform _particleEffect;

    public Transform ParticleEffect
    {
        get { return _particleEffect; }
        set { _particleEffect = value; }
    }

    public int ColorId
    {
        get { return _color; }
        set { _color = value; }
    }

    public int Score
    {
        get { return _score; }
        set { _score = value; }
    }

    public override string ToString()
    {
        return string.Format("ScoreSpawner count {0} color {1}", _score, _color);
    }
}
