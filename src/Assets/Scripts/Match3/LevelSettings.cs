/*
 * Serializable data for one match-3 level: board and tiles, game type, limits, recipes, star
 * thresholds, spawn settings, and the skills and busters on offer. GenerateDefault fills a
 * starting level. UpdateTasks derives TaskIds from the game type and recipe. ToString and ToHash
 * render the settings as text. GetLightSettingsForMenu wraps a few fields in a LevelSettingLight
 * that shares them with this level.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SelriRex;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    [Serializable]
    public class LevelSettings
    {
        /// <summary>
        /// Six shares of 20; SumOfDefaultColors holds their total, 120.
        /// </summary>
        public static int[] DefaultColorPercentage = {20,20,20,20,20,20};
        public static int SumOfDefaultColors = 120;

        public ObscuredInt LevelNumber;

        public ObscuredInt SecondId;

        public string HashLevel;

        public Tile[,] Tiles;

        public Gem[,] BoardGems;

        public GameTypes TypeGame;

        public int TurnsInRow;

        public ObscuredInt TurnToLoose;

        public ObscuredFloat TimeToLoose;

        public ObscuredInt ScoreNeeded;

        public List<RecipeItem> Recipe;
        public List<RecipeItem> RecipeSecond;

        public List<CoordinatsPair> LevelButterflys = new List<CoordinatsPair>();

        public ObscuredInt[] ScoreCountToStars;

        public int[] TaskIds;        

        public Characters3D Char1;
        public Characters3D Char2;

        public int CountWoolfsToSwapn;

        public int[] ColorPercents;


        public ThiefItem ButterflySpawnRate = new ThiefItem();
        public List<Gem> ListFirstButterflys = new List<Gem>();
        public List<Gem> ListFirstGems = new List<Gem>();
        public List<Gem> ListStickingBusters = new List<Gem>();
        public int StickingBustersRepeatability = -1;

        public List<int> CoordsOfChests;

        public List<Skills> SkillsOnLevel = new List<Skills>();
        public List<Busters> BustersOnLevel = new List<Busters>();
        public int TimerBombPercent;
        public int TimerBombMin;
        public int TimerBombMax;
        /// <summary>
        /// Gives the level number alone when SecondId is 0, otherwise both joined by an underscore,
        /// so level 7 with SecondId 3 yields "7_3".
        /// </summary>
        public string GelLevelId()
        {
            if ((int) SecondId == 0)
            {
                return LevelNumber.ToString();
            }
            return LevelNumber + "_" + SecondId;
        }


        /// <summary>
        /// Rebuilds TaskIds from scratch: ID 10 for the ByAIRecipeAI type, then one ID per recipe
        /// gem type, each added only once. IDs keep the order they were first added, so a
        /// ByReceptTurn recipe holding a Base gem, then a Hunny gem, gives [0, 1]. Recipe must not
        /// be null.
        /// </summary>
        public void UpdateTasks()
        {
            var newTask = new List<int>();

            if(TypeGame == GameTypes.ByAIRecipeAI && !newTask.Contains(10)){
                newTask.Add(10);
            }

            foreach (RecipeItem rit in Recipe)
            {
                if(rit.ParamItem.GType == GemTypes.Thief && !newTask.Contains(3)){
                    newTask.Add(3);
                }

                if(rit.ParamItem.GType == GemTypes.Chocolate && !newTask.Contains(8)){
                    newTask.Add(8);
                }

                if(rit.ParamItem.GType == GemTypes.Ponchik && !newTask.Contains(4)){
                    newTask.Add(4);
                }

                if(rit.ParamItem.GType == GemTypes.Hunny && !newTask.Contains(1)){
                    newTask.Add(1);
                }

                if(rit.ParamItem.IsDelivery() && !newTask.Contains(2)){
                    newTask.Add(2);
                }

                if(rit.ParamItem.GType == GemTypes.Ice1 && !newTask.Contains(11)){
                    newTask.Add(11);
                }

                if(rit.ParamItem.GType == GemTypes.Base && !newTask.Contains(0)){
                    newTask.Add(0);
                }

                // DoubleRow reuses ID 4, the same as Ponchik, so a recipe with both still yields a
                // single 4.
                if(rit.ParamItem.GType == GemTypes.DoubleRow && !newTask.Contains(4)){
                    newTask.Add(4);
                }

                if (rit.ParamItem.GType == GemTypes.Food && !newTask.Contains(12))
                {
                    newTask.Add(12);
                }         
                
                if (rit.ParamItem.GType == GemTypes.TimerBomb && !newTask.Contains(13))
                {
                    newTask.Add(13);
                }
            }

            TaskIds = newTask.ToArray();
        }

        public void SetDefaultColorPercent()
        {
            // Assigns the shared static array itself, so writing into ColorPercents also changes
            // the default for every level.
            ColorPercents = DefaultColorPercentage;
        }
        /// <summary>
        /// Sets a 20-turn ByReceptTurn level with two four-item recipes of ten base gems each and
        /// three star thresholds. The skill and buster lists are the shared GemVisualConfig lists,
        /// not copies. ScoreNeeded, BoardGems and Tiles are left as they were.
        /// </summary>
        public void GenerateDefault()
        {
            // One-element array holding 0, the ID UpdateTasks gives Base gems.
            TaskIds = new int[1];

            Char1 = Characters3D.Masha;
            Char2 = Characters3D.None;
            TypeGame = GameTypes.ByReceptTurn;
            TurnToLoose = 20;
            TimeToLoose = 5;

            SetDefaultColorPercent();

            SkillsOnLevel = GemVisualConfig.DefaultSkills;
            BustersOnLevel = GemVisualConfig.DefaultBusters;

            Recipe = new List<RecipeItem>
            {
                new RecipeItem
                {
                    ParamItem = new Gem()
                    {
                        GType = GemTypes.Base,
                        GColor = GemColor.Color5
                    },
                    CountItem = 10
                },
                new RecipeItem
                {
                    ParamItem = new Gem()
                    {
                        GType = GemTypes.Base,
                        GColor = GemColor.Color2
                    },
                    CountItem = 10
                },
                new RecipeItem
                {
                    ParamItem = new Gem()
                    {
                        GType = GemTypes.Base,
                        GColor = GemColor.Color3
                    },
                    CountItem = 10
                },
                new RecipeItem
                {
                    ParamItem = new Gem()
                    {
                        GType = GemTypes.Base,
                        GColor = GemColor.Color4
                    },
                    CountItem = 10
                }
            };

            // Same contents as Recipe but built from separate objects, so editing one list's gems
            // leaves the other unchanged.
            RecipeSecond = new List<RecipeItem>
            {
                new RecipeItem
                {
                    ParamItem = new Gem()
                    {
                        GType = GemTypes.Base,
                        GColor = GemColor.Color5
                    },
                    CountItem = 10
                },
                new RecipeItem
                {
                    ParamItem = new Gem()
                    {
                        GType = GemTypes.Base,
                        GColor = GemColor.Color2
                    },
                    CountItem = 10
                },
                new RecipeItem
                {
                    ParamItem = new Gem()
                    {
                        GType = GemTypes.Base,
                        GColor = GemColor.Color3
                    },
                    CountItem = 10
                },
                new RecipeItem
                {
                    ParamItem = new Gem()
                    {
                        GType = GemTypes.Base,
                        GColor = GemColor.Color4
                    },
                    CountItem = 10
                }
            };

            LevelButterflys = new List<CoordinatsPair>();
            // Three thresholds; ToString and MassEditMonobehPart read indices 0 to 2.
            ScoreCountToStars = new ObscuredInt[] {100, 200, 400};
            CountWoolfsToSwapn = 0;
        }

        public LevelSettingLight GetLightSettingsForMenu()
        {
            var light = new LevelSettingLight(this);
            return light;
        }

        /// <summary>
        /// Format argument 0, the task IDs, is placed last in the text; the recipe and star parts
        /// are built by concatenation beforehand.
        /// </summary>
        public override string ToString()
        {
            string rec = "----recipe----\n";
            foreach (RecipeItem recipeItem in Recipe)
            {
                rec += recipeItem + "\n";
            }

            string st = "---starscore---";

            foreach (ObscuredInt s in ScoreCountToStars)
            {
                st += s + "\n";
            }

            string tasks = SelriRex.CollectionHelpers.ArrayToString(TaskIds);
            return
                string.Format(
                    "TypeGame {1}\n TurnToLoose {2}\n TimeToLoose {3}\n ScoreNeeded {4}\n Recipe {5}\n ScoreCountToStars {6}\n Task {0}\n",
                    tasks, TypeGame, TurnToLoose, TimeToLoose, ScoreNeeded,
                    rec, st);
        }

        /// <summary>
        /// Renders level number, board size and contents, game type, limits, recipe, star
        /// thresholds and color percents; SecondId and Tiles are not part of it. BoardGems must be
        /// set, or GetLength throws.
        /// </summary>
        public string ToHash()
        {
            return
            string.Format(
                "id {10} Size {7} {8} TypeGame {1}\n TurnToLoose {2}\n TimeToLoose {3}\n ScoreNeeded {4}\n Recipe {5}\n ScoreCountToStars {6}\n Map{9}\n Percent{11}",
                string.Empty, TypeGame, TurnToLoose, TimeToLoose, ScoreNeeded,
                Recipe.ListToString("\n"), ScoreCountToStars.ArrayToString(), 
                BoardGems.GetLength(0),BoardGems.GetLength(1), BoardGems.MatrixToString(),
                LevelNumber, ColorPercents.ArrayToString());
        }

    }

    /// <summary>
    /// Menu-side subset of a level: busters, task IDs and hash. The constructor copies references,
    /// so the list and array stay shared with the source LevelSettings.
    /// </summary>
    [Serializable]
    public class LevelSettingLight
    {
        public List<Busters> BustersOnLevel;

        public string HashLevel;
        public int[] TaskIds;


        public LevelSettingLight()
        {
            
        }

        public LevelSettingLight(LevelSettings ls)
        {
            BustersOnLevel = ls.BustersOnLevel;
            TaskIds = ls.TaskIds;
            HashLevel = ls.HashLevel;
        }
    }
}
