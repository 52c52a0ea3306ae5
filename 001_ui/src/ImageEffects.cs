using UnityEngine;

/// <summary>
/// Shared helpers of the image effects (ImageEffectBase and its effects).
/// </summary>
public static class ImageEffects
{
	/// <summary>
	/// Renders a distortion (twirl, vortex) of source into destination: the material gets the
	/// rotation of angle degrees about the screen's Z axis, the angle in radians, and the centre and
	/// radius (in 0..1 screen units) of the distorted area, then the image is blitted through it.
	/// </summary>
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, angle), Vector3.one);

		material.SetMatrix("_RotationMatrix", rotationMatrix);
		material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
		material.SetFloat("_Angle", angle * Mathf.Deg2Rad);

		Graphics.Blit(source, destination, material);
	}
}
