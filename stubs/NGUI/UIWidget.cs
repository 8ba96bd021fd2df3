// Stand-in for NGUI's UIWidget (NGUI): the base of everything NGUI draws: colour and alpha, depth, size in pixels,
// material and texture (no drawing).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField]
    private Color _color = Color.white;

    [SerializeField]
    private int _depth;

    [SerializeField]
    private int _width = 100;

    [SerializeField]
    private int _height = 100;

    [SerializeField]
    private Material _material;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    // the alpha of color
    public float alpha
    {
        get { return _color.a; }
        set { _color.a = value; }
    }

    // drawing order within the panel: higher draws on top
    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    public int width
    {
        get { return _width; }
        // Kept as given; NGUI raises a width below minWidth to minWidth.
        set { _width = value; }
    }

    public int height
    {
        get { return _height; }
        set { _height = value; }
    }

    public virtual Material material
    {
        get { return _material; }
        set { _material = value; }
    }

    // the material's texture
    public virtual Texture mainTexture
    {
        get { return material != null ? material.mainTexture : null; }
        set
        {
            if (material != null)
            {
                material.mainTexture = value;
            }
        }
    }
}
