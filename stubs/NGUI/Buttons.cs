// Stand-in for NGUI's input controls (UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIToggledObjects, UIProgressBar, UISlider, UIInput, UIPopupList): state, clicks, onChange lists.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    Color mDefault = Color.white;
    Color mDisabled = Color.grey;
    bool mEnabled = true;

    /// <summary>
    /// Colors are set on the widget at once here, while NGUI's UIButtonColor fades to them with a
    /// TweenColor and also has hover and pressed colors.
    /// </summary>
    public Color defaultColor { get { return mDefault; } set { mDefault = value; Apply(); } }
    public Color disabledColor { get { return mDisabled; } set { mDisabled = value; Apply(); } }

    public virtual bool isEnabled { get { return enabled && mEnabled; } set { mEnabled = value; Apply(); } }

    protected UIWidget Target() { return NGUITools.Peek<UIWidget>(gameObject); }

    protected virtual void Apply()
    {
        var w = Target();
        if (w != null) w.color = mEnabled ? mDefault : mDisabled;
    }
}

public class UIButton : UIButtonColor
{
    /// <summary>
    /// Private here, while NGUI's UIButton.current is public, so onClick handlers cannot read which
    /// button was clicked.
    /// </summary>
    static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    string mNormal, mDisabledSprite;

    public string normalSprite { get { return mNormal; } set { mNormal = value; Apply(); } }
    /// <summary>
    /// Never applied in this stub, while NGUI's UIButton swaps to these sprites on hover and press.
    /// </summary>
    public string hoverSprite { get; set; }
    public string pressedSprite { get; set; }
    public string disabledSprite { get { return mDisabledSprite; } set { mDisabledSprite = value; Apply(); } }

    protected override void Apply()
    {
        base.Apply();
        var sprite = Target() as UISprite;
        if (sprite == null) return;
        var name = isEnabled || string.IsNullOrEmpty(mDisabledSprite) ? mNormal : mDisabledSprite;
        if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : UIWidgetContainer
{
    static readonly List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    void Set(bool state)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
            foreach (var other in list.ToArray())
                if (other != this && other.group == group && other.mStarted && other.mIsActive) other.Set(false);
        mIsActive = state;
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }
}

// Held by a toggle in a view: shows the "activate" objects (and hides the "deactivate" ones) while the toggle is on.
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    void Awake() { EventDelegate.Add(GetComponent<UIToggle>().onChange, Toggle); }

    void Toggle()
    {
        if (!enabled) return;
        bool on = UIToggle.current.value;
        foreach (var go in activate) if (go != null) go.SetActive(on);
        foreach (var go in deactivate) if (go != null) go.SetActive(!on);
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}

/// <summary>
/// Nothing here reacts to dragging or clicking, so only code that sets value moves it, while NGUI's
/// UISlider also changes it as the user drags.
/// </summary>
public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue = "";
    string mDefaultText;

    public string defaultText { get { return mDefaultText; } set { mDefaultText = value; UpdateLabel(); } }

    public string value
    {
        get { return mValue; }
        set
        {
            var v = value ?? "";
            if (v == mValue) return;
            mValue = v;
            UpdateLabel();
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) && mDefaultText != null ? mDefaultText : mValue;
    }
}

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mSelected;

    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    // The selection the view holds is applied at Start, notifying onChange, as NGUI does.
    void Start()
    {
        if (mSelected == null) return;
        var s = mSelected;
        mSelected = null;
        value = s;
    }
}
