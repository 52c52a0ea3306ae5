/*
 * Runs the download-wait screen, which either shows progress for asset, sound and movie downloads
 * or shows a maintenance notice. PreStart reads the mode from the scene's page data and builds a
 * matching function object. PostStart loads the background, starts that object and builds the
 * message belt. OnUpdate polls the object every frame until it reports completion. Once the belt
 * exists, it then fires OnDownloadCompleteFunc once. That event shows the close button and,
 * outside maintenance, plays the end belt. The close button either clears the cache and re-logs in
 * to home, or pops back to the previous scene.
 */
using UnityEngine;
using System.Collections;
using scene;

public class Download_Wait : SceneBaseBehaviour
{
    /// <summary>
    /// Picks both the function object and the screen layout. DEFAULT downloads sound and movie,
    /// SOUND and MOVIE download only one of them, and MAINTENANCE downloads nothing.
    /// </summary>
    public enum MODE
    {
        DEFAULT,
        SOUND,
        MOVIE,
        MAINTENANCE,
    }

    [SerializeField]
    private GameObject m_dl_info;
    [SerializeField]
    private GameObject m_mainte_info;
    [SerializeField]
    private GameObject m_close_button;
    [SerializeField]
    private GameObject m_chr_info;
    [SerializeField]
    private GameObject m_swipe_button;

    MODE m_mode;

    private ui.cmn.CmnBeltWindow m_msg_belt;
    private DownloadFunctionBase m_function;

    private AsyncOperation m_async_operation;

    /// <summary>
    /// One-shot completion event: OnUpdate invokes it and then sets it to null, so each handler
    /// added before completion runs at most once.
    /// </summary>
    public event System.Action OnDownloadCompleteFunc;

    // 事前読み込み.
    protected override IEnumerator PreStart()
    {
        // Must run before PostStart, which reads m_mode and calls m_function.start().
        createDownloadFunc();
        this.m_close_button.SetActive(false);
        // The close button stays hidden until this handler runs at completion.
        this.OnDownloadCompleteFunc += onDownloadComplete;
        yield return null;
    }

    // 事後読み込み.
    protected override IEnumerator PostStart()
    {
        // Maintenance uses its own background and hides the character and swipe controls. It also
        // leaves the sleep timeout untouched, since there is no download to keep the device awake
        // for.
        switch (m_mode)
        {
            case MODE.MAINTENANCE:
                TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Maintenance00", "Bg_Download00/Bg_Download00", this);
                m_chr_info.SetActive(false);
                m_swipe_button.SetActive(false);
                break;
            default:
                // If the download background throws, the intro background is loaded instead and
                // the character and swipe controls stay hidden.
                try
                {
                    TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Download00", "Bg_Download00/Bg_Download00", this);
                    m_chr_info.SetActive(true);
                    m_swipe_button.SetActive(true);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("BG_Load_Failed --- " + "Bg_Download00" + ": " + e.Message);
                    TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_Download00/Bg_Download00", this);
                    m_chr_info.SetActive(false);
                    m_swipe_button.SetActive(false);
                }
                // Keeps the screen awake during the download; dispFinBand and OnDestroy restore
                // the system setting.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                break;
        }
        m_function.start();

        // The belt is created asynchronously; setMessageBelt adds dispFinBand itself once the belt
        // and its labels are ready. An existing belt only gets dispFinBand when nothing is
        // subscribed yet.
        if (m_msg_belt == null)
        {
            setMessageBelt();
        }
        else if (OnDownloadCompleteFunc == null)
        {
            OnDownloadCompleteFunc += dispFinBand;
        }

        TSingleton<DownloadMgr>.Instance.IsDisplayDownloadChar = false;

        // Clears any leftover operation so onCloseButton can start a cache clear.
        m_async_operation = null;
        yield return null;
    }

    // アップデート前.
    protected override void OnUpdate()
    {
        // update() runs even after completion, so the progress widget keeps hiding itself.
        m_function.update();
        if (!m_function.isDownloadComplete())
        {
            return;
        }

        // Holds back the completion handlers until the asynchronously created belt has been
        // assigned, so dispFinBand has a belt to show.
        if (m_msg_belt == null)
        {
            return;
        }

        if (OnDownloadCompleteFunc != null)
        {
            OnDownloadCompleteFunc();
            OnDownloadCompleteFunc = null;
        }
    }

    // 通信切断.
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // もし閉じてなかったら.
        if (TSingleton<WebMgr>.Instance != null)
        {
            // Closes the web window in case the completion handler never ran.
            TSingleton<WebMgr>.Instance.closeWeb();
        }

        // コールバック削除しておく.
        OnDownloadCompleteFunc -= onDownloadComplete;
        // Undoes the NeverSleep set in PostStart when the scene is left mid-download.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void OnApplicationPause(bool f)
    {
        Dbg.Log("Download_Wait.OnApplication_Pasuse:" + f);
        // Only a resume (f is false) acts; going into the background does nothing here.
        if (f)
        {
            return;
        }

        // On returning from the background, the download is abandoned and the scene changes to the
        // title.
        TSingleton<SimpleSceneMgr>.Instance.pushNowAndChange((int)SCENE_ID.SCENE_TITLE, 0, 0L, 0L, SimpleSceneMgr.RENDITION.DEFAULT);
    }

    public override void notifyUpdateDisplay()
    {
        // Only maintenance mode reacts, by reopening the information web view.
        switch (m_mode)
        {
            case MODE.MAINTENANCE:
                onInfomationWeb();
                break;
        }
    }

    // 通信ボタン.
    public void onInfomationWeb()
    {
        switch (m_mode)
        {
            case MODE.MAINTENANCE:
                // In maintenance the web view is opened with an explicit Vector4 rectangle; other
                // modes use the default layout.
                TSingleton<WebMgr>.Instance.openWebInfo(true, false, new Vector4(0f, 0f, 100f, 120f));
                break;
            default:
                TSingleton<WebMgr>.Instance.openWebInfo(true, false);
                break;
        }
    }

    public void onCloseButton()
    {
        switch(m_mode)
        {
            case MODE.DEFAULT:
                // A non-null m_async_operation means a clear is already running, so repeated taps
                // don't start a second one.
                if (m_async_operation == null)
                {
                    StartCoroutine(clearCacheObject());
                }
                break;
            default:
                // Sound, movie and maintenance screens return to the scene that pushed them.
                TSingleton<SimpleSceneMgr>.Instance.pop(true);
                break;
        }
    }

    private IEnumerator clearCacheObject()
    {
        m_async_operation = ServiceLocator<FileLoader>.Instance.clearAllCache();
        // Waits one frame at a time until the cache-clear operation reports isDone.
        while (!m_async_operation.isDone)
        {
            yield return null;
        }
        m_async_operation = null;

        // After the cache is gone, assets are re-initialised with a CHANGE_SCENE request and the
        // game re-enters home through the ReLogin navigation.
        App.InitAssetsReqData reqData = new App.InitAssetsReqData();
        reqData.req_type = App.InitAssetsReqData.REQ_TYPE.CHANGE_SCENE;
        TMonoBehaviourSingleton<App>.Instance.initializeAssetsReq(reqData);
        TMonoBehaviourSingleton<App>.Instance.is_reinit_assets = false;

        TSingleton<GameMgr>.Instance.gotoHomeFromStart(Home.NaviBehaviourID.ReLogin);
    }

    // ダウンロード終了時のコールバック.
    // ダウンロード終了時に数秒間表示する必要があるので、
    // すぐにクローズ→コールバックでさらに繋いでおく
    void onDownloadComplete()
    {
        // Closing the web window here keeps it from covering the close button and the end belt.
        TSingleton<WebMgr>.Instance.closeWeb();
        m_close_button.SetActive(true);
    }

    /**
      * テロップ終了バンドの設定
      */
    private void setMessageBelt()
    {
        // Creates the belt under the centre anchor. The callback returns early when creation
        // yields null, leaving m_msg_belt null, and OnUpdate then never fires the completion
        // event.
        UIMgr.create2DAsync("Cmn_Belt", Global.getAnchor(Global.ANCHOR.C).transform, (GameObject go) =>
        {
            if (go == null)
            {
                return;
            }

            m_msg_belt = go.GetComponent<ui.cmn.CmnBeltWindow>();

            ui.common.AtlasSettings atlas_settings = go.GetComponentInChildren<ui.common.AtlasSettings>();
            // With atlas settings, the text is set only after the atlas and then the labels finish
            // loading. Without them, it is set straight away.
            if (atlas_settings != null)
            {
                atlas_settings.setAtlas(() =>
                {
                    ui.common.LabelSettings label_settings = go.GetComponentInChildren<ui.common.LabelSettings>();
                    if (label_settings != null)
                    {
                        label_settings.setLabel(() =>
                        {
                            if (m_msg_belt != null)
                            {
                                m_msg_belt.SetText(StaticStrTable.getString(StaticStrTable.MAIN_ID.INTRO, 0));
                                m_msg_belt.gameObject.SetActive(false);
                                OnDownloadCompleteFunc += dispFinBand;
                            }
                        });
                    }
                });
            }
            else
            {
                m_msg_belt.SetText(StaticStrTable.getString(StaticStrTable.MAIN_ID.INTRO, 0));
                m_msg_belt.gameObject.SetActive(false);
                OnDownloadCompleteFunc += dispFinBand;
            }
        }, null);
    }

    /**
      * 終了バンドを表示
      */
    private void dispFinBand()
    {
        if (m_msg_belt != null)
        {
            // In maintenance the belt stays hidden; only the sleep timeout is reset below.
            if (m_mode != MODE.MAINTENANCE)
            {
                m_msg_belt.gameObject.SetActive(true);
                m_msg_belt.GetComponent<Animation>().Play();

                // 切ってなかったら切ってあげる
                if (TSingleton<WebMgr>.Instance != null)
                {
                    // 通信ウィンドウ閉じておく.
                    TSingleton<WebMgr>.Instance.closeWeb();
                }
            }
        }

        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /**
     * DownloadFunctionの設定
      */
    private void createDownloadFunc()
    {
        // The page data (the mode the caller pushed) is cast straight to MODE; a value outside the enum matches no case and leaves
        // m_function null.
        m_mode = (MODE)TSingleton<SimpleSceneMgr>.Instance.nowPageData;
        switch(m_mode)
        {
            case MODE.DEFAULT:
                // DEFAULT relies on the constructor defaults, so both sound and movie downloads
                // start.
                m_function = new DownloadFunction(m_dl_info);
                break;
            case MODE.SOUND:
                m_function = new DownloadFunction(m_dl_info, true, false);
                break;
            case MODE.MOVIE:
                m_function = new DownloadFunction(m_dl_info, false, true);
                break;
            case MODE.MAINTENANCE:
                m_function = new DownloadMaintenanceFunction(m_mainte_info);
                break;
        }
    }

    private abstract class DownloadFunctionBase
    {
        abstract public void start();
        abstract public void update();
        abstract public bool isDownloadComplete();
    }

    /// <summary>
    /// Drives a progress bar (child "Anm_Bar") and a label from DownloadMgr progress. It finishes
    /// when unzipping, patching and FS work are all done.
    /// </summary>
    private class DownloadFunction : DownloadFunctionBase
    {
        protected GameObject obj;
        protected Transform dl_bar;
        protected UILabel dl_text;

        protected int? syncId = null;

        protected bool is_sound = true;
        protected bool is_movie = true;

        public DownloadFunction(GameObject a_obj, bool p_sound = true, bool p_movie = true)
        {
            obj = a_obj;
            is_sound = p_sound;
            is_movie = p_movie;
        }

        public override void start()
        {
            obj.SetActive(true);

            // Children are looked up lazily and cached, so calling start() again doesn't repeat
            // the search.
            if (dl_bar == null)
            {
                dl_bar = obj.transform.FindChild("Anm_Bar");
            }

            if (dl_text == null)
            {
                dl_text = obj.GetComponentInChildren<UILabel>();
            }

            if (is_sound)
            {
                ServiceLocator<SoundMgr>.Instance.startSoundCpkDownload();
            }

            if (is_movie)
            {
                TSingleton<MovieMgr>.Instance.download();
            }
        }

        public override void update()
        {
            if (dl_bar != null)
            {
                float dl_bar_ratio = getProgress();
                // The bar tracks progress only while unzipping and below 1. Otherwise it is drawn
                // full and the label switches to a processing or finished message.
                if (dl_bar_ratio < 1f && TSingleton<DownloadMgr>.Instance.IsUnZip)
                {
                    dl_bar.localScale = new Vector3(dl_bar_ratio, 1f, 1f);

                    if (dl_text != null)
                    {
                        // The percentage is truncated, not rounded: a ratio of 0.457 gives 45.
                        int per = (int)(dl_bar_ratio * 100f);
                        dl_text.text = StaticStrTable.format(StaticStrTable.MAIN_ID.DOWNLOAD, 0) + StaticStrTable.format(StaticStrTable.MAIN_ID.DOWNLOAD, 0, 1, per);
                    }
                }
                else
                {
                    dl_bar.localScale = Vector3.one;

                    if (dl_text != null)
                    {
                        // syncId starts null, so this message appears only once an id is set and
                        // FS has not finished it.
                        if (syncId != null && !FS.IsComplete(syncId.Value))
                        {
                            dl_text.text = FS.GetProcessText(StaticStrTable.getString(StaticStrTable.MAIN_ID.DOWNLOAD, 3));
                        }
                        else
                        {
                            dl_text.text = StaticStrTable.format(StaticStrTable.MAIN_ID.DOWNLOAD, 0, 3);
                        }
                    }
                }

                // Hides the progress widget once everything is complete.
                obj.SetActive(!isDownloadComplete());
            }
        }

        private float getProgress()
        {
            return TSingleton<DownloadMgr>.Instance.getProgress();
        }

        public override bool isDownloadComplete()
        {
            DownloadMgr dl_mgr = TSingleton<DownloadMgr>.Instance;
            PatchSystem patch_system = ServiceLocator<PatchSystem>.Instance;
            // Starts true, and each manager that exists adds its condition. A missing DownloadMgr
            // or PatchSystem is skipped rather than blocking completion.
            bool ret = true;
            if (dl_mgr != null)
            {
                ret = ret && !dl_mgr.IsUnZip;
            }
            if (patch_system != null)
            {
                ret = ret && patch_system.isUpdateCompleted();
            }
            return ret && FS.IsAllComplete();
        }
    }

    /// <summary>
    /// Shows a fixed maintenance label and reports completion immediately, so the close button
    /// appears as soon as the belt is ready.
    /// </summary>
    private class DownloadMaintenanceFunction : DownloadFunctionBase
    {
        private GameObject obj;
        private UILabel mainte_text;

        public DownloadMaintenanceFunction(GameObject a_obj)
        {
            obj = a_obj;
        }

        public override void start()
        {
            obj.SetActive(true);

            if (mainte_text == null)
            {
                mainte_text = obj.GetComponentInChildren<UILabel>();
                // Set once, together with the first label lookup.
                mainte_text.text = StaticStrTable.format(StaticStrTable.MAIN_ID.DOWNLOAD, 0, 4);
            }
        }

        public override void update()
        {
        }

        public override bool isDownloadComplete()
        {
            return true;
        }
    }
}
