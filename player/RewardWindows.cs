using System.Linq;
using Assets.Scipts.SelriRex.UI;
using Newtonsoft.Json;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The reward chest window (daily, location, sticker and market chests) with the daily chest's
    /// countdown label on the map. What each chest holds is the window's serialized data, kept in
    /// Resources "RewardChests" (Daily, Location, Market) and "StickerRewards".
    /// </summary>
    public static class RewardWindows
    {
        public static void Build(Transform popups)
        {
            var reward = Player.Build.Window<UIWindowReward>(popups, WindowNames.RewardWindow, 2, w =>
            {
                JsonConvert.PopulateObject(Resources.Load<TextAsset>("RewardChests").text, w);
                w.RewardForSticker = Resources.Load<StickersRewards>("StickerRewards");
                w.Desc = Player.Build.Child<UILabel>(w.transform, "Desc");
                w.Grid4 = Player.Build.Child<UIGrid>(w.transform, "Grid4");
                w.Grid5_1 = Player.Build.Child<UIGrid>(w.transform, "Grid5_1");
                w.Grid5_2 = Player.Build.Child<UIGrid>(w.transform, "Grid5_2");
                w.RewardAreaItemsBig = Player.Build.Many<UIRewardChestItem>(w.Grid4.transform, "Reward", 5);
                w.AnimatedRewardPrefab = Player.Build.Prefab("AnimatedReward", p => Player.Build.Add<UIRewardChestItem>(p));
                w.AnimateTargetPointForRewards = Player.Build.Obj("AnimateTarget", popups).transform;
            });
            reward.Button = Player.Build.Button(reward.transform, "ButtonCollect", reward, "CollectReward").GetComponent<BoxCollider>();

            // The daily chest on the map, with the time left until it opens.
            var chest = Player.Build.Obj("DailyChest", popups);
            Player.Build.Child<UILabel>(chest.transform, "Timer").gameObject.AddComponent<TimerLabel>().window = reward;

            Offline(popups, Wheel(popups));
            Treasure(popups);
            Player.Build.Button(popups, "ButtonTreasure", typeof(UIEcButtonOpenWindow))
                .GetComponent<UIEcButtonOpenWindow>().AlternativeStringName = "SearchTreasure";
            var prefabs = StickerPrefabs();
            Profile(popups, prefabs);
            Stickers(popups, prefabs);
            MetaGames(popups);

            // The geolocation bonus (no code of the game opens it or reads a location).
            var geo = Player.Build.Window<UIGeolocationWindow>(popups, WindowNames.GeolocationBonus, 2);
            Player.Build.Button(geo.transform, "ButtonGetBonuses", geo, "GetBonuses");
            Player.Build.Button(geo.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            // The platform's achievements overlay, opened beside the map.
            Player.Build.Button(popups, "ButtonAchievements", typeof(UIEcButtonOpenAchievments));
        }

        /// <summary>
        /// The meta-game: a task a main-story chapter, unlocked by the chapter's last level (as the
        /// map's tasks), told by a notice and sent to the mailbox as mail; the mailbox's rows.
        /// </summary>
        public static UIMetaGameWindow MetaGames(Transform popups)
        {
            var config = ConfigManager.GetConfig();
            var mail = popups.GetComponentsInChildren<UIWindowMailBox>(true).First();
            // The rows are the list that shows while the mailbox has mail.
            var rows = mail.WrapContent;
            rows.transform.SetParent(mail.HasRequests.transform, false);
            for (int i = 0; i < 3; i++)
            {
                var row = Player.Build.Child<MetaGameMail>(rows.transform, "Mail" + i);
                Player.Build.Button(row.transform, "ButtonCollect", row, "Collect");
            }
            var meta = Player.Build.Window<UIMetaGameWindow>(popups, WindowNames.MetaGameWindow, 2, w =>
            {
                w.Games = Enumerable.Range(0, config.CountMainStoryChaps())
                    .Select(c => new MetaGame { MetaTaskNumber = c + 1, LevelUnlock = (c + 1) * config.LevelsInChap }).ToArray();
                Player.Build.Button(w.transform, "ButtonClose", w, "CloseNotify");
            });
            return meta;
        }

        /// <summary>
        /// The sticker collection (its stickers and the levels past which each unlocks in Resources
        /// "StickerCollection", their rewards in "StickerRewards"), its opener beside the map, and
        /// the pop-up that names a sticker found on the map.
        /// </summary>
        public static UIStickerCollectionWindow Stickers(Transform popups, StickerAnimatePrefab[] prefabs)
        {
            var collection = Player.Build.Window<UIStickerCollectionWindow>(popups, WindowNames.StickersCollection, 2, w =>
            {
                // First among the children: the window's own lookup of a sticker icon finds the big one.
                w.StickerIcon = Player.Build.Child<UISprite>(w.transform, "StickerIcon");
                w.StickerIconController = Icon(w.StickerIcon, prefabs);
                JsonConvert.PopulateObject(Resources.Load<TextAsset>("StickerCollection").text, w);
                w.RewardForSticker = Resources.Load<StickersRewards>("StickerRewards");
                w.StickersViewGrid = Player.Build.Child<UIGrid>(w.transform, "StickersViewGrid");
                w.StickersViewGrid.cellWidth = 300;
                w.StickersViewGridCenter = w.StickersViewGrid.gameObject.AddComponent<UICenterOnChild>();
                w.StickersInfoList = w.Stickers.Select(s => Player.Build.Add<StickerInfoView>(Player.Build.Obj(s.TypeOfSticker.ToString(), w.StickersViewGrid.transform), v =>
                {
                    v.StikerSprite = Icon(Player.Build.Child<UISprite>(v.transform, "StikerSprite"), prefabs);
                    v.Enabled = Player.Build.Obj("Enabled", v.transform);
                    v.Enabled.AddComponent<TweenScale>().enabled = false;
                })).ToArray();
                w.RewardGrid = Player.Build.Child<UIGrid>(w.transform, "RewardGrid");
                w.RewardAreaItemsBig = Player.Build.Many<UIRewardChestItemPlus>(w.RewardGrid.transform, "Reward", 5);
                w.LeftArrow = Player.Build.Button(w.transform, "LeftArrow", w, "Prev");
                w.RightArrow = Player.Build.Button(w.transform, "RightArrow", w, "Next");
                Player.Build.Button(w.transform, "ButtonClose", w, "CompleteAnimation");
            });
            Player.Build.Button(popups, "ButtonStickers", typeof(UIEcButtonOpenWindow))
                .GetComponent<UIEcButtonOpenWindow>().WindowToActivate = WindowNames.StickersCollection;

            var popUp = Player.Build.Window<UIStickerPopUpWindow>(popups, WindowNames.StickerPopUpWindow, 2, w =>
            {
                w.Icon = Icon(Player.Build.Child<UISprite>(w.transform, "Icon"), prefabs);
                Player.Build.Button(w.transform, "ButtonCollect", w, "Animate");
            });
            // The item comes from the chapter's sticker that opens the pop-up, not from the window.
            Object.DestroyImmediate(popUp.Item.gameObject);
            popUp.Item = null;
            Player.Build.Button(popUp.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            return collection;
        }

        /// <summary>The animated stickers, one prefab a type: a sprite named after the type.</summary>
        public static StickerAnimatePrefab[] StickerPrefabs()
        {
            return System.Enum.GetValues(typeof(StickerType)).Cast<StickerType>().Select(type => new StickerAnimatePrefab
            {
                type = type,
                prefab = Player.Build.Prefab("Sticker_" + type, p => p.AddComponent<UISprite>().spriteName = type.ToString()),
            }).ToArray();
        }

        /// <summary>
        /// A chapter's stickers, one an entry of Resources "StickerCollection" whose unlock level
        /// lies among the chapter's levels: a collider on the map that opens the collection, with
        /// the sticker's sprite shown until it is collected.
        /// </summary>
        public static StickerChapterItem[] ChapterStickers(Transform chapter, int startN, int levels)
        {
            var stickers = Newtonsoft.Json.Linq.JObject.Parse(Resources.Load<TextAsset>("StickerCollection").text)["Stickers"].ToObject<StickerInfo[]>();
            return stickers.Where(s => s.UnlockCount >= startN && s.UnlockCount < startN + levels).Select(s =>
            {
                var item = Player.Build.Obj("Sticker_" + s.TypeOfSticker, chapter);
                item.transform.localPosition = new Vector3(0, -600 + (s.UnlockCount - startN) * 180, 0);
                item.AddComponent<BoxCollider>();
                return Player.Build.Add<StickerChapterItem>(item, i =>
                {
                    i.Type = s.TypeOfSticker;
                    i.StickerOnChap = Player.Build.Obj("StickerOnChap", item.transform);
                    i.StickerOnChap.AddComponent<UISprite>().spriteName = s.TypeOfSticker.ToString();
                    i.Tween = item.AddComponent<TweenTransform>();
                    i.Tween.enabled = false;
                });
            }).ToArray();
        }

        public static StickerIconController Icon(UISprite sprite, StickerAnimatePrefab[] prefabs)
        {
            var icon = sprite.gameObject.AddComponent<StickerIconController>();
            icon.Prefabs = prefabs;
            icon.Scale = Vector3.one;
            return icon;
        }

        /// <summary>
        /// The profile: every sticker as an avatar in a centring grid, arrows between them, the
        /// nickname's input and Save.
        /// </summary>
        public static UIProfileWindow Profile(Transform popups, StickerAnimatePrefab[] prefabs)
        {
            return Player.Build.Window<UIProfileWindow>(popups, WindowNames.ProfileWindow, 2, w =>
            {
                w.StickersViewGrid = Player.Build.Child<UIGrid>(w.transform, "StickersViewGrid");
                w.StickersViewGrid.cellWidth = 300;
                w.StickersViewGrid.gameObject.AddComponent<UICenterOnChild>();
                foreach (StickerType type in System.Enum.GetValues(typeof(StickerType)))
                {
                    var info = Player.Build.Add<StickerInfoProfile>(Player.Build.Obj(type.ToString(), w.StickersViewGrid.transform), i => i.Type = type);
                    Icon(info.StickerSprite, prefabs);
                    Player.Build.Button(info.transform, "ButtonSetAvatar", info, "SetAvatar");
                }
                w.LeftArrow = Player.Build.Button(w.transform, "LeftArrow", w, "Prev");
                w.RightArrow = Player.Build.Button(w.transform, "RightArrow", w, "Next");
                w.Name = Player.Build.Child<UILabel>(w.transform, "Name");
                w.NameInput = w.Name.gameObject.AddComponent<UIInput>();
                w.NameInput.label = w.Name;
                w.NameInput.onSubmit.Add(new EventDelegate(w, "SubmitName"));
                Player.Build.Button(w.transform, "ButtonSave", w, "Save");
            });
        }

        /// <summary>
        /// The treasure search: the keys won on treasure levels open three chests a chapter. No
        /// WindowNames member names it, so it goes by "SearchTreasure"; its chests' data is in
        /// Resources "TreasureChests" (keys for each chest, rewards by treasure chapter).
        /// </summary>
        public static UIWindowSearchTreasure Treasure(Transform popups)
        {
            var t = Player.Build.Window<UIWindowSearchTreasure>(popups, WindowNames.None, 2, w =>
            {
                w.WindowNameString = "SearchTreasure";
                JsonConvert.PopulateObject(Resources.Load<TextAsset>("TreasureChests").text, w);
                var chests = Player.Build.Obj("Chests", w.transform).transform;
                w.RecivedPrizes = Enumerable.Range(0, 3).Select(i => Player.Build.Obj("Recived" + i, chests)).ToArray();
                w.NotRecivedPrizes = Enumerable.Range(0, 3).Select(i => Player.Build.Obj("NotRecived" + i, chests)).ToArray();
                w.NotRecivedPrizesIcon = w.NotRecivedPrizes.Select(n => Player.Build.Obj("Icon", n.transform)).ToArray();
                w.RewardArea = Enumerable.Range(0, 3).Select(i => Player.Build.Obj("RewardArea" + i, chests)).ToArray();
                w.RewardAreaGrid = Player.Build.Child<UIGrid>(w.transform, "RewardAreaGrid");
                w.RewardAreaItems = Player.Build.Many<UIRewardChestItem>(w.RewardAreaGrid.transform, "Reward", 4);
                w.CollectRewardPopUp = Player.Build.Obj("CollectRewardPopUp", w.transform);
                w.RewardAreaGridBig = Player.Build.Child<UIGrid>(w.CollectRewardPopUp.transform, "RewardAreaGridBig");
                w.RewardAreaItemsBig = Player.Build.Many<UIRewardChestItem>(w.RewardAreaGridBig.transform, "Reward", 4);
                w.AnimatedRewardPrefab = Player.Build.Prefab("AnimatedReward", p => Player.Build.Add<UIRewardChestItem>(p));
                w.AnimateTargetPointForRewards = Player.Build.Obj("AnimateTarget", w.transform).transform;
                w.PlayButton = Player.Build.Button(w.transform, "ButtonPlay", w, "PlayLevel");
                w.OpenChestButton = Player.Build.Button(w.transform, "ButtonOpenChest", w, "OpenChest");
                Player.Build.Button(w.CollectRewardPopUp.transform, "ButtonCollect", w, "CollectReward");
            });
            Player.Build.Button(t.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            return t;
        }

        /// <summary>The wheel table's loader: its settings from Resources "WheelLoader", the table from the server.</summary>
        public static WheelLoader Wheel(Transform popups)
        {
            return Player.Build.Add<WheelLoader>(Player.Build.Obj("WheelLoader", popups), l =>
            {
                JsonConvert.PopulateObject(Resources.Load<TextAsset>("WheelLoader").text, l);
                l.UrlForCheck = Scenes.ServerUrl("wheel");
            });
        }

        /// <summary>
        /// The offline reward window that counts the wheel turns earned while away by the server's
        /// time, and the time server's client.
        /// </summary>
        public static void Offline(Transform popups, WheelLoader loader)
        {
            var offline = Player.Build.Window<UIWindowOfflineReward>(popups, WindowNames.Offline, 2, w =>
            {
                // Its own Awake stands in for the window's, so the name is set here.
                w.NameReWrite();
                w.DeactivatePostionInEditor = w.transform.localPosition;
                w.CountDaysToBigBonus = 3;
                w.WheelL = loader;
                w.WoodOnly_obj = Player.Build.Obj("WoodOnly", w.transform);
                w.WoodOnly_lbl = Player.Build.Child<UILabel>(w.WoodOnly_obj.transform, "Count");
                w.StoneOnly_obj = Player.Build.Obj("StoneOnly", w.transform);
                w.StoneOnly_lbl = Player.Build.Child<UILabel>(w.StoneOnly_obj.transform, "Count");
                w.WoodAndStone_obj = Player.Build.Obj("WoodAndStone", w.transform);
                w.WoodOnly_lbl_2 = Player.Build.Child<UILabel>(w.WoodAndStone_obj.transform, "WoodCount");
                w.StoneOnly_lbl_2 = Player.Build.Child<UILabel>(w.WoodAndStone_obj.transform, "StoneCount");
                w.AvailableTurnsLabel = Player.Build.Child<UILabel>(w.transform, "AvailableTurns");
            });
            Player.Build.Button(offline.transform, "ButtonCollect", offline, "GetOffLineRewards");
            Player.Build.Add<TimeServer>(Player.Build.Obj("TimeServer", popups));
        }

        /// <summary>The wheels on the map, one button a wheel, named after its type: a click spins it.</summary>
        public static void WheelButtons(MenuChapterLoader map, UIWindowOfflineReward offline)
        {
            foreach (var type in new[] { WheelType.Wood, WheelType.Stone, WheelType.Gold })
            {
                var button = Player.Build.Button(map.WheelObject.transform, type.ToString(), offline, "SwitchWheelTypeShowWheel");
                button.GetComponent<UIEventTriggerEc>().onClick[0].parameters = new object[] { button };
            }
        }
    }
}
