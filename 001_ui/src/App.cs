/*
 * App is the scene-wide singleton that brings up the game's manager singletons and then drives
 * them every frame. initialize runs first and sets up most managers in a fixed order, stopping at
 * the first that reports false. lateinitialize then adds sound and movie, and only when both flags
 * are set do update and fixupdate tick the managers. initializeAssets reloads tables and data,
 * holding the state at NONE until DataContainer reports back, then sets COMPLETE and fires the
 * queued callbacks once. Scene-change requests queue through initializeAssetsReq and are batched
 * into one reload by notifyChangeScene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class App : TMonoBehaviourSingleton<App>
{
        /// <summary>
        /// Bit flags kept in m_device_init_flags; ALPHA_FILL (bit 0, value 1) is set when an
        /// enabled row of the device init table matches this device.
        /// </summary>
        public enum DEVICE_INIT_FLAG_BITS
        {
                ALPHA_FILL = 1 << 0
        }
        /// <summary>
        /// Progress of asset initialization: NONE while a reload runs, STARTUP after initialize,
        /// COMPLETE once DataContainer has signalled the end of initializeAssets.
        /// </summary>
        public enum INITASSETS_STATE
        {
                NONE,
                STARTUP,
                COMPLETE
        }
        /// <summary>
        /// Set only at the end of a fully successful initialize; together with m_late_initialized
        /// it gates update and fixupdate, which do nothing until both are true.
        /// </summary>
        private bool m_initialized;
        private bool m_late_initialized;
        private INITASSETS_STATE m_initassets_state = INITASSETS_STATE.NONE;
        /// <summary>
        /// Real time at the end of the last LateUpdate, or at Start for the first frame, used by
        /// getRealElapsedTime to measure one frame.
        /// </summary>
        private float m_last_time;
        private int m_device_init_flags;
        /// <summary>
        /// Last pause state forwarded to the managers; while true, update and fixupdate skip all
        /// work.
        /// </summary>
        private bool m_pause_status;

        /// <summary>
        /// Added to m_timescale_game by the timescale getter, so it acts as an offset rather than a
        /// multiplier.
        /// </summary>
        public float battle_timescale_game;

        /// <summary>
        /// Set while a patch download is running; whoever next requests an asset
        /// initialization clears it, so the new assets are loaded once.
        /// </summary>
        public bool is_reinit_assets;

        /// <summary>
        /// Set while a patch download is needed; banners are not shown meanwhile.
        /// </summary>
        public bool is_hide_banner;



        private bool m_battle_autoplay;
        private float m_timescale_game = 1f;

        /// <summary>
        /// Callbacks waiting for the current asset initialization; invoked and cleared once in
        /// initializeAssetsEndCB, and dropped without firing at the end of initialize.
        /// </summary>
        private event System.Action m_initialize_assets_e_cbev;

        public INITASSETS_STATE INITASSTES_STATE
        {
                get { return m_initassets_state; }
        }
        // The scene manager reads the same state as a preparing step.
        public enum PREPARING_STEP { NONE, STARTUP, COMPLETE }
        /// <summary>
        /// Same backing state as INITASSTES_STATE, exposed under a second name.
        /// </summary>
        public INITASSETS_STATE nowStep { get { return m_initassets_state; } }

        public bool battle_autoplay
        {
                get { return m_battle_autoplay; }
                set { m_battle_autoplay = value; }
        }

        /// <summary>
        /// Reading returns the sum of both scales; game scale 1 with battle offset 0.5 gives 1.5.
        /// Writing sets only the game part, so the value read back differs from the value written
        /// whenever battle_timescale_game is not zero.
        /// </summary>
        public float timescale
        {
                get { return m_timescale_game + battle_timescale_game; }
                set { m_timescale_game = value; }
        }

        public float timescale_game
        {
                get { return m_timescale_game; }
        }

        public int device_init_flags
        {
                get { return m_device_init_flags; }
        }

        // Use this for initialization
        protected override void Awake ()
        {
                base.Awake ();
        }

        void Start ()
        {
                // 現在時間を覚えておく
                m_last_time = Time.realtimeSinceStartup;

                // vSync is turned off (0), which in Unity lets a target frame rate take effect
                // instead of the display refresh rate.
                QualitySettings.vSyncCount = 0;

                // フレームレートを30fpsに固定
                Global.TARGET_FRAME_RATE = 30;
        }
	
        // Update is called once per frame
        void Update ()
        {
                update ();
        }

        void FixUpdate ()
        {
                fixupdate ();
        }

        void FixedUpdate ()
        {
                fixupdate ();
        }

        /// <summary>
        /// LateUpdate runs after every Update in the frame, so refreshing m_last_time after
        /// lateupdate makes the next frame's getRealElapsedTime cover one frame of real time.
        /// </summary>
        void LateUpdate ()
        {
                lateupdate ();

                // 前回の時間を更新
                m_last_time = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Managers are released before the base class teardown runs.
        /// </summary>
        protected override void OnDestroy ()
        {
                release ();

                base.OnDestroy ();
        }

        void OnApplicationPause (bool pauseStatus)
        {
                Dbg.Log ("App.OnApplication_Pause:" + pauseStatus);

                // A repeated notification with an unchanged state is ignored, so each manager sees
                // each change once.
                if (m_pause_status == pauseStatus) {
                        Dbg.Log ("App.OnApplication_Pause: m_pause_status == pauseStatus");
                        return;
                }
                m_pause_status = pauseStatus;

                // Each manager is null-checked because a pause can arrive before that manager
                // exists.
                if (TSingleton<HttpMgr>.instance != null)
                        TSingleton<HttpMgr>.instance.OnApplicationPause (pauseStatus);

                if (TMonoBehaviourSingleton<GALBELIAMgr>.instance != null) {
                        TMonoBehaviourSingleton<GALBELIAMgr>.instance.OnApplicationPause (pauseStatus);
                }

                if (TSingleton<WebMgr>.instance != null)
                        TSingleton<WebMgr>.instance.OnApplicationPause (pauseStatus);
        }

        /// <summary>
        /// Returns false at the first manager whose initialize reports false. Managers set up
        /// before it stay set up and m_initialized stays false, so a later call runs the sequence
        /// again from the start. CardMgr and CardWarehouseMgr are initialized on every call, even
        /// after a successful one, because they run before the early return.
        /// </summary>
        public bool initialize ()
        {
                if (TSingleton<CardMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! CardMgr::initialize");
                        return false;
                }

                if (TSingleton<CardWarehouseMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! CardWarehouseMgr::initialize");
                        return false;
                }

                if (m_initialized == true)
                        return true;

                if (ServiceLocator<FileLoader>.instance.initialize () == false)
                        return false;

                if (TSingleton<GameMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! GameMgr::initialize");
                        return false;
                }

                // The string tables, EffectMgr, SettingsMgr and IgnoreUpdateSetting report through
                // callbacks. A false result from any of them is only logged and never makes
                // initialize return false.
                StaticStrTable.initialize (Global.LANGUAGE.JP, (_b) => {
                        if (_b == false) {
                                Dbg.LogError ("failed! StaticStrTable::initialize");
                                return;
                        }
                });

                StrTable.initialize (Global.LANGUAGE.JP, (_b) => {
                        if (_b == false) {
                                Dbg.LogError ("failed! StrTable::initialize");
                                return;
                        }
                });

                if (TSingleton<PreloadAssetsMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! PreloadAssetsMgr::initialize");
                        return false;
                }

                // scene
                if (TSingleton<ScreenEffectMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! ScreenEffectMgr::initialize");
                        return false;
                }

                if (TSingleton<PopupUIMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! PopupUIMgr::initialize");
                        return false;
                }

                if (TSingleton<DialogMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! DialogMgr::initialize");
                        return false;
                }

                if (TSingleton<WindowMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! WindowMgr::initialize");
                        return false;
                }

                if (TSingleton<InputMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! InputMgr::initialize");
                        return false;
                }
            
                if (TSingleton<scene.SimpleSceneMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! SimpleSceneMgr::initialize");
                        return false;
                }

                TSingleton<EffectMgr>.ins.initialize ((_b) => {
                        if (_b == false) {
                                Dbg.LogError ("failed! EffectMgr::initialize");
                                return;
                        }
                });

                // preload effect
                TSingleton<InputMgr>.instance.loadEffect ();

                // The Advertise scene is loaded additively only after settings have loaded
                // successfully.
                TSingleton<SettingsMgr>.ins.initialize ((_b) => {
                        if (_b == false) {
                                Dbg.LogError ("failed! SettingsMgr::initialize");
                                return;
                        }
                        UnityEngine.SceneManagement.SceneManager.LoadScene ("Advertise", UnityEngine.SceneManagement.LoadSceneMode.Additive);
                });

                if (TSingleton<ScriptorMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! ScriptorMgr::initialize");
                        return false;
                }

                if (TSingleton<WebMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! WebMgr::initialize");
                        return false;
                }

                if (TSingleton<ReviewMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! ReviewMgr::initialize");
                        return false;
                }

                if (TSingleton<SaveDataMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! SaveDataMgr::initialize");
                        return false;
                }

                if (TSingleton<DownloadMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! DownloadMgr::initialize");
                        return false;
                }

                if (TSingleton<KPIMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! KPIMgr::initialize");
                        return false;
                }

                if (TSingleton<CPKMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! CPKMgr::initialize");
                        return false;
                }

                // The push notice service is only requested when the galbelia user setting is off; if
                // it is missing this is logged but is not treated as an init failure.
                if (!TSingleton<SettingsMgr>.ins.settings.galbelia) 
                {
                        if (ServiceLocator<AmbPushNotice>.instance == null)
                        {
                                Dbg.LogError ("failed! AmbPushNotice::createInstance");
                        }
                }
           
                if (TSingleton<CardClMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! CardClMgr::initialize");
                        return false;
                }
                
                if (TSingleton<QuestGuideMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! QuestGuideMgr::initialize");
                        return false;
                }

                if (TSingleton<HonorMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! HonorMgr::initialize");
                        return false;
                }

                TSingleton<IgnoreUpdateSetting>.ins.initialize (_b => {
                        if (_b == false) {
                                Dbg.LogError ("failed! IgnoreUpdateSetting::initialize");
                                return;
                        }
                });

                // initializeDevice loads the device table asynchronously, so its flags and any
                // alpha fill arrive after initialize returns.
                initializeDevice (); 
                initializeRhymeFx ();

                // Reached only when every checked step succeeded. Any callbacks queued before this
                // point are discarded without being called.
                m_initassets_state = INITASSETS_STATE.STARTUP;
                m_initialize_assets_e_cbev = null;

                // Autoplay is switched off on each successful full initialize.
                this.battle_autoplay = false;

                m_initialized = true;

                return true;
        }

        /// <summary>
        /// Needs a prior successful initialize, otherwise returns false. A SoundMgr failure returns
        /// false and leaves m_late_initialized unset, so per-frame updates stay off and the call
        /// can be retried. A MovieMgr failure is only logged.
        /// </summary>
        public bool lateinitialize ()
        {
                if (m_initialized == false) {
                        return false;
                }

                if (m_late_initialized) {
                        return true;
                }

                if (ServiceLocator<SoundMgr>.instance.initialize () == false) {
                        Dbg.LogError ("failed! SoundMgr::initialize");
                        return false;
                }

                if (TSingleton<MovieMgr>.ins.initialize () == false) {
                        Dbg.LogError ("failed! MovieMgr::initialize");
                }
                m_late_initialized = true;

                return true;
        }

        /// <summary>
        /// Sets the state to NONE first, so readers of INITASSTES_STATE or nowStep see the reload
        /// as in progress until initializeAssetsEndCB sets COMPLETE. Always returns true; actual
        /// completion is reported only through the callback event.
        /// </summary>
        public bool initializeAssets ()
        {
                m_initassets_state = INITASSETS_STATE.NONE;


                StrTable.initialize (Global.LANGUAGE.JP, (_b) => {
                        if (_b == false) {
                                Dbg.LogError ("failed! StrTable::initialize");
                                return;
                        }
                });

                TSingleton<IgnoreUpdateSetting>.instance.initialize (null);

                initializeDevice ();
                TSingleton<PreloadAssetsMgr>.instance.initialize ();
                TSingleton<EffectMgr>.instance.initialize (null);
                // When instance is null, NPCEventMgr is reached through ins instead; later reloads
                // reuse the existing instance.
                if (TSingleton<NPCEventMgr>.instance == null) {
                        TSingleton<NPCEventMgr>.ins.initialize ();
                } else { 
                        TSingleton<NPCEventMgr>.instance.initialize ();
                }
                TSingleton<WebMgr>.instance.reinitialize ();

                // Removing before adding keeps a single subscription of initializeAssetsEndCB
                // however many reloads run, so the waiting callbacks fire once per DataContainer
                // completion.
                DataContainer.m_initialize_e_cbev -= initializeAssetsEndCB;
                DataContainer.m_initialize_e_cbev += initializeAssetsEndCB;
                DataContainer.Initialize ();

                return true;
        }

        /// <summary>
        /// The callback joins any already waiting, so overlapping requests all fire on the next
        /// completion. A null _cb adds nothing.
        /// </summary>
        public bool initializeAssets (System.Action _cb)
        {
                m_initialize_assets_e_cbev += _cb;
                return initializeAssets ();
        }


        /// <summary>
        /// Pending asset-initialization requests, held until notifyChangeScene processes them.
        /// </summary>
        private List<InitAssetsReqData> m_initassetsreq_list = new List<InitAssetsReqData> ();
        public class InitAssetsReqData
        {
                public enum REQ_TYPE
                {
                        CHANGE_SCENE,
                }
                public REQ_TYPE req_type;
                public System.Action e_cb;
        }

        /// <summary>
        /// Null requests are ignored. Others are only queued; no reload starts until
        /// notifyChangeScene runs.
        /// </summary>
        public void initializeAssetsReq (InitAssetsReqData _data)
        {
                if (_data == null)
                        return;

                m_initassetsreq_list.Add (_data);
        }


        /// <summary>
        /// Each manager is shut down only if it exists. FileLoader, WebMgr, ReviewMgr, KPIMgr,
        /// QuestGuideMgr, MovieMgr, SoundMgr and CPKMgr are also deleted; the rest are only
        /// released.
        /// </summary>
        public void release ()
        {
                if (ServiceLocator<FileLoader>.instance != null) {
                        ServiceLocator<FileLoader>.instance.finalize ();
                        ServiceLocator<FileLoader>.delete ();
                }

                if (TSingleton<GameMgr>.instance != null)
                        TSingleton<GameMgr>.instance.release ();
                if (TSingleton<PreloadAssetsMgr>.instance != null)
                        TSingleton<PreloadAssetsMgr>.instance.release ();
                if (TSingleton<ScreenEffectMgr>.instance != null)
                        TSingleton<ScreenEffectMgr>.instance.release ();
                if (TSingleton<ScriptorMgr>.instance != null)
                        TSingleton<ScriptorMgr>.instance.release ();
                if (TSingleton<NPCEventMgr>.instance != null)
                        TSingleton<NPCEventMgr>.instance.release ();
                if (TSingleton<DialogMgr>.instance != null)
                        TSingleton<DialogMgr>.instance.release ();
                if (TSingleton<WindowMgr>.instance != null)
                        TSingleton<WindowMgr>.instance.release ();
                if (TSingleton<WebMgr>.instance != null) {
                        TSingleton<WebMgr>.instance.release ();
                        TSingleton<WebMgr>.delete ();
                }
                if (TSingleton<ReviewMgr>.instance != null) {
                        TSingleton<ReviewMgr>.instance.release ();
                        TSingleton<ReviewMgr>.delete ();
                }
                if (TSingleton<KPIMgr>.instance != null) {
                        TSingleton<KPIMgr>.instance.release ();
                        TSingleton<KPIMgr>.delete ();
                }

                if (TSingleton<QuestGuideMgr>.instance != null) {
                        TSingleton<QuestGuideMgr>.instance.release ();
                        TSingleton<QuestGuideMgr>.delete ();
                }

                if (TSingleton<MovieMgr>.instance != null) {
                        TSingleton<MovieMgr>.instance.release ();
                        TSingleton<MovieMgr>.delete ();
                }

                if (ServiceLocator<SoundMgr>.instance != null) {
                        ServiceLocator<SoundMgr>.instance.finalize ();
                        ServiceLocator<SoundMgr>.delete ();
                }

                if (TSingleton<CPKMgr>.instance != null) {
                        TSingleton<CPKMgr>.instance.release ();
                        TSingleton<CPKMgr>.delete ();
                }
        }

        /// <summary>
        /// Unity's scaled frame delta; unlike getRealElapsedTime, it does not apply App's
        /// timescale.
        /// </summary>
        public float getElapsedTime ()
        {
                return Time.deltaTime;
        }

        /// <summary>
        /// Real seconds since the last LateUpdate, multiplied by timescale. For example, 0.04 s
        /// elapsed with game scale 1 and battle offset 0.5 gives 0.06. Because it reads
        /// realtimeSinceStartup, Unity's Time.timeScale does not affect it.
        /// </summary>
        public float getRealElapsedTime ()
        {
                return (Time.realtimeSinceStartup - m_last_time) * this.timescale;
        }

        // private
        void initializeAssetsEndCB ()
        {
                // Completion handler subscribed to DataContainer. It marks the assets ready, then
                // calls and clears the waiting callbacks so each fires once.
                m_initassets_state = INITASSETS_STATE.COMPLETE;
                if (m_initialize_assets_e_cbev != null) {
                        m_initialize_assets_e_cbev ();	// 完了コールバック
                        m_initialize_assets_e_cbev = null;
                }
        }

        /// <summary>
        /// Moves every CHANGE_SCENE request out of the queue in order and merges its callback into
        /// the completion event, then starts one reload for all of them. For example, three queued
        /// requests give one initializeAssets call and three callbacks on completion. If nothing
        /// matches, no reload starts.
        /// </summary>
        public void notifyChangeScene ()
        {
                if (m_initassetsreq_list.Count > 0) {
                        List<InitAssetsReqData> be_sceneinit_list = new List<InitAssetsReqData> ();

                        int idx = 0;
                        // The index advances only when nothing was removed, because RemoveAt
                        // shifts the next item into the current slot.
                        while (idx < m_initassetsreq_list.Count) {
                                InitAssetsReqData data = m_initassetsreq_list [idx];
                                if (data.req_type == InitAssetsReqData.REQ_TYPE.CHANGE_SCENE) {
                                        be_sceneinit_list.Add (data);
                                        m_initassetsreq_list.RemoveAt (idx);
                                        continue;
                                }
                                idx++;
                        }
                        if (be_sceneinit_list.Count > 0) {
                                while (be_sceneinit_list.Count > 0) {
                                        m_initialize_assets_e_cbev += be_sceneinit_list [0].e_cb;
                                        be_sceneinit_list.RemoveAt (0);
                                }
                                initializeAssets ();
                        }
                }
        }

        static readonly string DEVICE_INIT_TEXT_NAME = "settings/android_device_init";

        /// <summary>
        /// Reads the device table as comma-separated rows of a model name and an enable flag. A row
        /// applies when its model is not empty, does not start with '#', and equals the start of
        /// SystemInfo.deviceModel over the model's length, so a row "ABC" matches a device "ABC-1".
        /// Any enabled matching row sets ALPHA_FILL, and a later disabled row does not clear it.
        /// </summary>
        void _initializeDevice (TextAsset _text_asset)
        {
                // Flags start cleared so each load reflects only the current table. If the asset
                // cannot be parsed they stay zero and no alpha fill happens.
                m_device_init_flags = 0;

                CSV csv = new CSV ();
                if (!csv.setData (_text_asset, ','))
                        return;
                while (!csv.isLineEnd()) {
                        var model = csv.popString (string.Empty);
                        if (model.CompareTo (string.Empty) != 0 && model [0] != '#' && string.Compare (SystemInfo.deviceModel, 0, model, 0, model.Length) == 0) {
                                // モデルが一致
                                bool is_enable = csv.popBool (false);
                                if (is_enable)
                                        m_device_init_flags |= (int)DEVICE_INIT_FLAG_BITS.ALPHA_FILL;
                        }
                        csv.nextLine ();
                }

                // Alpha fill is applied once per table load, after all rows have been read.
                if ((m_device_init_flags & (int)DEVICE_INIT_FLAG_BITS.ALPHA_FILL) != 0) {
                        TSingleton<ScreenEffectMgr>.instance.alphaFill ();
                }
        }


        /// <summary>
        /// The load is asynchronous. When no asset comes back, the callback returns early and the
        /// previous flags are left in place.
        /// </summary>
        void initializeDevice ()
        {
                // 各デバイスの初期化用
                if (string.IsNullOrEmpty (DEVICE_INIT_TEXT_NAME))
                        return;
                ServiceLocator<FileLoader>.instance.loadAsync (DEVICE_INIT_TEXT_NAME, (_key, _obj) => {
                        if (_obj == null)
                                return;
                        _initializeDevice ((_obj as TextAsset));
                });
        }

        // sqmkを実行中はCameraMgrからカメラを取得できないようなのでここで設定する
        void initializeRhymeFx()
        {
            // Installed once at startup; while galbelia is running the camera cannot be taken from
            // CameraMgr, so the lookup goes by object name instead.
            rhyme.TransformModifierBase.GetTargetCamera = rhymeFxGetTargetCameraCB;
        }

        /// <summary>
        /// Looks up the object named "Main Camera" and returns its Camera. If there is no such
        /// object, or it has no Camera component, the library's default lookup is used.
        /// </summary>
        public static Camera rhymeFxGetTargetCameraCB(rhyme.TransformModifierBase tmod)
        {
            GameObject go = GameObject.Find ("Main Camera");
            if (go != null)
            {
                Camera cam = go.GetComponent<Camera> ();
                if (cam != null)
                    return cam;
            }
            return rhyme.TransformModifierBase.DefaultGetTargetCamera(tmod);
        }

        /// <summary>
        /// Runs only after both init phases and while not paused. Manager instances are fetched
        /// once per frame and each is updated only if it exists. BattlesvMgr, PvPsvMgr and
        /// CameraMgr are read through instanceNoCreate.
        /// </summary>
        void update ()
        {
                if (!m_initialized)
                        return;
                if (!m_late_initialized)
                        return;
                if (m_pause_status)
                        return;

                HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
                EffectMgr effect_mgr = TSingleton<EffectMgr>.instance;
                ScreenEffectMgr screen_effect_mgr = TSingleton<ScreenEffectMgr>.instance;
                scene.SimpleSceneMgr scene_mgr = TSingleton<scene.SimpleSceneMgr>.instance;
                InputMgr input_mgr = TSingleton<InputMgr>.instance;
                ScriptorMgr scriptor_mgr = TSingleton<ScriptorMgr>.instance;
                NPCEventMgr npc_event_mgr = TSingleton<NPCEventMgr>.instance;
                PopupUIMgr popup_ui_mgr = TSingleton<PopupUIMgr>.instance;
                DialogMgr dialog_mgr = TSingleton<DialogMgr>.instance;
                WindowMgr window_mgr = TSingleton<WindowMgr>.instance;
                CPKMgr cpk_mgr = TSingleton<CPKMgr>.instance;
                DownloadMgr download_mgr = TSingleton<DownloadMgr>.instance;
                MovieMgr movie_mgr = TSingleton<MovieMgr>.instance;
                battle.BattleMgr battle_mgr = TSingleton<battle.BattleMgr>.instance;
                TeamBtMgr team_bt_mgr = TSingleton<TeamBtMgr>.instance;
                BattlesvMgr battlesv_mgr = TSingleton<BattlesvMgr>.instanceNoCreate;
                PvPsvMgr pvpsv_mgr = TSingleton<PvPsvMgr>.instanceNoCreate;
                CameraMgr camera_mgr = TSingleton<CameraMgr>.instanceNoCreate;
                QuestGuideMgr quest_guide_mgr = TSingleton<QuestGuideMgr>.instance;
                HonorMgr honor_mgr = TSingleton<HonorMgr>.instance;

                float elapsed_time = getElapsedTime ();
                float real_elapsed_time = getRealElapsedTime ();

                // Managers update in this order each frame: network and servers, effects, scene,
                // input, scripts, UI layers, downloads, movies, battles, camera and guides. If one
                // throws, the managers after it are skipped for this frame.
                try {
                        if (http_mgr != null)
                                http_mgr.update ();
                        if (battlesv_mgr != null)
                                battlesv_mgr.Update ();
                        if (pvpsv_mgr != null)
                                pvpsv_mgr.Update ();
                        if (effect_mgr != null)
                                effect_mgr.update (elapsed_time, real_elapsed_time);
                        if (screen_effect_mgr != null)
                                screen_effect_mgr.update (elapsed_time, real_elapsed_time);
                        if (scene_mgr != null)
                                scene_mgr.update ();
                        if (input_mgr != null)
                                input_mgr.update ();
                        if (cpk_mgr != null)
                                cpk_mgr.update ();
                        if (scriptor_mgr != null)
                                scriptor_mgr.update (elapsed_time, real_elapsed_time);
                        if (npc_event_mgr != null)
                                npc_event_mgr.update ();
                        if (popup_ui_mgr != null)
                                popup_ui_mgr.update ();
                        if (dialog_mgr != null)
                                dialog_mgr.update ();
                        if (window_mgr != null)
                                window_mgr.update ();
                        if (download_mgr != null)
                                download_mgr.update ();
                        if (movie_mgr != null)
                                movie_mgr.update ();
                        if (battle_mgr != null)
                                battle_mgr.update (elapsed_time, real_elapsed_time);
                        if (team_bt_mgr != null)
                                team_bt_mgr.Update ();
                        if (camera_mgr != null)
                                camera_mgr.update (elapsed_time, real_elapsed_time);
                        if (quest_guide_mgr != null)
                                quest_guide_mgr.update ();
                        if (honor_mgr != null)
                                honor_mgr.update ();
                } catch (System.Exception e) {
                        // On any exception, pending HTTP work is force-released, screen effects
                        // are cleared and a system error dialog (SYSTEM message 999) opens.
                        // Updates resume on the next frame.
                        Dbg.LogError ("Catched Exception in app_update: " + e);
                        Dbg.LogError (e.StackTrace);
                        if (http_mgr != null)
                                http_mgr.forced_release ();
                        if (screen_effect_mgr != null)
                                screen_effect_mgr.clear ();
                        if (scene_mgr != null)
                                scene_mgr.openErrorDialog (StaticStrTable.format (StaticStrTable.MAIN_ID.SYSTEM, 999, 0));
                }
        }

        /// <summary>
        /// Called from both FixUpdate and FixedUpdate. Only InputMgr gets a fixed-step update, with
        /// the same error recovery as update.
        /// </summary>
        void fixupdate ()
        {
                if (!m_initialized)
                        return;
                if (!m_late_initialized)
                        return;
                if (m_pause_status)
                        return;

                try {
                        InputMgr input_mgr = TSingleton<InputMgr>.instance;
                        if (input_mgr != null)
                                input_mgr.fixupdate ();
                } catch (System.Exception e) {
                        Dbg.LogError ("Catched Exception in app_fixed_update: " + e.Message);
                        HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
                        scene.SimpleSceneMgr scene_mgr = TSingleton<scene.SimpleSceneMgr>.instance;
                        ScreenEffectMgr screen_effect_mgr = TSingleton<ScreenEffectMgr>.instance;
                        if (http_mgr != null)
                                http_mgr.forced_release ();
                        if (screen_effect_mgr != null)
                                screen_effect_mgr.clear ();
                        if (scene_mgr != null)
                                scene_mgr.openErrorDialog (StaticStrTable.format (StaticStrTable.MAIN_ID.SYSTEM, 999, 0));
                }
        }

        /// <summary>
        /// Applies the same init guards as update but does no work.
        /// </summary>
        void lateupdate ()
        {
                if (!m_initialized)
                        return;
                if (!m_late_initialized)
                        return;
        }

}
