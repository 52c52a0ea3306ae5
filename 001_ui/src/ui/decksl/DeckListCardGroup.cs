/*
 * Lays out one deck as a leader slot plus support slots, taken from cloned parts whose names end
 * in a slot number. It fills them from an own DeckInfo or a PartnerDeckInfo, in either Deck or
 * Support display. initialize counts down as each slot reports back, and until all have done so,
 * setArthurMatchIcon, setViewMode, setDeck, setPartnerDeck, getCardIconIndex, onClickIcon and
 * notifyScroll return without effect. Filling a deck takes the leader out of the card list and
 * shifts the rest into the support slots. It also sets the background and category sprites and the
 * rental toggle, then makes every card slot update its state against the deck. Icon clicks are
 * forwarded to the DeckSl scene.
 */
using System;
using System.Linq;
using UnityEngine;
using ui.common;
using proto;

namespace ui.decksl
{
	/// <summary>
	/// カードスロット繰り返しコントロール用.
	/// </summary>
	public class DeckListCardGroup : GroupClone
	{
		// ------------------------------------------------
		// enums

		/// <summary>
		/// カードスロット背景の種類.
		/// </summary>
		public enum BASE_TYPE : int
		{
			/// <summary>
			/// Values start at 1 because setBaseType writes the value as a two-digit sprite suffix:
			/// NORMAL gives 01 and NOT_FRIEND 02.
			/// </summary>
			NORMAL = 1,
			NOT_FRIEND,
		}

		/// <summary>
		/// Also written as a two-digit sprite suffix by setCategory: NONE 00, SUPPORT 01, MAIN 02.
		/// </summary>
		public enum CATEGORY : int
		{
			NONE,
			SUPPORT,
			MAIN
		}





		// ------------------------------------------------
		// SerializeFields

		[SerializeField]
		private UISprite			m_base_img				= null;			//!< カード背景.
		[SerializeField]
		private UISprite			m_deck_category_img		= null;			//!< "メイン/サポート"表記画像.
		[SerializeField]
		private GameObject			m_deck_name_edit_btn	= null;			//!< デッキ名編集ボタン.
		[SerializeField]
		private ToggleBase			m_rental_tgl			= null;	//!< 帰還クォーツ使用ボタン.

		private static readonly string CARDSLOT_PARTS_NAME = "CardSlot";

		/// <summary>
		/// LeaderSlot and SupportSlots refer to the same objects held in m_cardslots, with the
		/// leader at index 0.
		/// </summary>
		private DeckListCardSlot m_card_leader_slot = null;
		private DeckListCardSlot[] m_card_support_slot = null;

		private DeckListCardSlot[] m_cardslots = new DeckListCardSlot[ ( int ) Const.DECK_CARD_MAX ];
		/// <summary>
		/// -1 means initialize has not run; it is then set to the slot count and counts down to 0,
		/// and only 0 makes isInitialized true.
		/// </summary>
		private int m_init_wait_count = -1;

		// ------------------------------------------------
		// properties

		public GameObject DeckNameEditBtn
		{
			get { return m_deck_name_edit_btn; }
		}

		public ToggleBase RentalToggle
		{
			get { return m_rental_tgl; }
		}

		/// <summary>
		/// カードスロット配列.
		/// </summary>
		public DeckListCardSlot[] CardSlots
		{
			get { return m_cardslots; }
		}

		/// <summary>
		/// リーダーカードスロット.
		/// </summary>
		public DeckListCardSlot LeaderSlot
		{
			get { return m_card_leader_slot; }
			private set { m_card_leader_slot = value; }
		}

		/// <summary>
		/// 所持カードスロット配列.一つ目はリーダースロットであるため含まない.
		/// </summary>
		public DeckListCardSlot[] SupportSlots
		{
			get { return m_card_support_slot; }
			private set { m_card_support_slot = value; }
		}





		// ------------------------------------------------
		// public methods

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="a_cardgroup"></param>
		/// <param name="action"></param>
		public void initialize( DeckList a_cardgroup, System.Action action = null )
		{
			// Any value other than -1 means initialize already ran, so a second call does nothing
			// and its action is never invoked.
			if( m_init_wait_count != -1 ) {
				return;
			}

			createParts();

			for( int i = 0; i < m_parts.Length; ++i ) {
				GameObject parts = m_parts[ i ];
				if( parts == null ) {
					continue;
				}

				// The text after CardSlot in a part name gives the index, e.g. CardSlot3 lands in
				// m_cardslots[3], and a negative result skips the part; every index from 0 to
				// DECK_CARD_MAX - 1 needs such a part because the loops below use each entry.
				if( parts.name.Contains( CARDSLOT_PARTS_NAME ) ) {
					// 名前からインデックスを取得.
					var index = Global.parseInt( parts.name.Substring( CARDSLOT_PARTS_NAME.Length ), -1 );
					if( index < 0 ) {
						continue;
					}
					m_cardslots[ index ] = parts.GetComponent<DeckListCardSlot>();
				}
			}

			//　リーダーを取得.
			LeaderSlot = m_cardslots[ 0 ];

			//　サポートカードリストを取得.
			SupportSlots = new DeckListCardSlot[ Const.DECK_CARD_MAX - 1 ];
			for( int i = 0, l = Const.DECK_CARD_MAX - 1; i < l; ++i ) {
				// Support slot i is card slot i + 1, so the leader never appears among the
				// supports.
				SupportSlots[ i ] = m_cardslots[ i + 1 ];
			}

			// 初期化が終了するまでマイナスしていく.
			m_init_wait_count = m_cardslots.Length;

			// The count is set before any slot initializes, so a slot that calls back at once
			// still decrements from the full total.
			for( int i = 0; i < m_cardslots.Length; ++i ) {
				var slot = m_cardslots[ i ];
				// The action runs inside every slot's callback, so with N slots it fires N times
				// and isInitialized reads true only during the last call.
				slot.initialize_cb = () => {
					m_init_wait_count--;

					// 終了コールバックがあれば呼ぶ.
					if( action != null ) {
						action();
					}
				};
				slot.initialize( i, a_cardgroup, this );
			}
		}

		/// <summary>
		/// カード背景タイプ.
		/// </summary>
		/// <param name="type"></param>
		public void setBaseType( DeckListCardGroup.BASE_TYPE type )
		{
			// Keeps the current sprite name minus its last two characters and appends the type as
			// two digits, e.g. a name ending 01 with NOT_FRIEND ends 02 instead; the name needs at
			// least two characters.
			m_base_img.spriteName = string.Format( "{0}{1:d2}", m_base_img.spriteName.Substring( 0, m_base_img.spriteName.Length - 2 ), (int)type );
		}

		/// <summary>
		/// "メイン/サポート"表記タイプ.
		/// </summary>
		/// <param name="type"></param>
		public void setCategory( DeckListCardGroup.CATEGORY type )
		{
			m_deck_category_img.spriteName = string.Format( "{0}{1:d2}", m_deck_category_img.spriteName.Substring( 0, m_deck_category_img.spriteName.Length - 2 ), (int)type );
			// The suffix is rewritten even for NONE, but the image is then hidden.
			m_deck_category_img.gameObject.SetActive( type != CATEGORY.NONE && true );
		}

		/// <summary>
		/// アーサーマッチアイコン　表示・非表示
		/// </summary>
		/// <param name="is_visible">表示フラグ</param>
		/// <param name="arthurType">アーサーのタイプ</param>
		public void setArthurMatchIcon(bool is_visible, ARTHUR_TYPE arthurType)
		{
			if( !isInitialized() )
			{
				return;
			}

			LeaderSlot.setArthurMatchIcon( is_visible, arthurType );

			for( int i = 0; i < SupportSlots.Length; ++i )
			{
				SupportSlots[ i ].setArthurMatchIcon( is_visible, arthurType );
			}

			return;
		}

		/// <summary>
		/// スロットのビューモードの変更.
		/// </summary>
		/// <param name="mode"></param>
		public void setViewMode( CardIcon20_00.ViewMode mode )
		{
			if( !isInitialized() ) {
				return;
			}

			CardIcon20_00.ViewTarget target = CardIcon20_00.ViewTarget.Normal;
			// The Support target follows the scene's current display, not the type passed to
			// setDeck.
			if( TSceneBaseBehaviourSingleton<DeckSl>.Instance.Display == global::decksl.DISPLAY.Support )
			{
				target = CardIcon20_00.ViewTarget.Support;
			}

			LeaderSlot.setViewMode( target, mode );
			for( int i = 0; i < SupportSlots.Length; ++i ) {
				SupportSlots[ i ].setViewMode( target, mode );
			}
		}

		/// <summary>
		/// デッキ情報
		/// </summary>
		/// <param name="deck"></param>
		public void setDeck( DeckInfo deck, global::decksl.DISPLAY type, CardIcon20_00.ViewMode mode, bool is_blackout )
		{
			if( !isInitialized() ) {
				return;
			}

			switch( type )
			{
				// 通常デッキ.
				case global::decksl.DISPLAY.Deck:
					{
						setBaseType(DeckListCardGroup.BASE_TYPE.NORMAL);
						setCategory(DeckListCardGroup.CATEGORY.NONE);
						// アーサーが全て未開放の場合、通常デッキを表示しない.
						if( !DeckSl.Instance.IsUnlockArthur( DeckSl.Instance.SelectedArthurType ) || deck == null || deck.card_uniqid.Length == 0 ) {
							// A locked arthur, a null deck or an empty card list clears all slots
							// with unique id 0 and disables the toggle; the view mode is not
							// reapplied on this path.
							LeaderSlot.setDataFromUniqID( 0 );
							for( int i = 0; i < SupportSlots.Length; ++i ) {
								SupportSlots[ i ].setDataFromUniqID( 0 );
							}
							RentalToggle.SetSelectedFlagNotEvents(ToggleState.Disable);
						}
						else {
							// リーダー.
							long leaderid = deck.card_uniqid[ ( int ) deck.leader_card_idx ];
							LeaderSlot.setDataFromUniqID( leaderid );

							// サポートカード.
							var copy = deck.card_uniqid.ToList();
							// Removing the leader keeps the others in order: ids [a, b, c, d] with
							// leader index 2 give leader c and supports a, b, d, then 0 for any
							// remaining slots.
							copy.RemoveAt( ( int ) deck.leader_card_idx );// リーダーカード削除.
							long[] support_cardids = copy.ToArray();

							for( int i = 0; i < SupportSlots.Length; ++i ) {
								long support_cardid = i < support_cardids.Length ? support_cardids[ i ] : 0;
								SupportSlots[ i ].setDataFromUniqID( support_cardid );
							}

							setViewMode( mode );

							// A deck not marked rental gets a disabled toggle when blacked out,
							// when a card is not owned, or when two cards share a card id; a
							// rental deck shows it selected, otherwise it is unselected.
							if( deck.is_rental == 0 && ( is_blackout || !DeckChecker.HasCardOfAll( deck ) || DeckChecker.IsSameCardIDInCards( DeckUtility.GetDeckCardInfoArray( deck ) ) ) ) {
								RentalToggle.SetSelectedFlagNotEvents(ToggleState.Disable);
							} else if( deck.is_rental != 0 ) {
								RentalToggle.SetSelectedFlagNotEvents(ToggleState.Selected);
							} else {
								RentalToggle.SetSelectedFlagNotEvents(ToggleState.Unselected);
							}
						}

						// 帰還クォーツ使用.
						m_rental_tgl.gameObject.SetActive(true);
						DeckNameEditBtn.SetActive(true);

						// Slots are refreshed even without a deck, against a blank DeckInfo that
						// carries only the selected arthur type.
						var info = deck ?? new proto.DeckInfo() { arthur_type = ( sbyte ) TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedArthurType };
						for( int i = 0; i < CardSlots.Length; ++i ) {
							CardSlots[ i ].updateState( info, false );
						}
					}
					break;

				// サポートデッキ.
				case global::decksl.DISPLAY.Support:
					{
						setBaseType(DeckListCardGroup.BASE_TYPE.NOT_FRIEND);
						setCategory(DeckListCardGroup.CATEGORY.SUPPORT);
						// アーサーが全て未開放の場合、レンタルサポートを表示しない.
						if( !DeckSl.Instance.IsUnlockArthur( DeckSl.Instance.SelectedArthurType ) || deck == null || deck.support_card_uniqid.Length == 0 ) {
							// In the support display the leader is the first entry of
							// support_card_uniqid, and the toggle and name edit button are hidden
							// whatever the data.
							m_card_leader_slot.setDataFromUniqID( 0 );
							for( int i = 0; i < SupportSlots.Length; ++i ) {
								SupportSlots[ i ].setDataFromUniqID( 0 );
							}
						}
						else {
							// リーダー.
							long leaderid = deck.support_card_uniqid[ 0 ];
							LeaderSlot.setDataFromUniqID( leaderid );

							// サポートカード.
							var copy = deck.support_card_uniqid.ToList();
							copy.RemoveAt( 0 );// リーダーカード削除.
							long[] support_cardids = copy.ToArray();

							for( int i = 0; i < SupportSlots.Length; ++i ) {
								long support_cardid = i < support_cardids.Length ? support_cardids[ i ] : 0;
								SupportSlots[ i ].setDataFromUniqID( support_cardid );
							}

							setViewMode( mode );
						}
		
						// 帰還クォーツ使用.
						m_rental_tgl.gameObject.SetActive(false);
						DeckNameEditBtn.SetActive(false);

						var info = deck ?? new proto.DeckInfo() { arthur_type = ( sbyte ) TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedArthurType };
						for( int i = 0; i < CardSlots.Length; ++i ) {
							CardSlots[ i ].updateState( info, true );
						}
					}

					break;
			}
		}

		/// <summary>
		/// デッキ情報.
		/// </summary>
		/// <param name="deck"></param>
		public void setPartnerDeck( PartnerDeckInfo deck, global::decksl.DISPLAY type, CardIcon20_00.ViewMode mode, bool is_blackout )
		{
			if( !isInitialized() ) {
				return;
			}

			switch( type )
			{
				// 通常デッキ.
				case global::decksl.DISPLAY.Deck:
					{
						setBaseType( DeckListCardGroup.BASE_TYPE.NOT_FRIEND );
						setCategory( DeckListCardGroup.CATEGORY.MAIN );
						// Empty partner slots are cleared with null instead of unique id 0.
						if( !DeckSl.Instance.IsUnlockArthur( DeckSl.Instance.SelectedArthurType ) || deck == null || deck.deck.Length == 0 ) {
							m_card_leader_slot.setDataFromPartnerCardInfo( null );
							for( int i = 0; i < m_card_support_slot.Length; ++i ) {
								m_card_support_slot[ i ].setDataFromPartnerCardInfo( null );
							}
							RentalToggle.gameObject.SetActive(false);
							RentalToggle.SetSelectedFlagNotEvents(ToggleState.Disable);
						}
						else {
							// リーダー.
							m_card_leader_slot.setDataFromPartnerCardInfo( deck.deck[ ( int ) deck.leader_card_idx ] );

							// サポートカード.
							var copy = deck.deck.ToList();
							// Splits leader and supports by leader_card_idx as setDeck does,
							// padding with null.
							copy.RemoveAt( ( int ) deck.leader_card_idx );// リーダーカード削除.
							PartnerCardInfo[] support_cardids = copy.ToArray();

							for( int i = 0; i < m_card_support_slot.Length; ++i ) {
								PartnerCardInfo support_card = i < support_cardids.Length ? support_cardids[ i ] : null;
								m_card_support_slot[ i ].setDataFromPartnerCardInfo( support_card );
							}

							setViewMode( mode );

							// 帰還クォーツ使用.
							RentalToggle.gameObject.SetActive(false);

							// The toggle was just hidden, yet its state is still set: disabled
							// when blacked out, otherwise selected.
							if (is_blackout) {
								RentalToggle.SetSelectedFlagNotEvents(ToggleState.Disable);
							}
							else {
								RentalToggle.SetSelectedFlagNotEvents(ToggleState.Selected);
							}
						}
						var info = deck ?? new PartnerDeckInfo() { arthur_type = (sbyte)TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedArthurType };
						for( int i = 0; i < CardSlots.Length; ++i ) {
							CardSlots[ i ].updateState( info, false );
						}
					}
					break;

				// サポートデッキ.
				case global::decksl.DISPLAY.Support:
					{
						setBaseType( DeckListCardGroup.BASE_TYPE.NOT_FRIEND );
						setCategory( DeckListCardGroup.CATEGORY.SUPPORT );
						// This check also treats a null support_deck as empty.
						if( !DeckSl.Instance.IsUnlockArthur( DeckSl.Instance.SelectedArthurType ) || deck == null || deck.support_deck == null || deck.support_deck.Length == 0 ) {
							m_card_leader_slot.setDataFromPartnerCardInfo( null );
							for( int i = 0; i < m_card_support_slot.Length; ++i ) {
								m_card_support_slot[ i ].setDataFromPartnerCardInfo( null );
							}
						}
						else {
							// リーダー.
							m_card_leader_slot.setDataFromPartnerCardInfo( deck.support_deck[ 0 ] );

							// サポートカード.
							var copy = deck.support_deck.ToList();
							copy.RemoveAt( 0 );// リーダーカード削除.
							PartnerCardInfo[] support_cardids = copy.ToArray();

							for( int i = 0; i < m_card_support_slot.Length; ++i ) {
								PartnerCardInfo support_card = i < support_cardids.Length ? support_cardids[ i ] : null;
								m_card_support_slot[ i ].setDataFromPartnerCardInfo( support_card );
							}

							setViewMode( mode );
						}
		
						// 帰還クォーツ使用.
						RentalToggle.gameObject.SetActive(false);

						var info = deck ?? new PartnerDeckInfo() { arthur_type = (sbyte)TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedArthurType };
						for( int i = 0; i < CardSlots.Length; ++i ) {
							CardSlots[ i ].updateState( info, true );
						}
					}
					break;
			}
		}

		/// <summary>
		/// キャラクターアントが持つスロット番号、-1で「無し」を返す
		/// </summary>
		/// <param name="slot">CardIcon</param>
		public int getCardIconIndex( CardIcon20_00 slot )
		{
			int retval = -1;

			if( !isInitialized() ) {
				return retval;
			}

			// Only support slots are searched, so the result is a position in SupportSlots: 0 is
			// the slot right after the leader, and the leader's icon gives -1 like an unknown
			// icon.
			for( int i = 0; i < m_card_support_slot.Length; ++i ) {
				var cardIcon = m_card_support_slot[ i ];
				if( cardIcon.card_icon == null ) {
					continue;
				}

				if( slot == cardIcon.card_icon ) {
					retval = i;
					break;
				}
			}
	
			return retval;
		}

		/// <summary>
		/// GroupCard が初期化済みか.
		/// </summary>
		/// <returns></returns>
		public new bool isInitialized()
		{
			// -1 before initialize and any positive count while slots are pending both read false.
			return m_init_wait_count == 0 && true;
		}

		/// <summary>
		/// カードスロット配列、リーダーカードIconのフィルタ.
		/// </summary>
		public void setColorFilter( bool is_enable )
		{
			// No initialization check here, and the leader is covered because m_cardslots is
			// walked directly.
			foreach (var slot in m_cardslots)
			{
				slot.setColorFilter( is_enable );
			}
		}

		/// <summary>
		/// カードIconとして表示されている場合はパネルを開く、照合には Unique ではなく Cardid を使用する.
		/// </summary>
		/// <param name="slot"></param>
		public void onClickIcon( DeckListCardSlot slot )
		{
			if( !isInitialized() ) {
				return;
			}

			// Clicks are dropped while scene input is off, while the card info window has not
			// finished closing, or while an HTTP request is in progress.
			if( !TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsInputEnable ) {
				return;
			}

			if( !ui.cardinfo.CardInfoWindow.Instance.isCloseEnd() ) {
				return;
			}

			if( TSingleton<HttpMgr>.instance.isBusy() ) {
				return;
			}

			TSceneBaseBehaviourSingleton<DeckSl>.Instance.OnCardSlotClick( slot );

			// The sound plays only for a click that passed every check.
			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
		}





		// ------------------------------------------------
		// protected methods

		public void notifyScroll()
		{
			if( !isInitialized() ) {
				return;
			}

			m_card_leader_slot.notifyScroll();
			for( int i = 0; i < m_card_support_slot.Length; i++ ) {
				m_card_support_slot[ i ].notifyScroll();
			}
		}
	}
}
