/*
 * Admin window that edits the current level's list of sticking busters and their repeat count. On
 * activation it takes the ListStickingBusters list object from the level settings, so adding,
 * deleting, clearing or loading gems changes the level settings directly. UpdateView rebuilds the
 * grid of gem prefabs, numbered by list index, and then refreshes the selection. SelectGemToEdit
 * events choose the selected index. EditSelected sends that gem out for editing, and the window
 * closes when EditGemDone reports this window's edit type.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;

public class UIWindowRandomTikvaPrilipala : UIWindowAdmins {
    public UISprite CurrentSelectGemView;
    public UILabel CurrentSelectLabel;
    public UILabel CurrentSelectIdLabel;
    public UIGrid GridOfGems;
    public GameObject PrefabOfGem;
    int _curSelectedId;
    List<Gem> _curGemsList;
    private LevelSettings _lvlSettings;
    public UIInput StickingRepeatInput;

    protected override void Init()
    {
        base.Init();
        // These listeners are removed again in Destroyed.
        Messenger.AddListener<int>(AdminEvents.SelectGemToEdit.ToString(), SelectGem);
        Messenger.AddListener<AdminGemEdit>(AdminEvents.EditGemDone.ToString(), EditDone);
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        Messenger.RemoveListener<int>(AdminEvents.SelectGemToEdit.ToString(), SelectGem);
        Messenger.RemoveListener<AdminGemEdit>(AdminEvents.EditGemDone.ToString(), EditDone);
    }

    private void EditDone(AdminGemEdit editType)
    {
        if(editType == AdminGemEdit.EditGemInTikvaPrilipala)
            ActivateThis(false);
    }

    private void SelectGem(int num)
    {
        // Selections made while the window is inactive are ignored.
        if (IsActive == false)
            return;
        _curSelectedId = num;
        UpdateSelected();
    }

    public void SetStickingBustersRepeatability(string value)
    {
        // Empty input stores 0; any other text that is not an integer makes int.Parse throw, and
        // nothing is stored.
        int newVal = 0;
        if (value == string.Empty)
            newVal = 0;
        else
            newVal = int.Parse(value);

        GameLoader.Instance.CurGC.CurLevelSettings.StickingBustersRepeatability = newVal;
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        _lvlSettings = GameLoader.Instance.CurGC.CurLevelSettings;
        _curGemsList = _lvlSettings.ListStickingBusters;
        StickingRepeatInput.value = _lvlSettings.StickingBustersRepeatability.ToString();
        UpdateView();
    }

    public void EditSelected()
    {
        // An index past the end of the list sends nothing.
        if (_curGemsList.Count <= _curSelectedId)
            return;
        Messenger.Broadcast<Gem, AdminGemEdit>(AdminEvents.EditGem.ToString(), _curGemsList[_curSelectedId], AdminGemEdit.EditGemInTikvaPrilipala);
    }

    public void DeleteSelected()
    {
        // The grid is rebuilt even when the index was invalid, and UpdateSelected pulls an index
        // past the end back to 0.
        if (_curGemsList.Count > _curSelectedId)
            _curGemsList.RemoveAt(_curSelectedId);
        UpdateView();
    }

    public void LoadGemsFromCurGame()
    {
        // The list is cleared and refilled in place, so the level settings see the gems from
        // GameController.CreatedGems.
        _curGemsList.Clear();
        Debug.Log("LoadGemsFromCurGame");
        foreach (var gem in GameController.CreatedGems)
        {
            _curGemsList.Add(gem);
        }
        UpdateView();
    }

    public void AddNewGem()
    {
        // New gems start as base type in Color1.
        Gem newGem = new Gem();
        newGem.GColor = GemColor.Color1;
        newGem.GType = GemTypes.Base;
        _curGemsList.Add(newGem);
        UpdateView();
    }

    public void DellAll()
    {
        _curGemsList.Clear();
        UpdateView();
    }

    private void UpdateView()
    {
        // Old grid items are destroyed before rebuilding, so each list index has one grid item.
        TormenexStatic.DestroyChildrens(GridOfGems.transform);
        for (int i = 0; i < _curGemsList.Count; i++)
        {
            var gem = _curGemsList[i];
            var go = TormenexStatic.InstantiateInParent(PrefabOfGem, GridOfGems.transform);
            var script = go.GetComponent<FirstGemAdmin>();
            // Number ties each grid item to its list index.
            script.Number = i;
            script.NumberLabel.text = i.ToString();
            script.SpriteView.spriteName = gem.GetViewName();
        }
        GridOfGems.repositionNow = true;
        GridOfGems.Reposition();
        UpdateSelected();
    }

    /// <summary>
    /// With 2 gems and index 3, the index becomes 0 and gem 0 is shown; with an empty list nothing
    /// is shown and the labels keep their old text.
    /// </summary>
    private void UpdateSelected()
    {
        if (_curGemsList.Count <= _curSelectedId && _curSelectedId==0)
            return;
        if (_curGemsList.Count <= _curSelectedId)
            _curSelectedId = 0;
        if (_curGemsList.Count == 0)
            return;
        CurrentSelectGemView.spriteName = _curGemsList[_curSelectedId].GetViewName();
        CurrentSelectLabel.text = _curGemsList[_curSelectedId].GetViewName();
        CurrentSelectIdLabel.text = _curSelectedId.ToString();
    }
}
