// Stand-in for NGUI's UILabel (NGUI): a widget showing text, with an optional outline (no drawing; the
// size is what is set, not measured from the text).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline
    }

    [SerializeField]
    private string _text = string.Empty;

    [SerializeField]
    private Effect _effectStyle = Effect.None;

    [SerializeField]
    private Color _effectColor = new Color(0f, 0f, 0f, 1f);

    [SerializeField]
    private Vector2 _effectDistance = Vector2.one;

    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }

    public Effect effectStyle
    {
        get { return _effectStyle; }
        set { _effectStyle = value; }
    }

    public Color effectColor
    {
        get { return _effectColor; }
        set { _effectColor = value; }
    }

    // in pixels
    public Vector2 effectDistance
    {
        get { return _effectDistance; }
        set { _effectDistance = value; }
    }
}
