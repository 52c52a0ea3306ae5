/*
 * Pushes rim-light, alpha and UV-scroll parameters into a property block on this object's
 * Renderer, every frame. alphaFactor, rimLightColor and rimPower can also be faded over time with
 * Lerp instances started by the SetLerp methods. The other values come only from the Inspector or
 * from Copy. Nothing is written while the object has no Renderer. Clone and Copy carry the seven
 * serialized values but none of the fade state.
 */
using UnityEngine;

public class RimAlphaControl : INSMonoBehaviour
{
	/// <summary>
	/// The range limits the Inspector slider only; SetLerpAlphaFactor does not clamp its target.
	/// </summary>
	[SerializeField]
	[Range(-1.0f, 1.0f)]
	private float alphaFactor;

	[SerializeField]
	private Vector2 greenUVScrollSpeed;

	[SerializeField]
	private Vector2 blueUVScrollSpeed;

	[SerializeField]
	private Color rimLightColor = Color.white;

	[SerializeField]
	private float rimPower;

	[SerializeField]
	private float rimWidth;

	[SerializeField]
	private float rimFactor;

	private Renderer targetRenderer;

	private MaterialPropertyBlock propertyBlock;

    private Lerp lerp_alphaFactor;

    private Lerp lerp_rimLightColor_r;

    private Lerp lerp_rimLightColor_g;

    private Lerp lerp_rimLightColor_b;

    private Lerp lerp_rimLightColor_a;

    private Lerp lerp_rimPower;



	// Use this for initialization
	void Start () 
	{
		// The renderer is read once here. A Renderer added later is not picked up.
		this.targetRenderer = this.GetComponent<Renderer>();
		this.propertyBlock = new MaterialPropertyBlock();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( this.targetRenderer == null )
		{
			return;
		}
        float delta = Time.deltaTime;
        // Each faded value is written back into its serialized field, and that field is what gets
        // sent below.
        if( !this.lerp_alphaFactor.isEnd() )
        {
            this.lerp_alphaFactor.update( delta );
            this.alphaFactor = (float)this.lerp_alphaFactor.getValue();
        }

        // The four color channels advance together while any of them is unfinished.
        if( !this.lerp_rimLightColor_r.isEnd() || !this.lerp_rimLightColor_g.isEnd() || !this.lerp_rimLightColor_b.isEnd() || !this.lerp_rimLightColor_a.isEnd() )
        {
            this.lerp_rimLightColor_r.update( delta );
            this.lerp_rimLightColor_g.update( delta );
            this.lerp_rimLightColor_b.update( delta );
            this.lerp_rimLightColor_a.update( delta );
            this.rimLightColor.r = (float)this.lerp_rimLightColor_r.getValue();
            this.rimLightColor.g = (float)this.lerp_rimLightColor_g.getValue();
            this.rimLightColor.b = (float)this.lerp_rimLightColor_b.getValue();
            this.rimLightColor.a = (float)this.lerp_rimLightColor_a.getValue();
        }

        if( !this.lerp_rimPower.isEnd() )
        {
            this.lerp_rimPower.update( delta );
            this.rimPower = (float)this.lerp_rimPower.getValue();
        }

		// Clearing first means the block holds exactly these nine values, and setting it replaces
		// any block the renderer had.
		this.propertyBlock.Clear();
		this.propertyBlock.SetFloat("_AlphaFactor", this.alphaFactor);
		this.propertyBlock.SetFloat("_GreenScrollSpeedX", this.greenUVScrollSpeed.x);
		this.propertyBlock.SetFloat("_GreenScrollSpeedY", this.greenUVScrollSpeed.y);
		this.propertyBlock.SetFloat("_BlueScrollSpeedX", this.blueUVScrollSpeed.x);
		this.propertyBlock.SetFloat("_BlueScrollSpeedY", this.blueUVScrollSpeed.y);
		this.propertyBlock.SetColor("_RimLightColor", this.rimLightColor );
		this.propertyBlock.SetFloat("_RimPower", this.rimPower );
		this.propertyBlock.SetFloat("_RimWidth", this.rimWidth );
		this.propertyBlock.SetFloat("_RimFactor", this.rimFactor );

		this.targetRenderer.SetPropertyBlock(this.propertyBlock);
	}

    /// αLerp設定
    public void SetLerpAlphaFactor( float set_sec, float set_alpha )
    {
        if( set_sec > 0.0f )
        {
            // The fade starts from the current value, so a new fade continues smoothly from
            // wherever an earlier one reached.
            this.lerp_alphaFactor.init( alphaFactor, set_alpha, set_sec, 0.0f, Lerp.MODE.ONCE );
        }
        else
        {
            // Zero or negative time applies the value at once and resets the alpha lerp.
            this.alphaFactor = set_alpha;
            this.lerp_alphaFactor.reset();
        }
    }

    /// RimLightColorLerp設定
    public void SetLerpRimLightColor( float set_sec, Color set_color )
    {
        if( set_sec > 0.0f )
        {
            // Each channel fades from the color in use right now to the matching channel of
            // set_color.
            this.lerp_rimLightColor_r.init( this.rimLightColor.r, set_color.r, set_sec, 0.0f, Lerp.MODE.ONCE );
            this.lerp_rimLightColor_g.init( this.rimLightColor.g, set_color.g, set_sec, 0.0f, Lerp.MODE.ONCE );
            this.lerp_rimLightColor_b.init( this.rimLightColor.b, set_color.b, set_sec, 0.0f, Lerp.MODE.ONCE );
            this.lerp_rimLightColor_a.init( this.rimLightColor.a, set_color.a, set_sec, 0.0f, Lerp.MODE.ONCE );
        }
        else
        {
            this.rimLightColor = set_color;
            this.lerp_rimLightColor_r.reset();
            this.lerp_rimLightColor_g.reset();
            this.lerp_rimLightColor_b.reset();
            this.lerp_rimLightColor_a.reset();
        }
    }

    /// RimPowerLerp設定
    public void SetLerpRimPower( float set_sec, float set_rim )
    {
        if( set_sec > 0.0f )
        {
            // Same scheme as alpha: fade from the current rimPower to set_rim over set_sec.
            this.lerp_rimPower.init( this.rimPower, set_rim, set_sec, 0.0f, Lerp.MODE.ONCE );
        }
        else
        {
            this.rimPower = set_rim;
            this.lerp_rimPower.reset();
        }
    }

    // コピー生成
    public RimAlphaControl Clone()
    {
        // Only the serialized values are copied. The renderer, the property block and any running
        // fades are not.
        RimAlphaControl ctrl = new RimAlphaControl();

        ctrl.alphaFactor        = this.alphaFactor;
        ctrl.greenUVScrollSpeed = this.greenUVScrollSpeed;
        ctrl.blueUVScrollSpeed  = this.blueUVScrollSpeed;
        ctrl.rimLightColor      = this.rimLightColor;
        ctrl.rimPower           = this.rimPower;
        ctrl.rimWidth           = this.rimWidth;
        ctrl.rimFactor          = this.rimFactor;

        return ctrl;
    }

    // データコピー
    public void Copy( RimAlphaControl data )
    {
        // Running fades keep going and overwrite alphaFactor, rimLightColor and rimPower on the
        // next Update.
        this.alphaFactor        = data.alphaFactor;
        this.greenUVScrollSpeed = data.greenUVScrollSpeed;
        this.blueUVScrollSpeed  = data.blueUVScrollSpeed;
        this.rimLightColor      = data.rimLightColor;
        this.rimPower           = data.rimPower;
        this.rimWidth           = data.rimWidth;
        this.rimFactor          = data.rimFactor;
    }


}
