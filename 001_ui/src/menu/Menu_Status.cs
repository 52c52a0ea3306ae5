/*
 * Drives the menu status bar: level, experience bar, AP icons with recovery time, BP bar with
 * current and maximum values and recovery time, and the crystal total, and passes the same data to
 * an info popup. Awake subscribes to the AP and BP timers' update and time callbacks and to the
 * game manager's user-info callbacks, and OnDestroy removes the same handlers, so the timers push
 * refreshes while the object lives. SetParam does a full refresh from a user-info message, and
 * each AP or BP change also calls the popup's matching update. Tapping the rookie mark loads a
 * rookie info window once and reopens it on later taps.
 */
using UnityEngine;

namespace menu
{
	/// <summary>
	/// ステータス
	/// </summary>
	public class Menu_Status : UI_InOutObject
	{
		/// <summary>
		/// Lvラベル.
		/// </summary>
		[SerializeField]
		private ui.common.NumberTipSpriteLong m_lv_num;
		/// <summary>
		/// 経験値.
		/// </summary>
		[SerializeField]
		private ui.common.SpriteBar m_exp_bar;

		/// <summary>
		/// AP.
		/// </summary>
		[SerializeField]
		private UISprite[] m_ap_icon;
		/// <summary>
		/// AP時間.
		/// </summary>
		[SerializeField]
		private UILabel m_ap_time_label;

		/// <summary>
		/// BP.
		/// </summary>
		[SerializeField]
		private ui.common.SpriteBar m_bp_bar;
		/// <summary>
		/// BP時間.
		/// </summary>
		[SerializeField]
		private UILabel m_bp_time_label;
		[SerializeField]
		private UILabel m_bp_now_label;
		[SerializeField]
		private UILabel m_bp_max_label;

		/// <summary>
		/// クリスタルラベル.
		/// </summary>
		[SerializeField]
		private UILabel m_crystal_label;

		[SerializeField]
		private Menu_StatusInfoPopup m_info_popup;
		/// <summary>
		/// ルーキー表示.
		/// </summary>
		[SerializeField]
		private GameObject m_rookie_obj;
		/// <summary>
		///  ルーキー情報ウィンドウ.
		/// </summary>
		private RookieInfoWindow m_rookie_info_window;
		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake() {
			//タイマー呼び出し
			APTimer _ap_timer = ServiceLocator<APTimer>.instance;
			// AP refresh and time handlers are attached here and detached in OnDestroy; the timer
			// instance is used without a null check, so it must already exist when Awake runs.
			_ap_timer.me_update_callback += SetAP;
			_ap_timer.me_time_update_callback += SetAPTime;

			//時計呼び出し
			BPTimer _bp_timer = ServiceLocator<BPTimer>.instance;
			_bp_timer.me_update_callback += SetBP;
			_bp_timer.me_time_update_callback += SetBPTime;

			//メニューステータス更新
			GameMgr gameMgr = TSingleton<GameMgr>.instance;
			if (gameMgr != null) {
				// Both the full user-info callback and the coin-only callback go to the crystal
				// label update; level, EXP, AP and BP are refreshed only through SetParam and the
				// timer callbacks.
				gameMgr.onUserInfoReceiveCallback += OnUserInfoCoinReceive;
				gameMgr.onUserInfoCoinReceiveCallback += OnUserInfoCoinReceive;
			}

			//経験値の初期化
			m_exp_bar.gameObject.SetActive(false);

			//BPの初期化
			m_bp_bar.gameObject.SetActive(false);

			//親呼び出し
			base.Awake();
		}

		/// <summary>
		/// 削除時
		/// </summary>
		protected override void	OnDestroy() {
			//タイマー削除
			APTimer _ap_timer = ServiceLocator<APTimer>.instance;
			// The services may already be gone during teardown, so each is null-checked before its
			// handlers are removed; handlers left attached would let the timers call into a
			// destroyed component.
			if(_ap_timer != null) {
				_ap_timer.me_update_callback -= SetAP;
				_ap_timer.me_time_update_callback -= SetAPTime;
			}	

			//時計削除
			BPTimer _bp_timer = ServiceLocator<BPTimer>.instance;
			if(_bp_timer != null) {
				_bp_timer.me_update_callback -= SetBP;
				_bp_timer.me_time_update_callback -= SetBPTime;
			}	

			//メニューステータス更新を解除
			GameMgr gameMgr = TSingleton<GameMgr>.instance;
			if (gameMgr != null) {
				gameMgr.onUserInfoReceiveCallback -= OnUserInfoCoinReceive;
				gameMgr.onUserInfoCoinReceiveCallback -= OnUserInfoCoinReceive;
			}

			//ルーキー情報ウィンドウ
			if(m_rookie_info_window != null) {
				// The rookie window is created at runtime rather than serialized, so this
				// component owns it and destroys its GameObject along with itself.
				Destroy(m_rookie_info_window.gameObject);
				m_rookie_info_window = null;
			}

			//親呼び出し
			base.OnDestroy();
		}

		/// <summary>
		/// ステータス設定
		/// </summary>
		public void SetParam(proto.UserInfo _user_info)
		{
			//Lvラベル
			m_lv_num.updateNumber((long)_user_info.lv);
			//経験値
			SetEXP(_user_info.now_lv_exp,(_user_info.now_lv_exp + _user_info.next_lv_exp));
			//AP更新
			SetAP();
			//時計更新
			SetBP();
			//クリスタル
			OnUserInfoCoinReceive(_user_info);

			//パラメータをポップアップに割り当てる
			m_info_popup.SetParam(_user_info);
		}

		/// <summary>
		/// ルーキー情報表示.
		/// </summary>
		public void SetRookie()
		{
			bool _isRookie = TSingleton<GameMgr>.instance.isRookie();
			m_rookie_obj.SetActive( _isRookie );
		}


		/// <summary>
		/// 経験値設定
		/// </summary>
		private void SetEXP(int _val, int _max_val)
		{
			// Clamps the value so the bar never passes full; e.g. now_lv_exp 30 and next_lv_exp 70
			// give a max of 100 and a ratio of 0.3, while 120 against a max of 100 becomes 1.0.
			_val = (_max_val < _val) ? _max_val : _val;

			m_exp_bar.gameObject.SetActive(true);

			if(!m_exp_bar.initialized) { 
				m_exp_bar.initialize();
			}

			// The bar is activated before initialization is tried; if initialize still leaves it
			// uninitialized, setValue is skipped, and a max of 0 gives 0 instead of dividing by
			// zero.
			if(m_exp_bar.initialized)
			{
				float _val_per = (0 < _max_val) ? ((float)_val/(float)_max_val) : 0;
				m_exp_bar.setValue(_val_per);
			}
		}

		/// <summary>
		/// ユーザー情報設定
		/// </summary>
		private void SetAP()
		{
			//ユーザー情報取得
			APTimer _ap_timer = ServiceLocator<APTimer>.instance;
			SetAP(_ap_timer.now,_ap_timer.max);
			SetAPTime(_ap_timer.min,_ap_timer.sec);
		}

		/// <summary>
		/// AP設定(現在の値,最大値)
		/// </summary>
		private void SetAP(int _val, int _max)
		{
			_val = (_max < _val) ? _max : _val;

			// Each icon name is built from the first icon's current name minus its last two
			// characters, plus a two-digit 01 for a filled slot or 00 for an empty one; with _val
			// 2 the first two icons end in 01 and the third in 00. Only three icons are written,
			// so m_ap_icon needs at least three entries.
			string _base_str = m_ap_icon[0].spriteName.Substring(0,m_ap_icon[0].spriteName.Length - 2);
			for(int i = 0; i < 3; i++) {
				m_ap_icon[i].spriteName = string.Format("{0}{1:D2}",_base_str,(i < _val) ? 1 : 0);
			}
			
			m_info_popup.UpdateAP();
		}

		/// <summary>
		/// AP回復時間設定(分,秒)
		/// </summary>
		private void SetAPTime(int m_val1 ,int m_val2)
		{
			m_ap_time_label.text = string.Format("{0:D}:{1:D2}", m_val1,m_val2);
			APTimer _ap_timer = ServiceLocator<APTimer>.instance;
			// The countdown is hidden once AP equals its maximum.
			m_ap_time_label.enabled = (_ap_timer.now == _ap_timer.max) ? false : true;
		}

		/// <summary>
		/// 時計設定
		/// </summary>
		private void SetBP()
		{
			//ユーザー情報取得
			BPTimer _bp_timer = ServiceLocator<BPTimer>.instance;
			SetBP(_bp_timer.now,_bp_timer.max);
			SetBPTime(_bp_timer.min,_bp_timer.sec);
		}
		/// <summary>
		/// BP設定(ステータスに合わせて色を変更する)
		/// </summary>
		private void SetBP(int _val, int _max)
		{
			if (_val > _max) {
				// Above the maximum, the current value is formatted through a string-table entry
				// instead of plain digits.
				m_bp_now_label.text = StrTable.convTag( StrTable.format( StrTable.MAIN_ID.MENU, 100, 20, _val ) );
			} else {
				m_bp_now_label.text = _val.ToString();
			}


			m_bp_max_label.text = _max.ToString();

			m_bp_bar.gameObject.SetActive(true);

			if(!m_bp_bar.initialized) {
				m_bp_bar.initialize();
			}

			if(m_bp_bar.initialized)
			{
				// The ratio is capped at 1.0, so an over-maximum BP such as 12 of 10 shows a full
				// bar; a max of 0 gives 0.
				float _val_per = (0 < _max) ? ((float)_val/(float)_max) : 0;
				if(_val_per >= 1.0f)
				{
					_val_per = 1.0f;
				}
				m_bp_bar.setValue(_val_per);
			}

			m_info_popup.UpdateBP();
		}

		/// <summary>
		/// BP回復時間設定(時,分)
		/// </summary>
		private void SetBPTime(int h_val ,int m_val)
		{
			m_bp_time_label.text = string.Format("{0:D}:{1:D2}", h_val,m_val);
			BPTimer _bp_timer = ServiceLocator<BPTimer>.instance;
			// The AP label hides only on exact equality, but this one also hides when BP is above
			// the maximum.
			m_bp_time_label.enabled = _bp_timer.now < _bp_timer.max;
		}

		/// <summary>
		/// ユーザー情報引き受け用
		/// </summary>
		private void OnUserInfoCoinReceive(proto.UserInfo _user_info) {
			if(_user_info != null) {
				// The crystal display is the sum of paid coin and free coin; a null message leaves
				// the label unchanged.
				m_crystal_label.text = (_user_info.coin + _user_info.coin_free).ToString();
			}
		}

		//================================================================================
		// イベント
		//================================================================================
		/// <summary>
		/// ポップアップ処理.
		/// </summary>
		private void OnPressPopupOpen () {
			// Opens only when not already open, so repeated presses do not restart the popup.
			if (!m_info_popup.inout.isOpened) {
				m_info_popup.inout.Open();
			}
		}

		private void OnClickRookie()
		{
			bool _isRookie = TSingleton<GameMgr>.instance.isRookie();
			// Players who are not rookies get no window.
			if(	_isRookie == false )
			{
				return;
			}

			if( m_rookie_info_window == null )
			{
				// The wall set up before the asynchronous load is cleared as the first step of the
				// callback, whatever the outcome.
				TSingleton<ScreenEffectMgr>.instance.createWall();
				UIMgr.create2DAsync("Rookie_InfoWindow", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject _go) {
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
					if( _go == null )
					{
						return;
					}
					
					// If another load finished first and already set the field, this duplicate is
					// destroyed so only one window exists.
					if( m_rookie_info_window != null )
					{
						Destroy(_go);
						return;
					}
	
					// 生成した情報ウィンドウを取得
					m_rookie_info_window = _go.GetComponent<RookieInfoWindow>();
					
					// A loaded object without RookieInfoWindow is discarded and the field stays
					// null, so the next click tries the load again.
					if( m_rookie_info_window == null )
					{
						Destroy(_go);
						return;
					}
		
					m_rookie_info_window.open();
					
					return;
				}, this);
			}
			else
			{
				m_rookie_info_window.open();
			}
		}
	}
}
