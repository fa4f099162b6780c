/*
 * Same move and scale settings as EcActionTweenMover, without the extra flags, plus a Layer value
 * that defaults to 2.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class EcActionTweenMoverTile : EcActionBase
{
    Ease _easeCurve = Ease.Linear;
    Vector3 _tweenChangePos = Vector3.zero;
    Vector3 _tweenChangeScale = Vector3.one;
    bool _isRealative = true;
    float _tweenDuration = 1.0f;
    /// <summary>
    /// Defaults to 2 and is stored without a range check.
    /// </summary>
    int _layer = 2;

    public Vector3 TweenChangePos
    {
        get { return _tweenChangePos; }
        set { _tweenChangePos = value; }
    }

    public Vector3 TweenChangeScale
    {
        get { return _tweenChangeScale; }
        set { _tweenChangeScale = value; }
    }


    public Ease EaseCurve
    {
        get { return _easeCurve; }
        set { _easeCurve = value; }
    }

    public bool IsRealative
    {
        get { return _isRealative; }
        set { _isRealative = value; }
    }

    public float TweenDuration
    {
        get { return _tweenDuration; }
        set { _tweenDuration = value; }
    }

    public int Layer
    {
        get { return _layer;}
        set { _layer = value;}
    }

    /// <summary>
    /// This produces the same TweenMover text as EcActionTweenMover, so a log line does not tell
    /// the two apart, and Layer is left out.
    /// </summary>
    public override string ToString()
    {
        return string.Format("TweenMover V3T {0} V3S {1} durT {2} relT {3}",
            new object[] { TweenChangePos, TweenChangeScale, TweenDuration, IsRealative });
    }
}
