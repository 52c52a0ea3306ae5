/*
 * Masks a UITexture by giving it a material built from the Custom/Mask shader, with the mask
 * texture bound as _AlphaTex and the passed texture as _MainTex. The material is created on the
 * first SetTexture call and destroyed with the component.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class TextureCutOff : MonoBehaviour
{
    [SerializeField] private Texture _mask;
    Material _material;
    UITexture _uiTexture;
    public UITexture UiTexture
    {
        get
        {
            if (_uiTexture == null)
            {
                _uiTexture = this.GetComponent<UITexture>();

                if (_uiTexture == null)
                {
                    _uiTexture = this.gameObject.AddComponent<UITexture>();
                }
            }
            return _uiTexture;
        }
    }
    public Material TextureMaterial
    {
        get { return UiTexture.material; }
    }
    public Texture MainTexture
    {
        get { return UiTexture.mainTexture; }
    }
    public Texture Mask
    {
        get { return _mask; }
        set { _mask = value; }
    }
    void Awake()
    {
    }
    void OnDestroy()
    {
        if (_material != null)
        {
            Destroy(_material);
        }
        _material = null;
    }

    public void SetTexture(Texture2D texture)
    {
        if (_material == null)
        {
            _material = new Material(Shader.Find("Custom/Mask"));
            // The mask is read only when the material is first built, so changing Mask later does
            // not reach an existing material.
            _material.SetTexture("_AlphaTex", Mask);
        }
        _material.SetTexture("_MainTex", texture);

        // Assigning null first means the next assignment never sets the same value the property
        // already holds.
        UiTexture.material = null;
        UiTexture.material = _material;
    }
}
