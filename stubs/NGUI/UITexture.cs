// Stand-in for the UI kit's texture widget (NGUI UITexture); keeps the texture, material, shader and uv rect, draws nothing.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Shader mShader;

	/// <summary>The part of the texture shown, in texture coordinates (0..1).</summary>
	public Rect uvRect
	{
		get { return mRect; }
		set { if (!mRect.Equals(value)) { mRect = value; MarkAsChanged(); } }
	}

	public Texture texture
	{
		get { return mainTexture; }
		set { mainTexture = value; }
	}

	public Shader shader
	{
		get { return (mShader == null && mMat != null) ? mMat.shader : mShader; }
		set { if (mShader != value) { mShader = value; MarkAsChanged(); } }
	}
}
