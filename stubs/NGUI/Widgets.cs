// Stand-in for NGUI's widgets and panels: UIWidget, UILabel, UISprite, UITexture, UIPanel, UIInput, UIFont and UIAtlas.
// Nothing is drawn: labels keep their text, sprites their names and sizes. State lives in public fields so that
// Instantiate copies it.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100, height = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

// A sprite of an atlas as the atlas describes it.
public class UISpriteData
{
    public int width, height;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public UIAtlas atlas;
    public float fillAmount = 1;

    public void SetDimensions(int w, int h) { width = w; height = h; }

    // The atlases hold no pixels, so a sprite's own size is taken to be the size the widget has now:
    // pixel-perfect changes nothing.
    public void MakePixelPerfect() { }
    public UISpriteData GetAtlasSprite() { return new UISpriteData { width = width, height = height }; }

    // Left, bottom, right, top in local coordinates, the pivot in the centre.
    public Vector4 drawingDimensions { get { return new Vector4(-width / 2f, -height / 2f, width / 2f, height / 2f); } }
}

public class UITexture : UIWidget
{
    public Texture2D mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public float alpha = 1;
    public Vector4 baseClipRegion;

    /// <summary>
    /// Does nothing; in NGUI it marks the panel's draw calls for a rebuild.
    /// </summary>
    public void SetDirty() { }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string defaultText = "";
}

public class UIFont : MonoBehaviour { }
public class UIAtlas : MonoBehaviour { }
