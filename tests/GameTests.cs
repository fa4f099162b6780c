/*
 * Drives the Game scene with the player's command strings and checks board, HUD and window state
 * after each step. StartLevel resets prefs, picks the level, keeps the saved seed, loads the
 * scene, settles it and clicks past the goals window, and each test here starts a level through
 * it. The static helpers then read the live controller through Gc, turn a listed move into a swipe
 * command, or query open windows and label text. IsOpen, Text, Gc, Play, Popups and WinTheLevel
 * are internal and are also called from the other test classes, so they rely on whatever scene the
 * caller has loaded.
 */
using System.Linq;
using Assets.Scripts.Match3;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// The Game scene as player/ builds it, driven with the player's own commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Path prefix of the popup windows in the scene hierarchy; Play, the goals window's play
    /// button under it, is clicked by StartLevel and by other classes to begin a level.
    /// </summary>
    internal const string Popups = "UI Root/Popups/";
    internal const string Play = Popups + "WINDOW RecipeCheck Group 2/ButtonPlay";

    /// <summary>
    /// Read anew on each access, so after a replay or reload it returns whatever controller the
    /// loader holds at that moment.
    /// </summary>
    internal static GameController Gc { get { return GameLoader.Instance.CurGC; } }

    /// <summary>A first run of the game on the level, with fresh prefs, past the goals window.</summary>
    internal static void StartLevel(int level = 1, int coins = 0, bool keepPrefs = false)
    {
        // keepPrefs skips the reset and the coin count so a caller can set prefs first; the
        // tutorial flag, level and seed settings below still apply.
        if (!keepPrefs)
        {
            TestSetup.FreshPrefs();
            PlayerPrefs.SetInt("MoneyCount", coins);
        }
        // The level reaches the scene only through prefs, so Save has to come before the scene is
        // loaded.
        PlayerPrefs.SetInt("TutorComplite_1", 1);
        PlayerPrefs.SetInt("LevelSelectToLoad", level);
        PlayerPrefs.Save();
        // Each level replays the seed it was saved with, so every run plays the same boards.
        ConfigManager.GetConfig().GenerateNewSeedOnLoad = false;
        // Game.Start runs before the load and Settle after it, so the goals window is up when Play
        // is clicked; the click's reply must begin with "open: ".
        Game.Start();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        Game.Settle();
        Assert.StartsWith("open: ", Game.Execute("click " + Play));
    }

    /// <summary>
    /// Uses the row difference first and the column difference only when the rows match. Example:
    /// Gem1 (3,4) and Gem2 (3,5) give dr 0 and dc 1, so "swipe 3 4 right"; a pair with equal row
    /// and column falls through to "left".
    /// </summary>
    internal static string SwipeOf(MatchPoint m)
    {
        int dr = m.Gem2[0] - m.Gem1[0], dc = m.Gem2[1] - m.Gem1[1];
        var dir = dr == 1 ? "down" : dr == -1 ? "up" : dc == 1 ? "right" : "left";
        return "swipe " + m.Gem1[0] + " " + m.Gem1[1] + " " + dir;
    }

    /// <summary>Plays the game's first listed move, as a swipe.</summary>
    internal static string PlayAMove()
    {
        // The move played is whichever the controller lists first, so it depends on the board and
        // seed; an empty move list throws here.
        return Game.Execute(SwipeOf(Gc.AllMoves[0]));
    }

    /// <summary>Whether the piece at from, moved to to, stands in a line of three of its colour there.</summary>
    private static bool Lands(int[] from, int[] to)
    {
        // Tests the six line shapes that include the target cell: centred, two to one side and two
        // to the other, across and down. Example: a red piece moved from (2,2) to (2,3) lands if
        // (2,4) and (2,5) are red.
        var b = Gc.CurrentBoard;
        var color = b[from[0], from[1]].GColor;
        // Off-board cells count as not matching, so edges need no separate checks; the origin cell
        // is excluded because the piece leaves it.
        System.Func<int, int, bool> same = (r, c) => r >= 0 && c >= 0 && r < b.GetLength(0) && c < b.GetLength(1)
            && !(r == from[0] && c == from[1]) && b[r, c].GColor == color;
        int r0 = to[0], c0 = to[1];
        return (same(r0, c0 - 1) && same(r0, c0 + 1)) || (same(r0, c0 - 1) && same(r0, c0 - 2)) || (same(r0, c0 + 1) && same(r0, c0 + 2))
            || (same(r0 - 1, c0) && same(r0 + 1, c0)) || (same(r0 - 1, c0) && same(r0 - 2, c0)) || (same(r0 + 1, c0) && same(r0 + 2, c0));
    }

    /// <summary>Plays the game's first listed move until the level is won (the tests' levels are won well within their turns).</summary>
    internal static void WinTheLevel()
    {
        // At most 25 moves, stopping once the state leaves CanMove; a level not won by then fails
        // the Win assertion instead of looping.
        for (int i = 0; i < 25 && Gc.CurGameState == GameState.CanMove; i++) PlayAMove();
        Assert.True(IsOpen(WindowNames.Win));
    }

    internal static bool IsOpen(WindowNames window)
    {
        // Matches by name string, so any open window whose WindowNameString equals the enum's name
        // counts.
        return Game.OpenWindows().Any(w => w.WindowNameString == window.ToString());
    }

    internal static string Text(string path)
    {
        // Find returns null for a missing path, as other tests rely on, so a missing label throws
        // here instead of yielding text.
        return Game.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void ALevelStartsWithoutExceptions()
    {
        var exceptions = new System.Collections.Generic.List<string>();
        // Only exception logs are kept, and only while StartLevel runs; the finally removes the
        // handler even if the start throws.
        System.Action<string, LogType> log = (text, type) => { if (type == LogType.Exception) exceptions.Add(text); };
        Debug.Logged += log;
        try { StartLevel(); }
        finally { Debug.Logged -= log; }

        Assert.Empty(exceptions);
        Assert.Equal(GameState.CanMove, Gc.CurGameState);
    }

    [Fact]
    public void ASwipePlaysAMoveAndTheHudFollows()
    {
        StartLevel();
        // Remaining count of the first goal before the move; the amount it drops by is what the
        // goal label must show as collected.
        var goal = Gc.FirstRecipe[0].CountItem;

        var board = PlayAMove();
        // The collected pieces fly to the goals after the board is idle.
        Game.Execute("wait 10");

        // The swipe command's reply is a board description, and its score text must match the
        // HUD's score label followed by a comma.
        Assert.Contains("state CanMove", board);
        Assert.Equal(1, (int)Gc.CurrentTurn);
        Assert.True(Gc.CurrentScore >= 30);
        // The turn label shows turns left: one move was played, so it reads TurnToLoose minus one.
        Assert.Equal((Gc.CurLevelSettings.TurnToLoose - 1).ToString(), Text("UI Root/WINDOW MainGameView Group 1/TurnLabel"));
        Assert.Contains("score " + Text("UI Root/WINDOW MainGameView Group 1/ScoreLabel") + ",", board);
        var collected = goal - Gc.FirstRecipe[0].CountItem;
        // Example: a goal of 20 with 17 left after the move must read "3/20".
        Assert.Equal(collected + "/" + goal, Text("UI Root/WINDOW MainGameView Group 1/Recipe1/GridForRecieptSprites/Goal0/RecieptLabel"));
        // No cell may stay empty once the board has refilled.
        Assert.DoesNotContain(Gc.CurrentBoard.Cast<Gem>(), g => g.GType == GemTypes.Nothing);
    }

    [Fact]
    public void ATapOnATileReachesThatTile()
    {
        StartLevel(2);
        var taps = new System.Collections.Generic.List<string>();
        // Records each ClickOnTile event as X_Y, so the assertion checks each tile's name reaches
        // the same coordinates in the same order.
        Messenger.AddListener<CoordinatsPair>(GameEvents.ClickOnTile.ToString(), c => taps.Add(c.X + "_" + c.Y));

        foreach (var tile in new[] { "0_0", "2_2", "6_5" })
            Game.Execute("click UI Root/Board/Tiles/GridTiles/Tile_" + tile);

        Assert.Equal(new[] { "0_0", "2_2", "6_5" }, taps);
    }

    [Fact]
    public void ADiagonalDragSwapsAlongItsLongerAxis()
    {
        StartLevel();
        var swipes = new System.Collections.Generic.List<int[]>();
        Messenger.AddListener<int[]>(GameEvents.SwipeGem.ToString(), swipes.Add);
        var catcher = Object.FindObjectOfType<UIBoardClickCatcher>();
        // Screen offsets of one column and one row from tile (2,2), taken on the click catcher so
        // the drag uses its coordinates.
        var from = Game.TileCentre(catcher, 2, 2);
        var right = Game.TileCentre(catcher, 2, 3) - from;
        var down = Game.TileCentre(catcher, 3, 2) - from;

        // Mostly to the right, and just over into the row below.
        UICamera.Press(catcher.gameObject, from);
        // A full column right plus 0.6 of a row down: the horizontal part is the larger one, so
        // the swipe must stay in row 2.
        UICamera.DragTo(from + right + down * 0.6f);
        UICamera.Release();

        // The swipe must name only row 2, columns 3 and 2, so the downward part of the drag was
        // dropped.
        Assert.Equal(new[] { 2, 3, 2, 2 }, swipes[0]);
    }

    [Fact]
    public void APieceThatStopsShowingAFruitLeavesTheFruitAnimations()
    {
        StartLevel();
        PlayAMove();
        Game.Execute("wait 10");

        // The private ActiveGemAnimators field is read through reflection as an IList so its
        // members can be searched.
        var animated = (System.Collections.IList)typeof(BoardVisualController).GetField("ActiveGemAnimators",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(BoardVisualController.Instance);
        // Only pieces whose sprite view is active; none of their fruit animators may still be in
        // that list.
        var gems = Object.FindObjectsOfType<GemMono>().Where(g => g.SpriteView.gameObject.activeSelf).ToList();
        Assert.NotEmpty(gems);
        Assert.All(gems, g => Assert.DoesNotContain(g.FruitsAnimated, f => animated.Contains(f.GetComponent<FruitAnimationController>())));
    }

    [Fact]
    public void AnInvalidSwipeSwapsBack()
    {
        StartLevel();
        var b = Gc.CurrentBoard;
        var colors = b.Cast<Gem>().Select(g => g.GColor).ToArray();
        // Builds each horizontal neighbour pair row by row and takes the first that the controller
        // does not list as a move; First throws if every pair is a move.
        var wrong = Enumerable.Range(0, b.GetLength(0)).SelectMany(r => Enumerable.Range(0, b.GetLength(1) - 1).Select(c => new MatchPoint(b[r, c], b[r, c + 1])))
            .First(m => !Gc.AllMoves.Contains(m));

        var board = Game.Execute(SwipeOf(wrong));

        Assert.Contains("state CanMove", board);
        // No turn is spent, and every colour is back in its cell.
        Assert.Equal(0, (int)Gc.CurrentTurn);
        Assert.Equal(colors, Gc.CurrentBoard.Cast<Gem>().Select(g => g.GColor).ToArray());
    }


    [Fact]
    public void OutOfTurnsOffersAContinueForCoins()
    {
        StartLevel(coins: 100);
        // One turn, so the single move below ends the turns.
        Gc.CurLevelSettings.TurnToLoose = 1;
        // Five goals, one more than the window's slots: the fifth is not shown, and stays a goal.
        for (int i = 0; i < 4; i++)
        {
            Gc.FirstRecipe.Add(new RecipeItem { CountItem = 1 });
            Gc.CurLevelSettings.Recipe.Add(new RecipeItem { CountItem = 1 });
        }
        PlayAMove();
        Assert.True(IsOpen(WindowNames.EndTurns));
        Assert.Equal(5, Gc.FirstRecipe.Count);
        // Coins and price are read once the window is open, before buying.
        var coins = (int)CurrencyController.Instance.Money;
        var price = (int)CurrencyController.Instance.GetPriceContinueGame();

        Game.Execute("click " + Popups + "WINDOW EndTurns Group 2/ButtonBonus/ButtonBuy");
        // The closed window's button is hidden with it.
        Assert.StartsWith("no object", Game.Execute("click " + Popups + "WINDOW EndTurns Group 2/ButtonBonus/ButtonBuy"));

        // The price is taken once: the second click found no button.
        Assert.Equal(coins - price, (int)CurrencyController.Instance.Money);
        Assert.False(IsOpen(WindowNames.EndTurns));
        // TurnToLoose was set to 1 above; after the continue it must be 6.
        Assert.Equal(6, (int)Gc.CurLevelSettings.TurnToLoose);
        Assert.Equal(GameState.CanMove, Gc.CurGameState);
    }

    [Fact]
    public void GivingUpCostsTheLifeSpentOnTheLevelAndReplays()
    {
        StartLevel();
        var lives = (int)CurrencyController.Instance.Hp;
        Gc.CurLevelSettings.TurnToLoose = 1;
        PlayAMove();

        Game.Execute("click " + Popups + "WINDOW EndTurns Group 2/ButtonGiveUp");

        Assert.True(IsOpen(WindowNames.Loose));
        Assert.False(IsOpen(WindowNames.EndTurns));
        // Giving up leaves the life count as it was before the move, and stores a loss for level 1
        // in prefs.
        Assert.Equal(lives, (int)CurrencyController.Instance.Hp);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelLose_1"));

        Game.Execute("click " + Popups + "WINDOW Loose Group 2/HasLifes/ButtonReplay");

        // Replay brings back the goals window with the turn count at zero.
        Assert.True(IsOpen(WindowNames.RecipeCheck), "the level starts again");
        Assert.Equal(0, (int)Gc.CurrentTurn);
    }

    [Fact]
    public void ATimedLevelIsLostWhenItsClockRunsOut()
    {
        StartLevel(9);
        Assert.Equal(GameTypes.ByReceptTime, Gc.CurLevelSettings.TypeGame);
        for (int i = 0; i < 3; i++)
        {
            var before = (float)Gc.GameTimer;
            PlayAMove();
            // Each move adds under three seconds of game time, since the command returns once the
            // board is idle.
            Assert.True(Gc.GameTimer - before < 3f, "a move settles once the board is idle");
        }
        var time = (float)Gc.GameTimer;

        Game.Execute("wait 5");
        Assert.True(Gc.GameTimer >= time + 4.9f, "the clock runs with the frames");
        // Waiting the level's whole time limit on top of that must run the clock out.
        Game.Execute("wait " + Gc.CurLevelSettings.TimeToLoose);

        Assert.Equal(GameState.Loose, Gc.CurGameState);
        Assert.Equal(LoosesTypes.ByTime, Gc.Ltype);
        Assert.True(IsOpen(WindowNames.EndTurns));
    }

    [Fact]
    public void TheComputerPlaysItsTurnAfterThePlayer()
    {
        StartLevel(15);
        Assert.Equal(GameTypes.ByAIRecipeAI, Gc.CurLevelSettings.TypeGame);
        var players = new System.Collections.Generic.List<Players>();
        Messenger.AddListener<Players>(GameEvents.ChangePlayer.ToString(), players.Add);
        // Sum of the computer's remaining goals, which its move must lower.
        var computersGoals = Gc.SecondRecipe.Sum(r => r.CountItem);

        PlayAMove();

        // Both player changes happen within the one swipe command: to Player2, then back to
        // Player1.
        Assert.Equal(new[] { Players.Player2, Players.Player1 }, players.Take(2));
        Assert.Equal(Players.Player1, Gc.CurPlayer);
        Assert.Equal(GameState.CanMove, Gc.CurGameState);
        Assert.True(Gc.SecondRecipe.Sum(r => r.CountItem) < computersGoals, "the computer's move counts for its goals");
    }

    [Fact]
    public void HalloweenPumpkinsComeAfterTheStagesOfSpecialPieces()
    {
        StartLevel(5);
        Assert.Equal(3, PlayerPrefs.GetInt(SK.HalloweenT));
        const string bar = "show UI Root/WINDOW MainGameView Group 1/Pumpkin/PumpkinProgressbar";
        // The pumpkin bar starts empty on this level.
        Assert.EndsWith(" fill 0", Game.Execute(bar));
        var fills = new System.Collections.Generic.List<string>();
        // Up to eight moves, stopping as soon as TikvaHelp has been played.
        for (int turn = 0; turn < 8 && !DarkTonic.MasterAudio.MasterAudio.Played.Contains("TikvaHelp"); turn++)
        {
            // The piece that the swap moves into the line becomes a line piece, so the move
            // blasts one special piece.
            var m = Gc.AllMoves.First(x => Lands(x.Gem1, x.Gem2) || Lands(x.Gem2, x.Gem1));
            // The piece whose new place makes the line; it is the one turned into a Row piece.
            var moved = Lands(m.Gem1, m.Gem2) ? m.Gem1 : m.Gem2;
            Gc.CurrentBoard[moved[0], moved[1]].GType = GemTypes.Row;
            Game.Execute(SwipeOf(m));
            fills.Add(Game.Execute(bar));
        }

        // At least one reading must show a partial fill, a value starting with "0.".
        Assert.Contains(fills, f => f.Contains(" fill 0."));
        Assert.Contains("TikvaHelp", DarkTonic.MasterAudio.MasterAudio.Played);
    }

    [Fact]
    public void ABoardWithNoMoveIsShuffledBehindTheShuffleWindow()
    {
        StartLevel();
        // Colour comes from (X+Y) mod 5, so neighbours always differ and any three cells in a row
        // or column have three colours; e.g. (0,0) gets 2 and (0,1) and (1,0) get 3. No swap can
        // then form a line.
        foreach (var g in Gc.CurrentBoard) g.GColor = (GemColor)(2 + (g.X + g.Y) % 5);
        var shuffleSeen = false;
        // Set only if the Shuffle window is open at the moment the state becomes
        // InShuffleAnimation.
        Messenger.AddListener<GameState>(GameEvents.ChangeGameState.ToString(), s => shuffleSeen |= s == GameState.InShuffleAnimation && IsOpen(WindowNames.Shuffle));

        // Runs the after-turn logic on the rigged board directly, and Settle lets the shuffle play
        // out.
        Gc.AdditionalLogicAfterTurn();
        Game.Settle();

        Assert.True(shuffleSeen);
        Assert.False(IsOpen(WindowNames.Shuffle));
        Assert.Equal(GameState.CanMove, Gc.CurGameState);
        Assert.NotEmpty(Gc.AllMoves);
    }

    [Fact]
    public void TheInLevelButtonsOpenHelpAndLeaveTheLevel()
    {
        StartLevel();
        Game.Execute("click UI Root/WINDOW MainGameView Group 1/ButtonHelp");
        Assert.True(IsOpen(WindowNames.TutorialWindow));
        var help = Popups + "WINDOW TutorialWindow Group 2/";
        var pages = new System.Collections.Generic.List<string> { Text(help + "DescriptionLabel") };
        for (int i = 0; i < 5; i++)
        {
            Game.Execute("click " + help + "ButtonNext");
            pages.Add(Text(help + "DescriptionLabel"));
        }
        // The first page and the five after it must all differ, and none may be empty or start
        // with the window's name.
        Assert.Equal(6, pages.Distinct().Count(p => p.Length > 0 && !p.StartsWith("TutorialWindow")));
        // On the sixth page its dot, Dot5, shows as full.
        Assert.Equal("PAGE_FULL", Game.Find(help + "Dot5").GetComponent<UISprite>().spriteName);
        Game.Execute("click " + help + "ButtonClose");
        Assert.False(IsOpen(WindowNames.TutorialWindow));

        Game.Execute("click UI Root/WINDOW MainGameView Group 1/ButtonExit");
        Assert.True(IsOpen(WindowNames.ExitFromLevel));
        Game.Execute("click " + Popups + "WINDOW ExitFromLevel Group 2/ButtonExit");

        // Leaving the level loads the MainMenu scene.
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
