// Stand-in for NGUI's UIAtlas (NGUI): one texture holding many sprites, each known by name with its size in pixels;
// the host fills spriteList.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    [SerializeField]
    private Material _material;

    public Material spriteMaterial
    {
        get { return _material; }
        set { _material = value; }
    }

    public Texture texture
    {
        get { return _material != null ? _material.mainTexture : null; }
    }

    // the sprite of that name, or null
    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}
