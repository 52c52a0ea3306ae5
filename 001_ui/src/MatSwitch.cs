/*
 * Replaces the whole materials array of one Renderer with one of several preset MATERIAL_SET
 * entries, chosen by index. isValid requires a renderer and at least one set. Clone and Copy share
 * the renderer and the set array by reference.
 */
using System;
using UnityEngine;

public class MatSwitch : INSMonoBehaviour
{
    [Serializable]
    public struct MATERIAL_SET
    {
        public Material[] materials;
    }

    [SerializeField]
    Renderer	m_renderer;
    [SerializeField]
    MATERIAL_SET[]	m_materialsets;

    // 指定した要素は設定が正常になされているか。
    public bool isValid()
    {
        // The trailing "&& true" has no effect on the result.
        return (m_renderer != null && m_materialsets.Length > 0 && true);
    }

    // 指定したマテリアルに置換する
    public void switchMat( int idx )
    {
        if( !isValid() )
        {
            Dbg.LogWarning( "■MatSwitch::switchMat: error! no valid" );
            return;
        }

        if( idx >= m_materialsets.Length )
        {
            Dbg.LogWarning( "■MatSwitch::switchMat: error! not found idx=" + idx );
            return;
        }
        // The renderer receives the set's own array. Every set must hold as many materials as the
        // mesh has submeshes, or the extra slots are unused or left empty.
        m_renderer.materials = m_materialsets[ idx ].materials; 
    }

    /// 描画対象名称の取得
    public Transform GetRenderObjName(){
        // Returns the Transform of the renderer's GameObject, not a name.
        return m_renderer.GetComponent<Transform> ();
    }

    /// Component設定 (set renderer)
    public void SetComponent( Transform obj_trans ){
        // Sets m_renderer to null when obj_trans has no Renderer, and isValid then fails.
        m_renderer = obj_trans.GetComponent<Renderer> ();
    }

    // コピー生成
    public MatSwitch Clone()
    {
        MatSwitch clone = new MatSwitch();
        clone.m_renderer		= m_renderer;
        clone.m_materialsets	= m_materialsets;
        return clone;
    }

    // データコピー
    public void Copy( MatSwitch a )
    {
        m_renderer		= a.m_renderer;
        m_materialsets	= a.m_materialsets;
    }
}
