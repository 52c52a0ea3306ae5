/*
 * Drives one slot of a deck list, which shows either a leader icon (when m_leader_icon is
 * assigned) or a card icon placed under m_card_link_obj. initialize must run first: it stores the
 * slot index and parents, enables press and click, and finds or asynchronously creates the card
 * icon before firing initialize_cb. updateState works out a lock STATE from user info, slot index
 * and current scene, then _updateState shows or hides the card and requirement objects and gates
 * input to match. onPressIcon, Update/UpdatePress and onReleaseIcon form a long-press path that
 * opens CardInfoWindow after 0.3 seconds, and notifyScroll can cancel a tracked press.
 */
using UnityEngine;

using card;
using ui.common;
using ui.cardinfo;
using scene;
using proto;
using decksl;

namespace ui.decksl
{
	public class DeckListCardSlot  : INSMonoBehaviour 
	{
		/// <summary>
		/// Whether this is assigned decides isLeader; leader slots use this icon and never touch
		/// m_card_icon.
		/// </summary>
		[SerializeField] private DeckLeaderIcon m_leader_icon;
		/// <summary>
		/// Parent of the card icon; _updateState keeps it active only while the state is OPEN.
		/// </summary>
		[SerializeField] private GameObject m_card_link_obj;
		[SerializeField] private SUPPORTREQUIREMENT_GROUP m_supportreq_grp;

		/// <summary>
		/// Set to press while a press is being tracked, which makes Update poll UpdatePress every
		/// frame.
		/// </summary>
		private UPDATE_TYPE			m_update_type				= UPDATE_TYPE.none;

		private CardIcon20_00		m_card_icon			= null;
		private DeckList			m_parent_list		= null;
		private DeckListCardGroup	m_parent			= null;
		private bool				m_is_initialized	= false;

		/// <summary>
		/// These three flags gate the press, click and release handlers; a tracked press disables
		/// press and enables release until the press ends.
		/// </summary>
		private bool			m_is_enable_press	= false;
		private bool			m_is_enable_click	= false;
		private bool			m_is_enable_release	= false;

		/// <summary>
		/// Input position recorded when the press starts, compared in notifyScroll to measure how
		/// far the pointer moved.
		/// </summary>
		private Vector3			m_press_pos			= Vector3.zero;

		/// <summary>
		/// Reset to OPEN at the start of every updateState call and then narrowed to a lock state.
		/// </summary>
		private STATE m_state = STATE.OPEN;

		private static readonly Color REQUIREMENT_CLEAR_COLOR		= Color.white;
		private static readonly Color REQUIREMENT_NOTCLEAR_COLOR	= Color.red;



		// プロパティ

		public CardIcon20_00 card_icon
		{ get { return m_card_icon; } }


		/// <summary>
		/// One-shot callback: it is cleared after being invoked, so it must be set before
		/// initialize to fire on the synchronous leader or existing-icon paths.
		/// </summary>
		public System.Action initialize_cb { get; set; }

		/// <summary>
		/// Reassigned on every initialize call, including repeated ones that skip the rest of
		/// setup.
		/// </summary>
		public int index { get; private set; }

		public STATE state
		{ get { return m_state; } }


		public DeckListCardSlot() : base() 
		{
		}

		/// <summary>
		/// Does nothing until initialize has run; the only per-frame work is press tracking.
		/// </summary>
		private void Update()
		{
			if( m_is_initialized == false )
			{
				return;
			}
			switch( m_update_type )
			{
			case UPDATE_TYPE.press:
				{
					this.UpdatePress();
				}
				break;
			default:
				{
					// 更新無し
				}
				break;
			}
		}

		protected override void OnDestroy()
		{
			// カードアイコンを先に削除する(データ参照先なので)
			if( m_card_icon != null )
			{
				GameObject.Destroy(m_card_icon.gameObject);
				m_card_icon = null;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Index and parent references are refreshed on every call, but flag setup and icon
		/// creation happen only on the first call.
		/// </summary>
		public void initialize(int slot_index, DeckList parent_list, DeckListCardGroup parent)
		{
			this.index		= slot_index;
			m_parent_list	= parent_list;
			m_parent		= parent;
			if( m_is_initialized == true )
			{
				return;
			}
			m_is_initialized = true;

			this.setEnablePress(true);
			this.setEnableClick(true);
			this.setEnableRelease(false);
			m_update_type = UPDATE_TYPE.none;

			if( this.isLeader() == false )
			{
				// Reuses a CardIcon20_00 already under the link object; only when none exists is
				// one created asynchronously, so m_card_icon stays null until the load callback
				// runs.
				m_card_icon = m_card_link_obj.GetComponentInChildren<CardIcon20_00>();
				if( m_card_icon == null )
				{
					UIMgr.create2DAsync("Card/Card20_00", m_card_link_obj.transform, (GameObject obj) =>
					{
						if( obj == null )
						{
							return;
						}
						m_card_icon = obj.GetComponent<CardIcon20_00>();
						// Every BoxCollider and WidgetChildColorChange in the created icon is
						// disabled, leaving it without its own hit areas or color-change behavior.
						foreach( BoxCollider box_collider in obj.GetComponentsInChildren<BoxCollider>() )
						{
							box_collider.enabled = false;
						}
						foreach( WidgetChildColorChange color_change in obj.GetComponentsInChildren<WidgetChildColorChange>() )
						{
							color_change.enabled = false;
						}
						m_is_initialized = true;
						if( initialize_cb != null )
						{
							initialize_cb();
							initialize_cb = null;
						}
					}, null);
				}
				else
				{
					m_is_initialized = true;
					if( initialize_cb != null )
					{
						initialize_cb();
						initialize_cb = null;
					}
				}
			}
			else
			{
				m_is_initialized = true;
				if( initialize_cb != null )
				{
					initialize_cb();
					initialize_cb = null;
				}
			}
			// The requirement group starts hidden; _updateState shows it again for any state other
			// than OPEN.
			m_supportreq_grp.obj.SetActive(false);
		}

		/// <summary>
		/// Example with support_deck_set_card_num 5 and unlock_slot_num 2 in the deck scene:
		/// indexes 0–1 stay OPEN (or LOCK_WALL if their icon is inactive), index 2 has 1 &lt; 2 so
		/// it is the next slot and gets a requirement check, index 3 has 2 &lt; 2 false and becomes
		/// LOCK_LOCK, and indexes 5 and up become LOCK_COVER. Non-support slots always stay OPEN.
		/// </summary>
		public void updateState(DeckInfo deck_info, bool is_support)
		{
			m_state = STATE.OPEN;
			if (is_support)
			{
				UserInfo user_info = TSingleton<GameMgr>.instance.user_info;
				int set_card_num;
				if (user_info == null)
				{
					set_card_num = 0;
				}
				else
				{
					set_card_num = user_info.support_deck_set_card_num;
				}
				if (this.index < set_card_num)
				{
					ARTHUR_TYPE arthur_type;
					if (deck_info == null)
					{
						// Without deck info the slot unlock data is looked up with arthur type 0.
						arthur_type = 0;
					}
					else
					{
						arthur_type = (ARTHUR_TYPE)deck_info.arthur_type;
					}
					SupportCardSlotInfo supportCardSlotInfo = TSingleton<CardMgr>.instance.cardshow_data.getSupportCardSlotInfo(arthur_type);
					sbyte unlock_slot_num;
					if (supportCardSlotInfo == null)
					{
						unlock_slot_num = 0;
					}
					else
					{
						unlock_slot_num = supportCardSlotInfo.unlock_slot_num;
					}
					if (this.index < unlock_slot_num)
					{
						// An unlocked but empty slot is shown as LOCK_WALL only in the deck scene;
						// elsewhere it stays OPEN.
						if ((SCENE_ID)TSingleton<SimpleSceneMgr>.instance.nowSceneID == SCENE_ID.SCENE_DECK)
						{
							bool is_active;
							if (this.isLeader())
							{
								is_active = m_leader_icon.gameObject.activeSelf;
							}
							else
							{
								is_active = m_card_icon.gameObject.activeSelf;
							}
							if (!is_active)
							{
								m_state = STATE.LOCK_WALL;
							}
						}
					}
					else if ((SCENE_ID)TSingleton<SimpleSceneMgr>.instance.nowSceneID == SCENE_ID.SCENE_DECK)
					{
						bool is_next;
						// Index 0 always counts as the next slot to unlock.
						if (this.index <= 0)
						{
							is_next = true;
						}
						else
						{
							is_next = (this.index - 1 < unlock_slot_num);
						}
						if (is_next)
						{
							SupportDeckSlotUnlockCsvData supportDeckSlotUnlockCsvDataForIndex = TSingleton<SupportDeckSlotUnlockDataContainer>.instance.getSupportDeckSlotUnlockCsvDataForIndex(this.index);
							// Level, card collection count and gold are checked separately; only
							// when all three pass does the slot become LOCK_UNLOCK.
							bool[] is_clear = new bool[]
							{
								supportDeckSlotUnlockCsvDataForIndex.isClearLv(user_info.lv),
								supportDeckSlotUnlockCsvDataForIndex.isClearCardCollection(TSingleton<CardClMgr>.instance.restoration_num),
								supportDeckSlotUnlockCsvDataForIndex.isClearGold(user_info.gold)
							};
							if (is_clear[0] && is_clear[1] && is_clear[2])
							{
								m_state = STATE.LOCK_UNLOCK;
							}
							else
							{
								m_state = STATE.LOCK_REQUIREMENT;
								// Each label shows the required value from the unlock data and
								// turns red when that single requirement is not met.
								m_supportreq_grp.req00_lbl.text = StrTable.format(StrTable.MAIN_ID.DECK, 330, 100, new object[]
								{
									supportDeckSlotUnlockCsvDataForIndex.lv
								});
								m_supportreq_grp.req00_lbl.color = ((!is_clear[0]) ? REQUIREMENT_NOTCLEAR_COLOR : REQUIREMENT_CLEAR_COLOR);
								m_supportreq_grp.req01_lbl.text = StrTable.format(StrTable.MAIN_ID.DECK, 330, 101, new object[]
								{
									supportDeckSlotUnlockCsvDataForIndex.card_collection_num
								});
								m_supportreq_grp.req01_lbl.color = ((!is_clear[1]) ? REQUIREMENT_NOTCLEAR_COLOR : REQUIREMENT_CLEAR_COLOR);
								m_supportreq_grp.req02_lbl.text = StrTable.format(StrTable.MAIN_ID.DECK, 330, 102, new object[]
								{
									supportDeckSlotUnlockCsvDataForIndex.gold
								});
								m_supportreq_grp.req02_lbl.color = ((!is_clear[2]) ? REQUIREMENT_NOTCLEAR_COLOR : REQUIREMENT_CLEAR_COLOR);
							}
						}
						else
						{
							m_state = STATE.LOCK_LOCK;
						}
					}
					else
					{
						m_state = STATE.LOCK_LOCK;
					}
				}
				else
				{
					m_state = STATE.LOCK_COVER;
				}
			}
			this._updateState();
		}

		/// <summary>
		/// Partner decks take the unlock count straight from deck_info and run no requirement
		/// check: an empty unlocked slot in the deck scene becomes LOCK_LOCK rather than LOCK_WALL,
		/// and any slot past the unlock count is LOCK_LOCK in every scene.
		/// </summary>
		public void updateState(PartnerDeckInfo deck_info, bool is_support)
		{
			m_state = STATE.OPEN;
			if (is_support)
			{
				UserInfo user_info = TSingleton<GameMgr>.instance.user_info;
				int set_card_num;
				if (user_info == null)
				{
					set_card_num = 0;
				}
				else
				{
					set_card_num = user_info.support_deck_set_card_num;
				}
				if (this.index < set_card_num)
				{
					sbyte unlock_slot_num;
					if (deck_info == null)
					{
						unlock_slot_num = 0;
					}
					else
					{
						unlock_slot_num = deck_info.support_card_unlock_slot_num;
					}
					if (this.index < unlock_slot_num)
					{
						if ((SCENE_ID)TSingleton<SimpleSceneMgr>.instance.nowSceneID == SCENE_ID.SCENE_DECK)
						{
							bool is_active;
							if (this.isLeader())
							{
								is_active = m_leader_icon.gameObject.activeSelf;
							}
							else
							{
								is_active = m_card_icon.gameObject.activeSelf;
							}
							if (!is_active)
							{
								m_state = STATE.LOCK_LOCK;
							}
						}
					}
					else
					{
						m_state = STATE.LOCK_LOCK;
					}
				}
				else
				{
					m_state = STATE.LOCK_COVER;
				}
			}
			this._updateState();
		}

		/// <summary>
		/// A uniq_id of 0 means an empty slot: the icon is hidden and its data cleared. A
		/// non-leader slot whose icon has not finished loading ignores the call.
		/// </summary>
		public void setDataFromUniqID(long uniq_id)
		{
			if (this.isLeader())
			{
				if (uniq_id != 0L)
				{
					m_leader_icon.gameObject.SetActive(true);
					m_leader_icon.setDataFromUniqID(uniq_id);
					m_leader_icon.setVisibleLeaderMark(DeckSlDefs.isDisplay(DISPLAY.Deck));
					m_leader_icon.setNotHaveIconVisible(false);
				}
				else
				{
					m_leader_icon.gameObject.SetActive(false);
					m_leader_icon.setData(null);
					m_leader_icon.setNotHaveIconVisible(false);
				}
			}
			else if (m_card_icon != null)
			{
				if (uniq_id != 0L)
				{
					m_card_icon.gameObject.SetActive(true);
					m_card_icon.setDataFromUniqID(uniq_id);
					m_card_icon.setLoveIconVisible(DeckSlDefs.isDisplay(DISPLAY.Support));
					m_card_icon.setSelectIndex(-1);
					m_card_icon.setNotHaveIconVisible(false);
				}
				else
				{
					m_card_icon.gameObject.SetActive(false);
					m_card_icon.setData(null);
					m_card_icon.setLoveIconVisible(false);
					m_card_icon.setNotHaveIconVisible(false);
				}
			}
		}

		/// <summary>
		/// An empty slot is a null card_info or cardid 0; otherwise the not-have marker follows
		/// TeamBtMgr's ownership check for that card.
		/// </summary>
		public void setDataFromPartnerCardInfo(PartnerCardInfo card_info)
		{
			if (this.isLeader())
			{
				if (card_info != null && card_info.cardid != 0)
				{
					m_leader_icon.gameObject.SetActive(true);
					m_leader_icon.setDataFromPartnerCardInfo(card_info);
					m_leader_icon.setVisibleLeaderMark(DeckSlDefs.isDisplay(DISPLAY.Deck));
					m_leader_icon.setNotHaveIconVisible(TSingleton<TeamBtMgr>.instance.isNotHaveCard(card_info.cardid));
				}
				else
				{
					m_leader_icon.gameObject.SetActive(false);
					m_leader_icon.setData(null);
					m_leader_icon.setNotHaveIconVisible(false);
				}
			}
			else if (m_card_icon != null)
			{
				if (card_info != null && card_info.cardid != 0)
				{
					m_card_icon.gameObject.SetActive(true);
					m_card_icon.setDataFromPartnerCardInfo(card_info);
					m_card_icon.setLoveIconVisible(false);
					m_card_icon.setSelectIndex(-1);
					m_card_icon.setNotHaveIconVisible(TSingleton<TeamBtMgr>.instance.isNotHaveCard(card_info.cardid));
				}
				else
				{
					m_card_icon.gameObject.SetActive(false);
					m_card_icon.setData(null);
					m_card_icon.setLoveIconVisible(false);
					m_card_icon.setNotHaveIconVisible(false);
				}
			}
		}

		public void setColorFilter(bool is_filter)
		{
			if (this.isLeader())
			{
				m_leader_icon.setColorFilter(is_filter);
			}
			else if (m_card_icon != null)
			{
				m_card_icon.setColorFilter(is_filter);
			}
		}

		/// <summary>
		/// The second argument compares against the icon's current view mode, so it must be
		/// computed before the new mode is assigned.
		/// </summary>
		public void setViewMode(CardIcon20_00.ViewTarget view_target, CardIcon20_00.ViewMode view_mode)
		{
			if (this.isLeader())
			{
				m_leader_icon.setViewTarget(view_target, (m_leader_icon.viewMode == view_mode));
				m_leader_icon.viewMode = view_mode;
			}
			else if (m_card_icon != null)
			{
				m_card_icon.setViewTarget(view_target, (m_card_icon.viewMode == view_mode));
				m_card_icon.viewMode = view_mode;
			}
		}

		public void setArthurMatchIcon(bool is_visible, ARTHUR_TYPE arthur_type)
		{
			if (this.isLeader())
			{
				m_leader_icon.setVisibleArthurMatchEffect(is_visible, arthur_type);
			}
			else if (m_card_icon != null)
			{
				m_card_icon.setVisibleArthurMatchEffect(is_visible, arthur_type);
			}
		}

		// アイコンを押した
		private void onPressIcon()
		{
			if (m_parent_list != null)
			{
				m_parent_list.sendPressEvent();
			}

			if (m_is_enable_press == false)
			{
				return;
			}

			this.setEnablePress(false);
			this.setEnableRelease(true);
			m_update_type	= UPDATE_TYPE.press;
			m_press_pos		= TSingleton<InputMgr>.instance.getLastPos(0);
		}
		/// <summary>
		/// Clicks are forwarded to the parent group only while click handling is enabled.
		/// </summary>
		private void onClickIcon()
		{
			if (m_is_enable_click == false)
			{
				return;
			}

			if (m_parent != null)
			{
				m_parent.onClickIcon(this);
			}
		}
		private void onReleaseIcon()
		{
			// The list is notified of every release before the enable check.
			if (m_parent_list != null) 
			{
				m_parent_list.sendReleaseEvent();
			}

			if (m_is_enable_release == false)
			{
				return;
			}

			this.setEnablePress(true);
			this.setEnableRelease(false);

			m_update_type = UPDATE_TYPE.none;
		}

		// スクロールした通知
		public void notifyScroll()
		{
			if( m_update_type == UPDATE_TYPE.press )
			{
				// アイコンを押した後に
				bool is_cancel = false;
				if(TSingleton<InputMgr>.instance.isPush() == false) 
				{
					// 押していない
					if((TSingleton<InputMgr>.instance.getLastPos(0) - m_press_pos).sqrMagnitude >= 100.0f)
					{
						// ある一定距離以上動いた
						is_cancel = true;
					}
				}
				if(is_cancel == false)
				{
					return;
				}
			}

			// After a cancel, or when no press was tracked, input is re-enabled only for the
			// interactive states; locked states keep their flags as _updateState left them.
			switch(m_state)
			{
			case STATE.OPEN:
			case STATE.LOCK_REQUIREMENT:
			case STATE.LOCK_UNLOCK:
				{
					this.setEnablePress(true);
					this.setEnableClick(true);
					this.setEnableRelease(false);
				}
				break;
			}

			m_update_type = UPDATE_TYPE.none;
		}

		public bool isLeader()
		{
			return (m_leader_icon != null && true);
		}

		// 更新をしている状態
		enum UPDATE_TYPE
		{
			press,
			none,
		}
		/// <summary>
		/// Releasing ends the press through onReleaseIcon. A hold of at least 0.3 seconds opens the
		/// card info window only when DeckSl is open, the window has finished closing and a
		/// CardImage exists under this slot; the final onReleaseIcon makes it open once per press.
		/// </summary>
		private void UpdatePress()
		{
			if(TSingleton<InputMgr>.instance.isPress() == false)
			{
				// 離した
				this.onReleaseIcon();
				return;
			}

			if(TSingleton<InputMgr>.instance.getPressTime() >= 0.3f)
			{
				// ０．３秒以上押している
				if(TSceneBaseBehaviourSingleton<DeckSl>.instance.IsOpen == false)
				{
					return;
				}
				if(TMonoBehaviourSingleton<CardInfoWindow>.instance.isCloseEnd() == false)
				{
					// 閉じていない
					return;
				}
				CardImage card_image = GetComponentInChildren< CardImage >();
				if(card_image == null)
				{
					// カードが無い
					return;
				}

				// デッキ編成の表示タイプ
				DISPLAY display_type = TSceneBaseBehaviourSingleton<DeckSl>.instance.Display;

				// "NOT_HAVE"の判定をするかどうか
				bool not_havecheck = (TSceneBaseBehaviourSingleton<DeckSl>.instance.IsPartnerDeckView == false);

				// ウィンドウを閉じた時のコールバックをセット
				TMonoBehaviourSingleton<CardInfoWindow>.instance.close_end_cb = delegate()
				{
					// デッキ編成の表示タイプを更新する
					TSceneBaseBehaviourSingleton<DeckSl>.instance.UpdateDisplay();

					return;
				};

				// カード情報表示
				TMonoBehaviourSingleton<CardInfoWindow>.instance.set(card_image.Info, false, TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedJobType);
				// FUSION is kept when not in partner deck view; in partner view it becomes
				// HOWTO_SINGLE for an unowned card under ClearDeckView, otherwise NONE.
				CardInfoWindow.DECIDEBTN_TYPE decide_btn_type = CardInfoWindow.DECIDEBTN_TYPE.FUSION;

				// カード基本情報画面にどこへの遷移するボタンの表示をするか
				if(not_havecheck == false)
				{
					if(DeckSlDefs.isOpenType(OpenType.ClearDeckView) == true && TSingleton<TeamBtMgr>.instance.isNotHaveCard(card_image.Info.cardid) == true)
					{
						decide_btn_type = CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE;
					}
					else
					{
						decide_btn_type = CardInfoWindow.DECIDEBTN_TYPE.NONE;
					}
				}

				// Only the Support display opens the window with the SUPPORT status type.
				switch(display_type)
				{
				case DISPLAY.Support:
					{
						TMonoBehaviourSingleton<CardInfoWindow>.instance.open(decide_btn_type, not_havecheck, not_havecheck, 0, CardInfoWindow.BACKBTN_TYPE.BACK, CardInfoStatus.DISP_TYPE.SUPPORT);
					}
					break;
				default:
					{
						TMonoBehaviourSingleton<CardInfoWindow>.instance.open(decide_btn_type, not_havecheck, not_havecheck, 0, CardInfoWindow.BACKBTN_TYPE.BACK, CardInfoStatus.DISP_TYPE.NONE);
					}
					break;
				}

				this.onReleaseIcon();
			}
		}

		/// <summary>
		/// The card link object is visible only in OPEN; OPEN, LOCK_REQUIREMENT and LOCK_UNLOCK
		/// enable all three input flags and every other state disables them.
		/// </summary>
		private void _updateState()
		{
			bool is_open = (m_state == STATE.OPEN);
			m_card_link_obj.SetActive(is_open);
			m_supportreq_grp.setState(m_state);

			bool is_enable;
			switch(m_state)
			{
			case STATE.OPEN:
			case STATE.LOCK_REQUIREMENT:
			case STATE.LOCK_UNLOCK:
				{
					is_enable = true;
				}
				break;
			default:
				{
					is_enable = false;
				}
				break;
			}
			this.setEnablePress(is_enable);
			this.setEnableClick(is_enable);
			this.setEnableRelease(is_enable);
		}


		/// <summary>
		/// Inspector-assigned overlay objects for locked slots; setState picks which of them are
		/// visible for a STATE.
		/// </summary>
		[System.Serializable]
		private struct SUPPORTREQUIREMENT_GROUP
		{
			public GameObject obj;
			public GameObject lock_obj;

			public UISprite key_icon;
			public UISprite req00_icon;
			public UISprite req01_icon;
			public UISprite req02_icon;

			public UILabel req00_lbl;
			public UILabel req01_lbl;
			public UILabel req02_lbl;

			public GameObject open_obj;

			public void setState(STATE state)
			{
				// The whole overlay is active for every state except OPEN.
				obj.SetActive(state != STATE.OPEN && true);
				switch(state)
				{
				// LOCK_COVER shows the overlay with both the lock and open objects hidden.
				case STATE.LOCK_COVER:
					{
						lock_obj.SetActive(false);
						open_obj.SetActive(false);
					}
					break;
				// LOCK_WALL and LOCK_LOCK differ only in whether the key icon is enabled.
				case STATE.LOCK_WALL:
					{
						lock_obj.SetActive(true);
						key_icon.enabled = false;
						req00_icon.gameObject.SetActive(false);
						req01_icon.gameObject.SetActive(false);
						req02_icon.gameObject.SetActive(false);
						req00_lbl.gameObject.SetActive(false);
						req01_lbl.gameObject.SetActive(false);
						req02_lbl.gameObject.SetActive(false);
						open_obj.SetActive(false);
					}
					break;
				case STATE.LOCK_LOCK:
					{
						lock_obj.SetActive(true);
						key_icon.enabled = true;
						req00_icon.gameObject.SetActive(false);
						req01_icon.gameObject.SetActive(false);
						req02_icon.gameObject.SetActive(false);
						req00_lbl.gameObject.SetActive(false);
						req01_lbl.gameObject.SetActive(false);
						req02_lbl.gameObject.SetActive(false);
						open_obj.SetActive(false);
					}
					break;
				case STATE.LOCK_REQUIREMENT:
					{
						lock_obj.SetActive(true);
						key_icon.enabled = false;
						req00_icon.gameObject.SetActive(true);
						req01_icon.gameObject.SetActive(true);
						req02_icon.gameObject.SetActive(true);
						req00_lbl.gameObject.SetActive(true);
						req01_lbl.gameObject.SetActive(true);
						req02_lbl.gameObject.SetActive(true);
						open_obj.SetActive(false);
					}
					break;
				// LOCK_UNLOCK swaps the lock object for the open object and leaves the requirement
				// children as they were.
				case STATE.LOCK_UNLOCK:
					{
						lock_obj.SetActive(false);
						open_obj.SetActive(true);
					}
					break;
				}
			}
		}

		/// <summary>
		/// OPEN is the only state with the card visible; the others select an overlay in
		/// SUPPORTREQUIREMENT_GROUP.setState.
		/// </summary>
		public enum STATE
		{
			OPEN,
			LOCK_COVER,
			LOCK_WALL,
			LOCK_LOCK,
			LOCK_REQUIREMENT,
			LOCK_UNLOCK,
		}


		private void setEnablePress(bool is_enable)
		{
			m_is_enable_press = is_enable;
		}

		private void setEnableClick(bool is_enable)
		{
			m_is_enable_click = is_enable;
		}

		private void setEnableRelease(bool is_enable)
		{
			m_is_enable_release = is_enable;
		}
	}
}
