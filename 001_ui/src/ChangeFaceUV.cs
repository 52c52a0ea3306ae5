/*
 * Switches a character's eye expression by shifting the texture offset of its eye material,
 * treating the texture as a 2×2 grid of cells. The material is resolved lazily and cached. It
 * comes from a chr.ChrModel among the children when one exists. Otherwise it is found by locating
 * a node whose name contains "base" through ModelNodeList, then taking the first
 * SkinnedMeshRenderer material whose name contains "eye". ClearMaterial drops the cache, so the
 * next ChangeUV resolves it again.
 */
using UnityEngine;

public class ChangeFaceUV : INSMonoBehaviour
{
    private const string    head_string = "base";
    private const string    eye_string  = "eye";
    private const int       uv_x_num    = 2;
    private const int       uv_y_num    = 2;
    private const float     uv_x_ratio  = 0.5f;
    /// <summary>
    /// The value is negative because the cell index counts rows from the top, so each row further
    /// down moves the offset by -0.5 in V.
    /// </summary>
    private const float     uv_y_ratio  = -0.5f;

    private ModelNodeList   m_model_nodelist;

    /// <summary>
    /// モデルのノードリスト
    /// </summary>
    public ModelNodeList    model_nodelist
    {
        get
        {
            if( m_model_nodelist == null )
            {
                // If no ModelNodeList exists among the children, one is added to this GameObject,
                // so reading this property can create a component.
                m_model_nodelist = gameObject.GetComponentInChildren< ModelNodeList >();
                if( m_model_nodelist == null )
                {
                    m_model_nodelist = gameObject.AddComponent< ModelNodeList >();
                }
            }
            return m_model_nodelist;
        }
    }

    /// <summary>
    /// 目のマテリアル
    /// </summary>
    public Material         eye_material
    {
        get
        {
            if( m_eye_material == null )
            {
                var model = gameObject.GetComponentInChildren<chr.ChrModel>();
                if( model != null )
                {
                    m_eye_material = model.GetFaceMaterial();
                    // The ChrModel result is returned as is, without the node search below; if it
                    // is null, the next access searches again.
                    return m_eye_material;
                }
                if( model_nodelist == null )
                {
                    return null;
                }
                var head_tm = model_nodelist.GetNodeTransformContains( head_string );
                if( head_tm == null )
                {
                    return null;
                }
                var head_smr = head_tm.gameObject.GetComponent< SkinnedMeshRenderer >();
                if( head_smr == null )
                {
                    return null;
                }
                if( head_smr.materials == null || head_smr.materials.Length <= 0 )
                {
                    return null;
                }
                // The first material whose name contains "eye" wins; if none matches, the cache
                // stays null and the search repeats on every access.
                for( int i = 0; i < head_smr.materials.Length; i++ )
                {
                    if( head_smr.materials[ i ].name.Contains( eye_string ) )
                    {
                        m_eye_material = head_smr.materials[ i ];
                        break;
                    }
                }
            }
            return m_eye_material;
        }
    }
    private Material        m_eye_material;

    /// <summary>
    /// 目の表情を変化（指定したIndex番号は「左上基準の２列２行」）
    /// </summary>
    /// <param name="texture_index">Texture index.</param>
    public bool ChangeUV( int texture_index )
    {
        Material mat = eye_material;
        if( mat == null )
        {
            Dbg.LogWarning("ChangeFaceUV::ChangeUV: not found! eye_material");
            return false;
        }
        // For example, index 3 gives x = 0.5 × (3 % 2) = 0.5 and y = -0.5 × ((3 / 2) % 2) = -0.5,
        // the lower-right cell. Index 4 gives (0, 0) and so wraps back to cell 0.
        Vector2 offset = new Vector2( uv_x_ratio * ( texture_index % uv_x_num ),
                                      uv_y_ratio * ( ( texture_index / uv_y_num ) % uv_y_num ) );
        // Only the offset changes; the tiling is left as the material already has it.
        mat.SetTextureOffset( "_MainTex", offset );
        return true;
    }
    /// <summary>
    /// 参照してるマテリアルをクリア
    /// （用途としては、呼び出し元以外のマテリアルを弄ってしまったとかに使うよろし）
    /// </summary>
    public void ClearMaterial()
    {
        // The next eye_material access runs the whole lookup again and caches whatever it finds
        // then.
        m_eye_material = null;
    }
}
