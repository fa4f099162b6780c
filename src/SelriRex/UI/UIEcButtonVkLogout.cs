/*
 * IDoLogic button, listed under NGUI in the component menu, whose DoLogic performs no action,
 * enabled or not.
 */
using UnityEngine;
using SelriRex;

namespace SelriRex.UI
{
	[AddComponentMenu("NGUI/UIEcButtonVkLogout")]
	public class UIEcButtonVkLogout : MonoBehaviour, IDoLogic
	{
		public int PriorityOrder = 10;
		public int Priority { get { return PriorityOrder; } set { PriorityOrder = value; } }
		
		public void DoLogic()
		{
			if(!enabled)
				return;
		}
	}
}
