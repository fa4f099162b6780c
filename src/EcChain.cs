/*
 * An ordered list of actions. AddNextElem appends in call order, and GetList returns the live
 * list, so edits made through it change the chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EcChain
{
    [SerializeField]
    List<EcActionBase> _actionsToDo = new List<EcActionBase>();

    int _order;

    public void AddNextElem(EcActionBase ecAction)
    {
        _actionsToDo.Add(ecAction);
    }

    public List<EcActionBase> GetList()
    {
        return _actionsToDo;
    }
}
