// Stand-in for NGUI's UITexture (NGUI): a widget showing a whole texture, or the part of it in uvRect (no drawing).
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField]
    private Texture _mainTexture;

    [SerializeField]
    private Rect _uvRect = new Rect(0f, 0f, 1f, 1f);

    // its own texture, whatever the material holds
    public override Texture mainTexture
    {
        get { return _mainTexture; }
        set { _mainTexture = value; }
    }

    // in texture coordinates (0..1); an x offset scrolls a repeating texture
    public Rect uvRect
    {
        get { return _uvRect; }
        set { _uvRect = value; }
    }
}
