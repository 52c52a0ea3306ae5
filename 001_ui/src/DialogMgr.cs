/*
 * Builds the game's modal dialogs and queues them on WindowMgr, and supplies the three standard
 * button handlers for error dialogs. Each open method passes a create request to
 * WindowMgr.addOpenRequest instead of showing a window itself. Error dialogs get a handler through
 * ERROR_DIALOG_CB: return to title, return to home, or just close. The first two also clear
 * popups, windows and the screen wall. Two pieces of state are kept: the one belt object, which
 * each new belt replaces, and endCallback, which openErrorDialog stores and only
 * onErrorDialogClose runs.
 */
using UnityEngine;
using System;

//! ダイアログ管理.
public sealed class DialogMgr : TSingleton<DialogMgr>
{
    /// <summary>
    /// Holds at most one belt. The create callback sets it, a later belt's creation destroys it,
    /// and release nulls it. If the GameObject is destroyed elsewhere, Unity's overloaded == makes
    /// isOpenBeltDialog read false.
    /// </summary>
    GameObject m_belt_obj;
    /// <summary>
    /// Every call to the string overload of openErrorDialog overwrites this, with null when func is
    /// omitted. onErrorDialogClose runs it but does not reset it, so it stays set until the next
    /// openErrorDialog call.
    /// </summary>
    Action endCallback = null;

    //! コンストラクタ.
    public DialogMgr()
    {
    }

    // 初期化.
    public bool initialize()
    {
        return true;
    }

    //! 開放.
    public void release()
    {
        // Only the reference is dropped. The belt GameObject was marked DontDestroyOnLoad and
        // stays in the scene.
        m_belt_obj = null;
        delete();
    }

    //! 更新.
    public void update()
    {
    }

    public bool isOpenBeltDialog()
    {
        return (m_belt_obj != null);
    }

    //! エラーダイアログ表示.
    public void openErrorDialog( ref proto.CommonReceiveData data, ui.common.EventCallBack.callback btn_function )
    {
        // Only res_str is forwarded and func takes its default of null, so any stored endCallback
        // is cleared.
        openErrorDialog( data.res_str, btn_function );
    }

    //! エラーダイアログ表示.
    public void openErrorDialog( string res_str, ui.common.EventCallBack.callback btn_function, Action func = null )
    {
        // Stored before the request is queued, so the Close handler sees the callback belonging to
        // the latest error dialog.
        endCallback = func;
        TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow01.create( res_str, btn_function ) );
    }

    /// <summary>
    /// openErrorDialogDefault maps GOTO_TITLE to onErrorDialogGotoTitle, GOTO_HOME to
    /// onErrorDialogGotoHome and CLOSE to onErrorDialogClose.
    /// </summary>
    public enum ERROR_DIALOG_CB : int
    {
        GOTO_TITLE = 0,
        GOTO_HOME,
        CLOSE
    }

    //! エラーダイアログ表示.
    public void openErrorDialogDefault( ref proto.CommonReceiveData data, ERROR_DIALOG_CB btnFunc = ERROR_DIALOG_CB.GOTO_TITLE )
    {
        // A value outside the three members matches no case, so no dialog is opened.
        switch ( btnFunc )
        {
            case ERROR_DIALOG_CB.GOTO_TITLE:
                openErrorDialog( ref data, onErrorDialogGotoTitle );
                break;
            case ERROR_DIALOG_CB.GOTO_HOME:
                openErrorDialog( ref data, onErrorDialogGotoHome );
                break;
            case ERROR_DIALOG_CB.CLOSE:
                openErrorDialog( ref data, onErrorDialogClose );
                break;
        }
    }

    //! エラーダイアログ表示デフォルト.
    public void openErrorDialogDefault( string res_str, ERROR_DIALOG_CB btnFunc = ERROR_DIALOG_CB.GOTO_TITLE )
    {
        // Same mapping as the ref overload. It calls the string path with no func, so endCallback
        // is also reset to null here.
        switch ( btnFunc )
        {
            case ERROR_DIALOG_CB.GOTO_TITLE:
                openErrorDialog( res_str, onErrorDialogGotoTitle );
                break;
            case ERROR_DIALOG_CB.GOTO_HOME:
                openErrorDialog( res_str, onErrorDialogGotoHome );
                break;
            case ERROR_DIALOG_CB.CLOSE:
                openErrorDialog( res_str, onErrorDialogClose );
                break;
        }
    }

    //! 1ボタンダイアログ表示.
    public void openOneBtnDialog( string caption, string desc, string btn_name, Action btn_function = null, Action btn_exit_function = null, Action btn_suspend_function = null, Action createCb = null, Global.LAYER layer = Global.LAYER.N )
    {
        //開く予定のものをスタックする
        TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow06.create( caption, desc, btn_name, btn_function
		                                                                         , btn_exit_function, btn_suspend_function, createCb
		                                                                         ,layer ) );
    }

    //! 大ボタンダイアログ表示.
    public void openOneBtnLargeDialog( string title, string desc, string btn_name, Action btn_function, Action btn_exit_function, Action btn_suspend_function, Action createCb, Global.LAYER layer = Global.LAYER.N )
    {
        //開く予定のものをスタックする
        TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow08.create( title, desc, btn_name, btn_function
		                                                                         , btn_exit_function, btn_suspend_function, createCb
		                                                                         ,layer ) );
    }

    //! 2ボタンダイアログ表示.
    public void openTwoBtnDialog( string caption, string desc, string ok_name, string cancel_name, Action ok_function, Action ok_exit_function = null, Action cancel_function = null, Action cancel_exit_function = null, bool pc = true, Global.LAYER layer = Global.LAYER.N )
    {
        //開く予定のものをスタックする
        TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow02.create( caption, desc, ok_name, cancel_name, ok_function, ok_exit_function, cancel_function, cancel_exit_function,pc, layer ) );
    }

    //! 2ボタンダイアログ表示(スクロール).
    public void openTwoBtnScrollDialog( string caption, string desc, string ok_name, string cancel_name, Action ok_function, Action ok_exit_function, Action cancel_function, Action cancel_exit_function, Global.LAYER layer = Global.LAYER.N )
    {
        // Unlike openTwoBtnDialog, no pc flag is passed, and every argument except layer is
        // required.
        TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow03.create( caption, desc, ok_name, cancel_name, ok_function, ok_exit_function, cancel_function, cancel_exit_function, layer ) );
    }

    //! 3ボタンダイアログ表示.
    public void openThreeBtnDialog( string caption, string desc, string ok_name, string cancel_name, string third_name, Action ok_function, Action cancel_function, Action third_function, Action ok_exit_function, Action cancel_exit_function )
    {
        // Takes no layer argument, so the layer is whatever CmnWindow04.create chooses.
        TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow04.create( caption, desc, ok_name, cancel_name, third_name, ok_function, cancel_function, third_function, ok_exit_function, cancel_exit_function ) );
    }

    //! ベルトダイアログ表示.
    public void openBeltDialog(string title, System.Action close_event = null, System.Action delete_event = null, Transform parent = null)
    {
        // Only a prefab name and a create callback are queued. The belt is built later, when
        // WindowMgr processes the request, and the closure captures title, both events and parent.
        var create_data = new WindowMgr.CreateData();
        create_data.uiPrefabName = "Cmn_Belt";
        create_data.createCb = (go) =>
        {
            // If creation fails, any earlier belt stays in place and m_belt_obj is unchanged.
            if(go == null) return;
            
            // すでにあれば、削除
            if(m_belt_obj != null)
            {
                // The old belt is destroyed before the new one is stored, which keeps the
                // single-belt rule.
                GameObject.Destroy(m_belt_obj);
                m_belt_obj= null;
            }

            // 作成
            var window = go.GetComponent<ui.cmn.CmnBeltWindow>();
			if(parent != null)
			{
            	// Assigning Transform.parent keeps the world position rather than the local one.
            	window.transform.parent = parent;
			}
            window.SetText(title);
            if(close_event != null)
            {
                // += adds to handlers already on the window rather than replacing them.
                window.onCloseFunc += close_event;
            }
            if(delete_event != null)
            {
                window.onDestroyFunc += delete_event;
            }
            // The belt shows only while its animation plays, and removes itself when it ends.
            window.attr_DeletedWithAnimationEnd = true;


            // Left inactive here. DontDestroyOnLoad keeps the belt alive across scene loads until
            // it deletes itself or another belt replaces it.
            go.SetActive(false);
            GameObject.DontDestroyOnLoad(go);
            m_belt_obj = go;
        };
        
        // When WindowMgr has no instance nothing is queued, so the create callback never runs and
        // m_belt_obj is left as it was.
        if (TSingleton<WindowMgr>.Instance != null) TSingleton<WindowMgr>.Instance.addOpenRequest(create_data);
    }
    
    //! カード枚数限界ダイアログ表示.
    public void openCardLimitErrorDialog()
    {
        // The dialog content comes entirely from CmnWindow04.createCardLimitErrorDialog. Nothing
        // is queued when WindowMgr is absent.
        if (TSingleton<WindowMgr>.Instance != null) TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow04.createCardLimitErrorDialog() );
    }

    //! スフィア枚数限界ダイアログ表示.
    public void openSphrLimitErrorDialog()
    {
        if (TSingleton<WindowMgr>.Instance != null) TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow04.createSphrLimitErrorDialog() );
    }

    //! バディ枚数限界ダイアログ表示.
    public void openBuddyLimitErrorDialog()
    {
        if (TSingleton<WindowMgr>.Instance != null) TSingleton<WindowMgr>.Instance.addOpenRequest( ui.cmn.CmnWindow04.createBuddyLimitErrorDialog() );
    }


    //! エラーダイアログ用ゲームタイトルに戻る対応.
    public void onErrorDialogGotoTitle( GameObject obj )
    {
        //! シーンやウィンドウを再配置していない場合UID不一致エラーなどの例外で落ちてしまうため。
        if (TSingleton<scene.SimpleSceneMgr>.Instance != null)
        {
            // Already on the title scene, so the title resets itself with returnToStart instead of
            // changing scene.
            if (TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID == (int)scene.SCENE_ID.SCENE_TITLE)
            {
                TSceneBaseBehaviourSingleton<Title>.Instance.returnToStart();
            }
            else
            {
                // Until Title starts again (GameMgr.initialize), only the title scene is accepted.
                if (TSingleton<GameMgr>.Instance != null)
                {
                    // Set before the scene request, so GameMgr already knows a title return is
                    // pending when the change begins.
                    TSingleton<GameMgr>.Instance.isReturnToTitle = true;
                }
                // Asks SimpleSceneMgr for the title scene with the DEFAULT rendition. The
                // remaining arguments are passed unchanged.
                TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(
                    scene.SCENE_ID.SCENE_TITLE,

                    0,
                    0L,
                    scene.SimpleSceneMgr.RENDITION.DEFAULT,
                    true,
                    null, true, 0L);
            }
        }

#region オープン中ポップアップクリア
        // This cleanup runs whichever branch above was taken, after the scene request, and it also
        // clears the windows holding this dialog.
        if (TSingleton<PopupUIMgr>.Instance != null)
        {
            // Clears every kind from 0 up to sizeof_KIND, so sizeof_KIND must stay the last enum member.
            for( int i = 0; i < (int)PopupUIMgr.KIND.sizeof_KIND; ++i )
            {
                TSingleton<PopupUIMgr>.Instance.clear( (PopupUIMgr.KIND)i );
            }
        }
#endregion
#region オープン中ウィンドウ削除
        if (TSingleton<WindowMgr>.Instance != null)
        {
            // Same full sweep for windows: every WindowMgr.KIND below sizeof_KIND is cleared.
            for( int i = 0; i < (int)WindowMgr.KIND.sizeof_KIND; ++i )
            {
                TSingleton<WindowMgr>.Instance.clear( (WindowMgr.KIND)i );
            }
        }
#endregion

#region アプリ内課金ストアセッションアウト
        if( ServiceLocator<StoreMgr>.Instance != null )
        {
            // The store session is ended only on the title path. onErrorDialogGotoHome does not do
            // this.
            ServiceLocator<StoreMgr>.Instance.SessionOut();
        }
#endregion

#region 黒い板クリア
        if (TSingleton<ScreenEffectMgr>.Instance != null)
        {
            // Removes the blocking wall that ScreenEffectMgr raised, so input is not left blocked
            // after the dialogs are gone.
            TSingleton<ScreenEffectMgr>.Instance.clearCreateWall( );
        }
#endregion
    }

    //! エラーダイアログ用ホーム画面に戻る対応.
    public void onErrorDialogGotoHome( GameObject obj )
    {
        //! シーンやウィンドウを再配置していない場合UID不一致エラーなどの例外で落ちてしまうため。
        if (TSingleton<scene.SimpleSceneMgr>.Instance != null)
        {
            if (TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID == (int)scene.SCENE_ID.SCENE_HOME)
            {
                // Already on home, so only the dialog object is hidden. The popup, window and wall
                // cleanup below still runs.
                obj.SetActive(false);
            }
            else
            {
                // Requests the home scene with the same extra arguments that
                // onErrorDialogGotoTitle uses.
                TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(
                    scene.SCENE_ID.SCENE_HOME,
                    0,
                    0L,
                    scene.SimpleSceneMgr.RENDITION.DEFAULT,
                    true,
                    null, true, 0L);
            }
        }

#region オープン中ポップアップクリア
        if (TSingleton<PopupUIMgr>.Instance != null)
        {
            for( int i = 0; i < (int)PopupUIMgr.KIND.sizeof_KIND; ++i )
            {
                TSingleton<PopupUIMgr>.Instance.clear( (PopupUIMgr.KIND)i );
            }
        }
#endregion

#region オープン中ウィンドウ削除
        if (TSingleton<WindowMgr>.Instance != null)
        {
            for( int i = 0; i < (int)WindowMgr.KIND.sizeof_KIND; ++i )
            {
                TSingleton<WindowMgr>.Instance.clear( (WindowMgr.KIND)i );
            }
        }
#endregion

#region 黒い板クリア
        if (TSingleton<ScreenEffectMgr>.Instance != null)
        {
            TSingleton<ScreenEffectMgr>.Instance.clearCreateWall( );
        }
#endregion
    }

    //! エラーダイアログ用閉じる対応.
    public void onErrorDialogClose( GameObject obj )
    {
        // Needs a non-null obj. Unlike the other two handlers it keeps popups and windows, and
        // only hides the dialog and clears the wall.
        obj.SetActive(false);

#region 黒い板クリア
        if (TSingleton<ScreenEffectMgr>.Instance != null)
        {
            TSingleton<ScreenEffectMgr>.Instance.clearCreateWall( );
        }
#endregion

		// 閉じたタイミングでダイアログ表示後の挙動が必要ならこの時処理する
        if(endCallback != null){endCallback();}
    }
};
