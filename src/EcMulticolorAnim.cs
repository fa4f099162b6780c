/*
 * Action data for changing a gem's look. It holds a new sprite name, a GemTypes and GemColor pair,
 * position and scale changes, a duration and a drop flag.
 */
using Assets.Scripts.Match3;
using UnityEngine;

[System.Serializable]
public class EcMulticolorAnim : EcActionBase
{
    string _newSpriteName;

    GemTypes _gemType;
    GemColor _gemColor;

    /// <summary>
    /// With no setters called, the position change is zero, the scale is one, the duration is 1.0
    /// and the drop flag is false.
    /// </summary>
    Vector3 _tweenChangePos = Vector3.zero;
    Vector3 _tweenChangeScale = Vector3.one;

    float _tweenDuration = 1.0f;
    bool _mustBeDroppedDown = false;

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

    public string NewSpriteName
    {
        get { return _newSpriteName; }
        set { _newSpriteName = value; }
    }

    /// <summary>
    /// Enum fields default to value 0 until they are set.
    /// </summary>
    public GemTypes gemType
    {
        get { return _gemType; }
        set { _gemType = value; }
    }

    public GemColor gemColor
    {
        get { return _gemColor; }
        set { _gemColor = value; }
    }

    public float TweenDuration
    {
        get { return _tweenDuration; }
        set { _tweenDuration = value; }
    }

    public bool mustBeDroppedDown
    {
        get { return _mustBeDroppedDown; }
        set { _mustBeDroppedDown = value; }
    }
}
