/*
 * Turns an armed skill plus board input into board effects. A skill armed through the SelectSkill
 * event waits for a tile click; the Kistochka skill instead waits for a press-and-swipe chain of
 * five tiles. Then BoardSkills changes the logical board, an animation plays, and after a delay a
 * destroy pass starts. All input arrives as Messenger events, and _cusSelectSkill decides which
 * handler acts. After a use, SkillIsCorrect lowers the stored count and broadcasts SelectSkill
 * with None, which disarms the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Match3;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class SkillsController : MonoBehaviour
{
    /// <summary>
    /// Svin sweeps a row and Kozel sweeps a column; both are positioned, moved and played in this
    /// class.
    /// </summary>
    public SkillNGUIAnimation Kozel;
    public SkillNGUIAnimation Svin;
    public SkillNGUIAnimation Zayac;
    public Transform MagicWand;
    public Transform KistochkaWand;
    /// <summary>
    /// Top/Down and Left/Right are the start and end anchors of the Kozel and Svin sweeps. Their
    /// local offsets give the tween distance, and their world positions give the start point and
    /// the particle delay.
    /// </summary>
    public Transform Top;
    public Transform Down;
    public Transform Left;
    public Transform Right;
    
    /// <summary>
    /// Markers placed on each chained Kistochka tile, indexed by the chain length before the add (0
    /// to 4), so the list needs at least five entries.
    /// </summary>
    public List<Transform> KistEffect;
    

    /// <summary>
    /// Set only by the first instance to wake. A later instance leaves it unchanged but still
    /// registers its own listeners.
    /// </summary>
    public static SkillsController Instance;

    /// <summary>
    /// Tween lengths in seconds. The destroy pass starts after half of each, so 2.5 gives 1.25 s.
    /// </summary>
    public float DurationSvin = 2.5f;
    public float DurationKozel = 2.5f;

    public float DurationMagicWand = 1f;
    public float DurationKistochka = 0.5f;

    /// <summary>
    /// Kept so a new sweep can kill the previous tween before starting its own.
    /// </summary>
    private Tweener _svintweener;
    private Tweener _kozelweener;

    /// <summary>
    /// Ordered [x, y] pairs of the Kistochka chain, never more than five, cleared by KistochkaStop.
    /// </summary>
    private List<int[]> _kistochkaChainCoords = new List<int[]>();
    private Sequence _mySequence;
    /// <summary>
    /// The skill currently armed. While it is None, taps and swipes do nothing here.
    /// </summary>
    private Skills _cusSelectSkill = Skills.None;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Each listener added here has a matching RemoveListener in OnDestroy; keep both lists in
        // step when adding events.
        Messenger.AddListener<Skills, CoordinatsPair>(GameEvents.SkillActivateOnGem.ToString(), ActivateSkill);
        Messenger.AddListener<Skills>(GameEvents.SelectSkill.ToString(), SelectSkill);
        Messenger.AddListener<Skills>(GameEvents.DeactiveSkill.ToString(), DeselectSkill);
        Messenger.AddListener<int[]>(GameEvents.SwipeGem.ToString(), TryToSwipe);
        Messenger.AddListener<CoordinatsPair>(GameEvents.ClickOnTile.ToString(), ClickOnTile);
        Messenger.AddListener<CoordinatsPair, bool>(GameEvents.PressOnTile.ToString(), PressOnTile);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Skills, CoordinatsPair>(GameEvents.SkillActivateOnGem.ToString(), ActivateSkill);
        Messenger.RemoveListener<Skills>(GameEvents.SelectSkill.ToString(), SelectSkill);
        Messenger.RemoveListener<int[]>(GameEvents.SwipeGem.ToString(), TryToSwipe);
        Messenger.RemoveListener<CoordinatsPair>(GameEvents.ClickOnTile.ToString(), ClickOnTile);
        Messenger.RemoveListener<CoordinatsPair, bool>(GameEvents.PressOnTile.ToString(), PressOnTile);
        Messenger.RemoveListener<Skills>(GameEvents.DeactiveSkill.ToString(), DeselectSkill);
    }

    /// <summary>
    /// The swipe array holds the target tile in [0],[1] and the origin tile in [2],[3], as
    /// KistochkaAddTile reads it.
    /// </summary>
    private void TryToSwipe(int[] coord)
    {
        if (_cusSelectSkill == Skills.SKistochka)
        {
            KistochkaAddTile(coord);
        }
    }

    /// <summary>
    /// A press starts the chain on the pressed tile. A release fires the skill only if exactly five
    /// tiles are chained, so releasing with four tiles just resets the chain.
    /// </summary>
    private void PressOnTile(CoordinatsPair coord, bool press)
    {
        if (press && _cusSelectSkill == Skills.SKistochka)
        {
            KistochkaFirst(coord);
        }

        if (!press && _cusSelectSkill == Skills.SKistochka)
        {
            if (_kistochkaChainCoords.Count == 5)
            {
                // ActivateSkill skips logging and has no case for SKistochka, so this broadcast
                // changes nothing in this class. The board change happens in KistochkaDone.
                Messenger.Broadcast(GameEvents.SkillActivateOnGem.ToString(), _cusSelectSkill, coord);
                KistochkaDone();
            }
            else
            {
                KistochkaStop();
            }
        }
    }

    

    

    /// <summary>
    /// Handles single-tap skills only, since Kistochka works through press and swipe. The game
    /// state is set to InSkillAnimation before ActivateSkill receives the event.
    /// </summary>
    private void ClickOnTile(CoordinatsPair c)
    {
        if ((_cusSelectSkill == Skills.None) || (_cusSelectSkill == Skills.SKistochka))
            return;
        if (!CheckTileForSkill(_cusSelectSkill, c))
        {
            return;
        }
        GameLoader.Instance.CurGC.CurGameState = GameState.InSkillAnimation;
        Messenger.Broadcast(GameEvents.SkillActivateOnGem.ToString(), _cusSelectSkill, c);
    }

    /// <summary>
    /// A swipe extends the chain only from a tile already in it (not necessarily the last one) to a
    /// tile not yet in it that passes CheckTileForSkill; adjacency is not checked here. If the
    /// chain is already full, KistochkaDone fires and clears it, so the origin check below fails
    /// and KistochkaStop returns without adding.
    /// </summary>
    private void KistochkaAddTile(int[] coords)
    {
        if (_kistochkaChainCoords.Count == 5)
        {
            KistochkaDone();
        }

        int[] nowPosition = new int[] {coords[2], coords[3]};

        if (!CheckCoordInCoords(nowPosition, _kistochkaChainCoords))
        {
            KistochkaStop();
            return;
        }

        int[] futurePosition = new int[] {coords[0], coords[1]};

        // Swiping back onto a chained tile is ignored rather than ending the chain.
        if (CheckCoordInCoords(futurePosition, _kistochkaChainCoords))
            return;

        if (!CheckTileForSkill(Skills.SKistochka, new CoordinatsPair(futurePosition[0], futurePosition[1])))
        {
            return;
        }

        KistochkaAdd(futurePosition);
    }


    
    /// <summary>
    /// Logs the use itself, because ActivateSkill skips logging for this skill. The chain is passed
    /// to BoardSkills.SKistochka before KistochkaStop clears it, and the destroy pass is scheduled
    /// DurationKistochka seconds later (0.5 by default).
    /// </summary>
    private void KistochkaDone()
    {
        GameLoader.Instance.CurGC.CurGameState = GameState.InSkillAnimation;
        AnalyticController.Instance.LogEvent(AnalyticEvents.useSkill.ToString(), new Dictionary<string, string>
        {
            {"lvl", GameLoader.Instance.Level.ToString()},
            {"skill", Skills.SKistochka.ToString()},
        });
        GameLoader.Instance.CurGC.BlockAllExtendedLogics();
        BoardSkills.SKistochka(GameLoader.Instance.CurGC.CurrentBoard, GameLoader.Instance.CurGC.CurTiles,
            _kistochkaChainCoords);
        StartCoroutine(WaitForDestroy(DurationKistochka));
        SkillIsCorrect(Skills.SKistochka);
        KistochkaStop();
    }

    /// <summary>
    /// The marker index is the count before adding, so the first tile uses KistEffect[0] and the
    /// fifth uses KistEffect[4].
    /// </summary>
    private void KistochkaAdd(int[] coord)
    {
        KistochkaWand.position = BoardVisualController.Instance.GetGemByCoords(coord).transform.position;
        KistochkaWand.GetComponent<ReceptItemAnimation>().PlayAnimation();
        KistEffect[_kistochkaChainCoords.Count].position = BoardVisualController.Instance.GetGemByCoords(coord).transform.position;
        if (_kistochkaChainCoords.Count < 5)
            _kistochkaChainCoords.Add(coord);
    }

    /// <summary>
    /// Linear search that compares only the first two elements of each pair.
    /// </summary>
    private bool CheckCoordInCoords(int[] coord, List<int[]> coords)
    {
        foreach (var c in coords)
        {
            if (c[0] == coord[0] && c[1] == coord[1])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts a chain only when none exists, so a second press during a chain is ignored.
    /// </summary>
    private void KistochkaFirst(CoordinatsPair coords)
    {
        if (_kistochkaChainCoords.Count != 0)
            return;

        if (!CheckTileForSkill(Skills.SKistochka, coords))
        {
            return;
        }
        MasterAudio.PlaySound(SoundNames.SKistochka.ToString());
        KistochkaAdd(new int[] {coords.X, coords.Y});
    }

    /// <summary>
    /// Empties the chain and returns the wand and every marker to their parents' origin.
    /// </summary>
    private void KistochkaStop()
    {
        _kistochkaChainCoords.Clear();
        foreach (var nt in KistEffect)
        {
            nt.localPosition = Vector3.zero;
        }
        KistochkaWand.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Also reached from SkillIsCorrect with None, which disarms the controller after a use.
    /// </summary>
    private void SelectSkill(Skills arg1)
    {
        _cusSelectSkill = arg1;
    }

    /// <summary>
    /// Clears a partial Kistochka chain so its markers do not stay on the board.
    /// </summary>
    private void DeselectSkill(Skills arg1)
    {
        if (_cusSelectSkill == Skills.SKistochka)
        {
            KistochkaStop();
        }
        _cusSelectSkill = Skills.None;
    }

    /// <summary>
    /// Panda continues the game with more turns; like the other skills it is counted down once used.
    /// </summary>
    private void ActivateSkill(Skills skill, CoordinatsPair coords)
    {
        // Kistochka is logged in KistochkaDone instead, so it is excluded here.
        if (skill != Skills.SKistochka)
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.useSkill.ToString(), new Dictionary<string, string>
            {
                {"lvl", GameLoader.Instance.Level.ToString()},
                {"skill", skill.ToString()}
            });
        }
        // SLopata is handled by SZayac. SKistochka and any other value fall through with no
        // effect.
        switch (skill)
        {
            case Skills.SSvin:
                SSvin(skill, coords);
                break;
            case Skills.SKozel:
                SKozel(skill, coords);
                break;
            case Skills.SLopata:
                SZayac(skill, coords);
                break;
            case Skills.SMagicWand:
                SMagicWand(skill, coords);
                break;
            case Skills.SPanda:
                // Panda changes no tiles, so it skips blocking, animation and the destroy pass.
                GameLoader.Instance.CurGC.AddContinueGame();
                SkillIsCorrect(skill);
                break;
        }
    }

    /// <summary>
    /// Passes -1 to Eprefs.UpdateInt under "Skill_" plus the skill name and marks the level as
    /// having used a skill. It then broadcasts ChangeSkillCount and SelectSkill with None; the
    /// latter reaches SelectSkill and disarms this controller.
    /// </summary>
    private void SkillIsCorrect(Skills skill)
    {
        
        AchievementController.Instance.SkillUse(skill);
        Eprefs.UpdateInt("Skill_" + skill, -1);
        GameLoader.Instance.CurGC.UserSkillOnLevel = true;
        Debug.Log("Skill is corect");
        Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(), skill);
        Messenger.Broadcast(GameEvents.SelectSkill.ToString(), Skills.None);

    }

    
    /// <summary>
    /// The destroy pass and the wand return both wait half of DurationMagicWand: 0.5 s with the
    /// default of 1.
    /// </summary>
    private void SMagicWand(Skills skill, CoordinatsPair coords)
    {
        MasterAudio.PlaySound(SoundNames.SWand.ToString());
        MagicWand.position = BoardVisualController.Instance.GetGemByCoords(coords).transform.position;
        MagicWand.GetComponent<ReceptItemAnimation>().PlayAnimation();
        GameLoader.Instance.CurGC.BlockAllExtendedLogics();
        BoardSkills.SWand(GameLoader.Instance.CurGC.CurrentBoard, GameLoader.Instance.CurGC.CurTiles, coords);
        StartCoroutine(WaitForDestroy(DurationMagicWand/2f));
        StartCoroutine(ReturnWand(DurationMagicWand/2f));
        SkillIsCorrect(skill);
    }

    IEnumerator ReturnWand(float timeWait = .5f)
    {
        yield return new WaitForSeconds(timeWait);
        MagicWand.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The board changes before the animation starts. The pig is placed at Left's x and z and the
    /// target row's y, then moved by the local offset from Left to Right over DurationSvin.
    /// </summary>
    private void SSvin(Skills skill, CoordinatsPair coords)
    {
        
        GameLoader.Instance.CurGC.BlockAllExtendedLogics();
        BoardSkills.SSvin(GameLoader.Instance.CurGC.CurrentBoard, GameLoader.Instance.CurGC.CurTiles, coords);
        Svin.transform.position = new Vector3(Left.position.x, BoardVisualController.Instance.GetGemByCoords(coords).transform.position.y, Left.position.z);
        var destination = Right.transform.localPosition - Left.transform.localPosition;
        if (_svintweener != null)
            _svintweener.Kill();
        _svintweener = Svin.transform.DOLocalMove(destination, DurationSvin).SetRelative().SetEase(Ease.Linear);
        MasterAudio.PlaySound(SoundNames.SSvin.ToString());
        Svin.Play();
        // The particle delay comes from the start anchor and the tapped tile's column; see
        // CalculateDelaySkillTime.
        Svin.EnableParticles(CalculateDelaySkillTime(coords, DurationSvin, Skills.SSvin));
        StartCoroutine(WaitForDestroy(DurationSvin/2));
        SkillIsCorrect(skill);
    }


    /// <summary>
    /// Same pattern as SSvin but vertical: starts at Top above the tapped column and moves by Down
    /// minus Top.
    /// </summary>
    private void SKozel(Skills skill, CoordinatsPair coords)
    {
        GameLoader.Instance.CurGC.BlockAllExtendedLogics();
        BoardSkills.SKozel(GameLoader.Instance.CurGC.CurrentBoard, GameLoader.Instance.CurGC.CurTiles, coords);
        Kozel.transform.position = new Vector3(BoardVisualController.Instance.GetGemByCoords(coords).transform.position.x, Top.position.y, Top.position.z);
        var destination = Down.transform.localPosition - Top.transform.localPosition;
        if (_kozelweener != null)
            _kozelweener.Kill();
        _kozelweener = Kozel.transform.DOLocalMove(destination, DurationKozel).SetRelative().SetEase(Ease.Linear);
        Kozel.Play();
        Kozel.EnableParticles(CalculateDelaySkillTime(coords, DurationKozel, Skills.SKozel));
        MasterAudio.PlaySound(SoundNames.SKozel.ToString());
        StartCoroutine(WaitForDestroy(DurationKozel / 2f));
        SkillIsCorrect(skill);
    }

    /// <summary>
    /// Divides a distance by the duration. For Svin the distance is |Left.x| + |x of the gem at (X,
    /// 0)|; for Kozel it is Top.y minus the y of the gem at (0, Y), and the result is scaled by
    /// 2.3. Example: Left.x = -3, gem x = 1, duration 2.5 gives (3 + 1) / 2.5 = 1.6. Top.y = 5, gem
    /// y = 1 gives 4 / 2.5 * 2.3 = 3.68. Other skills get 0.
    /// </summary>
    private float CalculateDelaySkillTime(CoordinatsPair coords, float duration, Skills skill)
    {
        var timeDelay = 0f;
        switch (skill)
        {
            case Skills.SSvin:
                coords.Y = 0;
                timeDelay = (Mathf.Abs(Left.position.x) + Mathf.Abs(BoardVisualController.Instance.GetGemByCoords(coords).transform.position.x)) / duration;
                return timeDelay;
            case Skills.SKozel:
                coords.X = 0;
                timeDelay = (Top.position.y - BoardVisualController.Instance.GetGemByCoords(coords).transform.position.y) / duration;
                return timeDelay * 2.3f;
            default: return timeDelay;
        }
    }

    
    /// <summary>
    /// No animation: a coroutine with zero wait starts the destroy pass, rather than this call
    /// starting it directly.
    /// </summary>
    private void SZayac(Skills skill, CoordinatsPair coords)
    {
        Debug.Log("SZayac");
        GameLoader.Instance.CurGC.BlockAllExtendedLogics();
        BoardSkills.SZayac(GameLoader.Instance.CurGC.CurrentBoard, GameLoader.Instance.CurGC.CurTiles, coords);
        StartCoroutine(WaitForDestroy(0f));
        SkillIsCorrect(skill);
    }

    /// <summary>
    /// Candidate gems are fetched once for all busters. Each buster picks one at random, and an
    /// empty list ends the loop early. A buster value without a case leaves the gem type unchanged
    /// but still recreates its view. Afterwards the board is blocked and the destroy pass runs at
    /// once, with no delay.
    /// </summary>
    public void AddBusterToBoard(Busters[] busters)
    {
        
        var gems = BoardMathController.GetRandomGemsForBuster(GameLoader.Instance.CurGC.CurrentBoard, GameLoader.Instance.CurGC.CurTiles);
        foreach (var buster in busters)
        {
            if (gems.Count == 0)
                break;
            var gem = gems[UnityEngine.Random.Range(0, gems.Count)];
            switch (buster)
            {
                case Busters.BMulticolor:
                    gem.GType = GemTypes.MultiColor;
                    gem.GColor = GemColor.NoColor;
                    break;
                case Busters.BBlini:
                    gem.GType = GemTypes.Diamond;
                    break;
                
                case Busters.BBum:
                    gem.GType = GemTypes.Diag;
                    break;
            }
            BoardVisualController.Instance.CreateSpecialGem(gem, gem.GetViewName());
            Debug.Log(gem);
        }
        GameLoader.Instance.CurGC.BlockAllExtendedLogics();
        GameLoader.Instance.CurGC.UserBusterOnLevel = true;
        GameLoader.Instance.CurGC.CurGameState = GameState.InSkillAnimation;
        GameLoader.Instance.CurGC.RundDestroy(GameState.InDestroyAnimation);
        BoardVisualController.Instance.StartAnimations();
    }
        
    /// <summary>
    /// Shared delay used by every skill that changes the board before starting the destroy pass.
    /// </summary>
    private IEnumerator WaitForDestroy(float timeWait = .5f)
    {
        yield return new WaitForSeconds(timeWait);
        GameLoader.Instance.CurGC.RundDestroy(GameState.InDestroyAnimation);
    }

    
    

    /// <summary>
    /// Rejects a tile with no gem or tile view; on None or Block tiles only Food gems pass. Then
    /// Kistochka needs a destructible gem, SLopata also rejects Block and Nothing gem types, and
    /// SMagicWand needs a destructible, colorful gem. Other skills need only the first checks.
    /// Example: a Food gem on a Block tile with SMagicWand passes the tile rule but still fails
    /// unless it is colorful and destructible.
    /// </summary>
    public static bool CheckTileForSkill(Skills skill, CoordinatsPair coords)
    {
        var gem = BoardVisualController.Instance.GetGemByCoords(coords);
        if (gem == null)
            return false;
        var tile = BoardVisualController.Instance.GetTileByCoords(coords);
        if (tile == null)
            return false;

        //Food on NoncoloredTile
        if (tile.LogicTile.TileType == TileTypes.None || tile.LogicTile.TileType == TileTypes.Block)
        {
            if (gem.LogicGem.GType != GemTypes.Food)
                return false;
        }

        switch (skill)
        {
                case Skills.SKistochka:
                    if (gem.LogicGem.IsIndestructible())
                        return false;
                    break;
                case Skills.SLopata:
                    if(gem.LogicGem.GType == GemTypes.Block || gem.LogicGem.GType == GemTypes.Nothing)
                        return false;
                    if (gem.LogicGem.IsIndestructible())
                        return false;
                    break;
                case Skills.SMagicWand:
                    if (gem.LogicGem.IsIndestructible() || !gem.LogicGem.IsColorful())
                        return false;
                    break;
        }
        return true;
    }

}
