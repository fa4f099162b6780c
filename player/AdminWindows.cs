using System;
using System.Linq;
using Assets.Scripts.Match3;
using Assets.Scripts.Match3.Tests;
using Assets.Scripts.Match3.UI.Admin;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The admin area's parts of the Game scene: the level editor's windows (gem and tile editor,
    /// save and load, session ticks, level stats, goals and level settings), the debug window with
    /// its tab and button prefabs, the AI tester's and the cloud windows that its buttons open, the
    /// window that reports an unapproved device, and the scene
    /// components that sit behind ConfigGame.AdminIsApproved (the editor panel that removes itself,
    /// the debug opener that checks, ShareAdminButtons and TestsController that register the debug
    /// buttons). With the shipped config they all stay shut.
    /// </summary>
    public static class AdminWindows
    {
        /// <summary>The admin windows among the scene's popups.</summary>
        public static void Build(Transform popups)
        {
            DebugWindow(popups);
            EditGem(popups);
            SaveLoad(popups);
            Session(popups);
            Stats(popups);
            NotApproved(popups);
            EditRecipe(popups);
            LevelSettings(popups);
            LevelSkills(popups);
            LevelCharacters(popups);
            Butterflies(popups);
            Wolves(popups);
            RandomGems(popups);
            StickingBusters(popups);
            // The admin buttons' "Cloud" opens it here too.
            SocialWindows.Cloud(popups);
        }

        /// <summary>The scene components: the debug buttons' registrars, the local files' listener,
        /// and the AI tester's window over the managers' AI controller.</summary>
        public static void Components(Transform managers, Transform popups)
        {
            Player.Build.Add<ShareAdminButtons>(Player.Build.Obj("ShareAdminButtons", managers));
            Player.Build.Add<TestsController>(Player.Build.Obj("TestsController", managers));
            Player.Build.Add<UILocalFilesListener>(Player.Build.Obj("LocalFiles", managers));
            AiWindow(popups, managers.GetComponent<AIControllerV2>());
        }

        /// <summary>
        /// The AI tester's window (TestsController's "AI WINDOW" opens it): the games a level, the
        /// iterations and the levels to test, each an input the tester takes on submit; its button
        /// plays those levels, and its label shows the tester's messages.
        /// </summary>
        private static void AiWindow(Transform popups, AIControllerV2 ai)
        {
            var win = Player.Build.Window<UIWindowAdmins>(popups, WindowNames.AIWindow, 6);
            foreach (var method in new[] { "SetCountGames", "SetIterations", "SetCustomLevel" })
                Player.Build.Add<InputText>(Player.Build.Child<UIInput>(win.transform, "Input" + method.Substring(3)).gameObject, b => { b.Target = ai; b.Method = method; });
            Player.Build.Button(win.transform, "ButtonTestAllCustomLevels", ai, "TestAllCustomLevels");
            ai.LabelOutMessageText = Player.Build.Child<UILabel>(win.transform, "LabelOutMessageText");
            Player.Build.Button(win.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            // Shut as closing leaves a window, so that only its gated opener reaches the tester.
            win.ChildrenSetView(false, win.gameObject);
        }

        /// <summary>
        /// The HUD's admin parts: the debug opener, which checks the device before it opens, and
        /// the editor panel, which removes itself unless the device is approved.
        /// </summary>
        public static GameObject Hud(Transform hud)
        {
            var debug = Player.Build.Button(hud, "ButtonDebug", typeof(UIEcButtonCheckDebug), typeof(UIEcButtonOpenWindow));
            debug.GetComponent<UIEcButtonBaseNgui>().IsCheckForClick = true;
            debug.GetComponent<UIEcButtonOpenWindow>().WindowToActivate = WindowNames.DebugWindow;
            // The turns counter takes taps: in edit mode they open the level settings.
            Player.Build.Button(hud, "TurnsCatcher", typeof(UIButtonGameEvent)).GetComponent<UIButtonGameEvent>().EventName = GameEvents.ClickOnTurns;
            return Panel(hud);
        }

        /// <summary>The editor panel: edit mode, the windows' openers, the fast level loads, and the
        /// palette of presets shown while edit mode is on.</summary>
        public static GameObject Panel(Transform parent, bool gated = true)
        {
            var panel = Player.Build.Obj("AdminPanel", parent);
            if (gated) panel.AddComponent<DestroyObjectIfNoAdmin>();
            Player.Build.Button(panel.transform, "ButtonEditMode", typeof(UIButtonGameEvent))
                .GetComponent<UIButtonGameEvent>().EventName = GameEvents.ToggleEditMode;
            Opener(panel.transform, "ButtonSaveLoad", WindowNames.AdminEditSaveLoad);
            Opener(panel.transform, "ButtonStats", WindowNames.AdminEditLvlStats);
            Opener(panel.transform, "ButtonSession", WindowNames.Session);
            Opener(panel.transform, "ButtonSkills", WindowNames.AdminEditLvlSkillBusters);
            Opener(panel.transform, "ButtonCharacters", WindowNames.AdminEditLvlCharacters);
            Opener(panel.transform, "ButtonButterflies", WindowNames.AdminEditLvlButterFly);
            Opener(panel.transform, "ButtonWolves", WindowNames.AdminEditLevelOther);
            Opener(panel.transform, "ButtonRandomGems", WindowNames.AdminEditRandomGems);
            Opener(panel.transform, "ButtonSticking", WindowNames.Tikva_Prilipala);
            Player.Build.Button(panel.transform, "ButtonAddMoney", typeof(UIButtonAddMoney));
            foreach (var delta in new[] { -1, 1 })
                Player.Build.Button(panel.transform, "ButtonLevel" + (delta > 0 ? "Next" : "Prev"), typeof(UIButtonFastLevelLoad))
                    .GetComponent<UIButtonFastLevelLoad>().Delta = delta;
            Player.Build.Add<UIHelpCount>(Player.Build.Obj("HelpCount", panel.transform));
            var palette = Player.Build.Obj("Palette", panel.transform);
            Player.Build.Add<UIInEditModeActivate>(Player.Build.Obj("EditModeView", panel.transform), a => a.ObjToActivate = palette);
            Preset(palette.transform, "GemColor1", new Gem { GType = GemTypes.Base, GColor = GemColor.Color1 }, null);
            Preset(palette.transform, "GemColor2", new Gem { GType = GemTypes.Base, GColor = GemColor.Color2 }, null);
            Preset(palette.transform, "GemBlock", new Gem { GType = GemTypes.Block, GColor = GemColor.NoColor }, null);
            Preset(palette.transform, "TileIce1", null, new Tile { TileType = TileTypes.Ice1 });
            Preset(palette.transform, "TileNone", null, new Tile { TileType = TileTypes.None });
            return panel;
        }

        /// <summary>A palette entry: a gem, a tile, or both, painted on the board where pressed.</summary>
        private static void Preset(Transform parent, string name, Gem gem, Tile tile)
        {
            var go = Player.Build.Button(parent, "Preset" + name);
            var preset = go.AddComponent<UIButtonSelectPreset>();
            preset.IsSelect = Player.Build.Obj("IsSelect", go.transform);
            if (gem != null)
            {
                preset.Gem = NGUITools.AddChild(go, GameScene.GemPrefab()).GetComponent<GemMono>();
                preset.Gem.LogicGem = gem;
            }
            if (tile != null)
            {
                preset.Tile = Player.Build.Child<TileMono>(go.transform, "Tile");
                preset.Tile.LogicTile = tile;
            }
        }

        private static GameObject Opener(Transform parent, string name, WindowNames window)
        {
            var go = Player.Build.Button(parent, name, typeof(UIButtonWindowActivate));
            go.GetComponent<UIButtonWindowActivate>().WindowToActivate = window;
            return go;
        }

        /// <summary>A button whose click calls the method with the given arguments (an NGUI event delegate).</summary>
        private static GameObject Call(Transform parent, string name, MonoBehaviour target, string method, params object[] args)
        {
            var go = Player.Build.Button(parent, name, typeof(UIEventTriggerEc));
            go.GetComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(target, method, args));
            return go;
        }

        /// <summary>
        /// The debug window: a grid of tab buttons; each registered tab is a copy of the tab window
        /// prefab (a grid of two-press buttons, the description and the output labels).
        /// </summary>
        private static void DebugWindow(Transform popups)
        {
            var tabButton = Player.Build.Prefab("DebugTabButton", p =>
            {
                p.AddComponent<BoxCollider>();
                Player.Build.Add<UIButtonWindowActivate>(p);
                Player.Build.Child<UILabel>(p.transform, "Label");
            });
            var button = Player.Build.Prefab("DebugButton", p =>
            {
                p.AddComponent<BoxCollider>();
                Player.Build.Add<UIButtonDebugDynamic>(p);
            });
            var tab = Player.Build.Prefab("DebugTab", p =>
            {
                p.AddComponent<UIPanel>();
                p.transform.localPosition = new Vector3(0, -5000, 0);
                Player.Build.Add<UIWindowDebugTab>(p, w =>
                {
                    w.GroupID = 7;
                    w.ButtonPref = button;
                });
                Player.Build.Button(p.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            });
            var debug = Player.Build.Window<UIWindowDebug>(popups, WindowNames.DebugWindow, 6, w =>
            {
                w.ButtonTabPref = tabButton;
                w.TabWindowPref = tab;
            });
            Player.Build.Button(debug.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The gem and tile editor: colour, type, tile type, gravity, tile colour and
        /// teleport toggles, the food toggle, the live-turns input and the connection marks.</summary>
        private static void EditGem(Transform popups)
        {
            var win = Player.Build.Window<UIWindowEditGem>(popups, WindowNames.AdminEditGem, 5);
            var t = win.transform;
            win.TabsView = new[] { Player.Build.Obj("TabGem", t), Player.Build.Obj("TabTile", t) };
            var gemTab = win.TabsView[0].transform;
            var tileTab = win.TileTab.transform;
            foreach (var c in Gem.Colors.Concat(new[] { GemColor.NoColor, GemColor.RandomColor }))
                win.ColorTogles.Add(Toggle<UIButtonSelectColor>(gemTab, "Color" + c, win, "SetColor", c, s => s.SelectedColor = c));
            foreach (var g in new[] { GemTypes.Base, GemTypes.Block, GemTypes.Thief, GemTypes.Food })
                win.GemTypeTogles.Add(Toggle<UIButtonSelectGType>(gemTab, "Type" + g, win, "SetType", g, s => s.SelectedType = g));
            foreach (TileTypes tt in new[] { TileTypes.Base, TileTypes.None, TileTypes.Block, TileTypes.Ice1, TileTypes.Cookie1 })
                win.TileTypeTogles.Add(Toggle<UIButtonSelectTileType>(tileTab, "Tile" + tt, win, "SetTypeTile", tt, s => s.SelectedType = tt));
            foreach (var d in new[] { Direct.Up, Direct.Down, Direct.Left, Direct.Right })
                win.TileGavityTogles.Add(Toggle<UIButtonSelectDirect>(tileTab, "Gravity" + d, win, "SetGravity", d, s => s.Direction = d));
            foreach (var c in Gem.Colors)
                win.TileColorTogles.Add(Toggle<UIButtonSelectColor>(win.TileTab2.transform, "TileColor" + c, win, "SetTileColor", c, s => s.SelectedColor = c));
            for (int id = 0; id <= 3; id++)
                foreach (var into in new[] { true, false })
                {
                    var hat = Player.Build.Button(win.TileTab2.transform, "Teleport" + (into ? "In" : "Out") + id, typeof(UIEventTriggerEc), typeof(UIToggle), typeof(UITeleportSel));
                    var sel = hat.GetComponent<UITeleportSel>();
                    sel.TeleportId = id;
                    sel.TeleportIn = into;
                    hat.GetComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(win, "TeleportSelect", sel));
                    win.TeleportsHats.Add(sel);
                }
            var food = win.FoodToggle.gameObject;
            food.AddComponent<BoxCollider>();
            food.AddComponent<UIEcButtonBaseNgui>().IsCheckForClick = false;
            food.AddComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(win, "SelectFood"));
            win.LiveTurnsInput.onSubmit.Add(new EventDelegate(win, "SetLiveTurns", win.LiveTurnsInput));
            Call(tileTab, "ButtonAutoConnection", win, "ChangeMarkAutoConnection");
            Call(tileTab, "ButtonIsSpawn", win, "ChangeMarkIsSpawn");
            Call(tileTab, "ButtonIsEnd", win, "ChangeMarkIsEnd");
            Player.Build.Button(t, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>A toggle of the editor: its data part names what it selects; a tap calls the window's setter.</summary>
        private static T Toggle<T>(Transform parent, string name, MonoBehaviour window, string method, object arg, Action<T> set) where T : MonoBehaviour
        {
            var go = Call(parent, name, window, method, arg);
            var toggle = go.AddComponent<UIToggle>();
            var data = go.AddComponent<T>();
            set(data);
            typeof(T).GetField("ToggleComponent")?.SetValue(data, toggle);
            return data;
        }

        /// <summary>
        /// Save and load: the window's buttons broadcast; the name input (a copy of its prefab)
        /// sends the save; the file list shows the saved levels or sessions, and the game's levels.
        /// </summary>
        private static void SaveLoad(Transform popups)
        {
            var win = Player.Build.Window<UIWindowSaveLoad>(popups, WindowNames.AdminEditSaveLoad, 5);
            foreach (var method in new[] { "SaveLevel", "LoadLocalLevel", "ShowSaveLocalSession", "LoadLocalSession", "LoadGameLevels", "LoadCurSessionToView" })
                Player.Build.Button(win.transform, "Button" + method, win, method);
            var nameInput = Player.Build.Prefab("InputSaveName", p =>
            {
                p.AddComponent<BoxCollider>();
                var save = Player.Build.Add<UIButtonSaveSessionTofile>(p);
                var input = Player.Build.Child<UIInput>(p.transform, "Input");
                input.gameObject.AddComponent<BoxCollider>();
                Player.Build.Add<InputToFileName>(input.gameObject, b => { b.Input = input; b.Target = save; });
            });
            Player.Build.Add<UIInputSaveSession>(Player.Build.Obj("SaveName", win.transform), s => s.InputLevelPrefab = nameInput);
            var fileButton = Player.Build.Prefab("LocalFileButton", p =>
            {
                p.AddComponent<BoxCollider>();
                Player.Build.Add<UIButtonLoadLocalSession>(p);
            });
            Player.Build.Add<UISessionsFilesToScroll>(Player.Build.Obj("Files", win.transform), s =>
            {
                s.LoacalSessionButtonPref = fileButton;
                s.ResourcesLevel = Enumerable.Range(1, 3).Select(i => ConfigManager.GetConfig().PathToLevels + "/" + i).ToList();
            });
            Player.Build.Button(win.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The session window: one button per recorded turn; a tap loads that turn on the board.</summary>
        private static void Session(Transform popups)
        {
            var win = Player.Build.Window<UIWindowAdmins>(popups, WindowNames.Session, 8);
            var tick = Player.Build.Prefab("SessionTick", p =>
            {
                p.AddComponent<BoxCollider>();
                Player.Build.Add<UIButtonSelectSessionTick>(p);
            });
            Player.Build.Add<UISessionToScroll>(Player.Build.Obj("Ticks", win.transform), s => s.SessionTickPref = tick);
            Player.Build.Button(win.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The level stats: one row per element of the board, with its count.</summary>
        private static void Stats(Transform popups)
        {
            var row = Player.Build.Prefab("CountElement", p => Player.Build.Add<CountElement>(p));
            var win = Player.Build.Window<UIWindowLevelStats>(popups, WindowNames.AdminEditLvlStats, 5, w => w.PrefabOfElement = row);
            Player.Build.Button(win.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The window that shows the device's user key when the server does not approve it.</summary>
        private static void NotApproved(Transform popups)
        {
            Player.Build.Window<UIWindowItsNotTest>(popups, WindowNames.AdminNotApproved, 10);
        }

        /// <summary>A goal of the level: its piece (colour and type toggles) and count, added or removed.</summary>
        private static void EditRecipe(Transform popups)
        {
            var win = Player.Build.Window<UIWindowEditRecipe>(popups, WindowNames.AdminEditRecipe, 5);
            var t = win.transform;
            foreach (var c in Gem.Colors.Concat(new[] { GemColor.NoColor }))
                win.ColorTogles.Add(Toggle<UIButtonSelectColor>(t, "Color" + c, win, "SetColor", c, s => s.SelectedColor = c));
            foreach (var g in new[] { GemTypes.Base, GemTypes.Block, GemTypes.Food })
                win.GemTypeTogles.Add(Toggle<UIButtonSelectGType>(t, "Type" + g, win, "SetType", g, s => s.SelectedType = g));
            Call(t, "ButtonCountPlus", win, "AddCount", 1);
            Call(t, "ButtonCountMinus", win, "AddCount", -1);
            Call(t, "ButtonAddItem", win, "AddItemToRecipe");
            Call(t, "ButtonDeleteItem", win, "DeleteItemFromRecipe");
            Player.Build.Button(t, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The level's turns, star scores, size, game type and turns in a row.</summary>
        private static void LevelSettings(Transform popups)
        {
            var types = new[] { GameTypes.ByReceptTurn, GameTypes.ByAIRecipeAI };
            var win = Player.Build.Window<UIWindowLevelSettings>(popups, WindowNames.AdminEditLvlSet, 5, w => w.ListGameTypes = types.ToList());
            var t = win.transform;
            foreach (var type in types)
            {
                var go = Player.Build.Button(t, "Type" + type, typeof(UIToggle), typeof(UIEventTriggerEc));
                var toggle = go.GetComponent<UIToggle>();
                go.GetComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(win, "SetNewTypeGame", toggle));
                win.ListGameTypesToggles.Add(toggle);
            }
            Call(t, "ButtonTurnsPlus", win, "ChangeTurns", 1);
            Call(t, "ButtonTurnsMinus", win, "ChangeTurns", -1);
            Call(t, "ButtonFirstButterflyPlus", win, "ChangeFirstSpawnButterfly", 1);
            Call(t, "ButtonButterflyRatePlus", win, "ChangeSpawnRateButterfly", 1);
            foreach (var (input, label) in new[] { (win.InputStart1, win.InputStart1Label), (win.InputStart2, win.InputStart2Label), (win.InputStart3, win.InputStart3Label) })
            {
                // The star input writes its label, which the window reads.
                input.label = label;
                input.onSubmit.Add(new EventDelegate(win, "SetStarScore", label));
            }
            win.TunrsInRow.onSubmit.Add(new EventDelegate(win, "SetTurnsInRow", win.TunrsInRow));
            Player.Build.Button(t, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The skills and boosters of the level: each slot's label names the choice (as its
        /// popup list writes it); a tap on the slot takes it.</summary>
        private static void LevelSkills(Transform popups)
        {
            var win = Player.Build.Window<UIWindowLevelSkills>(popups, WindowNames.AdminEditLvlSkillBusters, 5);
            for (int i = 0; i < 6; i++)
            {
                var label = Player.Build.Child<UILabel>(Call(win.transform, "Skill" + i, win, "SetSkill").transform, "Label");
                label.transform.parent.GetComponent<UIEventTriggerEc>().onClick[0].parameters = new object[] { label };
                win.SkillsSelect.Add(label);
            }
            for (int i = 0; i < 3; i++)
            {
                var label = Player.Build.Child<UILabel>(Call(win.transform, "Buster" + i, win, "SetBuster").transform, "Label");
                label.transform.parent.GetComponent<UIEventTriggerEc>().onClick[0].parameters = new object[] { label };
                win.BusterSelect.Add(label);
            }
            Player.Build.Button(win.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The level's characters: one toggle per character on each side, in the enum's order.</summary>
        private static void LevelCharacters(Transform popups)
        {
            var win = Player.Build.Window<UIWindowLevelCharacters>(popups, WindowNames.AdminEditLvlCharacters, 5);
            foreach (var left in new[] { true, false })
                foreach (Characters3D c in Enum.GetValues(typeof(Characters3D)))
                {
                    var go = Player.Build.Button(win.transform, (left ? "Left" : "Right") + c, typeof(UIToggle), typeof(UIEventTriggerEc));
                    var toggle = go.GetComponent<UIToggle>();
                    toggle.group = left ? 1 : 2;
                    go.GetComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(win, left ? "SetLeftChar" : "SetRightChar", toggle));
                    (left ? win.LeftChars : win.RightChars).Add(toggle);
                }
            Player.Build.Button(win.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>A gem of a gem-list window's grid: a tap selects it by its number.</summary>
        private static GameObject GemListEntry()
        {
            return Player.Build.Prefab("GemListEntry", p =>
            {
                p.AddComponent<BoxCollider>();
                p.AddComponent<UIEcButtonBaseNgui>().IsCheckForClick = false;
                Player.Build.Add<FirstGemAdmin>(p);
            });
        }

        /// <summary>The buttons every gem-list window carries: edit the selected gem (in the gem
        /// editor), delete it, add one, clear the list.</summary>
        private static void GemListButtons(MonoBehaviour win)
        {
            foreach (var method in new[] { "EditSelected", "DeleteSelected", "AddNewGem", "DellAll" })
                Player.Build.Button(win.transform, "Button" + method, win, method);
        }

        /// <summary>The butterflies of the level: first spawn turn, rate, count, the new logic
        /// toggle, and the list of the first butterflies.</summary>
        private static void Butterflies(Transform popups)
        {
            var entry = GemListEntry();
            var win = Player.Build.Window<UIWindowLevelSettingsFly>(popups, WindowNames.AdminEditLvlButterFly, 5, w => w.PrefabOfGem = entry);
            var t = win.transform;
            foreach (var (name, method) in new[] { ("FirstSpawn", "ChangeFirstSpawnButterfly"), ("Rate", "ChangeSpawnRateButterfly"), ("Count", "ChangeCountSpawn") })
            {
                Call(t, "Button" + name + "Plus", win, method, 1);
                Call(t, "Button" + name + "Minus", win, method, -1);
            }
            win.NewLogic.gameObject.AddComponent<BoxCollider>();
            win.NewLogic.onChange.Add(new EventDelegate(win, "SetNewLogic", win.NewLogic));
            GemListButtons(win);
            Player.Build.Button(t, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The wolves to spawn, each colour's share of the spawns, and the timer bombs.</summary>
        private static void Wolves(Transform popups)
        {
            var win = Player.Build.Window<UIWindowLevelSettingsWolf>(popups, WindowNames.AdminEditLevelOther, 5);
            var t = win.transform;
            Call(t, "ButtonWolfsPlus", win, "ChangeWolfsCount", 1);
            Call(t, "ButtonWolfsMinus", win, "ChangeWolfsCount", -1);
            win.ColorInputs = Player.Build.Many<UIInput>(t, "InputColor", Assets.Scripts.Match3.LevelSettings.DefaultColorPercentage.Length);
            foreach (var input in win.ColorInputs)
                input.onSubmit.Add(new EventDelegate(win, "SetColor", input));
            win.MinTimeBomb.onSubmit.Add(new EventDelegate(win, "SetMinTimer", win.MinTimeBomb));
            win.MaxTimeBomb.onSubmit.Add(new EventDelegate(win, "SetMaxTimer", win.MaxTimeBomb));
            win.PercentTimeBomb.onSubmit.Add(new EventDelegate(win, "SetPercentTimer", win.PercentTimeBomb));
            Player.Build.Button(t, "ButtonSetEqualParts", win, "SetEqualParts");
            Player.Build.Button(t, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The level's first gems: the list, and a copy of the gems the running game created.</summary>
        private static void RandomGems(Transform popups)
        {
            var entry = GemListEntry();
            var win = Player.Build.Window<UIWindowRandomGemsSettings>(popups, WindowNames.AdminEditRandomGems, 5, w => w.PrefabOfGem = entry);
            GemListButtons(win);
            Player.Build.Button(win.transform, "ButtonLoadGemsFromCurGame", win, "LoadGemsFromCurGame");
            Player.Build.Button(win.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The level's sticking pumpkins: the list and how often they repeat (an input whose
        /// text the window takes on submit).</summary>
        private static void StickingBusters(Transform popups)
        {
            var entry = GemListEntry();
            var win = Player.Build.Window<UIWindowRandomTikvaPrilipala>(popups, WindowNames.Tikva_Prilipala, 5, w => w.PrefabOfGem = entry);
            GemListButtons(win);
            Player.Build.Button(win.transform, "ButtonLoadGemsFromCurGame", win, "LoadGemsFromCurGame");
            Player.Build.Add<InputText>(win.StickingRepeatInput.gameObject, b => { b.Target = win; b.Method = "SetStickingBustersRepeatability"; });
            Player.Build.Button(win.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>
        /// An input's string binding (in Unity, an onSubmit delegate whose parameter reads
        /// UIInput.value): on submit, the target's method takes the input's text.
        /// </summary>
        public class InputText : MonoBehaviour
        {
            public MonoBehaviour Target;
            public string Method;

            private void Awake()
            {
                var input = GetComponent<UIInput>();
                input.onSubmit.Add(new EventDelegate(() => new EventDelegate(Target, Method, input.value).Execute()));
            }
        }

        /// <summary>
        /// The save prefab's inspector binding: its input's text is the button's file name (in Unity,
        /// an onChange delegate whose parameter reads UIInput.value).
        /// </summary>
        public class InputToFileName : MonoBehaviour
        {
            public UIInput Input;
            public UIButtonSaveSessionTofile Target;

            private void Awake()
            {
                Input.onChange.Add(new EventDelegate(this, "Pass"));
            }

            private void Pass()
            {
                Target.SetFname(Input.value);
            }
        }
    }
}
