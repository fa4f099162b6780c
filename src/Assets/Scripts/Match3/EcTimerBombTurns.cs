/*
 * Serializable action that stores a number of turns and shows it through ToString.
 */
using SelriRex;
using System;
using UnityEngine;

namespace Assets.Scripts.Match3
{
[Serializable]
public class EcTimerBombTurns : EcActionBase
{
    private int _newTurns;

    public int NewTurns
    {
        get
        {
            return _newTurns;
        }

        set
        {
            _newTurns = value;
        }
    }

    public override string ToString()
    {
        return string.Format("Liveturns {0}", _newTurns);
    }
}
}
