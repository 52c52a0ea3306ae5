/*
 * Controls the battle's sphere select UI: a switch button that toggles the solo or multi sphere
 * window, the per-arthur SphrSelectGroup rows and the reserved icons. The group arrays and
 * reservedIcons share their index with ArthurPanelSet.arthurpanels, so panel i, group i and icon i
 * belong to one arthur. Initialize decides isSetSphr. Open, Close, Exec and the attack and
 * phase-end notifications do nothing without a grail sphere set, and PvP never opens the window.
 * Attack notifications open the window, phase-end notifications close it and execute each group's
 * reservation, and the chalice sphere phase-end notifications close all reserved icons.
 */
namespace ui.battle
{
	using global::battle;
	using System;
	using UnityEngine;

	public class SphrSelectWindow : TMonoBehaviourSingleton<SphrSelectWindow>
	{
		[SerializeField]
		private UI_InOutBtn switchWindowBtn;

		[SerializeField]
		private GameObject switchWindowBtnAnimeObj;

		[SerializeField]
		private UI_InOutObject soloSphrWindow;

		[SerializeField]
		private UI_InOutObject multiSphrWindow;

		[SerializeField]
		private SphrSelectGroup[] soloSphrGroup;

		[SerializeField]
		private SphrSelectGroup[] multiSphrGroup;

		[SerializeField]
		private SphrSelectReservedIcon[] reservedIcons;

		[SerializeField]
		private GameObject[] normalUIObj;

		[SerializeField]
		private GameObject[] buddyUIObj;

		private bool isSetSphr;

		/// <summary>
		/// Multi battles use the multi window and groups, every other battle the solo ones.
		/// </summary>
		private UI_InOutObject self_window
		{
			get
			{
				if (BattleDefs.isMultiBattle())
				{
					return this.multiSphrWindow;
				}
				return this.soloSphrWindow;
			}
		}

		private SphrSelectGroup[] self_group
		{
			get
			{
				if (BattleDefs.isMultiBattle())
				{
					return this.multiSphrGroup;
				}
				return this.soloSphrGroup;
			}
		}

		public bool isOpen
		{
			get
			{
				return this.self_window != null && this.self_window.isOpen;
			}
		}

		public void Initialize()
		{
			if (this.switchWindowBtn.isOpen)
			{
				this.switchWindowBtn.Close(null);
			}
			if (this.soloSphrWindow.isOpen)
			{
				this.soloSphrWindow.Close(null);
			}
			if (this.multiSphrWindow.isOpen)
			{
				this.multiSphrWindow.Close(null);
			}
			for (int i = 0; i < this.reservedIcons.Length; i++)
			{
				if (this.reservedIcons[i].isOpen)
				{
					this.reservedIcons[i].Close(null);
				}
			}
			this.isSetSphr = false;
			// In a multi battle only the local player's member counts.
			if (BattleDefs.isMultiBattle())
			{
				MemberData memberData = null;
				if (TSingleton<BattleParamMgr>.self != null)
				{
					memberData = TSingleton<BattleParamMgr>.self.getMemberData(BattleDefs.getSelfMemberType());
					if (memberData != null)
					{
						this.isSetSphr = memberData.arthur.deck_data.isSetGrailSphr();
					}
				}
			}
			else if (!BattleDefs.isPvPMode() && TSingleton<BattleParamMgr>.self != null)
			{
				// Solo, non-PvP: scans user members and stops at the first with a grail sphere
				// set. In solo PvP isSetSphr stays false.
				for (int j = 0; j < Const.BATTLE5_USER_MAX; j++)
				{
					MemberData userMemberData = TSingleton<BattleParamMgr>.self.getMemberData(BattleDefs.cnvIndex2UserMemberType(j));
					if (userMemberData != null)
					{
						this.isSetSphr = userMemberData.arthur.deck_data.isSetGrailSphr();
						if (this.isSetSphr)
						{
							break;
						}
					}
				}
			}
			// Initialized after isSetSphr is known, using the array for the current battle mode.
			for (int k = 0; k < this.self_group.Length; k++)
			{
				this.self_group[k].Initialize();
			}
		}

		public void Open()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			if (!BattleDefs.isPvPMode())
			{
				this.onSetSphrGroup();
				// Each Open adds one click subscription and each Close removes one, so the two
				// calls pair up.
				this.switchWindowBtn.click_callback += this.onSwitchWindow;
				this.switchWindowBtn.Open(null);
			}
		}

		public void Close()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			this.switchWindowBtn.click_callback -= this.onSwitchWindow;
			if (this.switchWindowBtn.isOpen)
			{
				this.switchWindowBtn.Close(null);
			}
			if (this.self_window.isOpen)
			{
				this.self_window.Close(null);
			}
		}

		public void CloseReservedIcon()
		{
			for (int i = 0; i < this.reservedIcons.Length; i++)
			{
				if (this.reservedIcons[i].isOpen)
				{
					this.reservedIcons[i].Close(null);
				}
			}
		}

		public void CloseReservedIcon(BATTLE5_MEMBER_TYPE type)
		{
			BATTLE5_MEMBER_TYPE member_type = type;
			int panelIndex = -1;
			if (TMonoBehaviourSingleton<ArthurPanelSet>.self != null)
			{
				// Finds the panel of that member; reservedIcons and self_group use the same index.
				panelIndex = Array.FindIndex<ArthurPanelBase>(TMonoBehaviourSingleton<ArthurPanelSet>.self.arthurpanels, (ArthurPanelBase a) => a.memberType == member_type);
			}
			if (panelIndex >= 0 && this.reservedIcons[panelIndex].isOpen)
			{
				this.reservedIcons[panelIndex].Close(null);
				// Closing also clears the group's ready button, so the row matches the icon.
				if (this.self_group.Length > panelIndex)
				{
					this.self_group[panelIndex].setReady(BATTLE5_SPHR_SLOT.NONE);
				}
			}
		}

		public void SetBuddy(bool isBuddy)
		{
			if (this.normalUIObj != null)
			{
				for (int i = 0; i < this.normalUIObj.Length; i++)
				{
					if (this.normalUIObj[i] != null)
					{
						this.normalUIObj[i].SetActive(!isBuddy);
					}
				}
			}
			if (this.buddyUIObj != null)
			{
				for (int j = 0; j < this.buddyUIObj.Length; j++)
				{
					if (this.buddyUIObj[j] != null)
					{
						this.buddyUIObj[j].SetActive(isBuddy);
					}
				}
			}
		}

		private void onSwitchWindow()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			// Clicks during the window's open or close animation are ignored.
			if (this.self_window.isPlaying)
			{
				return;
			}
			if (this.self_window.isOpen)
			{
				this.self_window.Close(null);
			}
			else
			{
				this.self_window.Open(null);
			}
		}

		private void onSetSphrGroup()
		{
			for (int i = 0; i < this.self_group.Length; i++)
			{
				// Group i takes its arthur from panel i; without an ArthurPanelSet no group is
				// filled.
				ArthurPanelBase arthurPanelBase = (!(TMonoBehaviourSingleton<ArthurPanelSet>.self != null)) ? null : TMonoBehaviourSingleton<ArthurPanelSet>.self.arthurpanels[i];
				if (arthurPanelBase != null)
				{
					this.self_group[i].setGroupData(arthurPanelBase.iARTHUR_TYPE, i);
				}
			}
			// The switch button's animation object is active only when some group has a used
			// sphere.
			this.switchWindowBtnAnimeObj.SetActive(this.isUseSphere());
		}

		public void setReservedSphr(ArthurPanelBase panel, BATTLE5_SPHR_SLOT slot)
		{
			int panelIndex = -1;
			if (TMonoBehaviourSingleton<ArthurPanelSet>.self != null)
			{
				panelIndex = Array.FindIndex<ArthurPanelBase>(TMonoBehaviourSingleton<ArthurPanelSet>.self.arthurpanels, (ArthurPanelBase p) => p == panel);
			}
			if (panelIndex >= 0)
			{
				// NONE closes the icon. Any other slot fills it with index slot - 1 and opens it,
				// e.g. slot 3 shows sphrbattle_datas[2].
				if (slot == BATTLE5_SPHR_SLOT.NONE)
				{
					if (this.reservedIcons[panelIndex].isOpen)
					{
						this.reservedIcons[panelIndex].Close(null);
						// In a multi battle the select sound plays for members other than USER1,
						// and only when the icon actually opens or closes.
						if (BattleDefs.isMultiBattle() && panel.memberType != BATTLE5_MEMBER_TYPE.USER1)
						{
							Sound.onShotSE(Sound.SE_ID.BATTLE_HAND_SELECT, 1f);
						}
					}
				}
				else
				{
					this.reservedIcons[panelIndex].setReserved(panel.iARTHUR_TYPE, (int)slot - 1);
					if (!this.reservedIcons[panelIndex].isOpen)
					{
						this.reservedIcons[panelIndex].Open(null);
						if (BattleDefs.isMultiBattle() && panel.memberType != BATTLE5_MEMBER_TYPE.USER1)
						{
							Sound.onShotSE(Sound.SE_ID.BATTLE_HAND_SELECT, 1f);
						}
					}
				}
				// The group's ready flags follow the slot, so its buttons match the icon.
				if (this.self_group.Length > panelIndex)
				{
					this.self_group[panelIndex].setReady(slot);
				}
			}
		}

		private bool isUseSphere()
		{
			for (int i = 0; i < this.self_group.Length; i++)
			{
				if (this.self_group[i].isUseSphere())
				{
					return true;
				}
			}
			return false;
		}

		public void notifySphrSkill(BATTLE5_MEMBER_TYPE member_type)
		{
			this.CloseReservedIcon(member_type);
		}

		public void notifyUserAttack()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			if (BattleDefs.isPvPMode())
			{
				return;
			}
			this.Open();
		}

		public void notifyUserPhaseEnd()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			if (BattleDefs.isPvPMode())
			{
				return;
			}
			// The window closes before each group's reservation is executed.
			this.Close();
			this.Exec();
		}

		public void notifyChaliceSphrExecUserPhaseEnd()
		{
			this.CloseReservedIcon();
		}

		public void notifyEnemyAttack()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			if (BattleDefs.isPvPMode())
			{
				return;
			}
			this.Open();
		}

		public void notifyEnemyPhaseEnd()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			if (BattleDefs.isPvPMode())
			{
				return;
			}
			this.Close();
			this.Exec();
		}

		public void notifyChaliceSphrExecEnemyPhaseEnd()
		{
			this.CloseReservedIcon();
		}

		public void notifyTurnEnd()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			if (BattleDefs.isPvPMode())
			{
				return;
			}
		}

		private void Exec()
		{
			if (!this.isSetSphr)
			{
				return;
			}
			// Every group in the current mode's array executes, in array order.
			foreach (SphrSelectGroup sphrSelectGroup in this.self_group)
			{
				sphrSelectGroup.Exec();
			}
		}
	}
}
