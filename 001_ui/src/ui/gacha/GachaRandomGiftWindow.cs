/*
 * Lists the random gifts of one box gacha and shows a detail window for a chosen gift. OpenWindow
 * stores the gacha ID that GachaRandomGiftListItem reads, sizes the DynamicList from
 * GachaMgr.BoxGachaGiftList and opens the window. An optional callback is kept until the close
 * button or back key, which closes the window and runs the callback once. The detail window is
 * loaded on first use and reused afterwards.
 */
using gacha;
using proto;
using System;
using UnityEngine;
using ui.cardinfo;
using ui.common;
using ui.cmn;

namespace ui.gacha {
	public class GachaRandomGiftWindow : CmnWindowBase {
		[SerializeField]
		private ui.common.DynamicList			listRandomGift		= null;
		[SerializeField]
		private UILabel							labelTitle			= null;
		[SerializeField]
		private UILabel							labelMessage		= null;

		//表示するアイテム詳細画面
		private GachaLineupItemInfoWindow		windowItemInfo		= null;
		//表示画面の上に、表示したい画面がある場合に、そっちを閉じたらあちらを開くのに利用する。
		private System.Action					callbackFinish		= null;

		/// <summary>
		/// List items read this to find their gift list, so it is set before the list is updated.
		/// </summary>
		public int gachaId { get; private set; }

		//初回起動時に呼ばれる初期化関数
		protected override bool DoInitialize()
		{
			//テキスト設定
			labelTitle.text = StrTable.getString( StrTable.MAIN_ID.GACHA, 80,0 );
			labelMessage.text = StrTable.getString( StrTable.MAIN_ID.GACHA, 80,1);
			return true;
		}

		protected override void OnDestroy()
		{
			if( windowItemInfo != null ) {
				Destroy( windowItemInfo.gameObject );
				windowItemInfo = null;
			}

			base.OnDestroy();
		}

		//タッチしているかどうか取りたいのでここで対応
		protected override void DoClose()
		{
			listRandomGift.disablePressFlag();
			base.DoClose();
		}

		private void OnCloseButton()
		{
			Close();

			// The callback runs after Close and is then cleared, so a later close does not run it
			// again.
			if( callbackFinish != null ) {
				callbackFinish();
			}
			callbackFinish = null;
		}

		//バックキーが押された場合の処理
		protected override void DoNotifyBack()
		{
			OnCloseButton();
		}

		/// <summary>
		/// ランダム配布のプレゼント一覧を表示する。
		/// </summary>
		/// <param name="_gachaId">ガチャID</param>
		/// <param name="callback">「終了時：ウィンドウを開く」用に利用するクロージャ</param>
		public void OpenWindow( int _gachaId , Action callback = null )
		{
			//データの設定
			gachaId = _gachaId; 

			callbackFinish = callback;

			//リストの作成
			int itemCount = 0;
			var gacha = ServiceLocator<GachaMgr>.InstanceOrNull;
			// itemCount stays 0 when the manager is absent or the gift list is null, which leaves
			// the list empty.
			if(gacha != null && gacha.BoxGachaGiftList[_gachaId] != null){
				itemCount = gacha.BoxGachaGiftList[_gachaId].Count;
			}
			listRandomGift.setItemCount( itemCount );
			listRandomGift.updateItems();

			//ウィンドウを開く
			Open();
		}

		//アイテム詳細ウィンドウオープン
		public void OpenItemInfoWindow( RewardInfo a_info , Action callback = null )
		{
			RewardInfo	info	= a_info;

			// A wall blocks input while Gacha_WindowInfo loads, and an object without
			// GachaLineupItemInfoWindow is destroyed. The callback goes to the detail window's
			// open; list items use it to reopen this window.
			if( windowItemInfo == null )
			{
				TSingleton<ScreenEffectMgr>.Instance.createWall();

				//アイテム詳細ウィンドウをロードしてくる
				UIMgr.create2DAsync( "Gacha_WindowInfo", Global.ANCHOR.C, Global.LAYER.N, ( a_window_item_info ) =>
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

					if( a_window_item_info == null )
					{
						return;
					}

					//windowInfo生成
					windowItemInfo	= a_window_item_info.GetComponent<GachaLineupItemInfoWindow>();
					if( windowItemInfo == null )
					{
						Destroy( a_window_item_info );
						return;
					}

					windowItemInfo.Initialize();
					//open処理
					windowItemInfo.open( info , callback );
				}, this );
			}
			else
			{
				//open処理
				windowItemInfo.open( info , callback);
			}
		}
	}
}
