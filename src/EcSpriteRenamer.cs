/*
 * Action that holds the sprite name to switch to. With name x, ToString gives SpriteRenamer SpName
 * x.
 */
using System;

[Serializable]
public class EcSpriteRenamer : EcActionBase
{
    string _newSpriteName;

    public string NewSpriteName
    {
        get { return _newSpriteName; }
        set { _newSpriteName = value; }
    }

    public override string ToString()
    {
        return string.Format("SpriteRenamer SpName {0}", _newSpriteName)    ;
    }
}
