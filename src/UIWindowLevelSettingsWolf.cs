/*
 * Edits the wolf count, per-color spawn percentages and the timer-bomb settings of the open level,
 * writing straight into the live LevelSettings. Each handler parses or adjusts one value, clamps
 * it to its range, and calls UpdateView, which rewrites every input from the settings. The color
 * percentages are expected to add up to 120; their sum is shown in green when it does and in red
 * otherwise.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;

public class UIWindowLevelSettingsWolf : UIWindowAdmins
{
	public UILabel WolfsSpawnCount;
	public UILabel SumOfColorSpawn;
	public UIInput[] ColorInputs;
	public UIInput MinTimeBomb;
	public UIInput MaxTimeBomb;
	public UIInput
	PercentTimeBomb;

	private LevelSettings _lvlSettings;

	protected override void CutsomActivate()
	{
		base.CutsomActivate();
		_lvlSettings = GameLoader.Instance.CurGC.CurLevelSettings;
		UpdateView();
	}

	public void ChangeWolfsCount(int num)
	{
		// The count is clamped at 0, so zero wolves is allowed.
		_lvlSettings.CountWoolfsToSwapn += num;
		if (_lvlSettings.CountWoolfsToSwapn < 0)
		{
			_lvlSettings.CountWoolfsToSwapn = 0;
		}
		UpdateView();
	}

	private void UpdateView()
	{
		if (!IsActive)
		{
			return;
		}
		WolfsSpawnCount.text = _lvlSettings.CountWoolfsToSwapn.ToString();
		// Missing or empty percentages are filled with defaults before use; ColorInputs must have
		// at least as many entries as the resulting array.
		if (_lvlSettings.ColorPercents == null || _lvlSettings.ColorPercents.Length == 0)
		{
			_lvlSettings.SetDefaultColorPercent();
		}
		int summ = 0;
		for (int i = 0; i < _lvlSettings.ColorPercents.Length; i++)
		{
			int num = _lvlSettings.ColorPercents[i];
			ColorInputs[i].value = num.ToString();
			summ += num;
		}
		PercentTimeBomb.value = _lvlSettings.TimerBombPercent.ToString();
		MinTimeBomb.value = _lvlSettings.TimerBombMin.ToString();
		MaxTimeBomb.value = _lvlSettings.TimerBombMax.ToString();
		SumOfColorSpawn.text = summ.ToString();
		// Only an exact total of 120 counts as valid.
		SumOfColorSpawn.color = summ == 120 ? Color.green : Color.red;
	}

	public void SetColor(UIInput input)
	{
		int count;
		if (!int.TryParse(input.value, out count))
		{
			return;
		}
		// An input that is not in ColorInputs gives index 0.
		int index = FindIndex(input);
		_lvlSettings.ColorPercents[index] = count;
		UpdateView();
	}
	
	public void SetMinTimer(UIInput input)
	{
		int count;
		if (!int.TryParse(input.value, out count))
		{
			return;
		}
		if (count < 0)
		{
			count = 0;
		}
		// Both timer bounds are clamped to 0..25 each, with no check between min and max.
		if (count > 25)
		{
			count = 25;
		}
		_lvlSettings.TimerBombMin = count;
		UpdateView();
	}

	public void SetMaxTimer(UIInput input)
	{
		int count;
		if (!int.TryParse(input.value, out count))
		{
			return;
		}
		if (count < 0)
		{
			count = 0;
		}
		if (count > 25)
		{
			count = 25;
		}
		_lvlSettings.TimerBombMax = count;
		UpdateView();
	}

	public void SetPercentTimer(UIInput input)
	{
		int count;
		if (!int.TryParse(input.value, out count))
		{
			return;
		}
		if (count < 0)
		{
			count = 0;
		}
		if (count > 100)
		{
			count = 100;
		}
		_lvlSettings.TimerBombPercent = count;
		UpdateView();
	}
	/// <summary>
	/// Spreads 120 evenly over the colors that are currently above zero, leaving zero colors at
	/// zero. Integer division means 3 colors get 40 each (sum 120), but 7 get 17 each (sum 119,
	/// shown red). With no positive colors nothing changes and no division happens.
	/// </summary>
	public void SetEqualParts()
	{
		List<int> indexes = new List<int>();
		for (int i = 0; i < _lvlSettings.ColorPercents.Length; i++)
		{
			int num = _lvlSettings.ColorPercents[i];
			if (num > 0)
			{
				indexes.Add(i);
			}
		}
		foreach (int t in indexes)
		{
			_lvlSettings.ColorPercents[t] = 120 / indexes.Count;
		}
		UpdateView();
	}
	
	private int FindIndex(UIInput input)
	{
		for (int i = 0; i < ColorInputs.Length; i++)
		{
			UIInput ip = ColorInputs[i];
			if (ip == input)
			{
				return i;
			}
		}
		return 0;
	}
}
