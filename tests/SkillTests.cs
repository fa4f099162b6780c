/*
 * Tests skills, boosters and combos in a running level. StartWith wipes prefs, stores one count
 * under its key and starts a level that keeps those prefs, so the skill row shows that many
 * charges. Tests tap skill buttons and board pieces by hierarchy path, or swipe across the board.
 * They follow the selection through Messenger listeners for SelectSkill and DeactiveSkill, then
 * check the charges left in PlayerPrefs and the controller's state.
 */
using System.Linq;
using Assets.Scripts.Match3;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Skills, boosters and combos on the board of the Game scene as player/ builds it.
/// </summary>
public class SkillTests
{
    private const string SkillRow = "UI Root/WINDOW MainGameView Group 1/Skills/";

    private static GameController Gc { get { return GameTests.Gc; } }

    /// <summary>
    /// The count is saved before StartLevel, which is told to keep prefs instead of resetting them.
    /// </summary>
    private static void StartWith(string key, int count, int level = 1)
    {
        TestSetup.FreshPrefs();
        PlayerPrefs.SetInt(key, count);
        PlayerPrefs.Save();
        GameTests.StartLevel(level, keepPrefs: true);
    }

    /// <summary>
    /// Pieces are named Gem_row_col, and callers pass a Gem's X as the row and its Y as the column.
    /// </summary>
    private static string Gem(int row, int col)
    {
        return "UI Root/Board/Gems/GridGems/Gem_" + row + "_" + col;
    }

    [Fact]
    public void ASelectedSkillActsOnATappedPieceItCanTakeAndUsesACharge()
    {
        StartWith("Skill_SLopata", 2, level: 5);
        var selected = global::Skills.None;
        Messenger.AddListener<Skills>(GameEvents.SelectSkill.ToString(), s => selected = s);
        // Level 5's board contains a Block piece; First would throw if it did not.
        var block = Gc.CurrentBoard.Cast<Gem>().First(g => g.GType == GemTypes.Block);
        var piece = Gc.CurrentBoard.Cast<Gem>().First(g => g.GType == GemTypes.Base);

        Game.Execute("click " + SkillRow + "SkillSLopata");
        Assert.Equal(global::Skills.SLopata, selected);
        // Tapping the block spends nothing and leaves the skill selected.
        Game.Execute("click " + Gem(block.X, block.Y));
        Assert.Equal(global::Skills.SLopata, selected);
        Assert.Equal(2, PlayerPrefs.GetInt("Skill_SLopata"));
        // A base piece is a valid target: one charge goes, the selection clears and the game
        // returns to CanMove.
        Game.Execute("click " + Gem(piece.X, piece.Y));

        Assert.Equal(1, PlayerPrefs.GetInt("Skill_SLopata"));
        Assert.Equal("1", GameTests.Text(SkillRow + "SkillSLopata/CountSkill"));
        Assert.Equal(global::Skills.None, selected);
        Assert.Equal(GameState.CanMove, Gc.CurGameState);
        Assert.True(Gc.UserSkillOnLevel);
    }

    [Fact]
    public void ASecondTapOnTheButtonDeselectsTheSkill()
    {
        StartWith("Skill_SMagicWand", 1);
        var selected = global::Skills.None;
        Messenger.AddListener<Skills>(GameEvents.SelectSkill.ToString(), s => selected = s);
        // DeactiveSkill resets the tracked choice, so a second tap on the button shows up as None.
        Messenger.AddListener<Skills>(GameEvents.DeactiveSkill.ToString(), s => selected = global::Skills.None);

        Game.Execute("click " + SkillRow + "SkillSMagicWand");
        Assert.Equal(global::Skills.SMagicWand, selected);
        Game.Execute("click " + SkillRow + "SkillSMagicWand");

        Assert.Equal(global::Skills.None, selected);
        // A tap on the board after deselecting spends no charge.
        Game.Execute("click " + Gem(2, 2));
        Assert.Equal(1, PlayerPrefs.GetInt("Skill_SMagicWand"));
    }

    [Fact]
    public void ArmingAnotherSkillMovesTheChoiceToIt()
    {
        StartWith("Skill_SLopata", 1);
        PlayerPrefs.SetInt("Skill_SKozel", 1);
        var turns = (int)Gc.CurLevelSettings.TurnToLoose;

        Game.Execute("click " + SkillRow + "SkillSLopata");
        Game.Execute("click " + SkillRow + "SkillSKozel");
        // Only the last skill armed acts: SKozel's charge is spent and SLopata's is kept.
        Game.Execute("click " + Gem(3, 3));

        Assert.Equal(1, PlayerPrefs.GetInt("Skill_SLopata"));
        Assert.Equal(0, PlayerPrefs.GetInt("Skill_SKozel"));

        PlayerPrefs.SetInt("Skill_SPanda", 1);
        Game.Execute("click " + SkillRow + "SkillSPanda");
        Game.Execute("click " + Gem(3, 3));
        Game.Execute("click " + Gem(3, 3));

        // After the SPanda taps its charge is gone, and the level's turn limit has grown by
        // exactly 5.
        Assert.Equal(0, PlayerPrefs.GetInt("Skill_SPanda"));
        Assert.Equal(turns + 5, (int)Gc.CurLevelSettings.TurnToLoose);
    }

    [Fact]
    public void TheBrushTakesAPathOfFivePieces()
    {
        StartWith("Skill_SKistochka", 1);
        Game.Execute("click " + SkillRow + "SkillSKistochka");

        // A two-step swipe covers three pieces and spends nothing; the four-step path covers the
        // five pieces needed.
        Game.Execute("swipe 1 1 right right");
        Assert.Equal(1, PlayerPrefs.GetInt("Skill_SKistochka"));
        Game.Execute("swipe 1 1 right right down down");

        Assert.Equal(0, PlayerPrefs.GetInt("Skill_SKistochka"));
        Assert.Equal(GameState.CanMove, Gc.CurGameState);
    }

    [Fact]
    public void CascadesRaiseTheComboAndPlayItsSounds()
    {
        GameTests.StartLevel();
        var combos = new System.Collections.Generic.List<int>();
        Messenger.AddListener<int, Players>(GameEvents.ComboWombo.ToString(), (c, p) => combos.Add(c));

        // Plays at most 20 moves, stopping as soon as a combo of 2 or more is seen or the game
        // leaves CanMove.
        for (int i = 0; i < 20 && !combos.Any(c => c >= 2) && Gc.CurGameState == GameState.CanMove; i++)
            GameTests.PlayAMove();

        Assert.Contains(combos, c => c >= 2);
        // At least one MasterAudio sound whose name starts with Combo was played.
        Assert.Contains(DarkTonic.MasterAudio.MasterAudio.Played, s => s.StartsWith("Combo"));
    }
}
