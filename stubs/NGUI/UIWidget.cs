// Stand-in for NGUI (UI toolkit): UIWidget, UIBasicSprite, UISprite, UILabel, UITexture, UI2DSprite, UIAtlas, UISpriteData.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Nothing is drawn: a widget holds its size, colour and content, and is centred on its transform.</summary>
public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }
    public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    /// <summary>The four corners relative to the widget's own transform: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] localCorners
    {
        get
        {
            float x0 = -mWidth * 0.5f, y0 = -mHeight * 0.5f, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public void SetDimensions(int w, int h) { width = w; height = h; }

    /// <summary>Sizes the widget to w by h and moves it so that it covers the rectangle whose bottom-left is (x, y) in its parent's space.</summary>
    public void SetRect(float x, float y, float w, float h)
    {
        SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
        var p = transform.localPosition;
        transform.localPosition = new Vector3(x + w * 0.5f, y + h * 0.5f, p.z);
    }

    /// <summary>Sizes the widget to its content's own size; a plain widget has no content, so it keeps its size.</summary>
    public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected float mFillAmount = 1f;
    public FillDirection fillDirection = FillDirection.Radial360;
    public bool invert;
    public Flip flip = Flip.Nothing;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    [SerializeField] private string mSpriteName;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

    /// <summary>Takes the size that the atlas gives the current sprite: the atlas keeps no sizes here, so a sprite it holds gets the smallest size.</summary>
    public override void MakePixelPerfect()
    {
        var data = atlas != null ? atlas.GetSprite(mSpriteName) : null;
        if (data != null) SetDimensions(0, 0);
    }
}

public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public override void MakePixelPerfect() { if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height); }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
    public override void MakePixelPerfect()
    {
        if (sprite2D != null) SetDimensions((int)sprite2D.rect.width, (int)sprite2D.rect.height);
    }
}

/// <summary>A sprite sheet: the names of the sprites it holds.</summary>
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
}
