// Stand-in for NGUI (UI toolkit): UIButton, UIToggle, UIInput, UISlider, which keep their state and run their EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    /// <summary>The object whose widget shows the button's colour (default: the button's own object).</summary>
    public GameObject tweenTarget;
    private Color mDefaultColor = Color.white;
    private bool colorRead;

    private UIWidget targetWidget
    {
        get { var t = tweenTarget != null ? tweenTarget : gameObject; return t.GetComponent<UIWidget>(); }
    }

    /// <summary>The colour of the button at rest; setting it recolours the target widget.</summary>
    public Color defaultColor
    {
        get
        {
            if (!colorRead) { colorRead = true; var w = targetWidget; if (w != null) mDefaultColor = w.color; }
            return mDefaultColor;
        }
        set
        {
            colorRead = true;
            mDefaultColor = value;
            var w = targetWidget;
            if (w != null) w.color = value;
        }
    }

    /// <summary>A button takes clicks while it is enabled and its collider (if any) is on.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            var c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
        set
        {
            var c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
        }
    }

    private void OnClick()
    {
        if (!isEnabled) return;
        var previous = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = previous; }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    /// <summary>Toggles that share a non-zero group are exclusive: turning one on turns the other active ones off.</summary>
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private bool mIsActive;

    public bool value { get { return mIsActive; } set { Set(value, true); } }

    /// <summary>Sets the state; when it changes and notify is true, runs onChange with UIToggle.current set.</summary>
    public void Set(bool state, bool notify)
    {
        if (mIsActive == state) return;
        mIsActive = state;
        if (state && group != 0)
            foreach (var t in Object.FindObjectsOfType<UIToggle>())
                if (t != this && t.group == group && t.mIsActive) t.Set(false, notify);
        if (!notify) return;
        var previous = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = previous; }
    }

    private void OnClick()
    {
        if (!enabled) return;
        if (group != 0 && mIsActive) return;
        value = !mIsActive;
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    /// <summary>The input that has the focus.</summary>
    public static UIInput selection;

    /// <summary>The label that shows the text (default: a UILabel on this object or below it).</summary>
    public UILabel label;
    /// <summary>Longest text kept; 0 means no limit.</summary>
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private string mValue = "";
    private string defaultText;

    public string value
    {
        get { return mValue; }
        set
        {
            var v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) { UpdateLabel(); return; }
            mValue = v;
            UpdateLabel();
            Fire(onChange);
        }
    }

    /// <summary>Whether the input has the focus; tapping it (UICamera) or setting this selects it.</summary>
    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value) UICamera.selectedObject = gameObject;
            else if (selection == this) UICamera.selectedObject = null;
        }
    }

    /// <summary>Runs onSubmit, as pressing Enter does.</summary>
    public void Submit() { Fire(onSubmit); }

    private void Fire(List<EventDelegate> list)
    {
        var previous = current;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = previous; }
    }

    private void Awake()
    {
        if (label == null) label = GetComponentInChildren<UILabel>(true);
        if (label != null && defaultText == null) defaultText = label.text;
        if (string.IsNullOrEmpty(mValue)) UpdateLabel();
    }

    private void OnSelect(bool isNowSelected)
    {
        if (isNowSelected) selection = this;
        else if (selection == this) selection = null;
        UpdateLabel();
    }

    /// <summary>The label shows the text, or the hint it was made with while the text is empty and the input has no focus.</summary>
    private void UpdateLabel()
    {
        if (label == null) return;
        if (defaultText == null) defaultText = label.text;
        label.text = mValue.Length == 0 && selection != this ? defaultText : mValue;
    }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private float mValue = 1f;

    /// <summary>Position of the thumb, 0 to 1; a change runs onChange with UISlider.current set.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            var v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            var previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }
}
