/*
 * Static helpers over recipe lists, where each RecipeItem pairs a gem pattern with the count still
 * needed. CopyRecipe makes copies that share no RecipeItem or Gem objects with the source. The
 * count and done checks only read those counts. CheckInRecipe matches one destroyed gem against
 * the first unfinished item that accepts it, and can decrement that item.
 * RecipeUpdateByDestoyedGems sends each destroyed gem through CheckInRecipe with changes applied,
 * plus a Hunny-typed gem when the board check reports one. RandomizeColors rewrites item colors in
 * place through a mapping.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;

/// <summary>
/// Recipe action, like adding gems, updating, creating
/// </summary>
namespace Assets.Scripts.Match3
{
    public static class RecipeHelper
    {
        /// <summary>
        /// Builds a new RecipeItem and a new Gem for each entry, filled by CopyProperties, so
        /// changing the copy's counts leaves the source alone. A null list gives null and an empty
        /// list gives an empty one.
        /// </summary>
        public static List<RecipeItem> CopyRecipe(List<RecipeItem> recipes)
        {
            if (recipes == null)
            {
                return null;
            }
            var newRecipes = new List<RecipeItem>();
            foreach(var recipe in recipes)
            {
                var pr = new Gem();
                pr.CopyProperties(recipe.ParamItem);
                var item = new RecipeItem();
                item.ParamItem = pr;
                item.CountItem = recipe.CountItem;
                newRecipes.Add(item);
            }
            return newRecipes;
        }

        /// <summary>
        /// Adds up CountItem over a non-null list; an empty list gives 0. Example: counts 3, 0 and
        /// 2 give 5.
        /// </summary>
        public static int CountItemsInRecipe(List<RecipeItem> recipe)
        {
            int count = 0;
            foreach (var item in recipe) count += item.CountItem;

            return count;
        }

        /// <summary>
        /// Is All Recipe Complete
        /// </summary>
        /// <returns><c>true</c>, if done was recipeed, <c>false</c> otherwise.</returns>
        public static bool RecipeIsDone(List<RecipeItem> recipe)
        {
			// An item is finished when its count is zero or below, so an empty list counts as
			// done.
			foreach (var r in recipe)
			        if (r.CountItem > 0) return false;
			return true;
        }

        public static void RecipeUpdateByDestoyedGems(Tile[,] boardTiles, List<RecipeItem> recipe, List<Gem> destroyedGems)
        {
            var name = string.Empty;
            // Gems are handled in list order, and each match takes the first open item that
            // accepts it. Where several items could match, this order decides which ones fill
            // first.
            foreach (var t in destroyedGems)
            {
                // Check Hunny Pots
                if (BoardMathController.CheckGemOnHunny(boardTiles, t, true))
                {
                    // For a gem on a Hunny pot, a fresh gem with TypeOnDestroy Hunny is checked
                    // first, so one destroyed gem can decrement two recipe items.
                    var hunny = new Gem { TypeOnDestroy = GemTypes.Hunny };
                    CheckInRecipe(recipe, hunny,out name, true);
                }
                // Check Gem
                CheckInRecipe(recipe, t, out name, true);
            }
        }

        /// <summary>
        /// Walks the items in order, skips finished ones, and returns on the first rule that
        /// matches. The rules are: same type with the same or any color, DoubleRow taking Col or
        /// Row gems, TimerBomb taking any gem with a positive Timer, and Base taking special gems
        /// of the same or any color. On a match it sets name for display and decrements that one
        /// item only when applyToRecipe is set. Example: a TimerBomb item with count 2 and a Base
        /// gem with Timer 3 match, and the count becomes 1.
        /// </summary>
        public static bool CheckInRecipe(List<RecipeItem> recipe, Gem gem, out string name, bool applyToRecipe = false)
        {
            name = string.Empty;
            foreach (var t in recipe)
            {
                // Finished items never match, so the gem moves on to the next item that still
                // needs its kind.
                if (t.CountItem <= 0) continue;
                // Check for each type for coincidences
                if (t.ParamItem.GType == gem.TypeOnDestroy)
                {
                    // When the type matches but the color is neither the gem's own color nor
                    // AnyColor, the gem is still tried against the other rules for this item.
                    if (t.ParamItem.GColor == gem.ColorOnDestroy)
                    {
                        name = gem.GetViewName(true);
                        if (applyToRecipe)
                            t.CountItem--;
                        return true;
                    }
                    if (t.ParamItem.GColor == GemColor.AnyColor)
                    {
                        name = gem.NameByType(GemColor.AnyColor, gem.TypeOnDestroy);
                        if (applyToRecipe)
                            t.CountItem--;
                        return true;
                    }
                }

                // A DoubleRow item takes a gem destroyed as either Col or Row, whatever its color.
                if (t.ParamItem.GType == GemTypes.DoubleRow)
                    if (gem.TypeOnDestroy == GemTypes.Col || gem.TypeOnDestroy == GemTypes.Row)
                    {
                        name = gem.NameByType(GemColor.AnyColor, GemTypes.DoubleRow);
                        if (applyToRecipe)
                            t.CountItem--;
                        return true;
                    }

                // Timer is read from the gem itself rather than from its on-destroy type, so any
                // gem with a running timer fills a TimerBomb item.
                if (t.ParamItem.GType == GemTypes.TimerBomb&&gem.Timer>0)
                {
                    name = gem.NameByType(GemColor.AnyColor, GemTypes.TimerBomb);
                    if (applyToRecipe)
                        t.CountItem--;
                    return true;
                }
                // Any color for special
                if (t.ParamItem.GType == GemTypes.Base && gem.IsSpecialOnDestroy())
                {
                    // A Base item also takes gems that IsSpecialOnDestroy reports as special. The
                    // reported name is built for the Base type, not for the gem's special type.
                    if (t.ParamItem.GColor == gem.ColorOnDestroy)
                    {
                        name = gem.NameByType(gem.ColorOnDestroy, GemTypes.Base);
                        if (applyToRecipe)
                            t.CountItem--;
                        return true;
                    }
                    if (t.ParamItem.GColor == GemColor.AnyColor)
                    {
                        name = gem.NameByType(GemColor.AnyColor,GemTypes.Base);
                        if (applyToRecipe)
                            t.CountItem--;
                        return true;
                    }
                }
            }
            // Nothing matched, so name stays empty and no count changes.
            return false;
        }

        /// <summary>
        /// Each item's GColor is replaced in place by d[GColor]. A null recipe is ignored, but a
        /// color with no key in d throws KeyNotFoundException. With a mapping from
        /// SessionStackTrace.RandomizeColors, AnyColor maps to itself, so AnyColor items keep it.
        /// </summary>
        public static void RandomizeColors(List<RecipeItem> recipe, Dictionary<GemColor,GemColor> d)
        {
            if (recipe == null) return;
            foreach (var r in recipe)
            {
                var c = r.ParamItem.GColor;
                r.ParamItem.GColor = d[c];
            }

        }

        /// <summary>
        /// True only when some unfinished item needs one particular color: its count is positive,
        /// its gem IsColorful, and its color is not AnyColor.
        /// </summary>
        public static bool CheckHaveRecipColoredGems(List<RecipeItem> recipe)
        {
            foreach (var rec in recipe)
            {
                if (rec.CountItem > 0 && rec.ParamItem.IsColorful() && rec.ParamItem.GColor != GemColor.AnyColor)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
