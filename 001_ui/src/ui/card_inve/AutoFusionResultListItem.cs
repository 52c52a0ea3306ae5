/*
 * One row of the auto-fusion or love-up result list. Start replaces any prebuilt card icon with
 * one loaded asynchronously, disables every collider under the row except the row's own box
 * collider, and then fills the row. updateItem reads the parent result window's open_mode and
 * fetches the entry at this row's index, showing the card plus level, fame or affection changes in
 * two labels. Until the icon has loaded, updateItem returns false and draws nothing.
 */
using UnityEngine;

namespace ui.card_inve
{
	public class AutoFusionResultListItem : ui.common.DynamicListItem
	{
		[SerializeField]
		private AutoFusionResultWindow	m_root_instance;
		[SerializeField]
		private Transform				m_card_icon_link;
		[SerializeField]
		private UILabel					m_info_top_lbl;
		[SerializeField]
		private UILabel					m_info_bottom_lbl;

		private ui.common.CardIcon20_00	m_card_icon;

		protected void Start()
		{
			// Any icon already in the prefab is destroyed first, so the row only ever uses the one
			// loaded below.
			m_card_icon = base.gameObject.GetComponentInChildren<ui.common.CardIcon20_00>();
			if( m_card_icon != null ){
				GameObject.Destroy( m_card_icon.gameObject);
				m_card_icon = null;
			}
			UIMgr.create2DAsync("Card/Card20_00", m_card_icon_link,  delegate(UnityEngine.GameObject obj){
				if( obj == null ){
					return;
				}
				// The search includes inactive objects; the first icon found is kept.
				var components = obj.GetComponentsInChildren<ui.common.CardIcon20_00>(true);
				if( (components != null) && (components.Length != 0) ){
					m_card_icon = components[0];
				}
				
				// 当たり判定はアイコン以下を消去する。
				Collider[] colliders = base.gameObject.GetComponentsInChildren<Collider>();
				foreach( Collider c in colliders ){
					c.enabled = false;
				}
				if( m_card_icon != null ){
					m_card_icon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
				}
				// アイテム自身の当たり判定は復活させる。
				m_boxcolider.enabled = true;
				updateItem();
			}, this );
		}
		protected override void OnDestroy()
		{
			if( m_card_icon != null ){
				GameObject.Destroy( m_card_icon.gameObject );
				m_card_icon = null;
			}
			base.OnDestroy();
		}
		protected override bool updateItem()
		{
			if( m_card_icon == null ){
				return false;
			}
			// Modes other than FUSION and LOVE_UP draw nothing but still report success.
			switch( m_root_instance.open_mode ){
			case AutoFusionResultWindow.OpenMode.FUSION:
				this.updateFusionResult();
				break;
			case AutoFusionResultWindow.OpenMode.LOVE_UP:
				this.updateLoveupResult();
				break;
			}
			return true;
		}
		private void updateFusionResult()
		{
			proto.FusionResultCardInfo	info = m_root_instance.getFusionResultInfo( index );
			if( info == null ){
				return;
			}
			m_card_icon.setDataFromCardInfo( info.card );
			m_card_icon.setSelectIconVisible(false);
			// Labels are filled top-down: level change first if present, then fame change in the
			// next free label. With both present, level goes on top and fame below; with fame
			// only, fame goes on top and the bottom label is hidden.
			UILabel target_lbl = this.m_info_top_lbl;
			if( !Utility.ArrayUtility.isNullOrEmpty( info.exp_up ) ){
				// Only the first level-change entry is shown.
				proto.CardFusionExpUpInfo	exp_info = info.exp_up[0];
				// A nonzero max flag selects entry 1 with only the old level; otherwise entry 0
				// shows old and new levels.
				if( exp_info.is_lv_max != 0 ){
					target_lbl.text = StrTable.format( StrTable.MAIN_ID.AUTO_FUSION, 10, 1, new object[]{ exp_info.old_lv } );
				}else{
					target_lbl.text = StrTable.format( StrTable.MAIN_ID.AUTO_FUSION, 10, 0, new object[]{ exp_info.old_lv, exp_info.new_lv } );
				}
				target_lbl = this.m_info_bottom_lbl;
			}
			if( !Utility.ArrayUtility.isNullOrEmpty( info.fame_up ) ){
				proto.CardFusionFameUpInfo	fame_info = info.fame_up[0];
				// Reactivates whichever label receives the fame text, because an earlier update of
				// this row may have hidden the bottom one.
				target_lbl.gameObject.SetActive(true);
				if( fame_info.is_fame_max != 0 ){
					target_lbl.text = StrTable.format( StrTable.MAIN_ID.AUTO_FUSION, 10, 11, new object[]{ fame_info.old_fame } );
				}else{
					target_lbl.text = StrTable.format( StrTable.MAIN_ID.AUTO_FUSION, 10, 10, new object[]{ fame_info.old_fame, fame_info.new_fame } );
				}
				if( target_lbl == m_info_top_lbl ){
					this.m_info_bottom_lbl.gameObject.SetActive(false);
				}
			}else{
				this.m_info_bottom_lbl.gameObject.SetActive(false);
			}
		}
		private void updateLoveupResult()
		{
			proto.CardLoveupResultInfo	info = m_root_instance.getLoveupResultInfo( index );
			if( info == null ){
				return;
			}
			m_card_icon.setDataFromCardInfo( info.card );
			m_card_icon.setSelectIconVisible(false);
			// Affection uses entries 20 and 21 of the same group and only the top label; the
			// bottom label is always hidden.
			if( !Utility.ArrayUtility.isNullOrEmpty( info.love_up ) ){
				proto.CardLoveupInfo	love_info = info.love_up[0];
				if( love_info.is_max != 0 ){
					m_info_top_lbl.text = StrTable.format( StrTable.MAIN_ID.AUTO_FUSION, 10, 21, new object[]{ love_info.old_love } );
				}else{
					m_info_top_lbl.text = StrTable.format( StrTable.MAIN_ID.AUTO_FUSION, 10, 20, new object[]{ love_info.old_love, love_info.new_love } );
				}
			}
			this.m_info_bottom_lbl.gameObject.SetActive(false);
		}
	}
};
