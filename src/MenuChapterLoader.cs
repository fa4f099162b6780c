/*
 * Drives the chapter-select menu: it shows the lives counter with its refill or infinite-lives
 * timer, shows the mail count, and scrolls the chapter grid to the furthest reached level. Init
 * subscribes to lives, language and mail messages, and Destroyed removes the same four listeners,
 * so the two lists must stay paired. TryRestoreByTime turns a stored timestamp into restored lives
 * and starts the per-frame countdown that Update runs, while NewHp chooses which timer is shown.
 * Chapter prefabs load asynchronously from Resources; older chapter windows are dropped and unused
 * assets are freed before the new chapter is placed in the grid.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Match3;
using DG.Tweening;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuChapterLoader : SimpleWindow
{
    public UILabel CountHeals;
    public UILabel Mails;
    public GameObject MailsSprite;
    public GameObject HpTimerObj;
    public UILabel HpTamerLabel;
    public UIGrid ChaptersGrid;
    public string PathToChapters = "Chapters/";
    public UICenterOnChild ChaptersCenterChild;
    public int CurChap;
    /// <summary>
    /// Seconds left until the next life is restored. Update counts it down while _updatetimer is
    /// set, and TryRestoreByTime sets it from the stored timestamp.
    /// </summary>
    private float _secToLife = 900f;
    /// <summary>
    /// Set while lives are below max and a refill countdown is running. NewHp clears it once lives
    /// reach MaxHp.
    /// </summary>
    private bool _updatetimer;
    /// <summary>
    /// Set while infinite lives are active. Update then writes the remaining infinite time to the
    /// same HpTamerLabel.
    /// </summary>
    private bool _infinityUpdateTimer;

    public GameObject InfinityOn;
    public GameObject AddSprite;
    public GameObject WheelObject;

    public GameObject AvailableTurnsBorder_Menu;
    public UILabel WheelTurnsCount;
    public Animator MailAnimator;
    public GameObject Firework;

    public UIWindowChapter[] Chapters;
    public Transform StickerCollectionButton;
    public Transform LastChapter;
    private Sequence _mySequence;
    public UISaleBage Bage;
    /// <summary>
    /// Chapter indices whose windows were instantiated. UnloadUnusedChapters deletes the windows of
    /// all of them except CurChap.
    /// </summary>
    private List<int> _chaptersInMemory = new List<int>();

    /// <summary>
    /// NewHp runs once with the current lives, so the counter is right before any ChangeHp message
    /// arrives. CurChap is derived from the level stored under LevelSelectToLoad, which defaults to
    /// level 1.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        Messenger.AddListener<ObscuredInt>(GameEvents.ChangeHp.ToString(), NewHp);
        Messenger.AddListener(TormenexEvents.UpdateLanguage.ToString(), UpdateLang);
        Messenger.AddListener(SelriRex.SocialEvents.UpdateTaskToMail.ToString(), UpdateMailsCount);
        Messenger.AddListener(SelriRex.SocialEvents.UpdateAllReqToCollect.ToString(), UpdateMailsCount);

        NewHp(CurrencyController.Instance.Hp);
        ObscuredInt level = Eprefs.GetInt("LevelSelectToLoad", 1);
        CurChap = LoadServerLevels.Instance.GetChapterByLevel(level);
        UpdateMailsCount();
    }

    protected override void CutsomActivate()
    {
        // Centering is deferred by 0.01 s through Invoke, so it runs after this activation call
        // returns.
        Invoke("CenteredOnCurrentLevel", 0.01f);
        CheckMetaGames();
    }
    
    /// <summary>
    /// Opens the congratulation window only when every meta game in every chapter is complete, and
    /// the first incomplete game ends the search. The SK.CongrateWindow flag is set before the
    /// window opens, so later activations skip it.
    /// </summary>
    void CheckMetaGames()
    {
        foreach (var chapter in Chapters)
        {
            foreach (var meta in chapter.MetaGames)
            {
                if (meta.CompleteGame != true)
                {
                    Debug.Log("Meta " + meta.name);
                    return;
                }
            }
        }

        if (Eprefs.GetBool(SK.CongrateWindow, false) == false)
        {
            Eprefs.SetBool(SK.CongrateWindow, true);
            WindowManager.instance.OpenWindow(WindowNames.CongratWindow, false);
        }
    }
    
    /// <summary>
    /// Keep this list in step with Init; each listener added there is removed here.
    /// </summary>
    protected override void Destroyed()
    {
        base.Destroyed();
        Messenger.RemoveListener<ObscuredInt>(GameEvents.ChangeHp.ToString(), NewHp);
        Messenger.RemoveListener(TormenexEvents.UpdateLanguage.ToString(), UpdateLang);
        Messenger.RemoveListener(SelriRex.SocialEvents.UpdateTaskToMail.ToString(), UpdateMailsCount);
        Messenger.RemoveListener(SelriRex.SocialEvents.UpdateAllReqToCollect.ToString(), UpdateMailsCount);
    }
    
    /// <summary>
    /// While infinite lives last, the count and add button are hidden and the timer object is shown
    /// for the infinity countdown. Otherwise the count is shown. At or above MaxHp the refill timer
    /// is hidden and stopped; below it, TryRestoreByTime works out any refills and the countdown.
    /// </summary>
    void NewHp(ObscuredInt hp)
    {
        if (CurrencyController.Instance.TimeToEndInfinityLife() > 0)
        {
            NGUITools.SetActive(InfinityOn, true);
            NGUITools.SetActive(HpTimerObj, true);
            NGUITools.SetActive(CountHeals.gameObject, false);
            NGUITools.SetActive(AddSprite, false);
            _infinityUpdateTimer = true;
            return;
        }
        
        NGUITools.SetActive(InfinityOn, false);
        NGUITools.SetActive(CountHeals.gameObject, true);
        NGUITools.SetActive(AddSprite, true);
        CountHeals.text = hp.ToString();
        if (hp >= CurrencyController.MaxHp())
        {
            NGUITools.SetActive(HpTimerObj, false);
            _updatetimer = false;
        }
        else
        {
            TryRestoreByTime();
        }
    }

    /// <summary>
    /// On resume, refills are recomputed for the time spent away, because Update's countdown only
    /// advances with frame time.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus == false)
        {
            Debug.Log("Return from pause");
            TryRestoreByTime();
        }
    }

    /// <summary>
    /// HpTime holds the timestamp from which refill time is counted. When it is missing, the
    /// current time is used, which gives a difference of zero. A current time earlier than HpTime
    /// is logged to analytics and nothing is restored.
    /// </summary>
    void TryRestoreByTime()
    {
        var currentDateTime =  TormenexStatic.GetCurTime();
        ObscuredInt timeToSubstract = Eprefs.GetInt("HpTime", (int)currentDateTime);
        

        if (currentDateTime < timeToSubstract)
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.PreventTimeHack.ToString(), new Dictionary<string, string>()
            {
                {"lvlmax", Eprefs.GetInt("LevelMaxReached", 0).ToString()},
                {"money", CurrencyController.Instance.Money.ToString()},
                {"life", CurrencyController.Instance.Hp.ToString()},

            });
            Debug.LogError("Try Hack Time");
            return;
        }
        
        var difference = (int)currentDateTime - timeToSubstract;
        // Example: if TimeLifeReturn were 900 and 2000 s had passed, countLoseHp is 2.
        var countLoseHp = difference / GemVisualConfig.TimeLifeReturn;
        if (countLoseHp > 0)
        {
            // HpTime moves forward only by whole refill periods, so in the example it advances
            // 1800 s and the leftover 200 s still count toward the next life.
            Eprefs.SetInt("HpTime",timeToSubstract + countLoseHp*GemVisualConfig.TimeLifeReturn);
            CurrencyController.Instance.RestoreByTime(countLoseHp);
        }
        else
        {
            // No full period has passed. Unless lives are already at max, the timer shows what
            // remains of the current period; for example, 200 s elapsed of 900 leaves 700 s.
            Debug.Log("New hp 4");
            if (CurrencyController.Instance.IsMaxHp())
                return;
            NGUITools.SetActive(HpTimerObj, true);
            _updatetimer = true;
            _secToLife = GemVisualConfig.TimeLifeReturn - difference;
            Debug.Log("_secToLife " + _secToLife);
        }
            
    }

    /// <summary>
    /// Both countdowns are written to HpTamerLabel as mm:ss; for example, 125.7 s shows 02:05.
    /// </summary>
    void Update()
    {
        if (_updatetimer)
        {
            _secToLife -= Time.deltaTime;
            if (_secToLife <= 0)
            {
                // When the refill countdown ends, HpTime is set to now, one life is restored and a
                // full period starts again.
                Eprefs.SetInt("HpTime", (int) TormenexStatic.GetCurTime());
                _secToLife = GemVisualConfig.TimeLifeReturn;
                CurrencyController.Instance.RestoreByTime(1);
            }
            
            int minutes = (int)_secToLife / 60;
            HpTamerLabel.text = string.Format("{0:00}:{1:00}", minutes, (int)_secToLife - minutes*60);
        }

        if (_infinityUpdateTimer)
        {
            var sec = CurrencyController.Instance.TimeToEndInfinityLife();
            // Once infinite time reaches zero, this countdown stops after this frame's label
            // update.
            if (sec <= 0)
            {
                _infinityUpdateTimer = false;
                CurrencyController.Instance.Hp = CurrencyController.Instance.Hp;
            }
            int minutes = (int)sec / 60;
            HpTamerLabel.text = string.Format("{0:00}:{1:00}", minutes, (int)sec - minutes*60);
        }
    }

    void UpdateLang()
    {
    }

    /// <summary>
    /// The grid is scrolled only when the furthest reached level is above 6, and levels 99 and up
    /// center on LastChapter instead of their icon. UICenterOnChild is enabled just for the
    /// CenterOn call and then switched off again.
    /// </summary>
    void CenteredOnCurrentLevel()
    {
        Transform curLevel = GetCurrentLevelObject();
        if (curLevel == null)
        {
            return;
        }
        
        if (curLevel.GetComponent<LevelIcon>().LevelNumber > 6)
        {
            ChaptersCenterChild.enabled = true;
            if (curLevel.GetComponent<LevelIcon>().LevelNumber >= 99)
            {
                ChaptersCenterChild.CenterOn(LastChapter);
            }
            else
            {
                ChaptersCenterChild.CenterOn(curLevel);
            }
            
            ChaptersCenterChild.enabled = false;
        }
        else
        {
            ChaptersCenterChild.enabled = false;            
        }
    }
    
    /// <summary>
    /// Shows how many mailbox games are not yet complete, using the per-task
    /// SK.MetaGameCompletePrefix flags. For example, 5 listed games with 2 flagged show 3. HasMail
    /// follows whether any games are listed at all, completed ones included. Nothing updates while
    /// this component is disabled.
    /// </summary>
    void UpdateMailsCount()
    {
        Debug.Log("UpdateMailsCount");
        if (enabled == false)
        {
            return;
        }
        UIWindowMailBox mailBox = WindowManager.instance.GetWindowByName(WindowNames.MailBox) as UIWindowMailBox;
        int needShow = mailBox._curGames.Count;
        int itemsToCollect = 0;
        
        foreach (MetaGame v in mailBox._curGames)
        {
            if (Eprefs.GetBool(SK.MetaGameCompletePrefix + v.MetaTaskNumber, false))
            {
                itemsToCollect++;
            }
        }

        MailAnimator.SetBool("HasMail", needShow > 0);
        Mails.text = (needShow - itemsToCollect).ToString();
    }


    /// <summary>
    /// Builds the looping tween once and reuses it on later calls. It scales the mail sprite up by
    /// 0.1 and rotates it by -20 degrees, both relative, yoyoing forever. Pausing the tween calls
    /// SetDefaultState.
    /// </summary>
    void RunMailAnimation()
    {
        if (_mySequence == null)
        {
            _mySequence = DOTween.Sequence();
            var tweener = MailsSprite.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.6f).SetRelative();
            var seqTweener = MailsSprite.transform.DORotate(new Vector3(0, 0, (-20)), 0.5f).SetRelative();
            _mySequence.Append(tweener);
            _mySequence.Join(seqTweener);

            _mySequence.SetLoops(-1, LoopType.Yoyo);
            _mySequence.OnPause(SetDefaultState);
            _mySequence.Play();
        }
        else
        {
            _mySequence.Play();
        }
    }

    /// <summary>
    /// Restores the rest pose after a pause: unit scale, local x of -110 and no rotation. It is
    /// skipped when the component is disabled or the sprite is gone.
    /// </summary>
    private void SetDefaultState()
    {
        if (enabled == false)
        {
            return;
        }
        if (MailsSprite == null)
        {
            return;
        }

        MailsSprite.transform.localScale = Vector3.one;
        MailsSprite.transform.localPosition = new Vector3(-110f, 0, 0);
        MailsSprite.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Starts the animation for every meta game with this task number in any chapter, so duplicate
    /// numbers each start their own coroutine.
    /// </summary>
    public void ActivateMetaGameByNumber(int number)
    {
        foreach (var chapter in Chapters)
        {
            foreach (MetaGameController v in chapter.MetaGames)
            {
                if (v.MetaData.MetaTaskNumber == number)
                {
                    StartCoroutine(AnimateAndActivate(number, chapter, v.transform.GetChild(0)));
                }
            }
        }
    }
    
    /// <summary>
    /// Centers on the chapter itself for chapter 0, on LastChapter for chapter 10 with task numbers
    /// above 74, and otherwise on the meta game's first child. It then waits 1 s, activates the
    /// game, and after 3 s more centers back on the current level.
    /// </summary>
    IEnumerator AnimateAndActivate(int number, UIWindowChapter chap, Transform meta)
    {
        ChaptersCenterChild.enabled = true;
        if (chap.ChapterId == 0)
        {
            ChaptersCenterChild.CenterOn(chap.transform);
        }
        else if (chap.ChapterId == 10 && number > 74)
        {
            ChaptersCenterChild.CenterOn(LastChapter);
        }
        else
        {
            ChaptersCenterChild.CenterOn(meta);
        }

        ChaptersCenterChild.enabled = false;
        yield return new WaitForSeconds(1);
        chap.ActivateMetaGameByNumber(number);
        yield return new WaitForSeconds(3);
        CenteredOnCurrentLevel();
    }

    /// <summary>
    /// Looks up the icon for LevelMaxReached across all chapters. An unmatched level 101 maps to
    /// the last icon of the last chapter. Any other miss returns null, which CenteredOnCurrentLevel
    /// treats as nothing to center.
    /// </summary>
    Transform GetCurrentLevelObject()
    {
        ObscuredInt level = Eprefs.GetInt("LevelMaxReached", 0);

        foreach (var chapter in Chapters)
        {
            foreach (var levelIcon in chapter.Levels)
            {
                if (levelIcon.LevelNumber == level)
                {
                    return levelIcon.transform;
                }
            }
        }
        
        if (level == 101)
        {
            UIWindowChapter chap = Chapters[Chapters.Length - 1];
            List<LevelIcon> icons = chap.Levels;
            int lastIndex = icons.Count - 1;
            LevelIcon last = icons[lastIndex];
            return last.transform;
        }
        
        return null;
    }

    /// <summary>
    /// Asks every chapter to refresh its collection view.
    /// </summary>
    void UpdateView(bool updatec = true)
    {
        foreach (UIWindowChapter chap in Chapters)
        {
            chap.SetCollection();
        }
    }

    IEnumerator LoadResourcesAsync()
    {
        // Indices at or beyond CountChapsInGame load the prefab named 99. For example, with
        // "Chapters/" and an in-range CurChap of 3, the path is "Chapters/3".
        string path = PathToChapters + (CurChap >= LoadServerLevels.Instance.CountChapsInGame() ? 99 : CurChap);
        
        ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>(path);

        while (!resourceRequest.isDone)
        {
            yield return 0;
        }
        
        // Other chapters are released and three frames pass before the loaded prefab is
        // instantiated and the chapter-select window opens.
        yield return StartCoroutine(UnloadUnusedChapters());
        
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        TormenexStatic.InstantiateInParent((GameObject) resourceRequest.asset, ChaptersGrid.transform);
        _chaptersInMemory.Add(CurChap);
        
        WindowManager.instance.OpenWindow(WindowNames.ChapterSelect, false);
    }
    
    /// <summary>
    /// Deletes the windows of remembered chapters other than CurChap, resets the list to CurChap
    /// alone, and then waits for Resources.UnloadUnusedAssets.
    /// </summary>
    IEnumerator UnloadUnusedChapters()
    {
        foreach (var chapterIndex in _chaptersInMemory)
        {
            if (chapterIndex != CurChap)
            {
                WindowManager.instance.DeleteWindowFromList(LK.ChapterTitle + chapterIndex);
            }
        }
        
        _chaptersInMemory.Clear();
        _chaptersInMemory.Add(CurChap);
        yield return Resources.UnloadUnusedAssets();
        
        Debug.Log("Unloading of unused chapters has finished!");
    }

}
