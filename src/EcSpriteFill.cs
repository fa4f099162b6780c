/*
 * Action data for a sprite fill: a duration, a UIBasicSprite fill direction and an invert flag.
 */
using UnityEngine;

public class EcSpriteFill : EcActionBase
{
    /// <summary>
    /// Until set, the duration is 0, the direction is enum value 0 and invert is off.
    /// </summary>
    float _duration;
    UIBasicSprite.FillDirection _directionFill;
    bool _isInvert;

    public float Duration
    {
        get { return _duration; }
        set { _duration = value; }
    }

    public UIBasicSprite.FillDirection DirectionFill
    {
        get { return _directionFill; }
        set { _directionFill = value; }
    }

    public bool IsInvert
    {
        get { return _isInvert; }
        set { _isInvert = value; }
    }
}
