/*
 * Pairs the stage map background with the event background and chooses between them by TeamBtMgr's
 * current boss type. Open and Close act on the stage map only for NORMAL and on the event
 * background for any other type. SetType prepares both for the current type. NORMAL opens the map
 * and closes the event side, and a SCHEDULE type with a null or empty boss list closes both. Any
 * other case resets the map to no selected icon and no zoom before closing it, then opens the
 * event background, switching to the event picture only for EVENT.
 */
using System;
using UnityEngine;

[Serializable]  // インスペクタに表示
public class TeamSlStBackground
{
    [SerializeField]
    private TeamSlStBackgroundSt m_bg_st;
    [SerializeField]
    private TeamSlStBackgroundEn m_bg_en;

    public TeamSlStBackgroundSt bgSt
    {
        get {
            return m_bg_st;
        }
    }

    public TeamSlStBackgroundEn bgEn
    {
        get {
            return m_bg_en;
        }
    }

    public void Open()
    {
        // Only NORMAL uses the stage map; every other boss type uses the event background.
        if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.NORMAL)
        {
            m_bg_st.Open();
            return;
        }
        m_bg_en.Open();
    }

    public void Close()
    {
        if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.NORMAL)
        {
            m_bg_st.Close();
            return;
        }
        m_bg_en.Close();
    }

    public void SetType()
    {
        if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.NORMAL)
        {
            // 最初はページトップのみを表示する
            m_bg_st.Open();
            m_bg_en.Close();
            m_bg_en.setNomalBG();
        }
        else
        {
            // A SCHEDULE list with no entries shows neither background.
            if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.SCHEDULE 
                && (TSingleton<TeamBtMgr>.instance.mbossList == null 
                || TSingleton<TeamBtMgr>.instance.mbossList.Count <= 0))
            {
                // イベントのエリア表示が無い場合は、なにも表示しない
                m_bg_st.Close();
                m_bg_en.Close();
                return;
            }

            // イベント側でページを表示
            m_bg_st.Show();
            // ステージページのアイコン選択状態を初期化
            m_bg_st.SelectIcon(-1);
            // ZoomOut(false) snaps position and scale back at once, without a tween.
            m_bg_st.ZoomOut(false);
            m_bg_st.Close();

            m_bg_en.Open();
            m_bg_en.setNomalBG();

            if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.EVENT)
            {
                m_bg_en.setEventBG();
            }
        }
    }
} // 終了
