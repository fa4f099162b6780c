/*
 * Adds cheat and test buttons to the debug window at startup, but only when the config approves
 * admin access. It first reports an admin analytics event. Each button, filed under the group name
 * "Game" or "W", wraps an action. These actions change currency, write Eprefs keys built from SK,
 * broadcast messenger events, open windows or reload scenes. Nothing is added if approval fails or
 * the debug window is not a UIWindowDebug.
 */
using Assets.Scripts.Match3;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class ShareAdminButtons : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        var conf = ConfigManager.GetConfig();
        if (!conf.AdminIsApproved())
        {
            return;
        }

        AnalyticController.Instance.SpecialAdminEvent();
        SimpleWindow windw = WindowManager.instance.GetWindowByName(WindowNames.DebugWindow);

        // "as" yields null for any other window type, so the method returns quietly instead of
        // throwing.
        var g = windw as UIWindowDebug;

        if (g == null)
        {
            return;

        }


        // asac and ac1 are reused, but each button gets the delegate it held at registration, so
        // later reassignment does not change earlier buttons.
        System.Action asac = () => { CurrencyController.Instance.Hp += 1; };
        g.RegisterNewButton("Game", "HP +1", "+1 жизнь", asac);
        asac = () => { CurrencyController.Instance.Hp -= 1; };
        g.RegisterNewButton("Game", "HP -1", "-1 жизнь", asac);

        asac = () => { CurrencyController.Instance.Money += 100; };
        g.RegisterNewButton("Game", "Money +100", "+100 леденцов", asac);
        asac = () => { CurrencyController.Instance.Money -= 100; };
        g.RegisterNewButton("Game", "Money -100", "-100 леденцов", asac);

        var ac1 = new System.Action(() =>
        {
            // The user key is read before DeleteAll and written back afterwards, so the user id
            // survives the wipe; build index 0 is then loaded.
            var s =  Eprefs.GetString(SK.UserKey, string.Empty);
            Eprefs.DeleteAll();
            Eprefs.SetString(SK.UserKey,s);
            SceneManager.LoadScene(0);
        });
        g.RegisterNewButton("Game", "Dell All", "Удаляет все префсы", ac1);

        ac1 = () =>
        {
            // Level count is levels per chapter times chapter count, so 15 × 4 resets
            // LevelRemote_1 through LevelRemote_60 and the matching hash keys.
            var count = ConfigManager.GetConfig().LevelsInChap * LoadServerLevels.Instance.CountChapsInGame();
            for (int i = 1; i <= count; i++)
            {
                Eprefs.SetInt(SK.LevelRemote+i,0);
                Eprefs.SetString(SK.LevelHashes + i,string.Empty);
            }
           
            // With cached level data and the remote API version reset, the current scene is
            // reloaded.
            Eprefs.SetInt(SK.CurVerRemoateApi,0);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        };
        g.RegisterNewButton("Game", "Dell Caches", "Удаляет все хеши уровней", ac1);

        ac1 = () =>
        {
         
            // The key is the wheel prefix plus 1, giving "WheelOfFortune_Turns_1"; the next two
            // buttons use 2 and 3.
            Eprefs.UpdateInt(SK.WheelOfFortunePreix + 1, 10);
        };
        g.RegisterNewButton("Game", "Wheel W 10", "+10 wood wheel", ac1);

        ac1 = () =>
        {

            Eprefs.UpdateInt(SK.WheelOfFortunePreix + 2, 10);
        };
        g.RegisterNewButton("Game", "Wheel S 10", "+10 stone wheel", ac1);
        ac1 = () =>
        {

            Eprefs.UpdateInt(SK.WheelOfFortunePreix + 3, 10);
        };
        g.RegisterNewButton("Game", "Wheel G 10", "+10 gold wheel", ac1);


        ac1 = BustersAndSkill;
        g.RegisterNewButton("Game", "Busters & Skills", "+100 каждого бустера и скила", ac1);


        ac1 = () =>
        {
            // Broadcast after the update so that listeners can react to the newly raised maximum
            // level.
            Eprefs.UpdateInt(SK.LevelMaxReached, 1);
            Messenger.Broadcast(GameEvents.NewLevelUnLock.ToString());
        };
        g.RegisterNewButton("Game", "UnlockLevel", "За нажатие повышает прараметр макс уровня до которого дошли на 1", ac1);


        ac1 = () =>
        {
            var lvlsCount = ConfigManager.GetConfig().LevelsInChap * LoadServerLevels.Instance.CountChapsInGame();
            for (int i = 1; i <= lvlsCount; i++)
            {
                Eprefs.SetInt(SK.LevelStartsPrefix + i,3);
            }
            // Sets three stars on each level and puts the maximum reached one past the last, so 60
            // levels give 61.
            Eprefs.SetInt(SK.LevelMaxReached, lvlsCount+1);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            Messenger.Broadcast(GameEvents.NewLevelUnLock.ToString());
        };
        g.RegisterNewButton("Game", "UnlockAllLvls", "За нажатие анлокает все уровни", ac1);

        ac1 = () =>
        {
            // Marks tutorial indices 0 through 39 as complete.
            for (int i = 0; i < 40; i++)
            {
                Eprefs.SetInt(SK.TutorComplitePrefix + i, 1);
            }

        };
        g.RegisterNewButton("Game", "TutorsDone", "Устанавливает все туторы пройдеными", ac1);


        ac1 = () =>
        {
            Eprefs.SetBool(SK.StarterSalePackIn, false);
            Eprefs.SetInt(SK.StarterSalePackDone, -2);
        };
        g.RegisterNewButton("Game", "Sale Done", "Завершает сейл стартер пак", ac1);

        ac1 = () => { Debug.Log("AB" + AbTestNames.Test14 + " READ " + Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, 0)); };
        g.RegisterNewButton("Game", "AB" + AbTestNames.Test14+" READ " , "Аб тест рекламы перед уровнем для тех кто не платит", ac1);
        for (int i = 0; i < 5; i++)
        {
            // i1 copies the loop variable so each lambda keeps its own group; capturing i would
            // make all five buttons write 5.
            var i1 = i;
            ac1 = () =>
            {
                Eprefs.SetInt(SK.InAbTestGroupPrefix + 14, i1);
            };
            g.RegisterNewButton("Game", "AB" + AbTestNames.Test14 + " G"+i, "Group "+i, ac1);
        }

        // Broadcasts the shop-success event directly, so listeners react as if this pack had been
        // bought.
        g.RegisterNewButton("Game", "Coinpack6", "Максимальное бабло", () =>
            Messenger.Broadcast(BuyEvents.BuyFromShopSuccessful.ToString(), BuysEnum.CoinsPack6));  
            g.RegisterNewButton("Game", "Lifepack3", "Максимальное hp", () =>
            Messenger.Broadcast(BuyEvents.BuyFromShopSuccessful.ToString(), BuysEnum.Lifepack3));
         g.RegisterNewButton("Game", "LifeMaxIncrease", "life hp incr", () =>
                    Messenger.Broadcast(BuyEvents.BuyFromShopSuccessful.ToString(), BuysEnum.LifeMaxIncrease));


        g.RegisterNewButton("W", "Loose", "Loose", () => WindowManager.instance.OpenWindow(WindowNames.Loose, false));
        g.RegisterNewButton("W", "Rate As", "Rate As", () => WindowManager.instance.OpenWindow(WindowNames.RateApp, false));
        g.RegisterNewButton("W", "Cloud", "Cloud ", () => WindowManager.instance.OpenWindow(WindowNames.CloudSave, false));

        // The literal "Tkeys" is the same string as SK.TravelKeys.
        ac1 = () => { Eprefs.UpdateInt("Tkeys", 1); };
        g.RegisterNewButton("Game", "Travel Key +1", "+1 travel key", ac1);
    
        
    }

    /// <summary>
    /// Each key joins a prefix with a Busters or Skills value, and each of these buster and skill
    /// counts is updated by 100.
    /// </summary>
    private void BustersAndSkill()
    {

        Eprefs.UpdateInt(SK.BusterCountPrefix + (Busters.BBum), 100);
        Eprefs.UpdateInt(SK.BusterCountPrefix + (Busters.BBlini), 100);
        Eprefs.UpdateInt(SK.BusterCountPrefix + (Busters.BMulticolor), 100);

        Eprefs.UpdateInt(SK.SkillCountPrefix + (Skills.SLopata), 100);
        Eprefs.UpdateInt(SK.SkillCountPrefix + (Skills.SSvin), 100);

        Eprefs.UpdateInt(SK.SkillCountPrefix + (Skills.SKozel), 100);
        Eprefs.UpdateInt(SK.SkillCountPrefix + (Skills.SMagicWand), 100);

        Eprefs.UpdateInt(SK.SkillCountPrefix + (Skills.SPanda), 100);
        Eprefs.UpdateInt(SK.SkillCountPrefix + (Skills.SKistochka), 100);
    }




}
