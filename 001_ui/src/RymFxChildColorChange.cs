using UnityEngine;
using System.Collections.Generic;
using rhyme;

/// <summary>
/// ２階層目以下のエフェクト(rymFX)に対して一括で定数計算を行う
/// The effect counterpart of WidgetChildColorChange: every rymFX below this object has its
/// BaseColor multiplied by color.
/// </summary>
public class RymFxChildColorChange : INSMonoBehaviour
{
    // エフェクトの情報
    private struct FX_INFO
    {
        public rymFX fx;
        // Colour the effect had when it was registered; Update multiplies this base by the tint.
        public Color color;
    }
    private bool                m_is_update_list;   // エフェクトリストを更新したかどうか
    private List<FX_INFO>       m_list = new List<FX_INFO>();   // エフェクトリスト
    public  Color               color = Color.white;    // 定数計算Col

    void Start()
    {
        updateFxList( false, false );
    }

    void Update()
    {
        for( int i = 0; i < m_list.Count; )
        {
            var info = m_list[ i ];
            // 実態がなくなったやつは消去
            if( info.fx == null )
            {
                m_list.RemoveAt( i );
                continue;
            }
            var cols = info.color * color;
            if( info.fx.BaseColor != cols )
            {
                info.fx.BaseColor = cols;
            }
            i++;
        }
    }

    /// <summary>
    /// エフェクトリストの更新
    /// </summary>
    /// <param name="is_recursion">再帰処理を行うかどうか. true: 行う(作り直す), false: 行わない(初回のみ)</param>
    /// <param name="is_organization">整理するかどうか. true: 今の色を元の色にする, false: 元の色に戻してから作り直す</param>
    public void updateFxList( bool is_recursion = false, bool is_organization = false )
    {
        if( is_recursion == false )
        {
            if( m_is_update_list == true )
            {
                return;
            }
        }
        else if( m_is_update_list == true && is_organization == false )
        {
            foreach( var it in m_list )
            {
                if( it.fx != null )
                {
                    it.fx.BaseColor = it.color;
                }
            }
        }
        m_list.Clear();
        _addFxList( this.gameObject );
        m_is_update_list = true;
    }

    void _addFxList( GameObject go )
    {
        if( go == null )
        {
            return;
        }
        for( int i = 0, max = go.transform.childCount; i < max; i++ )
        {
            Transform tm = go.transform.GetChild( i );
            // A child with its own RymFxChildColorChange keeps its subtree; inactive children are skipped.
            if( tm.GetComponent< RymFxChildColorChange >() != null )
            {
                continue;
            }
            if( tm.gameObject.activeInHierarchy == false )
            {
                continue;
            }
            var fx = tm.GetComponent< rymFX >();
            if( fx != null )
            {
                var info    = new FX_INFO();
                info.fx     = fx;
                info.color  = fx.BaseColor;
                fx.BaseColor = info.color * color;
                m_list.Add( info );
            }
            _addFxList( tm.gameObject );
        }
    }
}
