/*
 * Distorts each camera frame via ImageEffects.RenderDistortion, using the public angle, center and
 * radius, with a default radius of 0.3.
 */
using UnityEngine;

public class TwirlEffect : ImageEffectBase {
	public Vector2 radius = new Vector2(0.3F, 0.3F);
	public float angle = 50.0F;
	public Vector2 center = new Vector2(0.5F, 0.5F);
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
}
