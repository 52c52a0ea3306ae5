/*
 * Drives one Live2D character in a Unity scene: it asynchronously loads the character's model
 * description, model data, textures, expressions, physics, pose and voice bank, then updates and
 * draws the model every frame. Each async loader sets one flag in m_complete_params. Update,
 * OnRenderObject and the motion starters wait until all flags are set, and a motion request made
 * before then is held in m_wait_play_data and replayed by Update. Each frame, updateModel layers
 * motion, eye blink, expression, drag, idle sway, device tilt, physics, lip sync and pose onto the
 * model parameters, and draw maps the model into the attached mesh's bounds. Motions flow from
 * startRandomMotion through the joinMotion coroutine into startMotion, which also opens the
 * message window, starts voice and runs scripts. Release (also run from OnDisable) undoes
 * everything Initialize set up.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using live2d;
using live2d.framework;
using ui.common;

/// <summary>
/// ユーザーが実際に使用するモデルの実装クラス<br>
/// モデル生成、機能コンポーネント生成、更新処理とレンダリングの呼び出しを行う。
/// </summary>
public class LAppModel : BaseModelUnity
{
    /// <summary>
    /// Record of one loaded texture, kept in m_image_assets so Release can hand each object to
    /// Resources.UnloadAsset; only Texture entries are ever added.
    /// </summary>
    private struct AssetInfo
    {
        public AssetBundleDef.RESOURCE_TYPE type;   // リソースタイプ
        public string name;                 // ファイル名
        public UnityEngine.Object obj; // リソース

        public AssetInfo(AssetBundleDef.RESOURCE_TYPE _type, string _name, UnityEngine.Object _obj)
        {
            type = _type;
            name = _name;
            obj = _obj;
        }
    }

    /// <summary>
    /// One flag per asynchronous load part. Because this is a struct, the setters only take effect
    /// when called directly on the m_complete_params field; calling them on a copied local would
    /// change only the copy.
    /// </summary>
    private struct CompleteLive2DParam
    {
        public bool m_model;
        public bool m_tex;
        public bool m_expression;
        public bool m_pose;
        public bool m_physics;
        public bool m_voice;

        public CompleteLive2DParam(bool _model, bool _tex, bool _exp, bool _pose, bool _phyz, bool _voice)
        {
            m_model = _model;
            m_tex = _tex;
            m_expression = _exp;
            m_pose = _pose;
            m_physics = _phyz;
            m_voice = _voice;
        }

        public void setModelParamComplete(bool _complete)
        {
            m_model = _complete;
        }

        public void setTextureComplete(bool _complete)
        {
            m_tex = _complete;
        }

        public void setExpressionComplete(bool _complete)
        {
            m_expression = _complete;
        }

        public void setPoseComplete(bool _complete)
        {
            m_pose = _complete;
        }

        public void setPhysicsComplete(bool _complete)
        {
            m_physics = _complete;
        }

        public void setVoiceComplete(bool _complete)
        {
            m_voice = _complete;
        }

        public bool isComplete()
        {
            // Because == binds tighter than &&, the last term reads as m_voice == true, so the
            // result is true only when all six flags are true.
            bool complete = true;
            return m_model && m_tex && m_expression && m_pose && m_physics && m_voice == complete;
        }
    }

    /// <summary>
    /// A motion request made while loading is unfinished. number -1 means "pick at random"
    /// (startRandomMotion), and is_motion_only selects startMotionOnly.
    /// </summary>
    class PlayData
    {
        public string motion_name;
        public int number;
        public int priority;
        public bool is_motion_only;
    }

    /// <summary>
    /// Camera values read from the model json's camera section; any key that is missing keeps its
    /// default (zero position, zero size).
    /// </summary>
    public class CameraSettings
    {
        public Vector3 position = Vector3.zero;
        public float size;
    }

    /// <summary>
    /// 読み込みリソース定数
    /// </summary>
    private static readonly string LIVE2D_UI_BOUNDS = "Live2D_Bounds";
    /// <summary>
    /// The folder name fills both slots, so folder "abc" gives "Live2D/abc/abc.model.json".
    /// </summary>
    private static readonly string NAVI_FILE_PATH_FORMAT = "Live2D/{0}/{1}.model.json";
    /// <summary>
    /// The voice bank name comes from NaviType, so navi type 3 binds "cv_navi_3.cpk"; Release
    /// unbinds the same name.
    /// </summary>
    private static readonly string VOICE_FILE_NAME_FORMAT = "cv_navi_{0}.cpk";

    /// <summary>
    /// Seconds that a fully shown message must stay on screen before isMsgWindowDispEnd lets
    /// another motion start.
    /// </summary>
    static readonly float MSG_WINDOW_DISP_END_WAIT = 5.0f;   // メッセージ表示完了後の待ち時間

    [SerializeField]
    private LAppInputForNGUI m_input_obj;
    [SerializeField]
    private MessageWindowBase m_message_window;

    /// <summary>
    /// Textures loaded for the current model; Release unloads and clears them, and the count is
    /// compared to the texture list to detect when loading is complete.
    /// </summary>
    private List<AssetInfo> m_image_assets = new List<AssetInfo>();

    /// <summary>
    /// When set, load parses this asset instead of fetching a path; setModelJsonText fills it, and
    /// falls back to defaultJson after a failed retry.
    /// </summary>
    public TextAsset modelJson;
    public TextAsset defaultJson;

    /// <summary>
    /// Negative values (the preview Initialize uses -1) mean no voice bank is bound and no navi
    /// comments are looked up.
    /// </summary>
    private int m_navi_type;
    public int NaviType
    {
        get
        {
            return this.m_navi_type;
        }
        set
        {
            m_navi_type = value;
        }
    }      // ナビアイコン番号

    /// <summary>
    /// Mesh bounds taken at Initialize; draw scales the model to half their x and z size.
    /// </summary>
    private Bounds m_bounds;
    private LAppView m_view;

    private Material m_mt_hit_area;

    private ModelSetting m_model_setting;
    private AudioSource m_as_voice;
    private SoundData2D m_sound2d;
    private System.Random m_rand = new System.Random();

    private CompleteLive2DParam m_complete_params;

    /// <summary>
    /// Only the first request made during loading is kept; later ones are dropped until Update
    /// replays and clears it.
    /// </summary>
    private PlayData m_wait_play_data = null;
    private CameraSettings m_camera_settings;

    /// <summary>
    /// Per-frame step of the lip-sync mouth value; its sign flips at 0 and 1 to make a triangle
    /// wave.
    /// </summary>
    private float m_lipcollect = 0.03f;

    private bool m_is_stop = false;    
    protected bool m_is_play_motion = false;
    /// <summary>
    /// Last random pick, used by startRandomMotion to avoid playing the same entry twice in a row;
    /// -1 never matches a real index.
    /// </summary>
    private int m_before_mot_no = -1;
    private string m_before_mot_name = string.Empty;
    protected bool m_homing_point = false;

    /// <summary>
    /// Passed to m_init_end_callback; false after setModelJsonText falls back to defaultJson.
    /// </summary>
    private bool m_is_success = false;
    private Action<bool> m_init_end_callback = null;
    /// <summary>
    /// Realtime at which the message text finished showing; -1 (or any value &lt;= 0) means not yet
    /// recorded.
    /// </summary>
    private float m_msg_disp_end_time = -1f;

    /// <summary>
    /// Handle of the running joinMotion coroutine, kept so Release can stop it.
    /// </summary>
    private IEnumerator m_join_motion_enumerator = null;
    private Scriptor m_scriptor = null;

    public bool IsComplete
    {
        get
        {
            return m_complete_params.isComplete();
        }
    }

    public override void initModel()
    {
        base.initModel();
    }

    /// <summary>
    /// ナビの種類番号から、ナビの初期化関数を呼び出す
    /// </summary>
    public void Initialize(int _navi_type, Action<bool> init_end_callback = null)
    {
        // Asking for the already loaded navi type is a no-op; after Release, isInitialized is
        // false, so the same type reloads.
        if (_navi_type == NaviType && isInitialized())
        {
            return;
        }

        Dbg.Log("Live2D_Initialize: navi_type=" + _navi_type);

        // All six load flags start false, which blocks drawing, updating and motion starts until
        // every loader reports in.
        m_complete_params = new CompleteLive2DParam(false, false, false, false, false, false);

        // Release runs while NaviType still holds the previous value, so it unbinds the old voice
        // bank before the new type is stored.
        Release();
        // Set after Release, because Release clears m_init_end_callback.
        m_init_end_callback = init_end_callback;
        NaviType = _navi_type;

        if (m_message_window != null)
        {
            m_message_window.immediateClose();
        }
        m_msg_disp_end_time = -1f;

        // Reuses an AudioSource already on the object and adds one only when none exists;
        // startVoiceMotion plays clips through it.
        m_as_voice = gameObject.GetComponent<AudioSource>();
        if (m_as_voice == null)
        {
            m_as_voice = gameObject.AddComponent<AudioSource>();
        }

        m_as_voice.playOnAwake = false;

        // Requires a MeshFilter on the same object.
        m_bounds = GetComponent<MeshFilter>().mesh.bounds;

        m_view = new LAppView(this, transform);

        m_view.startAccel();

        // 以降でjson情報を使用するのでロード
        setModelJsonText(_navi_type, (_modelJson) =>
        {
            load(null);
        });

        if (m_input_obj != null)
        {
            // Cleared before the three handlers are attached.
            m_input_obj.Clear();
            m_input_obj.OnPressTouch += (_touch) =>
            {
                // Press and release toggle m_homing_point around the drag handled by the view.
                m_homing_point = true;
                m_view.OnMouseDown_exe(_touch, 1);
            };

            m_input_obj.OnReleaseTouch += (_touch) =>
            {
                m_view.OnMouseUp_exe(_touch);
                m_homing_point = false;
            };

            m_input_obj.OnMoveTouch += (_touch) =>
            {
                m_view.OnMouseDrag_exe(_touch, 1);
            };
        }

        if (LAppDefine.DEBUG_LOG)
        {
            // Motion debug output follows the same LAppDefine.DEBUG_LOG switch as the log calls.
            mainMotionManager.setMotionDebugMode(true);
            expressionManager.setMotionDebugMode(true);
        }

        if (LAppDefine.DEBUG_DRAW_HIT_AREA)
        {
            // The hit-area material exists only under this flag, and draw calls drawHitArea under
            // the same flag.
            createHitAreaMaterial();
        }
    }

    /// <summary>
    /// プレビュー用にナビを初期化する
    /// </summary>
    public void Initialize(Action<bool> init_end_callback = null)
    {
        // The preview variant does not create the view, the AudioSource or input handlers, and
        // starts no loading. NaviType -1 makes loadModelParam mark voice complete at once and
        // makes Release skip unbinding.
        Dbg.Log("Live2D_Initialize");
        m_complete_params = new CompleteLive2DParam(false, false, false, false, false, false);
        Release();
        m_init_end_callback = init_end_callback;
        NaviType = -1;
        m_bounds = GetComponent<MeshFilter>().mesh.bounds;
    }

    /// <summary>
    /// 解放処理。モデルを削除してメモリを開放する
    /// </summary>
    public void Release()
    {
        // The native model is released, but the live2DModel reference itself is not cleared here.
        if (live2DModel != null)
        {
            live2DModel.releaseModel();
        }

        if (m_join_motion_enumerator != null)
        {
            // Stopping the coroutine skips its own final reset, so m_is_play_motion is cleared
            // here by hand.
            StopCoroutine(m_join_motion_enumerator);
            m_join_motion_enumerator = null;
            m_is_play_motion = false;
        }

        mainMotionManager.stopAllMotions();
        expressionManager.stopAllMotions();

        // Resets the mouth value so a reloaded model does not start with an open mouth.
        lipSyncValue = 0;

        if (m_sound2d != null && m_sound2d.player != null)
        {
            // The running voice is stopped and released before the reference is dropped.
            m_sound2d.player.Stop();
            m_sound2d.release();
            m_sound2d = null;
        }

        // Only a real navi type (0 or more) had a voice bank bound in loadModelParam.
        if (0 <= NaviType)
        {
            SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;
            if (sound_mgr != null)
            {
                sound_mgr.unbindCpk(String.Format(VOICE_FILE_NAME_FORMAT, NaviType));
            }
        }

        // image_assetsになる前にResources.Loadで読み込んでされていた画像をアンロード
        foreach (AssetInfo info in m_image_assets)
        {
            // Each texture tracked in m_image_assets is unloaded, and the list is emptied so the
            // next load's count starts at zero.
            Resources.UnloadAsset(info.obj);
        }
        m_image_assets.Clear();

        if (m_scriptor != null)
        {
            // A navi script started by startMotion is released together with the model.
            m_scriptor.release();
            m_scriptor = null;
        }

        m_init_end_callback = null;
        // Marks the model uninitialized, which also lets Initialize reload the same navi type.
        setInitialized(false);
    }

    void OnDisable()
    {
        // Disabling the object frees the model, so it has to be initialized again after it is
        // re-enabled.
        Release();
    }

    /// <summary>
    /// オブジェクトの描画直前に呼びだされる。
    /// モデルを更新して描画する
    /// </summary>
    void OnRenderObject()
    {
        // Nothing is drawn while stopped, while no model exists, or until all load flags are set.
        if (m_is_stop)
        {
            return;
        }

        if (live2DModel == null)
        {
            return;
        }

        if (!m_complete_params.isComplete())
        {
            return;
        }
        draw();
    }

    /// <summary>
    /// Unity per-frame update: it records when the message finishes showing, replays a queued
    /// motion, forwards touches, then runs updateModel.
    /// </summary>
    protected override void Update()
    {
        if (m_is_stop)
        {
            return;
        }
        // base.Update runs before the model and load checks, but after the stop check.
        base.Update();

        if (live2DModel == null)
        {
            return;
        }

        if (!m_complete_params.isComplete())
        {
            return;
        }

        // The first frame on which the open window's text is fully shown stamps the time that
        // isMsgWindowDispEnd measures the wait from.
        if (m_message_window != null
            && m_message_window.isOpen
            && m_message_window.isMsgDispEnd()
            && m_msg_disp_end_time <= 0)
        {
            m_msg_disp_end_time = UnityEngine.Time.realtimeSinceStartup;
        }

        // Replays the request queued during loading through the same entry point that was first
        // called; now the load flags are set, so it is not queued again.
        if (m_wait_play_data != null)
        {
            if (m_wait_play_data.is_motion_only)
            {
                startMotionOnly(
                    m_wait_play_data.motion_name,
                    m_wait_play_data.number,
                    m_wait_play_data.priority);
            }
            else
            {
                // A number of -1 marks a request that came from startRandomMotion.
                if (m_wait_play_data.number != -1)
                {
                    startMotion(
                        m_wait_play_data.motion_name,
                        m_wait_play_data.number,
                        m_wait_play_data.priority);
                }
                else
                {
                    startRandomMotion(
                        m_wait_play_data.motion_name,
                        m_wait_play_data.priority);
                }
            }
            // Cleared whether or not the replayed call actually started a motion.
            m_wait_play_data = null;
        }

        // Touches are only forwarded, and the model only updated, once load marks the model
        // initialized and not updating.
        if (isInitialized() && !isUpdating())
        {
            // The check is whether the constant contains the collider's name, so the name must be
            // a substring of "Live2D_Bounds", for example "Live2D_Bounds" or "Bounds".
            if (lastHitCollider != null && LIVE2D_UI_BOUNDS.Contains(lastHitCollider.name))
            {
                // タッチ座標変換
                for (int i = 0; i < UnityEngine.Input.touches.Length; i++)
                {
                    Touch touch = UnityEngine.Input.touches[i];
                    Vector3 tpos = new Vector3(touch.position.x, touch.position.y, 0.0f);

                    if (touch.phase == TouchPhase.Began)
                    { // TouchPhase.Began : 画面に触れた最初のフレーム
                        if (m_view != null)
                        {
                            // The current number of touches is passed along with the position.
                            m_view.OnMouseDown_exe(tpos, UnityEngine.Input.touches.Length);
                        }
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    { // TouchPhase.Moved : 指が画面上で動いた
                        if (m_view != null)
                        {
                            m_view.OnMouseDrag_exe(tpos, UnityEngine.Input.touches.Length);
                        }
                    }
                    else if (touch.phase == TouchPhase.Ended)
                    { // TouchPhase.Ended : 指が画面から離れた
                        if (m_view != null)
                        {
                            m_view.OnMouseUp_exe(tpos);
                        }
                        // Lifting a finger forgets the hit collider, so touches stop being
                        // forwarded until another hit is recorded.
                        lastHitCollider = null;
                    }
                }
            }

            // Skipped while loading, so the model is posed and animated only after initialization
            // finishes.
            updateModel();
        }
    }

    /// <summary>
    /// .model.jsonの読み込み。読み込み後はモデルを初期化する
    /// </summary>
    public void load(string path)
    {
        // Parses the model description into m_model_setting and starts the part loaders. A path is
        // fetched only when modelJson is unset; otherwise modelJson is parsed at once and path is
        // ignored.
        updating = true;
        initialized = false;

        // JSONファイルのロードを開始
        if (modelJson == null && path != null)
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Load json : " + path);
            }

            try
            {
                ServiceLocator<FileLoader>.Instance.loadAsync(path, (path2, obj) =>
                {
                    // A missing file returns here, leaving updating true and initialized false, so
                    // Update never reaches updateModel.
                    if (obj == null)
                    {
                        return;
                    }

                    var json = obj as TextAsset;
                    m_model_setting = new ModelSettingJson(json);

                    loadModelParam();

                    updating = false;
                    initialized = true;
                    m_is_success = true;
                    if (m_init_end_callback != null)
                    {
                        m_init_end_callback(m_is_success);
                    }

                    //最低限、一回位置を更新しておかないとカメラの位置が0,0,0のままで表示がNGUIと重なる
                    updateModel();
                }, this);
            }
            catch (IOException e)
            {
                //ファイルが存在しない等の理由で読み込みに失敗した場合の処理
                Dbg.Log(e.StackTrace);
                // Only exceptions thrown while starting the load are caught here; the stack trace
                // is logged and a plain Exception is thrown.
                throw new Exception();
            }
        }
        else
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Load json");
            }

            // The synchronous path, used by Initialize through load(null) after setModelJsonText
            // has filled modelJson.
            m_model_setting = new ModelSettingJson(modelJson);
            loadModelParam();

            updating = false;
            initialized = true;

            updateModel();

            // Here the callback runs after updateModel, while in the async branch it runs before;
            // in both it gets m_is_success.
            if (m_init_end_callback != null)
            {
                m_init_end_callback(m_is_success);
            }
        }
    }

    /// <summary>
    /// Live2Dのアップデートを開始する
    /// </summary>
    public void play()
    {
        // Clears the stop flag, so Update, rendering and motion starts resume.
        m_is_stop = false;
    }

    /// <summary>
    /// Live2Dのアップデートを停止する
    /// </summary>
    public void stop()
    {
        // Freezes Update and rendering and makes motion start calls return early; loaded data is
        // kept.
        m_is_stop = true;
    }

    public bool isStop()
    {
        return m_is_stop;
    }

    /// <summary>
    /// 各定義ファイル(.jsonなど)の読み込み
    /// </summary>
    private void loadModelParam()
    {
        // Starts model, expression, physics and pose loading plus voice binding; each part sets
        // its own completion flag when done, in any order.
        Dbg.Log("Start to load model");

        loadModelData(m_model_setting.getModelFile(), m_model_setting.getTextureFiles());
        loadExpressions(m_model_setting.getExpressionNames(), m_model_setting.getExpressionFiles());
        loadPhysics(m_model_setting.getPhysicsFile());
        loadPose(m_model_setting.getPoseFile());

        // With no navi type there is no voice bank, so voice counts as complete immediately.
        if (NaviType < 0)
        {
            m_complete_params.setVoiceComplete(true);
        }
        else
        {
            string cpk_name = String.Format(VOICE_FILE_NAME_FORMAT, NaviType);
            SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;
            // The voice flag is set only when SoundMgr reports the bank as bound.
            sound_mgr.bindCpk(cpk_name, () =>
             {
                 m_complete_params.setVoiceComplete(true);
             });
        }
    }

    /// <summary>
    /// モデルファイルのロード
    /// </summary>
    private void loadModelData(string model, string[] tex_file_paths)
    {
        // With no model file or texture list, both flags are set as complete and live2DModel stays
        // as it is, so drawing and updating skip while it is null.
        if (model == null || tex_file_paths == null)
        {
            m_complete_params.setModelParamComplete(true);
            m_complete_params.setTextureComplete(true);
            return;
        }

        try
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Load model : " + model);
            }

            FileManager.loadTextAssetAsync(model, (arg) =>
             {
                 // A failed read still sets both flags, so the load does not hang; the null model
                 // then blocks drawing and updating.
                 if (arg == null)
                 {
                     Dbg.LogError("Failed to read the model : " + model);
                     this.live2DModel = null;
                     m_complete_params.setModelParamComplete(true);
                     m_complete_params.setTextureComplete(true);
                     return;
                 }

                 //モデルをロードしたバッファから、LIve2Dモデルを作る
                 this.live2DModel = Live2DModelUnity.loadModel(arg.bytes);

                 // Each texture loads asynchronously and may finish in any order, and each lands
                 // in its own slot through setTexture.
                 for (int i = 0; i < tex_file_paths.Length; i++)
                 {
                     String texPath = tex_file_paths[i];
                     if (LAppDefine.DEBUG_LOG)
                     {
                         Dbg.Log("Load texture " + texPath);
                     }

                     // Drops a trailing ".png" so TextureMgr gets the path without extension, for
                     // example "tex/body.png" becomes "tex/body".
                     texPath = Regex.Replace(texPath, ".png$", string.Empty);
                     // The loop variable is copied because the lambda runs later; capturing i
                     // itself would give every callback the final loop value.
                     int index = i;
                     TextureMgr.loadAsync(texPath, (tex) =>
                     {
                         this.live2DModel.setTexture(index, tex);
                         m_image_assets.Add(new AssetInfo(AssetBundleDef.RESOURCE_TYPE.Texture, texPath, tex));
                         // Complete once as many textures have arrived as were listed, for example
                         // 2 of 2; the check counts arrivals and does not track which indices
                         // arrived.
                         if (m_image_assets.Count == tex_file_paths.Length)
                         {
                             m_complete_params.setTextureComplete(true);
                         }
                     }, this);
                 }

                 //L2Dモデルの最大値、最小値を取得。そして、位置と大きさを設定
                 modelMatrix = new L2DModelMatrix(
                     this.live2DModel.getCanvasWidth(),
                     this.live2DModel.getCanvasHeight()
                 );
                 // Default layout: the model spans width 2 centred on the origin (x from -1 to 1),
                 // which draw then scales by half the mesh bounds.
                 modelMatrix.setWidth(2f);
                 // The z axis is flipped by the -1 scale.
                 modelMatrix.multScale(1f, 1f, -1);
                 modelMatrix.setCenterPosition(0, 0);

                 // Layout keys from the json override the default, applied in the order written,
                 // so a later key such as left or top moves the model after width and height have
                 // set its size.
                 Dictionary<string, float> dic_layout = new Dictionary<string, float>();
                 if (m_model_setting.getLayout(dic_layout))
                 {
                     if (dic_layout.ContainsKey("width"))
                     {
                         modelMatrix.setWidth(dic_layout["width"]);
                     }
                     if (dic_layout.ContainsKey("height"))
                     {
                         modelMatrix.setHeight(dic_layout["height"]);
                     }
                     if (dic_layout.ContainsKey("x"))
                     {
                         modelMatrix.setX(dic_layout["x"]);
                     }
                     if (dic_layout.ContainsKey("y"))
                     {
                         modelMatrix.setY(dic_layout["y"]);
                     }
                     if (dic_layout.ContainsKey("center_x"))
                     {
                         modelMatrix.centerX(dic_layout["center_x"]);
                     }
                     if (dic_layout.ContainsKey("center_y"))
                     {
                         modelMatrix.centerY(dic_layout["center_y"]);
                     }
                     if (dic_layout.ContainsKey("top"))
                     {
                         modelMatrix.top(dic_layout["top"]);
                     }
                     if (dic_layout.ContainsKey("bottom"))
                     {
                         modelMatrix.bottom(dic_layout["bottom"]);
                     }
                     if (dic_layout.ContainsKey("left"))
                     {
                         modelMatrix.left(dic_layout["left"]);
                     }
                     if (dic_layout.ContainsKey("right"))
                     {
                         modelMatrix.right(dic_layout["right"]);
                     }
                 }

                 //パラメータの初期化
                 for (int i = 0; i < m_model_setting.getInitParamNum(); i++)
                 {
                     // Each listed parameter is set to its starting value before any motion runs.
                     string id = m_model_setting.getInitParamID(i);
                     float val = m_model_setting.getInitParamValue(i);
                     this.live2DModel.setParamFloat(id, val);
                 }

                 for (int i = 0; i < m_model_setting.getInitPartsVisibleNum(); i++)
                 {
                     string id = m_model_setting.getInitPartsVisibleID(i);
                     float val = m_model_setting.getInitPartsVisibleValue(i);
                     // Starting opacities of parts, as listed in the json.
                     this.live2DModel.setPartsOpacity(id, val);
                 }

                 string v = m_model_setting.getLipSyncSetting();
                 // Lip sync defaults to on when the json gives no setting.
                 if (string.IsNullOrEmpty(v))
                 {
                     setLipSync(true);
                 }
                 else
                 {
                     // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                     // FormatException for other text.
                     setLipSync(Convert.ToBoolean(v));
                 }

                 // カメラ情報
                 Dictionary<string, float> dic_camera = new Dictionary<string, float>();
                 // Camera settings stay null when the json has no camera section; callers read
                 // them through getCameraSettings.
                 if (m_model_setting.getCameraSettings(dic_camera))
                 {
                     m_camera_settings = new CameraSettings();

                     if (dic_camera.ContainsKey("position_x"))
                     {
                         m_camera_settings.position.x = dic_camera["position_x"];
                     }
                     if (dic_camera.ContainsKey("position_y"))
                     {
                         m_camera_settings.position.y = dic_camera["position_y"];
                     }
                     if (dic_camera.ContainsKey("position_z"))
                     {
                         m_camera_settings.position.z = dic_camera["position_z"];
                     }
                     if (dic_camera.ContainsKey("size"))
                     {
                         m_camera_settings.size = dic_camera["size"];
                     }
                 }
                 else
                 {
                     m_camera_settings = null;
                 }


                 // A fresh eye-blink controller per loaded model; updateModel drives it only on
                 // frames without a main motion update.
                 eyeBlink = new L2DEyeBlink();

                 if (m_view != null)
                 {
                     // The view is sized to the model canvas only when Initialize created it; the
                     // preview variant does not.
                     m_view.setupView(this.live2DModel.getCanvasWidth(), this.live2DModel.getCanvasHeight());
                 }
                 // Set last, after layout, parameters, camera and view are ready; textures may
                 // still be loading and have their own flag.
                 m_complete_params.setModelParamComplete(true);
             });
        }
        catch (IOException e)
        {
            //ファイルが存在しない等の理由で読み込みに失敗した場合の処理
            Dbg.Log(e.StackTrace);
            throw new Exception();
        }
    }
    /// <summary>
    /// Null until a model with a camera section has loaded.
    /// </summary>
    public CameraSettings getCameraSettings()
    {
        return m_camera_settings;
    }

    /// <summary>
    /// 表情データのロード
    /// </summary>
    private void loadExpressions(string[] names, string[] file_names)
    {
        // With no expression files the flag is set at once and expressions is not replaced here.
        if (file_names == null || file_names.Length == 0)
        {
            m_complete_params.setExpressionComplete(true);
            return;
        }

        // A new dictionary per load, so expressions from a previous model are not kept.
        expressions = new Dictionary<string, AMotion>();

        try
        {
            for (int i = 0; i < file_names.Length; i++)
            {
                if (LAppDefine.DEBUG_LOG)
                {
                    Dbg.Log("Load expression : " + file_names[i]);
                }

                // Copied for the same reason as in loadModelData: each callback needs its own
                // index.
                int index = i;
                FileManager.openAsync(file_names[index], (path, obj) =>
                 {
                     TextAsset file = obj as TextAsset;
                     // Names are used as keys and must be unique; Dictionary.Add throws on a
                     // repeated key.
                     expressions.Add(names[index], L2DExpressionMotion.loadJson(file.bytes));

                     // Complete when every listed file has been added, counted in arrival order.
                     if (expressions.Count == file_names.Length)
                     {
                         m_complete_params.setExpressionComplete(true);
                     }
                 });
            }
        }
        catch (IOException e)
        {
            //ファイルが存在しない等の理由で読み込みに失敗した場合の処理
            Dbg.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// ポーズ情報をロードする
    /// </summary>
    private void loadPose(String path)
    {
        // Without a pose file, pose stays unset and updateModel skips it.
        if (path == null)
        {
            m_complete_params.setPoseComplete(true);
            return;
        }

        if (LAppDefine.DEBUG_LOG)
        {
            Dbg.Log("Load json : " + path);
        }

        try
        {
            FileManager.openAsync(path, (path2, obj) =>
             {
                 TextAsset txt = obj as TextAsset;
                 byte[] poseData = txt.bytes;
                 // The pose loader takes characters, so the bytes are decoded as UTF-8 first.
                 char[] _txt = System.Text.Encoding.GetEncoding("UTF-8").GetString(poseData).ToCharArray();

                 pose = L2DPose.load(_txt);
                 m_complete_params.setPoseComplete(true);
             });
        }
        catch (IOException e)
        {
            //ファイルが存在しない等の理由で読み込みに失敗した場合の処理
            Dbg.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// フィジカル情報をロードする
    /// </summary>
    private void loadPhysics(String path)
    {
        // Without a physics file, physics stays unset and updateModel skips it.
        if (path == null)
        {
            m_complete_params.setPhysicsComplete(true);
            return;
        }

        if (LAppDefine.DEBUG_LOG)
        {
            Dbg.Log("Load json : " + path);
        }

        try
        {
            FileManager.openAsync(path, (path2, obj) =>
             {
                 TextAsset txt = obj as TextAsset;
                 byte[] poseData = txt.bytes;
                 char[] _txt = System.Text.Encoding.GetEncoding("UTF-8").GetString(poseData).ToCharArray();

                 // Decoded the same way as the pose before being parsed into the physics
                 // controller.
                 physics = L2DPhysics.load(_txt);
                 m_complete_params.setPhysicsComplete(true);
             });
        }
        catch (IOException e)
        {
            //ファイルが存在しない等の理由で読み込みに失敗した場合の処理
            Dbg.Log(e.StackTrace);
        }
    }


    /**
     * @brief モデルを更新する
     */
    private void updateModel()
    {
        // Builds this frame's parameters, layered in order: motion or eye blink, then expression,
        // drag, idle sway, device tilt, physics, lip sync and pose, before live2DModel.update.
        if (m_view != null)
        {
            // The view is fed the accelerometer every frame, even before a model exists.
            m_view.update(UnityEngine.Input.acceleration);
        }

        if (live2DModel == null)
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Can not update there is no model data");
            }
            return;
        }

        // 変更が必要なモデルの変更を、加速度変更値をもとに行う
        //変更対象パラメータをすべて加算する形で更新
        const double ONE_SEC = 1000.0;
        // Elapsed time in milliseconds since startTimeMSec, converted to seconds.
        long timeMSec = live2d.UtSystem.getUserTimeMSec() - startTimeMSec;
        double timeSec = timeMSec / ONE_SEC;
        // With t = 2πs, sin(t / 6.5345) repeats every 6.5345 seconds, so each divisor below is a
        // sway period in seconds.
        double t = timeSec * 2 * Math.PI;   // 2πｔ

        if (mainMotionManager.isFinished())
        {
            // When the main motion finishes, a random "idle" motion is requested, so the model is
            // never left without a motion.
            startRandomMotion("idle", LAppDefine.PRIORITY_IDLE);    // Idle 開始
        }

        //-----------------------------------------------------------------

        live2DModel.loadParam();    // 前回セーブされた状態をロード
        // The parameters saved at the end of the last frame's motion step are loaded first, so
        // this frame's motion starts from that base rather than from last frame's added offsets.
        bool mainMotionUpdated = mainMotionManager.updateParam(live2DModel);    //モーション更新

        // Eye blink drives the eyes only on frames where no main motion updated the parameters.
        if (!mainMotionUpdated)
        {
            eyeBlink.updateParam(live2DModel);  // メインモーション更新がない場合
        }

        // Saved before expression, drag, sway and physics are added, so those offsets are not
        // carried into the next frame's base.
        live2DModel.saveParam();

        // 表情パラメータ更新（絶対値モード）
        if (expressionManager != null)
        {
            expressionManager.updateParam(live2DModel);
        }

        // Drag maps to head angles, for example dragX 0.5 adds 15 to ANGLE_X.
        live2DModel.addToParamFloat(PARAM_ANGLE_X, dragX * 30, 1);
        live2DModel.addToParamFloat(PARAM_ANGLE_Y, dragY * 30, 1);

        // Head roll grows with both drag axes and opposes their sign: dragX 0.5 and dragY 0.5 add
        // -7.5.
        live2DModel.addToParamFloat(PARAM_ANGLE_Z, (dragX * dragY) * (-30), 1);
        live2DModel.addToParamFloat(PARAM_BODY_X, dragX, 10);

        live2DModel.addToParamFloat(PARAM_EYE_BALL_X, dragX, 1);
        live2DModel.addToParamFloat(PARAM_EYE_BALL_Y, dragY, 1);

        // Idle sway with different periods per axis (about 6.5, 3.5, 5.5 and 15.5 seconds), so the
        // movement does not visibly repeat.
        live2DModel.addToParamFloat(PARAM_ANGLE_X, (float)(15 * Math.Sin(t / 6.5345)), 0.5f);
        live2DModel.addToParamFloat(PARAM_ANGLE_Y, (float)(8 * Math.Sin(t / 3.5345)), 0.5f);
        live2DModel.addToParamFloat(PARAM_ANGLE_Z, (float)(10 * Math.Sin(t / 5.5345)), 0.5f);
        live2DModel.addToParamFloat(PARAM_BODY_X, (float)(4 * Math.Sin(t / 15.5345)), 0.5f);
        // Breath is set rather than added, swinging between 0 and 1 with a period of 3.2345
        // seconds.
        live2DModel.setParamFloat(PARAM_BREATH, (float)(0.5f + 0.5f * Math.Sin(t / 3.2345)), 1);

        // Device tilt turns the head: accelX 0.1 adds 9 to ANGLE_X and 1 to ANGLE_Z.
        live2DModel.addToParamFloat(PARAM_ANGLE_X, 90 * accelX, 0.5f);
        live2DModel.addToParamFloat(PARAM_ANGLE_Z, 10 * accelX, 0.5f);

        if (physics != null)
        {
            // Physics runs after all the additions above, so it reacts to the final head and body
            // angles.
            physics.updateParam(live2DModel);
        }

        // リップシンク
        if (lipSync)
        {
            if (m_sound2d != null)
            {
                if (!m_sound2d.isEnd())
                {
                    // While the voice plays, the mouth moves 0.03 per frame and bounces between 0
                    // and 1, so a full open or close takes about 34 frames.
                    lipSyncValue += m_lipcollect;

                    if (1 < lipSyncValue)
                    {
                        lipSyncValue = 1;
                        m_lipcollect *= -1;
                    }
                    else if (lipSyncValue < 0)
                    {
                        m_lipcollect *= -1;
                        lipSyncValue = 0;
                    }
                }
                else
                {
                    // When the voice has ended, the mouth closes.
                    lipSyncValue = 0;
                    // While joinMotion is still running, the finished sound is kept, so the motion
                    // starters keep seeing it; otherwise it is dropped and the message window
                    // closes.
                    if (!m_is_play_motion)
                    {
                        m_sound2d = null;
                        if (m_message_window != null)
                        {
                            m_message_window.close();
                        }
                    }
                }
            }

            // Written every frame while lip sync is on, also with no voice, when the value is 0.
            live2DModel.setParamFloat(PARAM_MOUTH_OPEN_Y, lipSyncValue, 0.8f);
        }

        if (pose != null)
        {
            // Pose runs last among the parameter steps, just before the model applies them.
            pose.updateParam(live2DModel);
        }

        // Applies this frame's parameter values to the model; draw renders them later.
        live2DModel.update();
    }

    /// <summary>
    /// モデルを描画する
    /// </summary>
    public void draw()
    {
        // Builds the model's world matrix from four parts, then renders. OnRenderObject calls this
        // only after all loads are complete.
        Matrix4x4 localToWorld = transform.localToWorldMatrix;

        //まずはX回転90度
        Matrix4x4 mtxRotation = Matrix4x4.identity;
        // A 90 degree turn about X brings the model's y axis onto z, so the model lies in the
        // plane that the bounds' x and z size.
        mtxRotation.SetTRS(Vector3.zero, Quaternion.Euler(90, 0, 0), Vector3.one);

        //次にバウンドボックスを参考にスケール行列を求めて
        Matrix4x4 mtxScale = Matrix4x4.identity;
        // The model spans -1 to 1 after loadModelData's width of 2, so half the bounds size
        // stretches it to the full bounds, for example bounds 10 wide give scale 5.
        Vector3 scl = new Vector3(m_bounds.size.x / 2, (1.0f), m_bounds.size.z / 2);
        mtxScale.SetTRS(Vector3.zero, Quaternion.identity, scl);

        //modelからview行列を参照
        Matrix4x4 mtxModel = Matrix4x4.identity;
        float[] arry = modelMatrix.getArray();

        // Copies the 16 values in order through Matrix4x4's single-index accessor.
        for (int i = 0; i < 16; i++)
        {
            mtxModel[i] = arry[i];
        }

        // Applied right to left: model layout first, then rotation, then scale, then the object's
        // transform.
        Matrix4x4 mtx = localToWorld * mtxScale * mtxRotation * mtxModel;

        //モデルの変換行列としてセット
        live2DModel.setMatrix(mtx);

        //モデルを描画
        live2DModel.draw();
        //ヒットエリアの表示
        if (LAppDefine.DEBUG_DRAW_HIT_AREA)
        {
            drawHitArea(mtx);
        }
    }

    /// <summary>
    /// Debug outline of each hit area as an axis-aligned box. It needs m_mt_hit_area, which is
    /// created only when DEBUG_DRAW_HIT_AREA is on.
    /// </summary>
    public void drawHitArea(Matrix4x4 mtx)
    {
        // Uses the line material's only pass before the GL calls.
        m_mt_hit_area.SetPass(0);

        GL.PushMatrix();

        GL.MultMatrix(mtx);

        GL.Begin(GL.LINES);

        GL.Color(new Color(1, 0, 0, 0.5f));

        int len = m_model_setting.getHitAreasNum();
        for (int i = 0; i < len; i++)
        {
            String drawID = m_model_setting.getHitAreaID(i);
            int drawIndex = live2DModel.getDrawDataIndex(drawID);

            if (drawIndex < 0)
            {
                // A hit-area ID that names no drawable in the model is skipped.
                continue;
            }

            float[] points = live2DModel.getTransformedPoints(drawIndex);
            // The box starts inverted, canvas width and height for the minimums and 0 for the
            // maximums, so the first point sets it; points are read as x,y pairs.
            float leftX = live2DModel.getCanvasWidth();
            float rightX = 0;
            float bottomY = live2DModel.getCanvasHeight();
            float topY = 0;

            for (int j = 0; j < points.Length; j += 2)
            {
                float x = points[j];
                float y = points[j + 1];

                if (x < leftX)
                {
                    leftX = x;
                }

                if (x > rightX)
                {
                    rightX = x;
                }

                if (y < bottomY)
                {
                    bottomY = y;
                }

                if (y > topY)
                {
                    topY = y;
                }
            }

            // Four edges, each given as a vertex pair, because GL.LINES joins vertices two by two.
            GL.Vertex(new Vector3(leftX, bottomY, 0f));
            GL.Vertex(new Vector3(rightX, bottomY, 0f));

            GL.Vertex(new Vector3(rightX, bottomY, 0f));
            GL.Vertex(new Vector3(rightX, topY, 0f));

            GL.Vertex(new Vector3(rightX, topY, 0f));
            GL.Vertex(new Vector3(leftX, topY, 0f));

            GL.Vertex(new Vector3(leftX, topY, 0f));
            GL.Vertex(new Vector3(leftX, bottomY, 0f));
        }

        GL.End();

        GL.PopMatrix();
    }

    /// <summary>
    /// 引数で指定したモーションが再生可能かどうかを返す
    /// モーションはファイルとして存在している必要がある
    /// </summary>
    public bool isPlayableMotion(string group, int no)
    {
        // Checks only that the group has entry no and that the entry names a file; it does not
        // load the file.
        if (m_model_setting == null)
        {
            return false;
        }

        int amount = m_model_setting.getMotionNum(group);
        if (no >= amount)
        {
            return false;
        }

        string name = m_model_setting.getMotionFile(group, no);
        if (name == null || name.Equals(string.Empty))
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Motion name is invalid");
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// ランダムな順番でモーションを再生する
    /// 同時に発声処理も行う
    /// </summary>
    public void startRandomMotion(String name, int priority)
    {
        // Picks a random entry from the named group and runs it through the joinMotion coroutine.
        // Calls return early while stopped, while a voice plays, during the message wait or when
        // the scene flag is unset.
        if (m_is_stop)
        {
            return;
        }

        // During loading, the request is queued for Update to replay; number -1 marks it as
        // random.
        if (!m_complete_params.isComplete())
        {
            if (m_wait_play_data == null)
            {
                m_wait_play_data = new PlayData() { motion_name = name, number = -1, priority = priority, is_motion_only = false };
            }
            return;
        }

        // A voice that is still playing blocks new motions, so speech is never cut off.
        if (m_sound2d != null && !m_sound2d.isEnd())
        {
            return;
        }

        // サウンド再生中のみ、メッセージ送りウィンドウの表示が完了していない場合に
        // 次のモーションが再生されないようにする。
        if (!isMsgWindowDispEnd())
        {
            return;
        }

        if (m_model_setting == null)
        {
            return;
        }

        // Motion starts are allowed only on frames where the scene manager reports this flag.
        if (!TSingleton<scene.SimpleSceneMgr>.Instance.isRetainsEndRenditionOfThisFrame)
        {
            return;
        }

        int amount = m_model_setting.getMotionNum(name);
        // NextDouble is in [0, 1), so no ranges from 0 to amount - 1; for example amount 4 and
        // 0.73 give 2.
        int no = (int)(m_rand.NextDouble() * amount);
        // Repeat avoidance: with amount 3, last pick 2 and new pick 2, the result is (2 + 1) % 3 =
        // 0. With amount 0 the pick stays 0, and with amount 1 it stays 0.
        if (name == m_before_mot_name)
        {
            // 前回の再生と同じ場合は、設定ファイル上の次のモーションを再生する
            no = (m_before_mot_no != no || 0 == amount) ? no : (no + 1) % amount;
        }
        // Stored even if no coroutine is started below.
        m_before_mot_no = no;
        m_before_mot_name = name;


        // ジョイントモーションと通常モーションを同時に実行するため、コルーチンを使用する
        if (!m_is_play_motion)
        {
            // Only one joinMotion runs at a time; while one is active, the pick is recorded but
            // nothing plays.
            m_join_motion_enumerator = joinMotion(name, no, priority);
            StartCoroutine(m_join_motion_enumerator);
        }
    }

    /// <summary>
    /// 引数で指定したモーションの再生を開始する
    /// モーションはファイルとして存在している必要がある
    /// </summary>
    public void startMotion(string name, int no, int priority)
    {
        // Loads motion entry no of the named group and starts it. It also swaps out any finished
        // voice, opens the message for the entry, may start a navi script and voice, and applies
        // the entry's expression.
        if (m_is_stop)
        {
            return;
        }

        if (!m_complete_params.isComplete())
        {
            if (m_wait_play_data == null)
            {
                m_wait_play_data = new PlayData() { motion_name = name, number = no, priority = priority, is_motion_only = false };
            }
            return;
        }

        if (!TSingleton<scene.SimpleSceneMgr>.Instance.isRetainsEndRenditionOfThisFrame)
        {
            return;
        }

        // An entry past the end of the group is ignored.
        int amount = m_model_setting.getMotionNum(name);
        if (no >= amount)
        {
            return;
        }

        string motion_name = m_model_setting.getMotionFile(name, no);
        if (motion_name == null || motion_name.Equals(string.Empty))
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Motion name is invalid");
            }
            return;
        }

        if (m_sound2d != null && !m_sound2d.isEnd())
        {
            return;
        }

        // サウンド再生中のみ、メッセージ送りウィンドウの表示が完了していない場合に
        // 次のモーションが再生されないようにする。
        if (!isMsgWindowDispEnd())
        {
            return;
        }

        // reserveMotion decides against the priority now playing or reserved; a refusal drops the
        // request.
        if (!mainMotionManager.reserveMotion(priority))
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Do not play because book already playing, or playing a motion already");
            }
            return;
        }

        // The load is asynchronous, so the reservation taken above holds the slot until the
        // callback starts the motion.
        FileManager.loadAssetsMotionAsync(motion_name, (_mdl) =>
         {
             if (_mdl == null)
             {
                 Dbg.Log(String.Format("Failed to read the motion : {0}", motion_name));
                 // A failed load sets the reservation back to 0, so later requests are not blocked
                 // by it.
                 mainMotionManager.setReservePriority(0);
                 return;
             }

             // Fade times come from the motion's own entry in the json.
             _mdl.setFadeIn(m_model_setting.getMotionFadeIn(name, no));
             _mdl.setFadeOut(m_model_setting.getMotionFadeOut(name, no));

             // Any earlier sound is stopped and released, and the window is closed, before the new
             // motion's message and voice start.
             if (m_sound2d != null)
             {
                 if (m_sound2d.player != null)
                 {
                     m_sound2d.player.Stop();
                 }
                 m_sound2d.release();
                 m_sound2d = null;
             }

             if (m_message_window != null)
             {
                 m_message_window.close();
             }

             // The entry's message text is parsed as a number; an empty value or 0 means no
             // message, voice or script.
             int msg_no = 0;
             string msg_id_str = m_model_setting.getMotionMessage(name, no);
             if (!string.IsNullOrEmpty(msg_id_str))
             {
                 Global.parseInt(out msg_no, m_model_setting.getMotionMessage(name, no), 0);
             }

             int voice_id = 0;   // メッセージ番号とCpk内に格納されている発声IDは一対一にならない
             // Comments and voices are looked up only for a real navi type.
             if (msg_no > 0 && 0 <= NaviType)
             {
                 voice_id = TSingleton<NaviCommentDataContainer>.Instance.getCommentVoiceID(NaviType, msg_no);

                 // Opens the window with the comment and restarts the display-end timer.
                 setMessage(msg_no);
                 string script_name = TSingleton<NaviCommentDataContainer>.Instance.getScriptName(NaviType, msg_no);
                 if (!string.IsNullOrEmpty(script_name))
                 {
                     // Only one script runs at a time: the previous one is released before the new
                     // one is created.
                     if (m_scriptor != null)
                     {
                         m_scriptor.release();
                         m_scriptor = null;
                     }
                     // The script file is loaded from "script/navi/" plus the name found for the
                     // message and started at once.
                     m_scriptor = TSingleton<ScriptorMgr>.Instance.createScriptor<Scriptor>("navi_extra_direction");
                     m_scriptor.loadCSV("script/navi/" + script_name);
                     m_scriptor.start(false);
                 }
             }

             // A voice id above 0 plays through SoundData2D, which lip sync and the playing-voice
             // checks then follow.
             if (voice_id > 0)
             {
                 // ボイスあり
                 startVoiceMotion(_mdl, voice_id, priority);
             }
             else
             {
                 // ボイスなし
                 if (LAppDefine.DEBUG_LOG)
                 {
                     Dbg.Log("Start motion : " + motion_name);
                 }
                 mainMotionManager.startMotionPrio(_mdl, priority);
             }
             // The expression is applied whether or not a voice plays; an empty or unknown ID is
             // ignored by setExpression.
             setExpression(m_model_setting.getMotionExpression(name, no));
         });
    }

    /// <summary>
    /// 引数で指定したモーションの再生を開始する
    /// ボイスは鳴らない
    /// </summary>
    public void startMotionOnly(string name, int no, int priority)
    {
        // Same as startMotion but with no voice, message or script. It skips the voice and
        // message-window checks, and any running sound is stopped once the motion loads.
        if (m_is_stop)
        {
            return;
        }

        if (!m_complete_params.isComplete())
        {
            if (m_wait_play_data == null)
            {
                m_wait_play_data = new PlayData() { motion_name = name, number = no, priority = priority, is_motion_only = true };
            }
            return;
        }

        if (!TSingleton<scene.SimpleSceneMgr>.Instance.isRetainsEndRenditionOfThisFrame)
        {
            return;
        }

        // Unlike startMotion, no is not checked against the group size here.
        string motion_name = m_model_setting.getMotionFile(name, no);
        if (motion_name == null || motion_name.Equals(string.Empty))
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Motion name is invalid");
            }
            return;
        }

        if (!mainMotionManager.reserveMotion(priority))
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Do not play because book already playing, or playing a motion already");
            }
            return;
        }

        FileManager.loadAssetsMotionAsync(motion_name, (_mdl) =>
         {
             if (_mdl == null)
             {
                 Dbg.Log(String.Format("Failed to read the motion : {0}", motion_name));
                 mainMotionManager.setReservePriority(0);
                 return;
             }

             _mdl.setFadeIn(m_model_setting.getMotionFadeIn(name, no));
             _mdl.setFadeOut(m_model_setting.getMotionFadeOut(name, no));

             if (m_sound2d != null)
             {
                 if (m_sound2d.player != null)
                 {
                     m_sound2d.player.Stop();
                 }
                 m_sound2d.release();
                 m_sound2d = null;
             }

             if (m_message_window != null)
             {
                 m_message_window.close();
             }

             if (LAppDefine.DEBUG_LOG)
             {
                 Dbg.Log("Start motion : " + motion_name);
             }
             mainMotionManager.startMotionPrio(_mdl, priority);
             setExpression(m_model_setting.getMotionExpression(name, no));
         });
    }

    /// <summary>
    /// ボイス付きのモーション再生
    /// </summary>
    public void startVoiceMotion(AMotion amotion, AudioClip clip, int priority)
    {
        // Plays the clip through the object's own AudioSource, with no loop and fully 2D
        // (spatialBlend 0). This variant does not set m_sound2d, so lip sync ignores it.
        mainMotionManager.startMotionPrio(amotion, priority);
        m_as_voice.clip = clip;
        m_as_voice.loop = false;
        m_as_voice.spatialBlend = 0;
        m_as_voice.Play();
    }

    /// <summary>
    /// ボイス付きのモーション再生
    /// </summary>
    public void startVoiceMotion(AMotion a, int voice_id, int priority)
    {
        mainMotionManager.startMotionPrio(a, priority);
        // The returned SoundData2D drives lip sync and blocks new motions until it ends.
        m_sound2d = Sound.onShotVoice(voice_id, 1f);
    }

    /// <summary>
    /// 引数で指定した表情モーションをセットする
    /// </summary>
    public void setExpression(string expressionID)
    {
        // Empty IDs and names not loaded by loadExpressions are ignored.
        if (string.IsNullOrEmpty(expressionID))
        {
            return;
        }

        if (!expressions.ContainsKey(expressionID))
        {
            return;
        }

        if (LAppDefine.DEBUG_LOG)
        {
            Dbg.Log("Setting expression : " + expressionID);
        }

        AMotion motion = expressions[expressionID];
        // Runs on the separate expression manager, so it does not replace the main motion.
        expressionManager.startMotion(motion, false);
    }

    /// <summary>
    /// ランダムに選ばれた表情モーションをセットする
    /// </summary>
    public void setRandomExpression()
    {
        // Index in 0 to Count - 1 from NextDouble; it expects at least one loaded expression.
        int no = (int)(m_rand.NextDouble() * expressions.Count);

        String[] names = new String[expressions.Count];
        expressions.Keys.CopyTo(names, 0);
        setExpression(names[no]);
    }

    public void setMessage(int nComment)
    {
        // Comments exist only per navi type, so preview mode shows none.
        if (NaviType < 0)
        {
            return;
        }
        string comment = TSingleton<NaviCommentDataContainer>.Instance.getCommentText(NaviType, nComment);
        if (string.IsNullOrEmpty(comment))
        {
            return;
        }

        if (m_message_window != null)
        {
            m_message_window.open();
            m_message_window.setMsg(comment);
        }
        // Reset so Update stamps a new time once this text is fully shown.
        m_msg_disp_end_time = -1f;
    }

    /// <summary>
    /// 当たり判定テスト。
    /// 指定IDの頂点リストから矩形を計算し、座標が矩形の中にあればtrueを返す。
    /// </summary>
    public bool hitTest(string hitAreaName, float x, float y)
    {
        // Tests against the bounding box of the named area's transformed points, not its exact
        // shape; x and y must be in the same space as those points.
        if (m_model_setting == null)
        {
            return false;
        }

        int len = m_model_setting.getHitAreasNum();
        for (int i = 0; i < len; i++)
        {
            // The first area with this name decides the result; an ID with no matching drawable
            // gives false.
            if (hitAreaName.Equals(m_model_setting.getHitAreaName(i)))
            {
                String drawID = m_model_setting.getHitAreaID(i);
                int drawIndex = live2DModel.getDrawDataIndex(drawID);

                if (drawIndex < 0)
                {
                    return false;
                }

                float[] points = live2DModel.getTransformedPoints(drawIndex);
                // The same inverted start and min/max scan as drawHitArea.
                float leftX = live2DModel.getCanvasWidth();
                float rightX = 0;
                float bottomY = live2DModel.getCanvasHeight();
                float topY = 0;

                for (int j = 0; j < points.Length; j += 2)
                {
                    float tx = points[j];
                    float ty = points[j + 1];

                    if (tx < leftX)
                    {
                        leftX = tx;
                    }

                    if (tx > rightX)
                    {
                        rightX = tx;
                    }

                    if (ty < bottomY)
                    {
                        bottomY = ty;
                    }

                    if (ty > topY)
                    {
                        topY = ty;
                    }
                }

                float tx2 = x;
                float ty2 = y;

                // Edges count as inside.
                return (leftX <= tx2 && tx2 <= rightX && bottomY <= ty2 && ty2 <= topY);
            }
        }

        return false;
    }

    /// <summary>
    /// Flick操作イベント（アプリ内では未使用） UI用イベントに変更
    /// </summary>
    public void flickEvent(float x, float y)
    {
        Dbg.Log("flick x:" + x + " y:" + y);

        // Responds only when the last hit collider is the Live2D bounds, using the same substring
        // test as Update.
        if (lastHitCollider == null)
            return;

        if (LIVE2D_UI_BOUNDS.Contains(lastHitCollider.name))
        {
            // エリア内をタップしたら反応
            if (hitTest("head", x, y))
            {
                if (LAppDefine.DEBUG_LOG)
                {
                    Dbg.Log("Flick face");
                }
                // Head and body both request the "tap_body" group.
                startRandomMotion("tap_body", LAppDefine.PRIORITY_NORMAL);
            }
            else if (hitTest("body", x, y))
            {
                Dbg.Log("Flick body");
                startRandomMotion("tap_body", LAppDefine.PRIORITY_NORMAL);
            }
        }
    }

    private void createHitAreaMaterial()
    {
        // A line shader compiled from source: alpha blended, no culling, no depth writes, with
        // vertex colour, matching the colour that drawHitArea sets.
        m_mt_hit_area = new Material("Shader \"Lines/HitArea\" {" +
            "SubShader {" +
            "    Pass {" +
            "        Blend SrcAlpha OneMinusSrcAlpha" +
            "       Cull Off" +
            "       ZWrite Off" +
            "       ZTest Less" +
            "       Fog { Mode Off }" +
            "       BindChannels {" +
            "           Bind \"Vertex\", vertex" +
            "           Bind \"Color\", color" +
            "       }" +
            "}" +
            "} }");

        // Hidden and not saved with the scene, for the material and its shader.
        m_mt_hit_area.hideFlags = HideFlags.HideAndDontSave;
        m_mt_hit_area.shader.hideFlags = HideFlags.HideAndDontSave;
    }

    /// <summary>
    /// タップイベント（アプリ内では未使用） UI用イベントに変更
    /// </summary>
    public bool tapEvent(float x, float y)
    {
        if (LAppDefine.DEBUG_LOG)
        {
            Dbg.Log("tapEvent view x:" + x + " y:" + y);
        }

        // Head is tested before body, and both play "tap_body"; the result is always true.
        if (hitTest("head", x, y))
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Tapped face");
            }
            startRandomMotion("tap_body", LAppDefine.PRIORITY_NORMAL);
        }
        else if (hitTest("body", x, y))
        {
            if (LAppDefine.DEBUG_LOG)
            {
                Dbg.Log("Tapped body");
            }
            startRandomMotion("tap_body", LAppDefine.PRIORITY_NORMAL);
        }

        return true;
    }

    /// <summary>
    /// 振動イベント（アプリ内では未使用） UI用イベントに変更
    /// </summary>
    public void shakeEvent()
    {
        if (LAppDefine.DEBUG_LOG)
        {
            Dbg.Log("Shake Event");
        }
        // Shake uses PRIORITY_FORCE, the highest priority named here.
        startRandomMotion("shake", LAppDefine.PRIORITY_FORCE);
    }

    public Bounds getBounds()
    {
        return m_bounds;
    }

    /// <summary>
    /// ジョイントモーションとの同時再生を実装する
    /// 通常の、startRandomMotionやstartMotion関数はUI操作、
    /// ジョイントモーションはデバイスの加速度による
    /// ので、加速度変更によるジョイント再生の場合だけ呼ぶようにする
    /// </summary>
    private IEnumerator joinMotion(string motion_type, int no, int priority = LAppDefine.PRIORITY_NORMAL)
    {
        /*
         * モーションには２種類ある
        　* １．モーションの再生が終わったらNULLファイルにニュートラルなパラメータを
          * 記載しておいて、それに戻してる
          * ２．ジョイントモーション分実行して、モーションから離れる動作
        
        　* 2D表現に仕様としてある、常時待機状態的な考えかたをするならば、
          * モーションの種類２個分STARTして再生を永続的にループさせておく
          * 
          * モーションの再生ができる状態であるor優先モーションの場合は
          * (トーク中のモーションの時には呼ばれなくなるはず)
          * startMotion()、コールされているときだけStartCoroutine()
          * */

        if (!m_is_play_motion)
        {   // メーンモーションが再生してない
            // Set before the first yield, so startRandomMotion starts no second coroutine;
            // updateModel also keeps the voice while it is set.
            m_is_play_motion = true;
            while (true)
            {

                // Polls every frame until the priority can be reserved. The reservation is then
                // set back to PRIORITY_NONE before startMotion makes its own reserveMotion call.
                if (mainMotionManager.reserveMotion(priority))
                {   // メインモーションが再生可能
                    mainMotionManager.setReservePriority(LAppDefine.PRIORITY_NONE);
                    startMotion(motion_type, no, priority);

                    //---------------- jointモーション再生
                    string motion_names = m_model_setting.getMotionJoint(motion_type, no);

                    if (!string.IsNullOrEmpty(motion_names))
                    {

                        // The joint string from the entry is matched against each "joint" motion
                        // name by substring; only the first match plays.
                        int count = m_model_setting.getMotionNum("joint");
                        for (int i = 0; i < count; i++)
                        {
                            if (motion_names.Contains(m_model_setting.getMotionName("joint", i)))
                            {
                                while (true)
                                {

                                    // The joint motion waits its turn the same way, starting once
                                    // the main motion's slot can be reserved again.
                                    if (mainMotionManager.reserveMotion(priority))
                                    {   // メインモーションが再生可能
                                        mainMotionManager.setReservePriority(LAppDefine.PRIORITY_NONE);
                                        startMotion("joint", i, priority);
                                        break;
                                    }
                                    else
                                    {
                                        yield return null;
                                    }
                                }

                                break;
                            }
                        }

                    }

                    // Leaves the polling loop after one main motion and at most one joint motion.
                    break;


                }
                else
                {
                    yield return null;
                }
            }



            // Stays active until nothing is playing at any priority, then allows the next random
            // motion.
            while (mainMotionManager.getCurrentPriority() > LAppDefine.PRIORITY_NONE)
            {
                yield return null;
            }
            m_is_play_motion = false;
        }
    }

    public int getForcePlayPriority()
    {
        // One above the priority now playing, for example 2 gives 3.
        int priority = mainMotionManager.getCurrentPriority();
        priority += 1;
        return priority;
    }

    private void setModelJsonText(int _navi_id, Action<TextAsset> _on_create_func, bool retry = true)
    {
        // Fetches the model json for a navi type; an unknown ID logs an error and never calls
        // back, so loading does not start.
        NaviCsvData _navi_data = TSingleton<NaviDataContainer>.Instance.getNaviCsvData(_navi_id);
        if (_navi_data == null)
        {
            Dbg.LogError("Not Exists NaviID : " + _navi_id);
            return;
        }

        string _navi_path = String.Format(NAVI_FILE_PATH_FORMAT, _navi_data.folder_name, _navi_data.folder_name);

        ServiceLocator<FileLoader>.Instance.loadAsync(_navi_path, (_path, obj) =>
         {
             if (obj == null)
             {
                 Dbg.LogError("Failure Read Live 2D" + _navi_data.folder_name);

                 // One retry with retry false; a second failure loads defaultJson, reports
                 // failure, sets NaviType to 0 and calls back with null.
                 if (retry)
                 {
                     setModelJsonText(_navi_id, _on_create_func, false);
                     return;
                 }
                 else
                 {
                     // リトライもできないので異常終了
                     modelJson = defaultJson;
                     m_is_success = false;
                     NaviType = 0;
                     _on_create_func(null);
                 }
             }
             else
             {
                 modelJson = obj as TextAsset;
                 m_is_success = true;

                 // If the loaded object is not a TextAsset, modelJson becomes null and no callback
                 // runs.
                 if (modelJson != null)
                 {
                     _on_create_func(modelJson);
                 }
             }
         }, this);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Dbg.Log("LAppModel.OnApplication_Pause:" + pauseStatus);
        if (live2DModel != null)
        {
            if (pauseStatus)
            {
                // Parameters are saved on pause and restored on resume.
                live2DModel.saveParam();
            }
            else
            {
                Dbg.Log("OnApplication_Pause_load_start:");
                live2DModel.loadParam();
                Dbg.Log("OnApplication_Pause_load_end:");
            }
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        Dbg.Log("OnApplication_Focus:" + focusStatus);
    }

    private bool isMsgWindowDispEnd()
    {
        // Without a window, with a closed window, or before the end time is stamped, motions are
        // allowed. While text is still showing they are not.
        if (m_message_window == null)
        {
            return true;
        }

        if (!m_message_window.isOpen)
        {
            return true;
        }

        if (!m_message_window.isMsgDispEnd())
        {
            return false;
        }

        if (m_msg_disp_end_time <= 0)
        {
            return true;
        }

        // After the text finishes, motions wait MSG_WINDOW_DISP_END_WAIT seconds: finished at
        // 100.0, a call at 103 gets false and one at 105 gets true.
        if (UnityEngine.Time.realtimeSinceStartup - m_msg_disp_end_time < MSG_WINDOW_DISP_END_WAIT)
        {
            return false;
        }

        return true;
    }
}
