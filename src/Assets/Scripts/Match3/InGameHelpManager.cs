/*
 * Steps a help window through pages 0 to MaxStage. Each page shows a sprite and a localized text
 * numbered from 1 and fills the current page's dot; the button advances and, on the last page,
 * closes the window.
 */
using Assets.Scripts.Match3;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    public class InGameHelpManager : SimpleWindow
    {
        public UISprite DescriptionSprite;
        public UILabel DescriptionLabel;
        public UILabel ButtonLabel;
        public UISprite[] StageDots;

        public int CurrentStage;
        public string SpriteNamePrefix = "HELP_";
        public int MaxStage = 5;

        protected override void CutsomActivate()
        {
            CurrentStage = 0;
            InitializeStage(CurrentStage);
        }

        public void NextStage()
        {
            // With MaxStage 5 there are six pages, HELP_1 to HELP_6; pressing on page 5
            // deactivates instead of advancing.
            if (CurrentStage != MaxStage)
            {
                CurrentStage++;
                InitializeStage(CurrentStage);
            }
            else
            {
                Deactivate();
            }
        }

        void InitializeStage(int stageNumber)
        {
            if (stageNumber == MaxStage)
            {
                ButtonLabel.text = ScriptLocalization.Get(LK.TutorialWindowHelpReturn);
            }

            DescriptionSprite.spriteName = SpriteNamePrefix + (stageNumber + 1);
            DescriptionLabel.text = ScriptLocalization.Get(LK.TutorialWindowHelpDesckPrefix + (stageNumber + 1));
            SetStageDots(stageNumber);
        }

        void SetStageDots(int stageNumber)
        {
            for (int i = 0; i < StageDots.Length; i++)
            {
                // Only the dot whose index equals the stage is filled; a stage past the end of the
                // array fills none.
                StageDots[i].spriteName = i == stageNumber ? "PAGE_FULL" : "PAGE_EMPTY";
            }
        }
    }
}
