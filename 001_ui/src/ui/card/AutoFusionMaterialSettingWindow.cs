/*
 * Edits the auto-fusion material settings: Open copies a SelectionDesc into four toggles, a rarity
 * picker index and a notify toggle group, and onDecisionButton reads them back into a new
 * SelectionDesc for m_on_decision_setting_func. The rarity is kept as a SelectType index
 * (m_selected_mat_type_index) and converted to and from RARITY only at these two edges.
 * DoInitialize creates the shared text picker asynchronously and hides it. The picker reports its
 * choice through OnDecisionPicker, which stores the index and refreshes the label.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.card
{
	public class AutoFusionMaterialSettingWindow : ui.cmn.CmnWindowBase
	{
		/// <summary>
		/// Bit layout for packing a selection into one int: the low 16 bits hold the select type,
		/// bit 16 the lowest-level flag, bit 17 the material-exclusion flag; e.g. type 2 with the
		/// lowest flag set packs to 0x10002.
		/// </summary>
		[System.Flags]
		public enum SelectDescMask
		{
			SelectTypeMask		= ((1 << 16) -1),
			LowestFlagMask		= (1 << 16),
			MatExceptFlagMask	= ((1 << 16) << 1),
		};

		[SerializeField]
		private UILabel					m_title_lbl;
		[SerializeField]
		private UILabel					m_picker_lbl;
        [SerializeField]
        private ui.common.ToggleSprite	m_lowest_lv_only_tgl;
        [SerializeField]
        private ui.common.ToggleSprite	m_except_evo_mat_tgl;
        [SerializeField]
        private ui.common.ToggleSprite	m_same_card_prio_tgl;
        [SerializeField]
        private ui.common.ToggleSprite	m_fusion_mat_tgl;
		[SerializeField]
		private ui.common.ToggleGroup	m_notify_setting_tgl_grp;

		public struct SelectionDesc
		{
			public RARITY					rarity_less_equal;
			public bool						is_lowest_only;
			public bool						is_except_mat;
			public bool 					is_same_card_prio;
			public bool 					is_fusion_mat_only;
			public AUTO_FUSION_NOTIFY_TYPE	notify_type;
		};

		public event System.Action<SelectionDesc>	m_on_decision_setting_func;
		private ui.cmn.CmnTextPickerWindow	m_mat_type_select_picker;
		/// <summary>
		/// Starts at RBelow (1) until Open overwrites it from the caller's rarity.
		/// </summary>
		private int							m_selected_mat_type_index = (int)SelectType.RBelow;
		private enum SelectType
		{
			HNBelow,
			RBelow,
			SRBelow,
			URBelow,
			MRBelow,
			MMRBelow,
		};

		/// <summary>
		/// InitWaitEnd is called on both the null and the success path, so initialization finishes
		/// even if the picker prefab fails to load. The picker handler is attached only here, once
		/// per window.
		/// </summary>
		protected override bool DoInitialize()
		{
			InitWait();
			UIMgr.create2DAsync( "Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N_TOP, delegate(UnityEngine.GameObject hpObj){
				if( hpObj == null ){
					InitWaitEnd();
					return;
				}
				m_mat_type_select_picker = hpObj.GetComponent<ui.cmn.CmnTextPickerWindow>();
				m_mat_type_select_picker.OnDecisionButtonFunc += this.OnDecisionPicker;
				hpObj.SetActive(false);
				InitWaitEnd();
			}, this);
			return true;
		}
		protected override void OnDestroy()
		{
			// The picker was created separately through UIMgr, so it is destroyed together with
			// this window.
			if( m_mat_type_select_picker != null ){
				UnityEngine.GameObject.Destroy( m_mat_type_select_picker.gameObject );
			}
			base.OnDestroy();
		}
		public void Open( SelectionDesc desc )
		{
			// Each toggle is restored from desc through SetSelectedFlagNotEvents rather than a
			// plain selection change.
			m_lowest_lv_only_tgl.SetSelectedFlagNotEvents( (desc.is_lowest_only)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			m_except_evo_mat_tgl.SetSelectedFlagNotEvents( (desc.is_except_mat)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			m_same_card_prio_tgl.SetSelectedFlagNotEvents( (desc.is_same_card_prio)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			m_fusion_mat_tgl.SetSelectedFlagNotEvents( (desc.is_fusion_mat_only)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			// Rarities with no case in ConvToSelectType, such as NORMAL, fall back to HNBelow.
			m_selected_mat_type_index = (int)this.ConvToSelectType(desc.rarity_less_equal);
			// The notify enum value is used directly as the toggle index, so the enum order must
			// match the toggle order in the group.
			m_notify_setting_tgl_grp.SetToggleState((int)desc.notify_type, ui.common.ToggleState.Selected, false);
			this.Open();
		}
		protected override void DoOpen()
		{
            // The label text comes from CARD_COMMON group 21, using the SelectType index as the
            // entry.
            m_picker_lbl.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 21, m_selected_mat_type_index);
		}
  		/// <summary>
  		/// Builds the picker list from group 21 entries 0 to 5, skipping empty strings. The
  		/// picker's indices match SelectType values only while no earlier entry is empty.
  		/// </summary>
  		private void onPickerOpen(GameObject hpObj)
		{
			List<string>	string_list = new List<string>();
			for( int i = 0, num = System.Enum.GetValues(typeof(SelectType)).Length; i < num; ++i ){
				string	str = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 21, i);
				if( str != string.Empty ){
					string_list.Add( str );
				}
			}
			m_mat_type_select_picker.OpenWithTextsAndIndex( string_list.ToArray(), m_selected_mat_type_index );
		}
		/// <summary>
		/// The picker index is stored without conversion and later cast straight to SelectType in
		/// onDecisionButton.
		/// </summary>
		private void OnDecisionPicker( int index )
		{
			m_selected_mat_type_index = index;
			m_picker_lbl.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 21, index );
		}
		/// <summary>
		/// The event is raised before Close, with notify_type cast from the selected toggle index.
		/// </summary>
		private void onDecisionButton()
		{
			if( m_on_decision_setting_func != null ){
                m_on_decision_setting_func( new SelectionDesc(){
							rarity_less_equal		= ConvToRarity((SelectType)m_selected_mat_type_index),
							is_lowest_only			= (m_lowest_lv_only_tgl.selectedState == ui.common.ToggleState.Selected),
							is_except_mat			= (m_except_evo_mat_tgl.selectedState == ui.common.ToggleState.Selected),
							is_same_card_prio		= (m_same_card_prio_tgl.selectedState == ui.common.ToggleState.Selected),
							is_fusion_mat_only		= (m_fusion_mat_tgl.selectedState == ui.common.ToggleState.Selected),
							notify_type				= (AUTO_FUSION_NOTIFY_TYPE)m_notify_setting_tgl_grp.GetSelectedToggleIndex()
                    });
			}
			this.Close();
		}
		private void onCloseButton()
		{
            this.Close();
		}
		/// <summary>
		/// Out-of-range indices return NORMAL; e.g. index 6 has no case and gives NORMAL.
		/// </summary>
		private RARITY ConvToRarity( SelectType type )
		{
			switch( type ){
			case SelectType.HNBelow:	return RARITY.HIGHNORMAL;
			case SelectType.RBelow:		return RARITY.RARE;
			case SelectType.SRBelow:	return RARITY.SUPERRARE;
			case SelectType.URBelow:	return RARITY.ULTRARARE;
			case SelectType.MRBelow:	return RARITY.MILLIONRARE;
			case SelectType.MMRBelow:	return RARITY.EXRARE;
			}
			return RARITY.NORMAL;
		}
		/// <summary>
		/// Inverse of ConvToRarity except for the fallback: a stored NORMAL becomes HNBelow, which
		/// converts back to HIGHNORMAL, so NORMAL does not survive an Open and decide round trip.
		/// </summary>
		private SelectType ConvToSelectType( RARITY rarity )
		{
			switch( rarity ){
			case RARITY.HIGHNORMAL:		return SelectType.HNBelow;
			case RARITY.RARE:			return SelectType.RBelow;
			case RARITY.SUPERRARE:		return SelectType.SRBelow;
			case RARITY.ULTRARARE:		return SelectType.URBelow;
			case RARITY.MILLIONRARE:	return SelectType.MRBelow;
			case RARITY.EXRARE:			return SelectType.MMRBelow;
			}
			return SelectType.HNBelow;
		}

	};
};
