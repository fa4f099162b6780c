public enum GemColor
{
    /// <summary>
    /// Без цвета. Будет базовым, при убийстве просто дропается вода.
    /// </summary>
    NoColor = 0,
    /// <summary>
    /// Values are explicit. Special colors start at 11, and 7 to 10 are left unassigned.
    /// </summary>
    Color1=1,
    Color2=2,
    Color3=3,
    Color4=4,
    Color5=5,
    Color6=6,
    RandomColor = 11,
    AnyColor=12,
    UndefiendColor = 13,
}
