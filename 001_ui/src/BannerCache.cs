/*
 * Caches banner textures downloaded by URL, and sorts server banner info into one list per banner
 * kind. LoadBannerTex answers from the texture cache, adds the callback to an existing queued
 * entry for the same URL, or queues a new entry. Send fetches only the head of the queue through
 * HttpMgr, and Recv caches the result or moves a failure to the tail until its retries run out,
 * then sends the next entry. While a fetch is in flight, Release and Clear defer their work to
 * flags that Recv acts on. Scene changes reset the busy flag and drop pending requests.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// バナーのキャッシュ管理
/// </summary>
public class BannerCache : TSingleton<BannerCache> {
  /// <summary>
  /// True from Send until Recv accepts a response or a scene change resets it; while true, new
  /// requests only queue, so one download runs at a time.
  /// </summary>
  private bool m_load = false; //!< 読込中
  private bool m_del_request = false; //!< 削除リクエスト
  private bool m_clear_request = false; //!< クリアリクエスト
  private List<Data> m_data_list = new List<Data>(); //!< データリスト
  private List<LoadData> m_load_list = new List<LoadData>(); //!< 読み込みリスト
  /// <summary>
  /// Each banner from info.banners sits in ALL and may also sit in one kind list, so the lists
  /// share the same objects.
  /// </summary>
  private List<Banner>[] m_banner_list = new List<Banner>[(int)KIND.sizeof_KIND]; //!< バナーリスト
  /// <summary>
  /// A URL gets up to five attempts: retry_count starts here and is decremented on each failure,
  /// and the entry is requeued only while the count stays above zero.
  /// </summary>
  private static readonly int RETRY_COUNT = 5; //!< リトライ回数

  /// <summary>
  /// 初期化
  /// </summary>
  public void Initialize()
  {
    // The lists stay null until this loop runs, so Initialize must be called before SetBannerData
    // or GetBannerList.
    scene.SimpleSceneMgr.instance.rendition_end_callback += OnChangeScene;
    for( int i = 0, max = m_banner_list.Length; i < max; ++i ){
      m_banner_list[i] = new List<Banner>();
    }
  }

  /// <summary>
  /// 破棄
  /// </summary>
  public void Release( bool check_force_flag = false )
  {
    // During a load the teardown is deferred; Recv later calls Release(true) to skip this check.
    if( m_load == true && check_force_flag == false ){
      m_del_request = true;
    } else {
      scene.SimpleSceneMgr.instance.rendition_end_callback -= OnChangeScene;
      Clear( true );
      delete();
    }
  }

  /// <summary>
  /// クリア
  /// </summary>
  public void Clear( bool force_clear = false )
  {
    //ロード済みテクスチャをクリア
    m_data_list.Clear();

    // Cached textures go at once, but the queue is kept during a load so Recv still finds its head
    // entry; Recv then calls Clear(true).
    if( m_load == true && force_clear == false ){
      m_clear_request = true;
    } else {
      //ロードリクエストクリア
      m_load_list.Clear();
    }
  }

  /// <summary>
  /// バナー情報設定
  /// </summary>
  public void SetBannerData( proto.HomeShowReceiveData info )
  {
    Dbg.Log( "BannerCache.SetBannerData: バナー情報設定" );

    //ホームバナーに関しては開放情報がサーバーから降りてこない為自前で計算する
    proto.HomeNotificationInfo home_info = GameMgr.instance.NotificationInfo;
    // Each flag tests one bit of unlock_feature_flag; home and team battle banners are added to
    // their kind lists only when their bit is set, but still go into ALL.
    bool is_released_home_banner = ( home_info.unlock_feature_flag & 16L ) != 0; //ピックアップタイム開放
    bool is_released_team_banner = ( home_info.unlock_feature_flag & 16384L ) != 0; //チームバトル開放

    //前回リスト解放
    ClearCallback();

    //バナータイプ毎に初期化
    for( KIND i = KIND.HOME; i < KIND.sizeof_KIND; ++i ){
      // Banners are released only through ALL, so each banner shared with a kind list is released
      // once.
      if( i == KIND.ALL ){
        //ALL以外はリストの中身をポインタで共有している
        foreach( Banner it in m_banner_list[(int)i] ){
          it.Release();
        }
      }
      m_banner_list[(int)i].Clear();
    }

    //クエストバナー設定
    if( info.quests != null && 0 < info.quests.Length ){
      int i = info.quests.Length;
      proto.QuestReceiveInfo set_quest_data = null;
      // Only the last QuestInfo is used, and the first new_quest entry is preferred over the first
      // now_quest entry.
      proto.QuestInfo quest_data = info.quests[i-1];
      if( quest_data.new_quest != null && 0 < quest_data.new_quest.Length ){
        set_quest_data = quest_data.new_quest[0];
      } else
      if( quest_data.now_quest != null ){
        set_quest_data = quest_data.now_quest[0];
      }
      if( set_quest_data != null ){
        Dbg.Log( "BannerCache.SetBannerData: ホームクエストバナー情報登録" );
        m_banner_list[(int)KIND.HOME].Add( new Banner( set_quest_data ) );
      }
    }

    //バナー設定
    if( info.banners != null ){
      foreach( proto.HomeBannerInfo it in info.banners ){
        var banner = new Banner( it );
        // A type outside these cases skips every kind list but is still added to ALL below.
        switch( (HOME_BANNER_TYPE)it.home_banner_type ){
          case HOME_BANNER_TYPE.HOME:
          case HOME_BANNER_TYPE.QUEST:
            Dbg.Log( "BannerCache.SetBannerData: ホームバナー情報登録" );
            //ホーム画面ピックアップタイム以降に開放
            if( is_released_home_banner ){
              m_banner_list[(int)KIND.HOME].Add( banner );
            }
            break;
          case HOME_BANNER_TYPE.EXPLORE:
            Dbg.Log( "BannerCache.SetBannerData: 探索バナー情報登録" );
            m_banner_list[(int)KIND.EXPLORE].Add( banner );
            break;
          case HOME_BANNER_TYPE.TEAMBATTLE:
            Dbg.Log( "BannerCache.SetBannerData: チームバトルバナー情報登録" );
            if( is_released_team_banner ){
              m_banner_list[(int)KIND.TEAM_BATTLE].Add( banner );
            }
            break;
          case HOME_BANNER_TYPE.GACHA:
            Dbg.Log( "BannerCache.SetBannerData: ガチャバナー情報登録" );
            m_banner_list[(int)KIND.GACHA].Add( banner );
            break;
        }
        m_banner_list[(int)KIND.ALL].Add( banner );
      }
    }
  }

  /// <summary>
  /// バナーリスト取得
  /// </summary>
  public List<Banner> GetBannerList( KIND kind )
  {
    // Any kind outside HOME..ALL, including sizeof_KIND, yields null, which GetBannerNum turns
    // into 0; a valid kind returns the live internal list.
    if( kind < (KIND)0 || KIND.sizeof_KIND <= kind ){
      return null;
    }
    return m_banner_list[(int)kind];
  }

  /// <summary>
  /// バナー数取得
  /// </summary>
  public int GetBannerNum( KIND kind )
  {
    var banner_list = GetBannerList( kind );
    return banner_list != null ? banner_list.Count : 0;
  }

  /// <summary>
  /// バナーテクスチャ取得
  /// </summary>
  public void LoadBannerTex( string url, BannerCallback callback )
  {
    // A null or empty URL invokes the callback at once with null, before this method returns.
    if( url == null ){
      Dbg.LogWarning( "BannerCache.LoadBannerTex: urlがnull" );
      if( callback != null ){
        callback.Invoke( null );
      }
      return;
    }

    if( url.Length <= 0 ){
      Dbg.Log( "BannerCache.LoadBannerTex: urlのサイズがない" );
      if( callback != null ){
        callback.Invoke( null );
      }
      return;
    }

    foreach( var it in m_data_list ){
      if( it.tex != null && string.Compare( it.url, url ) == 0 ){
        Dbg.Log( "BannerCache.LoadBannerTex: キャッシュから取得" );
        if( callback != null ){
          callback.Invoke( it.tex );
        }
        return;
      }
    }

    // For example, two calls for the same URL before it loads leave one entry with two callbacks,
    // so one download serves both.
    foreach( var it in m_load_list ){
      if( string.Compare( it.url, url ) == 0 ){
        Dbg.Log( "BannerCache.LoadBannerTex: 予約リスト多重登録" );
        if( callback != null ){
          it.callback.Add( callback );
        }
        return;
      }
    }

    var data = new LoadData();
    data.url = url;
    data.retry_count = RETRY_COUNT;
    if( callback != null ){
      data.callback.Add( callback );
    }

    m_load_list.Add( data );

    // When a fetch is already running, Recv picks up this entry later.
    if( m_load == false && 0 < m_load_list.Count ){
      Send();
    }
  }

  /// <summary>
  /// コールバッククリア
  /// </summary>
  private void ClearCallback()
  {
    // Queued downloads continue and are still cached, but callers registered for the previous
    // banner set are no longer notified.
    foreach( var item in m_load_list ){
      item.callback.Clear();
    }
  }

  /// <summary>
  /// 送信
  /// </summary>
  private void Send()
  {
    Dbg.Log( string.Format( "BannerCache.Send: {0}\n残り[{1}]", m_load_list[0].url, m_load_list.Count ) );
    m_load = true;
    // The head entry stays in the list until Recv removes it.
    HttpMgr.Ins.send( m_load_list[0].url, Recv );
  }

  /// <summary>
  /// 受信
  /// </summary>
  private void Recv( Texture2D tex, string url )
  {
    // A response for a URL other than the head entry belongs to a request abandoned at a scene
    // change, and is ignored. A failure carries no URL and is taken as the head entry's.
    if( url != null && 0 < m_load_list.Count && string.Compare( m_load_list[0].url, url ) != 0 ){
      return;
    }

    m_load = false;

    // The deferred release comes before the deferred clear, and the received texture is neither
    // cached nor passed to callbacks.
    if( m_del_request == true ){
      Dbg.Log( "BannerCache.Recv: 削除リクエストにより終了" );
      m_del_request = false;
      Release( true );
      return;
    }

    if( m_clear_request == true ){
      Dbg.Log( "BannerCache.Recv: クリアリクエストにより終了" );
      m_clear_request = false;
      Clear( true );
      return;
    }

    // A scene change can empty the queue before the response arrives.
    if( m_load_list.Count == 0 ){
      return;
    }

    Dbg.Log( "BannerCache.Recv: " + m_load_list[0].url + " >>> " + ( tex != null ? "成功" : "失敗" ) );

    var load_data = m_load_list[0];
    bool retry = false;

    // The head is removed before a retry is appended, so a retry goes to the tail: queue [A, B]
    // with A failing (count 5 to 4) becomes [B, A].
    m_load_list.RemoveAt( 0 );

    if( tex != null ){
      var data = new Data();
      data.url = load_data.url;
      data.tex = tex;
      m_data_list.Add( data );
    } else {
      if( 0 < ( --load_data.retry_count ) ){
        retry = true;
      }
    }

    if( retry == true ){
      m_load_list.Add( load_data );
    } else {
      // Callbacks run once, with the texture on success or null after the last failed attempt.
      if( 0 < load_data.callback.Count ){
        foreach( var it in load_data.callback ){
          it.Invoke( tex );
        }
      }
    }

    if( 0 < m_load_list.Count ){
      Dbg.Log( string.Format( "BannerCache.Recv: 次へ 残り[{0}]", m_load_list.Count ) );
      Send();
    }
  }

  /// <summary>
  /// シーン切り替わり
  /// </summary>
  private void OnChangeScene()
  {
    // Clearing the busy flag lets the next LoadBannerTex start a fetch at once instead of waiting
    // for the abandoned response.
    m_load = false;

    var id = (scene.SCENE_ID)scene.SimpleSceneMgr.instance.nowSceneID;
    switch( id ){
      // Returning home answers every pending callback with null before the queue is dropped; title
      // and battle also drop the cached textures.
      case scene.SCENE_ID.SCENE_HOME: //探索を抜けた時
        Dbg.LogWarning( "BannerCache.OnChangeScene: 残りのロードリクエストを失敗で返す" );
        foreach( var it in m_load_list ){
          if( 0 < it.callback.Count ){
            foreach( var it_cb in it.callback ){
              it_cb.Invoke( null );
            }
          }
        }
        break;
      case scene.SCENE_ID.SCENE_TITLE: //ゲーム終了
      case scene.SCENE_ID.SCENE_BATTLE: //クエスト開始
        //念の為キャッシュクリア
        Dbg.Log( "BannerCache.OnChangeScene: キャッシュクリア" );
        Clear( false );
        break;
    }

    //リクエストクリア
    m_load_list.Clear();
  }

  public enum KIND //!< バナー種類列挙
  {
    HOME = 0, //!< ホーム
    EXPLORE, //!< 探索
    TEAM_BATTLE, //!< チームバトル
    GACHA, //!< ガチャ
    ALL, //!< 全て

    /// <summary>
    /// Gives the number of kinds, which sizes m_banner_list and bounds GetBannerList.
    /// </summary>
    sizeof_KIND
  }

  /// <summary>
  /// バナーコールバック
  /// </summary>
  public delegate void BannerCallback( Texture2D p0 );

  /// <summary>
  /// 個別情報
  /// </summary>
  public class Data
  {
    public string url; //!< URL
    public Texture2D tex; //!< テクスチャ
  }

  /// <summary>
  /// 読み込み情報
  /// </summary>
  public class LoadData
  {
    public string url; //!< URL
    public int retry_count; //!< リトライ回数
    /// <summary>
    /// Holds every caller waiting on this URL, added by LoadBannerTex and emptied by ClearCallback.
    /// </summary>
    public List<BannerCallback> callback = new List<BannerCallback>(); //!< コールバックリスト
  }
}
