/*
 * Shows one group of card-acquisition entries as a row in a dynamic list, fetching the group for
 * its row index from the parent window on each refresh. The type of the group's first entry picks
 * one of two button lists, so the window's grouping decides which layout a row gets. Heights read
 * once in Init let CalcLength resize the row, trimming the scale difference between the two lists
 * when the evolution layout is active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.cardinfo
{
	public class CardInfoHowToGetCardListItem : ui.common.DynamicListItem
	{
		[SerializeField]
		private GameObject evoTypeObj;

		[SerializeField]
		private GameObject getTypeObj;

		[SerializeField]
		private CardInfoHowToGetCardButtonList evoTypeList;

		[SerializeField]
		private CardInfoHowToGetCardButtonList getTypeList;

		[SerializeField]
		private int buttonSizeY = 50;

		[SerializeField]
		private CardInfoHowToGetCardWindow parentWindow;

		private HowToGetCardGetTypeInfo typeInfo;

		private float listItemSizeY;

		private float listItemHitSizeY;

		private float diffSizeY;

		private bool is_init;

		/// <summary>
		/// Captures the designed row height and hit height before any CalcLength call, so every
		/// resize starts from these originals instead of compounding.
		/// </summary>
		public void Init()
		{
			this.is_init = true;
			this.diffSizeY = (float)System.Math.Abs(this.getTypeList.ratioHeghtScale - this.evoTypeList.ratioHeghtScale);
			this.listItemSizeY = this.m_size.y;
			this.listItemHitSizeY = this.m_hit_size.y;
		}

		public proto.HowToGetCard GetHowToGetCardGetButtonInfoToIndex(int index)
		{
			return this.typeInfo.getCardTypeList[index];
		}

		public void CalcLength(float addSizeY)
		{
			// Example: stored height 100, addSizeY 40 and diffSizeY 10 give 130 for the evolution
			// layout and 140 for the other; the hit size gets the same value.
			Vector2 m_size = this.m_size;
			m_size.y = this.listItemSizeY + addSizeY;
			if (this.evoTypeObj.activeSelf)
			{
				m_size.y -= this.diffSizeY;
			}
			this.m_size = m_size;
			this.m_hit_size = m_size;
		}

		protected override bool updateItem()
		{
			if (!this.is_init)
			{
				this.Init();
			}
			// Null means the index is at or past the window's group count, and returning false
			// reports an empty row.
			this.typeInfo = this.parentWindow.GetHowToGetCardGetTypeInfoToIndex(this.index);
			if (this.typeInfo == null)
			{
				return false;
			}
			this.evoTypeList.ClearButtonItem();
			this.getTypeList.ClearButtonItem();
			// Index 0 exists for groups the window builds, since each is created with its first
			// entry; the whole group shares the layout chosen here.
			HOW_TO_GET_CARD_TYPE type = (HOW_TO_GET_CARD_TYPE)this.typeInfo.getCardTypeList[0].type;
			switch (type)
			{
			case HOW_TO_GET_CARD_TYPE.UNAVAILABLE:
			case HOW_TO_GET_CARD_TYPE.HAVE_NORMAL_EVOLUTION:
			case HOW_TO_GET_CARD_TYPE.HAVE_GOD_EVOLUTION:
			case HOW_TO_GET_CARD_TYPE.HAVE_KNIGHT_EVOLUTION:
			case HOW_TO_GET_CARD_TYPE.NORMAL_EVOLUTION:
			case HOW_TO_GET_CARD_TYPE.GOD_EVOLUTION:
			case HOW_TO_GET_CARD_TYPE.KNIGHT_EVOLUTION:
			case HOW_TO_GET_CARD_TYPE.HAVE_LIMIT_EVOLUTION:
			case HOW_TO_GET_CARD_TYPE.LIMIT_EVOLUTION:
			case HOW_TO_GET_CARD_TYPE.HAVE:
				this.evoTypeObj.SetActive(true);
				this.getTypeObj.SetActive(false);
				this.evoTypeList.SetHowToGetCardInfo(this.typeInfo);
				break;
			default:
				this.evoTypeObj.SetActive(false);
				this.getTypeObj.SetActive(true);
				this.getTypeList.SetHowToGetCardInfo(this.typeInfo);
				break;
			}
			return true;
		}
	}
	public class HowToGetCardGetTypeInfo
	{
		public List<proto.HowToGetCard> getCardTypeList = new List<proto.HowToGetCard>();
	}
}
