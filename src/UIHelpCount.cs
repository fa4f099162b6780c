/*
 * Admin counter for help hints. Each HelpView event with 1 counts a recipe hint, and each with 2
 * counts a multi hint. Without admin approval the labels are blanked and events are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHelpCount : MonoBehaviour
{
    public UILabel HelpRecipeDebug;
    private int _helpRecipeCount = 0;

    public UILabel HelpMultiDebug;
    private int _helpMultiCount = 0;


    private void Awake()
    {
        if (!ConfigManager.GetConfig().AdminIsApproved())
        {
            HelpRecipeDebug.text = HelpMultiDebug.text = string.Empty;
        }

        Messenger.AddListener<int>(GameEvents.HelpView.ToString(), HelpCheck);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<int>(GameEvents.HelpView.ToString(), HelpCheck);
    }

    private void HelpCheck(int arg1)
    {
        if (!ConfigManager.GetConfig().AdminIsApproved())
            return;

        if (arg1 == 1)
        {
            _helpRecipeCount++;
        }

        if (arg1 == 2)
        {
            _helpMultiCount++;
        }

        // Both labels are refreshed on every event, including values other than 1 and 2 that
        // change no count.
        HelpRecipeDebug.text = _helpRecipeCount.ToString();
        HelpMultiDebug.text = _helpMultiCount.ToString();
    }
}
