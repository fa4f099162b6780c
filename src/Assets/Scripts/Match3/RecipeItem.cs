/*
 * Serializable recipe entry: a gem pattern to collect and how many are still needed.
 */
using System;

namespace Assets.Scripts.Match3
{
    [Serializable]
    public class RecipeItem
    {
        public Gem ParamItem;
        public int CountItem;
        public RecipeItem()
        {
            CountItem = 0;
            // A fresh item holds a Base, Color1 gem at 0,0 with count 0, so ParamItem is not null
            // before it is assigned.
            ParamItem = new Gem(0, 0, GemColor.Color1, GemTypes.Base);
        }

        public override string ToString()
        {
            return ParamItem.GType + " " + ParamItem.GColor + " " + CountItem;
        }
    }
}
