/*
 * Button for one skill during a level. On enable it shows the locked view when the level does not
 * allow the skill, otherwise the icon and the stored count. DoLogic switches the skill on or off.
 * Switching on needs a positive stored count, spawns an effect from the Effects pool and
 * broadcasts SelectSkill. Every button of this class listens for SelectSkill, and an active button
 * deactivates when the id is not its own, so at most one stays active. Switching off broadcasts
 * DeactiveSkill and stops the effect. MayIClick allows clicks only in the CanMove game state.
 */
using System;
using Assets.Scripts.Match3;
using CodeStage.AntiCheat.ObscuredTypes;
using Match3;
using Match3.Match3;
using PathologicalGames;
using UnityEngine;

public class UIEcButtonSkill : MonoBehaviour, IDoLogic, ICheckToClick
{
    public Skills SkillId;
    public UILabel CountSkill;
    public GameObject UnLock;
    public GameObject Lock;
    public UISprite SkillIcon;
    public GameObject HaveSkill;
    public GameObject ZeroSkill;
    public GameObject SkillAnimationPrefab;

    public ParticlesFromPool SkillAnimationObject;

    bool _isLock;
    bool _curActiveState;
    public int PriorityOrder = 1;

    void Awake()
    {
        Messenger.AddListener<Skills>(GameEvents.ChangeSkillCount.ToString(), ChangeCount);
        Messenger.AddListener<Skills>(GameEvents.SelectSkill.ToString(), SelectSkill);
        // In debug builds an edit-mode toggle reruns OnEnable, so the lock state follows edited
        // level settings.
        if (Debug.isDebugBuild)
            Messenger.AddListener(GameEvents.ToggleEditMode.ToString(), OnEnable);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Skills>(GameEvents.ChangeSkillCount.ToString(), ChangeCount);
        Messenger.RemoveListener<Skills>(GameEvents.SelectSkill.ToString(), SelectSkill);
        if (Debug.isDebugBuild)
            Messenger.RemoveListener(GameEvents.ToggleEditMode.ToString(), OnEnable);
    }

    private void ChangeCount(Skills skill)
    {
        // Count changes for other skills are ignored.
        if(SkillId==skill)
            UpdateView();
    }

    void OnEnable()
    {
        // A locked button returns before UpdateView, so its count label is not refreshed here.
        if (! GameLoader.Instance.CurGC.CurLevelSettings.SkillsOnLevel.Contains(SkillId))
        {
            _isLock = true;
            NGUITools.SetActive(UnLock, false);
            NGUITools.SetActive(Lock, true);
            return;
        }

        _isLock = false;
        // The icon sprite is named after the skill enum value.
        SkillIcon.spriteName = SkillId.ToString();
        NGUITools.SetActive(Lock, false);
        NGUITools.SetActive(UnLock, true);
        UpdateView();
    }

    void UpdateView()
    {
        var count = Eprefs.GetInt("Skill_" + SkillId);
        CountSkill.text = count.ToString();
        NGUITools.SetActive(HaveSkill, count>0);
        NGUITools.SetActive(ZeroSkill, count <= 0);
    }

    public void DoLogic()
    {
        Debug.Log("Lock " + _isLock);
        if(_isLock)
            return;

        // A second press on the active button switches it off.
        if (_curActiveState)
        {
            DeactiveSkill();
            return;
        }
        ActivateSkill();
    }

    void ActivateSkill()
    {
        var count = Eprefs.GetInt("Skill_" + SkillId);

        // A count of zero or less leaves the button inactive and spawns nothing.
        if (count <= 0)
            return;

        _curActiveState = true;
        SkillAnimationObject =
            PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(SkillAnimationPrefab, transform.position, transform.rotation).GetComponent<ParticlesFromPool>();
        // This button's own SelectSkill handler also receives the broadcast, but it stays active
        // because the id matches.
        Messenger.Broadcast(GameEvents.SelectSkill.ToString(), SkillId);
    }

    void SelectSkill(Skills idsSkill)
    {
        if(! _curActiveState)
            return;

        if (idsSkill != SkillId)
            DeactiveSkill();
    }

    void DeactiveSkill()
    {
        _curActiveState = false;
        // Deactivating does not change the stored count.
        Messenger.Broadcast(GameEvents.DeactiveSkill.ToString(), SkillId);
        if(SkillAnimationObject!=null)
            SkillAnimationObject.ExternalStop();
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { PriorityOrder = value; }
    }

    public bool MayIClick()
    {
        return GameLoader.Instance.CurGC.CurGameState == GameState.CanMove;
    }
}
