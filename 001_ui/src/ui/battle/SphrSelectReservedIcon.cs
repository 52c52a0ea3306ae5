/*
 * Shows the sphere reserved for one arthur, with an arthur or burst icon chosen from the member's
 * burst state. A Sphere20_00 prefab is loaded asynchronously under icon_link the first time it is
 * needed, then reused and just shown or hidden. The sphere info is kept in a field, so the load
 * callback applies whichever sphere was reserved last.
 */
namespace ui.battle
{
	using global::battle;
	using proto;
	using ui.common;
	using UnityEngine;

	public class SphrSelectReservedIcon : UI_InOutObject
	{
		[SerializeField]
		private Transform icon_link;

		[SerializeField]
		private UISprite arthurIcon;

		[SerializeField]
		private UISprite burstIcon;

		private Sphere20_00 sphrIcon;

		/// <summary>
		/// True while the prefab load is pending, so further calls don't start a second load.
		/// </summary>
		private bool sphrIconLoading;

		private SphrInfo sphrInfo;

		public void setReserved(ARTHUR_TYPE arthur, int index)
		{
			MemberData memberData = TSingleton<BattleParamMgr>.self.getMemberData(arthur);
			if (memberData == null)
			{
				return;
			}
			if (this.arthurIcon != null && this.burstIcon != null)
			{
				switch (memberData.arthur.burst_state)
				{
				case USER_BURST_GAUGE_STATE.NONE:
				case USER_BURST_GAUGE_STATE.NORMAL:
				case USER_BURST_GAUGE_STATE.BREAK:
					this.arthurIcon.gameObject.SetActive(true);
					this.arthurIcon.spriteName = string.Format("Battle_GrailSphr_Icon{0:d2}", (int)arthur);
					this.burstIcon.gameObject.SetActive(false);
					break;
				case USER_BURST_GAUGE_STATE.BURST:
					this.burstIcon.gameObject.SetActive(true);
					this.burstIcon.spriteName = string.Format("Battle_T_GrailSphr_Icon{0:d2}", (int)arthur);
					this.arthurIcon.gameObject.SetActive(false);
					break;
				}
			}
			// index is zero-based; SphrSelectWindow passes slot - 1.
			DeckData.SphrBattleData sphrBattleData = memberData.arthur.deck_data.sphrbattle_datas[index];
			if (sphrBattleData != null && sphrBattleData.info != null)
			{
				this.sphrInfo = sphrBattleData.info;
				if (this.sphrIcon == null && !this.sphrIconLoading)
				{
					this.sphrIconLoading = true;
					UIMgr.create2DAsync("Sphere/Sphere20_00", this.icon_link, delegate(GameObject prefab)
					{
						this.sphrIconLoading = false;
						this.sphrIcon = prefab.GetComponent<Sphere20_00>();
						this.sphrIcon.setEnableBoxCol(false);
						// Applies the sphrInfo stored now, which may be newer than when the load
						// began.
						this.setSphrIcon();
					}, this);
				}
				else if (this.sphrIcon != null)
				{
					this.sphrIcon.gameObject.SetActive(true);
					this.setSphrIcon();
				}
			}
			else if (this.sphrIcon != null)
			{
				this.sphrIcon.gameObject.SetActive(false);
			}
		}

		private void setSphrIcon()
		{
			// Does nothing until both the loaded icon and the sphere info exist.
			if (this.sphrIcon == null || this.sphrInfo == null)
			{
				return;
			}
			this.sphrIcon.setDataFromSphrInfo(this.sphrInfo);
			this.sphrIcon.setVisibleLockIcon(false);
		}
	}
}
