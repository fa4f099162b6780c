/*
 * Picks gem colours by a weighted random draw and writes them into board gems, in some cases
 * mapped through a colour-swap dictionary. RandomIndex turns a per-colour weight array into an
 * index into Gem.Colors, and the colour and Set helpers build on it. GenerateNewDelivery decides
 * whether a delivery-spawn tile gets a delivery item by comparing the delivery items on the board
 * with what the first recipe needs. GetColorWithExcluded draws evenly among allowed colours
 * instead of by weight.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Match3
{
	public static class BoardGemGenerator
	{
		/// <summary>
		/// Walks the running total of the weights until it passes the draw; for weights {30,0,70}
		/// and a draw of 45 the total goes 30 then 100, giving index 2. Zero weights are skipped,
		/// and a draw not below the total of all weights falls back to index 0.
		/// </summary>
		public static int RandomIndex(int[] colorsChance)
		{
			var percent = EcRandom.Range(0, LevelSettings.SumOfDefaultColors);
			var prev = 0;

			for (var i = 0; i < colorsChance.Length; i++)
			{
				var colorChance = colorsChance[i];
				if (colorChance == 0)
				{
					continue;
				}

				prev += colorChance;
				if (percent < prev)
				{
					return i;
				}
			}

			return 0;
		}

		public static GemColor GetRandomGemColor(int[] colorsChance)
		{
			var index = RandomIndex(colorsChance);
			return Gem.Colors[index];
		}

		public static GemColor GetRandomSwappedColor(Dictionary<GemColor, GemColor> swapColors, int[] colorsChance)
		{
			var color = GetRandomGemColor(colorsChance);
			// The drawn colour must be a key in swapColors, or the Dictionary indexer throws
			// KeyNotFoundException.
			return swapColors[color];
		}

		public static void SetRandomGem(Gem gem, Dictionary<GemColor, GemColor> swapColors, int[] colorsChance)
		{
			gem.ToNothing();
			gem.GColor = GetRandomSwappedColor(swapColors, colorsChance);
			gem.GType = GemTypes.Base;
		}

		public static void SetRandomGemNoSwapColor(Gem gem, int[] colorsChance)
		{
			gem.GColor = GetRandomGemColor(colorsChance);
		}

		public static void SetRandomColorToGem(Gem gem, Dictionary<GemColor, GemColor> swapColors, int[] colorsChance)
		{
			gem.GColor = GetRandomSwappedColor(swapColors, colorsChance);
		}

		public static bool GenerateNewDelivery(Gem[,] bg, Gem g, Tile tile, List<Tile> spawnDeliveryTiles,
			List<RecipeItem> firstRecipe)
		{
			if (!tile.IsDiliverySpawn)
			{
				return false;
			}

			if (spawnDeliveryTiles.Count == 0)
			{
				return false;
			}

			var curCountDeliveryItems = 0;
			var dicCurCountBoardDeliveryItems = new Dictionary<GemTypes, int>();
			foreach (var t in bg)
			{
				if (!t.IsDelivery())
				{
					continue;
				}

				curCountDeliveryItems++;
				if (dicCurCountBoardDeliveryItems.ContainsKey(t.GType))
				{
					dicCurCountBoardDeliveryItems[t.GType]++;
				}
				else
				{
					dicCurCountBoardDeliveryItems[t.GType] = 1;
				}
			}

			// The board already holds one delivery item per spawn tile, so no new one is made.
			if (curCountDeliveryItems == spawnDeliveryTiles.Count)
			{
				return false;
			}

			var dicCurCountNeedDeliveryItems = new Dictionary<GemTypes, int>();
			foreach (var item in firstRecipe)
			{
				if (item.CountItem <= 0 || !item.ParamItem.IsDelivery())
				{
					continue;
				}

				if (dicCurCountNeedDeliveryItems.ContainsKey(item.ParamItem.GType))
				{
					dicCurCountNeedDeliveryItems[item.ParamItem.GType] += item.CountItem;
				}
				else
				{
					dicCurCountNeedDeliveryItems[item.ParamItem.GType] = item.CountItem;
				}
			}

			// Subtracts what is already on the board from the recipe need; a count may go
			// negative, and the loop below then adds nothing for that type.
			foreach (var pair in dicCurCountBoardDeliveryItems)
			{
				if (dicCurCountNeedDeliveryItems.ContainsKey(pair.Key))
				{
					dicCurCountNeedDeliveryItems[pair.Key] -= pair.Value;
				}
			}

			// Each still-needed item adds one entry, so with 3 needed and 1 on the board a type
			// gets 2 entries and is twice as likely as a type with 1.
			var needCreateDeliveryGems = new List<GemTypes>();
			foreach (var pair in dicCurCountNeedDeliveryItems)
			{
				for (var c = 0; c < pair.Value; c++)
				{
					needCreateDeliveryGems.Add(pair.Key);
				}
			}

			if (needCreateDeliveryGems.Count == 0)
			{
				return false;
			}

			g.ToDelivery(needCreateDeliveryGems[EcRandom.Range(0, needCreateDeliveryGems.Count)]);
			return true;
		}

		/// <summary>
		/// Set Random color only to not defined gems
		/// </summary>
		public static void RandomGemsToNormal(GameController gc)
		{
			RandomGemsToNormal(gc.CurrentBoard, gc.CurLevelSettings.ColorPercents);
		}

		public static void RandomGemsToNormal(Gem[,] board, int[] colorsChance)
		{
			foreach (var gem in board)
			{
				if (gem.GColor == GemColor.RandomColor)
				{
					SetRandomGemNoSwapColor(gem, colorsChance);
				}
				else
				{
					// Gems that already have a colour are marked Immutable.
					gem.Immutable = true;
				}
			}
		}

		private static GemColor GetColorWithExcluded(
			List<GemColor> excludedColors, int[] colorsChance, Dictionary<GemColor, GemColor> swapColors)
		{
			var allowedColors = new List<GemColor>();

			for (var i = 0; i < Gem.Colors.Length; i++)
			{
				// Colours that no swap maps to are added to the caller's excludedColors list, so
				// that list is changed by this call.
				if (!swapColors.ContainsValue(Gem.Colors[i]))
				{
					excludedColors.Add(Gem.Colors[i]);
				}
			}

			for (var i = 0; i < Gem.Colors.Length; i++)
			{
				var color = Gem.Colors[i];
				if (!excludedColors.Contains(color))
				{
					allowedColors.Add(color);
				}
			}

			return allowedColors[EcRandom.Range(0, allowedColors.Count)];
		}

		public static void SetGemColorWithExcludedAndSwapColors(
			Gem gem, List<GemColor> excludedColors, int[] colorsChance, Dictionary<GemColor, GemColor> swapColors)
		{
			var color = GetColorWithExcluded(excludedColors, colorsChance, swapColors);
			gem.GColor = color;
		}
	}
}
