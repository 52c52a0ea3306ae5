/*
 * An event-side background holding an enemy image and two textures, a common one and an event one;
 * the calls here leave one of the two active. Start loads both textures asynchronously and hides
 * the event one. Open shows the enemy image only while the TeamSlSt page is MIDDLE_ITEM, and Close
 * hides it on any page. setEventBG reloads the event texture from the current show's picture id
 * before switching to it.
 */
using System;
using UnityEngine;

public class TeamSlStBackgroundEn : UI_InOutObject
{
    [SerializeField]
    private TeamSlStEnImage m_en_image;    // エネミー画像を含め、背景画像

    [SerializeField]
    private UITexture m_bg_texture;
    [SerializeField]
    private UITexture m_bg_event_texture;

#region Monobehaviour functions

    protected void Start()
    {
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", m_bg_texture, this);
        TextureMgr.loadAsyncSceneBg(TextureMgr.getEventPageBgTexName(0, 0), m_bg_event_texture, this);
        m_bg_event_texture.gameObject.SetActive(false);
    }

#endregion

    /// <summary>
    /// base.Open is not called and the callback argument is never used; only the enemy image is
    /// opened.
    /// </summary>
    public override void Open(Action callback = null)
    {
        // 最初以外は、ステージゼロのタイミングで開くべき
        if (TSceneBaseBehaviourSingleton<TeamSlSt>.instance.page != TeamSlSt.PAGE.MIDDLE_ITEM)
        {
            return;
        }

        if (m_en_image.isOpen == false)
        {
            m_en_image.Open();
        }
    }

    public override void Close(Action callback = null)
    {
        if (m_en_image.isOpen == true)
        {
            m_en_image.Close();
        }
    }

    // エネミー画像 設定
    public void SetEnemy(int pict)
    {
        m_en_image.SetImage(pict);
        // Unlike Open, this opens the image whatever the current page is.
        m_en_image.Open();
    }

    public void setNomalBG()
    {
        m_bg_texture.gameObject.SetActive(true);
        m_bg_event_texture.gameObject.SetActive(false);
    }

    public void setEventBG()
    {
        getPictID();
        m_bg_texture.gameObject.SetActive(false);
        m_bg_event_texture.gameObject.SetActive(true);
    }

    private void getPictID()
    {
        int pict_id = 0;

        // The multi-play show's picture id overrides the solo show's when both exist.
        if (TSingleton<TeamBtMgr>.instanceNoCreate.msoloInfo != null)
        {
            pict_id = TSingleton<TeamBtMgr>.instance.msoloInfo.event_bg_pictid;
        }

        if (TSingleton<TeamBtMgr>.instance.mmultiInfo != null)
        {
            pict_id = TSingleton<TeamBtMgr>.instance.mmultiInfo.event_bg_pictid;
        }

        // A picture id of 0, from missing info or a zero id, keeps the texture loaded in Start.
        if (pict_id != 0)
        {
            TextureMgr.loadAsyncSceneBg(TextureMgr.getEventPageBgTexName(TSingleton<EventPageMgr>.instanceNoCreate.CurrentEventInfo.eventid, pict_id), m_bg_event_texture, this);
        }
    }
} // 終了
