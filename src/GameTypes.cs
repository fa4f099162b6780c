/// <summary>
/// Game modes; None is 0 and the rest follow in declaration order.
/// </summary>
public enum GameTypes
{
    None,
    ByReceptTime,
    ByReceptTurn,
    ByAIRecipeAI,
    ByAIChallange
}
