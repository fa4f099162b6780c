/*
 * An in-game multi-stage tutorial. GameStart runs TutorStart, which for an unfinished tutorial
 * locks the UI through TutorLoader and shows stage 0, limiting the board to that stage's SwapMove.
 * Each InDestroyAnimation records and advances the stage and finishes after the last one, and each
 * CanMove shows the current stage. The first skill selection advances one stage, and activating
 * any skill on a gem completes the whole tutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Match3;

public class TutorIngameGameCollect : TutorBase
{
    public List<GameCollectTutor> StageTutors;
    void Awake()
    {
        Messenger.AddListener(GameEvents.GameStart.ToString(), TutorStart);
        Messenger.AddListener<GameState>(GameEvents.ChangeGameState.ToString(), ChangeGameStateLogic);

        Messenger.AddListener<Skills>(GameEvents.SelectSkill.ToString(), SelectSkill);

        Messenger.AddListener<Skills, CoordinatsPair>(GameEvents.SkillActivateOnGem.ToString(), UseSkill);
    }

    /// <summary>
    /// Only the first non-None skill selection advances a stage; later selections are ignored.
    /// </summary>
    bool _isSelect;

    void SelectSkill(Skills skillName)
    {
        if (skillName != Skills.None)
        {
            if (!_isSelect)
            {
                _isSelect = true;
                base.CloseInfoStage();
            }
        }
    }


    void UseSkill(Skills skillName, CoordinatsPair coordinates)
    {
        // Completes at once whatever the current stage is, using TutorBase's completion path.
        base.TutorIsComplite();

    }

    void OnDestroy()
    {
        Messenger.RemoveListener(GameEvents.GameStart.ToString(), TutorStart);
        Messenger.RemoveListener<GameState>(GameEvents.ChangeGameState.ToString(), ChangeGameStateLogic);

        Messenger.RemoveListener<Skills>(GameEvents.SelectSkill.ToString(), SelectSkill);

        Messenger.RemoveListener<Skills, CoordinatsPair>(GameEvents.SkillActivateOnGem.ToString(), UseSkill);

    }

    protected override void TutorStart()
    {
        base.TutorStart();

        // A finished tutorial returned early from TutorStart (not started, object disabled), so
        // stage 0 is shown only for one that runs.
        if (!IsStarted) return;
        ActivateStage(0);
    }

    protected override void ActivateStage(int index)
    {
        base.ActivateStage(index);
        if (index >= StageTutors.Count)
        {
            return;
        }
        TutorLoader.Instance.SetTutorialPanel(true);
        if (StageTutors[index].ViewMaskHolls != null)
        {
            // A SwapMove with both gem arrays empty is passed as null instead of as the empty
            // MatchPoint.
            if (StageTutors[index].SwapMove.Gem1.Length > 0 || StageTutors[index].SwapMove.Gem2.Length > 0)
            {
                GameLoader.Instance.CurGC.PermittedMove(StageTutors[index].SwapMove);
            }
            else
            {
                GameLoader.Instance.CurGC.PermittedMove(null);
            }
            // Without a mask, no permitted move is set and only the description appears.
            NGUITools.SetActive(StageTutors[index].DescriptionGameObject, true);
            NGUITools.SetActive(StageTutors[index].ViewMaskHolls, true);
        }
        else
        {
            NGUITools.SetActive(StageTutors[index].DescriptionGameObject, true);
        }

    }

    protected override void DeactivateStage(int index)
    {
        // Expects index to be within StageTutors. ChangeGameStateLogic calls this only while
        // CurStage is below Count, so CurStage - 1 stays in range there.
        NGUITools.SetActive(StageTutors[index].DescriptionGameObject, false);
        NGUITools.SetActive(StageTutors[index].ViewMaskHolls, false);
        TutorLoader.Instance.SetTutorialPanel(false);
    }

    void ChangeGameStateLogic(GameState gameState)
    {
        if (!IsStarted)
        {
            return;
        }
        if (gameState == GameState.InDestroyAnimation)
        {
            // Example with three stages, at CurStage 2: the destroy animation makes CurStage 3 and
            // completes the tutorial. At CurStage 0 it hides stage 0 and waits for CanMove to show
            // stage 1.
            TutorComplitePhase();
            if (CurStage >= StageTutors.Count)
            {
                TutorIsComplite();
            }
            else
            {
                DeactivateStage(CurStage - 1);
            }
        }
        else if (gameState == GameState.CanMove)
        {
            ActivateStage(CurStage);
        }
    }

    public override void TutorComplitePhase()
    {
        base.TutorComplitePhase();
        // Past the last stage the lock is always removed. Otherwise the finished stage's
        // UnlockAfterComplite flag decides.
        if (CurStage - 1 >= StageTutors.Count)
        {
            TutorLoader.Instance.DeActivateTutorLock();
            return;
        }
        if (StageTutors[CurStage - 1].UnlockAfterComplite)
        {
            TutorLoader.Instance.DeActivateTutorLock();
        }
    }


    /// <summary>
    /// Per-stage settings. SwapMove is the only swap allowed while the stage shows its mask.
    /// </summary>
    [System.Serializable]
    public class GameCollectTutor
    {
        public GameObject DescriptionGameObject;
        public GameObject ViewMaskHolls;
        public MatchPoint SwapMove;
        public bool UnlockAfterComplite;
        public bool LockBoard;
    }
}
