/*
 * Like EcSpriteRenamer, with an added Layer value that defaults to 2.
 */
using System;

[Serializable]
public class EcSpriteRenamerTile : EcActionBase
{
    string _newSpriteName;
    int _layer =2;

    public string NewSpriteName
    {
        get { return _newSpriteName; }
        set { _newSpriteName = value; }
    }

    public int Layer
    {
        get { return _layer;}
        set { _layer = value;}
    }

    /// <summary>
    /// Layer is left out, so this text matches EcSpriteRenamer's.
    /// </summary>
    public override string ToString()
    {
        return string.Format("SpriteRenamer SpName {0}", _newSpriteName);
    }
}
