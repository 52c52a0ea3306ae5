/*
 * Camera post-process step that hands the ramp texture to the shared material as _RampTex and
 * draws the source image through it into the destination.
 */
using UnityEngine;

public class ColorCorrectionEffect : ImageEffectBase
{
    /// <summary>
    /// ColorCorrectionRamp.
    /// </summary>
    public Texture textureRamp;

    /// <summary>
    /// OnRenderImage.
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetTexture("_RampTex", textureRamp);

        Graphics.Blit(source, destination, material);
    }
}
