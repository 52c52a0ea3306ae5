/*
 * Crystal purchase list window that fills its lineup from one of two product sources, chosen by
 * the galbelia setting: GALBELIAMgr products priced in points, or StoreMgr items. Initialization
 * subscribes to the store-list, purchase and user-info callbacks, possibly deferred until
 * LabelSettings finishes, and DoDestroy removes the same set. Each DoOpen empties the list and
 * asks ShopMgr to initialize the store. OnReady then picks the one-bonus or multi-bonus layout,
 * converts each product to CrystalInfo and sizes the list. Update refreshes the bonus countdown
 * about once a second, and purchase results and cancel are reported through the two events.
 */
using System;
using proto;
using System.Text;
using ui;
using UnityEngine;

namespace ui.cmn
{
	/// CmnBuyCrystalWindow
	public class CmnBuyCrystalWindow : CmnWindowBase
	{
		/// <summary>
		/// Built in OnReady in source order, so an index here is the same index OnBuyButton passes
		/// to ShopMgr.PurchaseCrystal; a null product leaves a null slot.
		/// </summary>
		private ShortageCrystalExecutor.CrystalInfo[] m_buy_crystal_info;
		private menu.Menu mainMenuBtn;

		#region define
		public enum Mode
		{
			EDITOR,
			DEVICE,
		}

		[System.Serializable]
		private class DispElement
		{
			public ui.common.DynamicList m_lineup_list;
			public GameObject m_scroll_bar;
			public UILabel m_bonus_time_text;
		}
		#endregion

		#region property
		/// <summary>
		/// Returns DEVICE regardless of state.
		/// </summary>
		public Mode currentMode {
			get {
				return Mode.DEVICE ;
			}
		}

		/// <summary>
		/// Starts as the one-bonus layout in DoInitialize and is switched by OnReady. SetBonusTime
		/// and the list calls always write to this instance.
		/// </summary>
		private DispElement m_current_disp_element = null;

		/// <summary>
		/// Product chosen by the last buy press; it is cleared when PurchaseCrystal returns false
		/// and on cancel.
		/// </summary>
		private ShortageCrystalExecutor.CrystalInfo m_purchased_info = null;
		public ShortageCrystalExecutor.CrystalInfo PurchasedCrystalInfo {
			get {
				return m_purchased_info;
			}
			private set {
				m_purchased_info = value;
			}
		}
		#endregion

		#region Eventハンドラ用
		public event Action onBuyButtonFunc ;
		public event Action onCancelButtonFunc ;
		#endregion


		#region UI Object
		[SerializeField]
		private UILabel	m_crystal_text;
		[SerializeField]
		private UILabel m_galbelia_point_text;
		[SerializeField]
		private UILabel m_galbelia_point_num_text;

		[SerializeField]
		private	GameObject m_one_bonus_group;
		[SerializeField]
		private	GameObject m_multi_bonus_group;

		[SerializeField]
		private DispElement m_one_bonus_disp;
		[SerializeField]
		private DispElement m_multi_bonus_disp;

		[SerializeField]
		private	GameObject	m_bonus_info_button;
		#endregion

		#region member
		/// <summary>
		/// Seconds accumulated since the last countdown refresh; only the fractional part is kept
		/// after each refresh.
		/// </summary>
		private float m_elapsed_time = 0.0f;
		#endregion

		protected override void DoDestroy()
		{
			// Handlers are added only once initialization has run, so removal is skipped
			// otherwise; the galbelia setting picks which purchase source was subscribed to.
			if(isInitialized)
			{
				ShopMgr shopMgr = ServiceLocator<ShopMgr>.Instance;
				if (shopMgr != null)
				{
					shopMgr.store_list_callback -= OnReady;
				}
				if (TSingleton<SettingsMgr>.Instance.settings.galbelia)
				{
					GALBELIAMgr sqkmMgr = TMonoBehaviourSingleton<GALBELIAMgr>.Instance;
					if (sqkmMgr != null)
					{
						sqkmMgr.me_purchase_callback -= OnPurchaseGALBELIA;
						sqkmMgr.me_reload_callback -= OnReload;
					}
				}
				else
				{
					StoreMgr storeMgr = ServiceLocator<StoreMgr>.Instance;
					if (storeMgr != null)
					{
						storeMgr.purchase_callback -= OnPurchase;
					}
				}
				// Both user-info events are detached from the one handler, matching the two
				// subscriptions in InitializeMgr.
				GameMgr gameMgr = TSingleton<GameMgr>.Instance;
				if (gameMgr != null)
				{
					gameMgr.onUserInfoReceiveCallback -= OnUserInfoCoinReceive;
					gameMgr.onUserInfoCoinReceiveCallback -= OnUserInfoCoinReceive;
				}
			}
		}

		// 初期化
		protected override bool DoInitialize()
		{
			//最初はOne所持にしておく
			m_current_disp_element = m_one_bonus_disp ;
			// Scroll bars start hidden for both layouts.
			m_one_bonus_disp.m_scroll_bar.SetActive(false);
			m_multi_bonus_disp.m_scroll_bar.SetActive(false);

			// With a LabelSettings component present, manager setup runs in its completion
			// callback rather than immediately; DoInitialize returns true either way.
			ui.common.LabelSettings labelSettings = this.gameObject.GetComponent<ui.common.LabelSettings>() ;
			if( labelSettings != null ) {
				labelSettings.setLabel( () =>
				{
					InitializeMgr() ;
				} ) ;
			} else {
				InitializeMgr();
			}

			return true ;
		}

		private void InitializeMgr()
		{
			// The list stays empty until OnReady supplies products.
			m_current_disp_element.m_lineup_list.setItemCount(0) ;
			ServiceLocator<ShopMgr>.Instance.store_list_callback += OnReady;
			// Only one purchase source is subscribed, and DoDestroy checks the same setting to
			// pick which one to detach.
			if (TSingleton<SettingsMgr>.Instance.settings.galbelia)
			{
				TMonoBehaviourSingleton<GALBELIAMgr>.Instance.me_purchase_callback += OnPurchaseGALBELIA;
				TMonoBehaviourSingleton<GALBELIAMgr>.Instance.me_reload_callback += OnReload;
			}
			else
			{
				ServiceLocator<StoreMgr>.Instance.purchase_callback += OnPurchase;
			}
			GameMgr gameMgr = TSingleton<GameMgr>.Instance;
			gameMgr.onUserInfoReceiveCallback += OnUserInfoCoinReceive;
			gameMgr.onUserInfoCoinReceiveCallback += OnUserInfoCoinReceive;
			// Shows the current crystal count immediately instead of waiting for the next
			// user-info event.
			OnUserInfoCoinReceive(gameMgr.User);
			SetBonusTime() ;

			// The point label and value are shown only for the galbelia source; the value stays
			// empty until OnReady or a purchase fills it.
			m_galbelia_point_text.gameObject.SetActive(TSingleton<SettingsMgr>.Instance.settings.galbelia);
			m_galbelia_point_num_text.gameObject.SetActive(TSingleton<SettingsMgr>.Instance.settings.galbelia);
			m_galbelia_point_num_text.text = string.Empty;
		}

		void Update() {
			m_elapsed_time += Time.deltaTime;
			// For example, an accumulated 1.3 s refreshes the text and keeps 0.3 s, so refreshes
			// stay about one second apart even with uneven frame times.
			if( m_elapsed_time >= 1.0f ) {
				SetBonusTime() ;
				m_elapsed_time = m_elapsed_time - (int)m_elapsed_time ;
			}
		}

		// 購入対象のストアアイテム一覧取得完了コールバック
		private void OnReady()
		{
			GameMgr gameMgr = TSingleton<GameMgr>.Instance;
			
			// All Double Day クリスタルPack中 (ボーナス期間とプレゼント期間が両方とも開いている)
			if ( gameMgr.IsBonusPeriod && gameMgr.IsPresentPeriod)
			{
				m_one_bonus_group.SetActive(false);
				m_multi_bonus_group.SetActive(true);

				m_current_disp_element = m_multi_bonus_disp;
			}
			else
			{
				m_one_bonus_group.SetActive(true);
				m_multi_bonus_group.SetActive(false);

				m_current_disp_element = m_one_bonus_disp;
			}
			// The info button appears only when BonusInfo has a non-empty info_url, which
			// OnPurchaseBonusInfoButton opens.
			m_bonus_info_button.SetActive(( gameMgr.BonusInfo != null ) && !string.IsNullOrEmpty( gameMgr.BonusInfo.info_url )) ;
			int product_num = 0 ;
			if(TSingleton<SettingsMgr>.Instance.settings.galbelia)
			{
				// A null product array counts as zero products.
				product_num = TMonoBehaviourSingleton<GALBELIAMgr>.Instance._products != null ? TMonoBehaviourSingleton<GALBELIAMgr>.Instance._products.Length : 0;
				m_galbelia_point_num_text.text = TMonoBehaviourSingleton<GALBELIAMgr>.Instance._point.ToString();
			}
			else
			{
				StoreMgr storeMgr = ServiceLocator<StoreMgr>.Instance;
				product_num = storeMgr.item_list != null ? storeMgr.item_list.Count : 0 ;
			}
			// Array length equals the product count, so list rows and indexes line up with the
			// source.
			m_buy_crystal_info = new ShortageCrystalExecutor.CrystalInfo[ product_num ];
			UnityEngine.Debug.Log("m_buy_crystal_info:Length [" + m_buy_crystal_info.Length + "]");

			if(TSingleton<SettingsMgr>.Instance.settings.galbelia)
			{
				for( int i = 0 ; i < product_num ; i ++ ) {
					PurchaseProductGalbeliaInfo product_info = TMonoBehaviourSingleton<GALBELIAMgr>.Instance._products[i];
					if( product_info != null ) {
						ShortageCrystalExecutor.CrystalInfo info = new ShortageCrystalExecutor.CrystalInfo();
						info.name = product_info.product_name;
                        // Point prices are shown as the number followed by P; for example, a price
                        // of 500 becomes 500P.
                        info.formattedPrice = product_info.product_base.price.ToString() + "P";
						info.productNum = product_info.product_base.product_type_num;
						info.freeProductNum = product_info.product_base.free_product_type_num;
						info.freeBonusProductNum = product_info.product_base.free_product_bonus_num;
						info.price = product_info.product_base.price;
						UnityEngine.Debug.Log("info[" + i.ToString() + "]: " + info.name + ", " + info.formattedPrice + ", " + info.productNum.ToString() + ", " + info.freeProductNum.ToString() + ", " + info.freeBonusProductNum.ToString() + ", " + info.price.ToString());
						m_buy_crystal_info[ i ] = info;
					}
				}
				UnityEngine.Debug.Log("m_buy_crystal_info:End");
			}
			else
			{
				StoreMgr storeMgr = ServiceLocator<StoreMgr>.Instance;
				for( int i = 0 ; i < product_num ; i ++ ) {
					StoreMgr.ItemData item_data = storeMgr.item_list[ i ] ;
					if( item_data != null ) {
						ShortageCrystalExecutor.CrystalInfo info = new ShortageCrystalExecutor.CrystalInfo();
						info.name = item_data.title ;
						info.formattedPrice = item_data.formattedPrice ;
						// A missing info record gives zero for all three product counts.
						info.productNum = (item_data.info != null) ? item_data.info.product_type_num : 0 ;
						info.freeProductNum = (item_data.info != null) ? item_data.info.free_product_type_num : 0 ;
						info.freeBonusProductNum = (item_data.info != null) ? item_data.info.free_product_bonus_num : 0 ;
						info.price = item_data.price ;
						m_buy_crystal_info[ i ] = info ;
					}
				}
			}

			// The row count is set before updateItems so the refresh covers every product.
			m_current_disp_element.m_lineup_list.setItemCount( product_num ) ;				// Listビューの行数
			m_current_disp_element.m_lineup_list.updateItems() ;
			// Redraws the countdown into the layout that was just selected.
			SetBonusTime() ;
		}
		private void OnReload()
		{
			// A reload from GALBELIAMgr rebuilds the whole list the same way as the initial store
			// list.
			OnReady();
		}
		
		// 所持コイン/クリスタル数の取得時イベント
		private void OnUserInfoCoinReceive(UserInfo user)
		{
			if (user != null)
			{
				// The shown total adds paid and free coin; for example, 120 + 30 displays 150.
				long totalCoin = user.coin + user.coin_free;
				m_crystal_text.text = ( totalCoin ).ToString() ;
			}
		}

		//----------------------------//
		//-- ボーナス終了までの時間表記 --//
		//----------------------------//
		private void SetBonusTime()
		{
			// Builds up to two lines, time to PresentEndTime and then time to BonusEndTime, each
			// shown in its largest whole unit.
			StringBuilder sb = new StringBuilder() ;

			// 2倍イベント終了まで
			TimeSpan timeesp = TSingleton<GameMgr>.Instance.PresentEndTime - TSingleton<SVTime>.Instance.GetNow().ToLocalTime();
			if(timeesp.TotalDays >= 1 ) {
				sb.AppendLine( StrTable.format(  StrTable.MAIN_ID.SHOP , 80 , 0 , timeesp.Days ) ) ;
			} else if (timeesp.TotalHours >= 1 ) {
				sb.AppendLine( StrTable.format(  StrTable.MAIN_ID.SHOP , 80 , 1 , timeesp.Hours ) ) ;
			} else if (timeesp.TotalMinutes >= 1 ) {
				sb.AppendLine( StrTable.format(  StrTable.MAIN_ID.SHOP , 80 , 2 , timeesp.Minutes ) ) ;
			} else if (timeesp.TotalSeconds >= 0 ) {
				sb.AppendLine( StrTable.format(  StrTable.MAIN_ID.SHOP , 80 , 3 , timeesp.Seconds ) ) ;	
			} else {
				// 期限切れならListビューを再表示
				m_current_disp_element.m_lineup_list.updateItems() ;
			}

			// ボーナス終了まで
			timeesp = TSingleton<GameMgr>.Instance.BonusEndTime - TSingleton<SVTime>.Instance.GetNow().ToLocalTime();
			if(timeesp.TotalDays >= 1 ) {
				sb.AppendLine( StrTable.format(  StrTable.MAIN_ID.SHOP , 80 , 4 , timeesp.Days ) ) ;
			} else if (timeesp.TotalHours >= 1 ) {
				sb.AppendLine( StrTable.format(  StrTable.MAIN_ID.SHOP , 80 , 5 , timeesp.Hours ) ) ;
			} else if (timeesp.TotalMinutes >= 1 ) {
				sb.AppendLine( StrTable.format(  StrTable.MAIN_ID.SHOP , 80 , 6 , timeesp.Minutes ) ) ;
			} else if (timeesp.TotalSeconds >= 0 ) {
				sb.AppendLine( StrTable.format(  StrTable.MAIN_ID.SHOP , 80 , 7 , timeesp.Seconds ) ) ;	
			} else {
				// 期限切れならListビューを再表示
				m_current_disp_element.m_lineup_list.updateItems() ;
			}

			// The text goes to the current layout only, so the other layout's label is not
			// updated.
			m_current_disp_element.m_bonus_time_text.text = sb.ToString() ;
		}
		
		// ウィンドウ開いた時の処理
		protected override void DoOpen()
		{
			// Each open resets both scroll bars, empties the list and hides the info button;
			// OnReady repopulates them when the store-list callback fires.
			m_one_bonus_disp.m_scroll_bar.SetActive(false);
			m_multi_bonus_disp.m_scroll_bar.SetActive(false);
			m_current_disp_element.m_lineup_list.setItemCount( 0 ) ;				// Listビューの行数
			m_bonus_info_button.SetActive(false) ;
			ServiceLocator<ShopMgr>.Instance.InitializeStore() ;
		}
		
		// ウィンドウ閉じた時の処理
		protected override void DoClose()
		{
			m_one_bonus_disp.m_scroll_bar.SetActive(false);
			m_multi_bonus_disp.m_scroll_bar.SetActive(false);
		}

		private void OnBuyButton(int index)
		{
			// The chosen product is recorded first. If PurchaseCrystal returns false, it is
			// cleared and onBuyButtonFunc is raised at once; a true result raises nothing here.
			PurchasedCrystalInfo = m_buy_crystal_info[ index ];
			ShopMgr shopMgr = ServiceLocator<ShopMgr>.Instance;
			if( shopMgr != null ) {
				if( !shopMgr.PurchaseCrystal( index ) ) {
					PurchasedCrystalInfo = null;
					if( this.onBuyButtonFunc != null ) {
						this.onBuyButtonFunc() ;
					}
				}
			}
		}

		/// <summary>
		/// Raises onBuyButtonFunc only for a result that is not marked purchased; a null or
		/// purchased result raises nothing here.
		/// </summary>
		private void OnPurchase( StoreMgr.PurchaseItemData itemData )
		{
			if( itemData == null ) {
				return;
			}
			if( !itemData.purchased && this.onBuyButtonFunc != null ) {
				this.onBuyButtonFunc() ;
			}
		}

		/// <summary>
		/// Every non-null completion refreshes the point display and raises onBuyButtonFunc.
		/// </summary>
		private void OnPurchaseGALBELIA(proto.GalbeliaPurchaseProductCompleteReceiveData data )
		{
			if( data == null ) {
				return;
			}
			m_galbelia_point_num_text.text = TMonoBehaviourSingleton<GALBELIAMgr>.Instance._point.ToString();
			if( this.onBuyButtonFunc != null ) {
				this.onBuyButtonFunc() ;
			}
		}
			
		/// <summary>
		/// Clears the chosen product and reopens the main menu button when a Menu instance exists,
		/// then raises onCancelButtonFunc. go is not read, so back navigation passes null.
		/// </summary>
		private void OnCancelButton(GameObject go)
		{
			PurchasedCrystalInfo = null;
			this.mainMenuBtn = TSceneBaseBehaviourSingleton<menu.Menu>.Instance;
            if (this.mainMenuBtn != null)
            {
                this.mainMenuBtn.OpenMenuBtn();
            }

			if( this.onCancelButtonFunc != null ) {
				this.onCancelButtonFunc() ;
			}
		}

		/// <summary>
		/// Returns null when the list has not been built yet or when index is at or past its end.
		/// </summary>
		public ShortageCrystalExecutor.CrystalInfo GetTestCrystalInfo(int index)
		{
			if (m_buy_crystal_info == null)
			{
				return null;
			}
			if (m_buy_crystal_info.Length <= index)
			{
				return null;
			}
			return m_buy_crystal_info[ index ];
		}

		private void OnPossessionButton()
		{
			// Closes this window before the executor opens the crystal detail window.
			Close();
			TSingleton<ShortageCrystalExecutor>.Instance.OpenCrystalDetailWindow(true);
		}

		private void OnPurchaseBonusInfoButton( GameObject go )
		{
			// The button is only active when BonusInfo has a non-empty info_url, as set in
			// OnReady.
			TSingleton<WebMgr>.Instance.openWeb( TSingleton<GameMgr>.Instance.BonusInfo.info_url , true ) ;
		}

		protected override void DoNotifyBack()
		{
			// Back navigation runs the same path as the cancel button.
			this.OnCancelButton( null ) ;
		}

		void WebGLOnPreseEvent()
		{
		}
	}
}
