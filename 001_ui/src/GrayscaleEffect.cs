/*
 * Camera post-process step that feeds a ramp texture and an offset into the shared material and
 * draws the camera image through it.
 */
using UnityEngine;

public class GrayscaleEffect : ImageEffectBase
{
    /// <summary>
    /// ColorCorrectionRamp.
    /// </summary>
    public Texture textureRamp;

    /// <summary>
    /// RampOffset.
    /// </summary>
    public float rampOffset;

    /// <summary>
    /// OnRenderImage.
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetTexture("_RampTex", textureRamp);
        // The offset goes to the shader as _RampOffset each frame, so edits in the inspector show
        // up on the next rendered frame.
        material.SetFloat("_RampOffset", rampOffset);

        Graphics.Blit(source, destination, material);
    }
}
