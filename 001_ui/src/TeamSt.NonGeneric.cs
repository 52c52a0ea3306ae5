/*
 * Base scene for team battle screens: it adds the DeckSl scene, requests card and item data on
 * Awake, and offers helpers to open or close deck selection and to return home.
 * CheckProtoShowError and CheckProtoStartError show an error dialog for any nonzero res_code and
 * return true, or return false when it is 0. They differ in which codes send the player home,
 * which call GoToTopPage (empty here unless a subclass overrides it), and which only close the
 * dialog. Release deletes the team battle manager and disconnects the battle server, and GoToHome
 * calls it before requesting the next scene.
 */
using UnityEngine;
using proto;
using ui.battle;
using scene;

public class TeamSt : SceneBaseBehaviour
{
	//!< 汎用エラーハンドリングコールバック
	private static ui.common.EventCallBack.callback ErrorCallBack;
	//!< 開始時エラー用のエラーハンドリングコールバック
	private static ui.common.EventCallBack.callback GoToDeckErrorCallBack;

	// デフォルトでアクティブのまま開いてるScene ここに書いてしまうと、スフィアを出すとlayer-11に表示されるから。
	protected override void registAddScenes() {
		base.registAddScenes();

		m_addscene_list.Add(new AddScene( "DeckSl", true));

	}


	// Awakeで一度だけ出す。
	protected override void Awake()
	{
		ServiceLocator<CardMgr>.Instance.CardShowSend(); //カード一覧を更新する
		ServiceLocator<ItemCache>.Instance.GetItemDataSend(); // 回復道具一覧 を更新する
		// Both data requests are sent before base.Awake runs.
		base.Awake();
	}

	/// <summary>
	/// インスタンス解放
	/// </summary>
	protected void Release()
	{
		//インスタンスの片付け
		if ( null != TSingleton<TeamBtMgr>.Instance )
			TSingleton<TeamBtMgr>.delete();
		// Each teardown step runs only if its singleton exists, so calling Release twice is
		// harmless for these checks.
		if ( null != TSingleton<BattlesvMgr>.Instance )
			TSingleton<BattlesvMgr>.Instance.Disconnect(true, null);
	}

	/// <summary>
	/// 箇所によって戻る先が異なるのでメソッドを仮想化
	/// </summary>
	protected virtual void GoToTopPage() {}

	/// <summary>
	/// ホームへ戻る
	/// </summary>
	protected void GoToHome()
	{
		Release();
		var mgr = TSingleton<SimpleSceneMgr>.Ins;
		// Called only after Release, so the team battle manager is deleted and the battle server
		// disconnected before the next scene is set.
		mgr.setNextSceneID(1, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT);
	}

	protected void OpenDeck()
	{
		TSceneBaseBehaviourSingleton<DeckSl>.Ins.Open( DeckSl.OpenType.DeckSelect ); //退避カードを選択できるようにする
		TSceneBaseBehaviourSingleton<menu.Menu>.Ins.statusMenu.Close(null);
		TSceneBaseBehaviourSingleton<menu.Menu>.Ins.title.SetTitle( menu.Title.BattleSelectDeck, true );
	}

	protected void CloseDeck()
	{
		TSceneBaseBehaviourSingleton<DeckSl>.Ins.Close();
		TSceneBaseBehaviourSingleton<menu.Menu>.Ins.statusMenu.Open(null);
	}

	/// <summary>
	/// レスポンスの検査
	/// エラー時にエラーダイアログを出す
	/// </summary>
	protected bool CheckProtoShowError( CommonReceiveData data )
	{
		bool ret = false;

		if ( data.res_code != 0 )
		{
			switch ( (SV_ERR) data.res_code )
			{
			case SV_ERR.TEAMBATTLE_BOSS_NOT_APPEAR: //ボスが出現していない
			case SV_ERR.TEAMBATTLE_BATTLESV_UNAVAILABLE:	//現在サーバーが利用できない状態
			case SV_ERR.MAINTENANCE_READY:	// メンテナンスが予定されているため起動不可
				//「戻る」は表示されない「OK」のみ表示
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref data, (go) => {	//OKボタン押下時
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(go);
					GoToHome();
				});
				break;

			default:	//「戻る」と「OK」が表示される
				// The static callback is built on first use and reused by every instance
				// afterwards, and it only closes the dialog.
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref data, ErrorCallBack ?? (ErrorCallBack = (g) =>
				{
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(g);
				}));
				break;
			}
			// Any nonzero code returns true, whichever dialog was shown.
			ret = true;
		}

		return ret;
	}

    /// <summary>
    /// レスポンスの検査
    /// エラー時にエラーダイアログを出す
    /// </summary>
    protected bool CheckProtoStartError(CommonReceiveData data) {
        bool ret = false;

        if (data.res_code != 0) {
            switch ((SV_ERR)data.res_code) {
                // These five codes close the dialog and call GoToTopPage, which does nothing in
                // this class unless a subclass overrides it.
                case SV_ERR.TEAMBATTLE_BOSS_NOT_APPEAR: //ボスが出現していない
                case SV_ERR.TEAMBATTLE_BATTLESV_UNAVAILABLE: //現在サーバーが利用できない状態
                case SV_ERR.TEAMBATTLE_ROOM_NOT_FOUND:	//ルームが見つからない
                case SV_ERR.ITEM_NOTENOUGH: //必要アイテム数不足
                case SV_ERR.USER_NOTENOUGH_BP:
					//「戻る」しか表示されない
                    TSingleton<DialogMgr>.Instance.openErrorDialog(ref data, 
                        (go) => {	//戻るボタン押下時用コールバック
                            TSingleton<DialogMgr>.Instance.onErrorDialogClose(go);
                            GoToTopPage();
                        });
                    break;

				case SV_ERR.TEAMBATTLE_SOLO_PARTNER_SHOW_EXPIRED: //スキルパートナーバトル期限切れ
				case SV_ERR.MAINTENANCE_READY:	// メンテナンスが予定されているため起動不可
					TSingleton<DialogMgr>.Instance.openErrorDialog(ref data, (go) =>
					{
						TSingleton<DialogMgr>.Instance.onErrorDialogClose(go);
						GoToHome();
					});
					break;

				// This code opens the card limit dialog instead of the generic error dialog, and
				// no callback is passed from here.
				case SV_ERR.CARD_SIZE_OVER:	//カードスロットが完全に溢れている場合（エリクシール被りでこのエラーが出た場合想定）
					TSingleton<DialogMgr>.Instance.openCardLimitErrorDialog();
					break;
					
                default:	//「戻る」とOKボタン両方表示
                    // Uses a separate static cache from ErrorCallBack, also built once and shared,
                    // and it only closes the dialog.
                    TSingleton<DialogMgr>.Instance.openErrorDialog(ref data, 
                        GoToDeckErrorCallBack ?? 
						(GoToDeckErrorCallBack = (g) => { TSingleton<DialogMgr>.Instance.onErrorDialogClose(g); }));
                    break;
            }
            ret = true;
        }

        return ret;
    }

}
