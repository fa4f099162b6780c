/*
 * A menu tutorial for one level. The SelectLevel broadcast from TutorLoaderMenu.CheckTutorial
 * starts it: it locks the menu through TutorLoaderMenu and shows stage 0. Choosing the buster
 * configured on _TutorBusterController unlocks the Play button and advances one stage, and
 * clicking Play completes the tutorial. Completion and stage flags use SK.TutorMenuComplitePrefix.
 * It reacts to game-state changes the same way the in-game variant does. It does not use
 * TutorBase.TutorStart or TutorLoader.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorInMenuCollect : TutorBase
{
    public List<GameCollectTutor> StageTutors;


    public TutorBusterController _TutorBusterController;
    /// <summary>
    /// Once set, a later SelectLevel no longer restarts the tutorial while this object exists.
    /// </summary>
    private bool _isComplite;
    void Awake()
    {
        Messenger.AddListener(GameEvents.SelectLevel.ToString(), StartTutor);
        Messenger.AddListener<Busters>(GameEvents.SelectBuster.ToString(), SelectBuster);
        Messenger.AddListener(GameEvents.PlayButtonClick.ToString(), PlayButtonClick);
        Messenger.AddListener<GameState>(GameEvents.ChangeGameState.ToString(), ChangeGameStateLogic);

    }

    void OnDestroy()
    {
        Messenger.RemoveListener(GameEvents.SelectLevel.ToString(), StartTutor);
        Messenger.RemoveListener<Busters>(GameEvents.SelectBuster.ToString(), SelectBuster);
        Messenger.RemoveListener(GameEvents.PlayButtonClick.ToString(), PlayButtonClick);
        Messenger.RemoveListener<GameState>(GameEvents.ChangeGameState.ToString(), ChangeGameStateLogic);
    }

    void StartTutor()
    {
        if (_isComplite)
        {
            return;
        }
        TutorLoaderMenu.Instance.ActivateTutorLock();
        IsStarted = true;

        ActivateStage(0);
    }

    void SelectBuster(Busters busterName)
    {
        Debug.Log("busterClick " + busterName);
        // Busters.Lock never advances the stage. Only the buster configured on
        // _TutorBusterController unlocks Play and closes the current stage.
        if (busterName != Busters.Lock)
            if (busterName == _TutorBusterController.BusterId)
            {
                Debug.Log("busterClick " + busterName);

                Messenger.Broadcast(GameEvents.PlayButtonUnlock.ToString());
                CloseInfoStage();
            }

    }

    void PlayButtonClick()
    {
        TutorIsComplite();
    }

    /// <summary>
    /// Unlike the base, this stores the menu-prefixed flag and unlocks through TutorLoaderMenu. It
    /// leaves the game controller's tutorial state untouched.
    /// </summary>
    protected override void TutorIsComplite()
    {
        {
            Eprefs.SetInt(SK.TutorMenuComplitePrefix + IdTutor, 1);
            _isComplite = true;
            TutorLoaderMenu.Instance.DeActivateTutorLock();

            IsStarted = false;
            DisableTutor();
        }
    }

    public override void CloseInfoStage()//if in stage list more than 1
    {
        if (!IsStarted)
        {
            return;
        }
        TutorComplitePhase();
        DeactivateStage(CurStage - 1);
        ActivateStage(CurStage);
    }

    protected override void ActivateStage(int index)
    {
        base.ActivateStage(index);
        Debug.Log("ActivateStage" + index);
        // The base still logs and broadcasts the stage, but an index past the list shows nothing.
        if (index >= StageTutors.Count)
        {
            return;
        }
        TutorLoaderMenu.Instance.SetTutorialPanel(true);

        // When there is no mask object, only the description is shown.
        if (StageTutors[index].ViewMaskHolls != null)
        {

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
        // As in ActivateStage, a stage index past the list has nothing to hide.
        if (index >= StageTutors.Count)
        {
            return;
        }
        NGUITools.SetActive(StageTutors[index].DescriptionGameObject, false);
        NGUITools.SetActive(StageTutors[index].ViewMaskHolls, false);
        TutorLoaderMenu.Instance.SetTutorialPanel(false);
    }

    /// <summary>
    /// Example with two stages, at CurStage 1: InDestroyAnimation advances CurStage to 2, which is
    /// at least Count, so the tutorial completes. With more stages left, it only hides the stage
    /// just finished, and the next CanMove shows the new stage.
    /// </summary>
    void ChangeGameStateLogic(GameState gameState)
    {
        if (!IsStarted)
        {
            return;
        }
        if (gameState == GameState.InDestroyAnimation)
        {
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
        // Stages are saved under the menu prefix, as completion is, so they never collide with the
        // in-game tutorials' stage keys; runs after the counter advance, so CurStage - 1 is the
        // stage just finished.
        Eprefs.SetInt(SK.TutorMenuComplitePrefix + IdTutor + "_" + CurStage, 1);
        CurStage++;
        // The bounds check comes first. After the last stage, CurStage - 1 reaches Count, and the
        // lock is left as it is.
        if (CurStage - 1 < StageTutors.Count && StageTutors[CurStage - 1].UnlockAfterComplite)
        {
            TutorLoaderMenu.Instance.DeActivateTutorLock();
        }
    }

    /// <summary>
    /// Per-stage settings: the description object, an optional mask object, and whether finishing
    /// the stage removes the menu lock.
    /// </summary>
    [System.Serializable]
    public class GameCollectTutor
    {
        public GameObject DescriptionGameObject;
        public GameObject ViewMaskHolls;
        public bool UnlockAfterComplite;
        public bool LockBoard;
    }
}
