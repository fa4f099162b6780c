/*
 * Drives the in-game HUD of the match-3 board. It spawns the two character models and shows, for
 * the current game type, the recipe goals, the turn or time counter and the board lock. It also
 * eases the shown score toward the real score while filling the star bar. Score, turn, board,
 * win-gem and player-change updates arrive as Messenger events added in Init and removed in
 * Destroyed. CutsomActivate resets the score target and calls NewBoardLoaded, so stars and labels
 * match the new level before Update animates them. Other code calls LandingGem,
 * GetPosRecipeItemBySpriteName and GetRecipe to route collected gems to the right player's recipe.
 */
using Assets.Scripts.Match3;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

namespace Assets.Scripts.Match3.UI
{
public class UIWindowMainGame : SimpleWindow
{
    public UILabel ScoreLabel;
    public UnityEngine.GameObject TurnGameObject;
    public UILabel TurnLabel;
    public UnityEngine.GameObject TimeGameObject;
    public UILabel TimeLabel;
    public UnityEngine.GameObject RecieptGameObject;
    UIBankaFill _bankaFill;
    public UISprite StarProgresBar;
    public UIGrid GridForRecieptSprites;
    public bool UseStandartWeight = false;
    public UnityEngine.GameObject AIRecipe;
    public UnityEngine.Transform CharSpawnPosLeft;
    public UnityEngine.Transform CharSpawnPosRight;
    public UnityEngine.GameObject Pig;
    public UITexture BgTopChapTex;
    public UnityEngine.Transform ButterflyExitPos;
    public UIEcButtonSkill[] SkillsButtons;
    public RecipeInGame Recipe1;
    public RecipeInGame Recipe2;

    /// <summary>
    /// Per-player recipe panel; GetRecipe returns Recipe2 only in AI-versus-AI levels, so every
    /// other mode uses Recipe1 alone.
    /// </summary>
    [Serializable]
    public class RecipeInGame
    {
        public UIButtonRecipeEdit NoRecipeCather;
        public UIGrid GridForRecieptSprites;
        public UnityEngine.GameObject Arrow;
        public List<RecipeView> RecipeItems = new List<RecipeView>();
    }

    /// <summary>
    /// _curScore is the value shown and eased each frame. _curRealScore is the target set by the
    /// ChangeScore event. _curTimeScore is the time since that target last changed, used as
    /// SmoothStep progress.
    /// </summary>
    int _curScore;
    int _curRealScore;
    float _curTimeScore;
    /// <summary>
    /// Last GameTimer value shown, so the time label is rewritten only when the timer moves.
    /// </summary>
    float _curGameTime;
    public UISprite LockLevel;

    public float TimeToReachScore = 1f;

    public List<GameObject> Stars = new List<GameObject>();
    /// <summary>
    /// Share of the star bar given to each star; with these defaults the bar reads 0.5 at the first
    /// star's score, 0.75 at the second and 1 at the third.
    /// </summary>
    public List<float> WeightStar = new List<float>( new float[] { 0.5f, 0.25f, 0.25f } );
    /// <summary>
    /// Highest star index already lit on this board; -1 means none, and FireStartOn ignores any
    /// index not above it.
    /// </summary>
    int maxStarActiv = -1;
    /// <summary>
    /// Win gems counted since the last turn change, subtracted from the displayed turns left.
    /// </summary>
    int _winGems;

    public GameObject PumpkinObject;
    public TweenColor PumkinLight;
    public StickerIconController PumkinOnOff;
    public UISprite PumpkinProgressbar;

    public Transform SourceOfAddturns;

    /// <summary>
    /// Fills in default characters for the game type, clears both spawn points and instantiates the
    /// two models from the quality-specific model folder. In ByReceptTurn the first character goes
    /// left and the second right; in the other types the sides are swapped.
    /// </summary>
    void CreateCharacters()
    {
		switch ( GameLoader.Instance.CurGC.CurLevelSettings.TypeGame )
		{
		case GameTypes.ByReceptTurn:
			GameLoader.Instance.CurGC.CurLevelSettings.Char1 = Characters3D.Masha;
			GameLoader.Instance.CurGC.CurLevelSettings.Char2 = Characters3D.Banka;
			break;
		case GameTypes.ByAIRecipeAI:
			// An enum value of 0 is treated as unset, so only missing characters get a default; a
			// Banka in the second slot is replaced by Pig in this mode.
			if (GameLoader.Instance.CurGC.CurLevelSettings.Char1 == 0)
			{
				GameLoader.Instance.CurGC.CurLevelSettings.Char1 = Characters3D.Masha;
			}
			if (GameLoader.Instance.CurGC.CurLevelSettings.Char2 == 0 || GameLoader.Instance.CurGC.CurLevelSettings.Char2 == Characters3D.Banka)
			{
				GameLoader.Instance.CurGC.CurLevelSettings.Char2 = Characters3D.Pig;
			}
			break;
		}
        TormenexStatic.DestroyChildrens( CharSpawnPosLeft );
        TormenexStatic.DestroyChildrens( CharSpawnPosRight );

        string path = StoragePath.Models + "/" + GameQualityController.QualityModelPrefix;
        // Masha loads a skin-specific prefab: with skin 2 in a ByReceptTurn level the name ends in
        // "Masha_Skin_2l", in other types it ends in "r".
        if ( GameLoader.Instance.CurGC.CurLevelSettings.Char1 == Characters3D.Masha )
        {
            path += GameLoader.Instance.CurGC.CurLevelSettings.Char1 + "_Skin_" + Eprefs.GetInt("MashaCurrentSkin",0);
            path += GameLoader.Instance.CurGC.CurLevelSettings.TypeGame == GameTypes.ByReceptTurn ? "l" : "r";
        }
        else
            path += GameLoader.Instance.CurGC.CurLevelSettings.Char1;
        TormenexStatic.InstantiateInParent( path, GameLoader.Instance.CurGC.CurLevelSettings.TypeGame == GameTypes.ByReceptTurn ? CharSpawnPosLeft : CharSpawnPosRight );

        GameObject twoModel = TormenexStatic.InstantiateInParent( StoragePath.Models + "/" + GameQualityController.QualityModelPrefix + GameLoader.Instance.CurGC.CurLevelSettings.Char2, GameLoader.Instance.CurGC.CurLevelSettings.TypeGame == GameTypes.ByReceptTurn ? CharSpawnPosRight : CharSpawnPosLeft );
        // The jar-fill reference is kept only when the second model is Banka; SetStarsAndBnkaFill
        // checks it for null before use.
        if ( GameLoader.Instance.CurGC.CurLevelSettings.Char2 == Characters3D.Banka )
            _bankaFill =
                twoModel.GetComponentInChildren<UIBankaFill>();
        // The scene's own Pig object is hidden when a Pig model is spawned as the second
        // character.
        if ( GameLoader.Instance.CurGC.CurLevelSettings.Char2 == Characters3D.Pig )
            Pig.SetActive( false );
    }

    protected override void Init()
    {
        base.Init();
        // Outside play mode no listeners are added, and Destroyed skips removal the same way; each
        // added listener must be removed with the same type and handler.
        if ( !Application.isPlaying )
            return;
        Messenger.AddListener<ObscuredInt>( GameEvents.ChangeScore.ToString(), SetNewScore );
        Messenger.AddListener<ObscuredInt>( GameEvents.ChangeTurn.ToString(), SetNewTurn );
        Messenger.AddListener<int>(GameEvents.AddTurns.ToString(), AddTurns);
        Messenger.AddListener( GameEvents.DrawBoard.ToString(), NewBoardLoaded );
        Messenger.AddListener (GameEvents.WinGemFly.ToString (), WinGemSpawn);
		Messenger.AddListener<Players>( GameEvents.ChangePlayer.ToString(), PlayerChange );
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        if ( !Application.isPlaying )
            return;
        Messenger.RemoveListener<ObscuredInt>( GameEvents.ChangeScore.ToString(), SetNewScore );
        Messenger.RemoveListener<ObscuredInt>( GameEvents.ChangeTurn.ToString(), SetNewTurn );
        Messenger.RemoveListener<int>(GameEvents.AddTurns.ToString(), AddTurns);
        Messenger.RemoveListener( GameEvents.DrawBoard.ToString(), NewBoardLoaded );
        Messenger.RemoveListener (GameEvents.WinGemFly.ToString (), WinGemSpawn);
        Messenger.RemoveListener<Players>( GameEvents.ChangePlayer.ToString(), PlayerChange );
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();

        // The pumpkin widget is shown from level 5 onward.
        EnableVisualPumpkin( GameLoader.Instance.CurGC.CurLevelSettings.LevelNumber > 4);

        // Setting the target to 0 restarts the easing from whatever _curScore currently holds.
        SetNewScore( 0 );
        NewBoardLoaded();
    }

    void NewBoardLoaded()
    {
        // The stars are hidden on each new board and maxStarActiv is reset, so each star can fire
        // again when the score reaches it.
        maxStarActiv = -1;
        // Stars is indexed 0 to 2 here and in FireStartOn, so the list needs at least three
        // entries.
        NGUITools.SetActive( Stars[0], false );
        NGUITools.SetActive( Stars[1], false );
        NGUITools.SetActive( Stars[2], false );

        // Game types not listed keep the widget visibility left from the previous board.
        switch ( GameLoader.Instance.CurGC.CurLevelSettings.TypeGame )
        {
            case GameTypes.ByReceptTurn:
                NGUITools.SetActive( TurnGameObject, true );
                NGUITools.SetActive( TimeGameObject, false );
                SetNewTurn( GameLoader.Instance.CurGC.CurrentTurn );
                NGUITools.SetActive( AIRecipe, false );
                NGUITools.SetActive( RecieptGameObject, true );
                LoadReciept( GameLoader.Instance.CurGC.FirstRecipe, Recipe1 );
                break;
            
            case GameTypes.ByReceptTime:
                NGUITools.SetActive( TurnGameObject, false );
                NGUITools.SetActive( TimeGameObject, true );
                SetNewTime( 0 );
                NGUITools.SetActive( AIRecipe, false );
                NGUITools.SetActive( RecieptGameObject, true );
                LoadReciept( GameLoader.Instance.CurGC.FirstRecipe, Recipe1 );
                break;

            case GameTypes.ByAIRecipeAI:
                NGUITools.SetActive( TimeGameObject, false );
                NGUITools.SetActive( AIRecipe, true );
                NGUITools.SetActive( RecieptGameObject, true );
                SetNewTurn( GameLoader.Instance.CurGC.CurrentTurn );
                LoadReciept( GameLoader.Instance.CurGC.FirstRecipe, Recipe1 );
                LoadReciept( GameLoader.Instance.CurGC.SecondRecipe, Recipe2 );
                break;
            // The challenge type shows the recipe area but loads no recipe into it.
            case GameTypes.ByAIChallange:
                NGUITools.SetActive( TimeGameObject, false );
                NGUITools.SetActive( RecieptGameObject, true );
                SetNewTurn( GameLoader.Instance.CurGC.CurrentTurn );
                break;
        }


        // The lock overlay covers the board at 108 units per cell minus 2: width comes from
        // dimension 1 and height from dimension 0, so 8 cells give 862.
        LockLevel.width = (GameLoader.Instance.CurGC.CurLevelSettings.BoardGems.GetLength( 1 ) * 108) - 2;
        LockLevel.height = (GameLoader.Instance.CurGC.CurLevelSettings.BoardGems.GetLength( 0 ) * 108) - 2;
        LockLevel.gameObject.SetActive( false );

        // Levels cycle through three top backgrounds in blocks of 15: levels 1 to 15 use 0, 16 to
        // 30 use 1, 31 to 45 use 2, and 46 starts again at 0.
        int bgId = ((int)GameLoader.Instance.Level - 1) / 15%3;
        string chapbgName = StoragePath.InGameTopBg + "/" + GameQualityController.QualityTexturePrefix + bgId;
        BgTopChapTex.mainTexture = Resources.Load( chapbgName, typeof( Texture ) ) as Texture;
    }

    /// <summary>
    /// Copies each recipe item into the next view slot. Base gems get a basket and other gems a
    /// plain sprite. CurCount and TargetCount are both set to the required count, so progress
    /// starts at 0/n.
    /// </summary>
    void LoadReciept( List<RecipeItem> recipeItems, RecipeInGame rcipeView)
    {
		int i = 0;
        foreach ( RecipeItem item in recipeItems )
        {
            // When the items outnumber the slots, the first item without a slot is removed from
            // the source list and the loop stops.
            if ( i >= rcipeView.RecipeItems.Count )
            {
                recipeItems.Remove( item );
                break;
            }
            Debug.Log( item );
            rcipeView.RecipeItems[i].RecieptSprite.spriteName = item.ParamItem.GetViewName();
            rcipeView.RecipeItems[i].NonBasketSprite.spriteName = item.ParamItem.GetViewName();

            NGUITools.SetActive( rcipeView.RecipeItems[i].Basket, item.ParamItem.GType == GemTypes.Base );
            NGUITools.SetActive( rcipeView.RecipeItems[i].NonBasketSprite.gameObject, !(item.ParamItem.GType == GemTypes.Base) );
            rcipeView.RecipeItems[i].BasketGem1.spriteName = item.ParamItem.GetViewName();
            rcipeView.RecipeItems[i].BasketGem2.spriteName = item.ParamItem.GetViewName();
            rcipeView.RecipeItems[i].CurCount = item.CountItem;
            rcipeView.RecipeItems[i].TargetCount = rcipeView.RecipeItems[i].CurCount;
            rcipeView.RecipeItems[i].RecipeEdit.Index = i;

            NGUITools.SetActive( rcipeView.RecipeItems[i].gameObject, true );
            i++;
        }
        // The placeholder button appears only when no item was loaded; the loop below hides the
        // unused slots.
        NGUITools.SetActive( rcipeView.NoRecipeCather.gameObject, i == 0 );
        Debug.Log( "count " + i );
        for ( int k = i; k < rcipeView.RecipeItems.Count; k++ )
            NGUITools.SetActive( rcipeView.RecipeItems[k].gameObject, false );

        UpdateCountViewAll( rcipeView.RecipeItems );

        // Asks the grid to lay out the now-visible slots again.
        rcipeView.GridForRecieptSprites.repositionNow = true;
    }

    /// <summary>
    /// Returns the transform of the button whose SkillId matches. When none matches it returns the
    /// window's own transform, so callers always get a position.
    /// </summary>
    public Transform GetSkillByName(Skills skill)
    {
        foreach ( UIEcButtonSkill button in SkillsButtons )
        {
            if ( skill == button.SkillId )
                return button.transform;
        }
        return transform;
    }

    void UpdateCountViewAll( List<RecipeView> ritems )
    {
        foreach ( RecipeView viewRecipe in ritems )
        {
            UpdateCountView( viewRecipe );
        }
    }

    /// <summary>
    /// CurCount counts down the items still needed. With TargetCount 10 and CurCount 3 the label
    /// reads "7/10"; at 0 or below, the done view and the localized collected text are shown.
    /// </summary>
    void UpdateCountView( RecipeView item )
    {
        if ( item.CurCount < 1 )
        {
            NGUITools.SetActive( item.DoneView, true );
            NGUITools.SetActive( item.NotDoneView, false );
            item.RecieptLabel.text = ScriptLocalization.Get(LK.Collected);
        }
        else
        {
            NGUITools.SetActive( item.DoneView, false );
            NGUITools.SetActive( item.NotDoneView, true );
            item.RecieptLabel.text = string.Format( "{0}/{1}",
                                                    item.TargetCount - item.CurCount,
                                                    item.TargetCount );
        }
    }

    /// <summary>
    /// Only the target changes here; Update then eases _curScore toward it, and clearing the
    /// elapsed time restarts that easing from the current display.
    /// </summary>
    void SetNewScore( ObscuredInt newScore )
    {
        _curRealScore = newScore;
        _curTimeScore = 0;
    }

    /// <summary>
    /// Shows the controller's turns left and clears the win-gem count that WinGemSpawn subtracts.
    /// </summary>
    void SetNewTurn( ObscuredInt curTurn )
    {
        _winGems = 0;
        TurnLabel.text = GameLoader.Instance.CurGC.TurnToLoose().ToString();
    }

    /// <summary>
    /// Each win gem lowers the shown turns by one without touching the controller; the next
    /// SetNewTurn shows the controller's value again.
    /// </summary>
    void WinGemSpawn()
    {
        _winGems++;
        TurnLabel.text = (GameLoader.Instance.CurGC.TurnToLoose() - _winGems).ToString();
    }

    /// <summary>
    /// Shows the time left, clamped at zero, with two decimals: TimeToLoose 60 and curTime 12.5
    /// give "47.50".
    /// </summary>
    void SetNewTime( float curTime )
    {
        float cc = GameLoader.Instance.CurGC.CurLevelSettings.TimeToLoose - curTime;
        if ( cc < 0 )
            cc = 0;
        TimeLabel.text = string.Format( "{0:0.00}", cc );
    }

    /// <summary>
    /// Lights each star once per board. The first call for an index broadcasts StarFireOn and plays
    /// the sound; later calls return early until NewBoardLoaded resets maxStarActiv.
    /// </summary>
    void FireStartOn( int starId )
    {
        if ( maxStarActiv >= starId ) return;
        NGUITools.SetActive( Stars[starId], true );
        Messenger.Broadcast<int>( GameEvents.StarFireOn.ToString(), starId );
        MasterAudio.PlaySound( SoundNames.StartFireOn.ToString() );
        maxStarActiv = starId;
    }

    /// <summary>
    /// Builds the 0-to-1 star-bar value. Each star reached adds its full weight, and the stretch
    /// toward the next unreached star adds its weight in proportion. With thresholds 1000, 2000,
    /// 3000 and the default weights, a score of 500 gives 0.25, 1500 gives 0.625, and 3000 or more
    /// gives 1.
    /// </summary>
    void SetStarsAndBnkaFill()
    {
        //  оценка для каждой звезды которую мы достигли 
        float fValue = 0f;
        if ( _curScore >= GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[0] )  //если набрали на первую звезду и больше
        {
            fValue += WeightStar[0];   //плюсуем оценку за первую звезду
            FireStartOn( 0 );
            if ( _curScore >= GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[1] )  //если набрали на вторую и больше
            {
                fValue += WeightStar[1];  //плюсуем оценку за вторую звезду
                FireStartOn( 1 );
                if ( _curScore >= GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[2] )  //если набрали на третью или больше
                {
                    fValue += WeightStar[2];  //плюсуем оценку за третью звезду
                    FireStartOn( 2 );

                }
                else
                    fValue += (WeightStar[2]
                               / ( GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[2] -
                                  GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[1] ))
                              * ( _curScore -
                                 GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[1] ) ;
            }
            else
                fValue += ( WeightStar[1]
                            / ( GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[1] -
                               GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[0] )
                            *( _curScore -
                              GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[0] ));
        }
        else
        {
            fValue += (1 - ( float )(( int )GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[0] -
                                      _curScore )/ (( int )GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[0]))
                      *WeightStar[0];
        }
        // This mode ignores the weights and uses score over the third threshold, capped at 1, so
        // 1500 of 3000 gives 0.5; the code above has already lit the stars.
        if ( UseStandartWeight )
        {
            fValue = ( float )_curScore /
                     ( int )GameLoader.Instance.CurGC.CurLevelSettings.ScoreCountToStars[2];
            if ( fValue > 1 )
                fValue = 1;
        }
        // The same value drives the jar fill when Banka is the second character.
        if ( _bankaFill != null && GameLoader.Instance.CurGC.CurLevelSettings.Char2 == Characters3D.Banka )
            _bankaFill.SetNewVal( fValue );
        StarProgresBar.fillAmount = fValue;
    }

    /// <summary>
    /// Finds the first slot in the player's recipe whose sprite matches the landed gem. It lowers
    /// that slot's count by one, plays its animation and sounds, and refreshes its label; a gem
    /// matching no slot changes nothing.
    /// </summary>
    public void LandingGem( string spriteName, Players p )
    {
        RecipeInGame recipe = GetRecipe( p );
        foreach ( RecipeView recipeView in recipe.RecipeItems )
        {
            if ( recipeView.RecieptSprite.spriteName == spriteName )
            {
                recipeView.CurCount--;
                recipeView.Animation.PlayAnimation();
                MasterAudio.PlaySound( SoundNames.GemToRecipe.ToString() );
                MasterAudio.PlaySound( SoundNames.Stack_01.ToString() );
                UpdateCountView( recipeView );
                break;
            }
        }
    }

    /// <summary>
    /// Gives the world position of the matching recipe sprite, or Vector3.zero when no slot
    /// matches.
    /// </summary>
    public Vector3 GetPosRecipeItemBySpriteName(string spriteName, Players p)
    {
        RecipeInGame recipe = GetRecipe( p );
        foreach ( RecipeView recipeView in recipe.RecipeItems )
        {
            if ( recipeView.RecieptSprite.spriteName == spriteName )
            {
                return recipeView.RecieptSprite.transform.position;
            }
        }
        return Vector3.zero;
    }

    public RecipeInGame GetRecipe( Players p )
    {
        if ( GameLoader.Instance.CurGC.CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI )
        {
            return p == Players.Player2 ? Recipe2 : Recipe1;
        }
        else 
            return Recipe1;
    }

    void Update()
    {
        // In timed levels the label is rewritten only when the shared GameTimer has changed since
        // the last frame.
        if ( GameLoader.Instance.CurGC.CurLevelSettings.TypeGame == GameTypes.ByReceptTime && _curGameTime != GameLoader.Instance.GameTimer )
            SetNewTime( _curGameTime = GameLoader.Instance.GameTimer );
        // Score easing and the star bar are recomputed only while the shown score differs from the
        // target.
        if ( _curScore == _curRealScore )
            return;
        SmoothScores();
        SetStarsAndBnkaFill();
    }

    void SmoothScores()
    {
        _curTimeScore += Time.deltaTime;

        // A TimeToReachScore near zero would divide by zero below, so in that case the shown score
        // stays where it is.
        if ( Math.Abs( TimeToReachScore ) < 0.001f ) return;

        // SmoothStep eases from the current display toward the target by elapsed time over
        // TimeToReachScore. Once that ratio reaches 1 it returns the target, and Update stops
        // calling this. The cast drops the fraction.
        _curScore = ( int )Mathf.SmoothStep( _curScore, _curRealScore, _curTimeScore / TimeToReachScore );

        if ( ScoreLabel == null ) return;
        ScoreLabel.text = _curScore.ToString();
    }

    void PlayerChange( Players player )
    {
        // While Player2 moves, the lock overlay covers the board and only the second recipe's
        // arrow is shown.
        LockLevel.gameObject.SetActive( player == Players.Player2 );
        Recipe1.Arrow.SetActive( player != Players.Player2 );
        Recipe2.Arrow.SetActive( player == Players.Player2 );
    }

    public void EnableVisualPumpkin( bool enable = true)
    {
        // The sticker shown on the pumpkin comes from the saved active-sticker preference.
        PumkinOnOff.SetSticker( (StickerType)ObscuredPrefs.GetInt( SK.StickerActive ) );
        NGUITools.SetActive( PumpkinObject, enable );
    }

    public void PukminEvent()
    {
        // Flips the controller's Halloween flag. When it is on, the light tween runs on a white
        // sprite; when it is off, the tween stops and the sprite becomes transparent.
        GameLoader.Instance.CurGC.InHalloween = !GameLoader.Instance.CurGC.InHalloween;
        if ( GameLoader.Instance.CurGC.InHalloween )
        {
            PumkinLight.enabled = true;
            PumkinLight.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            PumkinLight.enabled = false;
            PumkinLight.GetComponent<UISprite>().color = Color.clear;
        }
    }

    public void PumpkinProgressBarSet(float value)
    {
        PumpkinProgressbar.fillAmount = value;
    }

    /// <summary>
    /// Starts one fly-in animation per added turn, each given its index and OnAddTurn as the
    /// callback. It also pulses the turn label, growing it by 0.4 and back three times over six
    /// yoyo loops.
    /// </summary>
    void AddTurns(int addedTurns)
    {
        // Stored for OnAddTurn, which needs the batch size to work out the in-between counts.
        _addedTurnsLast = addedTurns;

        for ( int i = 0; i < addedTurns; i++ )
        {
            StartCoroutine( BoardVisualController.Instance.AddTurnsAnimation( 
                SourceOfAddturns, TurnLabel.transform, i, OnAddTurn ) );
        }

        TurnLabel.transform.DOScale( new Vector3( 0.4f, 0.4f, 0.4f ), 0.5f ).SetRelative().SetLoops( 6, LoopType.Yoyo );
    }

    int _addedTurnsLast;

    /// <summary>
    /// Counts the label up by one per arriving turn: with 5 added turns, the callbacks for t = 0 to
    /// 4 show TurnToLoose minus 4 up to TurnToLoose.
    /// </summary>
    void OnAddTurn(int t)
    {
        TurnLabel.text = (GameLoader.Instance.CurGC.TurnToLoose() - _addedTurnsLast + 1 + t).ToString();
        MasterAudio.PlaySound(SoundNames.GemNewCreate.ToString());
    }
}
}
