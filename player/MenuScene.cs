/*
 * Builds the main menu scene in code and wakes it. Build sets up startup components, the
 * localization root, the persistent singletons and the UI root. Under the UI root it adds the
 * popups, then the map, then the tutorial parts. Popups returns the shop's sale badge, which Map
 * hands to the chapter loader. The map creates one instance per chapter with
 * Resources.Load("Chapters/n"). Those loads go through the factory that RegisterPrefabs installs,
 * so that registration has to be in place before Build runs. Each chapter prefab is built by
 * Chapter, which lays out level and sticker spots with Spot and makes its level icon prefab with
 * LevelIconPrefab.
 */
using System;
using System.Linq;
using Assets.Scripts.Match3;
using Assets.Scripts.Match3.UI;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The MainMenu scene: the first-run and start-up components, the persistent singletons, the
    /// chapter map (MenuChapterLoader with the chapters it shows, from Resources "Chapters/n"), the
    /// level select and the menu's popups. Woken in the order the code needs: prefs first, then the
    /// singletons, the window manager, the popups (the map reads the mailbox), the map, and last the
    /// offline reward window (it fills the map's wheel-turn counter).
    /// </summary>
    public static class MenuScene
    {
        /// <summary>Id of the chapter prefab that stands past the last main-story chapter.</summary>
        public const int LastChapterId = 99;

        public static void Build()
        {
            // DefaultPrefsData, UpdateManager and RunGameCounter all sit under this one "Startup"
            // object, which Wake receives as a single root.
            var startup = Player.Build.Obj("Startup");
            Player.Build.Add<DefaultPrefsData>(Player.Build.Obj("DefaultPrefsData", startup.transform));
            Player.Build.Add<UpdateManager>(Player.Build.Obj("UpdateManager", startup.transform));
            Player.Build.Add<RunGameCounter>(Player.Build.Obj("RunGameCounter", startup.transform));
            var localization = OptionsWindows.Components(startup.transform);
            var persistent = Scenes.Persistent();
            var ui = Scenes.UiRoot();
            // Popups must run before Map for two reasons: Map needs the badge it returns, and the
            // offline reward window that Map's wheel buttons look up under ui is built inside
            // Popups.
            var badge = Popups(ui.transform);
            Map(ui.transform, badge);
            TutorialPrefabs.MenuComponents(ui.transform);
            // The lookup passes true so that inactive objects are searched too. The window is then
            // switched off and passed to Wake as its own last argument, apart from ui.
            var offline = ui.GetComponentInChildren<Assets.Scipts.SelriRex.UI.UIWindowOfflineReward>(true).gameObject;
            offline.SetActive(false);
            Player.Build.Wake(localization, startup, persistent, ui, offline);
        }

        /// <summary>Registers the chapter prefabs that the map loads by path.</summary>
        public static void RegisterPrefabs()
        {
            // A path maps to a chapter id after the 9-character "Chapters/" prefix is cut off. For
            // example, "Chapters/12" becomes "12", which int.Parse turns into Chapter(12). A
            // suffix that is not a number makes int.Parse throw.
            Resources.PrefabFolders["Chapters/"] = path => Chapter(int.Parse(path.Substring("Chapters/".Length)));
        }

        private static void Map(Transform ui, UISaleBage badge)
        {
            var map = Player.Build.Window<MenuChapterLoader>(ui, WindowNames.ChapterSelect, 0, w =>
            {
                w.IsActive = true;
                w.Bage = badge;
                var scroll = Player.Build.Obj("Map", w.transform);
                scroll.AddComponent<UIPanel>();
                w.ChaptersGrid = Player.Build.Child<UIGrid>(scroll.transform, "ChaptersGrid");
                // Each chapter takes a 1000-unit cell, so the chapters lie side by side along the
                // grid.
                w.ChaptersGrid.cellWidth = 1000;
                w.ChaptersCenterChild = w.ChaptersGrid.gameObject.AddComponent<UICenterOnChild>();
                // Centring on a chapter starts switched off.
                w.ChaptersCenterChild.enabled = false;
                int count = LoadServerLevels.Instance.CountChapsInGame();
                // Chapters are created in id order, so Chapters[i] is chapter i. With a count of
                // 3, the grid gets Chapter0, Chapter1 and Chapter2, and then Chapter99 from the
                // next line, which is kept apart in LastChapter and not put in Chapters.
                w.Chapters = Enumerable.Range(0, count).Select(c => Instance(c, w.ChaptersGrid.transform).GetComponent<UIWindowChapter>()).ToArray();
                w.LastChapter = Instance(LastChapterId, w.ChaptersGrid.transform).transform;
                var hearts = Player.Build.Obj("Hearts", w.transform);
                w.CountHeals = Player.Build.Child<UILabel>(hearts.transform, "CountHeals");
                w.InfinityOn = Player.Build.Obj("InfinityOn", hearts.transform);
                w.HpTimerObj = Player.Build.Obj("HpTimer", hearts.transform);
                w.HpTamerLabel = Player.Build.Child<UILabel>(w.HpTimerObj.transform, "HpTamerLabel");
                w.AddSprite = Player.Build.Button(hearts.transform, "ButtonAddLives", typeof(UIEcButtonOpenWindow));
                // Opens the NeedHears window that Popups builds.
                w.AddSprite.GetComponent<UIEcButtonOpenWindow>().WindowToActivate = WindowNames.NeedHears;
                var mail = Player.Build.Button(w.transform, "Mail", typeof(UIEcButtonOpenWindow));
                mail.GetComponent<UIEcButtonOpenWindow>().WindowToActivate = WindowNames.MailBox;
                w.Mails = Player.Build.Child<UILabel>(mail.transform, "Mails");
                w.MailsSprite = Player.Build.Obj("MailsSprite", mail.transform);
                w.MailAnimator = mail.AddComponent<Animator>();
            });
            Player.Build.Button(map.transform, "ButtonPlay", typeof(UIEcButtonLevelIcon));
            // The wheel buttons call into the offline reward window, which RewardWindows.Build
            // created under ui during Popups.
            RewardWindows.WheelButtons(map, ui.GetComponentInChildren<Assets.Scipts.SelriRex.UI.UIWindowOfflineReward>(true));
            OptionsWindows.Opener(map.transform);
        }

        private static GameObject Instance(int chapter, Transform grid)
        {
            // Passing false keeps the prefab's local layout under the grid instead of keeping its
            // world position.
            var copy = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Chapters/" + chapter), grid, false);
            copy.name = "Chapter" + chapter;
            return copy;
        }

        /// <summary>
        /// A chapter of the map: its level icons on their spawn positions along a winding path, the
        /// marker of the current level, and the buttons that lead on. The last chapter (99) holds no
        /// levels: its gate tells that more come soon.
        /// </summary>
        private static GameObject Chapter(int id)
        {
            var config = ConfigManager.GetConfig();
            // Chapter 99 gets zero levels. Because of that, the Enumerable.Range calls below
            // produce no level or sticker spots and no meta-game, and ChapterStickers matches
            // nothing, since its range from StartN to StartN + 0 is empty.
            int levels = id == LastChapterId ? 0 : config.LevelsInChap;
            return Player.Build.Prefab("Chapter", p =>
            {
                p.AddComponent<UIDragScrollView>();
                p.AddComponent<BoxCollider>();
                p.AddComponent<ChapterDrag>();
                Player.Build.Add<UIWindowChapter>(p, c =>
                {
                    c.ChapterId = id;
                    // Level numbers start at 1. With LevelsInChap = 20, chapter 2 starts at 2 * 20
                    // + 1 = 41 and covers levels 41 to 60.
                    c.StartN = id * config.LevelsInChap + 1;
                    c.ChapConf = LoadServerLevels.LoadChapConfByChapId(id);
                    // Every chapter builds its own level icon prefab; it is not shared between
                    // chapters.
                    c.PrefabLevel = LevelIconPrefab();
                    var path = Player.Build.Obj("Path", p.transform);
                    c.SpwanPositionsForLvls = Enumerable.Range(0, levels).Select(i => Spot(path.transform, "Level", i)).ToList();
                    // Sticker spots use the same Spot positions as the level spots, so sticker i
                    // sits exactly on level i.
                    c.StickerPositions = Enumerable.Range(0, levels).Select(i => Spot(path.transform, "Sticker", i)).ToList();
                    c.StickerSprite = Player.Build.Child<UISprite>(Player.Build.Obj("StickerObject", p.transform).transform, "StickerSprite");
                    RewardWindows.Icon(c.StickerSprite, RewardWindows.StickerPrefabs());
                    c.StickerObject = c.StickerSprite.transform.parent.gameObject;
                    // A main-story chapter holds its meta-game task, done once its last level is.
                    c.MetaGames = levels == 0 ? new MetaGameController[0] : new[] { Player.Build.Child<MetaGameController>(p.transform, "MetaGame") };
                    // LevelUnlock is the chapter's last level, StartN + levels - 1 = (id + 1) *
                    // LevelsInChap. With 20 levels per chapter, chapter 2 gives task 3 unlocked at
                    // level 60, which matches the list built in RewardWindows.MetaGames.
                    foreach (var m in c.MetaGames) m.MetaData = new MetaGame { MetaTaskNumber = id + 1, LevelUnlock = c.StartN + levels - 1 };
                    c.Stickers = RewardWindows.ChapterStickers(p.transform, c.StartN, levels);
                });
                // The end chapter's gate opens the coming-soon window, while every story chapter
                // opens the stars window instead.
                if (id == LastChapterId)
                    Player.Build.Button(p.transform, "ButtonComingSoon", typeof(UIEcButtonOpenWindowFullVers))
                        .GetComponent<UIEcButtonOpenWindowFullVers>().WindowToActivate = WindowNames.LockChapterSoon;
                else
                    Player.Build.Button(p.transform, "ButtonStars", typeof(UIEcButtonOpenWindowFullVers))
                        .GetComponent<UIEcButtonOpenWindowFullVers>().WindowToActivate = WindowNames.StarsWindow;
            });
        }

        private static Transform Spot(Transform path, string name, int i)
        {
            var t = Player.Build.Obj(name + "Pos" + i, path).transform;
            // Levels zigzag up the path: even indexes go to x = -150 and odd ones to x = 150, and
            // each step rises 180 from y = -600. For example, i = 0 lands at (-150, -600) and i =
            // 3 at (150, -60). ChapterStickers uses the same y formula at x = 0.
            t.localPosition = new Vector3(i % 2 == 0 ? -150 : 150, -600 + i * 180, 0);
            return t;
        }

        private static GameObject LevelIconPrefab()
        {
            return Player.Build.Prefab("LevelIcon", p =>
            {
                p.AddComponent<BoxCollider>();
                Player.Build.Add<LevelIcon>(p, l =>
                {
                    // Each icon has three unlit stars and three lit ones.
                    l.StarsOff = Player.Build.Many<UISprite>(p.transform, "StarOff", 3).ToList();
                    l.StarsOn = Player.Build.Many<UISprite>(p.transform, "StarOn", 3).ToList();
                    foreach (var s in l.StarsOff) s.spriteName = "STAR_OFF";
                    foreach (var s in l.StarsOn) s.spriteName = "STAR_ON";
                });
                // PostomentOn and FriendPic are read only after Add<LevelIcon> has run. The friend
                // picture starts hidden.
                p.GetComponent<LevelIcon>().PostomentOn.spriteName = "LEVEL_ON";
                p.GetComponent<LevelIcon>().FriendPic.gameObject.SetActive(false);
                p.AddComponent<UIEcButtonBaseNgui>();
            });
        }

        private static UISaleBage Popups(Transform ui)
        {
            var popups = Player.Build.Obj("Popups", ui).transform;

            var select = Player.Build.Window<UIWindowLevelSelect>(popups, WindowNames.LevelSelect, 2, w =>
            {
                w.StarsSpriteOn = Player.Build.Many<UISprite>(w.transform, "StarOn", 3).ToList();
                w.StarsSpriteOff = Player.Build.Many<UISprite>(w.transform, "StarOff", 3).ToList();
                var slots = Player.Build.Obj("Boosters", w.transform).transform;
                // The slots are named Booster0 to Booster2, and the loop below sets each slot's Id
                // to its index.
                w.BustersIcons = Enumerable.Range(0, 3).Select(i => Player.Build.Child<BusterIcon>(slots, "Booster" + i)).ToList();
                for (int i = 0; i < w.BustersIcons.Count; i++) w.BustersIcons[i].Id = i;
            });
            foreach (var slot in select.BustersIcons)
            {
                // The slot's unlocked background is what the player taps: the window finds the slot by it.
                var bg = slot.BonusBgUnLock;
                // The collider is what lets the tap land. The delegate hands bg itself to
                // SelectBuster as the parameter.
                bg.AddComponent<BoxCollider>();
                bg.AddComponent<UIEcButtonBaseNgui>().IsCheckForClick = false;
                bg.AddComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(select, "SelectBuster", bg));
            }
            OptionsWindows.AdsBooster(select);
            // The Play and Close buttons call these methods on the level select window itself.
            Player.Build.Button(select.transform, "ButtonPlay", select, "Play");
            Player.Build.Button(select.transform, "ButtonClose", select, "Close");

            var hearts = Player.Build.Window<UIWindowNeedHearts>(popups, WindowNames.NeedHears, 2);
            Player.Build.Button(hearts.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            var stars = Player.Build.Window<UIWindowNeedStars>(popups, WindowNames.StarsWindow, 2);
            Player.Build.Button(stars.transform, "ButtonPlayNow", stars, "PlayNow");
            Player.Build.Button(stars.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            var last = Player.Build.Window<UIWindowLastChapter>(popups, WindowNames.LockChapterSoon, 2);
            Player.Build.Button(last.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            var locked = Player.Build.Window<SimpleWindow>(popups, WindowNames.LockChapter, 2);
            Player.Build.Button(locked.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            // This window has no WindowNames member, so it is known by the string "Event", the
            // same way the treasure window is known by "SearchTreasure".
            var ev = Player.Build.Window<UIWindowEvent>(popups, WindowNames.None, 2, w => w.WindowNameString = "Event");
            Player.Build.Button(ev.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            var version = Player.Build.Window<UIWindowCheckVersion>(popups, WindowNames.CheckVersion, 3);
            Player.Build.Button(version.transform, "ButtonUpdate", version, "UpdateGame").AddComponent<UIEcButtonUpdateGame>();
            // Closing the version window goes through its own TryToClose instead of the generic
            // parent-window closer.
            Player.Build.Button(version.transform, "ButtonClose", version, "TryToClose");

            // The map counts the mail from the mailbox's meta-game tasks.
            Player.Build.Window<UIWindowMailBox>(popups, WindowNames.MailBox, 2);

            var badge = ShopWindows.Build(popups);
            OptionsWindows.Build(popups);
            PromoWindows.Build(popups);
            SocialWindows.Build(popups);
            // RewardWindows.Build calls MetaGames, which takes the first UIWindowMailBox under
            // popups. That is why the mailbox has to be built above this call.
            RewardWindows.Build(popups);
            Scenes.LoadingWindows(popups);
            return badge;
        }
    }
}
