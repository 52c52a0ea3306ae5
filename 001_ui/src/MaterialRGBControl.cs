/*
 * Tints chosen materials by multiplying each one's original color by base_color and writing the
 * result into its "_Color", or into "_MainColor" when there is no "_Color". This is done every
 * frame. SetLerpColor either sets base_color at once or fades it channel by channel, using four
 * Lerp instances that Update advances together. Targets come from material_infos, matched by
 * object and material name prefix, or, when that is empty, from every material on this object's
 * own Renderers. The target list and each material's original color are captured once, on first
 * use, so repeated tinting never compounds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MaterialRGBControl : INSMonoBehaviour
{
	[Serializable]
	public class MaterialInfo
	{
		/// <summary>
		/// The object whose SkinnedMeshRenderer or MeshRenderer is searched. name is matched as a
		/// prefix of that renderer's material names.
		/// </summary>
		public GameObject obj;
		public string name;
	}
	[SerializeField]
	public MaterialInfo[] material_infos;

	private Lerp lerp_color_r;
	private Lerp lerp_color_g;
	private Lerp lerp_color_b;
	private Lerp lerp_color_a;

	[SerializeField]
    private Color base_color = Color.white;

	void Update()
	{
		// カラーLerp更新
		float delta = Time.deltaTime;
		// Once any channel is still running, all four are advanced and read back, so every channel
		// steps on the same frame.
		if( !lerp_color_r.isEnd() || !lerp_color_g.isEnd() || !lerp_color_b.isEnd() || !lerp_color_a.isEnd() )
		{
			lerp_color_r.update( delta );
			lerp_color_g.update( delta );
			lerp_color_b.update( delta );
			lerp_color_a.update( delta );
			base_color.r = (float)lerp_color_r.getValue();
			base_color.g = (float)lerp_color_g.getValue();
			base_color.b = (float)lerp_color_b.getValue();
			base_color.a = (float)lerp_color_a.getValue();
		}
		// This runs every frame even with no fade, so edits to base_color in the Inspector show at
		// once.
		SetColor( base_color );
	}

	public void SetLerpColor( float set_sec, Color set_color )
	{
		if( set_sec > 0.0f )
		{
			// Each channel fades from its current value, so restarting mid-fade does not jump.
			lerp_color_r.init( base_color.r, set_color.r, set_sec, 0.0f, Lerp.MODE.ONCE );
			lerp_color_g.init( base_color.g, set_color.g, set_sec, 0.0f, Lerp.MODE.ONCE );
			lerp_color_b.init( base_color.b, set_color.b, set_sec, 0.0f, Lerp.MODE.ONCE );
			lerp_color_a.init( base_color.a, set_color.a, set_sec, 0.0f, Lerp.MODE.ONCE );
		}
		else
		{
			// With zero or negative time the color is set directly, and the four channel lerps are
			// reset alongside.
			base_color = set_color;
			lerp_color_r.reset();
			lerp_color_g.reset();
			lerp_color_b.reset();
			lerp_color_a.reset();
		}
	}

	private static readonly string COLOR_PROPERTY_NAME = "_Color";
	private static readonly string MAIN_COLOR_PROPERTY_NAME = "_MainColor";
	private struct MatCtrlInfo
	{
		public Material mat;
		public Color color;
		public string color_property_name;
	}
	private MatCtrlInfo[] GetMatCtrlInfos()
	{
		if( m_matctrl_infos == null )
		{
			CreateMatCtrlInfos();
		}
		return m_matctrl_infos;
	}

	private void SetColor( Color color )
	{
		var infos = GetMatCtrlInfos();
		if( infos != null )
		{
			foreach( MatCtrlInfo info in infos )
			{
				// Example: an original of (0.8, 0.6, 0.4, 1) times a base_color of (0.5, 0.5, 0.5,
				// 1) writes (0.4, 0.3, 0.2, 1).
				Color setcolor = new Color( info.color.r * color.r,
						    				info.color.g * color.g,
											info.color.b * color.b,
											info.color.a * color.a );

				// This writes into the Material objects themselves, not into property blocks.
				info.mat.SetColor( info.color_property_name, setcolor );
			}
		}
	}

	private MatCtrlInfo[] m_matctrl_infos;
	private void CreateMatCtrlInfos()
	{
		List<Material> materials = new List<Material>();
		if( material_infos != null && material_infos.Length > 0 )
		{
			for( int n = 0; n < material_infos.Length; n++ )
			{
				Material mat = GetMaterial( material_infos[n] );
				if( mat == null )
				{
					continue;
				}
				// Two entries resolving to the same material would otherwise be tinted twice per
				// frame.
				if( materials.Contains( mat ) )
				{
					continue;
				}
				materials.Add( mat );
			}
		}
		else
		{
			// Only Renderers on this GameObject itself are used; children are not searched.
			Renderer[] renderers = gameObject.GetComponents<Renderer>();
			if( renderers != null )
			{
				for( int n = 0; n < renderers.Length; n++ )
				{
					Renderer renderer = renderers[n];
					if( renderer.materials != null )
					{
						for( int i = 0; i < renderer.materials.Length; i++ )
						{
							Material mat = renderer.materials[ i ];
							if( mat == null )
							{
								continue;
							}
							if( materials.Contains( mat ) )
							{
								continue;
							}
							materials.Add( mat );
						}
					}
				}
			}
		}

		List<MatCtrlInfo> info_list = new List<MatCtrlInfo>();
		for( int n = 0; n < materials.Count; n++ )
		{
			Material mat = materials[n];
			// An empty name means neither property exists, and such a material is left out.
			string colorPropertyNameOrNull = string.Empty;
			if( mat.HasProperty( COLOR_PROPERTY_NAME ) )
			{
				colorPropertyNameOrNull = COLOR_PROPERTY_NAME;
			}
			if( string.IsNullOrEmpty( colorPropertyNameOrNull ) && mat.HasProperty( MAIN_COLOR_PROPERTY_NAME ) )
			{
				colorPropertyNameOrNull = MAIN_COLOR_PROPERTY_NAME;
			}
			if( string.IsNullOrEmpty( colorPropertyNameOrNull ) )
			{
				continue;
			}
			MatCtrlInfo info = new MatCtrlInfo();
			info.mat = mat;
			// The color at build time becomes the fixed base for every later multiplication.
			info.color = mat.GetColor( colorPropertyNameOrNull );
			info.color_property_name = colorPropertyNameOrNull;
			info_list.Add( info );
		}
		// Even with no matches the array is non-null, so the list is not built again.
		m_matctrl_infos = info_list.ToArray();
	}
	private Material GetMaterial( MaterialInfo info )
	{
		if( info == null || info.obj == null || string.IsNullOrEmpty( info.name ) )
		{
			return null;
		}
		// The SkinnedMeshRenderer is searched first. The first material whose name begins with
		// info.name wins, so "Body" matches "Body (Instance)".
		SkinnedMeshRenderer skinned_mesh_renderer = info.obj.GetComponent<SkinnedMeshRenderer>();
		if( skinned_mesh_renderer != null && skinned_mesh_renderer.materials != null )
		{
			//-- スキンメッシュレンダラーから取得
			foreach( Material renderer_mat in skinned_mesh_renderer.materials )
			{
				if( renderer_mat == null )
				{
					continue;
				}
				if( renderer_mat.name.Length < info.name.Length )
				{
					continue;
				}
				string material_name = renderer_mat.name.Substring( 0, info.name.Length );
				if( material_name.CompareTo( info.name ) == 0 )
				{
					return renderer_mat;
				}
			}
		}

		MeshRenderer mesh_renderer = info.obj.GetComponent<MeshRenderer>();
		if( mesh_renderer != null && mesh_renderer.materials != null )
		{
			//-- メッシュレンダラーから取得
			foreach( Material renderer_mat in mesh_renderer.materials )
			{
				if( renderer_mat == null )
				{
					continue;
				}
				if( renderer_mat.name.Length < info.name.Length )
				{
					continue;
				}
				string material_name = renderer_mat.name.Substring( 0, info.name.Length );
				if( material_name.CompareTo( info.name ) == 0 )
				{
					return renderer_mat;
				}
			}
		}

		return null;
	}
}
