/*
 * Drives the battle UI for an opposing player shown as an enemy, adding a row of card slots and
 * scripted presentations to the Enemy base. initialize waits until the parts exist. It then
 * creates one card widget per link-card anchor asynchronously and binds the HP set and buddy group
 * to the member data from BattleParamMgr. Each direct* method loads a named script, fills the
 * shared values through setScriptorCommonValue plus its own values, and starts it; it returns null
 * if the script cannot be loaded. setSelectHand fills card slots in array order, setHandDirection
 * plays them, and resetHand, notifyTurnEnd and notifyRoomComeback clear or rebuild them from the
 * territory hold data.
 */
using System;
using UnityEngine;
using ui.common;
using btl = battle;

namespace ui.battle
{
	// EnemyArthurクラス.
	public class EnemyArthur : Enemy
	{
		// DirectFileのpath.
		protected static readonly string DIRECT_ENEMY_CARDPLAY_FILE_PATH = "enemy_cardplay";					// 敵カード発動.
		protected static readonly string DIRECT_ENEMY_BURST_GAGE_ADD_FILE_PATH = "enemy_burst_add";				// 敵バーストゲージ加算.
		
		// DirectFileのValueの名前.
		protected static readonly string DIRECT_MODEL_VALUE_NAME = "model";
		/// <summary>
		/// In setHandDirection this name is used as is. In directHoldStore a running index is
		/// appended, giving card_icon0, card_icon1 and so on.
		/// </summary>
		protected static readonly string DIRECT_CARD_ICON_VALUE_NAME = "card_icon";
		protected static readonly string DIRECT_IS_CARD_FIRST_PLAY_NAME = "is_card_first_play";
		protected static readonly string DIRECT_IS_HOLD_STORE_VALUE_NAME = "is_hold_store";
		/// <summary>
		/// Receives either 0 or hold_max, as computed in directHoldStore.
		/// </summary>
		protected static readonly string DIRECT_HOLD_LIMIT_NUM_VALUE_NAME = "hold_limit_num";
		
		[SerializeField]
		UI_InOutObject m_link_card_parent_obj;									// リンクカード親オブジェクト.
		[SerializeField]
		GameObject[] m_link_card_obj;											// リンクカードオブジェクト.
		/// <summary>
		/// Holds one entry per m_link_card_obj anchor. An entry stays null until its async creation
		/// finishes, or for good if creation fails, so every loop over this array skips nulls.
		/// </summary>
		EnemyArthurCard[] m_selectcards;										// セレクトカード.
		/// <summary>
		/// Counts the slots filled since the last resetHand. setHandDirection treats a value of
		/// exactly 1 as the first play. pass sets it to -1.
		/// </summary>
		int m_cardplay_num;														// カード発動数.
		protected ArthurPanelBuddyGroup m_buddy_group;							// バディー.
		private bool m_is_card_played;


		/// <summary>
		/// Becomes true when setSelectHand fills a slot or pass is called. initialize and resetHand
		/// clear it.
		/// </summary>
		public bool IsCardPlayed
		{
			get
			{
				return m_is_card_played;
			}
			private set
			{
				m_is_card_played = value;
			}
		}


		// カード選択可能な状態かどうか.
		public bool IsCardSelectable
		{
			get
			{
				// Card hover in EnemyArthurCard only arms the skill info panel while the link-card
				// panel is open.
				return m_link_card_parent_obj.IsOpened;
			}
		}


		// 初期化.
		public override bool initialize( BATTLE5_MEMBER_TYPE member_type , BATTLE5_MEMBER_TYPE parent_member_type , int enemy_id = 0 , System.Action end_cb = null )
		{
			// If the parts are not created yet, stores a callback that reruns initialize with the
			// same arguments and returns true at once. end_cb then runs only on that later pass.
			if( m_parts_create == false )
			{
				m_parts_create_cb = ( )=>
				{
					initialize( member_type , parent_member_type , enemy_id , end_cb );
				};
			}
			else
			{
				if( m_hpset == null )
				{
					// The HP set and the buddy group are both looked up on the first part.
					m_hpset = m_parts[ 0 ].GetComponent<EnemyHPSet>();
				}
				
				// Card widgets are created only on the first successful pass; later initialize
				// calls reuse them.
				if( m_selectcards == null )
				{
					m_selectcards = new EnemyArthurCard[ m_link_card_obj.Length ];
					for( int i = 0; i < m_selectcards.Length; i++ )
					{
						// Copies the loop index so each async callback writes to its own slot
						// rather than to the final value of i.
						int idx = i;
						UIMgr.create2DAsync( "Battle_EnArthurCard" , m_link_card_obj[ i ].transform , (GameObject card)=>{
					
							// A failed load leaves that slot null.
							if( card == null )
							{
								return;
							}
							
							m_selectcards[ idx ] = card.GetComponent<EnemyArthurCard>();
							if( m_selectcards[ idx ] != null )
							{
								m_selectcards[ idx ].initialize( this , idx );
								// Widgets start hidden and are shown only by card-play scripts or
								// other callers.
								m_selectcards[ idx ].gameObject.SetActive( false );
							}
						} , this );
					}
					m_link_card_parent_obj.SetAutoVisible( false );
				}
				
				release();
				
				IsCardPlayed = false;
				
				// If the manager or the member data is missing, returns false before the target,
				// HP set or buddy group are touched.
				m_member_data = (btl.BattleParamMgr.Instance != null)? btl.BattleParamMgr.Instance.getMemberData( member_type ):null;
				if( m_member_data == null )
				{
					return false;
				}
				
				m_member_type = member_type;
				setTargetGameObject( (m_member_data.target_transform != null)? m_member_data.target_transform.gameObject:null );

				if( m_hpset != null )
				{
					// Snaps the HP set to the top anchor's height, then shifts it by this member's
					// offset from the EnemySet layout table, indexed by enemy member index.
					Vector3 anchor_pos = Global.getAnchor( Global.ANCHOR.T ).transform.position;
					m_hpset.transform.position = new Vector3( m_hpset.transform.position.x , anchor_pos.y , m_hpset.transform.position.z );
					m_hpset.transform.localPosition = m_hpset.transform.localPosition + TMonoBehaviourSingleton<EnemySet>.I.uiposData.poss[ btl.BattleDefs.getEnemyMemberTypeIndex( member_type ) ].hpset;
					// Starts the gauge at the member's current HP against hp_max, with no trance
					// gauge.
					m_hpset.initialize( false , m_member_data.battle_param.hp , m_member_data.battle_param.hp_max.param , 1 ,ENEMY_TRANCE_GAUGE_STATE.NONE , 0 , string.Empty , 0 , this );
					m_hpset.setAttr( m_member_data.attr );
					m_hpset.setJob( m_member_data.arthur.user_data.job_type );
				}
				
				// Each Insert at index 0 pushes the earlier entries back. The search order
				// therefore becomes script/battle/3d/pvp/, then script/battle/3d/, then
				// script/battle/, ahead of any entries already there.
				m_head_path_list.Insert( 0 , "script/battle/" );
				m_head_path_list.Insert( 0 , "script/battle/3d/" );
				m_head_path_list.Insert( 0 , "script/battle/3d/pvp/" );
				
				m_buddy_group = m_parts[ 0 ].GetComponent<ArthurPanelBuddyGroup>();
				if( m_buddy_group != null )
				{
					m_buddy_group.initialize( member_type );
				}
				// SetBuddy is virtual, so subclasses can change the buddy setup that runs after
				// the group is initialized.
				SetBuddy();

				// end_cb runs only after a full, successful setup.
				if( end_cb != null )
				{
					end_cb();
				}
			}
			
			return true;
		}


		// ターゲットになる座標を取るメソッド.
		public override Vector3 getTargetPos()
		{
			// With no target object or no direction camera, only the revise offset is returned.
			// Otherwise the object's world position is projected into NGUI screen space, depth is
			// zeroed and the offset is added.
			if( m_obj == null || BattleDirectionMgr.Instance.getCamera() == null )
			{
				return getTargetRevisePos();
			}
			else
			{
				Vector3 targetpos = Global.convPos3DToNGUIScreen( BattleDirectionMgr.Instance.getCamera() , m_obj.transform.position );
				targetpos.z = 0.0f;
				return targetpos + getTargetRevisePos();
			}
		}
		


		// ターゲットの座標の修正分を取るメソッド.
		public override Vector3 getTargetRevisePos()
		{
			// Uses the second entry of the target data's position list as the offset, or zero when
			// there is no target data.
			return (m_status.target.target_data != null)? m_status.target.target_data.poss[ 1 ].pos : Vector3.zero;
		}


		// 表示している座標を取るメソッド.
		public override Vector3 getDispPos()
		{
			// The display position is the same as the target position.
			return getTargetPos();
		}


		// スクリプタにデバイスと実行シーケンスで共通で使う変数を保存するメソッド.
		public override void setScriptorCommonValue( ScriptorBase scriptor )
		{
			// If either the scriptor or the member data is missing, no values are written.
			if( scriptor == null )
			{
				return;
			}
			
			if( m_member_data == null )
			{
				return;
			}
			
			btl.CharaModel pmodel = global::PvPModelMgr.Instance.getPlayerModel( m_member_type );
			
			// This enemy is always reported as a 3D, non-boss entry.
			scriptor.setValue( DIRECT_IS_2D_VALUE_NAME , new ScriptorVariableInt( 0 ) );																						// 2Dの情報かどうか.
			scriptor.setValue( DIRECT_NAME_VALUE_NAME , new ScriptorVariableString( m_member_data.name ) );																		// 名前.
			scriptor.setValue( DIRECT_MEMBER_TYPE_VALUE_NAME , new ScriptorVariableInt( ( int )m_member_type ) );																// メンバーのタイプ.
			scriptor.setValue( DIRECT_ENEMY_VALUE_NAME , new ScriptorVariableGameObject( gameObject , false ) );																	// Enemy本体.
			scriptor.setValue( DIRECT_ENEMY_HPSET_VALUE_NAME , new ScriptorVariableGameObject( (m_hpset != null)? m_hpset.gameObject:null , false ) );									// EnemyのHPセットの入れ物.
			scriptor.setValue( DIRECT_ENEMY_IS_BOSS_VALUE_NAME , new ScriptorVariableInt( 0 ) );																				// Enemyがボスかどうか.
			scriptor.setValue( DIRECT_ENEMY_TARGET_POS_VALUE_NAME ,  new ScriptorVariableVector3( getTargetPos() ) );															// 自身の座標.
			scriptor.setValue( DIRECT_DISP_POS_VALUE_NAME ,  new ScriptorVariableVector3( getDispPos() ) );																		// 表示座標.
			
			// The model value is set only when the PvP model and its object both exist, so scripts
			// may find it absent.
			if( pmodel != null )
			{
				if( pmodel.ModelObject != null )
				{
					scriptor.setValue( DIRECT_MODEL_VALUE_NAME , new ScriptorVariableBattleModel( pmodel.ModelObject , false ) );											// モデル.
				}
			}
			
		}


		// 被ダメージを処理するメソッド.
		public override Scriptor directDamage( long damage , long hp , ATTR attr , int attr_rate , int critical , int target_count , int charge , BATTLE_DMG_TYPE dmg_type )
		{
			setDamage( damage , hp , attr , attr_rate , critical );
			
			// When the incoming HP is zero or below, the BREAK status flag is set before the
			// damage script runs. The bit and the mask are the same, so only that flag changes.
			if( hp <= 0 )
			{
				uint statedirect_flags_bit = Global.convValuesToFlags( Enemy.STATUS_STATE.BREAK );
				uint statedirect_flags_all = statedirect_flags_bit;
				Global.setFlags( ref m_status.statedirect_flags , statedirect_flags_bit , statedirect_flags_all );
			}
			
			Scriptor scriptor = null;
			// If the damage script fails to load, setDamage has still been applied and null is
			// returned.
			if( _loadScriptor( out scriptor , Enemy.DIRECT_ENEMY_DAMAGE_FILE_PATH ) == true )
			{
				setScriptorCommonValue( scriptor );
				scriptor.setValue( Enemy.DIRECT_TARGET_COUNT_VALUE_NAME, new ScriptorVariableInt( target_count ) );						// 対象となるプレイヤー数.
				scriptor.setValue( Enemy.DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableLong( damage ) );								// ダメージ.
				scriptor.setValue( Enemy.DIRECT_HP_VALUE_NAME, new ScriptorVariableLong( hp ) );										// 次のHP.
				scriptor.setValue( Enemy.DIRECT_ATTR_VALUE_NAME, new ScriptorVariableInt( ( int )attr ) );								// 有効属性.
				scriptor.setValue( Enemy.DIRECT_ATTR_RATE_VALUE_NAME, new ScriptorVariableInt( attr_rate ) );							// 有効属性のバフ値.
				scriptor.setValue( Enemy.DIRECT_CRITICAL_VALUE_NAME , new ScriptorVariableInt( critical ) );							// クリティカル判定.
				scriptor.setValue( Enemy.DIRECT_PHYSICS_VALUE_NAME , new ScriptorVariableInt( charge ) );								// フィジックス判定.
				scriptor.setValue( Enemy.DIRECT_DAMAGE_TYPE_VALUE_NAME , new ScriptorVariableInt( ( int )dmg_type ) );					// ダメージの種類.
				scriptor.start( false );
			}
			
			return scriptor;
		}


		// 保持のストアを行うメソッド.
		public override Scriptor directHoldStore()
		{
			Scriptor scriptor = null;
			if( _loadScriptor( out scriptor , Enemy.DIRECT_ENEMY_HOLD_STORE_FILE_PATH ) == true )
			{
				
				// Returns null without starting the already-loaded script when the member or its
				// arthur data is missing.
				btl.MemberData mdata = btl.BattleParamMgr.Instance.getMemberData( m_member_type );
				if( mdata == null || mdata.arthur == null )
				{
					return null;
				}
				
				// 仮の山札をセットアップ.
				m_territory_data.clear();
				// Rebuilds the local territory data from the member's remaining holds before the
				// script reads card state.
				for( int i = 0;i < mdata.arthur.territory_data.remaind_holds.Count;++i )
				{
					btl.TerritoryData.Hold hold = mdata.arthur.territory_data.remaind_holds[ i ];
					m_territory_data.setHold( hold.card_type , hold.sphr_slot , hold.append_card_index , true );
				}
				
				setScriptorCommonValue( scriptor );
				
				int cnt = 0;
				// Only cards with an active icon are sent, and cnt numbers them without gaps. For
				// example, if slot 0's icon is hidden and slot 1's is shown, slot 1 is sent as
				// card_icon0.
				for( int i = 0;i < m_selectcards.Length;++i )
				{
					EnemyArthurCard card = m_selectcards[ i ];
					if( card == null || card.Icon.gameObject.activeSelf == false )
					{
						continue;
					}
					
					// is_hold_storeN is 1 when a remaining hold with this card's type and slot
					// still exists.
					btl.TerritoryData.Hold hold = mdata.arthur.territory_data.getHoldRemaind( card.CardType , card.SphrSlot , 0 );
					scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME + cnt.ToString() , new ScriptorVariableGameObject( card.Icon.gameObject , false ) );											// カードアイコン.
					scriptor.setValue( DIRECT_IS_HOLD_STORE_VALUE_NAME + cnt.ToString() , new ScriptorVariableInt( ( hold != null )? 1 : 0 ) );														// 保持のストアかどうか.
					
					++cnt;
				}
				
				// 山に積まれているのが上限枚数を超えている場合は上限枚数を与えない.
				int holdlimitnum = 0;
				// Example: hold_max 3 with 4 holds stacked sends 3. With 3 holds, or with hold_max
				// 0, it sends 0.
				if( mdata.arthur.territory_data.hold_max > 0
				&&  mdata.arthur.territory_data.holds.Count > mdata.arthur.territory_data.hold_max )
				{
					holdlimitnum = mdata.arthur.territory_data.hold_max;
				}

				scriptor.setValue( DIRECT_HOLD_LIMIT_NUM_VALUE_NAME , new ScriptorVariableInt( holdlimitnum ) );																				// 保持の上限枚数.
				// The script's HoldStore signal calls notifySignalHoldStore, which refreshes the
				// hold UI.
				scriptor.AddSignalFunc( "HoldStore" , new ScriptorBase.SignalFunc( notifySignalHoldStore ) );
				scriptor.start( false );
			}
			return scriptor;
		}


		// 伏せのストアを行うメソッド.
		public override Scriptor directAppendHoldStore( bool is_dispmsg , string target_name , BATTLE5_CARD_TYPE card_type , int skill_id , int skill_lv , int power , int hold_turn , bool is_burst_skill )
		{
			Scriptor scriptor = null;
			if( _loadScriptor( out scriptor , Enemy.DIRECT_ENEMY_HOLD_STORE_APPENDCARD_FILE_PATH ) == true )
			{
				setScriptorCommonValue( scriptor );
				scriptor.setValue( Enemy.DIRECT_IS_DISPMSG_VALUE_NAME , new ScriptorVariableInt( is_dispmsg? 1:0 ) );						// メッセージを表示するかどうか.
				scriptor.setValue( Enemy.DIRECT_TARGET_NAME_VALUE_NAME , new ScriptorVariableString( target_name ) );						// ユーザー名.
				scriptor.setValue( Enemy.DIRECT_CARD_TYPE_VALUE_NAME , new ScriptorVariableInt( ( int )card_type ) );						// カードタイプ.
				scriptor.setValue( Enemy.DIRECT_SKILL_ID_VALUE_NAME , new ScriptorVariableInt( skill_id ) );								// スキルID.
				scriptor.setValue( Enemy.DIRECT_SKILL_LV_VALUE_NAME , new ScriptorVariableInt( skill_lv ) );								// スキルLv.
				scriptor.setValue( Enemy.DIRECT_POWER_VALUE_NAME , new ScriptorVariableInt( power ) );										// パワー.
				scriptor.setValue( Enemy.DIRECT_HOLD_TURN_VALUE_NAME , new ScriptorVariableInt( hold_turn ) );								// 保持するターン数.
				scriptor.setValue( Enemy.DIRECT_IS_BURST_SKILL_VALUE_NAME , new ScriptorVariableInt( is_burst_skill? 1:0 ) );				// バーストスキルカードかどうか.
				// Uses the same HoldStore signal as directHoldStore, so the hold UI refreshes
				// after appended cards too.
				scriptor.AddSignalFunc( "HoldStore" , new ScriptorBase.SignalFunc( notifySignalHoldStore ) );
				scriptor.start( false );
			}
			return scriptor;
		}


		// 保持の適用を行うメソッド.
		public override Scriptor directHoldRelease( bool is_dispmsg , string target_name , bool is_burst_skill )
		{
			Scriptor scriptor = null;
			if( _loadScriptor( out scriptor , Enemy.DIRECT_ENEMY_HOLD_RELEASE_FILE_PATH ) == true )
			{
				setScriptorCommonValue( scriptor );
				scriptor.setValue( Enemy.DIRECT_IS_DISPMSG_VALUE_NAME , new ScriptorVariableInt( is_dispmsg? 1:0 ) );						// メッセージを表示するかどうか.
				scriptor.setValue( Enemy.DIRECT_TARGET_NAME_VALUE_NAME , new ScriptorVariableString( target_name ) );						// ユーザー名.
				scriptor.setValue( Enemy.DIRECT_IS_BURST_SKILL_VALUE_NAME , new ScriptorVariableInt( is_burst_skill? 1:0 ) );				// バーストスキルカードかどうか.
				scriptor.start( false );
			}
			return scriptor;
		}

		// テンションの状態変更を行うメソッド.
		public override Scriptor directTranceStateChange( ENEMY_TRANCE_GAUGE_STATE new_state , int disp_state , int frame , int disp_frame )
		{
			// This enemy has no trance presentation, so callers always get null.
			return null;
		}
		
		// オーバーヒートのターン加算を行うメソッド.
		public override Scriptor directOverHeatTurnAdd( bool is_anime , string name_text , bool is_block , bool is_dead )
		{
			// Overheat turns have no presentation here either, so this always returns null.
			return null;
		}


		// 選択したカードを得る.
		public EnemyArthurCard getSelectCard( BATTLE5_CARD_TYPE t , BATTLE5_SPHR_SLOT slot )
		{
			// Returns the first card that matches both card type and sphere slot, or null if none
			// does.
			if( m_selectcards == null )
			{
				return null;
			}
			
			for( int i = 0;i < m_selectcards.Length;i++ )
			{
				EnemyArthurCard card = m_selectcards[ i ];
				if( card == null )
				{
					continue;
				}
				
				if( card.CardType == t && card.SphrSlot == slot )
				{
					return m_selectcards[ i ];
				}
			}
			
			return null;
		}
		
		// アクティブなカード数を取得する.
		public int getActiveCardNum()
		{
			// Counts slots that are both empty and active; filled or hidden slots are skipped. For
			// example, three active slots with one filled give 2.
			int no_use_card_num = 0;
			if( m_selectcards == null )
			{
				return no_use_card_num;
			}
			
			for( int i = 0;i < m_selectcards.Length;i++ )
			{
				EnemyArthurCard card = m_selectcards[ i ];
				if( card == null )
				{
					continue;
				}
				
				if( card.isEmpty() == false )
				{
					continue;
				}
				
				if( card.gameObject.activeSelf == false )
				{
					continue;
				}
				
				++no_use_card_num;
			}
			return no_use_card_num;
		}
		
		// 選択したカードの表示を更新する.
		public void updateCard( BATTLE5_CARD_TYPE t , BATTLE5_SPHR_SLOT slot )
		{
			if( m_selectcards == null )
			{
				return;
			}
			
			for( int i = 0;i < m_selectcards.Length;i++ )
			{
				EnemyArthurCard card = m_selectcards[ i ];
				if( card == null )
				{
					continue;
				}
				
				// Only the first matching card is refreshed, using setDataForBattle.
				if( card.CardType == t && card.SphrSlot == slot )
				{
					card.update();
					break;
				}
			}
		}
		
		/// <summary>
		/// Same search as updateCard, but refreshes through update2, which calls updateForBattle
		/// instead of setDataForBattle.
		/// </summary>
		public void updateCard2( BATTLE5_CARD_TYPE t , BATTLE5_SPHR_SLOT slot )
		{
			if( m_selectcards == null )
			{
				return;
			}
			
			for( int i = 0;i < m_selectcards.Length;i++ )
			{
				EnemyArthurCard card = m_selectcards[ i ];
				if( card == null )
				{
					continue;
				}
				
				if( card.CardType == t && card.SphrSlot == slot )
				{
					card.update2();
					break;
				}
			}
		}


		// 演出を行いながら手に持つメソッド.
		public Scriptor setHand( BATTLE5_CARD_TYPE card_type , BATTLE5_SPHR_SLOT sphr_slot )
		{
			// Returns null and plays nothing when no empty slot was found.
			EnemyArthurCard card = setSelectHand( card_type , sphr_slot );
			if( card == null )
			{
				return null;
			}
			
			return setHandDirection( card );
		}
		
		
		// カードスロットにセットするメソッド.
		public EnemyArthurCard setSelectHand( BATTLE5_CARD_TYPE card_type , BATTLE5_SPHR_SLOT sphr_slot )
		{
			EnemyArthurCard destcard = null;
			
			if( m_selectcards != null )
			{
				for( int i = 0;i < m_selectcards.Length;i++ )
				{
					EnemyArthurCard card = m_selectcards[ i ];
					if( card == null )
					{
						continue;
					}
					
					// Takes the first slot whose type and slot are both NONE. If all slots are
					// filled, nothing changes and null is returned.
					if( card.CardType == BATTLE5_CARD_TYPE.NONE && card.SphrSlot == BATTLE5_SPHR_SLOT.NONE )
					{
						destcard = card;
						card.setCardType( m_member_type , card_type , sphr_slot );
						break;
					}
				}
			}
			
			// The play count and flag change only when a slot was actually filled.
			if( destcard != null )
			{
				++m_cardplay_num;
				IsCardPlayed = true;
			}
			return destcard;
		}
		
		
		/// <summary>
		/// Replays the card-play presentation for every filled slot. Each call starts its own
		/// script, and all of them read the same current m_cardplay_num.
		/// </summary>
		public void selectHandDirection()
		{
			if( m_selectcards == null )
			{
				return;
			}
			for( int i = 0;i < m_selectcards.Length;i++ )
			{
				EnemyArthurCard card = m_selectcards[ i ];
				if( card == null )
				{
					continue;
				}
				if( card.CardType != BATTLE5_CARD_TYPE.NONE || card.SphrSlot != BATTLE5_SPHR_SLOT.NONE )
				{
					setHandDirection( card );
				}
			}
		}
		
		
		// カードスロットにセットしたカードを発動する演出を行うメソッド.
		private Scriptor setHandDirection( EnemyArthurCard card )
		{
			Scriptor scriptor = null;
			if( _loadScriptor( out scriptor , DIRECT_ENEMY_CARDPLAY_FILE_PATH ) == true )
			{
				// Hides the card widget before the script starts and hands it to the script as
				// card_icon.
				card.gameObject.SetActive( false );
				setScriptorCommonValue( scriptor );
				scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME , new ScriptorVariableGameObject( card.gameObject , false ) );						// カードアイコン.
				// Flags the first play only when exactly one card has been placed since the last
				// reset. A second card, or a card placed after pass (count goes from -1 to 0),
				// gives 0.
				scriptor.setValue( DIRECT_IS_CARD_FIRST_PLAY_NAME , new ScriptorVariableInt( ( m_cardplay_num == 1 )? 1 : 0 ) );					// 最初のカード発動かどうか.
				scriptor.start( false );
			}
			return scriptor;
		}


		// バーストスキルを発動するメソッド.
		public Scriptor directBurst( bool is_dispmsg , string target_name , bool is_burst_skill )
		{
			Scriptor scriptor = null;
			// Uses the enemy burst-gauge script, with the same message, name and burst flags as
			// directHoldRelease.
			if( _loadScriptor( out scriptor , DIRECT_ENEMY_BURST_GAGE_ADD_FILE_PATH ) == true )
			{
				setScriptorCommonValue( scriptor );
				scriptor.setValue( Enemy.DIRECT_IS_DISPMSG_VALUE_NAME , new ScriptorVariableInt( is_dispmsg? 1:0 ) );						// メッセージを表示するかどうか.
				scriptor.setValue( Enemy.DIRECT_TARGET_NAME_VALUE_NAME , new ScriptorVariableString( target_name ) );						// ユーザー名.
				scriptor.setValue( Enemy.DIRECT_IS_BURST_SKILL_VALUE_NAME , new ScriptorVariableInt( is_burst_skill? 1:0 ) );				// バーストスキルカードかどうか.
				scriptor.start( false );
			}
			return scriptor;
		}
		
		
		// カードの手札を初期化するメソッド.
		public void resetHand()
		{
			// Hides every widget and sets its type and slot back to NONE, which makes it available
			// to setSelectHand again.
			m_cardplay_num = 0;
			IsCardPlayed = false;
			
			if( m_selectcards != null )
			{
				for( int i = 0;i < m_selectcards.Length;i++ )
				{
					EnemyArthurCard card = m_selectcards[ i ];
					if( card == null )
					{
						continue;
					}
					
					card.gameObject.SetActive( false );
					card.setCardType( m_member_type , BATTLE5_CARD_TYPE.NONE , BATTLE5_SPHR_SLOT.NONE );
				}
			}
		}


		// パスを行いカード発動終了状態にするメソッド.
		public void pass()
		{
			// Clears the slots first and then overwrites the flags. The turn counts as played, and
			// with -1 the next placed card does not count as the first play.
			resetHand();
			IsCardPlayed = true;
			m_cardplay_num = -1;
		}


		// ターゲットのゲームオブジェを設定する.
		public void setTargetGameObject( GameObject obj )
		{
			m_obj = obj;
		}


		// リンクカードのセレクトボタンを押したに呼ばれるメソッド.
		public void notifySelectCardClick()
		{
			// Toggles the panel: closes it when open, otherwise opens it only if no open or close
			// animation is running.
			if( m_link_card_parent_obj.IsOpened == true )
			{
				m_link_card_parent_obj.Close();
			}
			else
			{
				if( m_link_card_parent_obj.isPlaying == false )
				{
					m_link_card_parent_obj.Open();
				}
			}
		}


		// 自分がアタックしたら呼ばれるメソッド.
		public void notifyUserAttack()
		{
			// Attacking closes an open link-card panel and leaves a closed one as is.
			if( m_link_card_parent_obj.IsOpened == true )
			{
				m_link_card_parent_obj.Close();
			}
		}


		// ターンエンドの時に呼ばれるメソッド.
		public override void notifyTurnEnd()
		{
			btl.MemberData mdata = btl.BattleParamMgr.Instance.getMemberData( m_member_type );
			if( mdata == null )
			{
				return;
			}
			
			if( m_selectcards == null )
			{
				return;
			}
			
			for( int i = 0;i < m_selectcards.Length;i++ )
			{
				EnemyArthurCard card = m_selectcards[ i ];
				if( card == null )
				{
					continue;
				}
				
				// Clears each slot whose type and slot pair no longer has a hold in the territory
				// data; cards still held stay.
				if( mdata.arthur.territory_data.isExistHold( card.CardType , card.SphrSlot , 0 ) == false )
				{
					card.gameObject.SetActive( false );
					
					card.setCardType( m_member_type , BATTLE5_CARD_TYPE.NONE , BATTLE5_SPHR_SLOT.NONE );
				}
			}
		}
		
		
		// 復帰した時に呼び出される.
		public override void notifyRoomComeback()
		{
			if( m_member_data == null )
			{
				return;
			}
			
			// 基底クラスの処理.
			base.notifyRoomComeback();
			
			// A member at zero HP or below is hidden, but the hand is still rebuilt below.
			if( m_status.hp <= 0 )
			{
				// 死亡判定.
				gameObject.SetActive( false );
			}
			
			// カード情報を初期化.
			resetHand();
			
			// 山に積んだカードからカードを選択する.
			int cnt = 0;
			// Refills slots in order from holds that have no remaining entry. Example: holds A, B,
			// C where only B is remaining gives slot 0 = A and slot 1 = C. Widgets stay hidden and
			// IsCardPlayed stays false.
			for( int i = 0;i < m_member_data.arthur.territory_data.holds.Count;i++ )
			{
				btl.TerritoryData.Hold hold = m_member_data.arthur.territory_data.holds[ i ];
				if( m_member_data.arthur.territory_data.isExistHoldRemaind( hold.card_type , hold.sphr_slot , 0 ) == true )
				{
					continue;
				}
				m_selectcards[ cnt ].setCardType( m_member_type , hold.card_type , hold.sphr_slot );
				++cnt;
			}
		}


		// ホールドストアが終わったら呼ばれるメソッド.
		public void notifySignalHoldStore( ScriptorBase scriptor )
		{
			updateHoldUI();
		}


		// シグナルを受け取って演出を行うメソッド.
		public override void notifySignalTranceStateChange( ScriptorBase scriptor )
		{

		}


		// バーストゲージを設定するメソッド.
		public void setBurstGauge( long gauge , bool is_anime = true )
		{
			// Does nothing without member data.
			btl.MemberData mdata = btl.BattleParamMgr.Instance.getMemberData( m_member_type );
			if( mdata == null )
			{
				return;
			}
			
			// Animation is forced off while this enemy's object is inactive.
			if( gameObject.activeSelf == false )
			{
				is_anime = false;
			}
			
			if( m_buddy_group != null )
			{
				m_buddy_group.setBurstGauge( gauge , is_anime );
			}
		}
		
		
		// バーストゲージを変化する状態を変えるメソッド.
		public void changeBurstGaugeState( USER_BURST_GAUGE_STATE burst_gauge_state )
		{
			// Does nothing without member data or a buddy group. The group is passed the member
			// data, not burst_gauge_state.
			btl.MemberData mdata = btl.BattleParamMgr.Instance.getMemberData( m_member_type );
			if( mdata == null )
			{
				return;
			}
			
			if( m_buddy_group != null )
			{
				m_buddy_group.changeBurstGaugeState( mdata );
			}
		}

		// バディーを設定.
		public virtual void SetBuddy()
		{
			if (m_buddy_group != null)
			{
				m_buddy_group.SetBuddy();
			}
		}

		/* ↓virtual. */

		// プレイヤーのプロテクトのエフェクトのfxs名を得るメソッド.
		protected override string getBarrierWaitFxName()
		{
			// Uses the shared BARRIERWAIT10 effect name from Enemy.
			return Enemy.BARRIERWAIT10_FX_NAME;
		}

	}


}
