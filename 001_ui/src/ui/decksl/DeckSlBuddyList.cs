/*
 * Shows the buddy in one deck slot. Slot 0 is the leader and uses a BuddyIcon10_01 prefab; other
 * slots use BuddyIcon20_00. initialize must run first to set the slot index and wire up touch
 * control. setData or setPartnerData then looks up CSV data and either refreshes the existing icon
 * or starts an asynchronous load, whose callback fills the icon through setBuddyIcon from the
 * stored fields. If no CSV data is found, the icon is hidden.
 */
using UnityEngine;
using System;

namespace ui.decksl
{
    public class DeckSlBuddyList : INSMonoBehaviour
    {
		[SerializeField] private
			global::ui.decksl.DeckSlBuddyTouchControl

			m_touch_control	//!< アイコンに対するタッチ制御
		;

		[SerializeField] private
			UnityEngine.GameObject

			buddyIconLink	//!< アイコンのリンク
		;

		/// <summary>
		/// This is the slot index given to initialize; 0 marks the leader and decides which prefab
		/// and which of the two icon fields are used.
		/// </summary>
		private   int						buddyIndex;		//!< ディッキング番号
		private   global::ui.common.BuddyIcon10_01	leaderIcon;		//!< リーダインスタンス生成用
		private   global::ui.common.BuddyIcon20_00		buddyIcon;		//!< バディバブルインスタンス生成用
		/// <summary>
		/// True while an asynchronous icon load is pending, so repeated setData calls start only
		/// one load; the load callback resets it.
		/// </summary>
		private   bool						m_is_create_icon;
		/// <summary>
		/// These last-set data fields are read by setBuddyIcon, which may run later from the load
		/// callback rather than during setData.
		/// </summary>
		private   BuddyCsvData				buddyCsvData;
		private   proto.BuddyInfo				buddyInfo;
		private   global::ui.common.CardIcon20_00.ViewMode	m_view_mode;

        /// <summary>
        /// Destroys whichever icon component was created and clears the reference before base
        /// cleanup.
        /// </summary>
        protected override void OnDestroy()
        {
			
			if (leaderIcon != null) 
			{
				UnityEngine.Object.Destroy(leaderIcon);
				leaderIcon = null;
			}
			if (buddyIcon != null) 
			{
				UnityEngine.Object.Destroy(buddyIcon);
				buddyIcon = null;
			}
			
			base.OnDestroy();
        }

		/// <summary>
		/// Uses the same wiring as the four-argument overload, with null as the second callback.
		/// </summary>
		public void initialize(
			DeckList deckList,
			int setIndex,
			Action<int> cb
			)
		{
			buddyIndex = setIndex;
			m_touch_control.initialize(deckList, setIndex, cb, null);
		}

		public void initialize(
			DeckList deckList,
			int setIndex,
			Action<int> cb,
			Action<int> lcb
			)
		{
			buddyIndex = setIndex;
			m_touch_control.initialize(deckList, setIndex, cb, lcb);
		}

		public void setData(
			proto.DeckInfo _getData,
			global::ui.common.CardIcon20_00.ViewMode	viewMode,
			bool	_isActive
			)
		{
			// Gets the owned buddy stored at this slot's position in the deck's uniqid array. A
			// null deck or a null array leaves buddyInfo null, which gives an id of 0.
			buddyInfo 	= (_getData == null ? null : (_getData.buddy_uniqid == null ? null : TSingleton<CardMgr>.instance.GetBuddyInfo(_getData.buddy_uniqid[buddyIndex])));
			int buddyId = buddyInfo != null ? buddyInfo.buddyid : 0;
			int lv		= buddyInfo != null ? buddyInfo.lv		: 0;
			m_view_mode = viewMode;

			// An id of 0 is still looked up; if the lookup returns null, the icon is hidden below
			// rather than created.
			buddyCsvData			= TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyId);
			
			// If an icon already exists it is refreshed now; otherwise it is loaded
			// asynchronously, and setBuddyIcon fills it in once it arrives.
			if (buddyCsvData != null) {
				if (isLeader()) {
					if (leaderIcon != null) {
						setBuddyIcon();
					} else {
						createBuddyIcon();
					}
				} else {
					if (buddyIcon != null) {	
						setBuddyIcon();
					} else {
						createBuddyIcon();
					}
				}
			} else {
				if (isLeader()) {
					if (leaderIcon != null) {
						leaderIcon.gameObject.SetActive(false);
					}
				} else {
					if (buddyIcon != null) {	
						buddyIcon.gameObject.SetActive(false);
					}
				}
			}

			m_touch_control.setTouchActive(_isActive);
		}

		/// <summary>
		/// Builds a BuddyInfo from the given id and level instead of an owned buddy, and pushes it
		/// straight into an icon that is already loaded.
		/// </summary>
		public void setData(int buddyId, int lv, global::ui.common.CardIcon20_00.ViewMode viewMode, bool _isActive)
		{
			m_view_mode = viewMode;
			
			buddyCsvData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyId);

			if (buddyCsvData != null) {
				buddyInfo = new proto.BuddyInfo();
				buddyInfo.buddyid = buddyId;
				buddyInfo.lv = lv;

				if (isLeader()) {
					if (leaderIcon != null) {
						leaderIcon.gameObject.SetActive(true);
						leaderIcon.setDataFromBuddyInfo(buddyInfo);
						leaderIcon.setNotHaveIconVisible(false);
						leaderIcon.SetIconToUseDeck(false);
					} else {
						createBuddyIcon();
						// createBuddyIcon loads asynchronously, so this runs only if leaderIcon is
						// already set by the time the call returns.
						if (leaderIcon != null) {
							leaderIcon.SetIconToUseDeck(false);
						}
					}
				} else {
					if (buddyIcon != null) {
						buddyIcon.gameObject.SetActive(true);
						buddyIcon.setDataFromBuddyInfo(buddyInfo);
						buddyIcon.setNotHaveIconVisible(false);
						buddyIcon.viewMode = global::ui.common.CardIcon20_00.ViewMode.None;
					} else {
						createBuddyIcon();
					}
				}
			} else {
				if (isLeader()) {
					if (leaderIcon != null) {
						leaderIcon.gameObject.SetActive(false);
					}
				} else {
					if (buddyIcon != null) {	
						buddyIcon.gameObject.SetActive(false);
					}
				}
			}

			m_touch_control.setTouchActive(_isActive);
		}

		/// <summary>
		/// This matches the id-and-level setData, except that it never calls
		/// setNotHaveIconVisible(false) on the icon.
		/// </summary>
		public void setPartnerData(int buddyId_, int lv, global::ui.common.CardIcon20_00.ViewMode viewMode, bool _isActive)
		{
			m_view_mode = viewMode;
			
			buddyCsvData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyId_);

			if (buddyCsvData != null) {
				buddyInfo = new proto.BuddyInfo();
				buddyInfo.buddyid = buddyId_;
				buddyInfo.lv = lv;

				if (isLeader()) {
					if (leaderIcon != null) {
						leaderIcon.gameObject.SetActive(true);
						leaderIcon.setDataFromBuddyInfo(buddyInfo);
						leaderIcon.SetIconToUseDeck(false);
					} else {
						createBuddyIcon();
						if (leaderIcon != null) {
							leaderIcon.SetIconToUseDeck(false);
						}
					}
				} else {
					if (buddyIcon != null) {
						buddyIcon.gameObject.SetActive(true);
						buddyIcon.setDataFromBuddyInfo(buddyInfo);
						buddyIcon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
					} else {
						createBuddyIcon();
					}
				}
			} else {
				if (isLeader()) {
					if (leaderIcon != null) {
						leaderIcon.gameObject.SetActive(false);
					}
				} else {
					if (buddyIcon != null) {	
						buddyIcon.gameObject.SetActive(false);
					}
				}
			}
			
			m_touch_control.setTouchActive(_isActive);
		}

		/// <summary>
		/// Passes the inverse of cf to the current icon's setFilterColor; does nothing until the
		/// icon has loaded.
		/// </summary>
		public void setColorFilter(bool cf)
		{
			if (isLeader()) {
				if (leaderIcon != null) {
					leaderIcon.setFilterColor(!cf);
				}
			} else {
				if (buddyIcon != null) {
					buddyIcon.setFilterColor(!cf);
				}
			}
		}

		/// <summary>
		/// Re-applies the stored buddy data to the loaded icon; does nothing if no icon exists yet.
		/// </summary>
		public void UpdateBuddyData()
		{
			setBuddyIcon();
		}

		public void notifyScroll()
		{
			m_touch_control.notifyScroll();
		}

		/// <summary>
		/// Loads the prefab that matches this slot under buddyIconLink. A failed load clears the
		/// pending flag so a later call can retry, and a clone without the expected component is
		/// destroyed.
		/// </summary>
		private void createBuddyIcon()
		{
			if(m_is_create_icon)
			{ 
				return;
			}
			m_is_create_icon = true;

			if (isLeader()) {
				UIMgr.create2DAsync("Buddy/Buddy10_01", buddyIconLink.transform, (cloneGo) => {
					m_is_create_icon = false;
					if (cloneGo == null)
					{
						return;
					}
					leaderIcon = cloneGo.GetComponent<global::ui.common.BuddyIcon10_01>();
					if (leaderIcon == null)
					{
						UnityEngine.Object.Destroy(cloneGo);
						return;
					}
					leaderIcon.setEnableBoxCol(false);
					// Applies whatever data was stored while the load was pending.
					setBuddyIcon();
				}, this);
			} else {
				UIMgr.create2DAsync("Buddy/Buddy20_00", buddyIconLink.transform, (cloneGo) => {
					m_is_create_icon = false;
					if (cloneGo == null)
					{
						return;
					}
					buddyIcon = cloneGo.GetComponent<global::ui.common.BuddyIcon20_00>();
					if (buddyIcon == null)
					{
						UnityEngine.Object.Destroy(cloneGo);
						return;
					}
					buddyIcon.setEnableBoxCol(false);
					setBuddyIcon();
				}, this);
			}
		}

		/// <summary>
		/// The icon is visible if either buddyInfo or CSV data is present. A nonzero uniqid loads
		/// data from the owned buddy, and otherwise the CSV data is used. Non-leader icons always
		/// get view mode None, whatever m_view_mode holds.
		/// </summary>
		private void setBuddyIcon()
		{
			if (isLeader()) {
				if (leaderIcon == null)
				{
					return;
				}
				leaderIcon.gameObject.SetActive( buddyInfo != null || buddyCsvData != null);
			
				if (leaderIcon.gameObject.activeSelf) {
					if (buddyInfo != null && buddyInfo.uniqid != 0) {
						leaderIcon.setDataFromUniqID(buddyInfo.uniqid);
						leaderIcon.SetIconToUseDeck(false);
					} else if (buddyCsvData != null) {
						leaderIcon.setData(buddyCsvData);
						leaderIcon.SetIconToUseDeck(false);
					}
				}
			} else {
				if (buddyIcon == null)
				{
					return;
				}
				buddyIcon.gameObject.SetActive( buddyInfo != null || buddyCsvData != null);

				if (buddyIcon.gameObject.activeSelf) {
					if (buddyInfo != null && buddyInfo.uniqid != 0) {
						buddyIcon.setDataFromUniqID(buddyInfo.uniqid);
					} else if (buddyCsvData != null) {
						buddyIcon.setData(buddyCsvData);
					}
					buddyIcon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
				}
			}
        }

		private bool isLeader()
		{
			const int LEADER = 0;
			
			return buddyIndex == LEADER;
		}
	}
}
