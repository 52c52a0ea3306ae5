/*
 * Controls which parts of a shared card inventory screen are shown, enabled and labelled in each
 * selection context, with one state class per context overriding a common base. Initialize stores
 * the screen and sets the view-mode toggles from the Is...Selectable predicates. OpenUI and
 * CloseUI show or hide the list and then call OpenInventoryMenu or CloseInventoryMenu, and a flag
 * keeps the menu from being opened or closed twice. ChangeViewMode swaps buttons for the new mode
 * and ends in UpdateInventory, which refreshes counts, price and text. Several subclasses answer
 * the predicates from the CardFusionDataPool singleton, so the toggles reflect the pool as it is
 * when Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using card_inve;
using proto;
using fusion;
using static card_inve.CardInventory;

namespace card_inve {
    /// <summary>インベントリの状態クラス.</summary>
    internal class InventoryStateBase {
        /// <summary>インベントリ画面.</summary>
        protected InventoryUI inventoryUI;


        /// <summary>インベントリを開いているかどうか.</summary>
        protected bool isOpenInventoryMenu = false;
        /// <summary>
        /// Read-only view of the menu flag, which Initialize sets and OpenInventoryMenu and
        /// CloseInventoryMenu flip.
        /// </summary>
        public bool IsOpenInventoryMenu {
            get  {
                return this.isOpenInventoryMenu;
            }
        }

        // -------------------------------------------------------------
        // public function
        public virtual bool Initialize(InventoryUI in_inventoryUI, MoneyDisplayUpdater.PriceType in_price_type,  bool in_menu = false) {
            // Must run before any UI method, since they all dereference the stored screen. Passing
            // in_menu true marks the menu as already open, so the next OpenInventoryMenu returns
            // at once without opening anything. The method always returns true.
            inventoryUI = in_inventoryUI;
            // The price type is set on the shared money updater before any state computes a price
            // in UpdateInventory.
            inventoryUI.moneyUpdater.Type = in_price_type;
            this.isOpenInventoryMenu = in_menu;

            // Each toggle index is tied to one predicate: 1 material, 4 buddy, 3 sphere, 0 card, 2
            // warehouse. A false answer disables the toggle instead of leaving it unselected.
            this.inventoryUI.viewChangeToggleGroup.SetToggleState( 1, (this.IsMaterialChangeable())    ? ui.common.ToggleState.Unselected : ui.common.ToggleState.Disable, false );
            this.inventoryUI.viewChangeToggleGroup.SetToggleState( 4, (this.IsBuddySelectable())       ? ui.common.ToggleState.Unselected : ui.common.ToggleState.Disable, false );
            this.inventoryUI.viewChangeToggleGroup.SetToggleState( 3, (this.IsSphereSelectable())         ? ui.common.ToggleState.Unselected : ui.common.ToggleState.Disable, false );
            // Toggle 3 gets a second check. When bit 128 of featureFlags is set and bit 32768 of
            // unlock_feature_flag is clear, it is disabled even if IsSphereSelectable allowed it.
            // A null GameMgr skips this check and keeps the predicate's answer.
            if( GameMgr.instance != null && (GameMgr.instance.featureFlags & 128) != 0 ){
                if( (GameMgr.instance.NotificationInfo.unlock_feature_flag & 32768) == 0 ){
                    this.inventoryUI.viewChangeToggleGroup.SetToggleState( 3, ui.common.ToggleState.Disable, false );
                }
            }
            // Only index 3 is written twice. Setting the card and warehouse toggles after the
            // sphere override does not change the result.
            this.inventoryUI.viewChangeToggleGroup.SetToggleState( 0, (this.IsCardSelectable())        ? ui.common.ToggleState.Unselected : ui.common.ToggleState.Disable, false );
            this.inventoryUI.viewChangeToggleGroup.SetToggleState( 2, (this.IsWarehouseSelectable())   ? ui.common.ToggleState.Unselected : ui.common.ToggleState.Disable, false );

            return true;
        }

        /// <summary>インベントリUIを開く.</summary>
        /// <param name="in_view_mode">表示モード.</param>
        public virtual void OpenUI(InventoryViewMode in_view_mode) {
            // Opens the card list and info label, then the menu. OpenInventoryMenu opens the info
            // label again, which the isOpen guard in Open turns into a no-op.
            this.Open(inventoryUI.cardListBaseObject);
            this.Open(inventoryUI.infoLabelObject);

            this.OpenInventoryMenu(in_view_mode);
        }

        /// <summary>インベントリUIを閉じる.</summary>
        /// <param name="in_view_mode">表示モード.</param>
        public virtual void CloseUI(InventoryViewMode in_view_mode) {
            // Mirror of OpenUI. Subclasses close their own extra controls before calling this.
            this.Close(inventoryUI.cardListBaseObject);
            this.Close(inventoryUI.infoLabelObject);

            this.CloseInventoryMenu(in_view_mode);
        }

        /// <summary>インベントリメニューを開く.</summary>
        public virtual void OpenInventoryMenu(InventoryViewMode in_view_mode) {
            // Keeps the menu from being opened twice. After Initialize with in_menu true, it also
            // skips the first open.
            if(this.isOpenInventoryMenu){
                return;
            }
            this.Open(inventoryUI.sortButton);
            this.Open(inventoryUI.infoLabelObject);

            // The mode picks the transfer buttons. Material closes the extension button and shows
            // no count label. Warehouse opens the move-to-inventory button, the count label and
            // the extension button as the predicates allow. Every other mode opens the
            // move-to-warehouse button and the count label, and closes the extension button when
            // its predicate is true.
            switch (in_view_mode) {
                case InventoryViewMode.Material:
                    this.Close(inventoryUI.warehouseExtensionButton);
                    break;
                case InventoryViewMode.Warehouse:
                    if (this.IsCardMoveToInventory()) {
                        this.Open(inventoryUI.toInventoryButton);
                    }
                    this.Open(inventoryUI.numLabelObject);
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Open(inventoryUI.warehouseExtensionButton);
                    }
                    break;
                default:
                    if (this.IsCardMoveToWarehouse()) {
                        this.Open(inventoryUI.toWarehouseButton);
                    }
                    this.Open(inventoryUI.numLabelObject);
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Close(inventoryUI.warehouseExtensionButton);
                    }
                    break;
            }

            this.Open(inventoryUI.viewChangeGroup);
            
            // CloseInventoryMenu checks this flag, so it is set only once all controls for the
            // mode have been opened.
            this.isOpenInventoryMenu = true;
        }

        /// <summary>インベントリメニューを閉じる.</summary>
        public virtual void CloseInventoryMenu(InventoryViewMode in_view_mode) {
            // Returns early when the menu is not open, so opens and closes must be paired. A close
            // without a prior open does nothing, and the sort/filter window is left as it is.
            if(!this.isOpenInventoryMenu){
                return;
            }
            this.Close(inventoryUI.sortButton);
            this.Close(inventoryUI.infoLabelObject);

            // Material mode opened no transfer buttons or count label, so nothing extra is closed
            // for it. Every other mode closes the controls its branch could have opened, plus the
            // extension button whenever that predicate is true.
            switch (in_view_mode) {
                case InventoryViewMode.Material:
                    break;
                case InventoryViewMode.Warehouse:
                    if (this.IsCardMoveToInventory()) {
                        this.Close(inventoryUI.toInventoryButton);
                    }
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Close(inventoryUI.warehouseExtensionButton);
                    }
                    this.Close(inventoryUI.numLabelObject);
                    break;
                default:
                    if (this.IsCardMoveToWarehouse()) {
                        this.Close(inventoryUI.toWarehouseButton);
                    }
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Close(inventoryUI.warehouseExtensionButton);
                    }
                    this.Close(inventoryUI.numLabelObject);
                    break;
            }

            this.Close(inventoryUI.viewChangeGroup);
           
            // The sort and filter window is closed with the menu, so it cannot stay open over a
            // hidden list.
            this.CloseSortAndFilterWindow();
            this.isOpenInventoryMenu = false;
        }

        /// <summary>ソートフィルターウインドウを閉じる.</summary>
        public virtual void CloseSortAndFilterWindow() {
            // The isOpen check makes this a no-op when the window is already shut.
            if (inventoryUI.filterSortWindow.isOpen) {
                inventoryUI.filterSortWindow.Close();
            }
        }

        /// <summary>インベントリのアイテムのクリックイベント.</summary>
        /// <param name="in_id">ID.</param>
        public virtual void OnClickInventoryItem(int in_id) {
            
        }

        /// <summary>インベントリ情報更新.</summary>
        /// <param name="in_view_mode">表示モード.</param>
        public virtual void UpdateInventory(InventoryViewMode in_view_mode) {
            // GameMgr.instance is read here without a null check, unlike in Initialize, so this
            // must run only once the game manager exists.
            UserInfo userinfo = GameMgr.instance.userInfo;
            int num = 0;
            int max = 0;
            // Each mode supplies an owned count and a capacity. Normal counts all cards against
            // card_max, and Warehouse uses the container count and max. Sphere and Buddy count the
            // cached show-data lists, where a null list counts as 0. Material and any other mode
            // fall to default with 0 and 0, and the title label keeps its text.
            switch (in_view_mode) {
                case InventoryViewMode.Normal:
                    num = CardMgr.instance.GetAllCardNum();
                    max = userinfo.card_max;
                    this.inventoryUI.numTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 30);
                    break;
                case InventoryViewMode.Warehouse:
                    num = userinfo.card_container_num;
                    max = userinfo.card_container_max;
                    this.inventoryUI.numTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 31);
                    break;
                case InventoryViewMode.Sphere:
                    CardMgr.CardShowData sphr_data = CardMgr.instance.cardshow_data;
                    num = (sphr_data.sphr_list == null) ? 0 : sphr_data.sphr_list.Count;
                    max = userinfo.sphr_max;
                    this.inventoryUI.numTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 30);
                    break;
                case InventoryViewMode.Buddy:
                    CardMgr.CardShowData buddy_data = CardMgr.instance.cardshow_data;
                    num = (buddy_data.buddy_list == null) ? 0 : buddy_data.buddy_list.Count;
                    max = userinfo.buddy_max;
                    this.inventoryUI.numTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 30);
                    break;
                default:
                    break;
            }
            // Format 10 is used while below capacity and format 11 at or above it, both given
            // {num, max}. For example, 45 of 50 uses 10, while 50 of 50 and 52 of 50 use 11.
            // Material's 0 of 0 also uses 11.
            if(num < max){
                this.inventoryUI.retentionLabel.text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 50, 10, new object[] { num,max});
            }else{
                this.inventoryUI.retentionLabel.text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 50, 11, new object[] { num,max});
            }
            // After the counts, the info text, subtitle and label colour are refreshed. The
            // subtitle index is the numeric value of the view mode.
            this.SetInformationText(in_view_mode);
            this.inventoryUI.subTitle.ChangeTitle((int)in_view_mode);
            this.inventoryUI.info_lbl_changer.updateColor(CardInventorySettings.instance.invenKind);
        }

        /// <summary>表示モードを変更.</summary>
        /// <param name="in_view_mode">表示モード.</param>
        public virtual void ChangeViewMode(InventoryViewMode in_view_mode) {
            // Each branch opens or closes the move-to-warehouse button, the move-to-inventory
            // button, the extension button and the count label for the new mode. A button is
            // touched only when its predicate is true, so a state answering false leaves that
            // button as it was. Only Warehouse opens the extension and move-to-inventory buttons,
            // only Normal opens move-to-warehouse, and only Material hides the count label.
            switch (in_view_mode) {
                case InventoryViewMode.Normal:
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Close(inventoryUI.warehouseExtensionButton);
                    }
                    if (this.IsCardMoveToWarehouse()) {
                        this.Open(inventoryUI.toWarehouseButton);
                    }
                    if (this.IsCardMoveToInventory()) {
                        this.Close(inventoryUI.toInventoryButton);
                    }
                    this.Open(inventoryUI.numLabelObject);
                    break;
                case InventoryViewMode.Material:
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Close(inventoryUI.warehouseExtensionButton);
                    }
                    if (this.IsCardMoveToWarehouse()) {
                        this.Close(inventoryUI.toWarehouseButton);
                    }
                    if (this.IsCardMoveToInventory()) {
                        this.Close(inventoryUI.toInventoryButton);
                    }
                    this.Close(inventoryUI.numLabelObject);
                    break;
                case InventoryViewMode.Warehouse:
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Open(inventoryUI.warehouseExtensionButton);
                    }
                    if (this.IsCardMoveToInventory()) {
                        this.Open(inventoryUI.toInventoryButton);
                    }
                    if (this.IsCardMoveToWarehouse()) {
                        this.Close(inventoryUI.toWarehouseButton);
                    }
                    this.Open(inventoryUI.numLabelObject);
                    break;

                case InventoryViewMode.Sphere:
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Close(inventoryUI.warehouseExtensionButton);
                    }
                    if (this.IsCardMoveToInventory()) {
                        this.Close(inventoryUI.toInventoryButton);
                    }
                    if (this.IsCardMoveToWarehouse()) {
                        this.Close(inventoryUI.toWarehouseButton);
                    }
                    this.Open(inventoryUI.numLabelObject);
                    break;
                case InventoryViewMode.Buddy:
                    if (this.IsShowWarehouseExtensionButton())
                    {
                        this.Close(inventoryUI.warehouseExtensionButton);
                    }
                    if (this.IsCardMoveToInventory())
                    {
                        this.Close(inventoryUI.toInventoryButton);
                    }
                    if (this.IsCardMoveToWarehouse())
                    {
                        this.Close(inventoryUI.toWarehouseButton);
                    }
                    this.Open(inventoryUI.numLabelObject);
                    break;
            }
            // Runs after the buttons are switched, so counts and text match the new mode.
            // Overriding subclasses call this base first, then adjust their own controls.
            this.UpdateInventory(in_view_mode);
            return;
        }

        /// <summary>インベントリ情報に表示するテキストをセット.</summary>
        public virtual void SetInformationText(InventoryViewMode in_view_mode) {
            // Base text depends on the mode, and modes not listed keep the current label. Several
            // subclasses replace this with one fixed text.
            switch (in_view_mode) {
                case InventoryViewMode.Normal:
                    this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 4);
                    break;
                case InventoryViewMode.Material:
                    this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 7);
                    break;
                case InventoryViewMode.Warehouse:
                    this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 8);
                    break;
                case InventoryViewMode.Sphere:
                    this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 13);
                    break;
                case InventoryViewMode.Buddy:
                    this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 15);
                    break;
                default:
                    break;
            }
            return;
        }

        /// <summary>素材選択の状態に切り替え可能かどうか.</summary>
        public virtual bool IsMaterialChangeable() {
            // Every predicate in this class defaults to true. A subclass returning false disables
            // the matching toggle in Initialize. For the button predicates, false also leaves that
            // button untouched when menus and modes change.
            return true;
        }

        /// <summary>倉庫へ移動させられるかどうか.</summary>
        public virtual bool IsCardMoveToWarehouse() {
            return true; 
        }

        /// <summary>インベントリへ移動させられるかどうか.</summary>
        public virtual bool IsCardMoveToInventory() {
            return true;
        }

        /// <summary>進化の玉を選択できるかどうか.</summary>
        public virtual bool IsSphereSelectable() {
            return true;
        }

        /// <summary>相棒を選択できるかどうか.</summary>
        public virtual bool IsBuddySelectable() {
            return true;
        }

        /// <summary>カードを選択できるかどうか.</summary>
        public virtual bool IsCardSelectable() {
            return true;
        }

        /// <summary>倉庫を選択できるかどうか.</summary>
        public virtual bool IsWarehouseSelectable() {
            return true;
        }

        /// <summary>倉庫拡張ボタンを表示するかどうか.</summary>
        public virtual bool IsShowWarehouseExtensionButton()
        {
            // OpenInventoryMenu, CloseInventoryMenu and ChangeViewMode read this. When it is
            // false, the base class neither opens nor closes the extension button.
            return true;
        }

        #region private function

        /// <summary>UIを開く.</summary>
        /// <param name="in_obj">UIオブジェクト.</param>
        protected void Open(UI_InOutObject in_obj) {
            // Open and Close check isOpen first, so repeated calls do nothing and callers need not
            // track prior state. in_obj must not be null.
            if (!in_obj.isOpen) {
                in_obj.Open(null);
            }
        }

        /// <summary>UIを閉じる.</summary>
        /// <param name="in_obj">UIオブジェクト.</param>
        protected void Close(UI_InOutObject in_obj) {
            // Same guard as Open, so a control that was never opened is left alone.
            if (in_obj.isOpen) {
                in_obj.Close(null);
            }
        }

        #endregion
    }


	/// <summary> 通常 </summary>
	class InventoryState : InventoryStateBase
	{
		public InventoryState()
		{
		}

		/// <summary>
		/// Reuses the base menu, then closes the extension button in every mode. This state's
		/// predicate is false, so the base never touches that button, and this close is what hides
		/// it.
		/// </summary>
		public override void OpenInventoryMenu(InventoryViewMode in_view_mode)
		{
			base.OpenInventoryMenu(in_view_mode);
			this.Close(this.inventoryUI.warehouseExtensionButton);
			// In Sphere and Buddy the base default branch may have opened the move-to-warehouse
			// button, so it is closed again here. It then shows only in Normal and other modes
			// reaching that branch.
			switch (in_view_mode)
			{
				case InventoryViewMode.Sphere:
					this.Close(this.inventoryUI.toWarehouseButton);
				   	break;
				case InventoryViewMode.Buddy:
					this.Close(this.inventoryUI.toWarehouseButton);
				   	break;
			}
		}

        /// <summary>
        /// False makes the base class skip the extension button in every mode, which leaves
        /// OpenInventoryMenu above as the one place it is closed.
        /// </summary>
        public override bool IsShowWarehouseExtensionButton()
        {
            return false;
        }
    }


	/// <summary> 強化ベース選択 </summary>
	class ExpBaseSelectState : InventoryStateBase
	{
		public ExpBaseSelectState()
		{
		}

		/// <summary>
		/// Controls for choosing an exp base are opened before the base list and menu.
		/// </summary>
		public override void OpenUI(InventoryViewMode in_view_mode)
		{
			this.Open(this.inventoryUI.backButton);
			this.Open(this.inventoryUI.moneyObject);
			this.Open(this.inventoryUI.levelChangeObject);
			this.Open(this.inventoryUI.fameObject);
			base.OpenUI(in_view_mode);
			return;
		}

		/// <summary>
		/// Closes this state's extra controls, then the list and menu through the base.
		/// </summary>
		public override void CloseUI(InventoryViewMode in_view_mode)
		{
			this.Close(this.inventoryUI.backButton);
			this.Close(this.inventoryUI.moneyObject);
			this.Close(this.inventoryUI.levelChangeObject);
			this.Close(this.inventoryUI.fameObject);
			base.CloseUI(in_view_mode);
			return;
		}

		/// <summary>
		/// The base call fills counts and text first. Then the money, level and fame displays are
		/// recomputed from the fusion pool, with the base taken from the first selected entry.
		/// </summary>
		public override void UpdateInventory(InventoryViewMode in_view_mode)
		{
			base.UpdateInventory(in_view_mode);
			CardFusionDataPool pool = CardFusionDataPool.instance;
			CardInventorySettings instance = CardInventorySettings.instance;
			// With no selected entries, base_uniq_id is 0, and the price and info lookups below
			// run with that id.
			long base_uniq_id = (instance.selectedDataList.Count == 0) ? 0 : instance.selectedDataList[0].uniqId;
			// Buddy bases use their own price calculation. Other bases use the material count and
			// whether the base is a sphere.
			this.inventoryUI.moneyUpdater.UpdateMoneyDisp((pool.IsBuddy) ? (FusionCalculator.CalcBuddyExpPrice(base_uniq_id, pool.ExpMaterialList.Count)) : (FusionCalculator.CalcExpPrice(base_uniq_id, pool.ExpMaterialList.Count, pool.IsSphere)));
			CardMgr card_mgr = CardMgr.instance;
			// The pool's base type chooses the info lookup and the exp inputs. The sphere and card
			// branches pass sphere ids with null buddy ids, and the buddy branch passes null
			// sphere ids with buddy ids. Only cards also get a fame preview.
			switch (pool.BaseType)
			{
				case CardFusionDataPool.BASE_TYPE.SPHERE:
					SphrInfo sphr_info = card_mgr.GetSphereInfo(base_uniq_id);
					this.inventoryUI.levelUpdater.UpdateLevelDisplay(sphr_info, FusionCalculator.CalcAddExp(pool.ExpMaterialArray.Select((CardInventorySettings.SelectedData in_data) => in_data.uniqId).ToArray(), pool.ExpMaterialArray.Select((CardInventorySettings.SelectedData in_data) => in_data.cardId).ToArray(), pool.ExpMaterialList.Select((CardInventorySettings.SelectedData in_data) => in_data.sphrId).ToArray(), null));
					break;
				case CardFusionDataPool.BASE_TYPE.BUDDY:
					BuddyInfo buddy_info = card_mgr.GetBuddyInfo(base_uniq_id);
					this.inventoryUI.levelUpdater.UpdateLevelDisplay(buddy_info, FusionCalculator.CalcAddExp(pool.ExpMaterialArray.Select((CardInventorySettings.SelectedData in_data) => in_data.uniqId).ToArray(), pool.ExpMaterialArray.Select((CardInventorySettings.SelectedData in_data) => in_data.cardId).ToArray(), null, pool.ExpMaterialList.Select((CardInventorySettings.SelectedData in_data) => in_data.buddyId).ToArray()));
					break;
				default:
					CardInfo card_info = card_mgr.GetCardInfoFromUniqID(base_uniq_id);
					this.inventoryUI.levelUpdater.UpdateLevelDisplay(card_info, FusionCalculator.CalcAddExp(pool.ExpMaterialArray.Select((CardInventorySettings.SelectedData in_data) => in_data.uniqId).ToArray(), pool.ExpMaterialArray.Select((CardInventorySettings.SelectedData in_data) => in_data.cardId).ToArray(), pool.ExpMaterialList.Select((CardInventorySettings.SelectedData in_data) => in_data.sphrId).ToArray(), null));
					List<CardInfo> material_infos = new List<CardInfo>();
					int i = 0;
					for (int count = pool.ExpMaterialArray.Length; i < count; i++)
					{
						// Entries with cardId 0 are skipped for fame. For example, three material
						// slots with one empty give two material infos.
						if (pool.ExpMaterialArray[i].cardId != 0)
						{
							CardInfo cardinfo = CardUtility.GetCardInfoFromID(pool.ExpMaterialArray[i].uniqId, pool.ExpMaterialArray[i].cardId, 0);
							material_infos.Add(cardinfo);
						}
					}
					this.inventoryUI.fameUpdater.UpdateFameDisplay(card_info, FusionCalculator.CalcAddFame(card_info, material_infos.ToArray()));
					break;
			}
			return;
		}

		/// <summary>
		/// The base switches buttons and refreshes the display first. This then hides price, level
		/// and fame in Warehouse and shows them in every other mode.
		/// </summary>
		public override void ChangeViewMode(InventoryViewMode in_view_mode)
		{
			base.ChangeViewMode(in_view_mode);
			switch (in_view_mode)
			{
				case InventoryViewMode.Warehouse:
					this.Close(this.inventoryUI.moneyObject);
					this.Close(this.inventoryUI.levelChangeObject);
					this.Close(this.inventoryUI.fameObject);
					break;
				default:
					this.Open(this.inventoryUI.moneyObject);
					this.Open(this.inventoryUI.levelChangeObject);
					this.Open(this.inventoryUI.fameObject);
					break;
			}
			return;
		}

		/// <summary>
		/// While picking an exp base, the material view and moving cards to the warehouse are off,
		/// but moving back to the inventory is still allowed.
		/// </summary>
		public override bool IsMaterialChangeable()
		{
			return false;
		}

		public override bool IsCardMoveToWarehouse()
		{
			return false;
		}

		/// <summary>
		/// One fixed text for every view mode, replacing the base's per-mode text.
		/// </summary>
		public override void SetInformationText(InventoryViewMode in_view_mode)
		{
			this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 0);
			return;
		}
	}


	/// <summary> 進化ベース選択 </summary>
	class EvoBaseSelectState : InventoryStateBase
	{
		public EvoBaseSelectState()
		{
		}

		public override void OpenUI(InventoryViewMode in_view_mode)
		{
            // In Warehouse the decision button and money display are not opened, matching
            // ChangeViewMode. The back button opens in every mode.
            if( in_view_mode != InventoryViewMode.Warehouse){
                this.Open(this.inventoryUI.decisionButton);
                this.Open(this.inventoryUI.moneyObject);
            }
			this.Open(this.inventoryUI.backButton);
			base.OpenUI(in_view_mode);
			return;
		}

		public override void CloseUI(InventoryViewMode in_view_mode)
		{
			// All three controls are closed whatever the mode, since Close skips any that were
			// never opened.
			this.Close(this.inventoryUI.decisionButton);
			this.Close(this.inventoryUI.backButton);
			this.Close(this.inventoryUI.moneyObject);
			base.CloseUI(in_view_mode);
		}

		public override void ChangeViewMode(InventoryViewMode in_view_mode)
		{
			// After the base switch, the decision button and money display are hidden in Warehouse
			// and shown elsewhere, the same rule OpenUI applies.
			base.ChangeViewMode(in_view_mode);
			switch (in_view_mode)
			{
				case InventoryViewMode.Warehouse:
					this.Close(this.inventoryUI.decisionButton);
					this.Close(this.inventoryUI.moneyObject);
					break;
				default:
					this.Open(this.inventoryUI.decisionButton);
					this.Open(this.inventoryUI.moneyObject);
					break;
			}
			return;
		}

		/// <summary>
		/// As in the exp base state, the material view and move-to-warehouse are off, while
		/// move-to-inventory stays on.
		/// </summary>
		public override bool IsMaterialChangeable()
		{
			return false;
		}

		public override bool IsCardMoveToWarehouse()
		{
			return false;
		}

		public override void SetInformationText(InventoryViewMode in_view_mode)
		{
			// Fixed text for every mode.
			this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 2);
			return;
		}
	}


	/// <summary> 強化素材選択 </summary>
	class MaterialSelectState : InventoryStateBase
	{
		public MaterialSelectState()
		{
		}

		/// <summary>
		/// Material choice adds the decision, back, money, level and fame controls before the base
		/// list and menu.
		/// </summary>
		public override void OpenUI(InventoryViewMode in_view_mode)
		{
			this.Open(this.inventoryUI.decisionButton);
			this.Open(this.inventoryUI.backButton);
			this.Open(this.inventoryUI.moneyObject);
			this.Open(this.inventoryUI.levelChangeObject);
			this.Open(this.inventoryUI.fameObject);
			base.OpenUI(in_view_mode);
			return;
		}

		public override void CloseUI(InventoryViewMode in_view_mode)
		{
			this.Close(this.inventoryUI.decisionButton);
			this.Close(this.inventoryUI.backButton);
			this.Close(this.inventoryUI.moneyObject);
			this.Close(this.inventoryUI.levelChangeObject);
			this.Close(this.inventoryUI.fameObject);
			base.CloseUI(in_view_mode);
		}

		public override void UpdateInventory(InventoryViewMode in_view_mode)
		{
			base.UpdateInventory(in_view_mode);
			CardFusionDataPool pool = CardFusionDataPool.instance;
			// Unlike the exp base state, the base id comes from the pool and the materials come
			// from the settings' current selection. The preview therefore follows what is being
			// picked now.
			long base_uniq_id = pool.ExpBaseUniqueID;
			CardInventorySettings instance = CardInventorySettings.instance;
			// The price uses the count of currently selected entries, and buddy bases use the
			// buddy price.
			this.inventoryUI.moneyUpdater.UpdateMoneyDisp((pool.IsBuddy) ? (FusionCalculator.CalcBuddyExpPrice(base_uniq_id, instance.selectedDataList.Count)) : (FusionCalculator.CalcExpPrice(base_uniq_id, instance.selectedDataList.Count, pool.IsSphere)));
			CardMgr card_mgr = CardMgr.instance;
			switch (pool.BaseType)
			{
				case CardFusionDataPool.BASE_TYPE.SPHERE:
					SphrInfo sphr_info = card_mgr.GetSphereInfo(base_uniq_id);
					// Sphere bases pass uniq, card and sphere id lists with no buddy ids, and
					// buddy bases pass all four lists. Card bases in the default branch pass only
					// uniq and card ids.
					this.inventoryUI.levelUpdater.UpdateLevelDisplay(sphr_info, FusionCalculator.CalcAddExp(instance.selectUniqIDList, instance.selectCardIDList, instance.selectSphereIDList, null));
					break;
				case CardFusionDataPool.BASE_TYPE.BUDDY:
					BuddyInfo buddy_info = card_mgr.GetBuddyInfo(base_uniq_id);
					this.inventoryUI.levelUpdater.UpdateLevelDisplay(buddy_info, FusionCalculator.CalcAddExp(instance.selectUniqIDList, instance.selectCardIDList, instance.selectSphereIDList, instance.selectBuddyIDList));
					break;
				default:
					CardInfo card_info = card_mgr.GetCardInfoFromUniqID(base_uniq_id);
					this.inventoryUI.levelUpdater.UpdateLevelDisplay(card_info, FusionCalculator.CalcAddExp(instance.selectUniqIDList, instance.selectCardIDList, null, null));
					List<CardInfo> material_infos = new List<CardInfo>();
					int i = 0;
					// Every selected entry becomes a CardInfo for the fame preview, with no cardId
					// filter here.
					for (int count = instance.selectedDataList.Count; i < count; i++)
					{
						CardInfo cardinfo = CardUtility.GetCardInfoFromID(instance.selectedDataList[i].uniqId, instance.selectedDataList[i].cardId, 0);
						material_infos.Add(cardinfo);
					}
					this.inventoryUI.fameUpdater.UpdateFameDisplay(card_info, FusionCalculator.CalcAddFame(card_info, material_infos.ToArray()));
					break;
			}
		}

		/// <summary>
		/// While choosing materials, there are no transfers between inventory and warehouse and no
		/// extension button.
		/// </summary>
		public override bool IsCardMoveToWarehouse()
		{
			return false;
		}

		public override bool IsCardMoveToInventory()
		{
			return false;
		}

		public override bool IsShowWarehouseExtensionButton()
		{
			return false;
		}

		public override bool IsCardSelectable()
		{
			CardFusionDataPool pool = CardFusionDataPool.instance;
			// Cards can be listed when a card base is chosen. With no base, they can be listed if
			// nothing is selected yet or the selection has neither sphere nor buddy material. For
			// example, no base with two card materials gives true, and no base with one sphere
			// material gives false.
			return (pool.IsCard && pool.ExpBaseUniqueID != 0L) || ((pool.ExpBaseUniqueID == 0L && pool.ExpMaterialArray.Length == 0) || (pool.ExpBaseUniqueID == 0L && pool.ExpMaterialArray.Length != 0 && !pool.hasSphereMaterial && !pool.hasBuddyMaterial));
		}

		public override bool IsMaterialChangeable()
		{
			CardFusionDataPool pool = CardFusionDataPool.instance;
			// When GameMgr exists and bit 128 of featureFlags is clear, the material view is
			// allowed if a base is set or nothing is chosen at all. Otherwise, including when
			// GameMgr is null, a sphere base disables it, and so does a selection holding sphere
			// material when no base is set.
			return (GameMgr.instance != null && (GameMgr.instance.featureFlags & 128) == 0) ? (pool.ExpBaseUniqueID != 0L) || ((pool.ExpBaseUniqueID == 0L && pool.ExpMaterialArray.Length == 0)) : ((!pool.IsSphere && pool.ExpBaseUniqueID != 0L) || ((pool.ExpBaseUniqueID == 0L && pool.ExpMaterialArray.Length == 0) || (pool.ExpBaseUniqueID == 0L && pool.ExpMaterialArray.Length != 0 && !pool.hasSphereMaterial)));
		}

		public override bool IsWarehouseSelectable()
		{
			CardFusionDataPool pool = CardFusionDataPool.instance;
			// Same expression as IsCardSelectable, so in this state the card and warehouse toggles
			// are always enabled together.
			return (pool.IsCard && pool.ExpBaseUniqueID != 0L) || ((pool.ExpBaseUniqueID == 0L && pool.ExpMaterialArray.Length == 0) || (pool.ExpBaseUniqueID == 0L && pool.ExpMaterialArray.Length != 0 && !pool.hasSphereMaterial && !pool.hasBuddyMaterial));
		}

		public override bool IsSphereSelectable()
		{
			CardFusionDataPool pool = CardFusionDataPool.instance;
			// Spheres can be listed with a sphere base, or when the selection holds sphere
			// material and no buddy material. The second term does not look at the base id.
			return (pool.IsSphere && pool.ExpBaseUniqueID != 0L) || (pool.ExpMaterialArray.Length != 0 && pool.hasSphereMaterial && !pool.hasBuddyMaterial);
		}

		public override bool IsBuddySelectable()
		{
			CardFusionDataPool pool = CardFusionDataPool.instance;
			// Mirror of the sphere rule, with buddy and sphere swapped.
			return (pool.IsBuddy && pool.ExpBaseUniqueID != 0L) || (pool.ExpMaterialArray.Length != 0 && !pool.hasSphereMaterial && pool.hasBuddyMaterial);
		}

		public override void SetInformationText(InventoryViewMode in_view_mode)
		{
			// Fixed text for every mode.
			this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 1);
			return;
		}
	}


	/// <summary> 強化素材選択:Sphere </summary>
	class SphrMaterialSelectState : MaterialSelectState
	{
		public SphrMaterialSelectState()
		{
		}

		public override void OpenUI(InventoryViewMode in_view_mode)
		{
			// Reuses the material state's controls, then closes the fame display just opened, so
			// it stays hidden for sphere materials.
			base.OpenUI(in_view_mode);
			this.Close(this.inventoryUI.fameObject);
		}
	}


	/// <summary> 進化素材選択 </summary>
	class EvoMaterialSelectState : InventoryStateBase
	{
		public EvoMaterialSelectState()
		{
		}

		public override void OpenUI(InventoryViewMode in_view_mode)
		{
			// Evolution material choice opens the decision, back and money controls, without level
			// or fame.
			this.Open(this.inventoryUI.decisionButton);
			this.Open(this.inventoryUI.backButton);
			this.Open(this.inventoryUI.moneyObject);
			base.OpenUI(in_view_mode);
		}

		public override void CloseUI(InventoryViewMode in_view_mode)
		{
			this.Close(this.inventoryUI.decisionButton);
			this.Close(this.inventoryUI.backButton);
			this.Close(this.inventoryUI.moneyObject);
			base.CloseUI(in_view_mode);
		}

		public override void SetInformationText(InventoryViewMode in_view_mode)
		{
			// Text priority is sphere, then buddy, then card, and the view mode is not consulted.
			// With a null pool, both predicates are false and the card text is used.
			if (this.IsSphereSelectable())
			{
				this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 17);
				return;
			}
			if (this.IsBuddySelectable())
			{
				this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 18);
				return;
			}
			this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 12);
		}

		/// <summary>
		/// Material view and both transfer directions are off while choosing evolution materials.
		/// </summary>
		public override bool IsMaterialChangeable()
		{
			return false;
		}

		public override bool IsCardMoveToWarehouse()
		{
			return false;
		}

		public override bool IsCardMoveToInventory()
		{
			return false;
		}

		/// <summary>
		/// These three follow only the pool's current base kind, and a null pool makes all three
		/// false.
		/// </summary>
		public override bool IsSphereSelectable()
		{
			CardFusionDataPool pool = CardFusionDataPool.instance;
			return pool != null && pool.IsSphere && true;
		}

		public override bool IsBuddySelectable()
		{
			CardFusionDataPool pool = CardFusionDataPool.instance;
			return pool != null && pool.IsBuddy && true;
		}

		public override bool IsCardSelectable()
		{
			CardFusionDataPool pool = CardFusionDataPool.instance;
			return pool != null && pool.IsCard && true;
		}

		public override bool IsWarehouseSelectable()
		{
			// The warehouse is allowed only when the base is neither sphere nor buddy, which
			// includes the null pool case.
			return this.IsSphereSelectable() == false && this.IsBuddySelectable() == false && true;
		}

		public override bool IsShowWarehouseExtensionButton()
		{
			// Together with the transfer predicates above, this keeps the base class from touching
			// any transfer button or the extension button in this state.
			return false;
		}
	}
}
