/*
 * Shows a row's spheres in a fixed array of DeckSlSphereList slots and routes their taps.
 * initialize gives each slot its position as its index, with onClickSphere for short taps and
 * onPressSphere for long presses, then marks the group ready and runs the optional callback. Slots
 * are filled either from one DeckInfo handed to every slot or from parallel id and level arrays,
 * slot by slot. A long press opens sphere details through Deck when that scene exists, otherwise
 * through SphrInfoScene; when that view closes after opening an own-deck sphere, the filled slots
 * are refreshed.
 */
using UnityEngine;

namespace ui.decksl {
	/// <summary>
	/// デッキスフィアグループ
	/// </summary>
	public class DeckListSphereGroup : INSMonoBehaviour {
		[SerializeField]
		private DeckSlSphereList[] m_list = null;		//!< デッキスフィアリスト

		//===========================================================
		// class members.
		//===========================================================
		private bool m_initialized = false;

		/**
		* @brief 初期化
		*/
		public void initialize( DeckList list, System.Action initializeCompleteCallback = null ){
			for( int i = 0; i < m_list.Length; i++ ){
				// Slot position i is the index later passed to onClickSphere and onPressSphere.
				m_list[i].initialize( list, i, new System.Action<int>( onClickSphere ), new System.Action<int>( onPressSphere ) );
			}

			m_initialized = true;
			if( initializeCompleteCallback != null ){
				initializeCompleteCallback();
			}
		}

		/*
		 *	setdata -> deckinfo
		 */
		public void setData( proto.DeckInfo deckInfo, ui.common.CardIcon20_00.ViewMode viewMode, bool isRepeat ){
			setVisible( true );
			for( int i = 0; i < m_list.Length; i++ ){
				// Every slot receives the whole DeckInfo.
				m_list[i].setData( deckInfo, viewMode, isRepeat );
			}
		}

		/*
		 *	setData -> other
		 */
		public void setData( int[] ids, int[] lvs, ui.common.CardIcon20_00.ViewMode viewMode, bool isRepeat ){
			setVisible( true );
			for( int i = 0; i < m_list.Length; i++ ){
				// Stops at whichever is shorter, the slots or ids, and lvs must be at least as
				// long as ids. Slots past the end of ids are not updated, though setVisible has
				// already shown them.
				if( ids.Length <= i ){
					break;
				}
				m_list[i].setData( ids[i], lvs[i], viewMode, isRepeat );
			}
		}

		/*
		 * 表示設定
		 */
		 public void setVisible( bool isVisible ){
		 	for( int i = 0; i < m_list.Length; i++ ){
		 		m_list[i].gameObject.SetActive( isVisible );
		 	}
		 }

		/*
		 * 初期化状態の取得.
		 */
		 public bool isInitialized(){
		 	return ( m_initialized == true ) && ( true );
		 }

		/**
		* @brief カラーフィルタの設定.
		* @param isFilter : カラーフィルタするかのフラグ.
		*/
		public void setColorFilter( bool isFilter ){
			for( int i = 0; i < m_list.Length; i++ ){
				m_list[i].setColorFilter( isFilter );
			}
		}

		/*
		 * @brief notifyScroll
		 */
		public void notifyScroll(){
			for( int i = 0; i < m_list.Length; i++ ){
				m_list[i].notifyScroll();
			}
		}

		/*
		 * #437 短い時間だけ押下でデッキ編集を開く
		 */
		private void onClickSphere( int idx ){
			// The tapped index is not used: any short tap opens deck editing when a Deck scene
			// exists.
			Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00, 1.0f );
			if( TSceneBaseBehaviourSingleton<Deck>.instance != null ){
				TSceneBaseBehaviourSingleton<Deck>.instance.OnEdit();
			}
		}

		/*
		 * @brief スフィア詳細用開放時のコールバック
		 */
		private void onCloseSphereInfo()
		{
			// Unsubscribes first, so the handler runs once for each Open that added it.
			TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.onClose -= onCloseSphereInfo;

			DeckSl deckSl = TSceneBaseBehaviourSingleton<DeckSl>.instance;
			// Reads the current selection again rather than the deck shown at open time, and
			// refreshes only slots with a non-zero uniqid; sphr_uniqid must not be longer than
			// m_list.
			proto.DeckInfo deckinfo = TSingleton<CardMgr>.instance.GetDeckInfo((sbyte)deckSl.SelectedArthurType, (sbyte)deckSl.SelectedDeckIndex);

			for (var i = 0 ; i < deckinfo.sphr_uniqid.Length ; ++i )
			{
				if (deckinfo.sphr_uniqid[i] != 0)
					m_list[i].UpdateSphereData();
			}
		}

		/*
		 * #437 長い時間だけ押下でスフィア情報を開く
		 */
		private void onPressSphere( int idx ){
			if( TSceneBaseBehaviourSingleton<Deck>.instance != null ){
				TSceneBaseBehaviourSingleton<Deck>.instance.OnOpenSphereInfo( idx );
			}
			else{
				DeckSl deckSl = TSceneBaseBehaviourSingleton<DeckSl>.instance;
				// DeckSelect and MyDeckView read the player's own deck from CardMgr; any other
				// open type is treated as a partner deck.
				if( global::decksl.DeckSlDefs.isOpenType( global::decksl.OpenType.DeckSelect ) || global::decksl.DeckSlDefs.isOpenType( global::decksl.OpenType.MyDeckView ) ){
					// デッキ選択
					proto.DeckInfo deckinfo = TSingleton<CardMgr>.instance.GetDeckInfo( ( sbyte )deckSl.SelectedArthurType, ( sbyte )deckSl.SelectedDeckIndex );
					if( deckinfo != null && deckinfo.sphr_uniqid != null && idx < deckinfo.sphr_uniqid.Length ){
						long uniqid = deckinfo.sphr_uniqid[idx];
						// A slot whose uniqid is 0 opens nothing.
						if( uniqid != 0 ){
							TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.Open( uniqid );
							TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.onClose += onCloseSphereInfo;
						}
					}
				}
				else{
					// パートナーデッキ
					proto.PartnerDeckInfo partner_deck_info = deckSl.getPartnerDeckInfo( deckSl.SelectedArthurType, deckSl.SelectedDeckIndex );
					if( partner_deck_info != null && partner_deck_info.sphrs != null && idx < partner_deck_info.sphrs.Length ){
						proto.DeckSphrInfo partner_sphere_info = partner_deck_info.sphrs[ idx ];
						// Partner spheres open from the info record itself and register no close
						// handler, so no refresh follows.
						if( partner_sphere_info.sphrid != 0 ){
							TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.Open( partner_sphere_info );
						}
					}
				}
			}
		}
	}
}
