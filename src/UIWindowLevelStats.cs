/*
 * Builds a count of how often each visual element appears in the current level and shows one grid
 * entry per distinct name. Spawn reads the controller's live gem board and its tile board. It adds
 * gem view names and the three tile layer names into a single dictionary, so equal names from
 * different sources share one count. The dictionary and the grid are cleared first, so repeated
 * calls do not add to earlier results.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;
public class UIWindowLevelStats : UIWindowAdmins
{
	public UIGrid Grid;
	public GameObject PrefabOfElement;
	/// <summary>
	/// Keyed by view or sprite name; the value is the number of cells that produced that name.
	/// </summary>
	private readonly Dictionary<string,int> _nameElements = new Dictionary<string, int>();

	protected override void CutsomActivate()
	{
		base.CutsomActivate();

		Spawn();
	}

	public void Spawn()
	{
		_nameElements.Clear();
		TormenexStatic.DestroyChildrens(Grid.transform);
		//Gems
		{
			Gem gem;
			// Each gem adds one to its name; on a 5x5 board the gem counts add up to 25.
			Gem[,] gems = GameLoader.Instance.CurGC.CurrentBoard;
			int x = gems.GetLength(0);
			int y = gems.GetLength(1);
			for (int i = 0; i < x; i++)
			{
				for (int j = 0; j < y; j++)
				{
					gem = gems[i, j];
					var name = gem.GetViewName();
					if (_nameElements.ContainsKey(name))
					{
						_nameElements[name]++;
					}
					else
					{
						_nameElements[name] = 1;
					}
				}
			}
		}
		//Tiles
		{
			Tile tile;
			// Every tile is counted once per layer in the passes below, so a 5x5 tile board adds
			// 75 to the totals.
			Tile[,] tiles = GameLoader.Instance.CurGC.CurTiles;
			int x = tiles.GetLength(0);
			int y = tiles.GetLength(1);
			for (int i = 0; i < x; i++)
			{
				for (int j = 0; j < y; j++)
				{
					tile = tiles[i, j];
					var name = tile.GetViewName();
					if (_nameElements.ContainsKey(name))
					{
						_nameElements[name]++;
					}
					else
					{
						_nameElements[name] = 1;
					}
				}
			}
		}
		//Tiles2
		{
			Tile tile;
			Tile[,] tiles = GameLoader.Instance.CurGC.CurTiles;
			int x = tiles.GetLength(0);
			int y = tiles.GetLength(1);
			for (int i = 0; i < x; i++)
			{
				for (int j = 0; j < y; j++)
				{
					tile = tiles[i, j];
					var name = tile.GetViewNameLayer2();
					if (_nameElements.ContainsKey(name))
					{
						_nameElements[name]++;
					}
					else
					{
						_nameElements[name] = 1;
					}
				}
			}
		}
		//Tiles3
		{
			Tile tile;
			Tile[,] tiles = GameLoader.Instance.CurGC.CurTiles;
			int x = tiles.GetLength(0);
			int y = tiles.GetLength(1);
			for (int i = 0; i < x; i++)
			{
				for (int j = 0; j < y; j++)
				{
					tile = tiles[i, j];
					string name = tile.GetViewNameLayer3();
					if (_nameElements.ContainsKey(name))
					{
						_nameElements[name]++;
					}
					else
					{
						_nameElements[name] = 1;
					}
				}
			}
		}
		foreach (KeyValuePair<string, int> pair in _nameElements)
		{
			// The key is used as the sprite name and as the label text, so the names must match
			// sprite names in the atlas for the icon to show.
			GameObject go = TormenexStatic.InstantiateInParent(PrefabOfElement, Grid.transform);
			CountElement el = go.GetComponent<CountElement>();
			el.SpriteView.spriteName = pair.Key;
			el.NameLabel.text = pair.Key;
			el.CountLabel.text = pair.Value.ToString();
		}
		Grid.repositionNow = true;
		Grid.Reposition();
	}
}
