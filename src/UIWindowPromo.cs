/*
 * Promo-code window: the player's code goes to ServerPromo, and the server's JSON answer arrives
 * as an event. Each top-level key that matches a RewardKey in RewardObjectsInGrid moves that
 * reward object into GridForRewards and shows it, and the input and send button are then hidden.
 * Closing moves every reward object back under OutoffGrid and hides it, and opening shows the
 * input and button again, so each visit starts from the same layout.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSONTormenex;

public class UIWindowPromo : SimpleWindow
{
    #region unity
    [Serializable]
	public class PromoRewards
	{
		public string RewardKey;
		public UILabel RewardLabel;
		public string RewardLabelKey;
		public GameObject ObjectToView;
	}
	#endregion

	public ServerPromo LinkToServerPromo;

	public GameObject SendButton;
	public GameObject Input;
	public UIInput InputField;
	public GameObject OutoffGrid;
	public UIGrid GridForRewards;
	public List<PromoRewards> RewardObjectsInGrid;

    public ServerPromo Server;

	/// <summary>
	/// Linear search by RewardKey; returns the first match or null.
	/// </summary>
	private PromoRewards GetPromoRewardsByKey(string key)
    {
        foreach (PromoRewards pr in RewardObjectsInGrid)
	    {
            if (pr.RewardKey == key)
	        {
                return pr;
	        }
	    }
        return null;
    }


    protected override void CutsomActivate()
    {
        base.CutsomActivate();
		NGUITools.SetActive(OutoffGrid, false);
        NGUITools.SetActive(SendButton, true);
        NGUITools.SetActive(Input, true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed only while the component is enabled, from OnEnable to OnDisable.
        Messenger.AddListener<string>(TormenexEvents.AnswerFromPromoServer.ToString(), OnGetPromoFromServer);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener<string>(TormenexEvents.AnswerFromPromoServer.ToString(), OnGetPromoFromServer);
    }

    public void SendCode()
    {
        Server.SendCodeToServer(InputField.value);
        // Hiding the button stops further sends until CutsomActivate shows it again on the next
        // opening.
        NGUITools.SetActive(SendButton, false);
    }

    void OnGetPromoFromServer(string value)
    {
        
        Debug.Log("JSON value from server " + value);
        JSONNode data = JSON.Parse(value);
        // Keys with no matching reward entry are skipped.
        foreach (string key in data.Keys)
        {
            var r = GetPromoRewardsByKey(key);
            if (r == null)
            {
                continue;
            }
            r.ObjectToView.transform.parent = GridForRewards.transform;
            NGUITools.SetActive(r.ObjectToView, true);
            switch (key)
            {

                case "SomeVal1":
                    break;

                case "SomeVal2":
                    break;
            }

        }
        // Asks the grid to lay out the newly added children.
        GridForRewards.repositionNow = true;
        NGUITools.SetActive(OutoffGrid, true);
        NGUITools.SetActive(SendButton, false);
        NGUITools.SetActive(Input, false);
    }

	protected override void CutsomDeActivate()
    {
        base.CutsomDeActivate();
        foreach (var r in RewardObjectsInGrid)
        {
            // OutoffGrid also serves as the parent that holds the unused reward objects.
            r.ObjectToView.transform.parent = OutoffGrid.transform;
            NGUITools.SetActive(r.ObjectToView, false);
        }
    }

}
