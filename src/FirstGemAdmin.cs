/*
 * Admin gem button: DoLogic broadcasts this gem's Number on the select-gem-to-edit event, and
 * Priority reads and writes PriorityOrder.
 */
using UnityEngine;

public class FirstGemAdmin : MonoBehaviour, IDoLogic
{
    public UISprite SpriteView;
    public UILabel NumberLabel;
    public int Number;
    public int PriorityOrder = 1;
    public void DoLogic()
    {
        Messenger.Broadcast(AdminEvents.SelectGemToEdit.ToString(), Number);
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { this.PriorityOrder = value; }
    }



}
