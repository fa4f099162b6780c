/*
 * Drives a support window that doubles as a promo-code entry. The send button is enabled only when
 * the text field differs from its default text and a random sum has been answered correctly.
 * SendMail first tries the text as an 18-character promo code sent to Server. The server's reply
 * goes to OnGetPromoFromServer, which grants rewards and reloads the main menu. Otherwise it opens
 * a mailto link carrying the text and device details.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Text.RegularExpressions;

public class UIEmailInputWindow : SimpleWindow
{
    public ServerPromo Server;
    private int _firstNumber;
    private int _secondNumber;
    private int _summOfNumbers;
    
    public string AddToTitle;
    public UIInput AnswerLabelInput;
    public UILabel QuestionLabel;
    public UILabel AnswerLabel;
    public UILabel MailText;
    public GameObject QuestionObject;
    public GameObject EnabledButton;
    public GameObject DisabledButton;

    private bool _mailTextChanged;
    private bool _passwordRight;

    private string _sended;

    /// <summary>
    /// Init and Destroyed add and remove the same promo handler, so the subscription lives as long
    /// as the window.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        if (Server != null)
        Server.OnGetPromoFromServer += OnGetPromoFromServer;
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        if(Server != null)
        Server.OnGetPromoFromServer -= OnGetPromoFromServer;
    }

    void OnGetPromoFromServer(string value)
    {
        // Expects a JSON object whose keys name rewards and whose values are read as ints.
        // Unmatched keys are skipped.
        var jo = SimpleJSONTormenex.JSON.Parse(value);
        foreach (var key in jo.Keys)
        {
            var v = jo[key].AsInt;

            switch (key)
            {
                case "UnlockLevel":
                        // The level is only ever raised, and the viewed level moves with it.
                        if (Eprefs.GetInt(SK.LevelMaxReached, 0) < v)
                        {
                            Eprefs.SetInt(SK.LevelMaxReached, v);
                            Eprefs.SetInt(SK.LevelMaxViewed, v);
                        }
                    break;
                case "Money":
                        CurrencyController.Instance.Money += v;
                    break;
                case "Hp":
                    CurrencyController.Instance.Hp += v;
                    break;
                case "BBlini":
                    Eprefs.UpdateInt(SK.BusterCountPrefix+Busters.BBlini, v);
                    break;

                case "BBum":
                    Eprefs.UpdateInt(SK.BusterCountPrefix + Busters.BBum, v);
                    break;

                case "BMulticolor":
                    Eprefs.UpdateInt(SK.BusterCountPrefix + Busters.BMulticolor, v);
                    break;

                case "SKozel":
                    Eprefs.UpdateInt(SK.SkillCountPrefix + Skills.SKozel, v);
                    break;
                   
                case "SSvin":
                    Eprefs.UpdateInt(SK.SkillCountPrefix + Skills.SSvin, v);
                    break;

                case "SKistochka":
                    Eprefs.UpdateInt(SK.SkillCountPrefix + Skills.SKistochka, v);
                    break;

                case "SMagicWand":
                    Eprefs.UpdateInt(SK.SkillCountPrefix + Skills.SMagicWand, v);
                    break;

                // The SZayac key credits the SLopata skill count.
                case "SZayac":
                    Eprefs.UpdateInt(SK.SkillCountPrefix + Skills.SLopata, v);
                    break;

            }
        }
        // The prefs are saved and the main menu is reloaded after any reply, whatever keys it
        // held.
        Eprefs.Save();
        WindowManager.instance.LoadSceneAsync(SceneNames.MainMenu,0);
    }
    protected override void CutsomActivate()
    {
        GenerateNewQuestion();
        // Set after GenerateNewQuestion has cleared the input.
        AnswerLabel.text = "00";
    }

    protected override void CutsomDeActivate()
    {
        _firstNumber = 0;
        _secondNumber = 0;
        _summOfNumbers = 0;
        QuestionLabel.text = string.Empty;
        AnswerLabel.text = string.Empty;

    }
    void GenerateNewQuestion()
    {
        // Random.Range excludes its upper bound for ints, so each number is 10–29 and the sum is
        // 20–58, always two digits. For example, 14+23 gives 37.
        _firstNumber = UnityEngine.Random.Range(10, 30);
        _secondNumber = UnityEngine.Random.Range(10, 30);
        _summOfNumbers = _firstNumber + _secondNumber;

        AnswerLabel.GetComponent<UIInput>().value = string.Empty;
        EnableSendButton(false);
        ShowOnLabels();
    }
    void ShowOnLabels()
    {
        QuestionLabel.text = string.Format("{0}+{1} =", _firstNumber, _secondNumber);
    }

    public void ClickAnswerField()
    {
        AnswerLabelInput.isSelected = true;
    }


    void Update()
    {
        
        if (AnswerLabelInput.isSelected)
        {
            // Moves the question block up while the answer field is focused, and back down to -405
            // otherwise.
            QuestionObject.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            QuestionObject.transform.localPosition = new Vector3(0,-405+0, 0);
            
        }
    }

    public void OnChangeValueAnswer()
    {
      
        
        // The answer is checked only once it reaches the field's character limit. Convert.ToInt32
        // throws on text that is not an integer.
        if (AnswerLabel.text.Length == AnswerLabel.GetComponent<UIInput>().characterLimit)  
        {
            var answerInt = Convert.ToInt32(AnswerLabel.text);
            if (_summOfNumbers == answerInt)
            {
                _passwordRight = true;

                CheckMailForm();
            }
            else
            {
                MasterAudio.PlaySound(SoundNames.SwapIncorrect.ToString());
                _passwordRight = false;
                // A wrong answer plays a sound and replaces the question, which also clears the
                // field.
                GenerateNewQuestion();
            }
        }
        else
        {
            _passwordRight = false;
            CheckMailForm();
        }
    }
    public void OnChangeMailText()
    {
        // The field counts as filled only when it differs from the localized default text and is
        // not empty.
        _mailTextChanged = MailText.text != I2.Loc.ScriptLocalization.Get(LK.MailTextFieldDefaultDescription) && MailText.text.Length != 0;
        
        CheckMailForm();
    }

    void CheckMailForm()
    {
        EnableSendButton(_mailTextChanged && _passwordRight);
    }

    void EnableSendButton(bool enable)
    {
        
        NGUITools.SetActive(EnabledButton, enable);
        NGUITools.SetActive(DisabledButton, !enable);
    }

    bool IsPromoCode()
    {

        if (Server == null)
            return false;
        
        var codeToSend = MailText.text.ToLower();
        // The text is lowercased first, then anything other than letters, digits and hyphens is
        // stripped. For example, " ABCD-EFGH-IJKL-MNO " becomes "abcd-efgh-ijkl-mno", which is 18
        // characters.
        var cleanCodename = Regex.Replace(codeToSend, @"[^0-9a-zA-Z\-]+", string.Empty);
        
        // Storing the last code means sending the same code again falls through to the mail path.
        if (cleanCodename.Length != 18 || _sended == cleanCodename) return false;
        
        Server.SendCodeToServer(cleanCodename);
        _sended = cleanCodename;
        return true ;
    }

    public void SendMail()
    {
        // When a code is sent, the window stays open and no mail is composed.
        if (IsPromoCode()) return;
        DeactivateThis();
        var theMessageSubject = SimpleEscapeUrl(AddToTitle + " " +  I2.Loc.ScriptLocalization.Get(LK.MailTitle));

        var config = ConfigManager.GetConfig();
        // Without a config, the window has already closed and nothing is opened.
        if (config == null) return;
        var version = config.AppVersionStr;

        // Placeholder {9} is the app version and is printed first.
        var theMessageDebugData = string.Format("vers {9} \n deviceModel {0} \n operatingSystem {1} \n deviceName {2} \n graphicsDeviceName {3} \n graphicsMemorySize {4} \n graphicsDeviceVersion {5} \n processorCount {6} \n systemMemorySize {7} \n deviceUniqueIdentifier {8} \n",
            SystemInfo.deviceModel,
            SystemInfo.operatingSystem,
            SystemInfo.deviceName,
            SystemInfo.graphicsDeviceName,
            SystemInfo.graphicsMemorySize,
            SystemInfo.graphicsDeviceVersion,
            SystemInfo.processorCount,
            SystemInfo.systemMemorySize,
            Eprefs.GetString(SK.UserKey, SystemInfo.deviceUniqueIdentifier),version
            );

        var theMessageBody = SimpleEscapeUrl(I2.Loc.ScriptLocalization.Get(LK.SupportMessage) + " \r\n \r\n" + MailText.text + "\r\n \r\n " + theMessageDebugData + "\r\n \r\n ");

        Application.OpenURL("mailto:" + config.SupportEmail + "?subject=" + theMessageSubject + "&body=" + theMessageBody);

    }

    /// <summary>
    /// EscapeURL writes spaces as '+'. They are replaced with %20 so mail clients show real spaces.
    /// </summary>
    private string SimpleEscapeUrl(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
