/*
 * Holds the data and mode for the buddy skill list popup, and exposes itself through a static
 * Instance so row items can read from it. Callers set the mode with SetMode and the buddies with
 * SetDeckBuddys before the window opens. DoOpen then sizes the list from that data and refreshes
 * its rows. Closing clears the buddy array, and IsCanOpen refuses to open while the array is null.
 */
using UnityEngine;
using ui.common;
using System;
using System.Linq;

namespace ui.decksl
{
    //! サポートスキルのリスト画面.
	public class BuddySkillListWindow : ui.cmn.CmnWindowBase
	{
		[SerializeField] UILabel titleLabel;
		[SerializeField] VariableList skillList;
		[SerializeField] UILabel deckNameLabel;
		[SerializeField] BLANK_GROUP blankGrp;
		proto.BuddyInfo[] buddyInfos;
		/// <summary>
		/// Set in DoInitialize and cleared in DoDestroy. BuddySkillListItem reads it and returns
		/// early when it is null.
		/// </summary>
		static ui.decksl.BuddySkillListWindow s_instance;
		MODE mode;
		ARTHUR_TYPE arthurType;

		//! 空白時に表示.
		[System.Serializable]
		struct BLANK_GROUP
		{
			public GameObject obj;
			public UILabel lbl;
		}

		//! どの詳細情報を見たいか.
		public enum MODE : int
		{
			ABILITY = 0,
			BURST,
		}

		public static BuddySkillListWindow Instance {
			get {
				return s_instance;
			}
			private set {
				s_instance = value;
			}
		}

		public MODE Mode {
			get {
				return mode;
			}
			private set {
				mode = value;
			}
		}

		public ARTHUR_TYPE ArthurType {
			get {
				return arthurType;
			}
			private set {
				arthurType = value;
			}
		}

		protected override bool DoInitialize()
		{
			// Registers this window as the instance that row items query.
			Instance = this;

			blankGrp.lbl.text = StrTable.format(StrTable.MAIN_ID.DECK, 21, 10);

			return true;
		}

		protected override void DoOpen()
		{
			switch (Mode)
			{
				case MODE.ABILITY:
				{
					if (buddyInfos == null)
					{
						return;
					}

					if (buddyInfos.Length <= 0)
					{
						return;
					}

					var buddyCsv = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyInfos[0].buddyid);
					if (buddyCsv == null)
					{
						return;
					}

					// Counts only slots whose skill id is nonzero. Example: ids {101, 205, 0} give
					// two rows.
					var skills = TSingleton<BuddyDataContainer>.instance.GetSkills(buddyCsv);
					int itemCount = 0;
					for (int i = 0; i < skills.Length; i++)
					{
						if (skills[i].skillid != 0)
						{
							itemCount++;
						}
					}

					skillList.setItemCount(itemCount, true);
				}
					break;

				case MODE.BURST:
				{
					if (buddyInfos == null)
					{
						return;
					}

					// In burst mode there is one row for each non-null buddy.
					skillList.setItemCount(buddyInfos.Length, true);
				}
					break;
				default:
					break;
			}

			// Rows are refreshed and the scroll position reset after the count changes. The early
			// returns above skip both steps.
			skillList.updateItems();
			skillList.initScrollPos();
		}

		protected override bool IsCanOpen()
		{
			return buddyInfos != null && true;
		}
		
		protected override void DoNotifyBack()
		{
			OnCloseButton();
		}

		public void SetMode(MODE newMode)
		{
			Mode = newMode;

			switch (Mode)
			{
			case MODE.ABILITY:
				titleLabel.text = StrTable.getString(StrTable.MAIN_ID.DECK, 21, 4);
				break;
			case MODE.BURST:
				titleLabel.text = StrTable.getString(StrTable.MAIN_ID.DECK, 21, 5);
				break;
			default:
				break;
			}
		}

		public void SetDeckBuddys(proto.BuddyInfo[] buddys, ARTHUR_TYPE type)
		{
			ArthurType = type;

			// Null entries are dropped, so GetBuddyInfo indexes this compacted array, not the
			// caller's original slots.
			var x = (from e in buddys where e != null select e);
			buddyInfos = x.ToArray();

			// The blank message shows only when no non-null buddies remain.
			blankGrp.obj.SetActive((buddyInfos == null || buddyInfos.Length <= 0) && true);
		}

		public void setDeckName(string name)
		{
			deckNameLabel.text = name;
		}

		public proto.BuddyInfo GetBuddyInfo(int index)
		{
			if (buddyInfos == null)
			{
				return null;
			}

			// An index at or past the end returns null instead of throwing.
			if (index >= buddyInfos.Length)
			{
				return null;
			}

			return buddyInfos[index];
		}

		void OnCloseButton()
		{
			// Clearing the array makes IsCanOpen return false until SetDeckBuddys is called again.
			buddyInfos = null;
			Close();
		}

		protected override void DoDestroy()
		{
			Instance = null;
		}
	}
}
