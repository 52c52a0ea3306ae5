/*
 * Sends every rendered camera frame through the inherited material's shader.
 */
using UnityEngine;

public class SepiaToneEffect : ImageEffectBase
{
	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, material);
	}
}
