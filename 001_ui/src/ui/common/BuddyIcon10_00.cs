/*
 * Buddy icon with a name label, a lock mark in the top-right sprite, an optional limit gauge and
 * two New markers that exclude each other. Loading runs from uniq id to BuddyInfo to buddy id to
 * CSV data, and each step skips work when the requested id matches what is already held. _setData
 * adds the name and gauge on top of the base data.
 */
using UnityEngine;

namespace ui.common {
	/// <summary>
	/// カード10_00アイコン.
	/// </summary>
	public class BuddyIcon10_00 : BuddyImage {
		[SerializeField]
		private UILabel buddyNameLabel;		// 名前.
		[SerializeField]
		private UISprite rightTopIcon;		// 右上アイコン.	
		[SerializeField]
		private ui.buddyinfo.BuddyInfoOverPower limit;
		[SerializeField]
		private GameObject newIcon;			// オアシス専用New表示(左上固定).
		[SerializeField]
		private GameObject newIconForCardInfoWindow;			// オアシス専用New表示(左上固定).
			
		private void Awake () {
			initialize(20);
			setNewIconVisible(false);
			SetVisibleLockIcon(false);
		}
			
		/// <summary>
		/// ベース基本データ設定.
		/// </summary>
		protected override void _setData(BuddyCsvData buddy_data) {
			// A null is ignored here, so a failed lookup leaves the previous name and gauge on
			// screen.
			if(buddy_data == null)	return;
			// ベースの基本情報設定.
			base._setData(buddy_data);
			
			// 名前.
			buddyNameLabel.gameObject.SetActive(true);
			setName(buddy_data.name);	// 名前.
				
			if(limit != null) {
				limit.SetLimitGauge( buddy_data, "Buddy20_LimitGauge_{0:d2}" );
			}
		}
		
		protected override bool _setDataFromID( int buddy_id ) {
			// When the same id is already loaded, the current data is re-applied only if an info
			// is attached, and no new lookup is made.
			if(isValid() && buddy_id == m_data.id) {
				if(m_info != null) {
					_setData(m_data);
				}
				return true;
			}
			BuddyCsvData data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData( buddy_id );
			if(data == null) {
				_setData(null);
				return false;
			}
			_setData(data);
			return true;
		}
		protected override bool _setDataFromUniqID( long uniq_id ) {
			if(m_info != null && uniq_id == m_info.uniqid) {
				return _setDataFromBuddyInfo(m_info);
			}
			proto.BuddyInfo info = TSingleton<CardMgr>.Instance.GetBuddyInfo(uniq_id);
			return _setDataFromBuddyInfo(info);
		}
		protected override bool _setDataFromBuddyInfo( proto.BuddyInfo buddy_info ) {
			bool ret = false;
			// A zero uniqid never counts as a match, so such infos always go through the reload
			// path.
			if(buddy_info != null && m_info != null &&
			   buddy_info.uniqid != 0 && buddy_info.uniqid == m_info.uniqid
			) {
				ret = true;
			}else{
				m_info = buddy_info;
				if(m_info == null) {
					_setData(null);
					ret = false;
				}else{
					ret = _setDataFromID(m_info.buddyid);
				}
			}
			// Runs on every path, so the lock mark follows is_lock of the info now held and is
			// hidden when that info is null.
			SetVisibleLockIcon(m_info != null && m_info.is_lock != 0);
			return ret;
		}
		
		
		// New表示設定.
		public void setNewIconVisible( bool in_flag ) {
			// Showing one New marker always hides the other; setNewIconVisibleForSohrInfo does the
			// reverse.
			newIcon.SetActive (in_flag);
			newIconForCardInfoWindow.SetActive (false);

		}
		public void setNewIconVisibleForSohrInfo( bool in_flag ) {
			newIconForCardInfoWindow.SetActive (in_flag);
			newIcon.SetActive (false);

		}
		
		// 名前.
		public void setName( string name_str ) {
			buddyNameLabel.text = name_str;
		}
		
		public void SetVisibleLockIcon( bool visible ) {
			if(rightTopIcon == null) {
				return;
			}
			rightTopIcon.gameObject.SetActive(visible);
		}
	}
};
