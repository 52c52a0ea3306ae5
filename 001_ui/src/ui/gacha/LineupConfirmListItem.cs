/*
 * List item for one entry in the confirm list. It shows select_ent_lineup[item_index] with its
 * acquired mark. Mouse-over notifications track a press: holding for at least 0.3 s opens the card
 * detail window. Moving 10 units or more while not pushed, leaving the item or releasing cancels
 * the hold. A click with isHold true removes the entry through LineupSelectWindow.Remove.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.gacha
{
	/// <summary>
	/// ガチャラインナップ選択確認ウィンドウ用リストアイテムクラス.
	/// </summary>
	public class LineupConfirmListItem : GachaCheckWindowListItem
	{
		[SerializeField] protected UISprite m_acquired_icon;			//!< 取得済みアイコン

		/// <summary>
		/// Update this instance.
		/// </summary>
		protected void Update()
		{
			if(!m_is_over){return;}
			
			// The flag is cleared before opening, so one long press opens the detail window only
			// once.
			if(InputMgr.instance.getPressTime()>=0.3f)
			{
				m_is_over=false;
				openCardInfo();
			}
			
			
		}

		/// <summary>
		/// カード情報詳細ウィンドウ起動.
		/// </summary>
		protected virtual void openCardInfo()
		{
			// Guards against an item index past the end of the selection after entries have been
			// removed.
			if(LineupSl.instance.select_ent_lineup.Count > this.item_index)
			{
				proto.RewardInfo reward = LineupSl.instance.select_ent_lineup[this.item_index].prize;
				
				cardinfo.CardInfoWindow.instance.set(reward, true);
				cardinfo.CardInfoWindow.instance.open(cardinfo.CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE);
			}
		}

		/// <summary>
		/// カードアイコンをセットする.
		/// </summary>
		override protected void setCardIcon()
		{
			if(LineupSl.instance.select_ent_lineup.Count > 0 &&
			   LineupSl.instance.select_ent_lineup.Count > this.item_index)
			{
				proto.GachaLineupInfo lineup = LineupSl.instance.select_ent_lineup[this.item_index];
				// The acquired icon shows for any is_new value other than 1.
				bool is_acpared = lineup.is_new!=1 ;
				this.m_acquired_icon.gameObject.SetActive(is_acpared);
				// The icon is reset only when the prize differs from the one it already shows,
				// which avoids reloading it on every refresh.
				if(m_reward_icon.rewardInfo!=lineup.prize){
					m_reward_icon.SetCardIconViewMode(ui.common.CardIcon20_00.ViewMode.Rarity);
					m_reward_icon.setReward(lineup.prize, false , false );
				}
			}
		}

		// IClickable

		/// <summary>
		/// クリック通知
		/// </summary>
		/// <param name="isHold">押下中.</param>
		public override void notifyClick(bool isHold)
		{
			if(isHold == false) return;
			
			LineupSelectWindow.instance.Remove(this.item_index);	//選択解除
		}

		/// <summary>
		/// マウスオーバー通知.
		/// </summary>
		public override void notifyMouseOver()
		{
			m_is_over=true;
			// Start point for the drag-distance check in notifyScroll.
			m_press_pos = InputMgr.instance.getLastPos(0);
		}

		/// <summary>
		/// マウスが外れた.
		/// </summary>
		public override void notifyMouseOut()
		{
			m_is_over=false;
		}
		
		/// <summary>
		/// タッチが離れた.
		/// </summary>
		/// <param name="isSameFrame">Is same frame.</param>
		public override void notifyRelease(bool isSameFrame)
		{
			m_is_over = false;
			
		}
		
		/// <summary>
		/// スクロール通知(ドラッグ).
		/// </summary>
		public override void notifyScroll()
		{
			base.notifyScroll();
			
			if(m_is_over && !InputMgr.instance.isPush())
			{
				// A squared distance of 100 is 10 units: a move of (6, 8) gives 36 + 64 = 100 and
				// cancels the hold.
				if((InputMgr.instance.getLastPos(0) - m_press_pos).sqrMagnitude >= 100.0f)
				{
					m_is_over=false;
				}
			}
			
		}
	}
}
