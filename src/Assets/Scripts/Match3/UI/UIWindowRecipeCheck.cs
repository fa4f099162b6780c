/*
 * Shows the current level's recipe items and task text before play, and starts the game when the
 * window closes. LoadReciept copies GameLoader.Instance.CurGC.FirstRecipe into the fixed
 * RecipeView slots, hides the slots left over, writes the localized tasks and sets each slot's
 * done or count look. It runs at Init, on each activation and, in debug builds, on ToggleEditMode.
 * SetWindow picks the hard or simple panel from the level number.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3.UI
{
    public class UIWindowRecipeCheck : SimpleWindow
    {
        public UIGrid GridForRecieptSprites;
        public UILabel TaskLabel;   
        public GameObject SimpleWindow;
        public GameObject HardWindow;

        public List<RecipeView> RecipeItems;

        bool _firstLoad;

        public UIWindowRecipeCheck()
        {
           
        }

        protected override void Init()
        {
            base.Init();

            if (UnityEngine.Debug.isDebugBuild)
            {
                Messenger.AddListener(GameEvents.ToggleEditMode.ToString(), LoadReciept);
            }

            LoadReciept();
        }

        protected override void Destroyed()
        {
            base.Destroyed();
           

            if (UnityEngine.Debug.isDebugBuild)
            {
                Messenger.RemoveListener(GameEvents.ToggleEditMode.ToString(), LoadReciept);
            }
        }

        protected override void CutsomDeActivate()
        {
            base.CutsomDeActivate();

            // Closing the window is what starts the level.
            GameLoader.Instance.StartGame();
        }

        protected override void CutsomActivate()
        {
            base.CutsomActivate();
          

            if (!_firstLoad)
            {
                _firstLoad = true;
            }

            LoadReciept();
            SetWindow();
        }

        private void SetWindow()
        {
            bool isHardWindow = ConfigManager.GetConfig().LevelIsHard( (int)GameLoader.Instance.CurGC.CurLevelSettings.LevelNumber);
            NGUITools.SetActive(HardWindow, isHardWindow);
            NGUITools.SetActive(SimpleWindow, !isHardWindow);
        }

        /// <summary>
        /// One localized line per task id, each followed by a newline including the last. An empty
        /// array gives an empty string.
        /// </summary>
        private string GenerateTaskText(int[] tasks)
        {
            string task = string.Empty;

            foreach (var taskId in tasks)
            {
                task += ScriptLocalization.Get(LK.LevelSelectTaskPrefix + taskId) + "\n";
            }

            return task;
        }

        private void LoadReciept()
        {
            int numberItem = 0;
            foreach (var recipe in GameLoader.Instance.CurGC.FirstRecipe)
            {
                // When there are more recipe entries than slots, the first entry without a slot is
                // removed from FirstRecipe and the loop stops right after Remove, so the changed
                // collection is not enumerated further. Only one entry is dropped per call: 7
                // entries and 5 slots leave 6.
                if (numberItem >= RecipeItems.Count)
                {
                    GameLoader.Instance.CurGC.FirstRecipe.Remove(recipe);
                    break;
                }
                RecipeItems[numberItem].RecieptSprite.spriteName = recipe.ParamItem.GetViewName(false);
                RecipeItems[numberItem].CurCount = recipe.CountItem;
                NGUITools.SetActive(RecipeItems[numberItem].gameObject, true);

                numberItem ++;
            }

            for (int i = numberItem; i < RecipeItems.Count; i++)
            {
                NGUITools.SetActive(RecipeItems[i].gameObject, false);
            }
         
            TaskLabel.text = GenerateTaskText(GameLoader.Instance.CurGC.CurLevelSettings.TaskIds);
            UpdateCountViewAll();
            // Tells the NGUI grid to lay out the shown slots again.
            GridForRecieptSprites.repositionNow = true;
        }

        private void UpdateCountViewAll()
        {
            foreach (var item in RecipeItems)
            {
                UpdateCountView(item);
            }
        }

        /// <summary>
        /// A count below 1 shows the done look with an empty label; otherwise it shows the not-done
        /// look and the number. Slots without a DoneView only get their label changed.
        /// </summary>
        private void UpdateCountView(RecipeView item)
        {
            if (item.CurCount < 1)
            {
                if (item.DoneView != null)
                {
                    NGUITools.SetActive(item.DoneView, true);
                    NGUITools.SetActive(item.NotDoneView, false);
                }
                item.RecieptLabel.text = string.Empty;
            }
            else
            {
                if (item.DoneView != null)
                {
                    NGUITools.SetActive(item.DoneView, false);
                    NGUITools.SetActive(item.NotDoneView, true);
                }
                item.RecieptLabel.text = item.CurCount.ToString();
            }
        }
    }
}
