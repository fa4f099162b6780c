/*
 * Lists the level's remaining recipe goals and sells a recharge of the timer bombs for money.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;

public class UIWindowTimerBomb : SimpleWindow
{
	public RecipeView[] Reciepts;
	public UIGrid RecipeGrid;
	public UILabel RechargePrice;
	 
	protected override void CutsomActivate()
	{
		UpdateView();
	}

	private void UpdateView()
	{
		var numCur = 0;
		foreach (RecipeItem c in GameLoader.Instance.CurGC.FirstRecipe)
		{
			if (numCur >= Reciepts.Length)
			{
				// Recipe entries beyond the available views are dropped from FirstRecipe; the
				// break right after Remove keeps the changed list from being enumerated further.
				GameLoader.Instance.CurGC.FirstRecipe.Remove(c);
				break;
			}
			Reciepts[numCur].RecieptSprite.spriteName = c.ParamItem.GetViewName(false);
			// Red while items remain and black at zero; a settings count of 10 with 3 left shows
			// 7/10.
			Reciepts[numCur].RecieptLabel.text = (c.CountItem == 0 ? "[000000]" : "[FF0000]") +
			                                     (GameLoader.Instance.CurGC.CurLevelSettings.Recipe[numCur].CountItem - c.CountItem) + "[-][000000]/" +
			                                     GameLoader.Instance.CurGC.CurLevelSettings.Recipe[numCur].CountItem + "[-]";
			NGUITools.SetActive(Reciepts[numCur].gameObject, true);
			numCur += 1;
		}
		for (var i = numCur; i < Reciepts.Length; i++)
		{
			NGUITools.SetActive(Reciepts[i].gameObject, false);
		}
		RecipeGrid.repositionNow = true;
		RecipeGrid.Reposition();
	}

	public void BuyRecharge()
	{
		// On a successful purchase the timers recharge, the window closes and the board resumes
		// through the destroy state and animations; otherwise the money shop opens.
		if (CurrencyController.Instance.BuyRechargeTimeBombs())
		{
			BoardTimerBomb.RechargeBombTimers(GameLoader.Instance.CurGC);
			DeactivateThis();
			GameLoader.Instance.CurGC.RundDestroy(GameState.InDestroyAnimation);
			BoardVisualController.Instance.StartAnimations();
		}
		else
		{
			WindowManager.instance.OpenWindow(WindowNames.BuyMoney);
		}
		
	}
}
