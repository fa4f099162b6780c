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

            Wheel(popups);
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
        /// time, and the time server's client. Not in the menu yet: the window's endless one-second
        /// timer keeps the player settling every command for its longest, and the server's time
        /// reaches the rate window too.
        /// </summary>
        public static void Offline(Transform popups, WheelLoader loader)
        {
            var offline = Player.Build.Window<UIWindowOfflineReward>(popups, WindowNames.Offline, 2, w =>
            {
                // Its own Awake stands in for the window's, so the panel is set here.
                w.PanelUI = w.GetComponent<UIPanel>();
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
            });
            Player.Build.Button(offline.transform, "ButtonCollect", offline, "GetOffLineRewards");
            Player.Build.Add<TimeServer>(Player.Build.Obj("TimeServer", popups));
        }
    }
}
