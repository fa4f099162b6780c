/*
 * Lets the editor choose which skill and which buster sit in each slot of the open level. Each
 * slot is a label whose text holds an enum name; a handler finds the slot index of the label it
 * was given and stores the enum value whose name matches the text. Activation loads the live
 * settings, fills default skill and buster lists when they are empty, and writes the stored values
 * back into the labels.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;
public class UIWindowLevelSkills : SimpleWindow
{
	public List<UIToggle> TaskToggles;

	public List<UILabel> SkillsSelect;
	public List<UILabel> BusterSelect;
	
	private LevelSettings _lvlSettings;
	
	/// <summary>
	/// Candidate values for skill slots; only names in this list are accepted from a label.
	/// </summary>
	private readonly List<Skills> _skillsOnLevel = new List<Skills>
	{
		Skills.SLopata,
		Skills.SKozel,
		Skills.SSvin,
		Skills.SKistochka,
		Skills.SMagicWand,
		Skills.SPanda,
		Skills.None
	};
	private readonly List<Busters> _bustersOnLevel = new List<Busters>
	{
		Busters.BMulticolor,
		Busters.BBlini,
		Busters.BBum,
		Busters.Lock
	};

	/// <summary>
	/// A matching name returns straight away after the slot is stored, so UpdateView only runs when
	/// no slot or name matched.
	/// </summary>
	public void SetSkill(UILabel skilll)
	{
		if (!IsActive)
		{
			return;
		}
		for (int i = 0; i < SkillsSelect.Count; i++)
		{
			UILabel toggle = SkillsSelect[i];
			if (toggle == skilll)
			{
				foreach (Skills type in _skillsOnLevel)
				{
					if (type.ToString() == skilll.text)
					{
						_lvlSettings.SkillsOnLevel[i] = type;
						Debug.Log("NewS " + _lvlSettings.SkillsOnLevel[i]);
						return;
					}
				}
			}
		}
		UpdateView();
	}
	
	public void SetBuster(UILabel buster)
	{
		if (!IsActive)
		{
			return;
		}
		for (int i = 0; i < BusterSelect.Count; i++)
		{
			UILabel toggle = BusterSelect[i];
			if (toggle == buster)
			{
				foreach (Busters type in _bustersOnLevel)
				{
					if (type.ToString() == buster.text)
					{
						_lvlSettings.BustersOnLevel[i] = type;
						return;
					}
				}
			}
		}
		UpdateView();
	}

	protected override void CutsomActivate()
	{
		base.CutsomActivate();
		LoadData();
		UpdateView();
	}

	private void LoadData()
	{
		_lvlSettings = GameLoader.Instance.CurGC.CurLevelSettings;
		// Empty lists get six default skills and three default busters; UpdateView then needs at
		// least SkillsSelect.Count and BusterSelect.Count entries respectively.
		if (_lvlSettings.SkillsOnLevel.Count == 0)
		{
			_lvlSettings.SkillsOnLevel = new List<Skills>()
			{
				Skills.SLopata, Skills.SKozel, Skills.SSvin
				, Skills.SKistochka, Skills.SMagicWand, Skills.SPanda
			};
		}
		if (_lvlSettings.BustersOnLevel.Count == 0)
		{
			_lvlSettings.BustersOnLevel = new List<Busters> { Busters.BMulticolor, Busters.BBlini,Busters.BBum };
		}
	}

	private void UpdateView()
	{
		for (int i = 0; i < SkillsSelect.Count; i++)
		{
			UILabel toggle = SkillsSelect[i];
			toggle.text = _lvlSettings.SkillsOnLevel[i].ToString();
		}
		for (int i = 0; i < BusterSelect.Count; i++)
		{
			UILabel toggle = BusterSelect[i];
			toggle.text = _lvlSettings.BustersOnLevel[i].ToString();
		}
	}
}
