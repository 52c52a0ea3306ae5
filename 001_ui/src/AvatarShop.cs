/*
 * Runs the avatar shop scene, which has three views: new items, the list of old series, and the
 * parts of one old series. PostStart subscribes to the item cache and requests item data. When
 * that data arrives, onGetItemData unsubscribes and asks AvatarMgr for the shop contents, then
 * fills and opens the shop list. changeShowType switches between the views, and notifyBack walks
 * back one view at a time before leaving the scene. restoreSeriesId on AvatarMgr holds the series
 * being viewed while in OLD_PARTS, so a later visit to this scene can reopen that series.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using scene;
using battle;

public class AvatarShop : SceneBaseBehaviour
{
    /// <summary>
    /// Current view of the shop. notifyBack moves OLD_PARTS to OLD_SERIES, OLD_SERIES to NEW, and
    /// leaves the scene from NEW.
    /// </summary>
    public enum ShowType
    {
        NEW,
        OLD_SERIES,
        OLD_PARTS,
    }

    [SerializeField]
    private AvatarShopBackBtn m_back_btn;
    [SerializeField]
    private AvatarShopSideBtn m_side_btn;
    [SerializeField]
    private UI_InOutObject m_old_series_btn;

    [SerializeField]
    private AvatarShopList m_shop_list;
    [SerializeField]
    private AvatarShopSeriesList m_shop_series_list;

    public ShowType showType { get; private set; }

    /// <summary>
    /// Series chosen in the old series list. It is read when entering OLD_PARTS and when focusing
    /// the list on the way back.
    /// </summary>
    public int selectedSeriesId { get; private set; }

    protected override IEnumerator PostStart()
    {
        // 通知キャッシュリセット.
        var info = TSingleton<GameMgr>.Instance.NotificationInfo;
        if (info != null)
        {
            info.is_avatar_shop_new = 0;
        }

        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_Avatar00/Bg_Deck00", this);
        m_back_btn.initialize(this);

        // Creates and initializes BattlePluginMgr only if it does not exist yet. OnDestroy
        // releases it.
        if (TSingleton<BattlePluginMgr>.instanceNoCreate == null)
        {
            TSingleton<BattlePluginMgr>.InstanceOrCreate.initialize(BATTLE5_MODE.TEAMBATTLE, true);
        }

        // The handler must be subscribed before the send, so that the reply is not missed.
        TSingleton<ItemCache>.InstanceOrCreate.OnGetItemFunc += onGetItemData;
        TSingleton<ItemCache>.InstanceOrCreate.GetItemDataSend();
        yield return null;
    }

    protected override void OnDestroy()
    {
        var item_inst = TSingleton<ItemCache>.Instance;
        if (item_inst != null)
        {
            item_inst.OnGetItemFunc -= onGetItemData;
        }

        var next_scene_id = (SCENE_ID)TSingleton<SimpleSceneMgr>.Instance.nextSceneID;
        // AvatarMgr is kept alive for the avatar and avatar result scenes, so restoreSeriesId
        // survives a trip to them and back.
        if (next_scene_id != SCENE_ID.SCENE_AVATAR && next_scene_id != SCENE_ID.SCENE_AVATAR_RESULT)
        {
            TSingleton<AvatarMgr>.delete();
        }

        if (TSingleton<BattlePluginMgr>.Instance != null)
        {
            TSingleton<BattlePluginMgr>.Instance.release();
        }

        base.OnDestroy();
    }

    private void open()
    {
        m_back_btn.Open();
        m_side_btn.Open();
        m_old_series_btn.Open();
        m_shop_list.Open();
    }

    /// <summary>
    /// Each element is closed only if it is open, so calling this twice is harmless.
    /// </summary>
    private void close()
    {
        if (m_back_btn.isOpen) m_back_btn.Close();
        if (m_side_btn.isOpen) m_side_btn.Close();
        if (m_old_series_btn.isOpen) m_old_series_btn.Close();
        if (m_shop_list.isOpen) m_shop_list.Close();
    }

    private void changeShowType(ShowType type)
    {
        // Cleared on every switch and set again only in OLD_PARTS, so a restore is remembered only
        // while a series's parts are shown.
        TSingleton<AvatarMgr>.Instance.restoreSeriesId = null;
        showType = type;
        switch (showType)
        {
            case ShowType.NEW:
                m_shop_series_list.Close();
                m_shop_list.Open();
                m_side_btn.Open();
                m_old_series_btn.Open();
                // Refills the shop list for the current showType and selectedSeriesId.
                m_shop_list.setItem();
                break;
            case ShowType.OLD_SERIES:
                m_shop_series_list.Open();
                m_shop_list.Close();
                if (m_side_btn.isOpen) m_side_btn.Close();
                if (m_old_series_btn.isOpen) m_old_series_btn.Close();
                m_shop_series_list.setItem();
                break;
            case ShowType.OLD_PARTS:
                TSingleton<AvatarMgr>.Instance.restoreSeriesId = selectedSeriesId;
                m_shop_series_list.Close();
                m_shop_list.Open();
                m_side_btn.Open();
                if (m_old_series_btn.isOpen) m_old_series_btn.Close();
                m_shop_list.setItem();
                break;
        }
    }

    void onGetItemData(proto.ItemShowReceiveData dat)
    {
        if (TSingleton<ItemCache>.Instance != null)
        {
            // The handler runs once per scene load: it is removed before the shop request is sent.
            TSingleton<ItemCache>.Instance.OnGetItemFunc -= onGetItemData;
        }

        TSingleton<AvatarMgr>.InstanceOrCreate.avatarShopShowSend(() =>
        {
            m_shop_list.setItem();
            open();

            // スキン・モデル変更後の遷移.
            var mgr = TSingleton<AvatarMgr>.Instance;
            if (mgr.restoreSeriesId.HasValue)
            {
                var seriesId = mgr.restoreSeriesId.Value;
                mgr.restoreSeriesId = null;
                // The saved id is used only if the series is still in old_series_list. Otherwise
                // the shop stays on the NEW view.
                if (mgr.old_series_list.Exists(x => x.series_id == seriesId))
                {
                    onClickSeries(seriesId);
                }
            }
        });
    }

    private void onShowOldSeriesList()
    {
        changeShowType(ShowType.OLD_SERIES);
    }

    public void onClickSeries(int seriesId)
    {
        selectedSeriesId = seriesId;
        changeShowType(ShowType.OLD_PARTS);
    }

    public override void notifyBack()
    {
        switch (showType)
        {
            case ShowType.NEW:
                close();
                TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_AVATAR);
                break;
            case ShowType.OLD_SERIES:
                changeShowType(ShowType.NEW);
                break;
            case ShowType.OLD_PARTS:
                changeShowType(ShowType.OLD_SERIES);
                // Scrolls the series list back to the series the user had opened.
                m_shop_series_list.focusSeries(selectedSeriesId);
                break;
        }
    }
}
