/*
 * Holds the battle state of one combatant slot: paired stat values, buff lists, a game-over flag,
 * and either a player-side Arthur or an Enemy sub-object. initialize chooses which sub-object to
 * create from the battle mode and member type, and clear resets the contents for reuse without
 * dropping those sub-objects. Phase notifications enter through MemberData, are skipped when no
 * Arthur exists, and Arthur fans them out to its hands, territory and card-buff data. Enemy keeps
 * a drop list in which items are marked direct as soon as they are added, while other rewards are
 * marked direct only when endDropDataDirect matches them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace battle
{
	//---------------------------------------------------------------------
	/**
	*/
	//---------------------------------------------------------------------
	public class MemberData
	{
		/// <summary>
		/// Current hp is a single value, while every other stat is a PARAM pair of a battle value
		/// and a base value.
		/// </summary>
		public struct BATTLE_PARAM
		{
			/// <summary>
			/// isDead compares this current value against hp_max.param, and no setter in this
			/// struct writes it except clear.
			/// </summary>
			public long hp;

			/// <summary>
			/// When hp_max.param is 0 or less, isDead treats the member as not taking part and
			/// never reports it dead.
			/// </summary>
			public PARAM hp_max;
			public PARAM atkp;
			public PARAM limit_atkp;
			public PARAM intp;
			public PARAM limit_intp;
			public PARAM mndp;
			public PARAM limit_mndp;
			public PARAM def;
			public PARAM mdef;

			public struct PARAM
			{
				/// <summary>
				/// param is written by setBattle and setLimitBattle, and base_param is written by
				/// setBase and setLimitBase.
				/// </summary>
				public long param;
				public long base_param;

				//-------------------------------------------------------------
				/**
				*/
				//-------------------------------------------------------------
				public void clear()
				{
					param = 0;
					base_param = 0;
				}

				/// <summary>
				/// Copies both halves of the pair; passing by ref avoids copying the source struct
				/// as an argument.
				/// </summary>
				public void set(ref PARAM src)
				{
					param = src.param;
					base_param = src.base_param;
				}
			}

			/// <summary>
			/// Zeroes hp and every PARAM pair, leaving both halves of each pair at 0.
			/// </summary>
			public void clear()
			{
				hp = 0;
				hp_max.clear();
				atkp.clear();
				limit_atkp.clear();
				intp.clear();
				limit_intp.clear();
				mndp.clear();
				limit_mndp.clear();
				def.clear();
				mdef.clear();
			}

			//-----------------------------------------------------------------
			/**
			*/
			//-----------------------------------------------------------------
			public void set(ref BATTLE_PARAM src)
			{
				// hp is not copied, so the destination keeps its own current hp and only the stat
				// pairs follow the source.
				hp_max.set(ref src.hp_max);
				atkp.set(ref src.atkp);
				limit_atkp.set(ref src.limit_atkp);
				intp.set(ref src.intp);
				limit_intp.set(ref src.limit_intp);
				mndp.set(ref src.mndp);
				limit_mndp.set(ref src.limit_mndp);
				def.set(ref src.def);
				mdef.set(ref src.mdef);
			}

			//-----------------------------------------------------------------
			/**
			*/
			//-----------------------------------------------------------------
			public void set(long hp, long atkp, long intp, long mndp, long def, long mdef, long limit_atkp, long limit_intp, long limit_mndp)
			{
				// Writes each value into both halves, so afterwards param equals base_param for
				// every stat; for example set(500, 40, …) gives hp_max.base_param = 500 and
				// hp_max.param = 500 while hp stays unchanged.
				setBase(hp, atkp, intp, mndp, def, mdef);
				setBattle(hp, atkp, intp, mndp, def, mdef);
				setLimitBase(limit_atkp, limit_intp, limit_mndp);
				setLimitBattle(limit_atkp, limit_intp, limit_mndp);
			}

			/// <summary>
			/// The hp argument fills hp_max, not the current hp field.
			/// </summary>
			public void setBase(long hp, long atkp, long intp, long mndp, long def, long mdef)
			{
				hp_max.base_param = hp;
				this.atkp.base_param = atkp;
				this.intp.base_param = intp;
				this.mndp.base_param = mndp;
				this.def.base_param = def;
				this.mdef.base_param = mdef;
			}

			/// <summary>
			/// As in setBase, hp goes into hp_max.param, which is the value isDead checks.
			/// </summary>
			public void setBattle(long hp, long atkp, long intp, long mndp, long def, long mdef)
			{
				hp_max.param = hp;
				this.atkp.param = atkp;
				this.intp.param = intp;
				this.mndp.param = mndp;
				this.def.param = def;
				this.mdef.param = mdef;
			}

			/// <summary>
			/// The limit pairs are written only here, in setLimitBattle, by clear and by the ref
			/// copy.
			/// </summary>
			public void setLimitBase(long atkp, long intp, long mndp)
			{
				limit_atkp.base_param = atkp;
				limit_intp.base_param = intp;
				limit_mndp.base_param = mndp;
			}

			public void setLimitBattle(long atkp, long intp, long mndp)
			{
				limit_atkp.param = atkp;
				limit_intp.param = intp;
				limit_mndp.param = mndp;
			}
		}

		//---------------------------------------------------------------------
		/**
		*/
		//---------------------------------------------------------------------
		public class Arthur
		{
			/// <summary>
			/// isSelf compares user_data.userid with the logged-in user's id; clear resets the id
			/// to -1.
			/// </summary>
			public UserData user_data;
			public DeckData deck_data = new DeckData();
			public HandsData hands_data = new HandsData();
			public TerritoryData territory_data = new TerritoryData();
			/// <summary>
			/// PLAYLOG is a struct held by value, so its methods act on this field directly.
			/// </summary>
			public PLAYLOG playlog;
			public BuddyChangeModelCsvData buddymodel_csvdata = null;
			public bool is_can_burst;
			public USER_BURST_GAUGE_STATE burst_state;
			public int burst_gauge;

			public CardBuffData cardbuff_data = new CardBuffData();

			public struct PLAYLOG
			{
				// ログ公開のターン数
				public int total_turn;
				// 公開済みターン数
				public int play_turn;
				// 次に公開する手数
				public int play_num;
				//結果ターン(True:勝利、False:敗北)
				public bool result;

				//-------------------------------------------------------------
				/**
				*/
				//-------------------------------------------------------------
				public void clear()
				{
					total_turn = 0;
					play_turn = 0;
					play_num = 0;
					// result is reset to true, the victory value, rather than to false.
					result = true;
				}

				//-------------------------------------------------------------
				/**
				*/
				//-------------------------------------------------------------
				public bool isHavePlayLog()
				{
					// True once at least one turn of the log has been published.
					return play_turn >= 1;
				}

				//-------------------------------------------------------------
				/**
				*/
				//-------------------------------------------------------------
				public bool isPlayPlayLog()
				{
					// True when some turns are published and the published count has reached
					// total_turn; for example total_turn 3 and play_turn 3 give true, and
					// play_turn 0 gives false even when total_turn is 0.
					return isHavePlayLog() && total_turn <= play_turn;
				}

				//-------------------------------------------------------------
				/**
				*/
				//-------------------------------------------------------------
				public bool isTurnPlayed()
				{
					return play_num > 0;
				}

				//-------------------------------------------------------------
				/**
				*/
				//-------------------------------------------------------------
				public bool isTurnFirstPlay()
				{
					return play_num == 1;
				}

				//-------------------------------------------------------------
				/**
				*/
				//-------------------------------------------------------------
				public void notifyTurnEnd()
				{
					// Only the per-turn play count and the result are reset; total_turn and
					// play_turn carry over to the next turn.
					play_num = 0;
					result = true;
				}
			}

			//-----------------------------------------------------------------
			/**
			*/
			//-----------------------------------------------------------------
			public Arthur()
			{
				// Field initializers have already created all three objects, so hands and
				// territory can be handed references to each other before either is initialized;
				// deck_data is initialized first because both receive it.
				deck_data.initialize();
				hands_data.initialize(deck_data, territory_data);
				territory_data.initialize(deck_data, hands_data);
				playlog.clear();
				burst_gauge = 0;
			}

			public void clear()
			{
				// user_data is replaced wholesale, and userid is then set to -1.
				user_data = default(UserData);
				user_data.userid = -1;
				deck_data.clear();
				hands_data.clear();
				territory_data.clear();
				playlog.clear();
				buddymodel_csvdata = null;
				is_can_burst = false;
				burst_state = USER_BURST_GAUGE_STATE.NONE;
				burst_gauge = 0;
				cardbuff_data.Clear();
			}

			public void battleEnd()
			{
				// Only hands and territory receive the battle-end call; card buffs and the play
				// log are left as they are.
				hands_data.battleEnd();
				territory_data.battleEnd();
			}

			//-----------------------------------------------------------------
			/**
			*/
			//-----------------------------------------------------------------
			public void notifyUserPhase()
			{
				hands_data.notifyUserPhase();
				territory_data.notifyUserPhase();
				cardbuff_data.notifyUserPhase();
			}

			public void notifyInputStart()
			{
				hands_data.notifyInputStart();
			}

			public void notifyCardPlayPlan()
			{
				hands_data.notifyCardPlayPlan();
			}

			public void notifyTurnEnd()
			{
				hands_data.notifyTurnEnd();
				territory_data.notifyTurnEnd();
				//　ログ進める
				playlog.notifyTurnEnd();
			}

			//-----------------------------------------------------------------
			/**
			*/
			//-----------------------------------------------------------------
			public void notifyGameOver()
			{
				hands_data.notifyGameOver();
				territory_data.notifyGameOver();
			}

			public void execSkill( BATTLE5_CARD_TYPE used_card_type, BATTLE5_SPHR_SLOT sphr_slot, int member_idx )
			{
				hands_data.execSkill(used_card_type, sphr_slot);
				territory_data.execSkill(used_card_type, sphr_slot, member_idx);
			}

			public bool isSelf()
			{
				// If the GameMgr instance or its user_info is missing, the method returns true, so
				// every member counts as self in that case.
				proto.UserInfo myuserinfo = null;
				if( TSingleton<GameMgr>.Instance != null ) {
					myuserinfo = TSingleton<GameMgr>.Instance.user_info;
				}
				if( myuserinfo != null ) {
					return myuserinfo.userid == user_data.userid;
				}
				else{
					return true;
				}
			}

			//-------------------------------------------
			// アーサーの (独自追加分)
			// BuddyModel用のバーストモデル切り替え用チェック
			//-------------------------------------------
			public bool isBurstChangeModel()
			{
				// Without csv data the check is false; otherwise it is true when the data is
				// enabled or the costume id is 0 or -1.
				if( buddymodel_csvdata == null ){ return false; }
				return ( buddymodel_csvdata.enable ||
								user_data.costume_id == 0 || user_data.costume_id == -1 );
			}
			public bool isBurst()
			{
				return burst_state == USER_BURST_GAUGE_STATE.BURST;
			}
			public bool isUseBurstSkill()
			{
				// Needs both the burst state and ownership by the local user, so an opponent in
				// burst returns false.
				return isBurst() && isSelf();
			}
			public bool isUseBurstGauge()
			{
				// Burst state alone is not enough; a gauge of 0 returns false.
				return isBurst() && burst_gauge > 0;
			}
			public bool isSetBuddy()
			{
				// The null guard covers deck_data being cleared to null from outside, since the
				// constructor always creates it.
				return deck_data != null && deck_data.isSetBuddy();
			}
			//-------------------------------------------
		}

		//---------------------------------------------------------------------
		/**
		*/
		//---------------------------------------------------------------------
		public class Enemy
		{
			//-----------------------------------------------------------------
			// 
			// ■ドロップ数の仕様変更に兆い、now_reward_numとnow_reward_totalは排除
			//    drop_data_listと、リストごとのis_directを見るようにします。
			// 
			//-----------------------------------------------------------------
			public BATTLE5_MEMBER_TYPE	member_type;
			/// <summary>
			/// isParent reads this field, but getParentMemberType derives its answer from
			/// battle_data instead, so the two can disagree.
			/// </summary>
			public BATTLE5_MEMBER_TYPE	parent_member_type;
			public List<BATTLE5_MEMBER_TYPE> child_member_type_list = new List<BATTLE5_MEMBER_TYPE>();
			public bool					is_boss;
			/// <summary>
			/// A bar count of 1 is the default, and clear restores it.
			/// </summary>
			public int					hp_bar_num = 1;
			public int					trance_gauge_limit;
			public int					over_heat_gauge_limit;
			public int					over_heat_turn;
			public bool					is_valid_dead_bit;
			public List<DropData>		drop_data_list = new List<DropData>();
			public EnemyBattleData		battle_data = new EnemyBattleData();
			public int					tribal_id;

			//-----------------------------------------------------------------
			/**
			*/
			//-----------------------------------------------------------------
			public Enemy()
			{
				battle_data.initialize();
			}

			public void clear()
			{
				// member_type is not reset here, so the slot keeps its identity across clears.
				battle_data.clear();
				parent_member_type = BATTLE5_MEMBER_TYPE.NONE;
				child_member_type_list.Clear();
				is_boss = false;
				hp_bar_num = 1;
				trance_gauge_limit = 0;
				over_heat_gauge_limit = 0;
				over_heat_turn = 0;
				is_valid_dead_bit = false;
				drop_data_list.Clear();
				tribal_id = 0;
			}

			public BATTLE5_MEMBER_TYPE getParentMemberType()
			{
				if(battle_data==null){ return BATTLE5_MEMBER_TYPE.NONE;	}	// 例外処理の心得だい！すまねぇ、おまじないだよ
	
				// A parent_idx of 0 or a negative value means there is no parent.
				if(battle_data.data.parent_idx<=0){ return BATTLE5_MEMBER_TYPE.NONE; }
	
				// parent_idx is 1-based with 0 or less meaning no parent, so subtracting one maps
				// parent_idx 1 to ENEMY1 and parent_idx 3 to ENEMY1 + 2.
				int idx = battle_data.data.parent_idx-1;
				return ( BATTLE5_MEMBER_TYPE.ENEMY1 + idx );
			}	// getParentMemberType

			
			// 流石に、enum引数とint引数の合わせ技を推奨する関数ってのはやめて欲しい
			public void addDropData(REWARD_TYPE type, int reward_typeid, int num)
			{
				// Card types reject only an id of exactly 0, so a negative card id passes, while
				// items reject any id of 0 or less; all other types skip the id check.
				Dbg.LogBattle("■addDropData: "+type+" reward_typeid="+reward_typeid+" num="+num);
				switch(type)
				{
					case REWARD_TYPE.CARD:
					case REWARD_TYPE.CARD_STACK:
					{
						if(reward_typeid == 0){ return; }
					}
					break;
					case REWARD_TYPE.ITEM:
					{
						if(reward_typeid<=0){ return; }
					}
					break;
				}

				// After the id check, a count of 0 or less is dropped, so no entry is added.
				if(num<=0){ return; }	// 0数は配信抑制

				var drop_data = new DropData();
				drop_data.reward_info.type = (int)type;
				drop_data.reward_info.reward_typeid = reward_typeid;
				drop_data.reward_info.num = num;
				// For example ITEM id 5 num 2 is stored with is_direct true, while CARD id 7 num 1
				// stays false until endDropDataDirect matches it.
				drop_data.is_direct = false;	// バラしの効果発動時に初めてtrueになる

				// フラグ設定
				switch(type)
				{
					case REWARD_TYPE.ITEM:
					{
						drop_data.is_direct = true;		// はなから直接手に入れるので、決め打ちでtrueにしてしまう
					}
					break;
				}

				drop_data_list.Add(drop_data);
				Dbg.LogBattle("■enemyid= "+battle_data.data.enemyid+" drop count="+drop_data_list.Count);
			}

			public void endDropDataDirect(REWARD_TYPE reward_type, int reward_typeid, int drop_num)
			{
				// The method marks only the first entry that is not yet direct and matches type,
				// id and count exactly; later duplicates stay unmarked, and a call with no match
				// changes nothing.
				foreach(var drop_data in drop_data_list)
				{
					if(drop_data.is_direct){ continue; }	// すでに地面に落ちちゃってるんで、無視します
					if(drop_data.reward_info.type		!= (int)reward_type) { continue; }
					if(drop_data.reward_info.reward_typeid	!= reward_typeid) { continue; }
					if(drop_data.reward_info.num			!= drop_num) { continue; }

					// はい、ドロップ品見つけた。この子だよね。
					drop_data.is_direct = true;
					return;
				}	// foreach
			}	// endDropDataDirect

			public bool isParent(){
				// True when no parent has been recorded in parent_member_type, which clear sets to
				// NONE.
				return (parent_member_type==BATTLE5_MEMBER_TYPE.NONE);
			}	//isParent
		}

		public BATTLE5_MEMBER_TYPE member_type;

		public string			name = string.Empty;
		public Arthur			arthur;
		public Enemy			enemy;
		public ATTR				attr;
		public BATTLE_PARAM		battle_param;
		public BuffData			buff_data = new BuffData();
		public BuffData			burstbuff_data = new BuffData();
		public bool				is_gameover;
		public Transform		target_transform;		// EffectコンポーネントのTransformが入ります
		public float			effect_scale = 1.0f;	// 戦闘キャラクター表示(GirlFamily/EnemyFamily等)時のスケールをここに入れてエフェクトコンポーネントにセットします
		public bool				enable_target = true;	// 選択先になるか

		public MemberData()
		{
		}

		/// <summary>
		/// The previous arthur or enemy is not cleared first, so calling this again on the same
		/// instance replaces one sub-object but can leave the other in place.
		/// </summary>
		public bool initialize(BATTLE5_MEMBER_TYPE member_type, BATTLE5_MODE battle_mode)
		{
			this.member_type = member_type;

			switch( battle_mode )
			{
			// In these modes the sub-object follows the member type, and a type that is neither
			// user nor enemy gets neither.
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
			case BATTLE5_MODE.TEAMRACE:
				if( BattleDefs.isUserMember( member_type ) ) {
					arthur = new Arthur();
				}
				else if( BattleDefs.isEnemyMember( member_type ) ) {
					enemy = new Enemy();
					enemy.battle_data.initialize();
				}
				break;
			// PVP modes create an Arthur for every slot, enemy slots included.
			case BATTLE5_MODE.PVP:
			case BATTLE5_MODE.PVP_ONLINE:
				arthur = new Arthur();
				break;
			}

			target_transform = null;

			// Every path returns true.
			return true;
		}

		//-----------------------------------------------------------------
		/**
		*/
		//-----------------------------------------------------------------
		public void clear()
		{
			// arthur and enemy are kept and cleared in place; member_type, target_transform and
			// enable_target are not reset.
			name = string.Empty;
			if( arthur != null )
			{
				arthur.clear();
			}
			if( enemy != null )
			{
				enemy.clear();
			}
			attr = ATTR.NULL;
			battle_param.clear();
			buff_data.clear();
			burstbuff_data.clear();
			is_gameover = false;
			effect_scale = 1;
		}
		/// <summary>
		/// Only buff_data is written; burstbuff_data has no setter here.
		/// </summary>
		public void setBuff(BATTLE5_BUFFLIST_TYPE bufflist_type, BATTLE_BUFF buff_type, int total_value, int base_number, int[] battle_val_list, bool is_calc)
		{
			buff_data.setBuff(bufflist_type, buff_type, total_value, base_number, battle_val_list, is_calc);
		}
		public void setBuffCount(BATTLE5_BUFFLIST_TYPE bufflist_type, BATTLE_BUFF buff_type, int value1, int value2, int[] value3, int value4)
		{
			buff_data.setBuffCount(bufflist_type, buff_type, value1, value2, value3, value4);
		}
		//-----------------------------------------------------------------
		/**

		*/
		//-----------------------------------------------------------------
		public bool isDead()
		{
			//hp_max.param == 0のキャラは戦闘に参加させない様にして、死亡判定しない
			if( battle_param.hp_max.param <= 0 ){ return false; }
			else {return ( battle_param.hp <= 0 ); }
		}

		/// <summary>
		/// Only members with an Arthur can wait for a continue; enemies always return false.
		/// </summary>
		public bool isContinueWait()
		{
			if( arthur == null ){ return false; }
			else {return ( isGameOverWait() == true ); }
		}

		public bool isGameOverWait()
		{
			// For example hp_max.param 1000, hp 0 and is_gameover false give true; after
			// notifyGameOver the result is false.
			return ( is_gameover == false && isDead() == true );
		}

		//-----------------------------------------------------------------
		/**
		*/
		//-----------------------------------------------------------------
		public void notifyUserPhase()
		{
			// Enemy-only members ignore phase notifications because they have no Arthur.
			if( arthur != null ) {
				arthur.notifyUserPhase();
			}
		}

		public void notifyInputStart()
		{
			 if( arthur != null ) {
				arthur.notifyInputStart();
			}
		}

		public void notifyCardPlayPlan()
		{
			 if( arthur != null ) {
				arthur.notifyCardPlayPlan();
			}
		}

		public void notifyTurnEnd()
		{
			 if( arthur != null ) {
				arthur.notifyTurnEnd();
			}
		}

		public void notifyRevive()
		{
			// Only the flag is cleared and hp is not touched, so if hp is still 0, isGameOverWait
			// becomes true again.
			is_gameover = false;
		}

		//-----------------------------------------------------------------
		/**
		*/
		//-----------------------------------------------------------------
		public void notifyGameOver()
		{
			// The flag is set before Arthur is notified, so isGameOverWait already returns false
			// while hands and territory handle game over.
			is_gameover = true;
			if( arthur != null ) {
				arthur.notifyGameOver();
			}
		}
	}
}
