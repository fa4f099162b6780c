/*
 * Holds the settings for one DOTween-style move or scale step: an Ease curve, a position change, a
 * scale change, a relative flag and a duration. It also carries six flags about falling,
 * multicolor, swaps and dropping. Every value is only stored here, and whatever runs the chain
 * reads them through the properties.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class EcActionTweenMover : EcActionBase
{
    /// <summary>
    /// Unless set, the step uses Ease.Linear, a zero position change, a scale of one, relative mode
    /// on and a duration of 1.0.
    /// </summary>
    Ease _easeCurve = Ease.Linear;
    Vector3 _tweenChangePos = Vector3.zero;
    Vector3 _tweenChangeScale = Vector3.one;
    bool _isRealative = true;
    float _tweenDuration = 1.0f;

    /// <summary>
    /// All six flags start false and change only through their setters.
    /// </summary>
    bool _isFalling = false;
    bool _isMulticolor = false;
    bool _isFirstSwap = false;
    bool _mustBeDroppedDown = false;
    bool _isHorizontalSwap = false;
    bool _isSecondSwap = false;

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

    public bool isFalling
    {
        get { return _isFalling; }
        set { _isFalling = value; }
    }

    public bool isMulticolor
    {
        get { return _isMulticolor; }
        set { _isMulticolor = value; }
    }

    public bool isFirstSwap
    {
        get { return _isFirstSwap; }
        set { _isFirstSwap = value; }
    }

    public bool mustBeDroppedDown
    {
        get { return _mustBeDroppedDown; }
        set { _mustBeDroppedDown = value; }
    }

    public bool isHorizontalSwap
    {
        get { return _isHorizontalSwap; }
        set { _isHorizontalSwap = value; }
    }

    public bool isSecondSwap
    {
        get { return _isSecondSwap; }
        set { _isSecondSwap = value; }
    }

    public float TweenDuration
    {
        get { return _tweenDuration; }
        set { _tweenDuration = value; }
    }

    /// <summary>
    /// The text includes the position, scale, duration and relative flag but none of the six bool
    /// flags. The object array fills the four placeholders in order.
    /// </summary>
    public override string ToString()
    {
        return string.Format("TweenMover V3T {0} V3S {1} durT {2} relT {3}",
            new object[] { TweenChangePos, TweenChangeScale, TweenDuration, IsRealative });
    }
}
