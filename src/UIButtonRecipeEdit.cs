/*
 * When triggered through IDoLogic, broadcasts ClickOnRecipe with this button's Index and its Right
 * flag.
 */
using UnityEngine;

public class UIButtonRecipeEdit : MonoBehaviour, IDoLogic
{
    public int Index;
    public bool Right;
    public int PriorityOrder = 1;

    public void DoLogic()
    {
        Messenger.Broadcast(GameEvents.ClickOnRecipe.ToString(), Index, Right);
    }

    public int Priority { get { return PriorityOrder; } set { PriorityOrder = value; } }
}
