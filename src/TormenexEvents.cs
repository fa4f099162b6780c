/// <summary>
/// Event names for promo and time server answers, loading progress and language updates.
/// </summary>
public enum TormenexEvents
{
    AnswerFromPromoServer,
    AnswerFromTimeServer,
    LoadingSceneProgress,
    UpdateLanguage
}
