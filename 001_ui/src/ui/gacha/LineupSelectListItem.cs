/*
 * Select-list item for the lineup screen, reusing the confirm item's press-and-hold handling. It
 * indexes the full gacha_lineup_list of LineupSl.select_ent, not the current selection.
 * setCardIcon shows a selected mark for entries that are in the selection. It greys the row out
 * when the selection is full and this row is not one of the picks. A click passes the entry to
 * LineupSelectWindow.Add, which toggles it.
 */
using UnityEngine;

namespace ui.gacha
{
	/// <summary>
	/// ガチャラインナップ用リストアイテムクラス.
	/// </summary>
	public class LineupSelectListItem : LineupConfirmListItem
	{
		#region SerializeField
		[SerializeField] UISprite m_select_icon;				//!< 選択アイコン
		[SerializeField] WidgetChildColorChange	m_color_change;	//!< カラーを反映させるコンポーネント
		[SerializeField]  Color m_enable_color = Color.white;	//!< 有効色
		[SerializeField]  Color m_disable_color = Color.gray;	//!< 無効色
		#endregion

		#region PrivateMember

		bool m_is_select;						//!<選択フラグ
		
		#endregion	// PrivateMember

		/// <summary>
		/// 開放処理.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			
			m_is_select = false;
			// The select mark stays hidden until setCardIcon has checked the selection.
			m_select_icon.gameObject.SetActive(m_is_select);
		}

		/// <summary>
		/// カード情報詳細ウィンドウ起動.
		/// </summary>
		protected override void openCardInfo(){
			if(LineupSl.instance.select_ent == null) return;
			
			// Indexes the full lineup list, so the detail window shows this row's own entry and
			// not a pick.
			proto.GachaLineupInfo lineup = LineupSl.instance.select_ent.gacha_lineup_list[this.item_index];
			proto.RewardInfo reward = lineup.prize;
			
			cardinfo.CardInfoWindow.instance.set(reward, true);
			cardinfo.CardInfoWindow.instance.open(cardinfo.CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE);
		}

		/// <summary>
		/// カードアイコンをセットする.
		/// </summary>
		override protected void setCardIcon()
		{
			// Returns early when there is no entry or its lineup list is empty, leaving the icon
			// as it was.
			if(LineupSl.instance.select_ent==null || LineupSl.instance.select_ent.gacha_lineup_list.Length<=0) return;
			
			proto.GachaLineupInfo lineup = LineupSl.instance.select_ent.gacha_lineup_list[this.item_index];

			if(m_reward_icon.rewardInfo!=lineup.prize){
				m_reward_icon.SetCardIconViewMode(ui.common.CardIcon20_00.ViewMode.Rarity);
				m_reward_icon.setReward(lineup.prize, false , false );
			}
			
			// Selected when LineupSl finds this entry in the current selection.
			m_is_select = ((LineupSl.instance.findSelectLineupIndex(lineup)>=0) && true);
			m_select_icon.gameObject.SetActive(m_is_select);
			bool is_acpared = lineup.is_new!=1 ;
			this.m_acquired_icon.gameObject.SetActive(is_acpared);

			// tame is true if this row is selected or there is room left. Example: with a max of 3
			// and 3 picks, an unselected row gets the disable color.
			bool tame = (this.m_is_select || LineupSl.instance.select_ent_lineup.Count<LineupSl.instance.select_group.user_select_max);
			m_color_change.color = (this.m_is_select || tame)?m_enable_color:m_disable_color;
			foreach (WidgetChildColorChange child in GetComponentsInChildren<WidgetChildColorChange>())
			{
				// The color found above is copied to every WidgetChildColorChange under this item,
				// so the whole row changes color together.
				child.color = m_color_change.color;
			}
		}
		
		// IClickable

		/// <summary>
		/// クリック通知
		/// </summary>
		/// <param name="isHold">押下中.</param>
		override public void notifyClick(bool isHold)
		{
			if(isHold == false) return;
			if(LineupSl.instance.select_ent==null) return;
			
			proto.GachaLineupInfo lineup = LineupSl.instance.select_ent.gacha_lineup_list[this.item_index];
			// Add deselects an entry that is already picked and otherwise adds it if there is
			// room.
			LineupSelectWindow.instance.Add(lineup);
		}
	}
}
