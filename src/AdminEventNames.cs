/// <summary>
/// Two enums: three admin gem-editing events and five places a gem edit can apply.
/// </summary>
public enum AdminEvents
{
    SelectGemToEdit,
    EditGem,
    EditGemDone
}


public enum AdminGemEdit
{
    EditGemInRecipe,
    EditGemInFirst,
    EditGemInBoard,
    EditGemInButterFlys,
    EditGemInTikvaPrilipala
}
