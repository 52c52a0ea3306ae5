// Stand-in for the UI kit's widget base (NGUI UIWidget); keeps colour, alpha, depth, size and pivot, draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected Material mMat;
	[SerializeField] protected Texture mTex;

	Transform mTrans;
	bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set { if (!mColor.Equals(value)) { mColor = value; mChanged = true; } }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { if (mPivot != value) { mPivot = value; mChanged = true; } }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; mChanged = true; } }
	}

	public int width
	{
		get { return mWidth; }
		set { if (mWidth != value) { mWidth = value; mChanged = true; } }
	}

	public int height
	{
		get { return mHeight; }
		set { if (mHeight != value) { mHeight = value; mChanged = true; } }
	}

	public Transform cachedTransform
	{
		get { if (mTrans == null) mTrans = transform; return mTrans; }
	}

	public virtual Material material
	{
		get { return mMat; }
		set { if (mMat != value) { mMat = value; mChanged = true; } }
	}

	public virtual Texture mainTexture
	{
		get { return (mTex == null && mMat != null) ? mMat.mainTexture : mTex; }
		set { if (mTex != value) { mTex = value; mChanged = true; } }
	}

	/// <summary>True once anything shown changed, until the panel takes the change.</summary>
	public bool isChanged
	{
		get { return mChanged; }
		set { mChanged = value; }
	}

	public virtual void MarkAsChanged()
	{
		mChanged = true;
	}

	/// <summary>Rounds the position to whole pixels (there is no texture size to take here).</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
		mChanged = true;
	}
}
