/*
 * Lets a level editor change the open level's board size, star score thresholds, turn limit,
 * butterfly spawn timing, game type and turns-in-row count. Activation takes the live
 * LevelSettings object from the current game controller and copies the board dimensions into _x
 * and _y. Every handler mutates that shared object at once and then calls UpdateView to push the
 * values back into the widgets. Size changes stay in _x and _y until deactivation, which rebuilds
 * and reloads the level if either dimension changed, or otherwise only repaints it.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;

public class UIWindowLevelSettings : UIWindowAdmins
{
	public UILabel SizeXLabel;
	public UILabel SizeYLabel;
	public UISlider SliderX;
	public UISlider SliderY;
	
	public UILabel InputStart1Label;
	public UIInput InputStart1;
	public UILabel InputStart2Label;
	public UIInput InputStart2;
	public UILabel InputStart3Label;
	public UIInput InputStart3;

	public List<GameTypes> ListGameTypes;
	public List<UIToggle> ListGameTypesToggles;

	public UILabel CurrentTurns;

	public UIInput TunrsInRow;
	
	/// <summary>
	/// The same instance the game controller holds, so every edit below takes effect in the running
	/// level's settings without a separate save step.
	/// </summary>
	private LevelSettings _lvlSettings;
	/// <summary>
	/// Pending board width; it only reaches the settings on deactivation.
	/// </summary>
	private int _x = 5;
	private int _y = 5;
	/// <summary>
	/// Maps each game type to its toggle so a clicked toggle can be turned back into a GameTypes
	/// value.
	/// </summary>
	private readonly Dictionary<GameTypes, UIToggle> _typeToggle = new Dictionary<GameTypes, UIToggle>();

	protected override void CutsomActivate()
	{
		base.CutsomActivate();
		_lvlSettings = GameLoader.Instance.CurGC.CurLevelSettings;
		// Pairs types and toggles by index, so ListGameTypesToggles needs at least as many entries
		// as ListGameTypes; re-activation overwrites the same keys rather than adding duplicates.
		for (int i = 0; i < ListGameTypes.Count; i++)
		{
			GameTypes type = ListGameTypes[i];
			_typeToggle[type] = ListGameTypesToggles[i];
		}
		_x = _lvlSettings.BoardGems.GetLength(0);
		_y = _lvlSettings.BoardGems.GetLength(1);
		UpdateView();
	}

	protected override void CutsomDeActivate()
	{
		base.CutsomDeActivate();
		// A changed dimension makes the old gem and tile arrays unusable. A fresh random board and
		// base tiles of the new size are built, the butterfly coordinates are dropped, and the
		// whole level is reloaded; an unchanged size only needs a repaint.
		if (_lvlSettings.BoardGems.GetLength(0) != _x || _lvlSettings.BoardGems.GetLength(1) != _y)
		{
			_lvlSettings.BoardGems = BoardConvertCopyCreate.CreateBoardWithRandomGems(_x, _y);
			_lvlSettings.Tiles = BoardConvertCopyCreate.CreateBaseTilesBoard(_x, _y);
			_lvlSettings.LevelButterflys = new List<CoordinatsPair>();
			GameLoader.Instance.LoadLevel(_lvlSettings, true);
		}
		else
		{
			GameLoader.Instance.CurGC.RepaintLevel(true);
		}
	}

	public void ChangeFirstSpawnButterfly(int num)
	{
		// SpawnFirstTurn is clamped at 0, so a first spawn on turn zero is allowed.
		_lvlSettings.ButterflySpawnRate.SpawnFirstTurn += num;
		if (_lvlSettings.ButterflySpawnRate.SpawnFirstTurn < 0)
		{
			_lvlSettings.ButterflySpawnRate.SpawnFirstTurn = 0;
		}
		UpdateView();
	}
	public void ChangeSpawnRateButterfly(int num)
	{
		// SpawnRateTurns is kept at 1 or more.
		_lvlSettings.ButterflySpawnRate.SpawnRateTurns += num;
		if (_lvlSettings.ButterflySpawnRate.SpawnRateTurns < 1)
		{
			_lvlSettings.ButterflySpawnRate.SpawnRateTurns = 1;
		}
		UpdateView();
	}

	public void ChangeTurns(int num)
	{
		_lvlSettings.TurnToLoose += num;
		if (_lvlSettings.TurnToLoose < 1)
		{
			_lvlSettings.TurnToLoose = 1;
		}
		UpdateView();
	}
	
	public void SetStarScore(UILabel scoreLabel)
	{
		// The label decides which of the three thresholds is written. Its text must be an integer,
		// because int.Parse throws on anything else.
		if (scoreLabel == InputStart1Label)
		{
			_lvlSettings.ScoreCountToStars[0] = int.Parse(scoreLabel.text);
		}
		if (scoreLabel == InputStart2Label)
		{
			_lvlSettings.ScoreCountToStars[1] = int.Parse(scoreLabel.text);
		}
		if (scoreLabel == InputStart3Label)
		{
			_lvlSettings.ScoreCountToStars[2] = int.Parse(scoreLabel.text);
		}
		UpdateView();
	}

	public void SetSiezeX(float x)
	{
		// Maps the slider's 0..1 range onto widths 4 to 9: 0 gives 4, 0.4 gives (int)2 + 4 = 6, 1
		// gives 9.
		_x = (int) (x * 5) + 4;
		UpdateView();
	}

	public void SetSiezeY(float y)
	{
		_y = (int) (y * 5) + 4;
		UpdateView();
	}

	public void SetNewTypeGame(UIToggle toggle)
	{
		// Only the toggle that was passed in changes the type; an unknown toggle leaves the type
		// as it is but still refreshes the view.
		foreach (KeyValuePair<GameTypes, UIToggle> kVp in _typeToggle)
		{
			if (kVp.Value == toggle)
			{
				_lvlSettings.TypeGame = kVp.Key;
				// The AI-recipe mode needs a second recipe, so if none exists a one-item default
				// is created and also handed to the controller so both stay the same list.
				if (_lvlSettings.TypeGame == GameTypes.ByAIRecipeAI && _lvlSettings.RecipeSecond == null)
				{
					Debug.LogWarning("Setup AI recipe");
					_lvlSettings.RecipeSecond = new List<RecipeItem>
					{
						new RecipeItem {ParamItem = new Gem{GType = GemTypes.Base, GColor = GemColor.Color5}, CountItem = 10},
					};
					GameLoader.Instance.CurGC.SecondRecipe = _lvlSettings.RecipeSecond;
				}
				// Turn-recipe mode uses no second recipe, so it is cleared in the settings and in
				// the controller.
				if (_lvlSettings.TypeGame == GameTypes.ByReceptTurn)
				{
					_lvlSettings.RecipeSecond = null;
					GameLoader.Instance.CurGC.SecondRecipe = _lvlSettings.RecipeSecond;
				}
				_lvlSettings.UpdateTasks();
				
				break;
			}
		}
		UpdateView();
	}

	public void SetRandomFruts()
	{
		Debug.Log("Set Random C");
		// Rerolls random gems first in the settings board, using the level's color percentages,
		// then on the live controller board, and then asks the controller to check the resulting
		// start position.
		BoardGemGenerator.RandomGemsToNormal(_lvlSettings.BoardGems, GameLoader.Instance.CurGC.CurLevelSettings.ColorPercents);
		BoardGemGenerator.RandomGemsToNormal(GameLoader.Instance.CurGC);
		GameLoader.Instance.CurGC.CheckLevelForCorrectStartPosition(0);
	}

	public void SetTurnsInRow(UIInput input)
	{
		int i;
		// Text that is not an integer is ignored; values below 1 become 1. The view is not
		// refreshed here.
		if (!int.TryParse(input.value, out i))
		{
			return;
		}
		if (i < 1)
		{
			i = 1;
		}
		_lvlSettings.TurnsInRow = i;
	}
	
	private void UpdateView()
	{
		// Handlers can fire while the window is hidden; widgets are only touched when it is
		// active.
		if (!IsActive)
		{
			return;
		}
		TunrsInRow.gameObject.SetActive(_lvlSettings.TypeGame == GameTypes.ByAIRecipeAI);
		// A stored zero is raised to 1 in the settings themselves, not only on screen.
		if (_lvlSettings.TurnsInRow == 0)
		{
			_lvlSettings.TurnsInRow = 1;
		}
		TunrsInRow.value = _lvlSettings.TurnsInRow.ToString();
		SizeXLabel.text = _x.ToString();
		SizeYLabel.text = _y.ToString();
		InputStart1.value =_lvlSettings.ScoreCountToStars[0].ToString();
		InputStart1Label.text = _lvlSettings.ScoreCountToStars[0].ToString();
		InputStart2.value = _lvlSettings.ScoreCountToStars[1].ToString();
		InputStart2Label.text = _lvlSettings.ScoreCountToStars[1].ToString();
		InputStart3.value = _lvlSettings.ScoreCountToStars[2].ToString();
		InputStart3Label.text = _lvlSettings.ScoreCountToStars[2].ToString();

		foreach (KeyValuePair<GameTypes, UIToggle> kVp in _typeToggle)
		{
			kVp.Value.Set(kVp.Key == _lvlSettings.TypeGame, true);
		}
		CurrentTurns.text = _lvlSettings.TurnToLoose.ToString();

		// Inverse of SetSiezeX: width 6 gives 0.4. The slider is moved only when it is more than
		// half a step (0.1) away, so a slider already on the right step is left alone.
		if (Math.Abs(SliderX.value - (_x - 4) * 0.2f) > 0.1f)
		{
			SliderX.value = (_x - 4) * 0.2f;
		}
		if (Math.Abs(SliderY.value - (_y - 4) * 0.2f) > 0.1f)
		{
			SliderY.value = (_y - 4) * 0.2f;
		}
	}
}
