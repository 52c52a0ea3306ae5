/*
 * A filter window for the avatar shop that keeps two bit masks, one over arthur types and one over
 * avatar part slots, and toggles them from button clicks. Each click handler passes a fixed array
 * element to setSortArthur or setSortSlot, which flip mask bits and swap button sprites. open()
 * snapshots both masks, and DoClose compares the current masks against that snapshot, so
 * me_notify_change_sort fires only if a mask differs at close.
 */
using UnityEngine;
using chr;
using System;

public class AvatarShopSortWindow : ui.cmn.CmnWindowBase
{
	//################################################
	//SerializeField
	[System.Serializable]
	public class SlotBtn
	{
		public UISprite font;
		public UISprite btn;
		public AVATAR_PARTS_SLOT slot;
		/// <summary>
		/// Swaps the last two characters of each sprite name for a two-digit number, so the names
		/// must end in two digits: enabled gives the button suffix 00 and the font suffix 01,
		/// disabled gives 01 and 00, e.g. "slot_btn01" becomes "slot_btn00" when enabled.
		/// </summary>
		public void setEnable(bool flg)
		{
			string name = this.btn.spriteName;
			this.btn.spriteName = string.Format("{0}{1:D2}", name.Substring(0, name.Length - 2), flg == true ? 0 : 1);
			name = this.font.spriteName;
			this.font.spriteName = string.Format("{0}{1:D2}", name.Substring(0, name.Length - 2), flg == true ? 1 : 0);
		}
	}

	//閉じる時のみAvatarShopのスクロールリストを更新する時に使用。
	public event Action me_notify_change_sort;
	[SerializeField]
	protected GameObject m_scale_obj;
	[System.Serializable]
	public class ArthurBtn
	{
		public UISprite font;
		public UISprite btn;
		public ARTHUR_TYPE arthur;
		/// <summary>
		/// Same suffix swap as SlotBtn.setEnable, except that the enabled button sprite uses 04,
		/// e.g. "arthur_btn01" becomes "arthur_btn04".
		/// </summary>
		public void setEnable(bool flg)
		{
			string name = this.btn.spriteName;
			this.btn.spriteName = string.Format("{0}{1:D2}", name.Substring(0, name.Length - 2), flg == true ? 4 : 1);
			name = this.font.spriteName;
			this.font.spriteName = string.Format("{0}{1:D2}", name.Substring(0, name.Length - 2), flg == true ? 1 : 0);
		}
	}

	[SerializeField]
	protected AvatarShopSortWindow.ArthurBtn[] m_arthur_btns;
	[SerializeField]
	protected AvatarShopSortWindow.SlotBtn[] m_slot_btns;

	//################################################
	//Member
	public ArthurTypeMask sort_mask
	{
		get;
		protected set;
	}
	public SlotMask slot_mask
	{
		get;
		protected set;
	}

	/// <summary>
	/// Captured in open(); because DoClose compares against these values, turning a bit off and on
	/// again before closing sends no notification.
	/// </summary>
	protected ArthurTypeMask m_open_arthur_mask;
	protected SlotMask m_open_slot_mask;

	//################################################
	//Function
	protected override void Awake()
	{
		this.sort_mask = ArthurTypeMask.All;
		this.slot_mask = SlotMask.All;
		base.Awake();
	}
	
	public void open()
	{
		this.m_open_arthur_mask = this.sort_mask;
		this.m_open_slot_mask = this.slot_mask;
		this.gameObject.SetActive(true);
		m_scale_obj.SetActive(true);
		m_scale_obj.SetActive(false);
		
		Open();
	}
	
	protected override void DoClose()
	{
		//表示中に一回でもフィルタを変更したならスクロールビュー更新を知らせる
		if (this.m_open_slot_mask != this.slot_mask || this.m_open_arthur_mask != this.sort_mask)
		{
			if (this.me_notify_change_sort != null)
			{
				this.me_notify_change_sort();
			}
		}
		base.DoClose();
	}

	protected void setSortArthur(ArthurBtn btn)
	{
		//Allを押されたときは全チェック
		if (btn.arthur == ARTHUR_TYPE.sizeof_ARTHUR_TYPE)
		{
			// The All button chooses by whether every bit is set right now: with even one bit
			// cleared, pressing All sets All again rather than clearing the mask.
			bool mode = this.sort_mask == ArthurTypeMask.All;
			if (mode)
			{
				this.sort_mask = ArthurTypeMask.None;
			}
			else
			{
				this.sort_mask = ArthurTypeMask.All;
			}

			// Only the per-type buttons are redrawn, each to the state just chosen.
			for (int i = 0; i < this.m_arthur_btns.Length; ++i)
			{
				if (this.m_arthur_btns[i].arthur != ARTHUR_TYPE.sizeof_ARTHUR_TYPE)
				{
					this.m_arthur_btns[i].setEnable(!mode);
				}
			}
		}
		else
		{
			ArthurTypeMask mask = ArthurTypeMask.None;

			switch (btn.arthur)
			{
				case ARTHUR_TYPE.MERCENARY:
					mask = ArthurTypeMask.Mercenary;
					break;

				case ARTHUR_TYPE.MILLIONAIRE:
					mask = ArthurTypeMask.Millionaire;
					break;

				case ARTHUR_TYPE.THIEF:
					mask = ArthurTypeMask.Thief;
					break;

				case ARTHUR_TYPE.SINGER:
					mask = ArthurTypeMask.Singer;
					break;
			}

			// mode is true when the pressed type's bit is currently set; e.g. with sort_mask =
			// All, pressing THIEF clears the Thief bit and draws that button disabled.
			bool mode = ((this.sort_mask & mask) != 0);
			if (mode)
			{
				this.sort_mask &= ~mask;
			}
			else
			{
				this.sort_mask |= mask;
			}
			btn.setEnable(!mode);
		}
	}

	protected void setSortSlot(SlotBtn btn)
	{
		//Allを押されたときは全チェック
		if (btn.slot == AVATAR_PARTS_SLOT.sizeof_AVATAR_PARTS_SLOT)
		{
			// Same All toggle as in setSortArthur, applied to the slot mask.
			bool mode = this.slot_mask == SlotMask.All;
			if (mode)
			{
				this.slot_mask = SlotMask.None;
			}
			else
			{
				this.slot_mask = SlotMask.All;
			}

			for (int i = 0; i < this.m_slot_btns.Length; ++i)
			{
				if (this.m_slot_btns[i].slot != AVATAR_PARTS_SLOT.sizeof_AVATAR_PARTS_SLOT)
				{
					this.m_slot_btns[i].setEnable(!mode);
				}
			}
		}
		else
		{
			SlotMask mask = SlotMask.None;

			switch (btn.slot)
			{
				case AVATAR_PARTS_SLOT.HEAD:
					mask = SlotMask.Head;
					break;

				case AVATAR_PARTS_SLOT.UPPERBODY:
					mask = SlotMask.UpperBody;
					break;

				case AVATAR_PARTS_SLOT.LOWERBODY:
					mask = SlotMask.LowerBody;
					break;

				case AVATAR_PARTS_SLOT.WEAPON:
					mask = SlotMask.Weapon;
					break;

				case AVATAR_PARTS_SLOT.ACCHEAD:
					mask = SlotMask.AccHead;
					break;

				case AVATAR_PARTS_SLOT.ACCBACK:
					mask = SlotMask.AccBack;
					break;

				case AVATAR_PARTS_SLOT.ACCHIP:
					mask = SlotMask.AccHip;
					break;
			}

			// A set bit is cleared and its button drawn disabled; a clear bit is set and drawn
			// enabled.
			bool mode = ((this.slot_mask & mask) != 0);
			if (mode)
			{
				this.slot_mask &= ~mask;
			}
			else
			{
				this.slot_mask |= mask;
			}
			btn.setEnable(!mode);
		}
	}

	//################################################
	//Event receiver
	void onCloseButton()
	{
		this.Close();
	}

	/// <summary>
	/// The handlers index the arrays directly, so m_arthur_btns needs at least five entries and
	/// m_slot_btns at least eight, in the order the handlers expect.
	/// </summary>
	void onClickArhtur01()
	{
		this.setSortArthur(this.m_arthur_btns[0]);
	}
	
	void onClickArhtur02()
	{
		this.setSortArthur(this.m_arthur_btns[1]);
	}
	
	void onClickArhtur03()
	{
		this.setSortArthur(this.m_arthur_btns[2]);
	}
	
	void onClickArhtur04()
	{
		this.setSortArthur(this.m_arthur_btns[3]);
	}

	void onClickArhtur05()
	{
		this.setSortArthur(this.m_arthur_btns[4]);
	}

	void onClickSlot01()
	{
		this.setSortSlot(this.m_slot_btns[0]);
	}
	
	void onClickSlot02()
	{
		this.setSortSlot(this.m_slot_btns[1]);
	}

	void onClickSlot03()
	{
		this.setSortSlot(this.m_slot_btns[2]);
	}

	void onClickSlot04()
	{
		this.setSortSlot(this.m_slot_btns[3]);
	}

	void onClickSlot05()
	{
		this.setSortSlot(this.m_slot_btns[4]);
	}

	void onClickSlot06()
	{
		this.setSortSlot(this.m_slot_btns[5]);
	}

	void onClickSlot07()
	{
		this.setSortSlot(this.m_slot_btns[6]);
	}

	void onClickSlot08()
	{
		this.setSortSlot(this.m_slot_btns[7]);
	}
}
