// Stand-in for NGUI's widgets (UIWidget, UISprite, UISlicedSprite, UILabel, UITexture): a colour
// with its alpha, a label's text and a texture widget's own material. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }
}

public class UISprite : UIWidget
{
}

public class UISlicedSprite : UISprite
{
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UITexture : UIWidget
{
    Material mMaterial;

    // Made on first use, one per widget, so it is never null.
    public Material material
    {
        get
        {
            if (mMaterial == null) mMaterial = new Material();
            return mMaterial;
        }
        set { mMaterial = value; }
    }
}
