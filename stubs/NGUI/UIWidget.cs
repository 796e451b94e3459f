// Stand-in for NGUI: the widgets the scripts use. Nothing is drawn: a widget keeps its colour, size
// and draw region, a label its text, a texture its main texture, a sprite its atlas.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public Vector4 drawRegion = new Vector4(0, 0, 1, 1);

    protected virtual void Awake() { }

    protected virtual void OnDestroy() { }

    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    string mText = "";

    /// <summary>
    /// Setting a new text runs ProcessText.
    /// </summary>
    public string text
    {
        get { return mText; }
        set
        {
            if (mText == value)
                return;
            mText = value;
            ProcessText();
        }
    }

    public virtual void ProcessText() { }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    /// <summary>
    /// Sizes the widget to its texture.
    /// </summary>
    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public bool IsLoadCompleteMakePixelPerfect;
}
