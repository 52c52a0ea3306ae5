/*
 * One row of sphere select buttons for a single arthur. Initialize wires each button's callbacks,
 * and setGroupData fills the buttons and picks a normal or burst icon. Toggling a button updates
 * SphrSelectWindow's reserved icon directly, or in an online battle sends the reservation through
 * BattlesvMgr. At phase end, Exec takes the ready button and reserves its slot through
 * BattlePluginMgr unless the battle is online or a comeback. setReady keeps the ready flags in
 * step with the reserved slot.
 */
namespace ui.battle
{
	using global::battle;
	using System;
	using UnityEngine;

	public class SphrSelectGroup : INSMonoBehaviour
	{
		[SerializeField]
		private SphrSelectBtn[] sphrBtns;

		[SerializeField]
		private Transform sphrInfoLink;

		[SerializeField]
		private UISprite arthurIcon;

		[SerializeField]
		private UISprite burstIcon;

		private ARTHUR_TYPE arthurType;

		private static readonly string ARTHUR_ICON_SPRITE_FMT = "Battle_GrailSphr_Icon{0:d2}";

		private static readonly string BURST_ARTHUR_ICON_SPRITE_FMT = "Battle_T_GrailSphr_Icon{0:d2}";

		public void Initialize()
		{
			for (int i = 0; i < this.sphrBtns.Length; i++)
			{
				// A handler is added only while the delegate is null, so calling Initialize again
				// does not subscribe twice.
				if (this.sphrBtns[i].onStateChangeFunc == null)
				{
					this.sphrBtns[i].onStateChangeFunc += this.onSphrBtnStateChanged;
				}
				if (this.sphrBtns[i].onShowSphrInfoFunc == null)
				{
					this.sphrBtns[i].onShowSphrInfoFunc += this.onShowSphrInfoWindow;
				}
			}
		}

		/// <summary>
		/// panel_no indexes ArthurPanelSet.arthurpanels and must be in range for it.
		/// </summary>
		public void setGroupData(ARTHUR_TYPE arthur, int panel_no)
		{
			this.arthurType = arthur;
			for (int i = 0; i < this.sphrBtns.Length; i++)
			{
				// Each button gets its zero-based position i.
				this.sphrBtns[i].SetSphrIocn(arthur, i);
			}
			// Without an ArthurPanelSet the member type is NONE; otherwise it comes from the panel
			// at panel_no.
			BATTLE5_MEMBER_TYPE type = (!(TMonoBehaviourSingleton<ArthurPanelSet>.self != null)) ? BATTLE5_MEMBER_TYPE.NONE : TMonoBehaviourSingleton<ArthurPanelSet>.self.arthurpanels[panel_no].memberType;
			MemberData memberData = (!(TSingleton<BattleParamMgr>.self != null)) ? null : TSingleton<BattleParamMgr>.self.getMemberData(type);
			if (memberData != null && memberData.arthur != null)
			{
				// NONE, NORMAL and BREAK show the normal icon and BURST shows the burst one. The
				// format pads the arthur number to two digits, e.g. 3 gives "...Icon03". Any other
				// state leaves both icons as they were.
				switch (memberData.arthur.burst_state)
				{
				case USER_BURST_GAUGE_STATE.NONE:
				case USER_BURST_GAUGE_STATE.NORMAL:
				case USER_BURST_GAUGE_STATE.BREAK:
					this.arthurIcon.gameObject.SetActive(true);
					this.arthurIcon.spriteName = string.Format(ARTHUR_ICON_SPRITE_FMT, (int)arthur);
					this.burstIcon.gameObject.SetActive(false);
					break;
				case USER_BURST_GAUGE_STATE.BURST:
					this.burstIcon.gameObject.SetActive(true);
					this.burstIcon.spriteName = string.Format(BURST_ARTHUR_ICON_SPRITE_FMT, (int)arthur);
					this.arthurIcon.gameObject.SetActive(false);
					break;
				}
			}
		}

		public bool isUseSphere()
		{
			for (int i = 0; i < this.sphrBtns.Length; i++)
			{
				if (this.sphrBtns[i].isUsed)
				{
					return true;
				}
			}
			return false;
		}

		public void Exec()
		{
			// Index of the first ready button, or -1 when none is ready.
			int readyIndex = Array.FindIndex(this.sphrBtns, (SphrSelectBtn v) => v.isReady);
			if (readyIndex >= 0 && TSingleton<BattleParamMgr>.self != null)
			{
				MemberData memberData = TSingleton<BattleParamMgr>.self.getMemberData(this.arthurType);
				if (memberData != null)
				{
					// A ready button clears every is_use_grailsphr flag in the member's hand data.
					for (int i = 0; i < memberData.arthur.hands_data.is_use_grailsphr.Length; i++)
					{
						memberData.arthur.hands_data.is_use_grailsphr[i] = false;
					}
				}
			}
			// Skipped in a comeback or an online battle. The slot is readyIndex + 1, so index 0
			// reserves slot 1, and with no ready button the value passed is 0.
			if (!(TSingleton<global::BattlesvMgr>.Instance != null && TSingleton<global::BattlesvMgr>.Instance.IsComeback()) && !BattleDefs.isOnlineBattle())
			{
				MemberData memberData2 = TSingleton<BattleParamMgr>.self.getMemberData(this.arthurType);
				if (memberData2 != null)
				{
					TSingleton<BattlePluginMgr>.self.ChaliceSphrReserve(memberData2.member_type, (BATTLE5_SPHR_SLOT)(readyIndex + 1));
				}
			}
		}

		public void setReady(BATTLE5_SPHR_SLOT no)
		{
			for (int i = 0; i < this.sphrBtns.Length; i++)
			{
				// Slot n readies the button at index n - 1 and clears all others, e.g. slot 2
				// readies the second button; a slot whose index matches no button clears them all.
				this.sphrBtns[i].isReady = (i == (int)(no - 1));
			}
		}

		private void onSphrBtnStateChanged(SphrSelectBtn btn)
		{
			// Pressing the button that is already ready withdraws the reservation with NONE;
			// otherwise that button's own slot is reserved.
			BATTLE5_SPHR_SLOT slot = (!btn.isReady) ? btn.SphrSlot : BATTLE5_SPHR_SLOT.NONE;
			// Offline, the window's reserved icon is updated right here; online, this method only
			// sends the request.
			if (!BattleDefs.isOnlineBattle())
			{
				ArthurPanelBase arthurPanel = TMonoBehaviourSingleton<ArthurPanelSet>.self.getArthurPanel(this.arthurType);
				TMonoBehaviourSingleton<SphrSelectWindow>.self.setReservedSphr(arthurPanel, slot);
			}
			else if (TSingleton<BattlesvMgr>.self != null)
			{
				TSingleton<BattlesvMgr>.self.SendChaliceSphrReserve(slot);
			}
		}

		private void onShowSphrInfoWindow(BATTLE5_MEMBER_TYPE type, BATTLE5_SPHR_SLOT slot)
		{
			// No new info panel is shown while one is already visible.
			if (TSingleton<SkillInfoPanelMgr>.self.isShow())
			{
				return;
			}
			MemberData memberData = TSingleton<BattleParamMgr>.self.getMemberData(type);
			if (memberData == null)
			{
				return;
			}
			if (slot == BATTLE5_SPHR_SLOT.NONE)
			{
				return;
			}
			// Slots are one-based, so slot 1 reads sphrbattle_datas[0].
			DeckData.SphrBattleData sphrBattleData = memberData.arthur.deck_data.sphrbattle_datas[(int)(slot - 1)];
			if (sphrBattleData == null)
			{
				return;
			}
			// A chalice sphere with csvdata opens the grail sphere panel; any other sphere uses
			// the skill info panel for this member and slot.
			bool isChalice = sphrBattleData.csvdata != null && sphrBattleData.csvdata.type == SPHR_TYPE.CHALICE;
			TSingleton<SkillInfoPanelMgr>.self.initPos();
			TSingleton<SkillInfoPanelMgr>.self.setTransform(this.sphrInfoLink, true, true);
			TSingleton<SkillInfoPanelMgr>.self.setTransform(Global.getAnchor(Global.ANCHOR.C).transform, false, true);
			if (isChalice)
			{
				TSingleton<SkillInfoPanelMgr>.self.setGrailSphr(sphrBattleData.info);
				TSingleton<SkillInfoPanelMgr>.self.showGrailSphr(true);
			}
			else
			{
				TSingleton<SkillInfoPanelMgr>.self.set(type, BATTLE5_CARD_TYPE.NONE, slot);
				TSingleton<SkillInfoPanelMgr>.self.show(true, BATTLE5_CARD_TYPE.NONE);
			}
		}
	}
}
