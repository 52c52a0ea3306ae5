/*
 * Row of a scrolling picker that shows one tower floor of the rank selected in TowerQuestMgr,
 * labelled with its boss difficulty. updateItem binds the row's index to an entry in that rank's
 * floor list. A tap, a selection or the hint handler then passes that floor to the manager and to
 * the quest-select or entry scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace tower_quest
{
	public class PastQuestListItem : ui.common.DynamicPickerItem
	{
		[SerializeField]
		private UILabel labelQuest;

		[SerializeField]
		private UISprite spriteItemBg;

		private bool isSetQuest;

		private proto.TowerQuestFloorInfo infoQuest;

		private bool isSelected;

		protected override bool updateItem()
		{
			TowerQuestMgr instance = TSingleton<TowerQuestMgr>.Instance;
			if (instance == null)
			{
				return base.updateItem();
			}
			List<proto.TowerQuestFloorInfo> rankQuest = instance.GetRankQuest(instance.pastSelectRank);
			if (rankQuest == null || this.index >= rankQuest.Count)
			{
				return base.updateItem();
			}
			this.infoQuest = rankQuest[this.index];
			this.isSetQuest = true;
			this.labelQuest.text = this.infoQuest.boss.difficulty;
			return base.updateItem();
		}

		/// <summary>
		/// Runs only when the state changes, so a first call with false leaves the authored sprite.
		/// The sprite name's last two characters are replaced by 00 or 01, so "Bg05" becomes "Bg01"
		/// when selected.
		/// </summary>
		protected void UpdateSpriteItemBg(bool isSelected)
		{
			if (this.isSelected == isSelected)
			{
				return;
			}
			this.isSelected = isSelected;
			string spriteName = this.spriteItemBg.spriteName;
			this.spriteItemBg.spriteName = string.Format("{0}{1:D2}", spriteName.Substring(0, spriteName.Length - 2), (!this.isSelected) ? 0 : 1);
		}

		public override void notifyClick(bool isTap)
		{
			if (isTap)
			{
				Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
				TowerQuestMgr instance = TSingleton<TowerQuestMgr>.Instance;
				if (instance != null && this.isSetQuest)
				{
					// infoQuest is set only by updateItem, so a click on a row that never received
					// data is ignored.
					instance.SelectQuest(this.infoQuest.floor);
					TSceneBaseBehaviourSingleton<TowerQuestEntry>.Instance.notifyNext();
				}
			}
			base.notifyClick(isTap);
		}

		/// <summary>
		/// Only a bound row updates the quest-select scene's boss view; the background changes in
		/// either case.
		/// </summary>
		public override void notifySelect(bool bSelect)
		{
			if (bSelect && this.isSetQuest)
			{
				TSceneBaseBehaviourSingleton<TowerQuestSelect>.Instance.OnChangePastQuestList(this.infoQuest.boss);
			}
			this.UpdateSpriteItemBg(bSelect);
			base.notifySelect(bSelect);
		}

		public override void notifyScroll()
		{
			base.notifyScroll();
		}

		private void OnClickHintInfo()
		{
			TowerQuestMgr instance = TSingleton<TowerQuestMgr>.Instance;
			if (instance != null && this.isSetQuest)
			{
				instance.SelectQuest(this.infoQuest.floor);
				TSceneBaseBehaviourSingleton<TowerQuestSelect>.Instance.OpenQuestInfoWindow(this.infoQuest.boss);
			}
		}
	}
}
