// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UI2DSprite, UIPanel, UIRoot): they hold their state.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    public void SetAnchor(GameObject go)
    {
        var t = go != null ? go.transform : null;
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        leftAnchor.relative = bottomAnchor.relative = 0f;
        rightAnchor.relative = topAnchor.relative = 1f;
        leftAnchor.absolute = rightAnchor.absolute = bottomAnchor.absolute = topAnchor.absolute = 0;
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        SetAnchor(go);
        leftAnchor.absolute = left;
        bottomAnchor.absolute = bottom;
        rightAnchor.absolute = right;
        topAnchor.absolute = top;
    }

    /// <summary>
    /// Does nothing in this stub, unlike NGUI, where UpdateAnchors moves and resizes the rect to
    /// follow the targets and offsets stored in the four anchor points.
    /// </summary>
    public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    int mWidth = 100, mHeight = 100;

    public override float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }

    public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }
    public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }

    /// <summary>
    /// Leaves position and size unchanged in this stub; NGUI's widgets snap themselves to whole
    /// pixels here.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    string mText = "";
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    public UIAtlas atlas;
    public string spriteName;
    public Type type = Type.Simple;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Material material;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

// Shows its frames one after another on the UI2DSprite of its object.
public class UI2DSpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 10;
    public bool loop = true;
    public Sprite[] frames;
    int mIndex;
    float mDelta;

    void Update()
    {
        if (frames == null || frames.Length < 2 || framesPerSecond <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        if (mDelta < rate) return;
        mDelta -= rate;
        if (++mIndex >= frames.Length)
        {
            if (!loop) { enabled = false; return; }
            mIndex = 0;
        }
        var sprite = GetComponent<UI2DSprite>();
        if (sprite != null) sprite.sprite2D = frames[mIndex];
    }
}

public class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    float mAlpha = 1f;
    public int depth;
    public int sortingOrder;
    public Clipping clipping = Clipping.None;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public Vector4 finalClipRegion
    {
        get
        {
            if (clipping == Clipping.None) { var s = GetViewSize(); return new Vector4(0f, 0f, s.x, s.y); }
            return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
        }
    }

    public float width { get { return GetViewSize().x; } }

    public Vector2 GetViewSize()
    {
        if (clipping != Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        var root = NGUITools.FindInParents<UIRoot>(gameObject);
        float h = root != null ? root.activeHeight : Screen.height;
        return new Vector2(Screen.height > 0 ? h * Screen.width / Screen.height : h, h);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    /// <summary>
    /// Always the manual height in this stub, whereas NGUI's UIRoot also takes its scaling style
    /// and the screen height into account.
    /// </summary>
    public int activeHeight { get { return manualHeight; } }
}
