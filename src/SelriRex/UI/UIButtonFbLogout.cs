/*
 * Button logic that calls FbController.Instance.Logout when used and does nothing while this
 * component is disabled.
 */
using UnityEngine;
using SelriRex;


namespace SelriRex.UI
{
	public class UIButtonFbLogout : MonoBehaviour, IDoLogic
	{
		public int PriorityOrder = 10;
		public int Priority { get { return PriorityOrder; } set { PriorityOrder = value; } }

		public void DoLogic()
		{
			if(!enabled)
				return;
			FbController.Instance.Logout();
		}
	}
}
