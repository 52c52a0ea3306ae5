/*
 * Shows the prize lineup for a group of related gachas, lets the player switch between gacha types
 * and card-count variants, and opens a detail view for a pressed prize. OpenAndSetData records the
 * group, picks the largest card count and a default type, then requests lineups for every gacha in
 * the group. The reply and the RewardIcon setup started in DoInitialize may finish in either
 * order, and the window opens only after both are done. OnSetData fills the DynamicList from the
 * selected gacha's lineup, and list items read entries back through GetGachaLinenupInfo. Type and
 * count buttons change m_gachaid and rerun OnSetData.
 */
using gacha;
using proto;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ui.cardinfo;
using ui.common;
using ui.cmn;

namespace ui.gacha {
	public class GachaLineupWindow : CmnWindowBase {
		/// <summary>
		/// Lineup reply stored by GachaMgr for the current gacha. It stays null until OnSetData
		/// finds data, and list items treat null as nothing to show.
		/// </summary>
		public GachaLineupShow2ReceiveData lineupData{ get; private set; }

		[SerializeField] private GameObject		m_scale_obj;
		[SerializeField] private DynamicList	m_lineup_list;
		[SerializeField] private UILabel		m_desc_label;

		[SerializeField] private GameObject[]	typeButtonObj;
		[SerializeField] private UISprite[]		typeButtonSprite;
		[SerializeField]private GameObject			changeGachaNumButtonObj;
		[SerializeField]private UILabel gachaNumLabel;

		private Color enableColor = Color.white;
		private Color disableColor = Color.gray;

		//現在設定されているガチャID
		private int	m_gachaid;
		//アイコンロード中か
		private bool m_is_icon_loading;
		//通信が入ったかどうか
		private bool m_is_open_request;
		//表示詳細ウィンドウ
		private GachaLineupItemInfoWindow m_item_info_window;
		//編集中のガチャのインデックス
		private int			gachaLinupIndex		= 0;
		/// <summary>
		/// Group passed to OpenAndSetData. Every type and count lookup searches its
		/// gacha_info_list.
		/// </summary>
		private GachaSelector.GroupData	groupData			= null;
		/// <summary>
		/// Card count of the variant on show. Type buttons and the default selection only match
		/// entries whose card_num_max equals this value.
		/// </summary>
		private int	gachaCount	= 0;


		protected override void OnDestroy()
		{
			// The detail window is a separate object made by UIMgr.create2DAsync, so it is
			// destroyed here along with this window.
			if( m_item_info_window != null ) {
				Destroy( m_item_info_window.gameObject );
				m_item_info_window = null;
			}

			base.OnDestroy();
		}

		/// <summary>
		/// Returns null when no lineup is loaded or when a_index is at or past the end of the
		/// selected gacha's lineup list.
		/// </summary>
		public GachaLineupInfo GetGachaLinenupInfo( int a_index )
		{
			if( lineupData == null ) { return null; }
			if( a_index >= lineupData.gachas[gachaLinupIndex].gacha_lineup_list.Length ) { return null; }
			return lineupData.gachas[gachaLinupIndex].gacha_lineup_list[a_index];
		}

		public GachaLineupInfo[] GetGachaLinenupInfoArray()
		{
			if(lineupData==null){ return null; }
			return lineupData.gachas[gachaLinupIndex].gacha_lineup_list;
		}

		//外部からアクセスできる初期化関数
		public void OpenAndSetData( int a_gachaid,GachaSelector.GroupData data, int a_srch_param = 0 )
		{
			// gachaCount ends at the largest card_num_max in the group: entries with 1 and 10 give
			// 10.
			groupData	= data;
			m_gachaid = a_gachaid;
			gachaCount	= 0;
			List<int> gachaIDList = new List<int>();
			foreach(var gachasInfo  in data.gacha_info_list){
				gachaIDList.Add(gachasInfo.gachaid);
				gachaCount = Mathf.Max(gachasInfo.card_num_max,gachaCount);
			}
			// The default type is chosen before the buttons are refreshed, because both depend on
			// gachaCount and groupData. It is also chosen before the request, because the reply
			// later loads the lineup of m_gachaid.
			SetGachaIDFromDefaultArtherType();
			UpdateVisibleTypeButton();
			// Every gacha ID in the group is requested. Later type and count switches only call
			// OnSetData, which reads GachaMgr.GetGachaLineup without sending again. The reply
			// either waits behind a wall for icon loading or opens at once.
			ServiceLocator<GachaMgr>.Instance.GachaLineupShow2Send(gachaIDList.ToArray()  ,() => {
				if( m_is_icon_loading )
				{
					SetIconLoadingWait();
				}
				else
				{
					OnOpenAndSetData();
				}
			}
			, a_srch_param 
			);
		}

		//ローディング開始待ち
		public void SetWait()
		{
			InitWait();
		}

		//ローディング終了
		public void EndWait()
		{
			InitWaitEnd();
		}

		//初回起動時に呼ばれる初期化関数
		protected override bool DoInitialize()
		{
			// The window starts hidden and is shown by Open once lineup data and icons are both
			// ready.
			gameObject.SetActive( false );

			//テキスト設定
			m_desc_label.text = StrTable.format( StrTable.MAIN_ID.GACHA, 50 );

			//アイコンロード開始
			m_is_icon_loading = true;

			// m_is_icon_loading stays true until RewardIcon.initialize calls back. If a lineup
			// reply arrived in the meantime, m_is_open_request is set, and the callback ends the
			// wait and opens the window.
			RewardIcon icon		= new RewardIcon();
			icon.initialize(() => {
				m_is_icon_loading = false;
				
				if( m_is_open_request )
				{
					EndIconLoadingWait();
				}
			});
			return true;
		}

		//アイコンロード待ち
		protected void SetIconLoadingWait()
		{
			//通信リクエストを立てる
			m_is_open_request = true;
			// The wall stays up until EndIconLoadingWait, which runs from the icon callback.
			TSingleton<ScreenEffectMgr>.Instance.createWall();
		}

		//アイコンロード終了待ち
		protected void EndIconLoadingWait()
		{
			//通信リクエストを落とす
			m_is_open_request = false;

			//ウィンドウを開く
			TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

			OnOpenAndSetData();
		}

		//ウィンドウを開く処理
		protected void OnOpenAndSetData()
		{
			OnSetData();

			// OnSetData has just activated m_scale_obj, so it is hidden again right before Open.
			// While lineupData is still null, the window does not open.
			if( !isOpened && lineupData != null )
			{
				//Open中に中身を開くと挙動がおかしくなるので一時閉じる
				m_scale_obj.SetActive( false );
				Open();
			}
		}

		protected void OnSetData()
		{
			GachaLineupShow2ReceiveData data = ServiceLocator<GachaMgr>.Instance.GetGachaLineup( m_gachaid );
			if(data == null)
			{
				return;
			}

			//データを設定する
			lineupData = data;

			// Must follow the lineupData assignment, since SetGachaIndex searches
			// lineupData.gachas for m_gachaid.
			SetGachaIndex(m_gachaid);
			//gacha_lineup_listの個数
			int item_count = 0;
			if(lineupData != null && GetGachaLinenupInfoArray() != null){
				item_count = GetGachaLinenupInfoArray().Length;
			}
			//スケールオブジェが隠れているので表示させる
			m_scale_obj.SetActive( true );

			m_lineup_list.setItemCount( item_count );
			m_lineup_list.updateItems();
			// Every data change resets the list to its first item.
			m_lineup_list.setItemIndex( 0, false );

			UpdateSelectTypeButton();
		}

		//アイテム詳細ウィンドウオープン
		protected void OpenItemInfoWindow( RewardInfo a_info )
		{
			RewardInfo reward_info = a_info;

			// The detail window is loaded once and then reused. A wall blocks input while it
			// loads. If the loaded object has no GachaLineupItemInfoWindow, it is destroyed and
			// the field stays null, so the next call loads it again.
			if( m_item_info_window == null )
			{
				TSingleton<ScreenEffectMgr>.Instance.createWall();

				//アイテム詳細ウィンドウをロードしてくる
				UIMgr.create2DAsync( "Gacha_WindowInfo", Global.ANCHOR.C, Global.LAYER.N, ( a_obj ) =>
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

					if( a_obj == null ) { return; }

					m_item_info_window = a_obj.GetComponent<GachaLineupItemInfoWindow>();
					if( m_item_info_window == null )
					{
						Destroy( a_obj );
						return;
					}

					m_item_info_window.Initialize();
					//open処理
					m_item_info_window.open( reward_info );

				}, this );
			}
			else
			{
				//open処理
				m_item_info_window.open( reward_info );
			}
		}

		public void OnOpenDetail( GachaLineupInfo a_info )
		{
			if( a_info == null )
			{
				return;
			}

			// Card types go to CardInfoWindow, crystal rewards to SphrInfoScene and buddy rewards
			// to BuddyInfoScene. The generic item detail window is used for any other type, or
			// when the matching singleton is absent.
			switch( (REWARD_TYPE)a_info.prize.type )
			{
			case REWARD_TYPE.CARD_STACK:
			case REWARD_TYPE.CARD:
				if( CardInfoWindow.Instance == null )
				{
					OpenItemInfoWindow( a_info.prize );
					
					break;
				}
				CardInfoWindow.Instance.set( a_info.prize, true );
				CardInfoWindow.Instance.open(
					CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE,
					false,
					true );
				break;
			case REWARD_TYPE.SPHR:
				// 結晶確認シーンへ
				if( SphrInfoScene.Instance == null )
				{
					OpenItemInfoWindow( a_info.prize );
					
					break;
				}
				SphrInfoScene.Instance.Open( a_info.prize, false, true );
				break;
			case REWARD_TYPE.BUDDY:
				// 変身確認シーンへ
				if( BuddyInfoScene.Instance == null )
				{
					OpenItemInfoWindow( a_info.prize );
					
					break;
				}
				BuddyInfoScene.Instance.Open( a_info.prize, false, true );
				break;
			default:
				OpenItemInfoWindow( a_info.prize );
				break;
			}
		}

		//バックキーの通知を受ける関数
		protected override bool NotifyBack()
		{
			// Whichever child view is showing takes the back key first. An open item detail window
			// takes the key here without this window closing.
			if( CardInfoWindow.Instance.isOpen() )
			{
				CardInfoWindow.Instance.notifyBack();
				return true;
			}
			if( SphrInfoScene.Instance != null && SphrInfoScene.Instance.isBackAccept )
			{
				SphrInfoScene.Instance.notifyBack();
				return true;
			}
			if( m_item_info_window != null && m_item_info_window.isOpened )
			{
				return true;
			}

			return base.NotifyBack();
		}

		/// <summary>
		/// Counts entries of lineupData.gachas until one has the given gacha ID: IDs 11, 12, 13
		/// looked up with 12 give index 1.
		/// </summary>
		protected void SetGachaIndex(int _gachaid){
			int num = 0;
			if(lineupData == null){
				return;
			}
			foreach(var value in lineupData.gachas){
				if(value.gachaid == _gachaid){
					break;
				}
				++num;
			}
			gachaLinupIndex	= num;
		}

		protected bool SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE type)
		{
			// Both the type and the current gachaCount must match. When nothing matches, m_gachaid
			// keeps its value and false is returned.
			var gachaInfo = groupData.gacha_info_list.Find((e) => e.arthur_type == (int)type && e.card_num_max == gachaCount );
			if(gachaInfo != null){
				m_gachaid = gachaInfo.gachaid;
				return true;
			}
			return false;
		}
		protected void SetGachaIDFromDefaultArtherType()
		{
			// Tries the types in the fixed order MIX, MERCENARY, MILLIONAIRE, THIEF, SINGER, NULL
			// and stops at the first one with an entry for gachaCount. The do-while(false) lets
			// break end the chain. If none match, m_gachaid is left as it was.
			do{
				if(SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.MIX)){
					break;
				}
				if(SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.MERCENARY)){
					break;
				}
				if(SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.MILLIONAIRE)){
					break;
				}
				if(SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.THIEF)){
					break;
				}
				if(SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.SINGER)){
					break;
				}
				if(SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.NULL)){
					break;
				}
			}while(false);
		}
		/// <summary>
		/// ガチャ種別選択ボタンの表示/非表示をアップデートする
		/// </summary>
		protected void UpdateVisibleTypeButton(){

			//二つ以上存在しないので不要と判断して非表示をする。
			if(groupData.gacha_info_list.Count <= 1){
				foreach(var button in typeButtonObj){
					button.SetActive(false);
				}
				changeGachaNumButtonObj.gameObject.SetActive(false);
				gachaNumLabel.gameObject.SetActive(false);
				return;
			}

			//種別ごとに表示非表示を切り替える
			int activeCount = 0;
			for(int i = 0 ; i < typeButtonObj.Length ; ++i){
				// Button i stands for arthur_type i + 1 and is shown only if some entry has that
				// type at the current gachaCount. With entries (type 1, 10), (type 2, 10) and
				// (type 1, 1) and a gachaCount of 10, buttons 0 and 1 are shown.
				var active = (groupData.gacha_info_list.Find((e) =>  {return e.arthur_type == i + 1 && e.card_num_max == gachaCount;})) != null;
				typeButtonObj[i].SetActive(active);
				if(active)
				{
					++activeCount;
				}
			}
			//ガチャ枚数切り替えボタン
			bool buttonVisibility = groupData.gacha_info_list.Find((e) =>  !(e.card_num_max == gachaCount)) != null;
			changeGachaNumButtonObj.gameObject.SetActive(buttonVisibility);
			gachaNumLabel.gameObject.SetActive(buttonVisibility);
			if(buttonVisibility){
				gachaNumLabel.text = String.Format(StrTable.getString(StrTable.MAIN_ID.GACHA, 0, 10),gachaCount);
			}
			//表示切り替えを行う数が一個以下の場合、つまりボタン判定を行うと、移動しか行わないので不要。
			if(activeCount <= 1){
				foreach(var button in typeButtonObj){
					button.SetActive(false);
				}
			}
		}

		protected void UpdateSelectTypeButton()
		{
			//該当IDのタイプがあるか
			var info = groupData.gacha_info_list.Find((d) => d.gachaid == m_gachaid);
			if(info != null){
				// Types 1 to 5 map to sprites 0 to 4, so typeButtonSprite needs at least five
				// entries. The selected type is tinted white and the rest gray. If m_gachaid is
				// not in the group, the colors are left as they are.
				for(int num = 1; num < 6 ; ++num){
					if(info.arthur_type == num){
						typeButtonSprite[num-1].color = enableColor;
					}else{
						typeButtonSprite[num-1].color = disableColor;
					}
				}
			}
		}

		//閉じるが押された場合
		private void OnClickClose()
		{
			Close();
		}
		#region GACHA_TYPE
		//傭兵が押された場合
		private void OnClickMercenary(){
			// If the group has no entry of this type at the current count, m_gachaid is unchanged
			// and OnSetData reloads the same lineup.
			SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.MERCENARY);
			OnSetData();
		}
		//資産家が押された場合
		private void OnClickMillionaire(){
			SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.MILLIONAIRE);
			OnSetData();
		}
		//妖精が押された場合
		private void OnClickThief(){
			SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.THIEF);
			OnSetData();
		}
		//歌姫が押された場合
		private void OnClickSinger(){
			SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.SINGER);
			OnSetData();
		}
		//複合が押された場合
		private void OnClickTypeMix(){
			SetGachaIDFromArtherType(GACHA_ARTHUR_SELECT_TYPE.MIX);
			OnSetData();
		}
		#endregion

		private void OnClickChangeGachaNum(){
			//現在選択されてる配布対象以外の種類の物を表示する。
			var info = groupData.gacha_info_list.Find((e) =>  !(e.card_num_max == gachaCount));
			if(info != null){
				gachaCount = info.card_num_max;
			}
			// The buttons and the default type are recomputed for the new gachaCount before
			// reloading, since the old m_gachaid belongs to the other count.
			UpdateVisibleTypeButton();
			SetGachaIDFromDefaultArtherType();
			OnSetData();
		}

	}
}
