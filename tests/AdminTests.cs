using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Match3;
using Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The level editor, admin and debug tools. They sit behind ConfigGame.AdminIsApproved, which the
/// shipped config and the server stand-in never open: one test shows them shut; one approves the
/// device in its own set-up and taps the debug buttons; the others begin behind the check, building
/// the tools and calling them as their buttons and events do.
/// </summary>
public class AdminTests
{
    private const string Hud = "UI Root/WINDOW MainGameView Group 1/";
    private const string Popups = GameTests.Popups;
    private const string SaveLoad = Popups + "WINDOW AdminEditSaveLoad Group 5/";
    private const string Tools = "AdminTools/AdminPanel/";

    private static GameController Gc { get { return GameLoader.Instance.CurGC; } }

    /// <summary>The editor panel as the HUD holds it, but without its check: the tools behind the check.</summary>
    private static void BuildTools()
    {
        var root = Player.Build.Obj("AdminTools");
        AdminWindows.Panel(root.transform, false);
        Player.Build.Wake(root);
        Game.Settle(0);
    }

    private static string Click(string path)
    {
        var result = Game.Execute("click " + path);
        Assert.StartsWith("open:", result);
        return result;
    }

    /// <summary>A finger pressed on the tile and lifted, on the widget that catches touches on the board.</summary>
    private static void Press(int row, int col)
    {
        var catcher = Object.FindObjectOfType<UIBoardClickCatcher>();
        UICamera.Press(catcher.gameObject, Game.TileCentre(catcher, row, col));
        UICamera.Release();
        Game.Settle(0);
    }

    /// <summary>Two taps within the debug button's second (the player's click runs 2 s of frames
    /// after each tap, past the button's wait).</summary>
    private static void DoubleTap(string path)
    {
        var go = Game.Find(path);
        Assert.NotNull(go);
        Assert.True(UICamera.Click(go));
        Game.Wait(0.3f);
        Assert.True(UICamera.Click(go));
        Game.Settle();
    }

    private static string[] Colors(Gem[,] board)
    {
        return board.Cast<Gem>().Select(g => g.GType + " " + g.GColor).ToArray();
    }

    /// <summary>One OnGUI pass of the tool with its button of that text pressed (once).</summary>
    private static void PressGui(MonoBehaviour tool, string text)
    {
        GUI.PressedForTest.Add(text);
        tool.GetType().GetMethod("OnGUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(tool, null);
        // The pass drew a button of that text, and pressing it used the press up.
        Assert.DoesNotContain(text, GUI.PressedForTest);
    }

    [Fact]
    public void TheToolsStayShutFromTheStart()
    {
        GameTests.StartLevel();
        var config = ConfigManager.GetConfig();
        Assert.False(config.AdminIsApproved());
        Assert.False(config.Adminka);
        Assert.Empty(config.ApprovedDivices);

        // The editor panel removed itself, and with it the edit-mode and fast-level buttons.
        Assert.Null(Game.Find(Hud + "AdminPanel"));
        Assert.Empty(Object.FindObjectsOfType<UIButtonFastLevelLoad>());
        Assert.Empty(Object.FindObjectsOfType<UIButtonSelectPreset>());
        // The debug opener checks the device and opens nothing.
        Click(Hud + "ButtonDebug");
        Assert.False(GameTests.IsOpen(WindowNames.DebugWindow));
        // ShareAdminButtons and TestsController registered no tab in the debug window.
        var debug = (UIWindowDebug)WindowManager.instance.GetWindowByName(WindowNames.DebugWindow);
        Assert.Equal(0, debug.GridTabs.transform.childCount);
        Assert.Empty(Object.FindObjectsOfType<UIWindowDebugTab>());
        // The AI tester's window, which only its debug button opens, offers nothing to tap.
        Assert.StartsWith("no object", Game.Execute("click " + Popups + "WINDOW AIWindow Group 6/ButtonTestAllCustomLevels"));
        // Nor does typing reach the shut editor windows' inputs.
        Assert.StartsWith("nothing to type", Game.Execute("type " + Popups + "WINDOW Tikva_Prilipala Group 5/StickingRepeatInput 4"));
        // The device check asks no server without the Adminka flag.
        Assert.False(GameTests.IsOpen(WindowNames.AdminNotApproved));
        Assert.False(config.AdminIsApproved());
    }

    [Fact]
    public void EditModePaintsPresetsAndTheGemEditorOnTheBoard()
    {
        GameTests.StartLevel();
        BuildTools();
        Click(Tools + "ButtonEditMode");
        Assert.True(Gc.InEditMode);
        Assert.NotNull(Game.Find(Tools + "Palette"));

        // A gem preset painted where the finger presses.
        var b = Gc.CurrentBoard;
        var cell = Enumerable.Range(0, b.GetLength(0)).SelectMany(r => Enumerable.Range(0, b.GetLength(1)).Select(c => new[] { r, c }))
            .First(p => b[p[0], p[1]].GType == GemTypes.Base && b[p[0], p[1]].GColor != GemColor.Color2);
        Click(Tools + "Palette/PresetGemColor2");
        Press(cell[0], cell[1]);
        Assert.Equal(GemColor.Color2, Gc.CurrentBoard[cell[0], cell[1]].GColor);
        // A tile preset.
        Click(Tools + "Palette/PresetTileIce1");
        Press(0, 0);
        Assert.Equal(TileTypes.Ice1, Gc.CurTiles[0, 0].TileType);

        // No preset: a tap opens the gem editor on that tile, and its toggles change gem and tile.
        Click(Tools + "Palette/PresetTileIce1");
        Assert.Null(UIButtonSelectPreset.CurPreset);
        Press(1, 1);
        Assert.True(GameTests.IsOpen(WindowNames.AdminEditGem));
        var edit = Popups + "WINDOW AdminEditGem Group 5/";
        Click(edit + "TabGem/ColorColor3");
        Click(edit + "TileTab/GravityLeft");
        Assert.Equal(GemColor.Color3, Gc.CurrentBoard[1, 1].GColor);
        Assert.Equal(Direct.Left, Gc.CurTiles[1, 1].GravityDirection);
        Click(edit + "TileTab2/TeleportIn2");
        Assert.Equal(2, Gc.CurTiles[1, 1].TpIn);
        Click(edit + "ButtonClose");
        Assert.Equal(GemColor.Color3, Gc.CurrentBoard[1, 1].GColor);

        // Leaving edit mode writes the painted board into the level's settings and plays it.
        var painted = Gc;
        Click(Tools + "ButtonEditMode");
        Assert.False(Gc.InEditMode);
        Assert.Equal(GemColor.Color2, painted.CurLevelSettings.BoardGems[cell[0], cell[1]].GColor);
        Assert.Equal(GemColor.Color3, painted.CurLevelSettings.BoardGems[1, 1].GColor);
        Assert.Equal(TileTypes.Ice1, painted.CurLevelSettings.Tiles[0, 0].TileType);
        Assert.Equal(TileTypes.Ice1, Gc.CurTiles[0, 0].TileType);
    }

    [Fact]
    public void ALevelSavedLocallyIsListedAndLoadsBack()
    {
        GameTests.StartLevel();
        BuildTools();
        Click(Tools + "ButtonEditMode");
        Click(Tools + "Palette/PresetGemBlock");
        Press(2, 2);
        Click(Tools + "ButtonSaveLoad");
        Click(SaveLoad + "ButtonSaveLevel");
        var input = SaveLoad + "SaveName/Grid/InputSaveName(Clone)";
        Game.Execute("type " + input + "/Input my level");
        Click(input);
        var file = Path.Combine(Application.persistentDataPath, "Levels", "my level.txt");
        Assert.True(File.Exists(file));

        Click(SaveLoad + "ButtonLoadLocalLevel");
        Assert.Equal("my level", GameTests.Text(SaveLoad + "Files/Grid/Level my level/LabelId"));
        Click(Tools + "ButtonEditMode");
        Click(SaveLoad + "Files/Grid/Level my level");
        Assert.Equal(GemTypes.Block, Gc.CurrentBoard[2, 2].GType);

        // The game's own levels are listed from Resources.
        Click(SaveLoad + "ButtonLoadGameLevels");
        Click(SaveLoad + "Files/Grid/Level 2");
        Assert.Equal(2, (int)Gc.CurLevelSettings.LevelNumber);
    }

    [Fact]
    public void ASessionSavedLocallyReplaysTickByTick()
    {
        var config = ConfigManager.GetConfig();
        config.SaveDebugInfo = true;
        try
        {
            GameTests.StartLevel();
            BuildTools();
            var before0 = Colors(Gc.CurrentBoard);
            GameTests.PlayAMove();
            var before1 = Colors(Gc.CurrentBoard);
            GameTests.PlayAMove();
            Assert.Equal(2, Gc.Session.SessionsTurns.Count);

            Click(Tools + "ButtonSaveLoad");
            Click(SaveLoad + "ButtonShowSaveLocalSession");
            var input = SaveLoad + "SaveName/Grid/InputSaveName(Clone)";
            Game.Execute("type " + input + "/Input bug1");
            Click(input);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Sessions", "bug1.txt")));

            Click(SaveLoad + "ButtonLoadLocalSession");
            Click(SaveLoad + "Files/Grid/Level bug1");
            Assert.Equal(2, Gc.Session.SessionsTurns.Count);
            Click(GameTests.Play);

            Click(Tools + "ButtonSaveLoad");
            Click(SaveLoad + "ButtonLoadCurSessionToView");
            Click(Tools + "ButtonSession");
            var ticks = Popups + "WINDOW Session Group 8/Ticks/Grid/";
            Click(ticks + "Session Tick 000");
            Assert.Equal(before0, Colors(Gc.CurrentBoard));
            Assert.Equal(0, (int)Gc.CurrentTurn);
            Click(ticks + "Session Tick 001");
            Assert.Equal(before1, Colors(Gc.CurrentBoard));
            Assert.Equal(1, (int)Gc.CurrentTurn);
        }
        finally
        {
            config.SaveDebugInfo = false;
        }
    }

    [Fact]
    public void LevelStatsCountTheElementsOfTheLevel()
    {
        GameTests.StartLevel();
        BuildTools();
        Click(Tools + "ButtonStats");
        var grid = Game.Find(Popups + "WINDOW AdminEditLvlStats Group 5/Grid").transform;
        var rows = grid.Cast<Transform>().Select(t => t.GetComponent<CountElement>()).ToList();
        var cells = Gc.CurrentBoard.Length;
        Assert.Equal(4 * cells, rows.Sum(r => int.Parse(r.CountLabel.text)));
        var name = Gc.CurrentBoard[0, 0].GetViewName();
        var gems = Gc.CurrentBoard.Cast<Gem>().Count(g => g.GetViewName() == name);
        Assert.Equal(gems.ToString(), rows.Single(r => r.NameLabel.text == name).CountLabel.text);
    }

    [Fact]
    public void FastLevelLoadVariantsAndAddMoneyRunAsTheirButtons()
    {
        GameTests.StartLevel();
        // Behind the check: the buttons are built and called without waking (awake, they remove
        // themselves on an unapproved device).
        var shelf = Player.Build.Obj("AdminButtons");
        var next = shelf.AddComponent<UIButtonFastLevelLoad>();
        next.Delta = 1;
        next.DoLogic();
        Assert.Equal(2, (int)GameLoader.Instance.Level);
        Click(GameTests.Play);

        var variation = shelf.AddComponent<UIButtonSelectLevelVariation>();
        variation.Vars = new[] { Player.Build.Obj("Var0", shelf.transform) };
        variation.VarsLabels = new[] { Player.Build.Child<UILabel>(shelf.transform, "Label0") };
        variation.VarsLabels[0].text = "3";
        variation.SelectVariation(variation.Vars[0]);
        Assert.Equal(3, (int)GameLoader.Instance.Level);

        var coins = PlayerPrefs.GetInt("MoneyCount");
        var add = Player.Build.Obj("ButtonAddMoney");
        add.AddComponent<BoxCollider>();
        add.AddComponent<UIButtonAddMoney>();
        add.SetActive(true);
        Game.Execute("click ButtonAddMoney");
        Assert.Equal(coins + 50, PlayerPrefs.GetInt("MoneyCount"));
    }

    [Fact]
    public void GoalsTurnsTypeSkillsAndCharactersChangeTheLevelSettings()
    {
        GameTests.StartLevel();
        BuildTools();
        Click(Tools + "ButtonEditMode");
        var edited = Gc;
        var goal = (int)Gc.FirstRecipe[0].CountItem;

        // A goal: its recipe catcher opens the editor on it.
        Object.FindObjectsOfType<UIButtonRecipeEdit>().First(r => r.Index == 0).DoLogic();
        Game.Settle(0);
        var recipe = Popups + "WINDOW AdminEditRecipe Group 5/";
        Assert.True(GameTests.IsOpen(WindowNames.AdminEditRecipe));
        Click(recipe + "TypeBase");
        Click(recipe + "ColorColor4");
        Click(recipe + "ButtonCountPlus");
        Click(recipe + "ButtonCountPlus");
        Assert.Equal(GemColor.Color4, Gc.FirstRecipe[0].ParamItem.GColor);
        Assert.Equal(goal + 2, (int)Gc.FirstRecipe[0].CountItem);
        Click(recipe + "ButtonClose");

        // Turns, stars, game type and turns in a row.
        var turns = (int)Gc.CurLevelSettings.TurnToLoose;
        Click(Hud + "TurnsCatcher");
        var set = Popups + "WINDOW AdminEditLvlSet Group 5/";
        Assert.True(GameTests.IsOpen(WindowNames.AdminEditLvlSet));
        Click(set + "ButtonTurnsPlus");
        Assert.Equal(turns + 1, (int)Gc.CurLevelSettings.TurnToLoose);
        Assert.Equal((turns + 1).ToString(), GameTests.Text(set + "CurrentTurns"));
        Game.Execute("type " + set + "InputStart3 9000");
        Assert.Equal(9000, (int)Gc.CurLevelSettings.ScoreCountToStars[2]);
        Click(set + "TypeByAIRecipeAI");
        Assert.Equal(GameTypes.ByAIRecipeAI, Gc.CurLevelSettings.TypeGame);
        Assert.NotNull(Gc.CurLevelSettings.RecipeSecond);
        Game.Execute("type " + set + "TunrsInRow 3");
        Assert.Equal(3, (int)Gc.CurLevelSettings.TurnsInRow);

        // Skills and characters of the level.
        Click(Tools + "ButtonSkills");
        var skills = Popups + "WINDOW AdminEditLvlSkillBusters Group 5/";
        Game.Find(skills + "Skill0/Label").GetComponent<UILabel>().text = "SPanda";
        Click(skills + "Skill0");
        Assert.Equal(Skills.SPanda, Gc.CurLevelSettings.SkillsOnLevel[0]);
        Click(Tools + "ButtonCharacters");
        Assert.Equal(Characters3D.Masha, Gc.CurLevelSettings.Char1);
        Click(Popups + "WINDOW AdminEditLvlCharacters Group 5/RightEzik");
        Assert.Equal(Characters3D.Ezik, Gc.CurLevelSettings.Char2);

        // Leaving edit mode keeps them in the level's settings.
        Click(Tools + "ButtonEditMode");
        Assert.Equal(goal + 2, (int)edited.CurLevelSettings.Recipe[0].CountItem);
        Assert.Equal(turns + 1, (int)Gc.CurLevelSettings.TurnToLoose);
        Assert.Equal(GameTypes.ByAIRecipeAI, Gc.CurLevelSettings.TypeGame);
    }

    [Fact]
    public void ButterfliesWolvesFirstGemsAndPumpkinsChangeTheLevelSettings()
    {
        GameTests.StartLevel();
        BuildTools();
        Click(Tools + "ButtonEditMode");
        var edited = Gc;
        var s = Gc.CurLevelSettings;

        // Butterflies: spawn turn, rate (floor 1), count, the new logic, and the first butterflies.
        Click(Tools + "ButtonButterflies");
        var fly = Popups + "WINDOW AdminEditLvlButterFly Group 5/";
        Assert.True(GameTests.IsOpen(WindowNames.AdminEditLvlButterFly));
        var first = s.ButterflySpawnRate.SpawnFirstTurn;
        Click(fly + "ButtonFirstSpawnPlus");
        Assert.Equal(first + 1, s.ButterflySpawnRate.SpawnFirstTurn);
        Assert.Equal((first + 1).ToString(), GameTests.Text(fly + "ButterflyFirstTurnSpawn"));
        for (int i = 0; i < 5; i++) Click(fly + "ButtonRateMinus");
        Assert.Equal(1, s.ButterflySpawnRate.SpawnRateTurns);
        Click(fly + "ButtonCountPlus");
        Assert.Equal(2, s.ButterflySpawnRate.SpawnCount);
        var logic = s.ButterflySpawnRate.UseNewLogic;
        Click(fly + "NewLogic");
        Assert.Equal(!logic, s.ButterflySpawnRate.UseNewLogic);
        Click(fly + "ButtonDellAll");
        Assert.Empty(s.ListFirstButterflys);
        Click(fly + "ButtonAddNewGem");
        Click(fly + "ButtonAddNewGem");
        Assert.Equal(2, s.ListFirstButterflys.Count);
        Assert.All(s.ListFirstButterflys, g => Assert.Equal(GemTypes.Thief, g.GType));
        var grid = Game.Find(fly + "GridOfGems").transform;
        Assert.Equal(2, grid.childCount);
        // A tap on the second gem selects it; the gem editor edits it and gives the list back.
        Assert.True(UICamera.Click(grid.GetChild(1).gameObject));
        Game.Settle(0);
        Assert.Equal("1", GameTests.Text(fly + "CurrentSelectIdLabel"));
        Click(fly + "ButtonEditSelected");
        Assert.True(GameTests.IsOpen(WindowNames.AdminEditGem));
        Click(Popups + "WINDOW AdminEditGem Group 5/TabGem/ColorColor3");
        Assert.Equal(GemColor.Color3, s.ListFirstButterflys[1].GColor);
        Click(Popups + "WINDOW AdminEditGem Group 5/ButtonClose");
        Assert.True(GameTests.IsOpen(WindowNames.AdminEditLvlButterFly));
        Click(fly + "ButtonDeleteSelected");
        Assert.Equal(GemColor.Color1, Assert.Single(s.ListFirstButterflys).GColor);

        // Wolves, colour shares and timer bombs (clamped to 0..25 and 0..100).
        Click(Tools + "ButtonWolves");
        var wolf = Popups + "WINDOW AdminEditLevelOther Group 5/";
        var wolves = s.CountWoolfsToSwapn;
        Click(wolf + "ButtonWolfsPlus");
        Assert.Equal(wolves + 1, s.CountWoolfsToSwapn);
        Assert.Equal((wolves + 1).ToString(), GameTests.Text(wolf + "WolfsSpawnCount"));
        var shares = s.ColorPercents.ToArray();
        Game.Execute("type " + wolf + "InputColor0 " + (shares[0] + 20));
        Assert.Equal(shares[0] + 20, s.ColorPercents[0]);
        Assert.Equal((shares.Sum() + 20).ToString(), GameTests.Text(wolf + "SumOfColorSpawn"));
        Click(wolf + "ButtonSetEqualParts");
        var positive = shares.Count(p => p > 0);
        Assert.All(s.ColorPercents.Where((p, i) => shares[i] > 0), p => Assert.Equal(120 / positive, p));
        Game.Execute("type " + wolf + "MinTimeBomb 30");
        Game.Execute("type " + wolf + "MaxTimeBomb 7");
        Game.Execute("type " + wolf + "PercentTimeBomb 150");
        Assert.Equal(25, s.TimerBombMin);
        Assert.Equal(7, s.TimerBombMax);
        Assert.Equal(100, s.TimerBombPercent);
        Assert.Equal("25", Game.Find(wolf + "MinTimeBomb").GetComponent<UIInput>().value);

        // The first gems: cleared, copied from the gems the running game created, added to.
        Click(Tools + "ButtonRandomGems");
        var gems = Popups + "WINDOW AdminEditRandomGems Group 5/";
        Click(gems + "ButtonDellAll");
        Assert.Empty(s.ListFirstGems);
        var created = new Gem { GType = GemTypes.Block, GColor = GemColor.NoColor };
        GameController.CreatedGems.Add(created);
        try { Click(gems + "ButtonLoadGemsFromCurGame"); }
        finally { GameController.CreatedGems.Remove(created); }
        Assert.Same(created, Assert.Single(s.ListFirstGems));
        Click(gems + "ButtonAddNewGem");
        Assert.Equal(GemTypes.Base, s.ListFirstGems[1].GType);

        // The sticking pumpkins: their repeat and list.
        Click(Tools + "ButtonSticking");
        var sticking = Popups + "WINDOW Tikva_Prilipala Group 5/";
        Assert.Equal(s.StickingBustersRepeatability.ToString(), Game.Find(sticking + "StickingRepeatInput").GetComponent<UIInput>().value);
        Game.Execute("type " + sticking + "StickingRepeatInput 4");
        Assert.Equal(4, s.StickingBustersRepeatability);
        var count = s.ListStickingBusters.Count;
        Click(sticking + "ButtonAddNewGem");
        Assert.Equal(count + 1, s.ListStickingBusters.Count);

        // Leaving edit mode keeps them in the level's settings.
        Click(Tools + "ButtonEditMode");
        Assert.Same(s, edited.CurLevelSettings);
        Assert.Equal(wolves + 1, (int)Gc.CurLevelSettings.CountWoolfsToSwapn);
        Assert.Equal(4, (int)Gc.CurLevelSettings.StickingBustersRepeatability);
        Assert.Equal(2, Gc.CurLevelSettings.ListFirstGems.Count);
    }

    [Fact]
    public void TheTestToolsAndExportersRunFromTheirButtons()
    {
        GameTests.StartLevel();
        var root = Player.Build.Obj("TestTools");
        T Tool<T>(string name) where T : Component => Player.Build.Obj(name, root.transform).AddComponent<T>();

        var sprite = Tool<WriteNGUISpname>("WriteNGUISpname");
        sprite.SomeSp = Player.Build.Child<UISprite>(sprite.transform, "Sprite");
        sprite.SomeSp.spriteName = "gem_1";
        sprite.Loc = Player.Build.Child<I2.Loc.Localize>(sprite.transform, "Loc");
        var groups = Enumerable.Range(0, 2).Select(i => Player.Build.Obj("Group" + i, root.transform)).ToArray();
        var toggles = Tool<OnGUIToggleObjects>("OnGUIToggleObjects");
        toggles.ToggleObjectsGroups = groups.Select(g => new OnGUIToggleObjects.ToggleGroup { Objects = new List<GameObject> { g } }).ToList();
        var platform = Player.Build.Obj("Platform", root.transform);
        var platforms = new[] { "Android", "Ios", "Default" }.Select(n => Player.Build.Obj(n, platform.transform)).ToArray();
        Player.Build.Add<PlatformToggle>(platform, p =>
        {
            p.AndroidObject = platforms[0];
            p.IosObject = platforms[1];
            p.DefaultObject = platforms[2];
            p.RunOnAwake = true;
        });
        var prefab = Player.Build.Prefab("Cube", p => { });
        var create = Tool<CreateObjects>("CreateObjects");
        create.Prefab = prefab;
        create.Count = 3;
        var points = Enumerable.Range(0, 2).Select(i => Player.Build.Obj("Point" + i, root.transform)).ToArray();
        var masha = Tool<CreateMashaPos>("CreateMashaPos");
        masha.SetPoints = points;
        masha.Pref = prefab;
        var gem = Player.Build.Obj("Gem", root.transform);
        gem.transform.position = new Vector3(0, 0.9f, 0);
        var bolt = Tool<ParticleBoltCalc>("ParticleBoltCalc");
        bolt.GemTrans = gem.transform;
        bolt.ps = Player.Build.Child<ParticleSystem>(bolt.transform, "Bolt");
        var effect = Player.Build.Prefab("Effect", p => Player.Build.Add<ParticlesFromPool>(p));
        var particles = Player.Build.Obj("Particles", root.transform);
        var markers = Player.Build.Obj("Positions", particles.transform);
        for (int i = 0; i < 4; i++) Player.Build.Obj("Pos" + i, markers.transform);
        var particleTest = Player.Build.Add<ParticleTestLogic>(particles, p =>
        {
            p.PositionsObject = markers.transform;
            p.ParticlesList = new[] { effect, Player.Build.Prefab("Effect2", e => Player.Build.Add<ParticlesFromPool>(e)) };
        });
        Player.Build.Wake(root);
        Game.Settle(0);

        // The sprite's name on its button; the toggles show one group a press, in turn.
        PressGui(sprite, "Name gem_1 \n" + sprite.Loc);
        PressGui(toggles, "Next Group 0");
        Assert.True(groups[0].activeSelf);
        Assert.False(groups[1].activeSelf);
        PressGui(toggles, "Next Group 1");
        Assert.False(groups[0].activeSelf);
        Assert.True(groups[1].activeSelf);
        PressGui(toggles, "Next Group 2");
        Assert.True(groups[0].activeSelf);
        // The platform toggle shows the default variant on waking, as the build is neither Android nor iOS.
        Assert.Equal(new[] { false, false, true }, platforms.Select(p => p.activeSelf));

        // The inspector ticks: objects created under the tool and under each point, removed, and the bolt aimed.
        create.Now = true;
        masha.SetNow = true;
        bolt.RunNow = true;
        Game.Settle(0);
        Assert.False(create.Now);
        Assert.Equal(new[] { "Cube_0", "Cube_1", "Cube_2" }, create.transform.Cast<Transform>().Select(t => t.name));
        Assert.All(points, p => Assert.Equal("DebugPos " + prefab, Assert.Single(p.transform.Cast<Transform>()).name));
        Assert.Equal(0.9f / 0.45f, bolt.ps.startSize, 3);
        masha.DelNow = true;
        Game.Settle(0);
        Assert.All(points, p => Assert.Equal(0, p.transform.childCount));

        // The particle test's buttons: the count, the next and previous effect, the model, the play.
        Assert.Equal("ParticleName: Effect", particleTest.CurrentParticleLabel.text);
        particleTest.PrevParticle();
        Assert.Equal("ParticleName: Effect2", particleTest.CurrentParticleLabel.text);
        particleTest.NextParticle();
        Assert.Same(effect, particleTest.CurrentParticleObject);
        particleTest.ChangeCountParticles(new GameObject("4"));
        particleTest.ChangeCountParticles(new GameObject("-10"));
        Assert.Equal("Particles: 0", particleTest.ParticlesCount.text);
        particleTest.ChangeCountParticles(new GameObject("4"));
        Assert.Equal("Particles: 4", particleTest.ParticlesCount.text);
        particleTest.PlayParticles();
        Assert.All(Enumerable.Range(1, 3), i => Assert.Equal(1, markers.transform.GetChild(i - 1).childCount));
        particleTest.DespawnAllParticles();
        var model = particleTest.MashaModel.activeSelf;
        particleTest.EnableDisableMashaModel();
        Assert.Equal(!model, particleTest.MashaModel.activeSelf);

        // The exporter: every level of the main and treasure chapters to a CSV, one line a level variant.
        var dir = Path.Combine(Application.persistentDataPath, "export") + Path.DirectorySeparatorChar;
        var admin = ScriptableObject.CreateInstance<ConfigAdmin>();
        admin.PathToStoreServerLevels = dir;
        admin.FileExportCSV = "levels.csv";
        Tool<MassEditMonobehPart>("MassEdit").StartLogc(admin);
        for (int i = 0; i < 100 && !File.Exists(dir + "levels.csv"); i++) Game.Wait(0.5f);
        var csv = File.ReadAllLines(dir + "levels.csv").Where(l => l != "").ToArray();
        Assert.Equal("lvl;id;loose;turns;s1;s2;s3;abgroup", csv[0]);
        Assert.Equal(ConfigManager.GetConfig().LevelsMainStoryCount + ConfigManager.GetConfig().LevelsTreasureStoryCount + 1, csv.Length);
        Assert.StartsWith("1;0;0;" + LoadServerLevels.Instance.LoadLevelDataById(1).LvlSettings.TurnToLoose + ";", csv[1]);

        // The scene opener loads by name and by index.
        Tool<OpenScene>("OpenScene").Open(0);
        Game.Settle(0);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheAiSearchesPickTheMoveThatMeetsTheGoalsAndTheTesterKeepsTheLevelsTurns()
    {
        GameTests.StartLevel();
        var ai = AIControllerV2.Instance;
        // What each move collects of the goal, twenty times (the copies' refills vary), and the goal
        // set to the most that a move always collects. A search picks a move that met the goal in
        // each of its games: one that meets it at least half the time.
        var collected = Gc.AllMoves.Select(m => Enumerable.Range(0, 20).Select(i =>
        {
            var copy = Gc.CreateCopy(true, false);
            copy.FirstRecipe[0].CountItem = 100;
            copy.SwapByMove(m);
            return 100 - copy.FirstRecipe[0].CountItem;
        }).ToList()).ToList();
        int goal = collected.Max(c => c.Min());
        Gc.FirstRecipe[0].CountItem = goal;
        var meeting = Gc.AllMoves.Where((m, i) => collected[i].Count(c => c >= goal) >= 10).Select(m => m.ToString()).ToList();
        var picked = new List<string>();
        System.Action<string, LogType> log = (text, type) => { if (text.StartsWith("------Move to do ")) picked.Add(text.Substring(17)); };
        Debug.Logged += log;
        try
        {
            ai.SetIterations("16");
            ai.SetRandomGameDepth("1");
            foreach (var algo in new[] { AIControllerV2.TypeMontecarlo.ByTurnW, AIControllerV2.TypeMontecarlo.ByRecipeCollect, AIControllerV2.TypeMontecarlo.ByRecipePriority })
            {
                ai.CurrentAlgo = algo;
                var count = picked.Count;
                ai.StartSingleTurnAlgo();
                for (int i = 0; i < 60 && picked.Count == count; i++) Game.Wait(1);
            }
        }
        finally { Debug.Logged -= log; }
        Assert.Equal(3, picked.Count);
        Assert.All(picked, p => Assert.Contains(p, meeting));

        // A batch of no games (the count failed to parse) leaves the level's turns as they were.
        ai.SetCountGames("none");
        ai.SetCustomLevel("1");
        ai.TestAllCustomLevels();
        Game.Wait(6);
        Assert.Equal((int)LoadServerLevels.Instance.LoadLevelDataById(1).LvlSettings.TurnToLoose, (int)Gc.CurLevelSettings.TurnToLoose);
    }

    [Fact]
    public void OnAnApprovedDeviceTheDebugButtonsRunTheAiTesterAndAddLivesAndMoney()
    {
        // Test set-up: the config approves this device (the Adminka flag and its id in the list).
        var config = ConfigManager.GetConfig();
        config.Adminka = true;
        config.ApprovedDivices.Add(SystemInfo.deviceUniqueIdentifier);
        try
        {
            GameTests.StartLevel();
            const string DebugWin = Popups + "WINDOW DebugWindow Group 6/";
            Click(Hud + "ButtonDebug");
            // TestsController's "AI WINDOW" opens the tester; its inputs set the games, iterations and levels.
            Click(DebugWin + "GridTabs/Other");
            const string Other = Popups + "WINDOW Other Group 7/";
            DoubleTap(Other + "GridButtons/AI WINDOW");
            Assert.True(GameTests.IsOpen(WindowNames.AIWindow));
            const string Ai = Popups + "WINDOW AIWindow Group 6/";
            Game.Execute("type " + Ai + "InputCountGames 2");
            Game.Execute("type " + Ai + "InputIterations 1");
            Game.Execute("type " + Ai + "InputCustomLevel 1");
            Click(Ai + "ButtonTestAllCustomLevels");
            var file = Path.Combine(Application.persistentDataPath, "simulated", "RecursiveBrutForce_1");
            for (int i = 0; i < 600 && (!File.Exists(file) || File.ReadAllLines(file).Length < 2); i++) Game.Wait(1);
            var lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            Assert.All(lines, l => Assert.Matches(@"^(-1;0;0|\d+;\d+;\d+)$", l));
            Assert.Contains(" Game 1/2 ", GameTests.Text(Ai + "LabelOutMessageText"));

            // Its "AI Results" sums them up from the same folder: a first tap describes it, a second runs it.
            Click(Hud + "ButtonDebug");
            Click(DebugWin + "GridTabs/Other");
            var results = Path.Combine(Application.persistentDataPath, "simulated", "allresluts");
            Click(Other + "GridButtons/AI Results");
            Assert.Equal("Generate Results", GameTests.Text(Other + "LabelDescriptionText"));
            Assert.False(File.Exists(results));
            DoubleTap(Other + "GridButtons/AI Results");
            var fields = Assert.Single(File.ReadAllLines(results)).Split("; ");
            Assert.Equal("1", fields[0]);
            int limit = AIControllerV2.CheckForUserWin(LoadServerLevels.Instance.LoadLevelDataById(1).LvlSettings);
            int wins = lines.Count(l => l != "-1;0;0" && int.Parse(l.Split(';')[0]) <= limit);
            Assert.Equal(wins.ToString(), fields[3]);
            Assert.Equal((2 - wins).ToString(), fields[4]);

            // The game by goals: the simple search picks each move, and the result is the turn count.
            AIControllerV2.Instance.CheckDiffByRecipe(1, 1);
            var dir = Path.Combine(Application.persistentDataPath, "simulated");
            for (int i = 0; i < 600 && !Directory.GetFiles(dir, "1_*.txt").Any(); i++) Game.Wait(1);
            Assert.Matches(@"^(-1|\d+)$", File.ReadAllLines(Assert.Single(Directory.GetFiles(dir, "1_*.txt"))).Single());
            // The ten turns it adds to the level are taken back when it ends.
            Assert.Equal((int)LoadServerLevels.Instance.LoadLevelDataById(1).LvlSettings.TurnToLoose, (int)Gc.CurLevelSettings.TurnToLoose);

            // ShareAdminButtons' "HP +1" and "Money +100".
            int hp = CurrencyController.Instance.Hp, money = CurrencyController.Instance.Money;
            Click(DebugWin + "GridTabs/Game");
            DoubleTap(Popups + "WINDOW Game Group 7/GridButtons/HP +1");
            DoubleTap(Popups + "WINDOW Game Group 7/GridButtons/Money +100");
            Assert.Equal(hp + 1, PlayerPrefs.GetInt("HpCount"));
            Assert.Equal(money + 100, PlayerPrefs.GetInt("MoneyCount"));
        }
        finally
        {
            config.Adminka = false;
            config.ApprovedDivices.Remove(SystemInfo.deviceUniqueIdentifier);
        }
    }
}
