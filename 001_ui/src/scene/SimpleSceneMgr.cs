/*
 * Drives scene and page changes as a step machine that advances by one step (or waits) on each
 * call of update(). setNextSceneID and its wrappers (setNextPageID, popStack, pushNowAndChange)
 * record the target scene, page and data, set the step to RENDITIONOUT_WAIT and start the
 * fade-out. update() then waits for the fade and shows the loading UI. On a scene change it loads
 * the Empty scene, may clear the asset cache, queues preloads, waits for asset bundles and the
 * pre-create callback, and loads the target scene. It then waits for that scene to initialize,
 * notifies it, waits for HTTP and sound loading, hides the loading UI, changes BGM and fades back
 * in before returning to NONE. A list of StackData holds the places to return to, and popStack
 * feeds its top entry back into setNextSceneID. initialize() must run before update(), because it
 * starts the machine at BEGIN_SCENE for the scene that is already open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

using scene;

namespace scene {
////////////////////////////////////////////////////////////////////////////////
/// シーンジャンプ管理クラス(手動切替制御)
////////////////////////////////////////////////////////////////////////////////
public sealed class SimpleSceneMgr : TSingleton<SimpleSceneMgr>
{
  ////////////////////////////////////////////////////////////////////////////
  // 演出タイプ
  public enum RENDITION : int
  {
    /// <summary>
    /// NONE starts no fade in either direction, skips the fade-out wait and shows no loading UI.
    /// </summary>
    NONE = 0,   // なし
    /// <summary>
    /// INIT turns the fade layer black at once (duration 0) in startRenditionStart, skips the
    /// fade-out wait and the loading UI, then fades in over 0.5 s.
    /// </summary>
    INIT,       // 黒でフェードイン・アウト
    DEFAULT,    // 黒でフェードイン・アウト
    /// <summary>
    /// ONEWAY fades out like DEFAULT and shows the loading UI, but endRenditionStart starts no
    /// fade-in for it and RENDITIONIN_WAIT does not wait on it.
    /// </summary>
    ONEWAY,     // 黒でフェードアウト
  };

  // How a scene is entered, given where setNextSceneID takes its page: SCENE_ADD_NO_CLEAR opens its first page.
  public enum ChangeMode : int
  {
    SCENE_ADD_NO_CLEAR = 0,
  };

  // Scenes named by what the player goes there for: PartyEdit is the deck (party) editor.
  public static class GROUP_OF_TYPE
  {
    public const int PartyEdit = (int)SCENE_ID.SCENE_DECK;
  }

  /// 演出開始時
  public event System.Action rendition_s_start_callback;

  /// 演出終了時
  public event System.Action rendition_s_end_callback;

  /// 演出開始時
  public event System.Action rendition_e_start_callback;

  /// 演出終了時
  public event System.Action rendition_end_callback;

  ////////////////////////////////////////////////////////////////////////////
  // イベント定義
  public event System.Func<int, int, long, RENDITION, bool> before_change_scene_callback;

  ////////////////////////////////////////////////////////////////////////////
  // シーン名定義
  public static readonly string[] SCENE_NAME = new string[]
  {
    "Title",
    "Home",
    "Intro",
    "IntroSlPl",
    "Party",
    "GetItem",
    "Battle",
    "BattleUI",
    "TeamBtUI",
    "StMainSl",
    "StSubSl",
    "Story",
    "Result",
    "Explore",
    "Deck",
    "Fusion",
    "FusionEv",
    "FusionRe",
    "CardSell",
    "GachaRe",
    "TeamRm",
    "Download",
    "Friend",
    "ProfileBG",   // Profileの裏シーン
    "CardCl",
    "Shop",
    "ItemInve",
    "Present",
    "TeamStOne",
    "TeamStMake",
    "TeamStSearch",
    "PvPStNPC",
    "Mission",
    "Avatar",
    "AvatarShop",
    "AvatarResult",
    "ChatEdit",
    "TeamRaceEntry",
    "TeamRaceMatching",
    "StageSt",
    "CardExchange",
    "Comeback",
    "TowerQuestEntry",
    "StoryMenu",
    "EventPage",
    "Empty",
    "CriWare",
    "Menu",
    "Gacha",
    "DeckSl",
    "TeamSlPl",
    "CardInve",
    "Profile",
    "CardInfo",
    "SphereInfo",
    "BuddyInfo",
    "Chat",
    "TeamSlSt",
    "TeamLo",
    "Advertise",
    "ChatSelect",
    "StageSl",
    "StageInfo",
    "RaceSl",
    "LineupSl",
    "TowerQuestSelect",
    "TowerQuestRanking",
  };

  ////////////////////////////////////////////////////////////////////////////
  // ロードアニメーション用定義
  private static readonly string LOADING_ANIM_NAME = "Loading_Load01_Loop_00";


  ////////////////////////////////////////////////////////////////////////////
  // ステップ制御
  enum STEP : int
  {
    NONE = 0,                   // なにもしていないとき.

    RENDITIONOUT_WAIT,          // 演出が終了するのを待つ
    LOADINGUI_WAIT,             // ローディング画面切替待ち.
    /// <summary>
    /// Lasts a single update call and then moves straight on to CLEAR_CACHE.
    /// </summary>
    MEMORY_RELEASE_WAIT,        //メモリを解放する時間待機
    PRELOAD_LIST_WAIT,          // プリロードリストのものをリストアップ
    CLEAR_CACHE,                // キャッシュしているアセットをクリア
    /// <summary>
    /// Also lasts a single call; the real wait for a cache clear is the m_async_operation check at
    /// the top of update(), which holds back every step.
    /// </summary>
    CLEAR_CACHE_WAIT,           // キャッシュ解放待ち
    ASSETBUNDLE_WAIT,           // アセットバンドル待ち.
    PRECREATESCENE_CALLBACK_WAIT, // 次のシーン生成前コールバック待ち
    NEXT_SCENE,                 // シーンを作る
    WAIT_BEGIN_SCENE,           // シーンが始まるのを待つ
    BEGIN_SCENE,                // シーンが始まる時
    WAIT,                       // 切り替え終わりまで待つ
    /// <summary>
    /// Second bundle wait, after the new scene has begun; it also waits for SoundMgr loading before
    /// the loading UI is hidden.
    /// </summary>
    ASSETBUNDLE2_WAIT,          // アセットバンドル待ち.
    RENDITIONIN_WAIT,           // 演出が始まるのを待つ
    /// <summary>
    /// Set only by openErrorDialog. update() has no case for it, so the machine stays in this step
    /// until setNextSceneID sets a new step.
    /// </summary>
    ERROR,                      // エラー
  }

  ////////////////////////////////////////////////////////////////////////////
  // スタック情報
  public struct StackData
  {
    public int                     scene_id;       // シーン情報
    /// <summary>
    /// -2 is the value setNextSceneID and popStack write here to forget a page.
    /// </summary>
    public int                     page_id;        // ページ情報
    public long                    page_data;      // ページ情報
    /// <summary>
    /// Handed to setNextSceneID as its pre-create callback when this entry is popped.
    /// </summary>
    public System.Func<bool>       preCreateSceneCB; // シーン生成前コールバック
  }

  ////////////////////////////////////////////////////////////////////////////
  // メンバ変数
  private STEP                    m_step;
  private RENDITION               m_rendition;
  /// <summary>
  /// Cached lazily by nowScene and set to null when a new scene is loaded, so the next read finds
  /// the new scene's behaviour.
  /// </summary>
  private SceneBaseBehaviour      m_now_scene;
  private int                     m_now_scene_id;
  /// <summary>
  /// SCENE_NULL when no change is pending; NEXT_SCENE resets it after applying a request.
  /// </summary>
  private int                     m_next_scene_id;
  private int                     m_now_page_id;
  /// <summary>
  /// Reset to -2 after a change is applied and by clearStack.
  /// </summary>
  private int                     m_next_page_id;
  /// <summary>
  /// Holds data and have_data from the last accepted setNextSceneID. Scenes read them through
  /// nowPageData and nowPageData2.
  /// </summary>
  private long                    m_page_data;
  private long                    m_page_data2;
  /// <summary>
  /// Polled on each update in PRECREATESCENE_CALLBACK_WAIT until it returns true, then dropped.
  /// </summary>
  private System.Func<bool>       m_preCreateSceneCB;
  /// <summary>
  /// The entry last taken by popStack. setNextSceneID clears its page fields when the new target
  /// scene differs from it.
  /// </summary>
  private StackData               m_change_stack_data;
  /// <summary>
  /// Non-null while a clear started by clearAllCache is running. update() returns early until it is
  /// done, and clearAllCache will not start a second one.
  /// </summary>
  private AsyncOperation          m_async_operation;
  /// <summary>
  /// Set by OnClearCache to force a clear at the next CLEAR_CACHE step, whatever the memory use.
  /// </summary>
  private bool                    m_is_clear_cache;
  /// <summary>
  /// Return stack; the last element is the top.
  /// </summary>
  private List<StackData>         m_stack = new List<StackData>();

  /// <summary>
  /// 現在シーン取得
  /// </summary>
  public SceneBaseBehaviour nowScene
  {
    get
    {
      if( m_now_scene == null )
      {
        // Returns null until a SceneBaseBehaviour exists in the loaded scene. WAIT_BEGIN_SCENE
        // reads this property on every update while it waits.
        m_now_scene = (SceneBaseBehaviour)UnityEngine.Object.FindObjectOfType(typeof(SceneBaseBehaviour));
      }
      return m_now_scene;
    }
  }

  /// <summary>
  /// 現在シーンID取得
  /// </summary>
  public int   nowSceneID   { get{ return (m_now_scene_id); } }
  public int   nowPageID    { get{ return (m_now_page_id); } }
  public long  nowPageData  { get{ return (m_page_data); } }
  public long  nowPageData2 { get{ return (m_page_data2); } }
  /// <summary>
  /// Reads SCENE_NULL when no change is pending.
  /// </summary>
  public int   nextSceneID  { get{ return (m_next_scene_id); } }
  // Other name callers use for the current scene ID.
  public int   currentSceneID { get{ return (m_now_scene_id); } }
  /// <summary> 現在遷移していないか(名前に反し、遷移中でなければ true。StoryMgr もこの意味で待つ) </summary>
  public bool isChanging { get { return m_step == STEP.NONE; } }
  /// <summary> このフレームの時点でシーン切り替えの演出まで終わっているか(遷移中でなければ true) </summary>
  public bool isRetainsEndRenditionOfThisFrame { get { return m_step == STEP.NONE; } }
  /// <summary> 遷移中なら LOADING </summary>
  public Def.STATE m_state { get { return (m_step == STEP.NONE) ? Def.STATE.NONE : Def.STATE.LOADING; } }



  /*============================================================================*/
  /*!
  シーンマネージャーインクリメントマネージャー	
  */
  /*============================================================================*/
  public bool initialize()
  {
    // ステップ初期化
    m_step             = STEP.BEGIN_SCENE;  //最初だけ（BEGIN_SCENEからやらないとシーンが始まらない）

    // With INIT, the startRenditionStart call below blackens the screen at once. BEGIN_SCENE, WAIT
    // and ASSETBUNDLE2_WAIT then lead to the 0.5 s fade-in.
    m_rendition        = RENDITION.INIT;
    m_now_scene        = null;
    m_now_scene_id     = (int)SCENE_ID.SCENE_NULL;
    m_next_scene_id    = (int)SCENE_ID.SCENE_NULL;

    // 最初に開いたシーンは
    string active_scene_name = SceneManager.GetActiveScene().name;
    // The index into SCENE_NAME is used as the scene id, so the array order has to match SCENE_ID.
    // For example, an active scene named "Home" gives id 1.
    for( int i = 0, i_max = SCENE_NAME.Length; i < i_max; ++i )
    {
      if( string.Compare( active_scene_name, SCENE_NAME[i] ) == 0 )
      {
        m_now_scene_id = i;
        break;
      }
    }
    // An unrecognised scene keeps SCENE_NULL and zeroed page data, but the machine still runs from
    // BEGIN_SCENE.
    if( m_now_scene_id == (int)SCENE_ID.SCENE_NULL )
    {
      Dbg.LogError( "LowdedLevel_Unknown!!" );
      m_page_data    = 0;
      m_page_data2    = 0;
    }
    
    startRenditionStart();

    // Always returns true.
    return( true );
  }


  /// メモリ解放
  public void clearAllCache()
  {
    // Returns without starting anything if there is no FileLoader or a previous clear is still in
    // flight.
    FileLoader fl = ServiceLocator<FileLoader>.instance;
    if( fl == null )
    {
      return;
    }
    if ( m_async_operation != null )
    {
      return;
    }
    // The returned operation is polled at the top of update(), which holds every step until the
    // operation completes.
    m_async_operation = fl.clearAllCache();
    // Bytes divided by 1024*1024 give MB; for example, 52428800 bytes logs 50.00 MB.
    Dbg.LogWarning( string.Format( "Clear used_mem_before !! " + ((float)Global.getUsedMemory()/(1024 * 1024)).ToString("0.00") + " MB") );
  }

  public void OnClearCache()
  {
    // The next CLEAR_CACHE step consumes this flag and resets it.
    m_is_clear_cache = true;
  }

  /*============================================================================*/
  /*!
  @brief  更新処理
  */
  /*============================================================================*/
  public void update()
  {
    //キャッシュ解放待ち
    if ( m_async_operation != null )
    {
      // While a cache clear is in flight, update returns here and no step advances.
      if ( m_async_operation.isDone == false )
      {
        return;
      }
      else
      {
        // Dropping the finished operation lets this and later calls continue into the step
        // machine, and lets clearAllCache start again.
        m_async_operation = null;
        Dbg.LogWarning( string.Format( "Clear used_mem_after !! " + ((float)Global.getUsedMemory()/(1024 * 1024)).ToString("0.00") + " MB") );
      }
    }

    // 汎用ステップ
    switch (m_step)
    {
    // 何もしていないとき.
    case STEP.NONE:
      {
      }
      break;

    // 演出が終了するのを待つ
    case STEP.RENDITIONOUT_WAIT:
      {
        // Only DEFAULT and ONEWAY wait for the fade-out; NONE and INIT pass on their first call.
        bool is_wait = false;

        switch (m_rendition)
        {
        case RENDITION.DEFAULT:
        case RENDITION.ONEWAY:
          is_wait = (TSingleton<ScreenEffectMgr>.instance.isFade(Global.LAYER.FADE) == false) ? false : true;
          break;
        }

        if(is_wait == false)
        {
          // Any loading UI left from before is removed first. A fresh one is shown only for the
          // two faded renditions.
          LoadingUIMgr.delete();

          switch (m_rendition)
          {
          case RENDITION.DEFAULT:
          case RENDITION.ONEWAY:
            LoadingUIMgr.show();
            break;
          }

          m_step = STEP.LOADINGUI_WAIT;
        }
      }
      break;


    // ローディング画面切替待ち.
    case STEP.LOADINGUI_WAIT:
      {
        // Waits only while a shown loading UI is not yet valid. When none is shown, for example
        // with NONE or INIT, it passes at once.
        if (LoadingUIMgr.isShow() == true && LoadingUIMgr.isValidUI() == false)
        {
          break;
        }

        //シーン切り替えのシーンを開くために、
        //まず破棄して再生成する
        //後から、プリロード処理が終わったら、正しいシーンを開く
        if (m_next_scene_id != m_now_scene_id)
        {
          // Sent while the outgoing scene is still loaded, before the Empty scene replaces it.
          notifyChangeScene();

          // SCENE_EMPTY indexes SCENE_NAME in the same way as every other id. The target scene
          // itself is loaded later, in NEXT_SCENE.
          SceneManager.LoadScene( SCENE_NAME[ (int)SCENE_ID.SCENE_EMPTY ] );

          // Pending FileLoader requests are cancelled on every scene change except one heading to
          // the gacha result scene.
          if ( m_next_scene_id != (int)SCENE_ID.SCENE_GACHARESULT )
          {
            FileLoader fl = ServiceLocator<FileLoader>.instance;
            if ( fl != null )
            {
              fl.CancelAllRequests();
            }
          }
        }

        // Fires on page-only changes too, because only the block above depends on the scene id.
        if ((this.rendition_s_end_callback != null))
        {
          this.rendition_s_end_callback();
        }

        m_step = STEP.MEMORY_RELEASE_WAIT;
      }
      break;

    //メモリ解放待ち
    case STEP.MEMORY_RELEASE_WAIT:
      {
        m_step = STEP.CLEAR_CACHE;  //直後に確保しなければ解放してこない
        break;
      }

    //キャッシュ解放
    case STEP.CLEAR_CACHE:
      {
        // Used memory plus the Mono heap is compared with the cache line. When system memory is
        // not reported high, the line becomes 0, so the sum always reaches it and the cache is
        // cleared.
        uint sum_memory = Global.getUsedMemory() + Profiler.GetMonoUsedSize();
        uint cash_line = Global.getCacheLine();
        if( Global.isSystemMemoryHigh() == false )
        {
          cash_line = 0;
        }
        if( sum_memory >= cash_line || m_is_clear_cache == true )
        {
          clearAllCache();
          m_is_clear_cache = false;
        }
        m_step = STEP.CLEAR_CACHE_WAIT;
      }
      break;

    //キャッシュ解放待ち
    case STEP.CLEAR_CACHE_WAIT:
      // Moves on at once. If clearAllCache started an operation, the check at the top of update()
      // holds the machine there on the following calls.
      m_step = STEP.PRELOAD_LIST_WAIT;
      break;

    // プリロード準備.
    case STEP.PRELOAD_LIST_WAIT:
      {
        var preload_mgr = PreloadAssetsMgr.instance;

        // Waits here while the preload tables are still being read.
        if (preload_mgr != null && preload_mgr.isLoaded == true && preload_mgr.isLoading == true ) {
          break;
        }

        if (preload_mgr != null && preload_mgr.isLoaded == true) {
          if (!preload_mgr.isLoading) {
            // Scene-specific assets are queued once the tables are read.
            // preload() then starts the queue.
            preload_mgr.preloadSceneAssets((SCENE_ID)m_next_scene_id);
          }

          preload_mgr.preload();
        }
      }
      // This step is also reached when there is no preload manager or its tables are not yet
      // loaded; in that case preloading is skipped for this change rather than waited on.
      m_step = STEP.ASSETBUNDLE_WAIT;
      break;

    // アセットバンドル待ち.
    case STEP.ASSETBUNDLE_WAIT:
      {
        var fl = ServiceLocator<FileLoader>.instance;
        if(fl != null)
        {
          // Waits while files are loading, and also while the App's preparing step is NONE. The
          // loading list is logged on each waiting call.
          if (fl.isLoading() == true || (App.PREPARING_STEP)App.instance.nowStep == App.PREPARING_STEP.NONE)
          {
            fl.outputLoadingList ();
            break;
          }
        }

        m_step = STEP.PRECREATESCENE_CALLBACK_WAIT;
      }
      break;

    // シーン生成前コールバック待ち.
    case STEP.PRECREATESCENE_CALLBACK_WAIT:
      // A callback that returns false keeps the machine here and is called again on the next
      // update; a null callback passes at once.
      if (m_preCreateSceneCB != null && !m_preCreateSceneCB()) break;
      m_preCreateSceneCB = null;
      m_step = STEP.NEXT_SCENE;
      break;

    // シーンを切り替える
    case STEP.NEXT_SCENE:
      {
        bool isLoadDone = true;
        bool isLoadDone2 = true;

        // CanStreamedLevelBeLoaded is asked only for ids inside SCENE_NAME; any other id counts as
        // ready.
        if (m_next_scene_id >= 0 && m_next_scene_id < SCENE_NAME.Length)
        {
          isLoadDone2 = Application.CanStreamedLevelBeLoaded( SCENE_NAME[ m_next_scene_id ] );
        }

        isLoadDone = isLoadDone2;

        //切り替え完了したらシーン名を更新
        if (isLoadDone == true)
        {
          // With no pending scene, nothing is applied, but the current scene still goes through
          // WAIT_BEGIN_SCENE and BEGIN_SCENE again.
          if ( m_next_scene_id != (int)SCENE_ID.SCENE_NULL )
          {
            //シーンチェンジ
            if (m_next_scene_id != m_now_scene_id)
            {
              // シーン切り替え
              // ロードした後に現在のシーン名を更新.
              m_now_scene    = null;
              // Clearing the cache makes nowScene search again and find the behaviour from the
              // newly loaded scene.
              m_now_scene_id = (int)SCENE_ID.SCENE_NULL;

              if ( m_next_scene_id != (int)SCENE_ID.SCENE_NULL )
              {
                int next_scene_id = m_next_scene_id;

                m_now_scene_id = m_next_scene_id;
                m_now_page_id  = m_next_page_id;

                createScene((SCENE_ID)m_next_scene_id);

                // If m_next_scene_id changed during createScene, the method returns without
                // clearing it or moving on, which leaves the newer request in place.
                if( next_scene_id != m_next_scene_id )
                {
                  return;
                }
              }
            }
            //ページ切り替え
            else if (m_next_page_id != m_now_page_id)
            {
              // Same scene, different page: the current scene is told to update its page instead
              // of being reloaded.
              m_now_page_id  = m_next_page_id;
              notifyUpdatePage();
            }

            //初期化
            m_next_scene_id = (int)SCENE_ID.SCENE_NULL;
            // -2 marks that no page is pending.
            m_next_page_id  = -2;
          }

          // シーンが始まるのを待つ
          m_step = STEP.WAIT_BEGIN_SCENE;
        }
      }
      break;

    // シーンが始まるのを待つ
    case STEP.WAIT_BEGIN_SCENE:
      // Returns until the new scene's behaviour reports IsInitialized.
      if( nowScene.IsInitialized == false )
      {
        return;
      }

      m_step = STEP.BEGIN_SCENE;
      break;

    // シーンが始まる時
    case STEP.BEGIN_SCENE:
      notifyBeginScene();

      m_step = STEP.WAIT;
      break;

    // APIのチェックをして、ダイアログが出ていなければ次に進む
    case STEP.WAIT:
      // Waits while HttpMgr is busy, then runs a second preload pass now that the scene is
      // running.
      if( TSingleton<HttpMgr>.instance.isBusy()==false )
      {
        var preload_mgr = TSingleton<PreloadAssetsMgr>.instance;

        if (preload_mgr != null && preload_mgr.isLoaded == true) {
          preload_mgr.preload();
        }

        m_step = STEP.ASSETBUNDLE2_WAIT;
      }
      break;

    // アセットバンドル待ち.
    case STEP.ASSETBUNDLE2_WAIT:
      var fl2 = ServiceLocator<FileLoader>.instance;
      if(fl2 != null)
      {
        //アセットバンドルのダウンロード中ならここで止まる
        if (fl2.isLoading() == true || (App.PREPARING_STEP)App.instance.nowStep == App.PREPARING_STEP.NONE)
        {
          break;
        }
      }

      // Sound loading must also finish before the loading UI is hidden and the BGM is changed.
      if( ServiceLocator<SoundMgr>.instance.isLoading == true )
      {
        break;
      }
      LoadingUIMgr.hide();

      // BGM
      Sound.changeSceneBGM( (SCENE_ID)this.nowSceneID, m_now_page_id ); //変更後のbgmid

      // 多分ここで通知
      notifyUpdateDisplay();

      // Starts the fade-in only for INIT and DEFAULT.
      endRenditionStart();
      m_step = STEP.RENDITIONIN_WAIT;
      break;

    // 演出が始まるのを待つ
    case STEP.RENDITIONIN_WAIT:
      {
        // is_wait starts as true, but every RENDITION member sets it below. Only DEFAULT waits,
        // for the fade-in to finish.
        bool is_wait = true;
        switch( m_rendition )
        {
        case RENDITION.NONE:
        case RENDITION.INIT:
        case RENDITION.ONEWAY:
          is_wait = false;
          break;
        case RENDITION.DEFAULT:
          is_wait = (TSingleton<ScreenEffectMgr>.instance.isFade(Global.LAYER.FADE) == false) ? false : true;
          break;
        }

        if(is_wait == false)
        {
          // The step is back to NONE before the callbacks run. A callback that calls
          // setNextSceneID therefore sets a new step that is not overwritten here.
          m_step = STEP.NONE;

          if( TSingleton<QuestGuideMgr>.instance != null )
          {
            TSingleton<QuestGuideMgr>.instance.SetupGuide( (int)GuideManager.GUIDE_TYPE.NONE );
          }

          if( this.rendition_end_callback != null )
          {
            this.rendition_end_callback();
          }
        }
      }
      break;
    }
  }

  /*============================================================================*/
  /*!
  @brief  シーン生成

  @param	SCENE_ID					生成するシーン
  */
  /*============================================================================*/
  void createScene( SCENE_ID type )
  {
    int idx = (int)type;
    string scene_name = SCENE_NAME[idx];

    // Only the part after the last '/' is passed to LoadScene; for example, "a/b/Deck" loads
    // "Deck". The names in SCENE_NAME contain no slash.
    int last_idx = scene_name.LastIndexOf('/');
    if( last_idx != -1 )
    {
      scene_name = scene_name.Substring(last_idx+1);
    }

    // ロード後にシーンを作る
    SceneManager.LoadScene( scene_name );
  }

  /// <summary>
  /// 今参照しているシーンのIDだけ更新。
  /// </summary>
  public bool setNextSceneID( int sceneID, int pageID=0, long data=0, RENDITION rendition = RENDITION.DEFAULT, bool is_setsame=true, System.Func<bool> preCreateSceneCB = null, bool is_clear_stack=true, long have_data = 0 )
  {
    // 現在表示中のシーンIDで、かつフラグが立っていれば何もしない。
    if( is_setsame == false && isNowSceneID( sceneID ) == true )
    {
      // When is_setsame is false, a request for the scene already shown is refused.
      return( false );
    }

    GameMgr gameMgr = TSingleton<GameMgr>.instance;
    // While a return to title is in progress, every scene except the title is refused.
    if( gameMgr.isReturnToTitle==true && sceneID!=(int)SCENE_ID.SCENE_TITLE ){
      return(false);
    }

    // シーンが切り替わる直前に呼ばれるコールバック
    if (before_change_scene_callback != null)
    {
      // The before-change callback can veto the change. Once it allows one, it is removed, so it
      // applies to a single accepted change.
      if (!before_change_scene_callback(sceneID, pageID, data, rendition))
      {
        return false;
      }

      before_change_scene_callback = null;
    }

    // シーンを戻る時の破棄設定
    if ( m_change_stack_data.scene_id != sceneID )
    {
      // The remembered popped entry loses its page data as soon as the target is a different
      // scene.
      m_change_stack_data.page_id   = -2;
      m_change_stack_data.page_data = 0;
    }


    // シーン切り替え
    m_next_scene_id   = sceneID;
    m_next_page_id    = pageID;

    // The target and page are already overwritten, but for SCENE_NULL the method returns false
    // before touching the step, data or fade.
    if( sceneID == (int)SCENE_ID.SCENE_NULL )
    {
      return( false );
    }

    // スタッククリア
    if( is_clear_stack )
    {
      // is_clear_stack defaults to true, so an ordinary jump drops the whole return stack.
      // popStack passes false to keep the rest.
      m_stack.Clear();
    }

    m_page_data       = data;
    m_page_data2      = have_data;
    // Restarts the machine from the fade-out wait even if a change is already running.
    m_step            = STEP.RENDITIONOUT_WAIT;
    m_rendition       = rendition;
    m_preCreateSceneCB = preCreateSceneCB;

    startRenditionStart();
    return( true );
  }


  public bool setNextSceneID( SCENE_ID sceneID, int pageID=0, long data=0, RENDITION rendition = RENDITION.DEFAULT, bool is_setsame=true, System.Func<bool> preCreateSceneCB = null, bool is_clear_stack=true, long have_data = 0 )
  {
    return( setNextSceneID( (int)sceneID, pageID, data, rendition, is_setsame, preCreateSceneCB, is_clear_stack, have_data ) );
  }

  /// <summary>
  /// ページ情報だけ更新。
  /// </summary>
  public bool setNextPageID( int pageID=0, long data=0, System.Func<bool> preCreateSceneCB=null, bool is_clear_stack=true )
  {
    // Re-targets the current scene, so NEXT_SCENE takes the page-only branch. is_setsame is true
    // so the same-scene request is not refused.
    return( setNextSceneID( nowSceneID, pageID, data, RENDITION.DEFAULT, true, preCreateSceneCB, is_clear_stack ) );
  }

  /*============================================================================*/
  /*!
  @brief  現状をスタックに退避
  */
  /*============================================================================*/
  void pushStack( int scene_id=0, int page_id=-1, long data=0, System.Func<bool> preCreateSceneCB = null )
  {
    // A scene_id of 0 stores the current scene id, and a page_id of -1 stores the current page.
    if( scene_id == 0 )
    {
      scene_id = m_now_scene_id;
    }

    if( page_id == -1 )
    {
      page_id  = m_now_page_id;
    }

    StackData stock;
    stock.scene_id      = scene_id;
    stock.page_id       = page_id;
    stock.page_data     = data;
    stock.preCreateSceneCB = preCreateSceneCB;
    m_stack.Add( stock );
  }

  /*============================================================================*/
  /*!
  @brief  前のシーンに戻る

  @param	以下は有効になった瞬間に初期化される
  */
  /*============================================================================*/
  void popStack(bool is_change = true, RENDITION rendition = RENDITION.DEFAULT)
  {
    // With is_change false, the top entry is simply discarded and no jump is made; an empty stack
    // is ignored.
    if (is_change == false)
    {
      if ( isStack() )
      {
        m_stack.RemoveAt(m_stack.Count - 1);
      }
      return;
    }

    if ( !isStack() )
    {
      Dbg.LogWarning( "ScenesStack_is_zero_size!!" );
      return;
    }

    // スタックシーンの取得
    m_change_stack_data = m_stack[ m_stack.Count-1 ];
    // The entry is removed even when it equals the current scene and page, in which case no change
    // is requested.
    m_stack.RemoveAt( m_stack.Count-1 );

    // シーンIDが違う場合変更
    if( m_change_stack_data.scene_id != m_now_scene_id )
    {
      // シーン切り替え
      setNextSceneID( m_change_stack_data.scene_id, m_change_stack_data.page_id, m_change_stack_data.page_data, rendition, true, m_change_stack_data.preCreateSceneCB, false );

      // 次回破棄設定
      m_change_stack_data.scene_id = (int)SCENE_ID.SCENE_NULL;
      // The copy is reset after the request, so a later jump to another scene finds no page data
      // to carry.
      m_change_stack_data.page_id  = -2;
      m_change_stack_data.page_data= 0;
      m_change_stack_data.preCreateSceneCB = null;
    }
    // 表示しているシーンの中でのジャンプ
    else if( m_change_stack_data.page_id != m_now_page_id )
    {
      // Keeps the rest of the stack (is_clear_stack false) and passes along the entry's data and
      // callback.
      setNextPageID( m_change_stack_data.page_id, m_change_stack_data.page_data, m_change_stack_data.preCreateSceneCB, false );

      // 次回破棄設定
      m_change_stack_data.page_id   = -2;
      m_change_stack_data.page_data = 0;
      m_change_stack_data.preCreateSceneCB = null;
    }
  }

  /*============================================================================*/
  /*!
  @brief  スタッククリア
  */
  /*============================================================================*/
  public void clearStack()
  {
    m_stack.Clear();
    // -1 for the current page and -2 for the next keep them unequal, so a same-scene request for
    // page 0 or higher takes the page-change branch.
    m_now_page_id = -1;
    m_next_page_id = -2;
  }

  /*============================================================================*/
  /*!
  @brief  スタックの最後を取得
  */
  /*============================================================================*/
  public StackData callStackEnd()
  {
    // An empty stack returns a SCENE_NULL entry with page 0 instead of throwing.
    if (m_stack.Count == 0)
    {
      StackData tmp = new StackData();
      tmp.scene_id = (int)SCENE_ID.SCENE_NULL;
      tmp.page_id  = 0;
      tmp.page_data = 0;
      tmp.preCreateSceneCB = null;
      return tmp;
    }

    // Peeks at the top without removing it.
    return m_stack[ m_stack.Count-1 ];
  }

  /*============================================================================*/
  /*!
  @brief  スタックデータを所持してるかどうか
  */
  /*============================================================================*/
  public bool isStack()
  {
    return( m_stack.Count > 0 );
  }

  /*============================================================================*/
  /*!
  @brief  スタックのIDを取得
  */
  /*============================================================================*/
  public int peekStack()
  {
    // Falls back to SCENE_TITLE when the stack is empty.
    return( isStack() ? m_stack.Last<StackData>().scene_id : (int)SCENE_ID.SCENE_TITLE );
  }

  /*============================================================================*/
  /*!
  @brief  今を積む
  */
  /*============================================================================*/
  public void pushNow( long data=0 )
  {
    pushStack( scene_id:nowSceneID, page_id:nowPageID, data:data );
  }

  /*============================================================================*/
  /*!
  @brief  今を積んでから今を書き換え
  */
  /*============================================================================*/
  public void pushNowAndChange( int scene_id, int page_id=0, long data=0, long have_data=0, RENDITION rendition = RENDITION.DEFAULT, System.Func<bool> preCreateSceneCB = null )
  {
    if ( scene_id == (int)SCENE_ID.SCENE_NULL ) { scene_id = nowSceneID; }
    // The target goes on top with have_data as its page data.
    pushStack( scene_id, page_id, have_data, preCreateSceneCB );
    // popStack takes that entry straight back off and requests the jump with is_clear_stack false,
    // so the older entries stay.
    popStack(true, RENDITION.DEFAULT);
    // The change only runs in later update() calls, so nowSceneID and nowPageID still name the old
    // place here. This pushes the return point above the older entries.
    pushNow( data );
  }

  /*============================================================================*/
  /*!
  @brief  積む
  */
  /*============================================================================*/
  public void push( int scene_id, int page_id, long data, System.Func<bool> preCreateSceneCB = null )
  {
    pushStack( scene_id,page_id,data, preCreateSceneCB );
  }

  /*============================================================================*/
  /*!
  @brief  下ろす
  */
  /*============================================================================*/
  public void pop( bool change=true )
  {
    popStack( change, RENDITION.DEFAULT );
  }

  /*============================================================================*/
  /*!
  @brief  エラーダイアログ表示
  */
  /*============================================================================*/
  public void openErrorDialog( string message )
  {
    // Does nothing while any popup exists, while already in ERROR, or when the current id is
    // already SCENE_EMPTY.
    if( TSingleton<PopupUIMgr>.instance.isCreatedPopup() == false )
    {
      // エラー対応処理中の画面
      if( m_step != STEP.ERROR )
      {
        if( m_now_scene_id != (int)SCENE_ID.SCENE_EMPTY )
        {
          // The machine stops in ERROR. The current id becomes SCENE_EMPTY, so repeated calls
          // return early, and Home becomes the pending target.
          m_step = STEP.ERROR;
          
          m_now_scene_id = (int)SCENE_ID.SCENE_EMPTY;
          m_next_scene_id = (int)SCENE_ID.SCENE_HOME;

          DialogMgr dialogMgr = TSingleton<DialogMgr>.instance;
          if( dialogMgr != null )
          {
            dialogMgr.openErrorDialogDefault( message, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE );
          }

          LoadingUIMgr.delete();
        }
      }
    }
  }

  ////////////////////////////////////////////////////////////////////////////
  // 指定したIDが現在表示中のシーンか
  public bool isNowSceneID(int sceneid)
  {
    return( (sceneid == nowSceneID) ? true : false );
  }

  public bool isNowSceneID( SCENE_ID sceneid )
  {
    return( isNowSceneID( (int)sceneid ) );
  }

  private void notifyBeginScene()
  {
    if (this.nowScene != null)
    {
      this.nowScene.notifyBeginScene();
    }
  }

  private void notifyUpdatePage()
  {
    if (this.nowScene != null)
    {
      this.nowScene.notifyUpdatePage();
    }
  }

  private void notifyUpdateDisplay()
  {
    // instanceNoCreate notifies IntroMgr only if it already exists.
    if (ServiceLocator<IntroMgr>.instanceNoCreate != null)
    {
      ServiceLocator<IntroMgr>.instanceNoCreate.notifyUpdateDisplay();
    }

    if (this.nowScene != null)
    {
      this.nowScene.notifyUpdateDisplay();
    }
  }

  private void notifyChangeScene()
  {
    // Called from LOADINGUI_WAIT before the Empty scene is loaded, so nowScene still refers to the
    // outgoing scene.
    if( App.instance != null )
    {
      App.instance.notifyChangeScene();
    }
    if( ServiceLocator<IntroMgr>.instanceNoCreate != null )
    {
      ServiceLocator<IntroMgr>.instanceNoCreate.notifyChangeScene();
    }

    if (this.nowScene != null)
    {
      this.nowScene.notifyChangeScene();
    }

    if( TSingleton<ScriptorMgr>.instance != null )
    {
      TSingleton<ScriptorMgr>.instance.notifyChangeScene();
    }

    if( TSingleton<ScreenEffectMgr>.instance != null )
    {
      TSingleton<ScreenEffectMgr>.instance.notifyChangeScene();
    }
    
    if( TSingleton<WebMgr>.instance != null )
    {
      TSingleton<WebMgr>.instance.notifyChangeScene();
    }
  }


  /*============================================================================*/
  /*!
  演出開始直前	
  */
  /*============================================================================*/
  void startRenditionStart()
  {
    // Fires for every rendition, NONE included.
    if ((this.rendition_s_start_callback != null))
    {
      this.rendition_s_start_callback();
    }

    switch(m_rendition)
    {
    case RENDITION.INIT:
      // INIT jumps straight to black with zero duration.
      TSingleton<ScreenEffectMgr>.instance.fade(Color.black, Color.black, 0.0f, Global.LAYER.FADE, true, true);
      break;
    case RENDITION.DEFAULT:
    case RENDITION.ONEWAY:
      Color currentScreenColor = new Color();
      // DEFAULT and ONEWAY fade from clear to black over 0.5 s only when the layer is not already
      // black, so a change requested on a black screen does not flash clear first.
      TSingleton<ScreenEffectMgr>.instance.getFadeColor(out currentScreenColor,Global.LAYER.FADE);
      if( currentScreenColor != Color.black )
        TSingleton<ScreenEffectMgr>.instance.fade(Color.clear, Color.black, 0.5f, Global.LAYER.FADE, true, true);
      break;
    }
  }

  /*============================================================================*/
  /*!
  演出終了直前	
  */
  /*============================================================================*/
  void endRenditionStart()
  {
    // Fires for every rendition, but only INIT and DEFAULT fade from black to clear over 0.5 s.
    if ((this.rendition_e_start_callback != null))
    {
      this.rendition_e_start_callback();
    }
    switch(m_rendition)
    {
    case RENDITION.INIT:
    case RENDITION.DEFAULT:
      TSingleton<ScreenEffectMgr>.instance.fade(Color.black, Color.clear, 0.5f, Global.LAYER.FADE, true, true);
      break;
    }
  }

}

}
