using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Match3;
using Assets.Scripts.Match3.SerializeJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The board rules through GameController as the AI copies run it: no visuals, every animation
/// step answered at once.
/// </summary>
public class BoardTests
{
    /// <summary>A level from rows of colour digits (1-6), '.' for a background colour (2-6, no line of
    /// three, no move); the top row spawns new pieces. The recipe asks for pieces of colour 1.</summary>
    internal static LevelSettings Level(string board, int turns = 20, int colorOneToCollect = 50)
    {
        var rows = board.Split('|');
        int n = rows.Length, m = rows[0].Length;
        var ls = new LevelSettings();
        ls.GenerateDefault();
        ls.BoardGems = new Gem[n, m];
        ls.Tiles = new Tile[n, m];
        for (int i = 0; i < n; i++)
            for (int j = 0; j < m; j++)
            {
                ls.BoardGems[i, j] = new Gem(i, j, Background(rows[i][j], i, j), GemTypes.Base);
                ls.Tiles[i, j] = new Tile(i, j) { IsStart = i == 0 };
            }
        ls.Recipe = new List<RecipeItem> { new RecipeItem { ParamItem = new Gem { GType = GemTypes.Base, GColor = GemColor.Color1 }, CountItem = colorOneToCollect } };
        ls.RecipeSecond = new List<RecipeItem>();
        ls.TurnToLoose = turns;
        return ls;
    }

    private static GemColor Background(char c, int i, int j)
    {
        return (GemColor)(c == '.' ? 2 + (i + j) % 5 : c - '0');
    }

    internal static GameController Start(LevelSettings ls, int seed = 7)
    {
        // A fresh player: no boosters left chosen by an earlier test land on the board.
        TestSetup.FreshPrefs();
        // The copies run inside the Game scene, where the window manager is always there.
        if (WindowManager.instance == null) new GameObject("WindowManager").AddComponent<WindowManager>();
        var gc = new GameController(false);
        gc.Init(new SessionStackTrace(seed) { LvlSettings = ls });
        return gc;
    }

    /// <summary>A swipe as the board sends it: target cell first, then the cell the finger started on.</summary>
    private static void Swipe(GameController gc, int fromX, int fromY, int toX, int toY)
    {
        gc.TryToSwipe(new[] { toX, toY, fromX, fromY });
    }

    private static GemColor[,] Colors(GameController gc)
    {
        var b = gc.CurrentBoard;
        var c = new GemColor[b.GetLength(0), b.GetLength(1)];
        foreach (var g in b) c[g.X, g.Y] = g.GColor;
        return c;
    }

    /// <summary>A row of three to make at the bottom left, and a spare move at the top right that the
    /// fall below does not touch, so no move ends in a shuffle.</summary>
    private const string Three = "....1.|...1.1|......|......|.1....|1.1...";

    [Fact]
    public void ValidSwipeMatchesScoresAndTakesATurn()
    {
        var gc = Start(Level(Three));
        Swipe(gc, 4, 1, 5, 1);

        Assert.Equal(GameState.CanMove, gc.CurGameState);
        Assert.Equal(1, (int)gc.CurrentTurn);
        Assert.True(gc.CurrentScore >= 30, "a line of three scores 30, got " + gc.CurrentScore);
        Assert.True(gc.FirstRecipe[0].CountItem <= 47, "the three pieces count for the recipe");
        Assert.DoesNotContain(gc.CurrentBoard.Cast<Gem>(), g => g.GType == GemTypes.Nothing);
    }

    [Fact]
    public void ASwapThatMatchesNothingIsNoMove()
    {
        var gc = Start(Level(Three));
        var b = gc.CurrentBoard;

        Assert.Contains(new MatchPoint(b[4, 1], b[5, 1]), gc.AllMoves);
        Assert.Contains(new MatchPoint(b[5, 1], b[4, 1]), gc.AllMoves);
        Assert.DoesNotContain(new MatchPoint(b[1, 1], b[1, 2]), gc.AllMoves);
        Assert.DoesNotContain(new MatchPoint(b[4, 1], b[4, 2]), gc.AllMoves);
    }

    [Theory]
    [InlineData("......|......|......|......|.1....|1.11..", 4, 1, 5, 1, "Row Col", 5, 1)]
    [InlineData("......|......|......|......|..1...|11.11.", 4, 2, 5, 2, "MultiColor", 5, 2)]
    [InlineData("......|......|......|..1...|..1...|.1.11.", 5, 1, 5, 2, "Diamond", 5, 2)]
    public void LongerMatchesMakeTheirSpecialPieceWhereTheSwipeLanded(string board, int fx, int fy, int tx, int ty, string types, int sx, int sy)
    {
        var gc = Start(Level(board));

        Swipe(gc, fx, fy, tx, ty);

        Assert.Contains(gc.CurrentBoard[sx, sy].GType.ToString(), types.Split(' '));
    }

    [Theory]
    [InlineData(GemTypes.Row, 30 + 5 * 10)]
    [InlineData(GemTypes.Col, 30 + 3 * 10)]
    public void ALinePieceInAMatchBlastsItsWholeLine(GemTypes type, int atLeastScore)
    {
        // A column of three at (3..5, 0) with a line piece at (4, 0): a row piece also clears the
        // other five pieces of row 4, a column piece the other three of column 0, 10 points each.
        var gc = Start(Level("......|......|......|1.....|1.....|.1...."));
        gc.CurrentBoard[4, 0].GType = type;

        Swipe(gc, 5, 1, 5, 0);

        Assert.True(gc.CurrentScore >= atLeastScore, type + " scored " + gc.CurrentScore);
        Assert.Equal(GameState.CanMove, gc.CurGameState);
    }

    [Fact]
    public void PiecesFallAndRefillFromTheSeededRandom()
    {
        var first = Start(Level(Three), 11);
        var above = first.CurrentBoard[3, 0].GColor;

        Swipe(first, 4, 1, 5, 1);
        var second = Start(Level(Three), 11);
        Swipe(second, 4, 1, 5, 1);

        Assert.DoesNotContain(first.CurrentBoard.Cast<Gem>(), g => g.GType == GemTypes.Nothing || g.GColor == GemColor.NoColor);
        Assert.Equal(Colors(first), Colors(second));
        Assert.Equal(first.CurrentScore, second.CurrentScore);
        // The row of three cleared row 5, columns 0 to 2: column 0 fell by one row.
        Assert.Equal(above, first.CurrentBoard[4, 0].GColor);
    }

    [Fact]
    public void AMatchTakesOneLayerOffADoubleCookieTile()
    {
        var ls = Level(Three);
        foreach (var t in ls.Tiles) { t.TileType = TileTypes.Cookie2; t.TileColor = GemColor.AnyColor; }
        var gc = Start(ls);

        Swipe(gc, 4, 1, 5, 1);

        Assert.Equal(TileTypes.Cookie1, gc.CurTiles[5, 0].TileType);
        Assert.Equal(TileTypes.Cookie2, gc.CurTiles[0, 0].TileType);
    }

    [Fact]
    public void TheLevelIsWonWhenTheRecipeIsMet()
    {
        var gc = Start(Level(Three, turns: 5, colorOneToCollect: 3));

        Swipe(gc, 4, 1, 5, 1);

        Assert.Equal(GameState.Win, gc.CurGameState);
        Assert.True(gc.InRecipeDone);
        Assert.True(gc.CurrentScore > gc.ScorePreWin, "the turns left are paid out as bonus pieces");
    }

    [Fact]
    public void TheLevelIsLostWhenItsTurnsRunOut()
    {
        var gc = Start(Level(Three, turns: 1));

        Swipe(gc, 4, 1, 5, 1);
        gc.CheckGameWinLoose();

        Assert.Equal(GameState.Loose, gc.CurGameState);
        Assert.Equal(LoosesTypes.ByTurns, gc.Ltype);
    }

    [Theory]
    [InlineData(Three, "......|......|......|......|......|......")]
    [InlineData("1.1|.1.", "234|561")]
    public void ABoardWithNoMoveIsShuffledIntoOneWithAMove(string start, string stuck)
    {
        var gc = Start(Level(start));
        var rows = stuck.Split('|');
        foreach (var g in gc.CurrentBoard) g.GColor = Background(rows[g.X][g.Y], g.X, g.Y);
        Assert.Empty(BoardMathController.FindAllMoves(gc.CurrentBoard, gc.CurTiles));

        gc.AdditionalLogicAfterTurn();

        Assert.Equal(GameState.CanMove, gc.CurGameState);
        Assert.NotEmpty(gc.AllMoves);
        var ready = BoardDestroy.TurnFindToDestroyV2(gc.CurrentBoard);
        Assert.True(ready == null || ready.Count == 0, "no line of three is left standing");
    }

    [Fact]
    public void ACopyPlaysWithoutTouchingTheOriginal()
    {
        var gc = Start(Level(Three));
        var colors = Colors(gc);

        var copy = gc.CreateCopy();
        copy.SwapByMove(copy.AllMoves.First(m => m.Equals(new MatchPoint(copy.CurrentBoard[4, 1], copy.CurrentBoard[5, 1]))));

        Assert.Equal(1, (int)copy.CurrentTurn);
        Assert.True(copy.CurrentScore > 0);
        Assert.Equal(0, (int)gc.CurrentTurn);
        Assert.Equal(0, (int)gc.CurrentScore);
        Assert.Equal(colors, Colors(gc));
        Assert.Equal(50, (int)gc.FirstRecipe[0].CountItem);
    }

    [Fact]
    public void ASessionSurvivesTheJsonRoundTrip()
    {
        var session = new SessionStackTrace(5) { LvlSettings = Level(Three, turns: 9) };
        session.LvlSettings.LevelNumber = 12;
        var original = new GameController(false);
        original.Init(session);

        var back = JSONController.DeSerializeSession(JSONController.SerializeSession(session));
        var restored = new GameController(false);
        restored.Init(back);

        Assert.Equal(5, back.RandomBaseSeed);
        Assert.Equal(9, (int)back.LvlSettings.TurnToLoose);
        Assert.Equal("12", back.LvlSettings.GelLevelId());
        Assert.Equal(Colors(original), Colors(restored));
        Assert.Equal(original.AllMoves, restored.AllMoves);
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(15, 0)]
    [InlineData(16, 1)]
    [InlineData(15017, 1001)]
    [InlineData(30009, 2001)]
    public void TheConfigMapsLevelIdsToChapters(int level, int chapter)
    {
        var config = ScriptableObject.CreateInstance<ConfigGame>();

        Assert.Equal(chapter, config.GetChapByLevelId(level));
    }

    /// <summary>A new piece's colour is a roll over SumOfDefaultColors: weights past it are never drawn,
    /// and a goal of that colour can't be met.</summary>
    [Fact]
    public void EveryShippedLevelCanDrawEachOfItsColours()
    {
        foreach (var file in System.IO.Directory.GetFiles(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "LevelsBase")))
        {
            var percents = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file))["LvlSettings"]["ColorPercents"].ToObject<int[]>();
            Assert.True(percents.Sum() <= LevelSettings.SumOfDefaultColors, file);
        }
    }
}
