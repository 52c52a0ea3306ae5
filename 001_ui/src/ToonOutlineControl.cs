/*
 * Feeds camera field of view and camera distance into "_CAMERA_FOV" and "_CAMERA_DST" on this
 * object's materials. SetOutline does this and takes the camera as an argument. Start registers
 * this component with the scene's CameraFOVConvertAspect and OnDestroy unregisters it. The
 * materials are gathered lazily through renderer.materials. They come from MeshRenderers under
 * direct children whose name lacks "shadow", and from every SkinnedMeshRenderer under this object.
 * OnDestroy destroys the gathered materials.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToonOutlineControl : INSMonoBehaviour
{
	CameraFOVConvertAspect m_camera_fov;
	private CameraFOVConvertAspect camera_fov
    {
		get
        {
			if( m_camera_fov == null )
            {
				m_camera_fov = FindObjectOfType< CameraFOVConvertAspect >();
			}
			return m_camera_fov;
		}
	}

	List<Material> m_materials;
	private List<Material> materials
    {
		get
        {
			if( m_materials == null )
            {
				List<Material> material_list = new List<Material>();

				for( int n = 0, length = gameObject.transform.childCount; n < length; n++ )
                {
					Transform child_trans = gameObject.transform.GetChild( n );

					// Contains is case-sensitive, so only lowercase "shadow" in a child's name
					// excludes it.
					if( child_trans.name.Contains( "shadow" ) )
                    {
						continue;
					}

                    var renderers = child_trans.GetComponentsInChildren< MeshRenderer >();

					if( renderers != null && renderers.Length > 0 )
					{
						foreach( var renderer in renderers )
						{
							foreach( var material in renderer.materials )
							{
								if( !material_list.Contains( material ) )
								{
									material_list.Add( material );
								}
							}
						}
					}
				}

                // This search starts at this object itself and ignores the "shadow" filter.
                var skeletalRenderers = GetComponentsInChildren< SkinnedMeshRenderer >();

                if( skeletalRenderers != null && skeletalRenderers.Length > 0 )
                {
                    foreach( var renderer in skeletalRenderers )
                    {
                        foreach( var material in renderer.materials )
                        {
                            if( !material_list.Contains( material ) )
                            {
                                material_list.Add( material );
                            }
                        }
                    }
                }
				// With nothing found m_materials stays null, and the search runs again on the next
				// access.
				if( material_list.Count > 0 )
                {
					m_materials = material_list;
				}
			}
			return m_materials;
		}
	}

    void Start()
    {
		if( camera_fov != null )
        {
			m_camera_fov.EntryToonOutlineControl( this );
		}
	}

	protected override
	void OnDestroy()
    {
		// The field is used here, not the property, so destruction never starts a scene search.
		if( m_camera_fov != null )
        {
			m_camera_fov.ReleaseToonOutlineControl( this );
		}

		if( m_materials != null )
        {
			foreach( var material in m_materials )
            {
				Destroy( material );
			}
			m_materials = null;
		}

		base.OnDestroy();
	}

	public void SetOutline( Camera target_camera )
    {
		if( materials != null )
        {
			float fov = target_camera.fieldOfView;
			// Distances are capped at 10, so a camera 25 units away writes 10.
			float dist = Vector3.Distance( target_camera.transform.position, base.transform.position );

			if( dist >= 10.0f )
            {
				dist = 10.0f;
			}

			foreach( var material in m_materials )
            {
				material.SetFloat( "_CAMERA_FOV", fov );
				material.SetFloat( "_CAMERA_DST", dist );
			}
		}
	}
}
