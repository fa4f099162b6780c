/*
 * Builds the promo code and support mail windows around one shared ServerPromo, which points at
 * Scenes.ServerUrl("promo"). The promo window gets one hidden view per Rewards entry: a sprite
 * named after the key, plus a label captioned by that key's term. Input makes the tappable text
 * fields and Label makes the localized captions.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The promo-code window and the support form (the e-mail input window), with one promo server
    /// client between them: the form grants what the answer to a code from either holds and reloads the
    /// menu; the promo window shows the answer.
    /// </summary>
    public static class PromoWindows
    {
        /// <summary>What a promo answer may hold, each with the term of its caption in the promo window.</summary>
        private static readonly Dictionary<string, string> Rewards = new Dictionary<string, string>
        {
            { "Money", "PromoRewardMoney" },
            { "Hp", "PromoRewardHp" },
            { "UnlockLevel", "PromoRewardUnlockLevel" },
            { "BBum", "BuyBusterTitlePrefix_BBum" },
            { "BBlini", "BuyBusterTitlePrefix_BBlini" },
            { "BMulticolor", "BuyBusterTitlePrefix_BMulticolor" },
            { "SKozel", "BuySkillTitlePrefix_SKozel" },
            { "SSvin", "BuySkillTitlePrefix_SSvin" },
            { "SKistochka", "BuySkillTitlePrefix_SKistochka" },
            { "SMagicWand", "BuySkillTitlePrefix_SMagicWand" },
            { "SZayac", "BuySkillTitlePrefix_SLopata" },
            // The server's answer to a wrong or used code.
            { "WrongCode", "PromoWrongCode" },
        };

        public static void Build(Transform popups)
        {
            // This is the only ServerPromo; the promo window stores it in two fields and the mail
            // window in one.
            var server = Player.Build.Add<ServerPromo>(Player.Build.Obj("PromoServer", popups), s => s.UrlPromoServer = Scenes.ServerUrl("promo"));
            var promo = Player.Build.Window<UIWindowPromo>(popups, WindowNames.Promo, 2, w =>
            {
                w.Server = server;
                w.LinkToServerPromo = server;
                w.Input = Player.Build.Obj("Input", w.transform);
                w.InputField = Input(w.Input.transform, "InputField", "");
                w.OutoffGrid = Player.Build.Obj("OutoffGrid", w.transform);
                w.GridForRewards = Player.Build.Child<UIGrid>(w.OutoffGrid.transform, "Grid");
                w.RewardObjectsInGrid = new List<UIWindowPromo.PromoRewards>();
                foreach (var reward in Rewards)
                {
                    // For example, the "Money" entry yields an object "RewardMoney" with sprite
                    // "Money", and its label shows the term "PromoRewardMoney".
                    var view = Player.Build.Obj("Reward" + reward.Key, w.OutoffGrid.transform);
                    view.AddComponent<UISprite>().spriteName = reward.Key;
                    w.RewardObjectsInGrid.Add(new UIWindowPromo.PromoRewards
                    {
                        RewardKey = reward.Key,
                        RewardLabelKey = reward.Value,
                        RewardLabel = Label(view.transform, "Label", reward.Value),
                        ObjectToView = view
                    });
                    // Every reward view starts hidden.
                    view.SetActive(false);
                }
                // The send button calls SendCode on the promo window.
                w.SendButton = Player.Build.Button(w.transform, "SendButton", w, "SendCode");
            });
            Label(promo.transform, "Title", "PromoTitle");
            Player.Build.Button(promo.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            var mail = Player.Build.Window<UIEmailInputWindow>(popups, WindowNames.EmailInput, 2, w =>
            {
                w.Server = server;
                w.QuestionObject = Player.Build.Obj("Question", w.transform);
                w.QuestionLabel = Player.Build.Child<UILabel>(w.QuestionObject.transform, "QuestionLabel");
                // The answer field shows "00" as its hint and accepts at most two characters. Each
                // edit calls OnChangeValueAnswer.
                w.AnswerLabelInput = Input(w.QuestionObject.transform, "AnswerInput", "00");
                w.AnswerLabelInput.characterLimit = 2;
                w.AnswerLabelInput.onChange.Add(new EventDelegate(w, "OnChangeValueAnswer"));
                w.AnswerLabel = w.AnswerLabelInput.label;
                // The mail field's hint is the localized default description, fetched once while
                // the window is built.
                var text = Input(w.transform, "MailInput", ScriptLocalization.Get(LK.MailTextFieldDefaultDescription));
                text.onChange.Add(new EventDelegate(w, "OnChangeMailText"));
                w.MailText = text.label;
                w.EnabledButton = Player.Build.Button(w.transform, "ButtonSend", w, "SendMail");
                // Both send buttons exist side by side; the disabled one is only a sprite with no
                // click handler.
                w.DisabledButton = Player.Build.Obj("ButtonSendDisabled", w.transform);
                w.DisabledButton.AddComponent<UISprite>().spriteName = "button_disabled";
            });
            Label(mail.transform, "Title", LK.MailTitle);
            Player.Build.Button(mail.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>A text input that is tapped to type in: its label shows the hint until text is typed.</summary>
        private static UIInput Input(Transform parent, string name, string hint)
        {
            var go = Player.Build.Obj(name, parent);
            // The collider is what lets a tap reach the input. The UIInput then uses the label on
            // the same object, which holds the hint.
            go.AddComponent<BoxCollider>();
            go.AddComponent<UILabel>().text = hint;
            var input = go.AddComponent<UIInput>();
            input.label = go.GetComponent<UILabel>();
            return input;
        }

        /// <summary>A label that shows its term's text.</summary>
        private static UILabel Label(Transform parent, string name, string term)
        {
            var label = Player.Build.Child<UILabel>(parent, name);
            // The text is set right away, and a Localize component carrying the same term is added
            // as well.
            label.text = ScriptLocalization.Get(term);
            label.gameObject.AddComponent<Localize>().mTerm = term;
            return label;
        }
    }
}
