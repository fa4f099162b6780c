using System.Linq;
using Assets.Scripts.Match3;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The tutorials of both scenes as player/ builds them: level 1's taught moves, level 3's skill
/// and the booster on the map's level 4.
/// </summary>
public class TutorialTests
{
    private const string Hud = "UI Root/WINDOW MainGameView Group 1/";
    private const string FirstMoves = "UI Root/TutorLoader/TutorFirstMoves(Clone)/";
    private const string Shovel = "UI Root/TutorLoader/TutorSkillShovel(Clone)/";
    private const string Booster = "UI Root/TutorLoaderMenu/TutorMenuBooster(Clone)/";
    private const string Select = "UI Root/Popups/WINDOW LevelSelect Group 2/";

    private static GameController Gc { get { return GameTests.Gc; } }

    /// <summary>
    /// Builds an expected swap from two index pairs, in the same order in which AllMoves lists
    /// them, so equality against AllMoves checks the exact taught move.
    /// </summary>
    private static MatchPoint Move(int r1, int c1, int r2, int c2)
    {
        return new MatchPoint { Gem1 = new[] { r1, c1 }, Gem2 = new[] { r2, c2 } };
    }

    /// <summary>A start of the game on the level, with fresh prefs unless kept, past the goals
    /// window; the level's board replays its saved seed, as the taught moves need.</summary>
    private static void StartLevel(int level, bool keepPrefs = false)
    {
        // With keepPrefs set, the prefs of the previous start are reused, so finished tutorial
        // keys stay set; the first test's last part uses this to check that a done tutorial is not
        // shown again.
        if (!keepPrefs) TestSetup.FreshPrefs();
        PlayerPrefs.SetInt("LevelSelectToLoad", level);
        PlayerPrefs.Save();
        // With a new seed, the board would differ from the one the tutorial's masks and expected
        // moves were made for.
        ConfigManager.GetConfig().GenerateNewSeedOnLoad = false;
        Game.Start();
        SceneManager.LoadScene("Game");
        Game.Settle();
        Game.Execute("click " + GameTests.Play);
    }

    /// <summary>
    /// Compares world positions, so each mask check proves that the mask sits exactly over the
    /// object it highlights.
    /// </summary>
    private static Vector3 At(string path)
    {
        return Game.Find(path).transform.position;
    }

    [Fact]
    public void TheFirstLevelsTutorialLetsOnlyTheTaughtMovesThroughStageByStage()
    {
        StartLevel(1);
        Assert.True(Gc.InTutor);
        Assert.Equal("Swap these two pieces to line up three of a kind.", GameTests.Text(FirstMoves + "Stage0/Description"));
        Assert.Equal(At("UI Root/Board/Gems/GridGems/Gem_4_2"), At(FirstMoves + "Stage0/Masks/Mask0"));
        Assert.Equal(new[] { Move(4, 2, 5, 2) }, Gc.AllMoves);
        Assert.StartsWith("nothing to tap", Game.Execute("click " + Hud + "ButtonHelp"));

        // A swipe at a cell the stage does not teach is refused, and the turn count stays at 0.
        Game.Execute("swipe 3 0 down");
        Assert.Equal(0, (int)Gc.CurrentTurn);
        Game.Execute("swipe 4 2 down");

        Assert.Equal(1, (int)Gc.CurrentTurn);
        // Each stage writes its own key, with the stage index after the level's; the level's own
        // key is set only after the last stage.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorComplite_1_0"));
        Assert.Null(Game.Find(FirstMoves + "Stage0/Description"));
        Assert.Equal("Line up four to make a line piece.", GameTests.Text(FirstMoves + "Stage1/Description"));
        Assert.Equal(new[] { Move(0, 3, 1, 3) }, Gc.AllMoves);
        Game.Execute("swipe 0 3 down");

        Assert.Equal(1, PlayerPrefs.GetInt("TutorComplite_1"));
        Assert.False(Gc.InTutor);
        Assert.Null(Game.Find(FirstMoves));
        Assert.Equal(GameState.CanMove, Gc.CurGameState);
        Assert.True(Gc.AllMoves.Count > 1);
        Game.Execute("click " + Hud + "ButtonHelp");
        Assert.True(GameTests.IsOpen(WindowNames.TutorialWindow));
        // Play started again in the same scene shows no stage of the finished tutorial.
        GameLoader.Instance.RunDefaultLevel();
        Game.Execute("click " + GameTests.Play);
        Assert.True(Gc.AllMoves.Count > 1);

        StartLevel(1, keepPrefs: true);
        Assert.Null(Game.Find(FirstMoves));
        Assert.False(Gc.InTutor);
        Assert.True(Gc.AllMoves.Count > 1);
    }

    [Fact]
    public void TheSkillTutorialGrantsTheShovelOnceUnlocksItsButtonAndWaitsForItsUse()
    {
        StartLevel(3);
        // Opening the skill tutorial grants two shovels and already marks its first stage. These
        // keys use 2, not the loaded level number 3.
        Assert.Equal(2, PlayerPrefs.GetInt("Skill_SLopata"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorComplite_2_0"));
        Assert.Equal("Here is a shovel for you. Tap it.", GameTests.Text(Shovel + "Stage0/Description"));
        Assert.Equal(At(Hud + "Skills/SkillSLopata"), At(Shovel + "Stage0/Masks/Mask0"));
        Assert.StartsWith("nothing to tap", Game.Execute("click " + Hud + "Skills/SkillSKozel"));
        Assert.Empty(Gc.AllMoves);

        // A swap is refused; the stage shows again and grants nothing more.
        Game.Execute(GameTests.SwipeOf(BoardMathController.FindAllMoves(Gc.CurrentBoard, Gc.CurTiles)[0]));
        Assert.Equal(0, (int)Gc.CurrentTurn);
        Assert.Equal(2, PlayerPrefs.GetInt("Skill_SLopata"));

        Game.Execute("click " + Hud + "Skills/SkillSLopata");
        Assert.Equal("Now tap a piece to dig it out.", GameTests.Text(Shovel + "Stage1/Description"));
        var piece = Gc.CurrentBoard.Cast<Gem>().First(g => g.GType == GemTypes.Base);
        Game.Execute("click UI Root/Board/Gems/GridGems/Gem_" + piece.X + "_" + piece.Y);

        // Digging out one base piece spends one of the two shovels granted, leaving 1, and ends
        // the tutorial.
        Assert.Equal(1, PlayerPrefs.GetInt("Skill_SLopata"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorComplite_2"));
        Assert.False(Gc.InTutor);
        Assert.Null(Game.Find(Shovel));
        Assert.Equal(GameState.CanMove, Gc.CurGameState);
        Assert.NotEmpty(Gc.AllMoves);
    }

    [Fact]
    public void TheMapsBoosterTutorialPointsAtTheSlotWaitsForThePickAndIsStored()
    {
        // LevelMaxReached 4 opens the map up to LevelPos3, the fourth level icon, whose level
        // select carries the booster tutorial.
        TestSetup.FreshPrefs();
        PlayerPrefs.SetInt("LevelMaxReached", 4);
        PlayerPrefs.Save();
        Game.Start();
        Game.Execute("click UI Root/WINDOW ChapterSelect Group 0/Map/ChaptersGrid/Chapter0/Path/LevelPos3/LevelIcon(Clone)");
        Assert.True(GameTests.IsOpen(WindowNames.LevelSelect));
        Assert.Equal("Take a booster into the level: tap it.", GameTests.Text(Booster + "Stage0/Description"));
        Assert.Equal(At(Select + "Boosters/Booster0"), At(Booster + "Stage0/Masks/Mask0"));
        // Until the pick, only the highlighted slot takes taps: both Play and the other slot
        // answer "nothing to tap".
        Assert.StartsWith("nothing to tap", Game.Execute("click " + Select + "ButtonPlay"));
        Assert.StartsWith("nothing to tap", Game.Execute("click " + Select + "Boosters/Booster1/BonusBgUnLock"));

        Game.Execute("click " + Select + "Boosters/Booster0/BonusBgUnLock");

        Assert.NotNull(Game.Find(Select + "Boosters/Booster0/ActivateMark"));
        Assert.Equal("Now press Play.", GameTests.Text(Booster + "Stage1/Description"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorMenuComplite_1_0"));
        // The menu tutorial writes TutorMenuComplite keys, so it never marks a level tutorial's
        // stages as done.
        Assert.False(PlayerPrefs.HasKey("TutorComplite_1_0"), "the menu's stages keep to the menu's keys");
        Game.Execute("click " + Select + "ButtonPlay");

        Assert.Equal(1, PlayerPrefs.GetInt("TutorMenuComplite_1"));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // The booster picked in the first slot is stored as BusterSlot_0 for the level that
        // follows.
        Assert.Equal((int)Busters.BBum, PlayerPrefs.GetInt("BusterSlot_0"));
    }
}
