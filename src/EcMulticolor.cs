/*
 * Two holders for lists of CoordinatsPair. EcMulticolor is a chain action that also carries a new
 * sprite name, and ListGemsContainer wraps only the list.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;

[System.Serializable]
public class EcMulticolor : EcActionBase
{
    List<CoordinatsPair> _listGems;
    string _newSpriteName;

    /// <summary>
    /// Keeps the caller's list reference, so changes to that list show up here.
    /// </summary>
    public List<CoordinatsPair> ListGems
    {
        get { return _listGems; }
        set { _listGems = value; }
    }

    public string NewSpriteName
    {
        get { return _newSpriteName; }
        set { _newSpriteName = value; }
    }
    public override string ToString()
    {
        return string.Format("ListGems {0}",
            _newSpriteName);
    }
}

[System.Serializable]
public class ListGemsContainer
{
    List<CoordinatsPair> _listGems;

    public List<CoordinatsPair> ListGems
    {
        get { return _listGems; }
        set { _listGems = value; }
    }

    /// <summary>
    /// List&lt;T&gt;.ToString gives the type name, so the items themselves are not printed.
    /// </summary>
    public override string ToString()
    {
        return string.Format("ListGems {0}",
            _listGems);
    }
}
