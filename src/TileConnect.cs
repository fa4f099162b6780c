/*
 * Serializable connection record: target coordinates, a connection type and a validity flag.
 */
using Assets.Scripts.Match3;
using UnityEngine;

[System.Serializable]
public struct TileConnect
{
    public CoordinatsPair Coords;
    public bool IsValid;
    public ConnectionTilesType ConnectionType;

    public TileConnect(bool valid)
    {
        // A struct constructor must assign every field, so this one sets coords 0,0 and
        // SimpleFall; only IsValid comes from the caller.
        IsValid = valid; Coords = new CoordinatsPair(0, 0);
        ConnectionType = ConnectionTilesType.SimpleFall;
    }

    public TileConnect(CoordinatsPair coords, ConnectionTilesType type)
    {
        // Records made with coordinates and a type are always valid.
        Coords = coords;
        IsValid = true;
        ConnectionType = type;
    }

    public override string ToString()
    {
        return string.Format("Coords {0} isValid {1} type {2}", Coords, IsValid, ConnectionType);
    }
}
