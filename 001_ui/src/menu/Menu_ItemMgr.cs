/*
 * Owns the menu tabs and the present, shop and event buttons, keeping one tab selected. Open plays
 * this object's UI_InOut in, picks a tab (the requested one, else the tab stored in GameMgr's
 * LastSelectedItem), then reopens it. SelectItem deselects the old tab, selects the new one, finds
 * its index and writes it back to LastSelectedItem, and it does nothing while the menu is closed.
 * SetEventObj swaps the plain quest and arena buttons for event versions while an event is valid.
 * The Set* and notification methods forward to every tab.
 */
using UnityEngine;
using proto;

namespace menu
{
	public class Menu_ItemMgr : INSMonoBehaviour
	{
		[SerializeField]
		private Menu_Item[] m_items;
		[SerializeField]
		protected UI_InOut m_present_btn;
		[SerializeField]
		protected UI_InOut m_shop_btn;
		[SerializeField]
		protected GameObject m_event_btn;
		[SerializeField]
		protected UI_InOut m_eventSub_btn;
		[SerializeField]
		protected UITexture m_mainEventTex;
		[SerializeField]
		protected UITexture m_subEventTex;
		[SerializeField]
		private GameObject questBtn;
		[SerializeField]
		private GameObject arenaBtn;
		[SerializeField]
		private GameObject eventQuestBtn;
		[SerializeField]
		private GameObject eventArenaBtn;
		private Menu_Item m_select_item;
		private UI_InOut m_inout;
		private bool m_open;
		/// <summary>
		/// sizeof_ITEM marks "no tab selected" here, in Open and in LastSelectedItem.
		/// </summary>
		private ITEM m_select_item_idx = ITEM.sizeof_ITEM;

		public bool IsOpen => m_open;

		/// <summary>
		/// Items take input only while the menu is open and its in/out animation has finished.
		/// </summary>
		public bool enable_input => m_open && (m_inout == null || !m_inout.IsPlaying());


		public ITEM SelectedItemIndex => m_select_item_idx;

		/// <summary>
		/// A UI_InOut is added if none is present, so m_inout is non-null afterwards. Every tab
		/// gets this manager as Mgr before the current event decides which buttons show.
		/// </summary>
		private void Awake()
		{
			m_inout = base.gameObject.GetComponent<UI_InOut>();
			if (m_inout == null)
			{
				m_inout = base.gameObject.AddComponent<UI_InOut>();
			}
			Menu_Item[] items = m_items;
			foreach (Menu_Item menuItem in items)
			{
				menuItem.Mgr = this;
			}
			HomeEventInfo homeEventInfo = TSingleton<EventPageMgr>.instance.CurrentEventInfo;
			SetEventObj(homeEventInfo);
		}

		/// <summary>
		/// Deactivates the whole menu and its tabs' sub-menus without changing m_open or the
		/// selection.
		/// </summary>
		public void Hide()
		{
			base.gameObject.SetActive(false);
			Menu_Item[] items = m_items;
			foreach (Menu_Item menuItem in items)
			{
				menuItem.Hide();
			}
			m_present_btn.ChangeInOut(UI_InOut.ANIMATION.Out);
			m_present_btn.gameObject.SetActive(false);
		}

		public void Open(ITEM open_item)
		{
			if (!m_open)
			{
				// Set before SelectItem, which returns early unless m_open is true.
				m_open = true;
				m_inout.ChangeInOut(UI_InOut.ANIMATION.In);
				// An explicit tab wins; the stored tab is restored only when nothing is selected
				// yet, and it gets FirstStart before selection.
				if (open_item != ITEM.sizeof_ITEM)
				{
					// The enum value is used directly as an index into m_items.
					Menu_Item item = m_items[(int)open_item];
					SelectItem(item);
				}
				else if (m_select_item_idx == ITEM.sizeof_ITEM && TSingleton<GameMgr>.instance.LastSelectedItem.item != ITEM.sizeof_ITEM)
				{
					Menu_Item menuItem = m_items[(int)TSingleton<GameMgr>.instance.LastSelectedItem.item];
					menuItem.FirstStart();
					SelectItem(menuItem);
				}
				// Reopens the current tab, which Close closed; a tab that SelectItem just selected
				// opens a second time here.
				if (m_select_item != null)
				{
					m_select_item.Open();
				}
				if (m_present_btn.animation_state != UI_InOut.ANIMATION.In)
				{
					m_present_btn.ChangeInOut(UI_InOut.ANIMATION.In);
				}
				// The event sub button is shown on every tab except HOME, and not during the
				// time the sound manager is still initializing or after the event has expired.
				if (m_select_item_idx != ITEM.Home)
				{
					if (ServiceLocator<SoundMgr>.instanceNoCreate != null && ServiceLocator<SoundMgr>.instanceNoCreate.isStandBy() && TSingleton<EventPageMgr>.instance.CurrentEventInfo != null && HomeEventInfoEx.StillValid(TSingleton<EventPageMgr>.instance.CurrentEventInfo) && m_eventSub_btn.animation_state != UI_InOut.ANIMATION.In)
					{
						m_eventSub_btn.ChangeInOut(UI_InOut.ANIMATION.In);
					}
				}
				else if (m_eventSub_btn.animation_state == UI_InOut.ANIMATION.In)
				{
					m_eventSub_btn.ChangeInOut(UI_InOut.ANIMATION.Out);
				}
			}
		}

		public void Close()
		{
			if (m_open)
			{
				m_open = false;
				m_inout.ChangeInOut(UI_InOut.ANIMATION.Out);
				if (m_select_item != null)
				{
					m_select_item.Close();
				}
				if (m_present_btn != null && m_present_btn.animation_state == UI_InOut.ANIMATION.In)
				{
					m_present_btn.ChangeInOut(UI_InOut.ANIMATION.Out);
				}
				if (m_eventSub_btn != null && m_eventSub_btn.animation_state == UI_InOut.ANIMATION.In)
				{
					m_eventSub_btn.ChangeInOut(UI_InOut.ANIMATION.Out);
				}
			}
		}

		/// <summary>
		/// The event layout needs a still-valid event and bit 8192 of unlock_feature_flag;
		/// otherwise, including for null info, the plain quest and arena buttons show and every
		/// event button is hidden.
		/// </summary>
		public void SetEventObj(HomeEventInfo info)
		{
			if (info != null)
			{
				if (HomeEventInfoEx.StillValid(info) && (TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 8192) != 0)
				{
					// The banner loads asynchronously and fills both the main and the sub event
					// texture.
					TextureMgr.loadAsync(TextureMgr.getEventPageBannerTexName(info.eventid, info.button_pictid), delegate(Texture2D texture)
					{
						m_mainEventTex.mainTexture = texture;
						m_subEventTex.mainTexture = texture;
					}, this);
					questBtn.SetActive(false);
					arenaBtn.SetActive(false);
					m_event_btn.gameObject.SetActive(true);
					m_eventSub_btn.gameObject.SetActive(true);
					eventQuestBtn.SetActive(true);
					eventArenaBtn.SetActive(true);
					// Skips the fallback below, which would undo the event layout.
					return;
				}
				questBtn.SetActive(true);
				arenaBtn.SetActive(true);
				m_event_btn.gameObject.SetActive(false);
				m_eventSub_btn.gameObject.SetActive(false);
				eventQuestBtn.SetActive(false);
				eventArenaBtn.SetActive(false);
			}
			else
			{
				questBtn.SetActive(true);
				arenaBtn.SetActive(true);
				m_event_btn.gameObject.SetActive(false);
				m_eventSub_btn.gameObject.SetActive(false);
				eventQuestBtn.SetActive(false);
				eventArenaBtn.SetActive(false);
			}
		}

		public void SelectItem(ITEM item, int page = -1)
		{
			SelectItem(m_items[(int)item], page);
		}

		/// <summary>
		/// Ignored while closed. A negative page leaves the item's page unchanged.
		/// </summary>
		public void SelectItem(Menu_Item item, int page = -1)
		{
			if (m_open)
			{
				if (m_select_item != null)
				{
					// The old tab gets the new item as its argument, and deselecting it hides its
					// sub-menus.
					m_select_item.Select(false, item);
				}
				if (item != null)
				{
					if (0 <= page)
					{
						item.SetPage(page);
					}
					item.Select(true, item);
					m_select_item = item;
					// Only the first seven entries are searched; if the item is not among them,
					// m_select_item_idx keeps its previous value.
					for (int i = 0; i < 7; i++)
					{
						if (m_items[i] == item)
						{
							m_select_item_idx = (ITEM)i;
							break;
						}
					}
				}
				else
				{
					// With a null item only the index is reset; m_select_item still refers to the
					// last selected tab.
					m_select_item_idx = ITEM.sizeof_ITEM;
				}
				if (m_present_btn.animation_state != UI_InOut.ANIMATION.In)
				{
					m_present_btn.ChangeInOut(UI_InOut.ANIMATION.In);
				}
				// Home is stored as sizeof_ITEM, so Open never restores Home as the last tab.
				if (m_select_item_idx == ITEM.Home)
				{
					TSingleton<GameMgr>.instance.LastSelectedItem.item = ITEM.sizeof_ITEM;
				}
				else
				{
					TSingleton<GameMgr>.instance.LastSelectedItem.item = m_select_item_idx;
				}
			}
		}

		public void SetNotification(HomeNotificationInfo info)
		{
			// A null info reaches no tab, so current notifications stay as they are.
			if (info != null)
			{
				Menu_Item[] items = m_items;
				foreach (Menu_Item menuItem in items)
				{
					menuItem.SetNotification(info);
				}
			}
		}

		public void HideNotification()
		{
			Menu_Item[] items = m_items;
			foreach (Menu_Item menuItem in items)
			{
				menuItem.HideNotification();
			}
		}

		public void SetTowerID()
		{
			Menu_Item[] items = m_items;
			foreach (Menu_Item menuItem in items)
			{
				menuItem.SetTowerID();
			}
		}

		public void SetChallenge(int challenge)
		{
			// Negative values are ignored and the tabs keep their last challenge.
			if (challenge >= 0)
			{
				Menu_Item[] items = m_items;
				foreach (Menu_Item menuItem in items)
				{
					menuItem.SetChallenge(challenge);
				}
			}
		}

		public void SetCrystalBonusInfo(PurchaseBonusInfo info)
		{
			Menu_Item[] items = m_items;
			foreach (Menu_Item menuItem in items)
			{
				menuItem.SetCrystalBonusInfo(info);
			}
		}

		public void SetBanner()
		{
			Menu_Item[] items = m_items;
			foreach (Menu_Item menuItem in items)
			{
				menuItem.SetBanner();
			}
		}
	}
}
