/// <summary>
/// The second and third members name where the fall comes from. FallFromNone has to produce a new
/// gem.
/// </summary>
public enum ConnectionTilesType
{
    /// <summary>
    /// Падение из того же типа гема
    /// </summary>
    SimpleFall,
    /// <summary>
    /// Падение, но это падение из NoType, значит должно сгенерить новый гем
    /// </summary>
    FallFromNone,
    /// <summary>
    /// Падение из телепорта
    /// </summary>
    FallFromTeleport,
}
