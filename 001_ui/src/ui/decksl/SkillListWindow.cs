/*
 * Holds the cards and display mode for the deck skill list window, and exposes them to the list
 * rows through a static instance set on initialization and cleared on destruction. Callers set the
 * mode and cards before opening. IsCanOpen refuses while no cards are set, and closing clears
 * them, so each opening needs a fresh SetDeckCards.
 */
using System;

using UnityEngine;

using System.Linq;

using proto;

namespace ui.decksl
{
	public class SkillListWindow : ui.cmn.CmnWindowBase
	{
		private static SkillListWindow s_instance;
		public static SkillListWindow instance
		{
			get
			{
				return s_instance;
			}
			private set
			{
				s_instance = value;
			}
		}

		public enum MODE
		{
			SKILL,
			SUPPORTSKILL,
			SUBPROFILE,
		};

		private MODE m_mode;
		public MODE mode
		{
			get
			{
				return this.m_mode;
			}
			private set
			{
				this.m_mode = value;
			}
		}

		private ARTHUR_TYPE m_arther;
		public ARTHUR_TYPE arther
		{
			get
			{
				return this.m_arther;
			}
			private set
			{
				this.m_arther = value;
			}
		}


		// タイトル
		[SerializeField] private UILabel titleLabel;

		// スキル一覧
		[SerializeField] private ui.common.VariableList skillList;


		[Serializable]
		struct BLANK_GROUP
		{
			public GameObject obj;
			public UILabel lbl;
		};

		[SerializeField]
		BLANK_GROUP blankGrp;

		// デッキ名
		[SerializeField] private UILabel deckNameLabel;




		// 表示するスキルのリスト
		private CardInfo[] cardInfos;


		protected override bool DoInitialize()
		{
			instance = this;

			blankGrp.lbl.text = StrTable.format(StrTable.MAIN_ID.DECK, 21, 10);

			return true;
		}

		protected override void DoOpen()
		{
			// Each time the window opens, the list is sized to the filtered cards, refreshed, and
			// scrolled back to the start.
			this.skillList.setItemCount(this.cardInfos.Length, true);
			this.skillList.updateItems();
			this.skillList.initScrollPos();
		}

		protected override bool IsCanOpen()
		{
			return (this.cardInfos != null && true);
		}

		protected override void DoNotifyBack()
		{
			this.OnCloseButton();
		}


		//! モード設定
		public void SetMode(MODE modepara)
		{
			this.mode = modepara;
			// Only the title changes here; rows read mode themselves when they update.
			switch (this.mode)
			{
				case MODE.SKILL:
					this.titleLabel.text = StrTable.getString(StrTable.MAIN_ID.DECK, 21, 0);
					break;
				case MODE.SUPPORTSKILL:
					this.titleLabel.text = StrTable.getString(StrTable.MAIN_ID.DECK, 21, 2);
					break;
				case MODE.SUBPROFILE:
					this.titleLabel.text = StrTable.getString(StrTable.MAIN_ID.DECK, 21, 1);
					break;
			}
		}

		// カード情報を設定
		public void SetDeckCards(CardInfo[] cardInfos, ARTHUR_TYPE arther)
		{
			this.arther = arther;

			// Null entries are dropped so row indexes map to real cards; an empty result shows the
			// blank message group.
			var cards = from c in cardInfos where (c != null) select c;
			this.cardInfos = cards.ToArray();

			blankGrp.obj.SetActive(this.cardInfos == null || this.cardInfos.Length <= 0);
		}

		// デッキ名を設定する
		public void setDeckName(string sText)
		{
			this.deckNameLabel.text = sText;
		}

		//! カード情報取得
		public CardInfo GetCardInfo(int index)
		{
			// Returns null before cards are set, after closing, and for indexes past the end; rows
			// treat this as nothing to draw.
			if (cardInfos == null)
			{
				return null;
			}
			if (index >= cardInfos.Length)
			{
				return null;
			}
			return cardInfos[index];
		}

		// 閉じるボタンが押された時の処理
		private void OnCloseButton()
		{

			this.cardInfos = null;
			this.Close();
		}



		protected override void DoDestroy()
		{
			instance = null;
		}
	} // class SkillListWindow

} // namespace
