/*
 * Holds a fixed array of map icons and tracks the selected one. Selecting by map id deselects the
 * previous icon before selecting the new one.
 */
using UnityEngine;

/// <summary>
/// マップ画面で使用する評価管理クラス.
/// </summary>
public class TeamSlStMapIconMgr : INSMonoBehaviour
{
    [SerializeField]
    private TeamSlStMapIcon[] m_icons;                  //! マップ上に表示されているアイコン群.
    private TeamSlStMapIcon m_select_icon;              //! 選ばれているアイコン.
    public int m_max { get { return m_icons.Length; } } //!アイコン上限数
    public TeamSlStMapIcon m_selectIcon { get { return m_select_icon; } }

    /// <summary> 指定されたアイコンを選択状態に切り替える. </summary>
    /// <param name="selectionId"> マップ一つ一つにつけれられているID. </param>
    public void SelectIcon(int selectionId)
    {
        // Selecting the current id again does nothing.
        if (m_select_icon != null && m_select_icon.m_selectionId == selectionId) 
        {
            return;
        }

        // Scans every icon without stopping. With no match, the old selection stays; when several
        // icons share the id, each match deselects the one before, so the last match stays
        // selected.
        for (int i = 0, max = m_max; i < max; i++) 
        {
            if(m_icons[i].m_selectionId == selectionId) 
            {
                // 以前選択したアイコンが存在するなら、未選択状態にする.
                if (m_select_icon != null) 
                {
                    m_select_icon.Select(false);
                }

                // アイコンを格納し、選択状態にする.
                m_select_icon = m_icons[i];
                m_select_icon.Select(true);
            }
        }

    }

    /// <summary> 文字列生成中に評価アイコンアニメーションを発生させる. </summary>
    public void Play() 
    {
        // Replays each icon's clip according to its current flags.
        foreach (TeamSlStMapIcon icon in m_icons) 
        {
            icon.Play();
        }
    }
}
