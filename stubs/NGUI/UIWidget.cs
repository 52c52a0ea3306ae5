// Stand-in for the UI kit's widget base (NGUI UIWidget); keeps colour, alpha, depth, width and pivot, draws nothing.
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
	[SerializeField] protected Material mMat;
	[SerializeField] protected Texture mTex;

	Transform mTrans;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public Transform cachedTransform
	{
		get { if (mTrans == null) mTrans = transform; return mTrans; }
	}

	public virtual Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public virtual Texture mainTexture
	{
		get { return (mTex == null && mMat != null) ? mMat.mainTexture : mTex; }
		set { mTex = value; }
	}

	public virtual void MarkAsChanged() { }

	/// <summary>Rounds the position to whole pixels (there is no texture size to take here).</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
	}
}
