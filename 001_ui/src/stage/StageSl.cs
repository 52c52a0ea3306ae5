/*
 * Runs the stage select screen. SetStageInfo builds a graph from the stage quest data, creates one
 * icon per node asynchronously, and counts the callbacks down; the last callback draws the routes.
 * Show first runs the map tutorial or the loop-reset dialog. It then shows clear notifications
 * through NotificationProcesser, one dialog per entry, each opened by the previous dialog's OK.
 * Next it animates the routes of newly cleared stages with RouteDirector, then plays pending mini
 * stories in a coroutine that closes and reopens the UI. The OnCreateIcon, OnCreateRoute and
 * OnPlayingMiniStory flags make IsBusy reject taps, and the ScreenEffectMgr wall covers each phase
 * until it ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
//! @addtogroup OvertureHeleper
//! @{
#region Namespace
/// @namespace stage
/// ステージ用基底クラスの格納namespace
namespace stage
{
//! @addtogroup StageSl
//! @{

//__________________________________________________________________________________________
/// ステージクリア通知処理 stage::NotificationProcesser.cs
///
///		- ステージ選択画面で、受け取ったステージクリア通知情報からウィンドウを開く処理をする
///		機能 
///			- ステージ選択画面で、ステージをクリアしたときに、そのステージ関係の通知を表示する
///			- 但し、通知するものは、クリア通知 + 特典が設定されているステージのみ
/// 
//__________________________________________________________________________________________
/*************************************************************************************/
/*! @class NotificationProcesser
 *  @brief ステージクリア通知の処理クラス
 *	 ステージ選択画面にあるものであり
 *	 受け取ったステージクリア通知情報からウィンドウ制御をする
 ----------------------------------------------------------------
 * 機能 
 *		- ステージ選択画面で、ステージをクリアしたとき 
 *		-- クリア通知 + 特典が設定されているものをソートしたものを通知する
 *
 *
 ----------------------------------------------------------------
*/

internal class NotificationProcesser
{
    //--- Public 変数 -------------------------------------------------------

    //--- Public 関数 -------------------------------------------------------
    public NotificationProcesser()
    {
        // Nothing is set up here; the notification index starts at zero from its field default and
        // is only ever advanced, and the shown caller creates a fresh instance for each run.
        return;
    }
    //-----------------------------------------------------------------------------------
    /// 処理の実行
    /// @param[in] a_notifications     通知情報の配列
    /// @param[in] end_callback     対象が見つかった場合のコールバック関数
    /// @return なし
    //-----------------------------------------------------------------------------------
    public void exec(
            proto.StageQuestClearNotificationInfo[]   a_notifications	//- ステージ情報取得APIで返される通知情報
           , Action end_callback = null
           )
    {
        // Kept in fields because openNotificationWindow and onCloseNotificationWindow read them
        // later, across dialog closes, after exec has returned.
        m_notifications = a_notifications;
        m_end_callback = end_callback;

        // A null or empty array shows no dialog and runs the end callback at once, synchronously,
        // so the caller's chain still continues.
        if (m_notifications == null || m_notifications.Length <= 0)
        {
            if (m_end_callback != null)
            {
                m_end_callback();
            }
            return;
        }

        // Only the first entry is shown here; each later one is opened from the close handler of
        // the one before it.
        openNotificationWindow();
    }


    //--- Private 変数 ------------------------------------------------------
    // 通知情報の配列
    private proto.StageQuestClearNotificationInfo[]  m_notifications;  
    // 現在の通知情報の配列の吸い込み番号
    private int m_current_notification_idx;
    // 終了時のコールバック
    Action m_end_callback;
    //--- Private 関数 ------------------------------------------------------

    //-----------------------------------------------------------------------------------
    /// 通知情報からウィンドウを開き、終了時処理を登録する
    /// @param[in] なし     
    /// @return なし
    //-----------------------------------------------------------------------------------
    private void openNotificationWindow()
    {
        // The index is in range here because exec rejects empty arrays and the close handler
        // checks the bound before calling again.
        proto.StageQuestClearNotificationInfo info = m_notifications[m_current_notification_idx];
        // The body starts with a line holding the stage name, and one of two further lines is
        // appended after it.
        string body = StrTable.format( StrTable.MAIN_ID.STAGE, 100, ( int )StrTable.SUB_ID.STAGE._100._1, info.stage_name );
        // A nonzero is_break_reward_receive appends a fixed line; zero appends a line filled with
        // need_point instead.
        if ( info.is_break_reward_receive != 0 )
        {
            body += StrTable.format( StrTable.MAIN_ID.STAGE, 100, ( int )StrTable.SUB_ID.STAGE._100._2 );
        }
        else
        {
            body += StrTable.format( StrTable.MAIN_ID.STAGE, 100, ( int )StrTable.SUB_ID.STAGE._100._3, info.need_point );
        }
        // The close handler is the OK callback, so the next notification waits until the player
        // dismisses this one.
        DialogMgr.Inst.openOneBtnLargeDialog(
               StrTable.getString( StrTable.MAIN_ID.STAGE, 100, ( int )StrTable.SUB_ID.STAGE._100._0 )     //- 特典受け取りお知らせ
             , body
             , StrTable.getString( StrTable.MAIN_ID.COMMON , 0, ( int )StrTable.SUB_ID.COMMON._0._2 )    //- OK
             , null  //- 0
             , null  //- 1
             , onCloseNotificationWindow  //- OK
             , null //- tag
             , Global.LAYER.N);
    }
    //-----------------------------------------------------------------------------------
    /// 終了時処理		
    ///		ウィンドウが閉じられた時に通知情報の配列の吸い込み番号をカウントアップし
    ///	通知終了か、他の通知を表示する	
    /// @param[in] なし	
    /// @return なし
    //-----------------------------------------------------------------------------------
    void onCloseNotificationWindow()
    {
        // With three entries, the closes at indexes 0 and 1 open the next dialog; after the third,
        // the index is 3 >= 3 and the end callback runs once.
        m_current_notification_idx++;
        if ( m_current_notification_idx>=m_notifications.Length)
        {
            if (m_end_callback != null)
            {
                m_end_callback();
            }
            return;
        }
        openNotificationWindow();
    }

}
}
//! @} //addtogroup StageSl
//| StageSl メインクラス  フロのMapのマネージャ
//__________________________________________________________________________________________
/// ステージ選択画面UI StageSl.cs
///		- ステージ選択画面全体を管理し、UIをコントロールする
///		機能 
///			- ステージ選択アイコンを生成し、for配置して通路を描画
///			- クリアした時の演出
///			- クリアを積み重ね、次のエリアへ進んだとき、前のエリアへ戻る演出
///			- ミニストーリー再生
///			- タッチ、タップ処理を受け付ける
///			- 管理ステージレバー(クリアフラグ、開放フラグ、達成度)
/// 
//__________________________________________________________________________________________

/*************************************************************************************/
/*! @class StageSl
 *  @brief ステージ選択画面クラス
 ----------------------------------------------------------------
 * 機能 
 *		- ステージ選択アイコンを生成し、for配置して通路を描画
 *		- クリアした時の演出
 *		- クリアを積み重ね、次のエリアへ進んだとき、前のエリアへ戻る演出
 *		- ミニストーリー再生
 *		- タッチ、タップ処理を受け付ける
 *		- 管理ステージレバー(クリアフラグ、開放フラグ、達成度)
 ----------------------------------------------------------------
*/

public class StageSl : TSceneBaseBehaviourSingleton<StageSl>
{
    [SerializeField] UI_InOutBtn m_back_btn;			  //!< 戻るボタン
    [SerializeField] UI_InOutBtn m_map_info_btn;		//!< MAP情報     ボタン
    [SerializeField] StageSlInfo m_info;							//!< ステージインフォセクション
    [SerializeField] UITexture m_bg_tex;							//!< ステージ解放画面(背景)

    /// <summary>
    /// Filled by the icon creation callbacks; used to switch icon visibility and destroyed in
    /// OnDestroy.
    /// </summary>
    List< ui.common.StageIcon > m_icon_list = new List< ui.common.StageIcon >();  //!< アイコンリスト
    /// <summary>
    /// Built in SetStageInfo and used afterwards for route drawing and for looking up the routes to
    /// animate.
    /// </summary>
    stage.StageIconGraph  m_icon_graph = null;                                //!< ステージアイコングラフ
    /// <summary>
    /// Created only when newly cleared stages have routes to animate.
    /// </summary>
    stage.RouteDirector  m_route_director  = null;                            //!< ステージ解放演出と保存クラス

    /// <summary>
    /// Once this is non-null, Show no longer starts the tutorial; the ScriptPause signal pauses it
    /// and Close calls pause(false) on it.
    /// </summary>
    Scriptor mapTutorialScript;

    //--- Property -------------------------------------

    public bool OnOpen          //!< ステージ選択画面の開いているか フラグ
    { 
        get; 
        protected set; 
    }

    public bool OnCreateIcon    //!< アイコン生成処理中 フラグ             
    {
        get; 
        protected set; 
    }
    public bool OnIconVisible   //!< アイコンが見えてるかのフラグ               
    { 
        get; 
        protected set; 
    }
    public bool OnCreateRoute   //!< 経路が生成されているフラグ        
    { 
        get; 
        protected set; 
    }
    public bool OnPlayingMiniStory //!< ミニストーリー再生フラグ
    {
        get;
        protected set;
    }

    //--- Public 変数 -------------------------------------------------------

    //--- Public 関数 -------------------------------------------------------

    //-----------------------------------------------------------------------------------
    /// デストラクタ
    /// @param[in] なし
    /// @return なし
    //-----------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        // Owned objects are released here before the base singleton teardown runs.
        for ( int i = 0; i < m_icon_list.Count; ++i )
        {
            Destroy( m_icon_list[ i ] );
        }
        m_icon_list.Clear();
        if(m_icon_graph != null) {
            m_icon_graph.release();
            m_icon_graph = null;
        }
        if (m_route_director != null)
        {
            m_route_director.release();
            m_route_director = null;
        }
        if (mapTutorialScript != null)
        {
            mapTutorialScript.release();
            mapTutorialScript = null;
        }

        base.OnDestroy();
    }
    //-----------------------------------------------------------------------------------
    /// 初期化処理
    /// @param[in] なし
    /// @return なし
    //-----------------------------------------------------------------------------------
    public void Initialize()
    {
        // Only the busy flags are reset; OnOpen and OnIconVisible keep their values.
        OnCreateIcon = false;
        OnCreateRoute = false;
        OnPlayingMiniStory = false;

        // Button handlers are bound here, so Initialize must run before Open or the buttons do
        // nothing.
        m_back_btn.click_callback += OnBack;
        m_map_info_btn.click_callback += OnMapInfo;

        m_info.Initialize();
    }
    //-----------------------------------------------------------------------------------
    /// 処理判定フラグ
    /// @param[in] なし
    /// @return 処理中フラグ
    //-----------------------------------------------------------------------------------
    public bool IsBusy()
    {
        // True during any of the three phases, which makes SelectStage ignore icon taps until all
        // of them finish.
        return OnCreateIcon || OnCreateRoute || OnPlayingMiniStory;
    }
    //-----------------------------------------------------------------------------------
    /// ステージ情報のセット                               		  
    /// @param[in] なし
    /// @return なし
    //-----------------------------------------------------------------------------------
    public void SetStageInfo()
    {
        // StageMgr data must already be loaded, because the background, graph and icons are all
        // read from it.
        proto.StageQuestInfo stage_info = StageMgr.Inst.data.stage_quest;
        // 背景
        string tex_path = string.Format( "05_Image_Assets/bg/Bg_Stage{0:D8}", stage_info.area_pictid );
        // The area id is padded to eight digits, for example 12 gives Bg_Stage00000012, and the
        // texture is loaded asynchronously.
        TextureMgr.loadAsyncSceneBg( tex_path, m_bg_tex, this );

        // グラフ生成
        {
            // 生成コールバック
            this.OnCreateIcon = true;
            // OnCreateIcon was set just above, so the screen counts as busy from before the first
            // icon request.
            m_icon_graph = stage.StageIconGraphBuilder.buildGraph( stage_info );
            ui.common.StageIcon last_icon = null;
            // The count is captured by every creation callback and decremented by each one;
            // whichever callback brings it to zero ends icon creation. For example, with 3 nodes
            // the counts go 2, 1, 0, in any completion order.
            int icon_graph_num = m_icon_graph.node_list.Count;
            // The wall is raised only when icons will be built; it is lowered after route drawing
            // or in OnPlayMiniStory.
            if(0 < icon_graph_num){
                // グラフの構成物が1つでもあれば壁を生成
                ScreenEffectMgr.Inst.wall();
            }
            foreach ( stage.StageIconGraph.Node n in m_icon_graph.node_list )
            {
                stage.StageIconGraph.Node stage_node = n;
                // posY is negated, so larger data values place the icon lower on the screen.
                UIMgr.create2DAsync( "Stage/StageIcon"
                        , new Vector3( ( float )n.info.posX, -( float )n.info.posY, 0.0f )
                        , Quaternion.identity
                        , Global.ANCHOR.L
                        , Global.LAYER.STAGE_ICON
                        , ( GameObject obj ) => {
                            // The decrement comes before the failure checks, so failed creations
                            // still count toward finishing.
                            icon_graph_num--;
                            // アイコン生成できずNULLが帰ってきた場合は描画カウンタを後ろに回す
                            if (obj == null){
                                if(icon_graph_num <= 0){
                                    this.OnCreateIcon = false;
                                    if(last_icon != null){
                                        last_icon.gameObject.SetActive(true);
                                        last_icon.setScaleLoopAnim(true);
                                        last_icon.gameObject.SetActive(this.OnIconVisible);
                                    }
                                    OnCreateRouteObject();
                                }
                                return;
                            }
                            // The node keeps the created object even when it lacks a StageIcon
                            // component.
                            stage_node.obj = obj; //Removeで使用する
                            
                            // アイコン生成終了時のコールバック
                            ui.common.StageIcon icon = obj.GetComponent< ui.common.StageIcon >();
                            // An object without a StageIcon is not added to the icon list, so
                            // visibility changes never touch it.
                            if ( icon == null ){
                                if(icon_graph_num <= 0){
                                    this.OnCreateIcon = false;
                                    if(last_icon != null){
                                        last_icon.gameObject.SetActive(true);
                                        last_icon.setScaleLoopAnim(true);
                                        last_icon.gameObject.SetActive(this.OnIconVisible);
                                    }
                                    OnCreateRouteObject();
                                }
                                return;
                            }
                            {
                                // Visibility follows the current OnIconVisible value, so icons
                                // created while the screen is hidden stay hidden.
                                icon.setInfo( stage_node.info );
                                // 色塗
                                icon.calcIconColor( stage_node.isChallengePossible() );                     
                                icon.setScaleLoopAnim( false );  
                                icon.gameObject.SetActive( this.OnIconVisible );
                                // A tap on the icon calls SelectStage with that stage's id.
                                icon.onClickIconFunc += SelectStage;
                                m_icon_list.Add( icon ); //Removeで使用する                        
                            }
                            // The callback that brings the count to zero starts route drawing.
                            if(icon_graph_num <= 0){
                                this.OnCreateIcon = false;
                                OnCreateRouteObject();
                            }
                        }
                        , this );
            }
        }
    }
    //-----------------------------------------------------------------------------------
    /// 選択画面のUI開く
    /// @param[in] なし		
    /// @return なし
    //-----------------------------------------------------------------------------------
    public void Open()
    {
        // Repeated Open calls are ignored until Close has run.
        if(this.OnOpen) { return; }
        this.OnOpen = true;

        // The wall blocks input until the back button's open animation finishes.
        ScreenEffectMgr.Inst.wall();
        m_back_btn.Open( () => { ScreenEffectMgr.Inst.clearWall(); } );
        m_map_info_btn.Open();
        m_info.OpneAndSetData();
    }
    //-----------------------------------------------------------------------------------
    /// 選択画面のUI閉じる
    //-----------------------------------------------------------------------------------
    public void Close( Action end_callback )
    {
        // Close does nothing when the screen is already closed, so end_callback is not called in
        // that case.
        if(!this.OnOpen) { return; }
        this.OnOpen = false;

        if(mapTutorialScript != null) {
            mapTutorialScript.pause(false);
        }

        ScreenEffectMgr.Inst.wall();
        // end_callback runs only after the back button's close animation and the wall release;
        // PlayMiniStory starts its first script from it.
        m_back_btn.Close( () => { ScreenEffectMgr.Inst.clearWall(); if ( end_callback != null ) { end_callback(); } } );
        m_map_info_btn.Close();
        m_info.Close( null );
    }
    public void Show()
    {
        // Icons are shown before any branch, so the tutorial and the dialogs appear over a visible
        // map.
        SetIconVisible(true);

        // The tutorial is tried only while no script is held. Its end handler calls Show again,
        // which then skips this block and continues to the reset check.
        if (mapTutorialScript == null)
        {
            // マップチュートリアル
            mapTutorialScript = tutorial.TutorialMgr.Inst.runScript(TUTORIAL_FLAG.STAGE_QUEST_MAP, OnTutorialScriptEnd);
            if (mapTutorialScript!=null)
            {
                // The script pauses itself on its ScriptPause signal; returning here defers the
                // notifications until the tutorial ends.
                mapTutorialScript.AddSignalFunc("ScriptPause", OnScriptPause);
                return;
            }
        }

        proto.StageQuestShowReceiveData data = StageMgr.Inst.data;
        // When is_reset is 1, the loop-reset notice is shown first and its OK continues to
        // OnStageClear; the flag is zeroed beforehand, so a later Show does not repeat it.
        if (data.stage_quest.is_reset == 1)
        {
            data.stage_quest.is_reset = 0; //- whileでの無限ループを想定して、ゼロリセットの後に通信
            DialogMgr.Inst.openOneBtnLargeDialog(
                   StrTable.getString( StrTable.MAIN_ID.STAGE , 50 , (int)StrTable.SUB_ID.STAGE._50._10)     //- ステージ周回お知らせ
                 , StrTable.getString( StrTable.MAIN_ID.STAGE , 50 , (int)StrTable.SUB_ID.STAGE._50._11)     //- 最初からお楽しみいただけます
                 , StrTable.getString( StrTable.MAIN_ID.COMMON, 0 , (int)StrTable.SUB_ID.COMMON._0._2)     //- OK
                 , null  //- 0
                 , null  //- 1
                 , OnStageClear  //- OK
                 , null //- tag
                 , Global.LAYER.N);
        }
        else
        {
            OnStageClear();
        }
    }
    public void Hide()
    {
        SetIconVisible(false);
    }
    //-----------------------------------------------------------------------------------
    /// 選択したステージ情報及びタイプ情報をスタートさせる
    /// @param[in] int stage_id		ステージID
    /// @return なし
    //-----------------------------------------------------------------------------------
    public void SelectStage( int stage_id )
    {
        // Taps during icon creation, route drawing or mini story playback are ignored.
        if ( IsBusy() ) { return; }

        StageMgr mgr = StageMgr.Inst;
        //- 選択したアイコンの状況を調べ
        int index = mgr.stage_list.FindIndex( stage => { return ( stage.data.stageid == stage_id ); } );
        if ( index < 0 ) { return; }
        StageMgr.Stage select_stage = mgr.stage_list[ index ];
        //- 挑戦中でない場合は何も処理しない
        if ( select_stage.enable == false ) { return; }

        //- サウンド
        Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00 );

        //- 選択したステージ情報を保持
        mgr.SelectStage( index );
        //- 選択したステージ情報を内包型のシーンにセットする
        StageInfo.Inst.SetData();

        //- StageInfoへ
        StageSt.Inst.notifyNext();
    }
    public void SetBackTextureEnable( bool enabled )
    {
        // Only the background texture is toggled; the icons are not affected.
        m_bg_tex.enabled = enabled;
    }
    //--- Private 変数 ------------------------------------------------------

    //--- Private 関数 ------------------------------------------------------

    //-----------------------------------------------------------------------------------
    /// アイコンの表示制御
    /// @param[in] bool enabled    有効フラグ	
    /// @return なし
    //-----------------------------------------------------------------------------------
    void SetIconVisible( bool enabled )
    {
        // The flag is also read by icons whose creation callbacks finish later.
        OnIconVisible = enabled;

        foreach ( ui.common.StageIcon icon in m_icon_list )
        {
            icon.gameObject.SetActive( enabled );
            icon.setScaleLoopAnim();
        }
    }
    //-----------------------------------------------------------------------------------
    /// 戻るボタン押下フラグ
    /// @param[in] なし	
    /// @return なし
    //-----------------------------------------------------------------------------------
    void OnBack()
    {
        // Back presses are ignored while the screen is closed, for example during a mini story.
        if(!OnOpen) { return; }
        StageSt.Inst.notifyBack();
    }
    //-----------------------------------------------------------------------------------
    /// MAP情報ボタン押下フラグ
    /// @param[in] なし	
    /// @return なし
    //-----------------------------------------------------------------------------------
    void OnMapInfo()
    {
        if (!OnOpen) { return; }
        // Missing data or an empty info_url makes the button do nothing.
        if ( StageMgr.Inst.data == null ) { return; }
        if ( StageMgr.Inst.data.stage_quest == null ) { return; }
        string url = StageMgr.Inst.data.stage_quest.info_url;
        if (0 < url.Length)
        {
            WebMgr.Inst.openWeb(
                  url
                , true);
        }
    }
    //-----------------------------------------------------------------------------------
    /// アイコン背景グラフの生成完了時
    /// @param[in] なし
    /// @return なし
    //-----------------------------------------------------------------------------------
    void OnCreateRouteObject()
    {
        //グラフ経路を描画
        this.OnCreateRoute = true;     //経路が生成中のフラグ

        // Routes are built first; the callback then enables icons only on routes that should
        // already be visible.
        m_icon_graph.createRouteObject( () => { 
            // Counts newly cleared stages; their outgoing routes stay hidden here because
            // RouteDirector animates them later.
            int notification_clears = 0;
            proto.StageQuestShowReceiveData data = StageMgr.Inst.data;

            foreach( stage.StageIconGraph.Node node in m_icon_graph.node_list )
            {
                //クリア通知対象ステージは通路を描画しない
                if (data.new_clear_stage != null && System.Linq.Enumerable.Contains(data.new_clear_stage, node.info.stageid))
                {
                    ++notification_clears;
                    continue;
                }

                foreach( stage.StageIconGraph.Node s_node in node.next_list )
                {
                    // A route is enabled only from a cleared stage to a successor that can be
                    // challenged; a pair with no route is skipped.
                    if ( node.isClear() == true && s_node.isChallengePossible() == true )
                    {
                       stage.Route r = m_icon_graph.getRoute( node.info.stageid, s_node.info.stageid );
                        if ( r == null )
                        {
                            continue; //- リーク対策
                        }
                        r.setEnableIcons( true );
                    }
                }
            }
            //グラフ経路を描画処理終了
            if(notification_clears == 0) {
                this.OnCreateRoute = false;
                ScreenEffectMgr.Inst.clearWall();
            }
        });
    }
    //-----------------------------------------------------------------------------------
    /// ステージをクリアしたとき
    /// @param[in] なし
    /// @return なし
    //-----------------------------------------------------------------------------------
    void OnStageClear()
    {        
        // StageMgr's shared data is both read and cleared here, so the notifications and route
        // animations happen only once.
        proto.StageQuestShowReceiveData show_data = StageMgr.Inst.data;
        //ステージ選択画面で、ステージをクリアしたとき、そのステージ関係の通知情報をセットし、通知を表示する
        stage.NotificationProcesser notification_processor = new stage.NotificationProcesser();
        // Clear notifications come first; route animation and mini stories start only from the end
        // callback, after the last dialog closes.
        notification_processor.exec(
                show_data.stage_clear
               , () =>
               {
                   //クリアした情報の解除
                   show_data.stage_clear = null;
                   // With no newly cleared stages, the flow goes straight to the mini stories.
                   if (show_data.new_clear_stage != null && show_data.new_clear_stage.Length > 0)
                   {
                       // The routes are fetched before new_clear_stage is nulled, and nulling it
                       // keeps them from being treated as new again on a later pass.
                       List<stage.Route> routeObjList = m_icon_graph.getDirectionRouteList(show_data.new_clear_stage);
                       show_data.new_clear_stage = null;

                       // With nothing to animate, the flow continues directly so the busy flag and
                       // wall are still cleared.
                       if (routeObjList.Count <= 0)
                       {
                           OnPlayMiniStory();
                           return;
                       }
                       //方向対象の経路で必要な方向オブジェクトを作る
                       m_route_director = new stage.RouteDirector(routeObjList);
                       // The director animates the routes and then calls OnPlayMiniStory.
                       m_route_director.startDirection(OnPlayMiniStory);
                   }
                   else
                   {
                       OnPlayMiniStory();
                   }

                   return;
               }
               );
    }
    //-----------------------------------------------------------------------------------
    /// ミニストーリー再生
    /// @param[in] なし
    /// @return なし
    //-----------------------------------------------------------------------------------
    void OnPlayMiniStory()
    {
        // Ends the route phase started in OnCreateRouteObject and lowers its wall.
        this.OnCreateRoute = false;
        ScreenEffectMgr.Inst.clearWall();
        // The coroutine is started by name, so this string must match the method name below.
        StartCoroutine("PlayMiniStory");

    }
    IEnumerator PlayMiniStory()
    {
        StageMgr stg_mgr = StageMgr.Inst;
        // Stays true until every pending talk has played, which keeps IsBusy true throughout.
        this.OnPlayingMiniStory = true;

        bool is_close_menu = false;
        int stage_idx = 0;
        // Walks every stage's talk entries in list order, one script at a time.
        while ( stage_idx < stg_mgr.stage_list.Count )
        {
            StageMgr.Stage stage = stg_mgr.stage_list[ stage_idx++ ];
            if ( stage.data.talk_info == null ) { continue; }

            int talk_idx = 0;
            while( talk_idx < stage.data.talk_info.Length )
            {
                proto.MinistoryTalkInfo talk_info = stage.data.talk_info[ talk_idx++ ];
                // An entry with a zero id and an empty script name is skipped; played entries are
                // blanked below, so each talk plays only once.
                if ( talk_info.talkid == 0 && string.IsNullOrEmpty( talk_info.script_name ) ) { continue; }

                //スクリプト読み込み時の為に入れる
                stg_mgr.TalkId = talk_info.talkid;
                // The id and name are handed to StageMgr so the event loader can read them before
                // the entry is blanked.
                stg_mgr.ScriptName = talk_info.script_name;

                talk_info.talkid = 0;
                talk_info.script_name = string.Empty;

                //スクリプトデータの読み込み
                Scriptor scr = NPCEventMgr.Inst.play( NPCEventMgr.EVENT_TYPE.MINISTORY_STAGEQUEST );
                if ( scr != null )
                {
                    ScreenEffectMgr.Inst.wall();
                    // Waits one frame at a time while the event is still initialising, with input
                    // walled off.
                    while ( NPCEventMgr.Inst.state == NPCEventMgr.STATE.INIT )
                    {
                        yield return 1;
                    }
                    ScreenEffectMgr.Inst.clearWall();

                    // An invalid script is skipped after loading, with no UI change.
                    if ( scr.isValid() == true )
                    {
                        bool is_scr_play = true;
                        //ミニストーリー再生の為に他のものを閉じる
                        if ( is_close_menu == true )
                        { 
                            scr.start( false, ( ScriptorBase x )=> { is_scr_play = false; } );
                        }
                        else
                        {
                            is_close_menu = true;
                            menu.Menu.Inst.AllOpenMenu( false );
                            SetIconVisible( false );

                            Close( () => {
                                scr.start( false, ( ScriptorBase x ) => { is_scr_play = false; } );
                            }
                            );
                        }

                        //再生中待機
                        while ( is_scr_play )
                        {
                            yield return 1;
                        }
                    }
                }
            }
        }

        // The UI is restored only if a script actually closed it.
        if ( is_close_menu == true )
        { 
            menu.Menu.Inst.AllOpenMenu( true );
            SetIconVisible( true );
            Open();
        }
        // Clearing the flag ends the busy period, so icon taps are accepted again.
        this.OnPlayingMiniStory = false;
        yield return 0;
    }

    private void OnScriptPause(ScriptorBase a)
    {
        // Pauses the tutorial script when it raises the ScriptPause signal; Close resumes it with
        // pause(false).
        a.pause(true);
    }

    private void OnTutorialScriptEnd(ScriptorBase a)
    {
        // Calls Show again after the tutorial; since the script is still held, Show skips the
        // tutorial and proceeds to the reset check and the notifications.
        Show();
    }

}
//! @} //addtogroup StageSl
#endregion
