/*
 * Multiplies the colour of each active descendant UIWidget by one tint colour, remembering each
 * widget's colour at collection time so the tint can be changed or undone. updateWidgetList
 * gathers the widgets by walking the hierarchy below this GameObject, skipping any child subtree
 * that has its own WidgetChildColorChange. Update reapplies original × color every frame and drops
 * destroyed widgets. removeWidgetList takes widgets out of the list without restoring their
 * colours.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ２階層目以下のウィジットに対して一括で定数計算を行う
/// </summary>
public class WidgetChildColorChange : INSMonoBehaviour
{
    // ウィジェットの情報
    private struct WIDGET_INFO
    {
        public UIWidget widget;
        /// <summary>
        /// This is the widget's colour when collected, the base that the tint multiplies.
        /// </summary>
        public Color    color;
    }
    /// <summary>
    /// Once this is set, non-recursive calls to updateWidgetList do nothing.
    /// </summary>
    private bool                    m_is_update_list;   // ウィジットリストを更新したかどうか
    private List<WIDGET_INFO>       m_list = new List<WIDGET_INFO>();   // ウィジットリスト
    public  Color                   color = Color.white;    // 定数計算Col
    
    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        updateWidgetList( false, false );
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // The index advances only when nothing is removed, because RemoveAt shifts later entries
        // down.
        for( int i = 0; i < m_list.Count; )
        {
            var info = m_list[ i ];
            // 実態がなくなったやつは消去
            if( info.widget == null )
            {
                m_list.RemoveAt( i );
                continue;
            }
            // データ計算(cols = cols * color)
            var cols = info.color * color;
            // Only widgets whose colour differs are reassigned, so unchanged widgets are left
            // alone each frame.
            if( isEquals( info.widget.color, cols ) == false )
            {
                if( info.widget.enabled == false && cols.a > 0.0f )
                {
                    // For a disabled widget whose new alpha is above zero, its cached transform is
                    // flagged as changed before the colour is set.
                    info.widget.cachedTransform.hasChanged = true;
                }
                info.widget.color = cols;
            }
            i++;
        }
    }

    /// <summary>
    /// ウィジットリストの更新
    /// </summary>
    /// <param name="is_recursion">再帰処理を行うかどうか. true: 行う, false: 行わない</param>
    /// <param name="is_organization">整理するかどうか. true: 整理する, false: 整理しない</param>
    public void updateWidgetList( bool is_recursion = false, bool is_organization = false )
    {
        // 再帰処理を行わない場合
        if( is_recursion == false )
        {
            // 更新済みなら処理をしない
            if( m_is_update_list == true )
            {
                // Only an is_recursion call can force re-collection after the first one.
                return;
            }
        }
        // 整理しない設定なら元の色に戻す
        else if( m_is_update_list == true && is_organization == false )
        {
            // Restoring the stored colours first stops re-collection from capturing already tinted
            // colours and applying the tint twice. With is_organization true, the current tinted
            // colours become the new originals.
            foreach( var it in m_list )
            {
                it.widget.color = it.color;
            }
        }
        // リスト削除
        m_list.Clear();
        // 設定
        _addWidgetList( this.gameObject );
        // 更新した
        m_is_update_list = true;
    }

    /// <summary>
    /// 指定引数からウィジットリストを取り除く
    /// </summary>
    /// <param value="widget"></param>
    public void removeWidgetList( UIWidget[] widget )
    {
        if( widget == null )
        {
            return;
        }
        for( int j = 0, k = widget.Length; j < k; j++ )
        {
            var uiwidget = widget[ j ];
            for( int i = 0; i < m_list.Count; )
            {
                if( m_list[ i ].widget == uiwidget )
                {
                    m_list.RemoveAt( i );
                }
                else
                {
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// 指定引数からウィジットリストを取り除く
    /// </summary>
    /// <value>The object.</value>
    public void removeWidgetList( GameObject go )
    {
        if( go == null )
        {
            return;
        }
        // GetComponentsInChildren without arguments skips inactive objects.
        removeWidgetList( go.GetComponentsInChildren< UIWidget >() );
    }

    /// <summary>
    /// ウィジットリストの追加
    /// </summary>
    void _addWidgetList( GameObject go )
    {
        if( go == null )
        {
            return;
        }
        for( int i = 0, max = go.transform.childCount; i < max; i++ )
        {
            Transform tm = go.transform.GetChild( i );
            // continue comes before the recursion, so the whole subtree under a nested
            // WidgetChildColorChange is left to that component.
            if( tm.GetComponent< WidgetChildColorChange >() != null )
            {
                continue;
            }
            // Inactive children and everything beneath them are skipped.
            if( tm.gameObject.activeInHierarchy == false )
            {
                continue;
            }
            var widget = tm.GetComponent< UIWidget >();
            if( widget != null )
            {
                var info    = new WIDGET_INFO();
                info.widget = widget;
                info.color  = new Color( widget.color.r, widget.color.g, widget.color.b, widget.color.a );
                // The tint is applied as soon as the widget is collected.
                info.widget.color   = new Color( info.color.r * color.r, info.color.g * color.g, info.color.b * color.b, info.color.a * color.a );
                m_list.Add( info );
            }
            // The recursion happens whether or not this child has a widget.
            _addWidgetList( tm.gameObject );
        }
    }

    /// <summary>
    /// 同じかどうかのチェック
    /// </summary>
    bool isEquals( Color col1, Color col2 )
    {
        // The comparison uses exact float equality per channel.
        return    col1.r.Equals( col2.r )
               && col1.g.Equals( col2.g )
               && col1.b.Equals( col2.b )
               && col1.a.Equals( col2.a );
    }
}
