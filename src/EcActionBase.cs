/*
 * Root of the chain actions. Id defaults to the concrete type name, such as EcPause.
 */
using System;
using UnityEngine;

[Serializable]
public class EcActionBase
{
    [SerializeField]
    public String Id;
    
    public EcActionBase()
    {
        Id = GetType().Name;
    }
}
