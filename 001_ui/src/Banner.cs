/*
 * Represents one home-screen banner, built either from a HomeBannerInfo, whose open_url is
 * classified by CommandExecutor.GetCommandType and whose image comes from BannerCache, or from a
 * QuestReceiveInfo, which uses a fixed quest image and the QUEST type. Texture loads finish
 * asynchronously and are reported through notifyLoadTex and the tex property. OnClick either
 * starts the quest through Home's questExecutor or passes the stored string to
 * CommandExecutor.ExecCommand.
 */
using UnityEngine;
using System;

/// <summary>
/// バナー.
/// </summary>
public class Banner {

    /// <summary>
    /// 表示タイプ.
    /// </summary>
    public enum DISP
    {
        Tex = 0,
        QuestBanner = 1,
    }

    /// <summary>
    /// バナーURLのコマンドタイプ.
    /// </summary>
    private CommandExecutor.TYPE m_type;

    /// <summary>
    /// 表示タイプ.
    /// </summary>
    private DISP m_disp;

    /// <summary>
    /// バナーの文字列.
    /// </summary>
    private string m_run_string;

    /// <summary>
    /// バナー通知情報.
    /// </summary>
    private proto.HomeBannerInfo m_banner_info;

    /// <summary>
    /// テクスチャ.
    /// </summary>
    private Texture2D m_tex;

    /// <summary>
    /// HomeQuestBannerのクエスト情報.
    /// </summary>
    private proto.QuestReceiveInfo m_quest_info;

    /// <summary>
    /// テクスチャ読み込み終了時.
    /// </summary>
    public event Action<Texture2D> notifyLoadTex;

    /// <summary>
    /// バナーURLのコマンドタイプ.
    /// </summary>
    public CommandExecutor.TYPE type {
        get { return m_type; }
    }

    /// <summary>
    /// 表示タイプ.
    /// </summary>
    public DISP disp {
        get { return m_disp; }
    }

    /// <summary>
    /// テクスチャ.
    /// </summary>
    public Texture2D tex {
        get { return m_tex; }
    }

    /// <summary>
    /// バナー通知情報.
    /// </summary>
    public proto.HomeBannerInfo banner_info {
        get { return m_banner_info; }
    }

    public proto.QuestReceiveInfo quest_info {
        get { return m_quest_info; }
    }

    /// <summary>
    /// HomeQuestBanner用コンストラクタ
    /// </summary>
    /// <param name="info">QuestReceiveInfoからbanner用の情報だけ送ってもらっている</param>
    public Banner( proto.QuestReceiveInfo info ) {
        // m_run_string stays null here; OnClick never reaches ExecCommand for this banner because
        // its type is QUEST.
        m_type = CommandExecutor.TYPE.QUEST;
        m_disp = DISP.QuestBanner;
        m_quest_info = info;

        // 画像のこの仕様はバナーイベントのものとは異なり、専用の画像になります
        TextureMgr.loadAsync( "05_Image_Assets/banner/Quest_01", ( Texture2D tex ) => {
            m_tex = tex;
            if ( notifyLoadTex != null ) {
                notifyLoadTex( tex );
            }
        }, this );
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public Banner( proto.HomeBannerInfo info ) {
        m_disp = DISP.Tex;
        m_run_string = info.open_url;
        m_banner_info = info;
        m_type = CommandExecutor.GetCommandType( m_run_string );
        // No texture is requested when the URL matches no command or home_banner_type is 2; tex
        // then stays null and notifyLoadTex does not fire unless LoadTex is called later.
        if ( m_type != CommandExecutor.TYPE.NONE )
        {
            if ( m_banner_info.home_banner_type != 2 )
            {
                // Starts inside the constructor, so only handlers attached before the load
                // completes get the event; tex keeps the result for later readers.
                LoadTex();
            }
        }
    }

    /// <summary>
    /// リソース開放.
    /// </summary>
    public void Release() {
        // Passing this drops the load callbacks that were registered with this banner as owner.
        FileLoader loader = ServiceLocator<FileLoader>.Instance;
        if ( loader != null ) {
            loader.removeCallback( this );
        }
    }

    /// <summary>
    /// テクスチャを読み込む.
    /// </summary>
    public void LoadTex() {
        Dbg.LogWarning( "Banner.LoadTex: " );
        TSingleton<BannerCache>.Instance.LoadBannerTex( m_banner_info.image_url, ( Texture2D tex ) => {
            // On a null result the Blank placeholder is loaded instead, and notifyLoadTex is
            // raised with that texture.
            if ( tex != null ) {
                Dbg.LogWarning( string.Format( "Banner.LoadTex: 成功\n{0}", m_banner_info.image_url ) );
                m_tex = tex;
                if ( notifyLoadTex != null ) {
                    notifyLoadTex( tex );
                }
            } else {
                Dbg.LogWarning( string.Format( "Banner.LoadTex: 失敗による仮テクスチャ読み込み開始\n{0}", m_banner_info.image_url ) );
                TextureMgr.loadAsync( "05_Image_Assets/banner/Blank", ( Texture2D next_tex ) => {
                    Dbg.LogWarning( string.Format( "Banner.LoadTex: 失敗による仮テクスチャ読み込み終了\n{0}", m_banner_info.image_url ) );
                    m_tex = next_tex;
                    if ( notifyLoadTex != null ) {
                        notifyLoadTex( next_tex );
                    }
                }, this );
            }
        } );
    }

    public void OnClick()
    {
        Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
        switch ( m_type ) {
            case CommandExecutor.TYPE.QUEST:
            {
                // A banner built from HomeBannerInfo whose URL classifies as QUEST has no quest
                // info, so a click only plays the sound.
                if ( m_quest_info == null )
                {
                    return;
                }
                if ( TSceneBaseBehaviourSingleton<Home>.Instance == null )
                {
                    return;
                }

                // The handler is attached before ExecQuest so it is in place when the quest
                // process ends; OnCompleteQuestProcess detaches it again, so each click adds it
                // once.
                TSceneBaseBehaviourSingleton<Home>.Instance.questExecutor.OnEndedQuestProcessFunc += OnCompleteQuestProcess;
                TSceneBaseBehaviourSingleton<Home>.Instance.questExecutor.ExecQuest(m_quest_info);
                if ( TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null )
                {
                    TSceneBaseBehaviourSingleton<menu.Menu>.Instance.CloseMenuItems();
                }
                TSceneBaseBehaviourSingleton<Home>.Instance.QuestCheckStart();
            }
            break;
            default:
            {
                CommandExecutor.ExecCommand( m_run_string );
            }
            break;
        }
    }

    /// <summary>
    /// Undoes what OnClick set up: reopens the menu on the Home item, ends the quest check and
    /// detaches itself. If Home no longer exists, the handler is not detached.
    /// </summary>
    void OnCompleteQuestProcess()
    {
        if ( TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null )
        {
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.OpenMenuItems(menu.ITEM.Home);
        }

        if ( TSceneBaseBehaviourSingleton<Home>.Instance != null )
        {
            TSceneBaseBehaviourSingleton<Home>.Instance.QuestCheckEnd();
            TSceneBaseBehaviourSingleton<Home>.Instance.questExecutor.OnEndedQuestProcessFunc -= OnCompleteQuestProcess;
        }
    }
}
