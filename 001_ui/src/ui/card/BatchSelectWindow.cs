/*
 * Batch-select settings window for cards or spheres. Open loads six toggles and a SelectType index
 * from a SelectionDesc and stores a ViweType. ViweType picks the string group (20 + view type)
 * that labels the picker. The left button packs the toggles and index back into a SelectionDesc
 * for OnDecisionBatchSelectFunc; the right button only closes. Callers can retitle the window and
 * buttons and show only the toggle group that suits the inventory state. The static ConvToRarity
 * turns a SelectType into a rarity cap, using a narrower mapping when ignorSphere is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.card
{
	public class BatchSelectWindow : ui.cmn.CmnWindowBase
	{
		/// <summary>
		/// Packing layout: the low 8 bits hold the select type, bits 8 to 13 hold the lowest,
		/// material-exclusion, protected, other-protected, same-card and fusion-material flags;
		/// e.g. SRBelow (2) with the protected flag gives 2 | 0x400 = 0x402.
		/// </summary>
		[System.Flags]
		public enum SelectDescMask
		{
			SelectTypeMask		= ((1 << 8) -1),
			LowestFlagMask		= (1 << 8),
			MatExceptFlagMask	= ((1 << 8) << 1),
			ProtectedFlagMask	= ((1 << 8) << 2),
			OtherProFlagMask	= ((1 << 8) << 3),
			SameCardFlagMask	= ((1 << 8) << 4),
			MatFusionFlagMask	= ((1 << 8) << 5),
		};

		[SerializeField]
        private UILabel					titleLabel;
		[SerializeField]
		private UILabel					pickerLabel;
        [SerializeField]
        private ui.common.ToggleSprite	lowestLvOnlyToggle;
        [SerializeField]
        private ui.common.ToggleSprite	exceptEvoMatToggle;
        [SerializeField]
        private ui.common.ToggleSprite	protectedOnlyToggle;
        [SerializeField]
        private ui.common.ToggleSprite	otherProtectedToggle;
        [SerializeField]
        private ui.common.ToggleSprite	sameCardPriorityToggle;
        [SerializeField]
        private ui.common.ToggleSprite	fusionMatToggle;
        [SerializeField]
        private GameObject				cardMoveToggleGroup;
		[SerializeField]
		private GameObject				cardExpMatToggleGroup;
        [SerializeField]
		private UILabel					leftButtonLabel;
		[SerializeField]
		private UILabel					rightButtonLabel;

		public struct SelectionDesc
		{
			public SelectType	type;
			public bool			is_lowest_only;
			public bool			is_except_mat;
			public bool			is_protected_only;
			public bool			is_other_ptotected_only;
			public bool			is_same_card_priority;
			public bool			is_fusion_mat;
		};

		public	enum	SelectType
		{
			HNBelow,
			RBelow,
			SRBelow,
			URBelow,
			MRBelow,
			MMRBelow,
		};
		/// <summary>
		/// Added to 20 to choose the string group: None gives 20, Card 21, Sphere 22.
		/// </summary>
		public	enum	ViweType
		{
			None = 0,
			Card,
			Sphere
		};

		public event System.Action<SelectionDesc>	OnDecisionBatchSelectFunc;
		private ui.cmn.CmnTextPickerWindow	batchTypeSelectPicker;
		/// <summary>
		/// Defaults to RBelow (1) until Open copies desc.type in.
		/// </summary>
		private int							selectedBatchTypeIndex = (int)SelectType.RBelow;
		private static System.Action		preCloseAction;
		private static System.Action		postCloseAction;
		private ViweType					viewType;

		/// <summary>
		/// Unlike the fusion settings window, no picker handler is attached here; OnPickerOpen
		/// attaches it each time the picker opens.
		/// </summary>
		protected override bool DoInitialize()
		{
			InitWait();
			UIMgr.create2DAsync( "Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N_TOP, delegate(UnityEngine.GameObject obj){
				if( obj == null ){
					InitWaitEnd();
					return;
				}
				batchTypeSelectPicker = obj.GetComponent<ui.cmn.CmnTextPickerWindow>();
				obj.SetActive(false);
				InitWaitEnd();
			}, this);

			// All six toggles start unselected; Open later overwrites them from the caller's desc.
			this.lowestLvOnlyToggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);
			this.exceptEvoMatToggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);
			this.protectedOnlyToggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);
			this.otherProtectedToggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);
			this.sameCardPriorityToggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);
			this.fusionMatToggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);

			// Each close is bracketed by the screen-effect wall: it is created before closing and
			// cleared after.
			this.preCloseCallback += () => { TSingleton<ScreenEffectMgr>.i.createWall(); };
			this.postCloseCallback += () => { TSingleton<ScreenEffectMgr>.i.clearCreateWall(); };

			return true;
		}
		protected override void OnDestroy()
		{
			if( batchTypeSelectPicker != null ){
				UnityEngine.GameObject.Destroy( batchTypeSelectPicker.gameObject );
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Open the specified desc and view type.
		/// </summary>
		/// <param name="desc">Desc.</param>
		/// <param name="viweType">View type.</param>
		public void Open( SelectionDesc desc, ViweType viweType )
		{
			lowestLvOnlyToggle.SetSelectedFlagNotEvents( (desc.is_lowest_only)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			exceptEvoMatToggle.SetSelectedFlagNotEvents( (desc.is_except_mat)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			protectedOnlyToggle.SetSelectedFlagNotEvents( (desc.is_protected_only)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			otherProtectedToggle.SetSelectedFlagNotEvents( (desc.is_other_ptotected_only)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			sameCardPriorityToggle.SetSelectedFlagNotEvents( (desc.is_same_card_priority)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			fusionMatToggle.SetSelectedFlagNotEvents( (desc.is_fusion_mat)? ui.common.ToggleState.Selected : ui.common.ToggleState.Unselected );
			// desc.type is used as the picker index as is, with no rarity conversion.
			selectedBatchTypeIndex = (int)desc.type;
			this.viewType = viweType;
			this.Open();
		}

		protected override void DoOpen()
		{
            // For example, viewType Card gives group 21 and a selected index of 2 shows entry 2 of
            // that group.
            var strGroup = 20 + (int)viewType;
            pickerLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, strGroup, selectedBatchTypeIndex);
		}

		/// <summary>
		/// タイトル文字列を登録する
		/// </summary>
		/// <param name="setTitleText"></param>
		public void SetTitleText (string setTitleText) {
			titleLabel.text	= setTitleText;
		}

		/// <summary>
		/// 左ボタンのテキストを設定する
		/// </summary>
		public void SetLeftButtonText(string text)
		{
			leftButtonLabel.text	= text;
		}

		/// <summary>
		/// 右ボタンのテキストを設定する
		/// </summary>
		public void SetRightButtonText(string text)
		{
			rightButtonLabel.text	= text;
		}

		/// <summary>
		/// At most one group is shown: CardMoveSelect shows the move toggles and ExpMaterialSelect
		/// the experience-material toggles; any other kind hides both.
		/// </summary>
		public void SetToggleGroup(global::card_inve.InventoryStateKind kind)
		{
			cardMoveToggleGroup.SetActive(kind == global::card_inve.InventoryStateKind.CardMoveSelect);
			cardExpMatToggleGroup.SetActive(kind == global::card_inve.InventoryStateKind.ExpMaterialSelect);
		}
		
		/// <summary>
		/// 除外素材トグルのアクティブ化/非アクティブ化
		/// </summary>
		/// <param name="active"></param>
		public void setExceptEvoMatToggleActive(bool active)
		{
			this.exceptEvoMatToggle.gameObject.SetActive( active );
		}

  		/// <summary>
  		/// The picker handler is attached once per open, replacing any earlier
  		/// attachment. Skipped empty strings shift the indices.
  		/// </summary>
  		private void OnPickerOpen(GameObject obj)
		{
			var texts = new List<string>();
			// The picker list uses the same group as the label, so switching ViweType changes
			// both.
			var strGroup = 20 + (int)viewType;
			for( int i = 0, idx = System.Enum.GetValues(typeof(SelectType)).Length; i < idx; ++i ){
				string	str = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, strGroup, i);
				if( str != string.Empty ){
					texts.Add( str );
				}
			}
			batchTypeSelectPicker.OnDecisionButtonFunc -= OnDecisionPicker;
			batchTypeSelectPicker.OnDecisionButtonFunc += OnDecisionPicker;
			batchTypeSelectPicker.OpenWithTextsAndIndex( texts.ToArray(), selectedBatchTypeIndex );
		}

		/// <summary>
		/// Raises the decision picker event.
		/// </summary>
		/// <param name="index">Index.</param>
		private void OnDecisionPicker( int index )
		{
			// The raw picker index is stored and later cast straight to SelectType in
			// OnLeftButton.
			selectedBatchTypeIndex = index;
            var strGroup = 20 + (int)viewType;
            pickerLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, strGroup, index );
		}

		private void OnLeftButton(GameObject go)
		{
			// Listeners get the current toggle states and type, and the window closes whether or
			// not anyone is subscribed.
			if( OnDecisionBatchSelectFunc != null ){
                OnDecisionBatchSelectFunc( new SelectionDesc(){
							type		= (SelectType)selectedBatchTypeIndex,
							is_lowest_only	= (lowestLvOnlyToggle.selectedState == ui.common.ToggleState.Selected),
							is_except_mat	= (exceptEvoMatToggle.selectedState == ui.common.ToggleState.Selected),
							is_protected_only	= (protectedOnlyToggle.selectedState == ui.common.ToggleState.Selected),
							is_other_ptotected_only	= (otherProtectedToggle.selectedState == ui.common.ToggleState.Selected),
							is_same_card_priority	= (sameCardPriorityToggle.selectedState == ui.common.ToggleState.Selected),
							is_fusion_mat			= (fusionMatToggle.selectedState == ui.common.ToggleState.Selected)
							});
			}
			this.Close();
		}
		private void OnRightButton(GameObject go)
		{
			Close();
		}

		/// <summary>
		/// With ignorSphere only three types are mapped: HNBelow gives NORMAL, RBelow gives RARE,
		/// SRBelow gives MILLIONRARE. URBelow and above fall through to NORMAL; e.g. URBelow with
		/// ignorSphere true returns NORMAL but returns ULTRARARE when false.
		/// </summary>
		public static RARITY ConvToRarity( SelectType type , bool ignorSphere)
		{
			if(ignorSphere)
			{
                switch( type ){
                case SelectType.HNBelow:	return RARITY.NORMAL;
                case SelectType.RBelow:		return RARITY.RARE;
                case SelectType.SRBelow:	return RARITY.MILLIONRARE;
                }
			}
			else
			{
                switch( type ){
                case SelectType.HNBelow:	return RARITY.HIGHNORMAL;
                case SelectType.RBelow:		return RARITY.RARE;
                case SelectType.SRBelow:	return RARITY.SUPERRARE;
                case SelectType.URBelow:	return RARITY.ULTRARARE;
                case SelectType.MRBelow:	return RARITY.MILLIONRARE;
                case SelectType.MMRBelow:	return RARITY.EXRARE;
                }
			}
			return RARITY.NORMAL;
		}

	};
}
