/*
 * Action data for a sprite animation: a name prefix and a frame rate. With prefix x and 12 fps,
 * ToString gives SpName x fps 12.
 */
using UnityEngine;

public class EcSpriteAnimation : EcActionBase 
{
    string _spriteNamePrefix;
    /// <summary>
    /// Stays 0 until Fps is set.
    /// </summary>
    int _fps;

    public string SpriteNamePrefix
    {
        get { return _spriteNamePrefix; }
        set { _spriteNamePrefix = value; }
    }

    public int Fps
    {
        get { return _fps; }
        set { _fps = value; }
    }

    public override string ToString()
    {
        return string.Format("SpName {0} fps {1}", _spriteNamePrefix, _fps);
    }
}
