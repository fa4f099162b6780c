/*
 * Exposes GroupId and a priority, backed by PriorityOrder, through the IDoLogic button interface.
 */
using UnityEngine;

public class UIEcButtonGroupSel : MonoBehaviour, IDoLogic {
    public int GroupId;
    public int PriorityOrder = 1;

    public void DoLogic()
    {
       
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { PriorityOrder = value; }
    }
}
