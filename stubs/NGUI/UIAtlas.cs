// Stand-in for the UI kit's sprite atlas (NGUI UIAtlas); keeps the sprite list and its rects, holds no pixels.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "";
		public Rect outer;
		public Rect inner;
		public bool rotated = false;
		public float paddingLeft = 0f;
		public float paddingRight = 0f;
		public float paddingTop = 0f;
		public float paddingBottom = 0f;
	}

	[SerializeField] Material material_ = null;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] float mPixelSize = 1f;
	[SerializeField] Texture mTexture = null;

	/// <summary>Whether the sprites' rects are in pixels (not in texture coordinates).</summary>
	public bool mUsePixel = true;
	public bool expandToFit = false;

	public Material spriteMaterial
	{
		get { return material_; }
		set { material_ = value; }
	}

	public Material material
	{
		get { return spriteMaterial; }
		set { spriteMaterial = value; }
	}

	/// <summary>The atlas texture: the one set here, else the material's.</summary>
	public Texture texture
	{
		get { return (mTexture == null && material_ != null) ? material_.mainTexture : mTexture; }
		set { mTexture = value; }
	}

	public List<Sprite> spriteList
	{
		get { return sprites; }
		set { sprites = value; }
	}

	public float pixelSize
	{
		get { return mPixelSize; }
		set { mPixelSize = Mathf.Clamp(value, 0.25f, 4f); }
	}

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < sprites.Count; i++)
		{
			Sprite s = sprites[i];
			if (!string.IsNullOrEmpty(s.name) && s.name == name) return s;
		}
		if (!gameObject.m_IsPlaceholder) return null;
		// A blank atlas (no asset gives it) lists each name asked of it.
		Sprite made = new Sprite { name = name };
		sprites.Add(made);
		return made;
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		for (int i = 0; i < sprites.Count; i++)
		{
			Sprite s = sprites[i];
			if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
		}
		return list;
	}
}
