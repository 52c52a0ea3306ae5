// Stand-in for the UI kit's atlas sprite widget (NGUI UISprite); keeps the atlas and sprite name, draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
	}

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] Type mType = Type.Simple;

	UIAtlas.Sprite mSprite;
	bool mSpriteSet = false;

	public virtual Type type
	{
		get { return mType; }
		set { if (mType != value) { mType = value; MarkAsChanged(); } }
	}

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSpriteSet = false;
				mSprite = null;
				MarkAsChanged();
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (value == null) value = "";
			if (mSpriteName != value)
			{
				mSpriteName = value;
				mSpriteSet = false;
				mSprite = null;
				MarkAsChanged();
			}
		}
	}

	public override Material material
	{
		get { return (mAtlas != null) ? mAtlas.spriteMaterial : null; }
		set { }
	}

	public override Texture mainTexture
	{
		get { return (mAtlas != null) ? mAtlas.texture : null; }
		set { }
	}

	/// <summary>The atlas entry named by spriteName, or null when the atlas has none.</summary>
	public UIAtlas.Sprite GetAtlasSprite()
	{
		if (!mSpriteSet || mSprite == null || mSprite.name != mSpriteName)
		{
			mSprite = (mAtlas != null) ? mAtlas.GetSprite(mSpriteName) : null;
			mSpriteSet = mSprite != null;
		}
		return mSprite;
	}

	/// <summary>Takes the sprite's rects again after they were changed in the atlas.</summary>
	public virtual void UpdateUVs(bool force = false)
	{
		mSpriteSet = false;
		if (GetAtlasSprite() != null || force) MarkAsChanged();
	}

	/// <summary>A simple sprite takes its size from the sprite's rect (scaled by the atlas pixel size).</summary>
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = GetAtlasSprite();
		if (sp != null && type == Type.Simple)
		{
			float ps = mAtlas.pixelSize;
			int w = Mathf.RoundToInt((sp.outer.width + sp.paddingLeft + sp.paddingRight) * ps);
			int h = Mathf.RoundToInt((sp.outer.height + sp.paddingTop + sp.paddingBottom) * ps);
			width = w;
			Vector3 scale = cachedTransform.localScale;
			scale.x = w;
			scale.y = h;
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
