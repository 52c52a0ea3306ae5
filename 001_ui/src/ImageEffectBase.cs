/*
 * Base for camera image effects. Start turns the component off when the platform lacks image
 * effect support or the shader is missing or unsupported. The material property builds a material
 * from the shader on first use, and OnDisable destroys it. Subclasses reach the material from
 * OnRenderImage, so each render after re-enabling builds a new one.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
    /// <summary>
    /// Shader.
    /// </summary>
    public Shader shader;

    //====================================================================================================//
    /// <summary>
    /// Start.
    /// </summary>
    protected virtual void Start()
    {
        //  Check : The image effects is support.
        if (!SystemInfo.supportsImageEffects)
        {
            // Returning here skips the shader check, because the effect is already off.
            enabled = false;
            return;
        }

        //  Check : Shader is support.
        if (!shader || !shader.isSupported)
        {
            enabled = false;
        }
    }

    //--------------------------------------------------//
    /// <summary>
    /// Gets the material.
    /// </summary>
    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                // HideAndDontSave keeps the runtime material out of the hierarchy and out of saved
                // scenes, so OnDisable must destroy it by hand.
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }
    private Material m_Material;

    //--------------------------------------------------//
    /// <summary>
    /// OnDisable.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (m_Material)
        {
            // The field still holds the destroyed object, and Unity's null check treats it as
            // null, so the getter builds a fresh material later.
            DestroyImmediate(m_Material);
        }
    }
}
