/*
 * Writes m_ratio into "_TexRatio" through one property block, every frame, on all renderers under
 * this object, inactive ones included. The renderers are collected once in Start.
 */
using UnityEngine;

public class MatTexRatioChange : MonoBehaviour
{
	[SerializeField]
	private float m_ratio;

    private Renderer[] m_renderer_ary;
    private MaterialPropertyBlock m_prop_block;
	
	void Start ()
	{
		this.m_renderer_ary = this.GetComponentsInChildren<Renderer> (true);

		this.m_prop_block = new MaterialPropertyBlock();

	}
	
	void Update ()
	{		
		if( m_renderer_ary == null )
		{
			return;
		}

		this.m_prop_block.Clear ();
		this.m_prop_block.SetFloat("_TexRatio", this.m_ratio );
        
        foreach( var r in m_renderer_ary )
        {
            r.SetPropertyBlock( this.m_prop_block );
        }
		
	}

}
