// Stand-in for NGUI's UISprite (NGUI): a widget showing one sprite of an atlas by name, filled to fillAmount
// (no drawing).
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField]
    private UIAtlas _atlas;

    [SerializeField]
    private string _spriteName;

    [SerializeField]
    private float _fillAmount = 1f;

    public UIAtlas atlas
    {
        get { return _atlas; }
        set { _atlas = value; }
    }

    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value; }
    }

    // the share shown, 0..1
    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp01(value); }
    }

    // the atlas's texture
    public override Texture mainTexture
    {
        get { return _atlas != null ? _atlas.texture : null; }
        set { base.mainTexture = value; }
    }
}
