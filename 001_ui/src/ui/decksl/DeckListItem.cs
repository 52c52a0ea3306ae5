/*
 * Renders one row of the deck list from static arrays that every row shares (Decks, PartnerDecks,
 * DeckNames and the view flags), which the screen sets before rows refresh. Start initialises the
 * card, buddy and sphere groups with updateItem as their completion callback. updateItem then
 * picks the group to show from the DeckSl Display mode, hands the row to updateMyDeck or
 * updatePartnerDeck, and applies the deck-limit warning. Update drives the match icon and mirrors
 * the name editor into the shared inputText, which OnSubmitName checks before sending a rename;
 * the reply comes back through a handler added to CardMgr.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ui.decksl {
	/// <summary>
	/// One row of the deck list. Shows the deck at position index as cards, companions or spheres
	/// depending on the DeckSl display mode, and greys itself out when the deck breaks an event's
	/// deck limits.
	/// </summary>
	public class DeckListItem : ui.common.DynamicListItem {
		//===========================================================
		// serialize members.
		//===========================================================
		[SerializeField]
		private Color m_warningFilterColor = Color.gray;
		[SerializeField]
		private UIInput m_deckNameEdit = null;
		[SerializeField]
		private UILabel m_deckNameLabel = null;
		[SerializeField]
		private UISprite m_selectIcon = null;
		[SerializeField]
		private DeckListCardGroup m_cardGroup = null;
		[SerializeField]
		private DeckListBuddyGroup m_buddyGroup = null;
		[SerializeField]
		private DeckListSphereGroup m_sphereGroup = null;
		[SerializeField]
		private DeckList m_parentList = null;
		[SerializeField]
		private GameObject m_warningPlate = null;
		[SerializeField]
		private WidgetChildColorChange m_warningFilterColorTarget = null;

		//===========================================================
		// class members.
		//===========================================================
		private bool m_isPress;
		/// <summary>
		/// Set once the edit field has been seeded with the label text; OnSubmitName clears it so
		/// the next selection seeds the field again.
		/// </summary>
		private bool m_isInputEdit;
		/// <summary>
		/// Result of the last deck-limit check in updateItem; while it is true, OnEditBtnClik
		/// ignores the edit button.
		/// </summary>
		private bool m_isWarning;
		/// <summary>
		/// Static, so one handler set serves every row: it gets the row index and whether the
		/// rental toggle is now selected, and a false return makes OnChangeRental put the toggle
		/// back.
		/// </summary>
		public static event Func<int, bool, bool> OnChangeRentalFunc;

		// プロパティ引き継ぎ用
		public static proto.DeckInfo[] Decks { private get; set; }
		/// <summary>
		/// Read only while DeckSl.IsPartnerDeckView is true, and indexed by row index like Decks.
		/// </summary>
		public static proto.PartnerDeckInfo[] PartnerDecks { private get; set; }
		/// <summary>
		/// Shared by all rows: Update writes the selected editor's text here each frame,
		/// OnSubmitName sends a rename only when the submitted name equals it, and then empties it.
		/// </summary>
		public static string inputText;
		public static bool IsReadOnly { get; set; }
		public static ui.common.CardIcon20_00.ViewMode ViewMode { get; set; }
		/// <summary>
		/// Indexed by row index; the two update methods bound-check it, but OnEditBtnClik,
		/// OnSubmitName and OnCardDeckNameSet index it directly, so it must cover the row.
		/// </summary>
		public static string[] DeckNames { get; set; }

		/**
		* @brief Start
		*/
		protected void Start(){
			// updateItem returns false until all three groups report isInitialized, so only a
			// callback that runs after the last group is ready draws the row.
			m_cardGroup.initialize( m_parentList, () => { updateItem(); } );
			// Rental toggle changes from the card group go to OnChangeRental, which may reverse
			// them.
			m_cardGroup.RentalToggle.OnStateChangedFunc += OnChangeRental;
			m_buddyGroup.initialize( m_parentList, () => { updateItem(); } );
			m_sphereGroup.initialize( m_parentList, () => { updateItem(); } );
		}

		/**
		* @brief Update
		*/
		private void Update() {
			// While the list scrolls or this row is held down, the match icon stays hidden. Only
			// the row resting exactly at the list's ItemIndex shows it.
			if ( !m_parentList.isScrollStop() || m_isPress ) {
				m_cardGroup.setArthurMatchIcon( false, TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType );
			} else {
				// スクロール停止したアイテムのちょうどな位置の時のみマッチアースのアイコンを表示する.
				// その他のアイテムは常にアイコン非表示.
				if ( index != m_parentList.ItemIndex) {
					m_cardGroup.setArthurMatchIcon( false, TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType );
					return;
				} else {
					m_cardGroup.setArthurMatchIcon( true, TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType );
				}
			}

			//長押しで選択を外してしまう対策。
			if (m_isPress && !TSingleton<InputMgr>.instance.isPress()) {
				m_isPress = false;
			}

			// On the first selected frame with CardMgr idle, the field is loaded from the label;
			// after that, every frame copies its value into inputText.
			if (m_deckNameEdit.selected) {
				if (!m_isInputEdit && !TSingleton<CardMgr>.instance.is_busy) {
					m_deckNameEdit.value = m_deckNameLabel.text;
					m_isInputEdit = true;
				}
				inputText = m_deckNameEdit.value;
			}
		}

		/**
		* @brief updateItem
		*/
		protected override bool updateItem(){
			if( !m_cardGroup.isInitialized() || !m_sphereGroup.isInitialized() || !m_buddyGroup.isInitialized() ) {
				return false;
			}

			if( TSceneBaseBehaviourSingleton<DeckSl>.instance == null ){
				return false;
			}

			// Deck and Support share the card group; a Display value outside these cases leaves
			// every group's active state as it was.
			global::decksl.DISPLAY display = TSceneBaseBehaviourSingleton<DeckSl>.instance.Display;
			switch( display ){
				case global::decksl.DISPLAY.Deck:
				case global::decksl.DISPLAY.Support:
					m_cardGroup.gameObject.SetActive( true );
					m_buddyGroup.gameObject.SetActive( false );
					m_sphereGroup.gameObject.SetActive( false );
					break;

				case global::decksl.DISPLAY.Buddy:
					m_cardGroup.gameObject.SetActive( false );
					m_buddyGroup.gameObject.SetActive( true );
					m_sphereGroup.gameObject.SetActive( false );
					break;

				case global::decksl.DISPLAY.Sphere:
					m_cardGroup.gameObject.SetActive( false );
					m_buddyGroup.gameObject.SetActive( false );
					m_sphereGroup.gameObject.SetActive( true );
					break;
			}

			// The select icon marks the copy destination: it shows only when Deck has valid copy
			// data whose arthur_type is the selected type and whose deck_index is this row.
			m_selectIcon.gameObject.SetActive( false );
			if( TSceneBaseBehaviourSingleton<Deck>.instance != null ){
				if( TSceneBaseBehaviourSingleton<Deck>.instance.CopyDestData.isValid() ){
					if( TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType == TSceneBaseBehaviourSingleton<Deck>.instance.CopyDestData.arthur_type ){
						if( index == TSceneBaseBehaviourSingleton<Deck>.instance.CopyDestData.deck_index ){
							m_selectIcon.gameObject.SetActive( true );
						}
					}
				}
			}

			// The filter an earlier row left is cleared before the row's data sets its own.
			m_cardGroup.setColorFilter( true );
			m_buddyGroup.setColorFilter( true );
			m_sphereGroup.setColorFilter( true );
			bool result = false;
			// Both paths return true once they have drawn, so result is false only from the early
			// exits above.
			if( TSceneBaseBehaviourSingleton<DeckSl>.instance.IsPartnerDeckView ){
				result = updatePartnerDeck();
			}
			else{
				result = updateMyDeck();
			}

			// 2016.9.7 制限情報をもとにカード一覧の再描画.
			// チーム限定戦において制限情報があるが、モンスター不足の場合は
			// ボタン押せない様にグレーアウトする対策.
			bool isWarningDeck = false;
			// The check runs only with a TeamBtMgr present and DeckSl opened as DeckSelect or
			// MyDeckView; otherwise isWarningDeck stays false and the plate is hidden.
			if( TSingleton<TeamBtMgr>.instance != null){
				int quest_id = TSingleton<TeamBtMgr>.instance.mbossIdSelect;
				if( TSceneBaseBehaviourSingleton<DeckSl>.instance.CurrentOpenType == global::decksl.OpenType.DeckSelect
				|| TSceneBaseBehaviourSingleton<DeckSl>.instance.CurrentOpenType == global::decksl.OpenType.MyDeckView)
				{
					// Here index is used with no length check, unlike updateMyDeck, so Decks must be at
					// least as long as the list.
					if ( TSingleton<TeamBtMgr>.instance.isDeckLimitBoss( quest_id ) && Decks != null && Decks[index] != null ) {
						proto.DeckInfo deck_info = Decks[index];

						// アースを含めてモンスターが足りていない場合が制限NGなのでモンスターが足りているかを確認する.
						int card_index = -1;
						// card_index becomes the first slot whose uniqid is 0, or stays -1 when
						// every slot is filled, and only a full deck is checked against the limit
						// info. For uniqids {5, 7, 0, 9} the loop stops at 2, so the deck is not
						// flagged.
						for( int i = 0; i < deck_info.card_uniqid.Length; ++i ) {
							if ( deck_info.card_uniqid[i] == 0 ) {
								card_index = i;
								break;
							}
						}
						if ( card_index < 0 ) {
							ARTHUR_TYPE arthur_type = TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType;
							isWarningDeck = TSingleton<TeamBtMgr>.instance.isWarningDeckForDeckLimitInfo( quest_id, arthur_type, index );
						}

						switch( display ){
							case global::decksl.DISPLAY.Deck:
							case global::decksl.DISPLAY.Support:
								// The group filters are only greyed for limit-boss quests. Other
								// rows keep the cleared filter set above.
								m_cardGroup.setColorFilter( !isWarningDeck );
								break;

							case global::decksl.DISPLAY.Buddy:
								m_buddyGroup.setColorFilter( !isWarningDeck );
								break;

							case global::decksl.DISPLAY.Sphere:
								m_sphereGroup.setColorFilter( !isWarningDeck );
								break;
						}
					}
				}
			}
			// The plate and the color target are set on every refresh, so a row does not keep the
			// warning of the deck it showed before.
			m_isWarning = isWarningDeck;
			m_warningPlate.SetActive( isWarningDeck );
			m_warningFilterColorTarget.color = isWarningDeck ? m_warningFilterColor : Color.white;
			m_warningFilterColorTarget.updateWidgetList( true, false );

			return result;
		}

		/**
		*  自分のデッキ表示更新
		*/
		protected bool updateMyDeck(){
			global::decksl.DISPLAY display = TSceneBaseBehaviourSingleton<DeckSl>.instance.Display;
			proto.DeckInfo deck_info = null;
			// Rows past the end of Decks get a null deck_info, which is still passed on to the
			// battle plugin and to the groups.
			if( Decks != null && index < Decks.Length ){
				deck_info = Decks[index];
			}

			// デッキ名表示更新
			m_deckNameLabel.text = string.Empty;
			if( DeckNames != null && index < DeckNames.Length ){
				m_deckNameLabel.text = DeckNames[index];
			}

			if (TSingleton<global::battle.BattlePluginMgr>.instance != null)
			{
				// Only the row at the list's ItemIndex pushes its deck to the battle plugin, so
				// the plugin holds the deck of that row.
				if (index == m_parentList.ItemIndex)
				{
					TSingleton<global::battle.BattlePluginMgr>.instance.UserSetForSetPlayerDeck(deck_info);
				}
			}

			switch( display ){
				case global::decksl.DISPLAY.Deck:
				case global::decksl.DISPLAY.Support:
					m_cardGroup.setDeck( deck_info, display, ViewMode, IsReadOnly );
					break;

				case global::decksl.DISPLAY.Buddy:
					m_buddyGroup.setData( deck_info, ViewMode, true );
					// Buddy and Sphere views hide the card group's name edit button here; in the
					// Deck and Support views it is left to setDeck.
					m_cardGroup.DeckNameEditBtn.SetActive( false );
					break;

				case global::decksl.DISPLAY.Sphere:
					m_sphereGroup.setData( deck_info, ViewMode, true );
					m_cardGroup.DeckNameEditBtn.SetActive( false );
					break;
			}

			return true;
		}

		/**
		*  パートナーデッキ表示更新
		*/
		protected bool updatePartnerDeck(){
			global::decksl.DISPLAY display = TSceneBaseBehaviourSingleton<DeckSl>.instance.Display;
			proto.PartnerDeckInfo partner_deck_info = null;

			// デッキ名表示更新
			m_deckNameLabel.text = string.Format( StrTable.getString( StrTable.MAIN_ID.DECK, 0, ( int )TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType-1 ), string.Empty );
			if( PartnerDecks != null && PartnerDecks.Length > index ){
				partner_deck_info = PartnerDecks[index];
			}
			if( DeckNames != null && index < DeckNames.Length ){
				m_deckNameLabel.text = DeckNames[index];
			}

			//パートナーデッキは召喚石表示しない
			m_cardGroup.DeckNameEditBtn.SetActive( false );

			if (TSingleton<global::battle.BattlePluginMgr>.instance != null)
			{
				if (index == m_parentList.ItemIndex)
				{
					TSingleton<global::battle.BattlePluginMgr>.instance.UserSetForSetPartnerDeck(partner_deck_info);
				}
			}

			switch( display ){
				case global::decksl.DISPLAY.Deck:
				case global::decksl.DISPLAY.Support:
					m_cardGroup.setPartnerDeck( partner_deck_info, display, ViewMode, IsReadOnly );
					break;

				case global::decksl.DISPLAY.Buddy:
					// Ids and levels default to empty arrays when there is no partner deck or
					// buddy list, so setData receives zero items.
					int[] buddy_ids = new int[]{ };
					int[] buddy_lvs = new int[]{ };
					if( partner_deck_info != null && partner_deck_info.buddys != null ){
						// Both arrays are projected from the same list in the same order, so index
						// i of each describes the same buddy.
						buddy_ids = partner_deck_info.buddys.Select( a => a.buddyid ).ToArray();
						buddy_lvs = partner_deck_info.buddys.Select( b => (int)b.lv ).ToArray();
					}
					m_buddyGroup.setData( ( partner_deck_info != null ) ? buddy_ids : new int[]{}, ( partner_deck_info != null ) ? buddy_lvs : new int[]{}, ViewMode, true );
					break;

				case global::decksl.DISPLAY.Sphere:
					int[] sphere_ids = new int[]{};
					int[] sphere_lvs = new int[]{};
					if( partner_deck_info != null && partner_deck_info.sphrs != null ){
						// As with buddies, the arrays stay parallel: three sphrs give two arrays
						// of length 3, and the group fills its first three slots.
						sphere_ids = partner_deck_info.sphrs.Select( a => a.sphrid ).ToArray();
						sphere_lvs = partner_deck_info.sphrs.Select( b => b.lv ).ToArray();
					}
					m_sphereGroup.setData( ( partner_deck_info != null ) ? sphere_ids : new int[]{}, ( partner_deck_info != null ) ? sphere_lvs : new int[]{}, ViewMode, true );
					break;
			}

			return true;
		}

		/*
		 * @brief カード詳細用情報
		 */
		public proto.CardInfo GetCardInfo( ui.common.CardIcon20_00 cardIcon ){
			// A slot of -1 returns null before any deck lookup.
			int CardIdx = m_cardGroup.getCardIconIndex( cardIcon );
			if( CardIdx == -1 ){
				return null;
			}

			// Only own-deck data is read; a partner view leaves Decks null, so it and missing entries
			// give no info.
			if( Decks == null || index >= Decks.Length || Decks[index] == null ){
				return null;
			}
			// The slot index selects the unique id in this row's deck, and CardMgr resolves it to
			// card data.
			return TSingleton<CardMgr>.instance.GetCardInfoFromUniqID( Decks[index].card_uniqid[CardIdx] );
        }

		/// <summary>
		/// In DeckEdit the registered handler decides: when it returns false, the toggle is set
		/// back through SetSelectedFlagNotEvents, and with no handler the change stands. Outside
		/// DeckEdit an unselected toggle is forced back to selected, so there it cannot be turned
		/// off.
		/// </summary>
		public void OnChangeRental(ui.common.ToggleBase toggle)
		{
			if (global::decksl.DeckSlDefs.isOpenType(global::decksl.OpenType.DeckEdit))
			{
				if (OnChangeRentalFunc != null && !OnChangeRentalFunc(index, toggle.selectedState == ui.common.ToggleState.Selected))
				{
					if (toggle.selectedState == ui.common.ToggleState.Unselected)
						toggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Selected);
					else
						toggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);
				}

				return;
			}


			if (toggle.selectedState == ui.common.ToggleState.Unselected)
				toggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Selected);
		}

		private void OnEditBtnClik()
		{
			if (m_isWarning)
			{
				return;
			}

			// 名前の編集期間をせき止める処理.
			long unlockflag = TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag;
			ARTHUR_TYPE arthurType = TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType;

			// クライアントのロック or
			// 解放条件の未達成
			if ((unlockflag & ((long)(1 << ((int)arthurType - 1)))) == 0 ||
				 (unlockflag & 32768L) == 0)
			{
				// Reached when the flag lacks the bit for the selected type (1 << (type - 1), so
				// type 3 tests the value 4) or lacks the 32768 bit.
				m_deckNameEdit.selected = false;

				// error dialog
				string s = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(s, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR, 1.0f);
				return;
			}
			// The field is filled with the stored name before it is selected; Update then mirrors
			// it into inputText.
			m_deckNameEdit.value = DeckNames[index];
			m_deckNameEdit.selected = true;
			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
		}

		/// <summary>
		/// Runs when CardMgr reports the rename result, and res_code 0 counts as success. The
		/// shared name changes only if the renamed arthur type is still selected. The name is then
		/// written into the DeckInfo captured at send time, or Deck rebuilds its deck info when
		/// none was captured. Whatever the result, the row redraws through updateMyDeck.
		/// </summary>
		private void OnCardDeckNameSet(proto.CardDeckNameSetReceiveData receiveData, proto.CommonReceiveData commonData, NameEditInfo nameEditInfo)
		{
			if (commonData.res_code == 0)
			{
				// 表示を更新
				if (nameEditInfo.ArthurType == TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType)
				{
					DeckNames[nameEditInfo.Index] = nameEditInfo.Name;
					m_deckNameLabel.text = DeckNames[index];
				}

				if (nameEditInfo.DeckInfo != null)
				{
					nameEditInfo.DeckInfo.name = nameEditInfo.Name;
				}
				else if (TSceneBaseBehaviourSingleton<Deck>.instance != null)
				{
					TSceneBaseBehaviourSingleton<Deck>.instance.CreateDeckInfo();
				}

				// レスポンス成功したら、情報も更新しておく
				if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
				{
					TSceneBaseBehaviourSingleton<DeckSl>.instance.SetDeckName(nameEditInfo.ArthurType, nameEditInfo.Index, nameEditInfo.Name);
					TSceneBaseBehaviourSingleton<DeckSl>.instance.UpdateArthurDeckList(TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType);
				}
				m_deckNameEdit.value = "";
			}

			updateMyDeck();
		}

		/// <summary>
		/// Snapshot of one rename request, captured by the handler that OnSubmitName registers, so
		/// the reply is applied to what was sent rather than to whatever is selected when it
		/// arrives.
		/// </summary>
		private class NameEditInfo
		{
			public NameEditInfo(ARTHUR_TYPE arthurType, int index, string name, proto.DeckInfo deckInfo)
			{
				ArthurType = arthurType;
				Index = index;
				Name = name;
				DeckInfo = deckInfo;
			}
			private ARTHUR_TYPE m_arthurType;
			public ARTHUR_TYPE ArthurType { get { return m_arthurType; } set { m_arthurType = value; } }
			private int m_index;
			public int Index { get { return m_index; } set { m_index = value; } }
			private string m_name;
			public string Name { get { return m_name; } set { m_name = value; } }
			private proto.DeckInfo m_deckInfo;
			public proto.DeckInfo DeckInfo { get { return m_deckInfo; } set { m_deckInfo = value; } }
		};

		/// <summary>
		/// A rename is sent only when the name differs from the stored one, equals inputText, and
		/// CardMgr is idle; otherwise the label and editor fall back to the stored name. The deck's
		/// idx is sent when Decks has an entry, else the row index. The reply handler is added only
		/// when CardMgr accepts the send. If Decks does not cover the row, nothing is sent or reset
		/// except the shared state below.
		/// </summary>
		private void OnSubmitName(string name)
		{
			if (DeckNames[index] != name && DeckListItem.inputText == name && !TSingleton<CardMgr>.instance.is_busy)
			{
				if (Decks != null && index < Decks.Length)
				{
					if (TSingleton<CardMgr>.instance.CardDeckNameSetSend(TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType, Decks[index] != null ? Decks[index].idx : index, name))
					{
						proto.DeckInfo deckInfo = Decks[index];
						NameEditInfo nameEditInfo = new NameEditInfo(TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType, index, name, deckInfo);
						TSingleton<CardMgr>.instance.OnCardDeckNameSetFunc += (receiveData, commonData) => { OnCardDeckNameSet(receiveData, commonData, nameEditInfo); };
					}
				}
			}
			else
			{
				m_deckNameLabel.text = DeckNames[index];
				m_deckNameEdit.value = string.Empty;
			}
			DeckListItem.inputText = string.Empty;
			m_isInputEdit = false;
		}

		/**
		* @brief notifyPress
		*/
		public override void notifyPress( bool _ ){
			m_isPress = true;
		}

		/**
		* @brief notifyRelease
		*/
		public override void notifyRelease( bool _ ){
			m_isPress = false;
		}

		/*
		 * @brief notifyScroll
		 */
		public override void notifyScroll()
		{
			// Scroll notifications reach all three groups, including the hidden ones.
			base.notifyScroll();
			// スクロールNotify
			m_cardGroup.notifyScroll();
			m_buddyGroup.notifyScroll();
			m_sphereGroup.notifyScroll();
		}
	}
}
