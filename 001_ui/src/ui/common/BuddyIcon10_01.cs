/*
 * Small buddy icon with a name, an in-deck frame, a lock sprite and a not-owned state that grays
 * its child widgets. Data loading follows the same chain as the other buddy icons: uniq id,
 * BuddyInfo, buddy id, CSV data, with the lock sprite refreshed from the held info's is_lock.
 * setNotHaveIconVisible drives both the not-owned marker and the color filter. Every color change
 * ends by pushing colorChange's color to the child widgets through OnEnable.
 */
using UnityEngine;

namespace ui.common {
	/// <summary>
	/// カード10_01アイコン.
	/// </summary>
	public class BuddyIcon10_01 : BuddyImage {

		[SerializeField]						
		private UILabel buddyNameLabel;		// 名前.
		[SerializeField]
		private GameObject frame;				// 編成中枠.
		[SerializeField]
		private UISprite rightTopIcon;		// 右上アイコン.
		[SerializeField]						
		private GameObject notHaveIcon;		// 未所持アイコン.、
		[SerializeField]
		private WidgetChildColorChange colorChange;			// カラーフィルターの為のコンポーネント.
		[SerializeField]
		private Color enable = Color.white;	// フィルターなしの際の色.
		[SerializeField] 
		private Color filter = Color.gray;	// フィルターありの際の色.
						
		private void Awake () {
			// Passing false still runs setFilterColor, so colorChange must be assigned before
			// Awake or the color update throws.
			initialize(10);
			setNotHaveIconVisible (false);
		}
			
		/// <summary>
		/// 基本データ設定.
		/// </summary>
		protected override void _setData(BuddyCsvData buddy_data) {
			// A null is ignored, leaving the previous name shown.
			if(buddy_data == null)	return;
			// ベースの基本情報設定.
			base._setData(buddy_data);
			
			// 名前.
			buddyNameLabel.gameObject.SetActive(true);
			buddyNameLabel.text =  buddy_data.name;	// 名前.
		}
		
		protected override bool _setDataFromID( int buddy_id ) {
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
		/// <summary>
		/// The same uniqid as the held info reuses that info instead of asking CardMgr again.
		/// </summary>
		protected override bool _setDataFromUniqID( long uniq_id ) {
			if(m_info != null && uniq_id == m_info.uniqid) {
				return _setDataFromBuddyInfo(m_info);
			}
			proto.BuddyInfo info = TSingleton<CardMgr>.Instance.GetBuddyInfo(uniq_id);
			return _setDataFromBuddyInfo(info);
		}
		protected override bool _setDataFromBuddyInfo( proto.BuddyInfo buddy_info ) {
			bool ret = false;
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
			SetVisibleLockIcon(m_info != null && m_info.is_lock != 0);
			return ret;
		}
		
		/// <summary>
		/// フィルターのオンオフ設定.
		/// </summary>
		/// <param name="in_flag">If set to <c>true</c> in_flag.</param>
		public void setFilterColor(bool in_flag) {
			if (in_flag) {
				colorChange.color = filter;
			} else {
				colorChange.color = enable;
			}
			// Called directly so the new color reaches the child widgets at once, not only on the
			// next enable.
			OnEnable();
		}
		
		void OnEnable() {
			// 子供の色を設定する.
			colorChange.updateWidgetList(true, false);
		}
			
		/// <summary>
		/// この娘を、デッキで利用しているかどうか設定 
		/// </summary>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		public void SetIconToUseDeck(bool visible) {
			// All three objects must be assigned; if any one is missing, nothing changes.
			if(buddyNameLabel == null || frame == null || rightTopIcon == null)	return;
			buddyNameLabel.gameObject.SetActive(visible);		// 名前.
			frame.SetActive(visible);							// デッキ表示アイコン
			rightTopIcon.gameObject.SetActive(visible);		// 右上アイコン
		}
		
		/// <summary>
		/// 未所持表示設定.
		/// </summary>
		/// <param name="in_flag">If set to <c>true</c> in_flag.</param>
		public void setNotHaveIconVisible( bool in_flag ) {
			if(notHaveIcon != null) {
				notHaveIcon.SetActive (in_flag);
			}
			// Not owned means filtered: true applies the gray filter color and false restores the
			// plain color.
			setFilterColor (in_flag);
		}
		
		public void SetVisibleLockIcon( bool visible ) {
			if(rightTopIcon == null) {
				return;
			}
			rightTopIcon.gameObject.SetActive(visible);
			// The sprite name is set on every call, whether the icon is shown or hidden.
			rightTopIcon.spriteName = "Card10_Mode_02";
		}
	}
};
