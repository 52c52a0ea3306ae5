/*
 * Side button that steps through a companion's level-max display states on each click and reports
 * the new state and step count to BuddyInfoScene. SetBuddyInfo follows the evo_id chain to find
 * the step limit, resets the counters and shows the button. onClick advances nowState and nowCount
 * and wraps back to Early once the limit would be passed. nowBtnState drives the sprite, and it
 * names the state the next click leads to.
 */
using UnityEngine;

namespace ui.buddyinfo
{
	public class BuddyInfoLvMaxStateChangeBtn : TMonoBehaviourSingleton<BuddyInfoLvMaxStateChangeBtn>
	{
		/// <summary>
		/// Values run consecutively from 0, so LevelMax plus n gives LevelMaxPlusn; Early comes
		/// right after LevelMaxPlus4.
		/// </summary>
		public enum BuddyState
		{
			LevelMax = 0,
			LevelMaxPlus1,
			LevelMaxPlus2,
			LevelMaxPlus3,
			LevelMaxPlus4,
			Early
		}

		private static readonly string LevelMaxSpriteNameString = "SideBtn_BuddyMax_01";

		private static readonly string LevelMaxPlus1SpriteNameString = "SideBtn_BuddyMax_02";

		private static readonly string LevelMaxPlus2SpriteNameString = "SideBtn_BuddyMax_03";

		private static readonly string LevelMaxPlus3SpriteNameString = "SideBtn_BuddyMax_04";

		private static readonly string LevelMaxPlus4SpriteNameString = "SideBtn_BuddyMax_05";

		private static readonly string EarlySpriteNameString = "SideBtn_BuddyMax_06";

		[SerializeField]
		private UISprite btnImg;

		/// <summary>
		/// Steps taken past LevelMax; reset to lowCount on wrap.
		/// </summary>
		private int nowCount;

		/// <summary>
		/// Starting step, set to 0 by SetBuddyInfo.
		/// </summary>
		private int lowCount;

		/// <summary>
		/// limit_count of the last stage in the evo chain, or 0 when there is no next stage.
		/// </summary>
		private int limitCount;

		private BuddyInfoLvMaxStateChangeBtn.BuddyState nowState = BuddyInfoLvMaxStateChangeBtn.BuddyState.Early;

		private BuddyInfoLvMaxStateChangeBtn.BuddyState nowBtnState = BuddyInfoLvMaxStateChangeBtn.BuddyState.Early;

		/// <summary>
		/// Hidden until SetBuddyInfo finds csv data for a companion.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			base.gameObject.SetActive(false);
		}

		public void SetBuddyInfo(proto.BuddyInfo info)
		{
			if (info == null) {
				return;
			}
			BuddyCsvData buddyCsvData = TSingleton<BuddyDataContainer>.ins.getBuddyCsvData(info.buddyid);
			if (buddyCsvData == null) {
				return;
			}
			this.limitCount = (this.lowCount = (this.nowCount = 0));
			// Walks each next stage through evo_id until a lookup returns null, so limitCount ends
			// as the last stage's limit_count.
			BuddyCsvData nextStage = TSingleton<BuddyDataContainer>.ins.getBuddyCsvData(buddyCsvData.evo_id);
			while (nextStage != null) {
				this.limitCount = nextStage.limit_count;
				nextStage = TSingleton<BuddyDataContainer>.ins.getBuddyCsvData(nextStage.evo_id);
			}
			this.nowState = BuddyInfoLvMaxStateChangeBtn.BuddyState.Early;
			this.nowBtnState = BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMax + this.lowCount;
			this.UpdateBuddyBtn();
			base.gameObject.SetActive(true);
		}

		/// <summary>
		/// Maps nowBtnState to its sprite name.
		/// </summary>
		public void UpdateBuddyBtn()
		{
			switch (this.nowBtnState) {
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMax:
				this.btnImg.spriteName = BuddyInfoLvMaxStateChangeBtn.LevelMaxSpriteNameString;
				break;
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus1:
				this.btnImg.spriteName = BuddyInfoLvMaxStateChangeBtn.LevelMaxPlus1SpriteNameString;
				break;
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus2:
				this.btnImg.spriteName = BuddyInfoLvMaxStateChangeBtn.LevelMaxPlus2SpriteNameString;
				break;
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus3:
				this.btnImg.spriteName = BuddyInfoLvMaxStateChangeBtn.LevelMaxPlus3SpriteNameString;
				break;
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus4:
				this.btnImg.spriteName = BuddyInfoLvMaxStateChangeBtn.LevelMaxPlus4SpriteNameString;
				break;
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.Early:
				this.btnImg.spriteName = BuddyInfoLvMaxStateChangeBtn.EarlySpriteNameString;
				break;
			}
		}

		/// <summary>
		/// Example with limitCount 2: Early goes to LevelMax showing Plus1, then to Plus1 at count
		/// 1 showing Plus2, then to Plus2 at count 2 showing Early. The next click wraps to Early
		/// at count 0 showing LevelMax.
		/// </summary>
		public void onClick()
		{
			switch (this.nowState) {
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.Early:
				this.nowState = BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMax + this.lowCount;
				this.nowBtnState = BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMax + this.lowCount + 1;
				break;
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMax:
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus1:
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus2:
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus3:
			case BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus4:
				if (this.nowCount + 1 > this.limitCount) {
					this.nowCount = this.lowCount;
					this.nowState = BuddyInfoLvMaxStateChangeBtn.BuddyState.Early;
					this.nowBtnState = BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMax + this.lowCount;
				}
				else {
					this.nowState = this.nowState + 1;
					this.nowCount++;
					this.nowBtnState = this.nowBtnState + 1;
				}
				// Once the last step is reached, the button shows Early, the state the next click
				// wraps to.
				if (this.nowCount == this.limitCount) {
					this.nowBtnState = BuddyInfoLvMaxStateChangeBtn.BuddyState.Early;
				}
				break;
			}
			this.UpdateBuddyBtn();
			// The scene is told the new state and count after every click, including the wrap.
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins.onUpdateState(this.nowState, this.nowCount);
		}
	}
}
