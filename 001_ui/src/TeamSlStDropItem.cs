/*
 * Draws one cell of the reward list. The cell index reads the static card list first and then the
 * sphere list, so with 3 cards and 2 spheres, index 4 shows sphere 1. The lists are shared by
 * every cell and filled by TeamSlStDropInfoWindow. Holding a cell for 0.3 seconds of InputMgr
 * press time opens card or sphere details, while releasing, leaving or dragging about 10 units
 * cancels the hold.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ui.common;
using ui.cardinfo;

public class TeamSlStDropItem : DynamicListItem {
	// ドロップリスト.
	public static List<proto.TeamBattleBossRewardCardIdInfo> reward_list = new List<proto.TeamBattleBossRewardCardIdInfo>();
	public static List<proto.TeamBattleBossRewardSphrIdInfo> reward_sphere_list = new List<proto.TeamBattleBossRewardSphrIdInfo>();

	[SerializeField] GameObject m_card_base;
	[SerializeField] RewardIcon m_card_icon;

	bool m_is_press = false;
	bool m_is_over	= false;

	Vector3 m_press_pos;
	
	void Update()
	{
		// Details open only while the cell is pressed and the pointer is over it; both flags are
		// reset afterwards so one hold opens one window.
		if(!m_is_press) return;
		if(!m_is_over) return;

		if(InputMgr.Instance.getPressTime() >= 0.3f){
			OnOpenCardInfoWindow();
			m_is_press = false;
			m_is_over = false;
		}
	}

	//!< アイテムの更新
	//!< return : 更新成功
	protected override bool updateItem() {

		if( reward_list != null ) {

			int cardId = 0;
			int sphrId = 0;
			bool is_new = false;
			
			// An index below the card count is a card, an index between that and the combined
			// count is the sphere at m_index minus the card count, and anything beyond leaves both
			// ids at 0.
			if(reward_list.Count > m_index) {

				cardId = reward_list[m_index].cardid;
				// The icon's new flag is true whenever the record's is_new differs from 1.
				is_new = ( reward_list[m_index].is_new == 1 ) ? false : true;
			}
			else if( (reward_sphere_list.Count +reward_list.Count) > m_index ) {

				sphrId = reward_sphere_list[m_index-reward_list.Count].sphrid;
				is_new = ( reward_sphere_list[m_index-reward_list.Count].is_new == 1 ) ? false : true;

			}

			// An id of 0 means an empty cell: the placeholder base is shown and the icon is
			// hidden.
			if( cardId != 0 ) {
				if( m_card_base != null ) {
					m_card_base.SetActive( false );
				}
				SetRewardCardID( cardId, is_new );
			}
			else if( sphrId != 0 ) {
				if( m_card_base != null ) {
					m_card_base.SetActive( false );
				}
				SetRewardSphereID( sphrId, is_new );
			}
			else {
				if( m_card_base != null ) {
					m_card_base.SetActive( true );
				}
				if(m_card_icon != null)
				{
					m_card_icon.gameObject.SetActive(false);
				}
			}
		}

		return base.updateItem();
	}

	// 報酬のカードを設定.
	private void SetRewardCardID(int cardId, bool is_new)
	{

		if (m_card_icon != null)
		{
			proto.RewardInfo info = new proto.RewardInfo();
			// Card rewards use RewardInfo type 6, and spheres use type 15 below.
			info.type = 6;
			info.reward_typeid = cardId;

			m_card_icon.gameObject.SetActive(true);
			m_card_icon.setReward(info, false, is_new);
			m_card_icon.SetCardIconViewMode(CardIcon20_00.ViewMode.Rarity);
		}
	}

	// 報酬のスフィアを設定.
	private void SetRewardSphereID(int sphrId, bool is_new)
	{
		// スフィア.
		if( m_card_icon != null ) {
			proto.RewardInfo info = new proto.RewardInfo();
			info.type = 15;
			info.reward_typeid = sphrId;

			m_card_icon.gameObject.SetActive(true);
			m_card_icon.setReward(info, false, is_new);
			m_card_icon.SetCardIconViewMode(CardIcon20_00.ViewMode.Rarity);
		}
	}

	void OnOpenCardInfoWindow()
	{
		// An index past both lists does nothing, and a zero id opens no window.
		if( reward_list.Count + reward_sphere_list.Count <= m_index )
			return;

		if( reward_list.Count > m_index ) {

			if( reward_list[m_index].cardid != 0 ) {
				CardInfoWindow.instance.set(reward_list[m_index].cardid, 1, 1, 0, false);
				CardInfoWindow.instance.open (CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE, false, true, 0);
			}
		}
		else if( (reward_sphere_list.Count +reward_list.Count) > m_index ) {

			if( reward_sphere_list[m_index-reward_list.Count].sphrid != 0 ) {
				SphrInfoScene.instance.OpenFromSphrID( reward_sphere_list[m_index-reward_list.Count].sphrid );
			}
		}
	}
	
	public override void notifyPress(bool is_out)
	{
		m_is_press = true;
	}
	
	public override void notifyMouseOver()
	{
		m_is_over = true;
		// This position is stored so that notifyScroll can measure how far the pointer has moved.
		m_press_pos = InputMgr.Instance.getLastPos(0);
	}
	
	public override void notifyMouseOut()
	{
		m_is_over = false;
	}
	
	public override void notifyRelease( bool is_in )
	{
		m_is_over = false;
		m_is_press = false;
	}

	public override void notifyScroll(){
		base.notifyScroll();
		
		if(m_is_over && !InputMgr.Instance.isPush()){
			// An sqrMagnitude of 100 or more means the pointer moved at least 10 units; when
			// nothing is pushed, this cancels the pending hold.
			if((InputMgr.Instance.getLastPos(0) - m_press_pos).sqrMagnitude >= 100){
				m_is_over = false;
				m_is_press = false;
			}
		}
	}
}
