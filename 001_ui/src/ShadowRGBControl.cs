/*
 * Colors every SkinnedMeshRenderer and MeshRenderer under this object by writing "_Color" into one
 * shared property block. The base_color setter stores a base and applies it. The update_color
 * setter applies base times the given color without storing it. Awake darkens the object to 0.25
 * gray. Start registers with the first MapRGBControl found, which then sets the base to its shadow
 * color and pushes its current color. OnDestroy unregisters.
 */
using UnityEngine;
using System.Collections.Generic;

//影の更新処理
public class ShadowRGBControl : INSMonoBehaviour
{
	List<Renderer> m_renderers;

	MaterialPropertyBlock materialProperty;

	[SerializeField]
	Color m_base_color = Color.white;

	/// <summary>
	/// Built on first access and cached, so renderers added under this object later are never
	/// colored.
	/// </summary>
	private List<Renderer> renderers
    {
		get
        {
			if( m_renderers == null )
            {
				m_renderers = new List<Renderer>();
                var skeletalRenderers = base.gameObject.GetComponentsInChildren< SkinnedMeshRenderer >();

                if( skeletalRenderers != null )
                {
                    foreach( var skeletalRenderer in skeletalRenderers )
                    {
                        if( !m_renderers.Contains( skeletalRenderer ) )
                        {
                            m_renderers.Add( skeletalRenderer );
                        }
                    }
                }

                var renderers = base.gameObject.GetComponentsInChildren< MeshRenderer >();

				if( renderers != null )
				{
					foreach( var renderer in renderers )
					{
						if( !m_renderers.Contains( renderer ) )
						{
							m_renderers.Add( renderer );
						}
					}
				}
			}
			return m_renderers;
		}
	}

	MapRGBControl m_map_rgb_ctrl;
	private MapRGBControl map_rgb_ctrl
    {
		get
        {
			if( m_map_rgb_ctrl == null )
            {
				// Searched lazily and cached. It stays null when the scene has no MapRGBControl,
				// and the search then repeats on each access.
				m_map_rgb_ctrl = FindObjectOfType( typeof( MapRGBControl ) ) as MapRGBControl;
			}
			return m_map_rgb_ctrl;
		}
	}

	public Color base_color
    {
		set
        {
			m_base_color = value;
			SetColor( m_base_color );
		}
	}
	public Color update_color
    {
		set
        {
			// Example: a base of (0.25, 0.25, 0.25, 1) times a map color of (0.5, 0.5, 0.5, 1)
			// gives (0.125, 0.125, 0.125, 1).
			Color update_color = new Color
            (
				m_base_color.r * value.r,
				m_base_color.g * value.g,
				m_base_color.b * value.b,
				m_base_color.a * value.a
			);

			SetColor( update_color );
		}
	}

	// Use this for initialization
	protected
	void Awake()
    {
		//-- インスタンス後は暗くしておく
		base_color = new Color( 0.25f, 0.25f, 0.25f, 1.0f );
	}

	// Use this for initialization
	protected
	void Start()
    {
		//-- Awake時に登録すると見つからない場合がある
		if( map_rgb_ctrl != null )
        {
			m_map_rgb_ctrl.EntryShadow( this );
		}
	}

	//-- 破棄
	protected override
	void OnDestroy()
    {
		if( map_rgb_ctrl != null )
        {
			m_map_rgb_ctrl.ReleaseShadow( this );
		}

		base.OnDestroy();
	}

	void SetColor( Color banner_color )
    {
		// Reading the property builds m_renderers, which the loop then uses directly.
		if( renderers != null )
        {
			if( materialProperty == null )
            {
				materialProperty = new MaterialPropertyBlock();
			}

			foreach( var skinned_mesh_renderer in m_renderers )
            {
                materialProperty.Clear();

				materialProperty.SetColor( "_Color", banner_color );

				skinned_mesh_renderer.SetPropertyBlock( materialProperty );
			}
		}
	}

}
