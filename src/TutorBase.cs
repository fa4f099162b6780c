/*
 * Base for tutorial controllers. It stores completion in Eprefs under SK.TutorComplitePrefix plus
 * IdTutor, and tracks the current stage in CurStage. TutorStart disables an already finished
 * tutorial; otherwise it marks the tutorial started and locks the UI. CloseInfoStage records and
 * advances the stage, then hides the previous stage and shows the next. TutorIsComplite stores the
 * flag, unlocks, leaves tutorial mode, recomputes moves and disables the object. Subclasses
 * override the stage show and hide hooks.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Match3;

/// <summary>
/// Шаблон всех обучающих контроллеров
/// </summary>
public class TutorBase : MonoBehaviour
{
    public int IdTutor;
    protected bool IsStarted;
    protected int CurStage;

    /// <summary>
    /// The completion check comes before the IsStarted guard, so a finished tutorial is disabled
    /// every time this runs.
    /// </summary>
    protected virtual void TutorStart()
    {
        //если пройден, прерываемся
        if (Eprefs.GetInt(SK.TutorComplitePrefix + IdTutor, 0) == 1)
        {
            Debug.Log("Tutor Is Done");
            DisableTutor();
            return;
        }

        if (IsStarted)
        {
            return;
        }

        IsStarted = true;

        TutorLoader.Instance.ActivateTutorLock();
    }

    public virtual void TutorComplitePhase()
    {
        // The key is written before the increment. For IdTutor 5 and CurStage 0 it is the prefix
        // followed by 5_0, and CurStage becomes 1.
        Eprefs.SetInt(SK.TutorComplitePrefix + IdTutor + "_" + CurStage, 1);
        CurStage++;
    }

    protected virtual void TutorIsComplite()
    {
        Eprefs.SetInt(SK.TutorComplitePrefix + IdTutor, 1);
        TutorLoader.Instance.DeActivateTutorLock();
        GameLoader.Instance.CurGC.InTutor = false;
        // InTutor is cleared before FindAllMoves, so the recomputation runs outside tutorial mode.
        GameLoader.Instance.CurGC.FindAllMoves();
        IsStarted = false;
        DisableTutor();
    }

    protected virtual void ActivateStage(int index)
    {
        // The analytics event and the broadcast report CurStage, not index. TutorSingleStage
        // listeners match on this pair.
        AnalyticController.Instance.LogEvent(AnalyticEvents.TutorActivate.ToString(), new Dictionary<string, string> { { "id", IdTutor.ToString() }, { "stage", CurStage.ToString() } });
        Messenger.Broadcast(GameEvents.TutorStageActivate.ToString(), IdTutor, CurStage);
    }
    protected virtual void DeactivateStage(int index)
    {

    }
    /// <summary>
    /// с кнопки вышки кидается сообщение о прохождении обучалки
    /// </summary>
    public virtual void PassTutor()
    {
        TutorIsComplite();
    }

    /// <summary>
    /// Order matters: record the stage, advance, hide CurStage - 1 (the stage just closed), then
    /// show the new current stage.
    /// </summary>
    public virtual void CloseInfoStage() //if in stage list more than 1  
    {
        if (!IsStarted)
        {
            return;
        }
        TutorComplitePhase();
        DeactivateStage(CurStage - 1);
        ActivateStage(CurStage);
    }

    /// <summary>
    /// // с этой функции будем закрывать финальную стадию обучалки
    /// </summary>
    public void CloseFinalInfoStage()
    {
        TutorIsComplite();
    }

    protected virtual void DisableTutor()
    {
        gameObject.SetActive(false);
    }
}
