/*
 * Action holding the TileMono to animate, stored by reference as given.
 */
using Assets.Scripts.Match3;
using UnityEngine;
using System;

[Serializable]
public class EcTileAnimationRun : EcActionBase
{
    TileMono _target;

    public TileMono Target
    {
        get { return _target; }
        set { _target = value; }
    }
}
