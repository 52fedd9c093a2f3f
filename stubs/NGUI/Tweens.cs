// Stand-in for NGUI's tweens (UITweener, TweenPosition/Alpha/Scale/Rotation/Color, UIPlayTween) and frame animations (UISpriteAnimation, TypewriterEffect): run with the player loop.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDirection = 1f;
    bool mStarted;
    float mStartTime;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    void Update()
    {
        // Always unscaled time, while NGUI's tweens have an ignoreTimeScale flag that can be
        // turned off to follow Time.timeScale.
        float now = Time.unscaledTime, delta = Time.unscaledDeltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = now + delay;
        }
        if (now < mStartTime) return;
        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor += 1f - Mathf.Floor(mFactor + 1f);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
        }

        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            Finished();
        }
        else Sample(mFactor, false);
    }

    void Finished()
    {
        var before = current;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = before; }
    }

    public void Sample(float factor, bool isFinished)
    {
        float t = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) t = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - t));
        else if (method == Method.EaseOut) t = Mathf.Sin(0.5f * Mathf.PI * t);
        else if (method == Method.EaseInOut) t = t - Mathf.Sin(t * 2f * Mathf.PI) / (2f * Mathf.PI);
        OnUpdate(t, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = null;
        foreach (var t in go.GetComponents<T>())
            if (t.tweenGroup == 0) { comp = t; break; }
        if (comp == null) comp = go.AddComponent<T>();
        // onFinished is kept here, while NGUI's Begin clears it, so callbacks added for an earlier
        // run fire again when this one ends.
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }

    protected static T Finish<T>(T comp, float duration) where T : UITweener
    {
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        return Finish(comp, duration);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        return Finish(comp, duration);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float f, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, f), Mathf.Lerp(from.y, to.y, f), Mathf.Lerp(from.z, to.z, f)));
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        var comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        return Finish(comp, duration);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect Target()
    {
        var rect = GetComponent<UIRect>();
        return rect != null ? rect : GetComponentInChildren<UIRect>();
    }

    public float value
    {
        get { var r = Target(); return r != null ? r.alpha : 1f; }
        set { var r = Target(); if (r != null) r.alpha = value; }
    }

    protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return Finish(comp, duration);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get { var w = NGUITools.Peek<UIWidget>(gameObject); return w != null ? w.color : Color.white; }
        set { var w = NGUITools.Peek<UIWidget>(gameObject); if (w != null) w.color = value; }
    }

    protected override void OnUpdate(float f, bool isFinished) { value = Color.Lerp(from, to, f); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        return Finish(comp, duration);
    }
}

// Plays the tweens of its object that share its tween group.
public class UIPlayTween : MonoBehaviour
{
    public int tweenGroup;

    /// <summary>
    /// Runs only when called and only on its own object's tweens, while NGUI's UIPlayTween also
    /// fires on its trigger, a click by default, and can target another object and its children.
    /// </summary>
    public void Play(bool forward)
    {
        foreach (var tw in GetComponents<UITweener>())
            if (tw.tweenGroup == tweenGroup) tw.Play(forward);
    }
}

// Shows the atlas sprites named namePrefix* one after another on the UISprite of its object.
public class UISpriteAnimation : MonoBehaviour
{
    public delegate void OnComplete(GameObject go);
    public event OnComplete OnCompleteEvent;

    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    readonly List<string> mFrames = new List<string>();
    bool mActive = true;
    int mIndex;
    float mDelta;

    // As NGUI: a looping animation plays on; one that does not loop and has no frames (art not rebuilt) ends at once.
    public bool isPlaying { get { return mActive && (loop || Frames().Count > 1); } }

    List<string> Frames()
    {
        mFrames.Clear();
        var sprite = GetComponent<UISprite>();
        if (sprite != null && sprite.atlas != null)
            foreach (var data in sprite.atlas.spriteList)
                if (data.name.StartsWith(namePrefix ?? "")) mFrames.Add(data.name);
        mFrames.Sort(string.CompareOrdinal);
        return mFrames;
    }

    void Update()
    {
        if (!mActive || framesPerSecond <= 0) return;
        var frames = Frames();
        if (frames.Count < 2) return;
        mDelta += Time.unscaledDeltaTime;
        float rate = 1f / framesPerSecond;
        while (mActive && mDelta >= rate)
        {
            mDelta -= rate;
            if (++mIndex >= frames.Count)
            {
                mIndex = 0;
                if (!loop) { mActive = false; mIndex = frames.Count - 1; }
            }
            GetComponent<UISprite>().spriteName = frames[mIndex];
        }
        if (!mActive && OnCompleteEvent != null) OnCompleteEvent(gameObject);
    }

    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        var frames = Frames();
        var sprite = GetComponent<UISprite>();
        if (sprite != null && frames.Count > 0) sprite.spriteName = frames[0];
    }
}

// Reveals its UILabel's text a few characters at a time.
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    string mFullText;
    float mShown;
    /// <summary>
    /// Starts false, so nothing is typed until ResetToBeginning, while NGUI's TypewriterEffect
    /// starts on its own when enabled.
    /// </summary>
    bool mActive;

    public bool isActive { get { return mActive; } }

    public void ResetToBeginning()
    {
        var label = GetComponent<UILabel>();
        mFullText = label != null ? label.text : "";
        mShown = 0f;
        mActive = true;
        if (label != null) label.text = "";
    }

    void Update()
    {
        if (!mActive) return;
        mShown += Time.unscaledDeltaTime * Mathf.Max(charsPerSecond, 1);
        // Counts raw characters, so markup tags appear part-typed, while NGUI's TypewriterEffect
        // skips each tag as a whole.
        int n = Mathf.Min(mFullText.Length, (int)mShown);
        var label = GetComponent<UILabel>();
        if (label != null) label.text = mFullText.Substring(0, n);
        if (n >= mFullText.Length) Finish();
    }

    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        var label = GetComponent<UILabel>();
        if (label != null) label.text = mFullText;
    }
}
