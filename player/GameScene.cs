/*
 * Builds the Game scene in code and then wakes it. Build creates the persistent objects, the UI
 * root with its camera and window manager, the two spawn pools, the HUD, the popups, the board and
 * the managers. The Effects pool is made first and passed to every builder that needs effect
 * prefabs, and Effect registers each prefab with it. The Skills array drives both the HUD's skill
 * buttons and the buy windows, which find each other through the name "BuySkill" plus the skill.
 * Objects found later by name ("EffectsPool", "GemsPool", "Skills", "RecipeCheck") depend on the
 * names given while building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Match3;
using Assets.Scripts.Match3.UI;
using Assets.Scipts.SelriRex.UI;
using PathologicalGames;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The Game scene: the board with its views and pools, the HUD and the game's popups, the
    /// managers. Objects are woken in the order the code needs: the window manager and the
    /// windows, the board's views, the managers, the level loader, then the goals window, the
    /// editor's panel (its palette shows pieces on the board) and the skills.
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            var persistent = Scenes.Persistent();
            var ui = UiRoot();
            var pools = Pools();
            // "EffectsPool" is the name Pools gives from PoolNames.Effects plus "Pool"; renaming
            // either side breaks this lookup.
            var effects = pools.transform.Find("EffectsPool").GetComponent<SpawnPool>();
            var hud = Hud(ui.transform, effects);
            var popups = Popups(ui.transform);
            // One buy window per skill, named "BuySkill" plus the skill. Each HUD skill button's
            // buy face opens its window by that same name.
            foreach (var skill in Skills)
                BuySkillWindow(popups.transform, skill);
            ShopWindows.Build(popups.transform);
            AdminWindows.Build(popups.transform);
            var board = Board(ui.transform, pools);
            var managers = Player.Build.Obj("Managers");
            Player.Build.Add<AIControllerV2>(managers, a =>
            {
                // The AI's config comes from the Resources asset "AiConfig". Its search lists
                // start empty.
                a.Config = Resources.Load<AiConfig>("AiConfig");
                a.AISearchAlgo = new List<AIControllerV2.TypeMontecarlo>();
                a.AISearchAlgoToggles = new List<UIToggle>();
            });
            // The skill buttons wake before the skills' controller: a button that gives up its skill
            // for another tells the controller so before the controller takes the new one.
            var skills = Player.Build.Obj("SkillsController");
            Player.Build.Add<SkillsController>(skills, c =>
            {
                c.MagicWand = Wand(c.transform, "MagicWand", effects);
                c.KistochkaWand = Wand(c.transform, "KistochkaWand", effects);
                // Six empty KistEffect transforms, children of the controller.
                c.KistEffect = Enumerable.Range(0, 6).Select(i => Player.Build.Obj("KistEffect" + i, c.transform).transform).ToList();
            });
            Player.Build.Add<ComboSound>(Player.Build.Obj("ComboSound", managers.transform), c =>
            {
                // The player's sounds play at combos of 2, 3 and 4. The computer has sounds only
                // at 2 and 3.
                c.ComboSounds = new List<ComboSound.ComboSoundItem>
                {
                    new ComboSound.ComboSoundItem { Player = Players.Player1, Name = SoundNames.Combo1, OnCombo = 2 },
                    new ComboSound.ComboSoundItem { Player = Players.Player1, Name = SoundNames.Combo2, OnCombo = 3 },
                    new ComboSound.ComboSoundItem { Player = Players.Player1, Name = SoundNames.Combo3, OnCombo = 4 },
                    new ComboSound.ComboSoundItem { Player = Players.Player2, Name = SoundNames.CompCombo1, OnCombo = 2 },
                    new ComboSound.ComboSoundItem { Player = Players.Player2, Name = SoundNames.CompCombo2, OnCombo = 3 }
                };
            });
            AdminWindows.Components(managers.transform, popups.transform);
            Player.Build.Add<AnimalCreator>(Player.Build.Obj("AnimalCreator", managers.transform));
            Player.Build.Add<HalloweenLoader>(Player.Build.Obj("HalloweenLoader", managers.transform),
                h => h.UrlToHalloweenData = Scenes.ServerUrl("halloween"));
            var loader = Player.Build.Obj("GameLoader");
            Player.Build.Add<GameLoader>(loader, g => g.CheckForCorrectPosition = true);
            // The goals window and the editor panel are passed as their own entries: both were
            // switched off while built (in Popups and Hud), so they wake here, in this place of
            // the order.
            Player.Build.Wake(persistent, pools, ui, managers, loader, popups.transform.Find("RecipeCheck").gameObject, hud.Editor);
            // Tutorial components are added to the UI after the first wake and before the skills
            // wake.
            TutorialPrefabs.GameComponents(ui.transform);
            // Wakes last, the buttons before the controller, as the comment above the controller
            // explains.
            Player.Build.Wake(hud.SkillButtons, skills);
        }

        private static GameObject UiRoot()
        {
            // As NGUI's root does: the UI is scaled so the screen's height is two world units.
            var ui = Player.Build.Obj("UI Root");
            // For a 1080-pixel-high screen, the scale is 2/1080 ≈ 0.00185, so the UI's 1080 units
            // span two world units. That matches the camera's orthographic size of 1, which is
            // half the view's height.
            ui.transform.localScale = Vector3.one * (2f / Screen.height);
            var camera = Player.Build.Obj("Camera", ui.transform);
            // The MainCamera tag lets Unity's Camera.main find this camera.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographicSize = 1f;
            camera.AddComponent<UICamera>();
            Player.Build.Add<WindowManager>(Player.Build.Obj("WindowManager", ui.transform));
            return ui;
        }

        /// <summary>
        /// Hands the skill row and the editor panel back to Build, which wakes them itself later.
        /// </summary>
        private class HudParts { public GameObject SkillButtons, Editor; }

        private static HudParts Hud(Transform ui, SpawnPool effects)
        {
            var hud = Player.Build.Window<UIWindowMainGame>(ui, WindowNames.MainGameView, 1, w =>
            {
                // The HUD is marked open as soon as it is built.
                w.IsActive = true;
                w.Stars = Enumerable.Range(0, 3).Select(i => Player.Build.Obj("Star" + i, w.transform)).ToList();
                w.Recipe1 = Recipe(w.transform, "Recipe1");
                w.Recipe2 = Recipe(w.transform, "Recipe2");
                // One completion effect is shared by every goal view of both recipes.
                var done = Effect<ParticlesFromPool>(effects, "ReceptCompleteAnimation").gameObject;
                foreach (var goal in w.Recipe1.RecipeItems.Concat(w.Recipe2.RecipeItems)) goal.Animation.ReceptCompleteAnimationPrefab = done;
                var skillRow = Player.Build.Obj("Skills", w.transform);
                // The skill row starts switched off. Hud looks it up again by its name "Skills"
                // for the second wake.
                skillRow.SetActive(false);
                w.SkillsButtons = Skills.Select(skill => SkillButton(skillRow.transform, skill, effects)).ToArray();
                w.PumpkinObject = Player.Build.Obj("Pumpkin", w.transform);
                w.PumpkinProgressbar = Player.Build.Child<UISprite>(w.PumpkinObject.transform, "PumpkinProgressbar");
                w.PumpkinProgressbar.spriteName = "pumpkin_progress";
                // The pumpkin bar starts empty.
                w.PumpkinProgressbar.fillAmount = 0;
                var light = Player.Build.Obj("PumkinLight", w.transform);
                light.AddComponent<UISprite>();
                w.PumkinLight = light.AddComponent<TweenColor>();
            });
            // Exit and help open their windows by WindowNames value.
            Player.Build.Button(hud.transform, "ButtonExit", typeof(UIEcButtonOpenWindow))
                .GetComponent<UIEcButtonOpenWindow>().WindowToActivate = WindowNames.ExitFromLevel;
            Player.Build.Button(hud.transform, "ButtonHelp", typeof(UIEcButtonOpenWindow))
                .GetComponent<UIEcButtonOpenWindow>().WindowToActivate = WindowNames.TutorialWindow;
            OptionsWindows.Opener(hud.transform);
            var editor = AdminWindows.Hud(hud.transform);
            // The editor panel starts switched off and wakes only through Build's explicit list.
            editor.SetActive(false);
            return new HudParts { SkillButtons = hud.transform.Find("Skills").gameObject, Editor = editor };
        }

        /// <summary>
        /// Six skills. Their order is the order of the HUD's skill buttons and of the buy windows.
        /// </summary>
        private static readonly Skills[] Skills = { global::Skills.SLopata, global::Skills.SKozel, global::Skills.SSvin, global::Skills.SKistochka, global::Skills.SMagicWand, global::Skills.SPanda };

        /// <summary>A skill button of the HUD: a tap selects the skill; with no charges its
        /// "buy" face opens the skill's buy window.</summary>
        private static UIEcButtonSkill SkillButton(Transform parent, Skills skill, SpawnPool effects)
        {
            var go = Player.Build.Button(parent, "Skill" + skill);
            // Both parts of the button come from this one object: the base button's click check is
            // switched on, and the skill component is added beside it.
            go.GetComponent<UIEcButtonBaseNgui>().IsCheckForClick = true;
            var button = Player.Build.Add<UIEcButtonSkill>(go, b =>
            {
                b.SkillId = skill;
                b.SkillAnimationPrefab = Effect<ParticlesFromPool>(effects, "SkillAnimation" + skill).gameObject;
            });
            // The buy button hangs under the button's ZeroSkill face and opens "BuySkill" plus the
            // skill, the name BuySkillWindow gives its window.
            Player.Build.Button(button.ZeroSkill.transform, "ButtonBuy", typeof(UIEcButtonOpenWindow))
                .GetComponent<UIEcButtonOpenWindow>().AlternativeStringName = "BuySkill" + skill;
            return button;
        }

        private static void BuySkillWindow(Transform parent, Skills skill)
        {
            // There is no WindowNames value for a skill's window, so it is built as None and named
            // by string right after.
            var window = Player.Build.Window<UIWindowBuySkill>(parent, WindowNames.None, 4, w => w.SkillToBuy = skill);
            window.WindowNameString = "BuySkill" + skill;
            Player.Build.Button(window.transform, "ButtonBuy", window, "BuySkill");
            Player.Build.Button(window.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>A wand of the skills: its landing plays an effect from the pool.</summary>
        private static Transform Wand(Transform parent, string name, SpawnPool effects)
        {
            var wand = Player.Build.Child<ReceptItemAnimation>(parent, name);
            // Each wand's landing effect is a pool prefab named after the wand plus "Effect".
            wand.ReceptCompleteAnimationPrefab = Effect<ParticlesFromPool>(effects, name + "Effect").gameObject;
            return wand.transform;
        }

        private static UIWindowMainGame.RecipeInGame Recipe(Transform parent, string name)
        {
            var root = Player.Build.Obj(name, parent);
            // Recipe1 sits left at x −300, Recipe2 right at x 300, both at y 600 in the HUD's
            // local units.
            root.transform.localPosition = new Vector3(name == "Recipe1" ? -300 : 300, 600, 0);
            var grid = Player.Build.Child<UIGrid>(root.transform, "GridForRecieptSprites");
            return new UIWindowMainGame.RecipeInGame
            {
                NoRecipeCather = Player.Build.Child<UIButtonRecipeEdit>(root.transform, "NoRecipeCather"),
                GridForRecieptSprites = grid,
                Arrow = Player.Build.Obj("Arrow", root.transform),
                RecipeItems = Player.Build.Many<RecipeView>(grid.transform, "Goal", 4).ToList()
            };
        }

        private static GameObject Popups(Transform ui)
        {
            var popups = Player.Build.Obj("Popups", ui);

            // The goals window reads the level when it wakes, so it wakes after the level loader,
            // open in the scene (its Start opens it through the manager).
            var check = Player.Build.Window<UIWindowRecipeCheck>(popups.transform, WindowNames.RecipeCheck, 2, w =>
            {
                w.IsActive = true;
                // The window's built position is stored as DeactivatePostionInEditor before the
                // object is switched off.
                w.DeactivatePostionInEditor = w.transform.localPosition;
                w.RecipeItems = Player.Build.Many<RecipeView>(w.transform, "Goal", 4).ToList();
            });
            check.gameObject.SetActive(false);
            // Play simply closes the goals window.
            Player.Build.Button(check.transform, "ButtonPlay", typeof(UIEcButtonCloseParentWindow));

            var win = Player.Build.Window<UIWindowWin>(popups.transform, WindowNames.Win, 2, w =>
            {
                w.StarsSprite = Enumerable.Range(0, 3).Select(i => Player.Build.Obj("Star" + i, w.transform)).ToList();
                w.TopUsers = Player.Build.Many<UserTopController>(w.transform, "TopUser", 3);
                // Both rewards are fresh, empty ScriptableObject instances created at run time.
                w.FirstReward = ScriptableObject.CreateInstance<InviteRewards>();
                w.SecondReward = ScriptableObject.CreateInstance<InviteRewards>();
            });
            Player.Build.Button(win.transform, "ButtonNext", win, "ButtonNext");
            Player.Build.Button(win.transform, "ButtonMenu", typeof(UIEcButtonLoadScene))
                .GetComponent<UIEcButtonLoadScene>().SceneName = SceneNames.MainMenu;

            var endTurns = Player.Build.Window<UIWindowEndTurns>(popups.transform, WindowNames.EndTurns, 2, w =>
            {
                w.Reciepts = Player.Build.Many<RecipeView>(w.transform, "Goal", 4);
                w.BonusesView = Player.Build.Many<BonusInfoController>(w.transform, "Bonus", 4);
            });
            // The continue purchase sits under the window's own bonus button.
            Player.Build.Button(endTurns.ButtonBonus.transform, "ButtonBuy", endTurns, "BuyContinue");
            Player.Build.Button(endTurns.transform, "ButtonGiveUp", endTurns, "ShowCloudAdventureNotification");

            var lost = Player.Build.Window<UIWindowLostEvent>(popups.transform, WindowNames.Loose, 2, w =>
            {
                w.MayGame = SceneNames.Game;
                w.NotMayGame = SceneNames.MainMenu;
            });
            // Both groups of the lost window get the same replay button, with MayGame set to Game
            // and NotMayGame to MainMenu, the same pair the window itself has.
            foreach (var group in new[] { lost.HasLifes, lost.HasLifesThief })
            {
                var replay = Player.Build.Button(group.transform, "ButtonReplay", typeof(UIEcButtonReGame)).GetComponent<UIEcButtonReGame>();
                replay.MayGame = SceneNames.Game;
                replay.NotMayGame = SceneNames.MainMenu;
            }
            Player.Build.Button(lost.transform, "ButtonMenu", typeof(UIEcButtonLoadScene))
                .GetComponent<UIEcButtonLoadScene>().SceneName = SceneNames.MainMenu;

            Player.Build.Window<UIWindowPreWin>(popups.transform, WindowNames.PreWin, 2);
            Player.Build.Window<UIWindowShuffle>(popups.transform, WindowNames.Shuffle, 3);

            var help = Player.Build.Window<InGameHelpManager>(popups.transform, WindowNames.TutorialWindow, 2, w =>
                w.StageDots = Player.Build.Many<UISprite>(w.transform, "Dot", w.MaxStage + 1));
            Player.Build.Button(help.transform, "ButtonNext", help, "NextStage");
            Player.Build.Button(help.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            var exit = Player.Build.Window<UIExitFromLevelWindow>(popups.transform, WindowNames.ExitFromLevel, 2);
            // The exit button gets a UIEcButtonExit in addition to its call into the window.
            Player.Build.Button(exit.transform, "ButtonExit", exit, "Exit").AddComponent<UIEcButtonExit>();
            Player.Build.Button(exit.transform, "ButtonStay", typeof(UIEcButtonCloseParentWindow));

            // Options, promo and loading windows are shared builders that add their windows to
            // these popups.
            OptionsWindows.Build(popups.transform);
            PromoWindows.Build(popups.transform);
            Scenes.LoadingWindows(popups.transform);
            return popups;
        }

        private static GameObject Pools()
        {
            var pools = Player.Build.Obj("Pools");
            // Each pool's object is named after its enum plus "Pool" ("GemsPool", "EffectsPool").
            // Build and Board find the pools by those names.
            foreach (var name in new[] { PoolNames.Gems, PoolNames.Effects })
                Player.Build.Obj(name + "Pool", pools.transform).AddComponent<SpawnPool>().poolName = name.ToString();
            return pools;
        }

        private static GameObject Board(Transform ui, GameObject pools)
        {
            var board = Player.Build.Obj("Board", ui);
            var effects = pools.transform.Find("EffectsPool").GetComponent<SpawnPool>();
            Player.Build.Add<BoardVisualController>(board, bvc =>
            {
                // Fourteen white entries in each colour list.
                bvc.ParticlesColors = Enumerable.Repeat(new Color32(255, 255, 255, 255), 14).ToList();
                bvc.GemScoreColors = Enumerable.Repeat(new Color32(255, 255, 255, 255), 14).ToList();
                bvc.SimpleDestroyEffect = Effect<ParticlesFromPool>(effects, "SimpleDestroyEffect");
                bvc.LineDestroyEffect = Effect<ParticlesWithMove>(effects, "LineDestroyEffect");
                bvc.SmartCircleEffect = Effect<ParticlesFromPool>(effects, "SmartCircleEffect");
                bvc.ScoreEffect = Effect<ScoreLabel>(effects, "ScoreEffect");
                bvc.FlyGemEffect = Effect<ReceptFlyGem>(effects, "FlyGemEffect");
                bvc.CookieTileEffect = Effect<ParticlesFromPool>(effects, "CookieTileEffect");
                bvc.ChocolateTileEffect = Effect<ParticlesFromPool>(effects, "ChocolateTileEffect");
                bvc.IceTileEffect = Effect<ParticlesFromPool>(effects, "IceTileEffect");
                bvc.ParticleElectroExplozion = Effect<ParticlesFromPool>(effects, "ParticleElectroExplozion");
                bvc.ParticleWinFly = Effect<ParticlesWithMove>(effects, "ParticleWinFly");
                bvc.MulticolorEffectRays = Effect<ParticlesFromPool>(effects, "MulticolorEffectRays");
                bvc.MulticolorEffectRaysLongLife = Effect<ParticlesFromPool>(effects, "MulticolorEffectRaysLongLife");
                bvc.ParticlePumkinBolt = Effect<ParticlesFromPool>(effects, "ParticlePumkinBolt");
                bvc.ParticlePumkinBoom = Effect<ParticlesFromPool>(effects, "ParticlePumkinBoom");
                bvc.ParticlePumkinHit = Effect<ParticlesFromPool>(effects, "ParticlePumkinHit");
                bvc.ParticleWinboom = Effect<ParticlesFromPool>(effects, "ParticleWinboom");
                // Eight fly prefabs and eight burst prefabs, matched by index.
                bvc.DixiesTypesPrefabs = Enumerable.Range(0, 8).Select(i => Effect<ReceptFlyGem>(effects, "Dixie" + i)).ToArray();
                bvc.DixiesBoomTypesPrefabs = Enumerable.Range(0, 8).Select(i => Effect<ParticlesFromPool>(effects, "DixieBoom" + i)).ToArray();
            });
            var gems = Player.Build.Obj("Gems", board.transform);
            Player.Build.Add<GemsCreator>(gems, g => g.GemMonoPrefab = GemPrefab().transform);
            // The gem prefab is registered with the gems pool as well as kept by the creator.
            pools.transform.Find("GemsPool").GetComponent<SpawnPool>().AddPrefab(gems.GetComponent<GemsCreator>().GemMonoPrefab);
            var tiles = Player.Build.Obj("Tiles", board.transform);
            Player.Build.Add<TileCreator>(tiles, t =>
            {
                t.TilePref = TilePrefab();
                t.TileUpPref = Player.Build.Prefab("TileUp", p => Player.Build.Add<TileUpMono>(p));
                t.MaskGemPrefab = Player.Build.Prefab("MaskGem", p => p.AddComponent<UISprite>());
                t.MaskPlaceHolder = Player.Build.Prefab("MaskPlaceHolder", p => p.AddComponent<UISprite>());
            });
            // The board's grids are centred on the board, as the widget that catches its touches is.
            var creator = tiles.GetComponent<TileCreator>();
            // All four grids take a centre pivot, matching the touch catcher, which TileCentre
            // measures tiles from.
            foreach (var grid in new[] { gems.GetComponent<GemsCreator>().GridGems, creator.GridTiles, creator.MaskPanelGrid, creator.TileUpGrid })
                grid.pivot = UIWidget.Pivot.Center;
            // The touch catcher goes under Board; Game's Tap and Swipe find it by type.
            Player.Build.Add<UIBoardClickCatcher>(Player.Build.Obj("BoardClickCatcher", board.transform));
            return board;
        }

        /// <summary>An effect prefab of the Effects pool, with the component its players look for.</summary>
        private static Transform Effect<T>(SpawnPool pool, string name) where T : MonoBehaviour
        {
            // Each effect prefab gets a "Particles" child with a ParticleSystem, and the chosen
            // component is wired to it. ParticlesFromPool gets the particles' transform.
            // ParticlesWithMove gets the system and a speed of 10. ReceptFlyGem and ScoreLabel are
            // pointed at the Effects pool. The prefab is then added to the given pool.
            var prefab = Player.Build.Prefab(name, p =>
            {
                var ps = Player.Build.Obj("Particles", p.transform).AddComponent<ParticleSystem>();
                Player.Build.Add<T>(p, c =>
                {
                    if (c is ParticlesFromPool pfp) pfp.ParticleSystemT = ps.transform;
                    if (c is ParticlesWithMove pwm) { pwm.Particles = ps; pwm.Speed = 10; }
                    if (c is ReceptFlyGem rfg) rfg.PoolName = PoolNames.Effects;
                    if (c is ScoreLabel sl) sl.PoolName = PoolNames.Effects;
                });
            });
            pool.AddPrefab(prefab);
            return prefab.transform;
        }

        /// <summary>The board's piece: a GemMono with its fruit children.</summary>
        internal static GameObject GemPrefab()
        {
            // Six fruit children, Fruit1 to Fruit6, each switched off with its own animation
            // controller, plus a TurnsToDestroy label under a TurnsBack object.
            return Player.Build.Prefab("Gem", p => Player.Build.Add<GemMono>(p, g =>
            {
                g.FruitsAnimated = Enumerable.Range(0, 6).Select(i =>
                {
                    var fruit = Player.Build.Obj("Fruit" + (i + 1), p.transform);
                    Player.Build.Add<FruitAnimationController>(fruit);
                    fruit.SetActive(false);
                    return fruit;
                }).ToArray();
                g.TurnsToDestroy = Player.Build.Child<UILabel>(Player.Build.Obj("TurnsBack", p.transform).transform, "TurnsToDestroy");
            }));
        }

        private static GameObject TilePrefab()
        {
            // A tile is only an object with a TileMono.
            return Player.Build.Prefab("Tile", p => Player.Build.Add<TileMono>(p));
        }
    }
}
