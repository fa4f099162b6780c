/*
 * Static match-3 tables read by other classes: a sprite name per base gem color, a row and column
 * step per direction, default buster and skill lists, two daily reward lists and a build-dependent
 * lifetime value. All are shared mutable statics, so a change made through one reference is seen
 * by every other. LevelSettings.GenerateDefault stores the default lists in a level by reference.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    public static class GemVisualConfig  
    {
        public static Dictionary<GemColor, string> BaseSpriteNames = new Dictionary<GemColor, string>
        {
            { GemColor.Color1, "SimpleCandyBlueA" },
            { GemColor.Color2, "SimpleCandyGreenA" },
            { GemColor.Color3, "SimpleCandyOrangeA" },
            { GemColor.Color4, "SimpleCandyPurpleA" },
            { GemColor.Color5, "SimpleCandyRedA" }
        };
        
        /// <summary>
        /// Each value is {row delta, column delta}, with the first index as the row, as GemsCreator
        /// lays boards out one first index per grid line; from cell (3, 4), Right leads to (3, 5)
        /// and Up to (2, 4).
        /// </summary>
        static Dictionary<Direct,int[]> DirectOffset = new Dictionary<Direct,int[]>
        {
            { Direct.Up, new[] { -1, 0} },
            { Direct.Down, new[] { 1, 0} },
            { Direct.Left, new[] { 0, -1} },
            { Direct.Right, new[] { 0, 1} },
        };
            
        /// <summary>
        /// Returns the stored array itself, so a caller writing into it changes that direction for
        /// every later lookup; a direction with no entry throws KeyNotFoundException.
        /// </summary>
        public static int[] GetOffsetByDirect(Direct direct)
        {
            return DirectOffset[direct];
        }

        public static int TimeLifeReturn
        {
            get { return Debug.isDebugBuild ? 60 : 600; }
        }

        public static List<Busters> DefaultBusters = new List<Busters>()
        {
            Busters.BBum,Busters.BBlini,Busters.BMulticolor
        };

        public static List<Skills> DefaultSkills = new List<Skills>()
        {
            Skills.SLopata,Skills.SKozel,Skills.SSvin,
            Skills.SKistochka,Skills.SMagicWand,Skills.SPanda
        };

        /// <summary>
        /// Daily base rewards, one entry per position; the one-argument RewardItem form gives an
        /// amount of one.
        /// </summary>
        public static List<RewardItem> DailyBaseRewardsList = new List<RewardItem>
        {
new RewardItem(Skills.SLopata), 
new RewardItem(Busters.BBum), 
new RewardItem(Busters.BBlini,2) , 
    new RewardItem(Busters.BBum,2), 
new RewardItem(Skills.SSvin), 
    new RewardItem(Busters.BMulticolor,2), 
new RewardItem(Skills.SKozel), 
    new RewardItem(Busters.BBum,2), 
new RewardItem(Busters.BBlini,2), 
new RewardItem(Skills.SLopata), 
new RewardItem(Busters.BMulticolor), 
    new RewardItem(Busters.BBlini,2), 
new RewardItem(Busters.BBum,2), 
new RewardItem(Skills.SSvin), 
new RewardItem(Skills.SLopata), 
    new RewardItem(Busters.BBlini,2), 
new RewardItem(Skills.SKistochka), 
    new RewardItem(Busters.BMulticolor), 
    new RewardItem(Busters.BBum,2), 
new RewardItem(Skills.SLopata), 
new RewardItem(Skills.SMagicWand)
        };

        /// <summary>
        /// Four entries, kept apart from the 21-entry base list above.
        /// </summary>
        public static List<RewardItem> DailyRowRewardsList = new List<RewardItem>
        {
new RewardItem(Skills.SMagicWand), 
new RewardItem(Skills.SKozel), 
new RewardItem(Skills.SSvin), 
new RewardItem(Skills.SKistochka)
        };

    }
}
