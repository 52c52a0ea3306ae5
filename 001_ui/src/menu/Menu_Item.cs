/*
 * Base for one menu tab: a main sprite plus sub-menu UI_InOut objects. A Menu_ItemMgr registers
 * itself through Mgr and drives selection, calling Select on the old and new items. Selecting
 * swaps the main sprite's two-digit suffix and plays the sub-menus in, and deselecting deactivates
 * them. The Set* and notification hooks are empty virtual methods here.
 */
using UnityEngine;

namespace menu
{
	public class Menu_Item : INSMonoBehaviour
	{
		[SerializeField]
		protected UISprite m_main_menu;
		[SerializeField]
		protected UI_InOut[] m_sub_menu;
		protected Menu_ItemMgr m_mgr;
		protected bool m_open;
		protected bool m_selected;

		public Menu_ItemMgr Mgr
		{
			set
			{
				m_mgr = value;
			}
		}

		public bool IsOpen => m_open;

		public bool IsSelected => m_selected;

		public virtual void FirstStart()
		{
		}

		public virtual void Show()
		{
			UI_InOut[] sub_menu = m_sub_menu;
			foreach (UI_InOut inout in sub_menu)
			{
				inout.gameObject.SetActive(true);
			}
		}

		public virtual void Hide()
		{
			UI_InOut[] sub_menu = m_sub_menu;
			foreach (UI_InOut inout in sub_menu)
			{
				inout.gameObject.SetActive(false);
			}
		}

		public virtual void SetPage(int page)
		{
		}

		/// <summary>
		/// Acts only when the state changes, so selecting an already selected item does not replay
		/// its sub-menu animations.
		/// </summary>
		public void Select(bool selected, Menu_Item item)
		{
			if (m_selected != selected)
			{
				SelectItem(selected, item);
				m_selected = selected;
			}
		}

		protected virtual void SelectItem(bool selected, Menu_Item item)
		{
			SetMainMenuTex(selected);
			if (selected)
			{
				Open();
			}
			else
			{
				Hide();
			}
		}

		protected void SetMainMenuTex(bool selected)
		{
			// The name must have at least two characters; its last two are replaced by 01 or 00,
			// so a name ending in 00 becomes the same prefix plus 01 when selected.
			string spriteName = m_main_menu.spriteName;
			string spriteName2 = string.Format("{0}{1:D2}", spriteName.Substring(0, spriteName.Length - 2), selected ? 1 : 0);
			m_main_menu.spriteName = spriteName2;
		}

		public virtual void SetNotification(proto.HomeNotificationInfo info)
		{
		}

		public virtual void HideNotification()
		{
		}

		public virtual void SetCrystalBonusInfo(proto.PurchaseBonusInfo info)
		{
		}

		public virtual void SetTowerID()
		{
		}

		public virtual void SetChallenge(int challenge)
		{
		}

		public virtual void SetBanner()
		{
		}

		public void Open()
		{
			OpenMenu();
			m_open = true;
		}

		protected virtual void OpenMenu()
		{
			UI_InOut[] sub_menu = m_sub_menu;
			foreach (UI_InOut inout in sub_menu)
			{
				inout.ChangeInOut(UI_InOut.ANIMATION.In);
			}
		}

		/// <summary>
		/// True while any sub-menu is still animating.
		/// </summary>
		protected virtual bool isPlaying()
		{
			for (int i = 0; i < m_sub_menu.Length; i++)
			{
				if (m_sub_menu[i].IsPlaying())
				{
					return true;
				}
			}
			return false;
		}

		public void Close()
		{
			CloseMenu();
			m_open = false;
		}

		protected virtual void CloseMenu()
		{
			UI_InOut[] sub_menu = m_sub_menu;
			foreach (UI_InOut inout in sub_menu)
			{
				inout.ChangeInOut(UI_InOut.ANIMATION.Out);
			}
		}

		protected virtual void onClickPlaySE()
		{
			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00);
		}

		protected virtual void onClickPlayLockSE()
		{
			Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR);
		}

		/// <summary>
		/// Goes through the manager so the previously selected tab is deselected first; page 0 is
		/// passed, so the item's SetPage(0) runs.
		/// </summary>
		protected virtual void onClickMain()
		{
			if (m_mgr != null)
			{
				m_mgr.SelectItem(this, 0);
			}
			onClickPlaySE();
		}
	}
}
