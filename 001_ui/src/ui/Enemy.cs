/*
 * Drives the battle display of one enemy or enemy part. It binds to battle member data, copies HP,
 * buff and hold state into a Status object and an optional HP gauge, and spawns the target,
 * target-number, charge and attack-sign effects. Callers bind it with initialize, which calls
 * release first. They then push changes through the HP, buff, hold and target setters and start
 * the direct* methods, each of which loads a Scriptor, fills named variables and starts it.
 * Effects are created asynchronously through EffectMgr, and every callback rechecks the current
 * state before keeping its object, so a change made during loading discards the stale effect.
 * Several direct* and position methods only return defaults here and are virtual, so derived
 * classes can supply real scripts and coordinates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ui
{
	namespace battle
	{
		/// <summary>
		/// One enemy body or part on the battle screen. m_member_type identifies it, and
		/// m_parent_member_type is NONE (treated as zero) for a main body or names the owning body
		/// for a part.
		/// </summary>
		public class Enemy : ui.common.Group
		{
			/// <summary>
			/// Bits kept in Status.state_flags and Status.statedirect_flags; each value is turned
			/// into its mask with Global.convValuesToFlags.
			/// </summary>
			public enum STATUS_STATE
			{
				ENTRY,		// 入場.
				BREAK,		// 撃破.
			}

			/// <summary>
			/// Per-enemy display state, kept separately from the battle member data. It holds the
			/// HP last pushed to the UI, flag words, buff copy, target state, charge info and
			/// attack-sign bits.
			/// </summary>
			public class Status
			{
				/// <summary>
				/// Target selection state of this enemy. setTarget compares against state so it can
				/// skip repeated calls, and the async effect callbacks read it to decide whether a
				/// loaded effect is still wanted.
				/// </summary>
				public struct TARGET
				{
					public EnemyTargetCsvData	target_data;
					public global::battle.TARGET_STATE		state;

					/// <summary>
					/// Reset to no target data with the target display OFF, so the next setTarget
					/// with ON or ON_LOW counts as a change.
					/// </summary>
					public void initialize()
					{
						target_data	= null;
						state		= global::battle.TARGET_STATE.OFF;
					}
				}

				/// <summary>
				/// Charge information read by updateCharge (turn above 0 shows the charge effect)
				/// and by directCharge (role_id selects the enemy skill role data).
				/// </summary>
				public struct CHARGE
				{
					public int	turn;
					public int	role_id;

					/// <summary>
					/// A turn of 0 stops updateCharge from showing the charge effect. A role_id of
					/// -1 is the empty value used after reset and room comeback.
					/// </summary>
					public void initialize()
					{
						turn		= 0;
						role_id		= -1;
					}
				}

				public long							hp;							// 現在のHP.

				/// <summary>
				/// Flags driven by HP: setHP sets or clears BREAK here, and directEntry sets ENTRY.
				/// is_alive reads BREAK from this word.
				/// </summary>
				public uint							state_flags;				// 状態.
				/// <summary>
				/// Flags for states whose scripted direction has started. directBreak sets BREAK
				/// here even though HP already set it in state_flags, and setHP only clears it here
				/// on a positive HP.
				/// </summary>
				public uint							statedirect_flags;			// ダイレクト再生した状態.

				public global::battle.BuffData		buff_data = new global::battle.BuffData();	// バフデータ.

				public TARGET						target;						// ターゲット情報.
				public CHARGE						charge;						// チャージ情報.
				/// <summary>
				/// Bitmask read by createAttackSign and Update: 0x1 selects the first sign effect,
				/// 0x2 the second, both together alternate them, and 0x4 or 0 means no sign.
				/// </summary>
				public int							attack_sign;				// 攻撃予告種別(物理/魔法＋３＋６).

				/// <summary>
				/// Clears everything for reuse. Both flag words are passed a 255 mask with value 0
				/// so that any of the low eight state bits are reset, not just ENTRY and BREAK.
				/// </summary>
				public void initialize()
				{
					hp				= 0L;
					buff_data.clear();
					Global.setFlags( ref state_flags, 0u, 255u );
					Global.setFlags( ref statedirect_flags, 0u, 255u );
					target.initialize();
					charge.initialize();
					attack_sign		= 0;
				}

				// HP設定.
				public void setHP(long hp)
				{
					// HP of zero or below counts as broken. For example, hp=0 passes value BREAK
					// with mask BREAK to state_flags, while hp=500 passes value 0 with mask BREAK
					// to both words, clearing BREAK after a revive or heal.
					bool	is_alive	= hp>0L;
					uint	value_flags	= is_alive ? 0u : Global.convValuesToFlags( STATUS_STATE.BREAK );
					uint	mask_flags	= Global.convValuesToFlags( STATUS_STATE.BREAK );
					
					this.hp				= hp;
					Global.setFlags( ref state_flags, value_flags, mask_flags );
					if(is_alive){
						Global.setFlags( ref statedirect_flags, value_flags, mask_flags );
					}
				}

				// 状態を持っているかチェック.
				public bool isState(STATUS_STATE state)
				{
					// True when the state's bit is set in state_flags; for example, after setHP(0)
					// isState(BREAK) is true and is_alive becomes false.
					uint	flags = Global.convValuesToFlags( state );
					return (flags & state_flags) != 0u;
				}

				// 状態を持っているかチェック.
				public bool isStateDirect(STATUS_STATE state)
				{
					// Same test against statedirect_flags, which tells whether the scripted
					// direction for that state has been started rather than whether HP implies it.
					uint	flags = Global.convValuesToFlags( state );
					return (flags & statedirect_flags) != 0u;
				}
			}

			// 領域情報.
			protected class TerritoryUIData
			{
				/// <summary>
				/// One occupied slot on this enemy's territory. The triple of card_type, sphr_slot
				/// and append_card_index is the identity used for duplicate checks and removal.
				/// </summary>
				public class Hold
				{
					public BATTLE5_CARD_TYPE	card_type;						// カードタイプ.
					public BATTLE5_SPHR_SLOT	sphr_slot;						// 拡張カード配置.
					public int					append_card_index;				// 拡張スロットインデックス.
				}

				/// <summary>
				/// Every entry is a distinct triple, because setHold refuses to add one that
				/// already exists.
				/// </summary>
				public List<Hold>	hold_list = new List<Hold>();				// 保持リスト.

				public void clear()
				{
					hold_list.Clear();
				}
				
				// 保持状態を設定.
				public void setHold(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index, bool flag)
				{
					// With flag true, the triple is added only if it is not already present. With
					// flag false, every matching entry is removed; i only advances when nothing
					// was removed, so the element shifted into index i is checked as well.
					if(flag){
						if(isExistHold(card_type, sphr_slot, append_card_index)){
							return;
						}

						Hold	hold = new Hold();
						hold.card_type			= card_type;
						hold.sphr_slot			= sphr_slot;
						hold.append_card_index	= append_card_index;

						hold_list.Add(hold);
					}else{
						for(int i=0;i<hold_list.Count;){
							Hold	hold = hold_list[i];

							if(hold.card_type == card_type &&
							   hold.sphr_slot == sphr_slot &&
							   hold.append_card_index == append_card_index)
							{
								hold_list.RemoveAt(i);
							}else{
								++i;
							}
						}
					}
				}

				// 保持状態をチェック.
				public bool isExistHold(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index)
				{
					// Linear search for an exact triple match; returns false for an empty list.
					for(int i=0;i<hold_list.Count;i++){
						Hold	hold = hold_list[i];

						if(hold.card_type == card_type &&
						   hold.sphr_slot == sphr_slot &&
						   hold.append_card_index == append_card_index)
						{
							return true;
						}
					}

					return false;
				}

				// 呪い状態かチェック.
				public bool isExistCurse()
				{
					// True as soon as any held card is of type APPEND_CARD_CURSE, whatever its
					// slot or index; updateHoldUI turns this into the CURSE buff display.
					for(int i=0;i<hold_list.Count;i++){
						Hold	hold = hold_list[i];

						if(hold.card_type == BATTLE5_CARD_TYPE.APPEND_CARD_CURSE){
							return true;
						}
					}

					return false;
				}

				// 祝福状態かチェック.
				public bool isExistBless()
				{
					// Same scan for APPEND_CARD_BLESS, which drives the BLESS buff display.
					for(int i=0;i<hold_list.Count;i++){
						Hold	hold = hold_list[i];

						if(hold.card_type == BATTLE5_CARD_TYPE.APPEND_CARD_BLESS){
							return true;
						}
					}

					return false;
				}
			}
			
			/// <summary>
			/// Set by initialize from BattleParamMgr and cleared by release. Most update methods
			/// return early while it is null.
			/// </summary>
			protected global::battle.MemberData						m_member_data = null;	// ユーザーデータから作成した敵データ.
			protected BATTLE5_MEMBER_TYPE							m_member_type;			// メンバー種別.

			protected BATTLE5_MEMBER_TYPE							m_parent_member_type;	// 親のメンバー種別.
			public BATTLE5_MEMBER_TYPE member_type { get { return m_member_type; } }
			public BATTLE5_MEMBER_TYPE parent_member_type { get { return m_parent_member_type; } }
			/// <summary>
			/// A main body has no parent; the comparison with 0 treats BATTLE5_MEMBER_TYPE.NONE,
			/// which release stores, as that empty value.
			/// </summary>
			public bool is_main_body { get { return (parent_member_type == 0)?(true):(false); } }
			public bool hasBodyParent { get { return !is_main_body; } }

			/// <summary>
			/// False when unbound; otherwise the boss flag of the bound enemy.
			/// </summary>
			public bool is_boss { get { return (m_member_data == null)?(false):(m_member_data.enemy.is_boss); } }
			public int target_index { get { return global::battle.BattleDefs.getEnemyMemberTypeIndex(member_type); } }	// ターゲット配置インデックスを取得.
			/// <summary>
			/// A part's position among its parent's parts, taken as the difference of the enum
			/// values minus one. For example, with integer values 3 for the parent and 5 for the
			/// part, the index is 5-3-1=1, and a main body gets -1.
			/// </summary>
			public int parent_index { get { return (is_main_body)?(-1):((int)member_type-(int)parent_member_type-1); } }	// 親の中での配置インデックス.

			protected GameObject									m_obj = null;			// スクリプト表示オブジェクト.

			public GameObject obj { get { return m_obj; } }	// 敵オブジェクトを取得.

			protected EnemyHPSet									m_hpset = null;			// HPゲージ.
			public EnemyHPSet hpset { get { return m_hpset; } }	// HPゲージのゲームオブジェクトを取得.

			/// <summary>
			/// The same Status instance is reused across initialize and release; release only
			/// resets its contents.
			/// </summary>
			protected Status										m_status = new Status();	// 状態.
			public Status status{ get { return m_status; } }

			/// <summary>
			/// Depends on the BREAK bit that Status.setHP maintains, so it follows the last HP
			/// pushed through setHP, setDamage or setHeal, not the member data directly.
			/// </summary>
			public bool is_alive { get { return status.isState(STATUS_STATE.BREAK) == false; } }	// 生存しているか.

			// Set by the direction to force every enemy visible again.
			public static bool m_globalVisible = true;

			// Shown in battle: alive, and for a part also its parent alive (as on comeback).
			public bool is_active {
				// Unbound or dead enemies are inactive. A part also needs a living parent, and a
				// parent that BattleParamMgr cannot find counts as alive.
				get {
					if(m_member_data == null || m_member_data.isDead()){ return false; }
					if(is_main_body){ return true; }
					global::battle.MemberData parent_member_data = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(parent_member_type);
					return (parent_member_data == null) || (parent_member_data.isDead() == false);
				}
			}

			// A main body that has parts of its own shows the large HP gauge.
			public bool dualMode {
				// Scans the shared EnemySet list for any other enemy that is a part and names this
				// enemy's member_type as its parent. Parts and a missing EnemySet always give
				// false.
				get {
					if(!is_main_body || EnemySet.Instance == null){ return false; }
					foreach(Enemy e in EnemySet.Instance.enemyList){
						if(e != null && e != this && !e.is_main_body && e.parent_member_type == member_type){ return true; }
					}
					return false;
				}
			}

			// 敵データを取得.
			public EnemyCsvData enemy_csv_data { get { return (m_member_data == null)?(null):(TSingleton<EnemyDataContainer>.Instance.getEnemyCsvData(m_member_data.enemy.battle_data.data.enemyid)); } }

			// ボイスデータを取得.
			public EnemyVoiceCsvData voice_csv_data
			{
				// Resolves the CSV row through enemy_csv_data and then looks up its voice_csv_id;
				// null at either step yields null.
				get {
					EnemyCsvData	csv_data = enemy_csv_data;
					if(csv_data == null){
						return null;
					}
					return TSingleton<EnemyDataContainer>.Instance.getEnemyVoiceCsvData(csv_data.voice_csv_id);
				}
			}

			protected TerritoryUIData								m_territory_data = new TerritoryUIData();	// 領域情報.
			/// <summary>
			/// Directory prefixes that _loadScriptor puts in front of each script file name;
			/// release empties it.
			/// </summary>
			protected List<string>									m_head_path_list = new List<string>();		// スクリプトの先頭パスリスト.

			protected static readonly string						TARGET00_FX_NAME = "ef_Btl_Target_00";
			protected static readonly string						TARGET01_FX_NAME = "ef_Btl_Target_01";
			protected static readonly string						TARGETLOW00_FX_NAME = "ef_Btl_TargetLow_00";
			protected static readonly string						TARGETLOW01_FX_NAME = "ef_Btl_TargetLow_01";
			protected static readonly string						TARGETBAN00_FX_NAME = "ef_Btl_TargetBan_00";
			protected static readonly string						TARGETBAN01_FX_NAME = "ef_Btl_TargetBan_01";
			protected static readonly string						TARGETNUM00_FX_NAME_FMT = "ef_Btl_TargetNumber{0:D2}";
			protected static readonly string						CHARGE_FX_NAME = "ef_Btl_EnemySkillCharge_02";
			/// <summary>
			/// Index 0 is used for attack-sign bit 0x1 and index 1 for bit 0x2, by createAttackSign
			/// and by Update when it alternates between them.
			/// </summary>
			protected static readonly string[]						ATTACK_SIGN_FX_NAME = new string[]{	// 0:物理攻撃予告, 1:魔法攻撃予告 .
																			"ef_Btl_TargetPhysical00",
																			"ef_Btl_TargetMagic00",
																			string.Empty
																		};
			protected static readonly string						BARRIERWAIT00_FX_NAME = "ef_Btl_2D_EnmBarrierWait00";		// 攻撃バリア演出(敵専用).
			protected static readonly string						BARRIERWAIT10_FX_NAME = "ef_Btl_2D_BarrierWait00";			// 攻撃バリア演出(敵味方共通).
			
			/// <summary>
			/// The target, number and charge effects are replaced whenever their state changes.
			/// setTarget and release destroy them, and OnEnable and OnDisable toggle the target and
			/// number effects together with this component.
			/// </summary>
			protected GameObject									m_target_fx = null;			// ターゲット表示.
			protected GameObject									m_targetnum_fx = null;		// ターゲット番号.
			protected GameObject									m_charge_fx = null;			// チャージ演出.

			public GameObject target_fx { get { return m_target_fx; } }	// ターゲット表示を取得.

			protected GameObject									m_attack_sign = null;		// 攻撃予告表示.
			/// <summary>
			/// Copy of status.attack_sign for the sign currently shown, or 0 when none. Pending
			/// effect callbacks discard their object when this has gone back to 0.
			/// </summary>
			protected int											m_playing_attack_sign = 0;	// 再生中の攻撃予告種別.

			/// <summary>
			/// Stored by setRootObj only; the base class gives it no other use.
			/// </summary>
			protected GameObject									m_root_obj = null;			// ルートオブジェクト.

			// 有効なスクリプトファイルパス情報.
			protected static readonly string						DIRECT_ENEMY_ENTRY_FILE_PATH = "enemy_entry";
			protected static readonly string						DIRECT_ENEMY_BREAK_FILE_PATH = "enemy_break";
			protected static readonly string						DIRECT_ENEMY_PART_BREAK_FILE_PATH = "enemy_part_break";
			protected static readonly string						DIRECT_ENEMY_CHARGE_FILE_PATH = "enemy_charge";
			protected static readonly string						DIRECT_ENEMY_DAMAGE_FILE_PATH = "enemy_damage";
			protected static readonly string						DIRECT_ENEMY_HEAL_FILE_PATH = "enemy_heal";
			protected static readonly string						DIRECT_ENEMY_REVIVE_FILE_PATH = "enemy_revive";
			protected static readonly string						DIRECT_ENEMY_BUFF_FILE_PATH = "enemy_buff";
			protected static readonly string						DIRECT_ENEMY_BUFF_RELEASE_FILE_PATH = "enemy_buff_release";
			protected static readonly string						DIRECT_ENEMY_BUFFEFFECT_COUNT_FILE_PATH_FMT = "enemy_buffeffect_count_{0:d3}";
			protected static readonly string						DIRECT_ENEMY_BUFF_VALUEUP_FILE_PATH = "enemy_buff_valueup";
			protected static readonly string						DIRECT_ENEMY_HOLD_STORE_FILE_PATH = "enemy_hold_store";
			protected static readonly string						DIRECT_ENEMY_HOLD_STORE_APPENDCARD_FILE_PATH = "enemy_hold_store_appendcard";
			protected static readonly string						DIRECT_ENEMY_HOLD_RELEASE_FILE_PATH = "enemy_hold_release";
			protected static readonly string						DIRECT_ENEMY_ACT_FILE_PATH = "enemy_act";
			protected static readonly string						DIRECT_ENEMY_TRANCE_STATE_CHANGE_FILE_PATH = "enemy_trance_state_change";
			protected static readonly string						DIRECT_ENEMY_OVERHEAT_TURN_ADD_FILE_PATH = "enemy_overheat_turn_add";
			protected static readonly string						DIRECT_ENEMY_APPENDCARD_TURN_ADD_FILE_PATH = "enemy_appendcard_turn_add";

			// 有効なスクリプト共通変数の値名前情報.
			protected static readonly string						DIRECT_IS_2D_VALUE_NAME = "is_2d";
			protected static readonly string						DIRECT_NAME_VALUE_NAME = "name";								// 名前.
			protected static readonly string						DIRECT_MEMBER_TYPE_VALUE_NAME = "member_type";					// メンバー種別.
			protected static readonly string						DIRECT_TARGET_NAME_VALUE_NAME = "target_name";					// 対象名前.
			protected static readonly string						DIRECT_TARGET_COUNT_VALUE_NAME = "target_count";				// 対象人数.
			protected static readonly string						DIRECT_DAMAGE_VALUE_NAME = "damage";							// ダメージ.
			protected static readonly string						DIRECT_HEAL_VALUE_NAME = "heal";								// 回復.
			protected static readonly string						DIRECT_BUFF_VALUE_NAME = "buff";								// バフ種別.
			protected static readonly string						DIRECT_BUFF_KIND_VALUE_NAME = "buff_kind";						// バフ種別.
			protected static readonly string						DIRECT_SKILL_ROLL_KIND_BUFF_VALUE_NAME_FMT = "skill_role_kind_buff{0:d2}";				// バフ種別.
			protected static readonly string						DIRECT_SKILL_ROLL_KIND_DEBUFF_VALUE_NAME_FMT = "skill_role_kind_debuff{0:d2}";			// バフ種別.
			protected static readonly string						DIRECT_BUFF_FAILED_VALUE_NAME = "buff_failed";					// バフ失敗.
			protected static readonly string						DIRECT_BUFFEFFECT_REST_COUNT_VALUE_NAME = "buffeffect_rest_count";	// バフ発動回数.
			protected static readonly string						DIRECT_HP_VALUE_NAME = "hp";									// HP.
			protected static readonly string						DIRECT_ATTR_VALUE_NAME = "attr";								// 属性.
			protected static readonly string						DIRECT_ATTR_RATE_VALUE_NAME = "attr_rate";						// 有利.
			protected static readonly string						DIRECT_CRITICAL_VALUE_NAME = "critical";						// クリティカル.
			protected static readonly string						DIRECT_PHYSICS_VALUE_NAME = "physics";							// 物理.
			protected static readonly string						DIRECT_DAMAGE_TYPE_VALUE_NAME = "damage_type";					// ダメージ種別.
			protected static readonly string						DIRECT_IS_DISPMSG_VALUE_NAME = "is_dispmsg";					// メッセージ表示フラグ.
			protected static readonly string						DIRECT_CARD_TYPE_VALUE_NAME = "card_type";						// カード種別.
			protected static readonly string						DIRECT_SPHR_SLOT_VALUE_NAME = "sphr_slot";						// 拡張カード配置種別.
			protected static readonly string						DIRECT_SKILL_ID_VALUE_NAME = "skill_id";						// スキルID.
			protected static readonly string						DIRECT_SKILL_LV_VALUE_NAME = "skill_lv";						// スキルレベル.
			protected static readonly string						DIRECT_POWER_VALUE_NAME = "power";								// パワー.
			protected static readonly string						DIRECT_HOLD_TURN_VALUE_NAME = "hold_turn";						// 配置ターン.
			protected static readonly string						DIRECT_ENEMY_VALUE_NAME = "enemy";								// エネミー.
			protected static readonly string						DIRECT_ENEMY_PART_VALUE_NAME = "enemy_part{0:d}";				// エネミーパーツ.
			protected static readonly string						DIRECT_ENEMY_ICON_VALUE_NAME = "enemy_icon";					// エネミーアイコンテクスチャ.
			protected static readonly string						DIRECT_ENEMY_ANIMICON_VALUE_NAME = "enemy_animicon";			// エネミーアニメーションアイコンテクスチャ.
			protected static readonly string						DIRECT_ENEMY_COLORANIMICON_VALUE_NAME = "enemy_coloranimicon";	// エネミー色付きアニメーションアイコンテクスチャ.
			protected static readonly string						DIRECT_ENEMY_HPSET_VALUE_NAME = "enemy_hpset";					// HPセット設定.
			protected static readonly string						DIRECT_ENEMY_IS_BOSS_VALUE_NAME = "enemy_is_boss";				// ボスフラグ.
			protected static readonly string						DIRECT_ENEMY_TARGET_POS_VALUE_NAME = "enemy_tgt_pos";			// ターゲット座標.
			protected static readonly string						DIRECT_DISP_POS_VALUE_NAME = "disp_pos";						// 表示座標.
			protected static readonly string						DIRECT_DROP_VALUE_NAME = "drop";								// ドロップレア種別.
			protected static readonly string						DIRECT_DROP_RANK_VALUE_NAME = "drop_rank";						// ドロップレアランク.
			protected static readonly string						DIRECT_DROP_TYPE_VALUE_NAME = "drop_type";						// ドロップ種別.
			protected static readonly string						DIRECT_DROP_NUM_VALUE_NAME = "drop_num";						// ドロップ数.
			protected static readonly string						DIRECT_ENEMY_VOICE_ID_VALUE_NAME = "enemy_voice_id";			// ボイスID.
			protected static readonly string						DIRECT_ENEMY_TRANCE_STATE_VALUE_NAME = "enemy_trance_state";	// トランス状態.
			protected static readonly string						DIRECT_ENEMY_TRANCE_VALUE_VALUE_NAME = "enemy_trance_value";	// トランス値.
			protected static readonly string						DIRECT_ENEMY_TRANCE_MAX_VALUE_NAME = "enemy_trance_max";		// トランス値最大.
			protected static readonly string						DIRECT_ENEMY_OVERHEAT_TURN_VALUE_NAME = "enemy_overheat_turn";	// オーバーヒート猶予ターン数.
			protected static readonly string						DIRECT_IS_BURST_SKILL_VALUE_NAME = "is_burst_skill";			// バーストスキルか否か.


			/// <summary>
			/// Alternates the two attack-sign effects when both bits 0x1 and 0x2 are set. It waits
			/// until the current effect's rymFXBinary reports IsEnd, then destroys it and
			/// asynchronously creates the other one. With a single bit set, nothing happens here.
			/// </summary>
			private void Update()
			{
				if(m_attack_sign != null && (m_playing_attack_sign & 0x1) != 0 && (m_playing_attack_sign & 0x2) != 0){
					// A sign without an rymFXBinary, or one still playing, is left alone until a
					// later frame.
					var	fx = m_attack_sign.GetComponentInChildren<rhyme.rymFXBinary>();
					if(fx == null || fx.IsEnd() == false){
						return;
					}

					// Same keep-or-discard rule as in createAttackSign. The new effect replaces
					// m_attack_sign only if the sign is still wanted, and LoopEnd is set again so
					// the next effect can end and be swapped in turn.
					Action<GameObject>	cb = (GameObject fx_obj) => {
													if(fx_obj == null){
														return;
													}

													if(m_playing_attack_sign == 0){
														UnityEngine.Object.Destroy(fx_obj);
														return;
													}

													UnityEngine.Object.Destroy(m_attack_sign);
													m_attack_sign		= fx_obj;
													m_attack_sign.transform.localPosition = getTargetPos();

													var	sign_fx = m_attack_sign.GetComponentInChildren<rhyme.rymFXBinary>();
													if(sign_fx != null){
														sign_fx.AutoDelete = false;
														sign_fx.LoopEnd = ((m_playing_attack_sign & 0x1) != 0 && (m_playing_attack_sign & 0x2) != 0);
													}
												};

					// Unity destroys the object at the end of the frame, so its name can still be
					// read below. Once it is gone, m_attack_sign compares equal to null and this
					// method idles until the callback installs the replacement.
					UnityEngine.Object.DestroyObject(m_attack_sign);

					// Instantiated objects carry a "(Clone)" suffix in Unity, which must be
					// removed before comparing with the effect names. A name matching neither
					// entry starts no new effect.
					string	fx_name = m_attack_sign.name.Replace("(Clone)", string.Empty);
					if(fx_name.CompareTo(ATTACK_SIGN_FX_NAME[0]) == 0){
						EffectMgr.inst.create2DAsync(ATTACK_SIGN_FX_NAME[1], Global.ANCHOR.LT, Global.LAYER.FX, 0.0f, cb);
					}else if(fx_name.CompareTo(ATTACK_SIGN_FX_NAME[1]) == 0){
						EffectMgr.inst.create2DAsync(ATTACK_SIGN_FX_NAME[0], Global.ANCHOR.LT, Global.LAYER.FX, 0.0f, cb);
					}
				}
			}

			// アクティブになったら.
			private void OnEnable()
			{
				// The effect objects are switched on together with this component, so hiding and
				// showing the enemy also hides and shows its marker effects. The charge effect is
				// not toggled here.
				if(m_attack_sign != null){
					m_attack_sign.SetActive(true);
				}
				if(m_target_fx != null){
					m_target_fx.SetActive(true);
				}
				if(m_targetnum_fx != null){
					m_targetnum_fx.SetActive(true);
				}
			}

			// 非アクティブになったら.
			private void OnDisable()
			{
				// Mirror of OnEnable; the objects are only deactivated, not destroyed, so they
				// reappear with their state intact.
				if(m_attack_sign != null){
					m_attack_sign.SetActive(false);
				}
				if(m_target_fx != null){
					m_target_fx.SetActive(false);
				}
				if(m_targetnum_fx != null){
					m_targetnum_fx.SetActive(false);
				}
			}

			/// <summary>
			/// Until m_parts_create is true, the call is only stored in m_parts_create_cb as a
			/// closure that repeats it with the same arguments; nothing is released and true is
			/// returned. Otherwise the enemy is released, rebound to the member data for
			/// member_type, the HP gauge is set up from it and end_cb runs. When BattleParamMgr has
			/// no data for member_type, the enemy stays released, end_cb is not called, and false
			/// is returned.
			/// </summary>
			public virtual bool initialize(BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE parent_member_type, int enemy_id, Action end_cb)
			{
				if(m_parts_create == false){
					m_parts_create_cb = () => {
						initialize(member_type, parent_member_type, enemy_id, end_cb);
					};
				}else{
					release();

					m_member_data							= (TSingleton<global::battle.BattleParamMgr>.Instance != null) ? TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(member_type) : null;
					if(m_member_data == null){
						return false;
					}
					m_member_type							= member_type;

					m_parent_member_type					= parent_member_type;
					
					if(hpset != null){
						hpset.initialize(m_member_data.enemy.is_boss, m_member_data.battle_param.hp, m_member_data.battle_param.hp_max.param, m_member_data.enemy.hp_bar_num, (m_member_data.enemy.trance_gauge_limit == 0) ? ENEMY_TRANCE_GAUGE_STATE.NORMAL : ENEMY_TRANCE_GAUGE_STATE.NONE, m_member_data.enemy.trance_gauge_limit, m_member_data.name, m_member_data.enemy.tribal_id, this);
						hpset.setAttr(m_member_data.attr);
					}

					// Pushes the member's current HP into the gauge and into Status, which also
					// sets or clears BREAK so is_alive is correct from the start.
					updateHP();

					if(end_cb != null){
						end_cb();
					}
				}
				return true;
			}

			/// <summary>
			/// Returns the enemy to an unbound state: member types become NONE, status and
			/// territory holds are reset, all four tracked effects are destroyed, and the head path
			/// list is emptied. m_obj, m_hpset and m_root_obj are kept.
			/// </summary>
			public virtual void release()
			{
				m_member_data = null;
				m_member_type = BATTLE5_MEMBER_TYPE.NONE;
				
				m_parent_member_type = BATTLE5_MEMBER_TYPE.NONE;

				status.initialize();
				m_territory_data.clear();

				UnityEngine.Object.Destroy(m_target_fx);
				m_target_fx = null;
				UnityEngine.Object.Destroy(m_targetnum_fx);
				m_targetnum_fx = null;
				UnityEngine.Object.Destroy(m_charge_fx);
				m_charge_fx = null;
				UnityEngine.Object.Destroy(m_attack_sign);
				m_attack_sign = null;
				m_playing_attack_sign = 0;

				m_head_path_list.Clear();
			}
			
			// HPを更新.
			public void updateHP()
			{
				// Reads HP and its maximum from the member's battle_param; does nothing while
				// unbound.
				if(m_member_data == null){
					return;
				}

				setHP(m_member_data.battle_param.hp, m_member_data.battle_param.hp_max.param);
			}

			// バフ情報を更新.
			public void updateBuffData()
			{
				// Replaces the local buff copy with the member's full buff set before refreshing
				// the display.
				if(m_member_data == null){
					return;
				}

				status.buff_data.setAllBuff(m_member_data.buff_data);
				// sizeof_BATTLE_BUFF refreshes the buff list without running the attribute handling in
				// updateBuffUI.
				updateBuffUI(BATTLE_BUFF.sizeof_BATTLE_BUFF);
			}
			
			// 属性情報を更新.
			public void updateAttr(ATTR attr = ATTR.NULL)
			{
				// Passing ATTR.NULL (the default) shows the member's own attribute; any other
				// value is shown instead, without changing the member data.
				if(m_member_data == null){
					return;
				}
				if(hpset == null){
					return;
				}

				hpset.setAttr((attr == ATTR.NULL) ? m_member_data.attr : attr);
			}

			// ターゲット状態設定.
			public void setTarget(global::battle.TARGET_STATE state)
			{
				// A dead enemy is forced to OFF with every marker effect removed, whatever state
				// was asked for. A repeated state returns early so existing effects are not
				// recreated. Otherwise old effects are destroyed and new ones requested
				// asynchronously, then the charge effect and the attack sign are brought in line
				// with the new state.
				if(obj == null){
					return;
				}

				if(is_alive == false){
					status.target.state = global::battle.TARGET_STATE.OFF;
					UnityEngine.Object.Destroy(m_target_fx);
					m_target_fx = null;
					UnityEngine.Object.Destroy(m_targetnum_fx);
					m_targetnum_fx = null;
					updateCharge();
					deleteAttackSign();
					return;
				}

				if(state == status.target.state){
					return;
				}

				status.target.state = state;

				UnityEngine.Object.Destroy(m_target_fx);
				m_target_fx = null;
				UnityEngine.Object.Destroy(m_targetnum_fx);
				m_targetnum_fx = null;
				switch(status.target.state){
				case global::battle.TARGET_STATE.ON_LOW:
					// ON_LOW uses the main-body or part variant of the low marker. Its hit area
					// only gets hover handlers, so clicking does not select the target in this
					// state.
					EffectMgr.inst.create2DAsync(this.is_main_body ? TARGETLOW00_FX_NAME : TARGETLOW01_FX_NAME, Global.ANCHOR.LT, Global.LAYER.N, 0.0f,
													(GameObject fx_obj) => {
														if(fx_obj == null){
															return;
														}
														UnityEngine.Object.Destroy(m_target_fx);
														m_target_fx = null;
														// The load may finish after the state has changed
														// again; in that case the new object is destroyed so
														// no stale marker stays on screen.
														if(status.target.state != global::battle.TARGET_STATE.ON_LOW){
															UnityEngine.Object.Destroy(fx_obj);
														}else{
															m_target_fx = fx_obj;
															m_target_fx.transform.localPosition = getTargetPos();

															// UIButtonMessage calls these handlers by their
															// string names on this GameObject, so renaming
															// onMouseOverTarget or onMouseOutTarget breaks the
															// hover link.
															if(m_target_fx.GetComponent<Collider>() != null){
																UIButtonMessage	message;
																message = m_target_fx.AddComponent<UIButtonMessage>();
																message.target = this.gameObject;
																message.trigger = UIButtonMessage.Trigger.OnMouseOver;
																message.functionName = "onMouseOverTarget";
																message = m_target_fx.AddComponent<UIButtonMessage>();
																message.target = this.gameObject;
																message.trigger = UIButtonMessage.Trigger.OnMouseOut;
																message.functionName = "onMouseOutTarget";
															}
														}
													}
					);
					// The number effect name comes from the two-digit target_index; for example,
					// index 3 gives the name ending in "Number03".
					EffectMgr.inst.create2DAsync(string.Format(TARGETNUM00_FX_NAME_FMT, target_index), Global.ANCHOR.LT, Global.LAYER.N, 0.0f,
													(GameObject fx_obj) => {
														if(fx_obj == null){
															return;
														}
														UnityEngine.Object.Destroy(m_targetnum_fx);
														m_targetnum_fx = null;
														if(status.target.state != global::battle.TARGET_STATE.ON_LOW){
															UnityEngine.Object.Destroy(fx_obj);
														}else{
															m_targetnum_fx = fx_obj;
															m_targetnum_fx.transform.localPosition = getTargetPos();
														}
													}
					);
					break;

				case global::battle.TARGET_STATE.ON:
					string	target_fx_name = this.is_main_body ? TARGET00_FX_NAME : TARGET01_FX_NAME;
					// When the member cannot currently be targeted, the ban variant is shown
					// instead of the normal ON marker.
					if(m_member_data != null && m_member_data.enable_target == false){
						target_fx_name = this.is_main_body ? TARGETBAN00_FX_NAME : TARGETBAN01_FX_NAME;
					}
					EffectMgr.inst.create2DAsync(target_fx_name, Global.ANCHOR.LT, Global.LAYER.N, 0.0f,
													(GameObject fx_obj) => {
														if(fx_obj == null){
															return;
														}
														UnityEngine.Object.Destroy(m_target_fx);
														m_target_fx = null;
														if(status.target.state != global::battle.TARGET_STATE.ON){
															UnityEngine.Object.Destroy(fx_obj);
														}else{
															m_target_fx = fx_obj;
															m_target_fx.transform.localPosition = getTargetPos();

															// In the ON state the marker also sends
															// onClickTarget, which reports this enemy's
															// member_type to EnemySet as the selected target.
															if(m_target_fx.GetComponent<Collider>() != null){
																UIButtonMessage	message;
																message = m_target_fx.AddComponent<UIButtonMessage>();
																message.target = this.gameObject;
																message.trigger = UIButtonMessage.Trigger.OnClick;
																message.functionName = "onClickTarget";
																message = m_target_fx.AddComponent<UIButtonMessage>();
																message.target = this.gameObject;
																message.trigger = UIButtonMessage.Trigger.OnMouseOver;
																message.functionName = "onMouseOverTarget";
																message = m_target_fx.AddComponent<UIButtonMessage>();
																message.target = this.gameObject;
																message.trigger = UIButtonMessage.Trigger.OnMouseOut;
																message.functionName = "onMouseOutTarget";
															}
														}
													}
					);
					EffectMgr.inst.create2DAsync(string.Format(TARGETNUM00_FX_NAME_FMT, target_index), Global.ANCHOR.LT, Global.LAYER.N, 0.0f,
													(GameObject fx_obj) => {
														if(fx_obj == null){
															return;
														}
														UnityEngine.Object.Destroy(m_targetnum_fx);
														m_targetnum_fx = null;
														if(status.target.state != global::battle.TARGET_STATE.ON){
															UnityEngine.Object.Destroy(fx_obj);
														}else{
															m_targetnum_fx = fx_obj;
															m_targetnum_fx.transform.localPosition = getTargetPos();
														}
													}
					);
					break;
				}

				// Runs after target_state has been set, so the charge effect is shown only while
				// targeted and removed when OFF.
				updateCharge();

				switch(status.target.state){
				case global::battle.TARGET_STATE.ON_LOW:
				case global::battle.TARGET_STATE.ON:
					createAttackSign();
					break;

				case global::battle.TARGET_STATE.OFF:
					deleteAttackSign();
					break;
				}
			}
			
			// HP設定.
			public void setHP(long hp, long hp_max)
			{
				// Updates the gauge first when present; Status is always updated, so is_alive
				// works even without a gauge.
				if(hpset != null){
					hpset.setHP(hp, hp_max);
				}

				status.setHP(hp);
			}
			
			// ダメージ設定.
			public void setDamage(long damage, long hp, ATTR attr, int attr_rate, int critical)
			{
				// The gauge receives the damage amount for its animation and the resulting hp;
				// Status only stores hp and its BREAK state.
				if(hpset != null){
					hpset.setDamage(damage, hp);
				}

				status.setHP(hp);
			}
			
			// 回復設定.
			public void setHeal(long heal, long hp)
			{
				// Same pattern as setDamage for healing. A positive hp also clears BREAK in both
				// flag words through Status.setHP.
				if(hpset != null){
					hpset.setHeal(heal, hp);
				}

				status.setHP(hp);
			}

			// 配置の保持.
			public void setHold(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index, bool flag, bool is_ui_update)
			{
				// With is_ui_update false, only the hold list changes; the CURSE and BLESS
				// displays stay as they were until a later call passes true.
				m_territory_data.setHold(card_type, sphr_slot, append_card_index, flag);

				if(is_ui_update){
					updateHoldUI();
				}
			}

			// バフを設定.
			public void setBuff(BATTLE5_BUFFLIST_TYPE list_type, BATTLE_BUFF buff, int value, int turn, int[] param, bool is_on)
			{
				// Updates the local buff copy and then the display, passing the buff so
				// attribute-related buffs get their extra handling in updateBuffUI.
				status.buff_data.setBuff(list_type, buff, value, turn, param, is_on);
				updateBuffUI(buff);
			}
			
			// バフ効果発動回数を設定.
			public void setBuffCount(BATTLE5_BUFFLIST_TYPE list_type, BATTLE_BUFF buff, int value, int turn, int[] param, int count)
			{
				// Like setBuff, but records an activation count instead of an on/off switch.
				status.buff_data.setBuffCount(list_type, buff, value, turn, param, count);
				updateBuffUI(buff);
			}

			// トランスを設定.
			public void setTrance(ENEMY_TRANCE_GAUGE_STATE state, int value, int value_max, int overheat_turn)
			{
				// Trance values exist only on the HP gauge; without a gauge the call has no
				// effect.
				if(hpset != null){
					hpset.setTrance(state, value, value_max, overheat_turn);
				}
			}
			
			// トランスを再生.
			public void reactionTrance(int value, int add_value)
			{
				// Forwards the value and the added amount to the gauge's trance reaction; ignored
				// without a gauge.
				if(hpset != null){
					hpset.reactionTrance(value, add_value);
				}
			}
			
			// ルートオブジェクトを設定.
			public virtual void setRootObj(GameObject obj)
			{
				m_root_obj = obj;
			}
			// ルートオブジェクトを取得.
			public virtual GameObject getRootObj()
			{
				return m_root_obj;
			}

			// ターゲット座標を取得.
			public virtual Vector3 getTargetPos()
			{
				// Every marker effect is placed at this local position when its load completes.
				// The base class returns only the revise offset, and overrides change both parts.
				return Vector3.zero + getTargetRevisePos();
			}
			// ターゲット補正座標を取得.
			public virtual Vector3 getTargetRevisePos()
			{
				// Offset added by getTargetPos; zero in the base class.
				return Vector3.zero;
			}
			// 表示座標を取得.
			public virtual Vector3 getDispPos()
			{
				// Display position, zero in the base class; virtual so derived classes can return
				// real coordinates.
				return Vector3.zero;
			}

			// スクリプト.
			// スクリプトに共通の値を設定.
			public virtual void setScriptorCommonValue(ScriptorBase scriptor)
			{
			}

			// 入場ダイレクト開始依頼.
			public virtual Scriptor directEntry()
			{
				// Marks ENTRY in both flag words at once; the base class plays no script and
				// returns null.
				uint value_flags = Global.convValuesToFlags( STATUS_STATE.ENTRY );
				uint mask_flags  = Global.convValuesToFlags( STATUS_STATE.ENTRY );
				Global.setFlags( ref status.state_flags, value_flags, mask_flags );
				Global.setFlags( ref status.statedirect_flags, value_flags, mask_flags );

				return null;
			}
			// 撃破ダイレクト開始依頼.
			public virtual Scriptor directBreak(int drop, int drop_type, int drop_num)
			{
				// Only the direct-state flag is set here, because the HP-driven BREAK bit already
				// comes from setHP. A main body loads the break script and a part loads the
				// part-break script; both receive the same drop variables.
				uint value_flags = Global.convValuesToFlags( STATUS_STATE.BREAK );
				uint mask_flags  = Global.convValuesToFlags( STATUS_STATE.BREAK );
				Global.setFlags( ref status.statedirect_flags, value_flags, mask_flags );

				Scriptor	scriptor = null;
				if(is_main_body){
					if(_loadScriptor(out scriptor, DIRECT_ENEMY_BREAK_FILE_PATH)){
						setScriptorCommonValue(scriptor);
						scriptor.setValue(DIRECT_DROP_VALUE_NAME, new ScriptorVariableInt(drop));
						// The drop value is cast to RARITY and converted by CardMgr into a rarity
						// rank, so the script receives both the raw drop value and its rank.
						scriptor.setValue(DIRECT_DROP_RANK_VALUE_NAME, new ScriptorVariableInt((int)CardMgr.convRarity2RarityRank((RARITY)drop)));
						scriptor.setValue(DIRECT_DROP_TYPE_VALUE_NAME, new ScriptorVariableInt(drop_type));
						scriptor.setValue(DIRECT_DROP_NUM_VALUE_NAME, new ScriptorVariableInt(drop_num));
						scriptor.start();
					}
				}else{
					if(_loadScriptor(out scriptor, DIRECT_ENEMY_PART_BREAK_FILE_PATH)){
						setScriptorCommonValue(scriptor);
						scriptor.setValue(DIRECT_DROP_VALUE_NAME, new ScriptorVariableInt(drop));
						scriptor.setValue(DIRECT_DROP_RANK_VALUE_NAME, new ScriptorVariableInt((int)CardMgr.convRarity2RarityRank((RARITY)drop)));
						scriptor.setValue(DIRECT_DROP_TYPE_VALUE_NAME, new ScriptorVariableInt(drop_type));
						scriptor.setValue(DIRECT_DROP_NUM_VALUE_NAME, new ScriptorVariableInt(drop_num));
						scriptor.start();
					}
				}

				// Null when the script file could not be loaded; callers must allow for that.
				return scriptor;
			}
			// 退場ダイレクト開始依頼.
			public virtual Scriptor directDeath()
			{
				// No exit script in the base class; returns null.
				return null;
			}

			// 攻撃チャージダイレクト開始依頼.
			public virtual Scriptor directCharge()
			{
				// Nothing is loaded unless the enemy skill role data for status.charge.role_id
				// exists; otherwise null is returned.
				SkillRoleCsvData	skill_data = TSingleton<SkillDataContainer>.Instance.getEnemySkillRoleCsvData(status.charge.role_id);
				if(skill_data == null){
					return null;
				}

				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_CHARGE_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.start();
				}

				return scriptor;
			}
			// ダメージダイレクト開始依頼.
			public virtual Scriptor directDamage(long damage, long hp, ATTR attr, int attr_rate, int critical, int target_count, int physics, BATTLE_DMG_TYPE damage_type)
			{
				// HP is applied to the gauge and Status before the script loads, so the new HP and
				// BREAK state hold even if no script is found.
				setDamage(damage, hp, attr, attr_rate, critical);

				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_DAMAGE_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_TARGET_COUNT_VALUE_NAME, new ScriptorVariableInt(target_count));
					scriptor.setValue(DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableLong(damage));
					scriptor.setValue(DIRECT_HP_VALUE_NAME, new ScriptorVariableLong(hp));
					scriptor.setValue(DIRECT_ATTR_VALUE_NAME, new ScriptorVariableInt((int)attr));
					scriptor.setValue(DIRECT_ATTR_RATE_VALUE_NAME, new ScriptorVariableInt(attr_rate));
					scriptor.setValue(DIRECT_CRITICAL_VALUE_NAME, new ScriptorVariableInt(critical));
					scriptor.setValue(DIRECT_PHYSICS_VALUE_NAME, new ScriptorVariableInt(physics));
					scriptor.setValue(DIRECT_DAMAGE_TYPE_VALUE_NAME, new ScriptorVariableInt((int)damage_type));
					scriptor.start();
				}

				return scriptor;
			}
			// 回復ダイレクト開始依頼.
			public virtual Scriptor directHeal(long heal, long hp)
			{
				// HP is applied first for the same reason as in directDamage; the script receives
				// the heal amount and the resulting hp.
				setHeal(heal, hp);

				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_HEAL_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_HEAL_VALUE_NAME, new ScriptorVariableLong(heal));
					scriptor.setValue(DIRECT_HP_VALUE_NAME, new ScriptorVariableLong(hp));
					scriptor.start();
				}

				return scriptor;
			}
			// バフダイレクト開始依頼.
			public virtual Scriptor directBuff(bool is_disp_msg, string target_name, BATTLE_BUFF buff, BATTLE_BUFF_KIND buff_kind, bool buff_failed, bool is_burst_skill)
			{
				// Each bool is passed to the script as an integer, 1 for true and 0 for false,
				// since the script variables here are integers or strings.
				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_BUFF_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(is_disp_msg ? 1 : 0));
					scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
					scriptor.setValue(DIRECT_BUFF_VALUE_NAME, new ScriptorVariableInt((int)buff));
					scriptor.setValue(DIRECT_BUFF_KIND_VALUE_NAME, new ScriptorVariableInt((int)buff_kind));
					scriptor.setValue(DIRECT_BUFF_FAILED_VALUE_NAME, new ScriptorVariableInt(buff_failed ? 1 : 0));
					scriptor.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
					scriptor.start();
				}
				
				return scriptor;
			}
			// バフ解除ダイレクト開始依頼.
			public virtual Scriptor directBuffRelease(bool is_disp_msg, string target_name, SKILL_ROLE_KIND_BUFF[] skill_role_kind_buff, SKILL_ROLE_KIND_DEBUFF[] skill_role_kind_debuff, bool buff_failed, bool is_burst_skill)
			{
				// Each array element becomes its own variable, named by index with two digits; for
				// example, a two-element buff array fills skill_role_kind_buff00 and
				// skill_role_kind_buff01. A null array adds none.
				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_BUFF_RELEASE_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(is_disp_msg ? 1 : 0));
					scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
					scriptor.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
					if(skill_role_kind_buff != null){
						for(int i = 0;i < skill_role_kind_buff.Length;i++){
							scriptor.setValue(string.Format(DIRECT_SKILL_ROLL_KIND_BUFF_VALUE_NAME_FMT, i), new ScriptorVariableInt((int)skill_role_kind_buff[i]));
						}
					}
					if(skill_role_kind_debuff != null){
						for(int i = 0;i < skill_role_kind_debuff.Length;i++){
							scriptor.setValue(string.Format(DIRECT_SKILL_ROLL_KIND_DEBUFF_VALUE_NAME_FMT, i), new ScriptorVariableInt((int)skill_role_kind_debuff[i]));
						}
					}
					scriptor.setValue(DIRECT_BUFF_FAILED_VALUE_NAME, new ScriptorVariableInt(buff_failed ? 1 : 0));
					scriptor.start();
				}

				return scriptor;
			}

			// 蘇生ダイレクト開始依頼.
			public virtual Scriptor directRevive(long heal, long hp)
			{
				// The display object is reactivated before the heal is applied, and a positive hp
				// clears BREAK so is_alive turns true again.
				obj.SetActive(true);
				setHeal(heal, hp);

				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_REVIVE_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_HEAL_VALUE_NAME, new ScriptorVariableLong(heal));
					scriptor.setValue(DIRECT_HP_VALUE_NAME, new ScriptorVariableLong(hp));
					scriptor.start();
				}

				return scriptor;
			}

			// バフ発動カウントダイレクト開始依頼.
			public virtual Scriptor directBuffEffectCount(BATTLE_BUFF buff, int count)
			{
				// The script file is chosen per buff from its integer value in three digits; for
				// example, buff value 7 loads enemy_buffeffect_count_007. A buff without such a
				// file returns null.
				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, string.Format(DIRECT_ENEMY_BUFFEFFECT_COUNT_FILE_PATH_FMT, (int)buff)) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_BUFFEFFECT_REST_COUNT_VALUE_NAME, new ScriptorVariableInt(count));
					scriptor.start();
				}
				
				return scriptor;
			}

			// バフ発動値ダイレクト開始依頼.
			public virtual Scriptor directBuffValueUp(bool is_disp_msg, string target_name, bool buff_failed, bool is_burst_skill)
			{
				// Passes the message, target name, failure and burst flags to the value-up script
				// and starts it.
				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_BUFF_VALUEUP_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(is_disp_msg ? 1 : 0));
					scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
					scriptor.setValue(DIRECT_BUFF_FAILED_VALUE_NAME, new ScriptorVariableInt(buff_failed ? 1 : 0));
					scriptor.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
					scriptor.start();
				}
				
				return scriptor;
			}

			// 領域配置ダイレクト開始依頼.
			public virtual Scriptor directHoldStore()
			{
				// The base class has no hold-store direct; returns null.
				return null;
			}

			// 領域配置ダイレクト開始依頼.
			public virtual Scriptor directAppendHoldStore(bool is_disp_msg, string target_name, BATTLE5_CARD_TYPE card_type, int skill_id, int skill_lv, int sphr_slot, int power, bool is_hold)
			{
				// The base class ignores all arguments and returns null.
				return null;
			}

			// 領域配置解除ダイレクト開始依頼.
			public virtual Scriptor directHoldRelease(bool is_disp_msg, string target_name, bool buff_failed)
			{
				// The base class has no hold-release direct; returns null.
				return null;
			}

			// アクトダイレクト開始依頼.
			public virtual Scriptor directAct()
			{
				// Loads the act script, adds only the common variables and starts it.
				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_ACT_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.start();
				}

				return scriptor;
			}

			// トランス状態変更ダイレクト開始依頼.
			public virtual Scriptor directTranceStateChange(ENEMY_TRANCE_GAUGE_STATE state, int value, int value_max, int overheat_turn)
			{
				// The gauge is not changed here. The script carries the four trance values, and
				// when it raises the "TranceStateChange" signal, notifySignalTranceStateChange
				// reads them back and applies them, so the gauge change happens at that point of
				// the script.
				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_TRANCE_STATE_CHANGE_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.AddSignalFunc("TranceStateChange", notifySignalTranceStateChange);
					scriptor.setValue(DIRECT_ENEMY_TRANCE_STATE_VALUE_NAME, new ScriptorVariableInt((int)state));
					scriptor.setValue(DIRECT_ENEMY_TRANCE_VALUE_VALUE_NAME, new ScriptorVariableInt(value));
					scriptor.setValue(DIRECT_ENEMY_TRANCE_MAX_VALUE_NAME, new ScriptorVariableInt(value_max));
					scriptor.setValue(DIRECT_ENEMY_OVERHEAT_TURN_VALUE_NAME, new ScriptorVariableInt(overheat_turn));
					scriptor.start();
				}

				return scriptor;
			}
			// オーバーヒート猶予ターン数が加算されるダイレクト開始依頼.
			public virtual Scriptor directOverHeatTurnAdd(bool is_disp_msg, string target_name, bool buff_failed, bool is_burst_skill)
			{
				// Passes the message, target name, failure and burst flags to the overheat-turn
				// script and starts it.
				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_OVERHEAT_TURN_ADD_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(is_disp_msg ? 1 : 0));
					scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
					scriptor.setValue(DIRECT_BUFF_FAILED_VALUE_NAME, new ScriptorVariableInt(buff_failed ? 1 : 0));
					scriptor.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
					scriptor.start();
				}

				return scriptor;
			}
			// ダミーカード加算ダイレクト開始依頼.
			public virtual Scriptor directAppendCardTurnAdd(bool is_disp_msg, string target_name, bool is_burst_skill)
			{
				// Like directOverHeatTurnAdd but without the failure flag.
				Scriptor	scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_APPENDCARD_TURN_ADD_FILE_PATH) == true){
					setScriptorCommonValue(scriptor);
					scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(is_disp_msg ? 1 : 0));
					scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
					scriptor.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
					scriptor.start();
				}

				return scriptor;
			}

			// ターゲットがクリックされたら.
			public void onClickTarget()
			{
				// Called by name from the UIButtonMessage added to the ON target marker. EnemySet
				// receives only the member_type.
				TMonoBehaviourSingleton<EnemySet>.Instance.selectTarget(member_type);		// ターゲット選択通知.
			}
			// ターゲット上にマウスカーソルが乗ったら.
			public void onMouseOverTarget()
			{
				// Hover handler attached by name to both ON and ON_LOW markers; passes this enemy
				// to EnemySet.
				TMonoBehaviourSingleton<EnemySet>.Instance.onMouseOverTarget(this);
			}
			// ターゲット上からマウスカーソルが外れたら.
			public void onMouseOutTarget()
			{
				TMonoBehaviourSingleton<EnemySet>.Instance.onMouseOutTarget();
			}

			// 入力開始通知.
			public void notifyInputStart()
			{
				// Sets ON_LOW before the obj check, so the target state changes even when the
				// display object is missing.
				setTarget(global::battle.TARGET_STATE.ON_LOW);

				if(obj == null){
					return;
				}

				// バリア演出を再生(生存中のみ).
				if(is_alive == true && status.buff_data.isBuff(BATTLE_BUFF.ATTACK_BARRIER) == true){
					// The barrier effect is placed at the target position but is not kept in a
					// field, so release and setTarget do not remove it.
					EffectMgr.inst.create2DAsync(getBarrierWaitFxName(), Global.ANCHOR.LT, Global.LAYER.N, 0.0f,
													(GameObject fx_obj) => {
														if(fx_obj == null){
															return;
														}
														fx_obj.transform.localPosition = getTargetPos();
													}
					);
				}
			}

			// ターン経過通知.
			public virtual void notifyTurnEnd()
			{
			}

			// 部屋切り替えからの戻り通知.
			public virtual void notifyRoomComeback()
			{
				// Re-syncs the enemy after returning from another room. HP is re-read first so
				// is_alive matches the member data. A living enemy, and for a part also a living
				// parent, is shown again with its gauge. Then buffs are refreshed, the gauge tint
				// is reset to white, the target is turned OFF and the charge is cleared.
				if(m_member_data == null){
					return;
				}

				updateHP();

				if(m_member_data.isDead() == false){
					bool	is_active = true;

					if(is_main_body == false){
						// 親が死んでいたら復帰処理は行わずに非表示にしておく.
						global::battle.MemberData	parent_member_data = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(parent_member_type);
						// A parent that cannot be found does not block showing the part.
						if(parent_member_data != null){
							is_active = (parent_member_data.isDead() == false);
						}
					}

					if(is_active){
						// 生存しているなら表示.
						this.gameObject.SetActive(true);
						if(hpset != null){
							hpset.gameObject.SetActive(true);
						}
					}
				}

				updateBuffData();

				if(hpset != null){
					WidgetChildColorChange	color_change = hpset.GetComponent<WidgetChildColorChange>();
					if(color_change != null){
						color_change.color = Color.white;
					}
				}

				// Turning the target OFF also removes the charge and attack-sign effects through
				// setTarget. The charge info itself is reset afterwards.
				setTarget(global::battle.TARGET_STATE.OFF);

				status.charge.initialize();
			}

			// バトルデバッグコマンドの実行通知.
			public virtual void notifyBtlDbgCmd()
			{
				// Re-reads HP and buffs from the member data, since a debug command may have
				// changed them directly.
				updateHP();

				updateBuffData();
			}

			// スクリプトからのシグナル通知.
			public virtual void notifySignalTranceStateChange(ScriptorBase scriptor)
			{
				// Reads back the four values that directTranceStateChange placed in the script,
				// which the script may have changed by the time of the signal.
				ScriptorVariableInt		state = scriptor.getValue<ScriptorVariableInt>(DIRECT_ENEMY_TRANCE_STATE_VALUE_NAME);
				ScriptorVariableInt		value = scriptor.getValue<ScriptorVariableInt>(DIRECT_ENEMY_TRANCE_VALUE_VALUE_NAME);
				ScriptorVariableInt		value_max = scriptor.getValue<ScriptorVariableInt>(DIRECT_ENEMY_TRANCE_MAX_VALUE_NAME);
				ScriptorVariableInt		overheat_turn = scriptor.getValue<ScriptorVariableInt>(DIRECT_ENEMY_OVERHEAT_TURN_VALUE_NAME);

				// いずれかの値が見つからなかった.
				if(state == null || value == null || value_max == null || overheat_turn == null){
					return;
				}

				// The state integer is cast back to ENEMY_TRANCE_GAUGE_STATE and all four values
				// go to the gauge through setTarget's sibling setTrance.
				setTrance((ENEMY_TRANCE_GAUGE_STATE)state.getInt(), value.getInt(), value_max.getInt(), overheat_turn.getInt());
			}

			// チャージ状態を更新.
			protected void updateCharge()
			{
				// Any existing charge effect is always removed first. A new one is requested only
				// for a living, targeted enemy with a charge turn above 0.
				UnityEngine.Object.Destroy(m_charge_fx);
				m_charge_fx = null;

				if(is_alive == false){
					return;
				}

				if(status.target.state == global::battle.TARGET_STATE.OFF){
					return;
				}

				if(status.charge.turn <= 0){
					return;
				}

				EffectMgr.inst.create2DAsync(CHARGE_FX_NAME, Global.ANCHOR.LT, Global.LAYER.N, 0.0f,
												(GameObject fx_obj) => {
													if(fx_obj == null){
														return;
													}
													UnityEngine.Object.Destroy(m_charge_fx);
													// Conditions are checked again when loading
													// finishes, because the target may have turned OFF
													// or the charge ended in the meantime.
													if(status.target.state == global::battle.TARGET_STATE.OFF || status.charge.turn <= 0){
														UnityEngine.Object.Destroy(fx_obj);
													}else{
														m_charge_fx = fx_obj;
														m_charge_fx.transform.localPosition = getTargetPos();
													}
												}
				);
			}

			// バフ表示を更新.
			protected void updateBuffUI(BATTLE_BUFF buff)
			{
				// The gauge always gets the full condition list, whatever buff changed.
				if(hpset != null){
					hpset.setBuff(status.buff_data.getCondList());
				}
				// A change of ATTR refreshes the shown attribute. ATTR_HIDE or ATTR_SEE recomputes
				// hiding: an active ATTR_SEE always shows the attribute, and otherwise either an
				// active or a passive ATTR_HIDE hides it.
				switch(buff){
				case BATTLE_BUFF.ATTR:
					updateAttr();
					break;

				case BATTLE_BUFF.ATTR_HIDE:
				case BATTLE_BUFF.ATTR_SEE:
					if(hpset != null){
						bool	is_attr_hide = false;
						if(status.buff_data.isBuff(BATTLE_BUFF.ATTR_SEE) == false){
							if(status.buff_data.isBuff(BATTLE_BUFF.ATTR_HIDE) == true || status.buff_data.isPassiveBuff(BATTLE_BUFF.ATTR_HIDE) == true){
								is_attr_hide = true;
							}
						}
						hpset.setAttrHide(is_attr_hide);
					}
					break;
				}
			}

			// 領域配置表示を更新.
			protected void updateHoldUI()
			{
				// 呪いの表示
				setBuff(BATTLE5_BUFFLIST_TYPE.NORMAL, BATTLE_BUFF.CURSE, 0, 0, null, m_territory_data.isExistCurse());
				// 祝福の表示
				setBuff(BATTLE5_BUFFLIST_TYPE.NORMAL, BATTLE_BUFF.BLESS, 0, 0, null, m_territory_data.isExistBless());
			}

			// 攻撃予告を作成.
			protected void createAttackSign()
			{
				// Removes any sign and stops when the enemy is dead, the target is OFF, no sign
				// bits are set or bit 0x4 is present. For example, attack_sign 5 (0x1 plus 0x4)
				// shows nothing.
				if(is_alive == false || status.target.state == global::battle.TARGET_STATE.OFF || status.attack_sign == 0 || (status.attack_sign & 0x4) != 0){
					deleteAttackSign();
					return;
				}
				
				// The same sign already playing or loading is not restarted.
				if(m_playing_attack_sign == status.attack_sign){
					return;
				}
				m_playing_attack_sign = status.attack_sign;

				// Discards the loaded object if deleteAttackSign ran during loading
				// (m_playing_attack_sign is 0). Otherwise it replaces the previous sign and keeps
				// the effect from deleting itself. LoopEnd is set only when both bits are present,
				// so the effect can end and let Update swap in the other one.
				Action<GameObject>	cb = (GameObject fx_obj) => {
												if(fx_obj == null){
													return;
												}

												if(m_playing_attack_sign == 0){
													UnityEngine.Object.Destroy(fx_obj);
													return;
												}

												UnityEngine.Object.Destroy(m_attack_sign);
												m_attack_sign		= fx_obj;
												m_attack_sign.transform.localPosition = getTargetPos();

												var	fx = m_attack_sign.GetComponentInChildren<rhyme.rymFXBinary>();
												if(fx != null){
													fx.AutoDelete = false;
													fx.LoopEnd = ((m_playing_attack_sign & 0x1) != 0 && (m_playing_attack_sign & 0x2) != 0);
												}
					};

				// The old sign is destroyed at once, so no earlier effect stays on screen while
				// the new one loads.
				UnityEngine.Object.DestroyObject(m_attack_sign);
				
				// Bit 0x1 is checked first. For example, attack_sign 3 starts with the first
				// effect, and Update then alternates with the second.
				if((m_playing_attack_sign & 0x1) != 0){
					EffectMgr.inst.create2DAsync(ATTACK_SIGN_FX_NAME[0], Global.ANCHOR.LT, Global.LAYER.FX, 0.0f, cb);
				}else if((m_playing_attack_sign & 0x2) != 0){
					EffectMgr.inst.create2DAsync(ATTACK_SIGN_FX_NAME[1], Global.ANCHOR.LT, Global.LAYER.FX, 0.0f, cb);
				}
			}

			// 攻撃予告を削除.
			protected void deleteAttackSign()
			{
				// Resetting the playing value to 0 also makes any pending sign callback destroy
				// its object instead of showing it.
				UnityEngine.Object.Destroy(m_attack_sign);
				m_attack_sign = null;

				m_playing_attack_sign = 0;
			}

			// スクリプトファイルをロード.
			protected bool _loadScriptor(out Scriptor scriptor, string file_path)
			{
				// On return, scriptor is non-null only when the result is true.
				scriptor = null;

				if(string.IsNullOrEmpty(file_path) == true){
					return false;
				}

				ScriptorMgr	mgr = TSingleton<ScriptorMgr>.Instance;

				// One candidate path is built per head prefix: each prefix followed by file_path,
				// in list order.
				List<string>	head_path_list = new List<string>();
				scriptor = mgr.createScriptor<BattleScriptor>(file_path);
				for(int i = 0;i < m_head_path_list.Count;i++){
					head_path_list.Add(m_head_path_list[i] + file_path);
				}

				// When loading fails, the created scriptor is removed from ScriptorMgr again
				// before null and false are returned.
				if(scriptor.loadCSV(head_path_list.ToArray()) == true){
					return true;
				}else{
					mgr.removeScriptor(scriptor);
					scriptor = null;
					return false;
				}
			}

			/// <summary>
			/// The base class picks the enemy-only barrier effect; overrides may return the shared
			/// one.
			/// </summary>
			protected virtual string getBarrierWaitFxName()
			{
				return BARRIERWAIT00_FX_NAME;
			}
		}
	}
}
