/*
 * Holds battle-wide constants, three static member-type slots, and stateless helpers for the
 * battle code. The helpers map battle enums to zero-based array indexes and back, classify result
 * commands into single, group, child and grandson tiers, and copy server protocol records or CSV
 * rows into the battle's user, enemy, card, skill, sphere, buddy and NPC AI structs. Mode and
 * speed checks read the BattleMgr singleton (TeamBtMgr for raids) on every call and answer false
 * or 1.0 when it is absent, so they can be called outside a battle. Converters take the target
 * struct by ref and mostly return early, leaving it as it was, when the source is null. Id-based
 * overloads look the row up in a container singleton and then delegate to the CSV overload, which
 * fills nested skills through the skill converter and the private extend, role and profile
 * helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;

namespace battle
{
	/// <summary>
	/// バトル関連の数値定義などをここにまとめておく。
	/// </summary>
	public sealed class BattleDefs
	{
		/// <summary>
		/// バトルに入場したメンバー数.
		/// </summary>
		public static readonly int BATTLE_MEMBER_MAX = Const.BATTLE5_USER_MAX + Const.BATTLE5_ENEMY_MAX;

        /// <summary>
        /// PvP capacity is taken from the PvP user maximum alone, unlike BATTLE_MEMBER_MAX, which
        /// adds the user and enemy maximums together.
        /// </summary>
        public static readonly int BATTLE_PVP_MEMBER_MAX = Const.BATTLE5_PVP_USER_MAX;

        //! 【重要】Animator Controllerに設定されている名前にする事.
        public static readonly string ARTHUR_OPERATE_MODE_NAME = "OPERATE_MODE";   // Animator上で設定されたパラメータ名.

        //! 【FX】イベント発火に使うプレイリスト関連
        public static readonly string ENEMY_ENTRY_PLAYLIST_NAME = "enemy_entry";   // 登場時
        public static readonly string ENEMY_DEATH_PLAYLIST_NAME = "enemy_death";   // 戦闘不能時
        public static readonly string ENEMY_AWAKE_PLAYLIST_NAME = "enemy_awake";   // 1st・2nd最終形態になった時

		/// <summary>
		/// 自分のメンバータイプ.
		/// </summary>
		private static BATTLE5_MEMBER_TYPE self_member_type = BATTLE5_MEMBER_TYPE.NONE;

		/// <summary>
		/// 操作中のプレイヤーのメンバータイプ(ユーザ及び敵).
		/// </summary>
		private static BATTLE5_MEMBER_TYPE player_member_type = BATTLE5_MEMBER_TYPE.NONE;

        /// <summary>
        /// ボイスが再生中のデッキ上のカードのメンバータイプ.
        /// </summary>
        private static BATTLE5_MEMBER_TYPE card_play_member_type = BATTLE5_MEMBER_TYPE.NONE;


		/// <summary>
		/// 自分のメンバータイプを取得する.
		/// </summary>
		/// <returns>自分のメンバータイプ.</returns>
		public static BATTLE5_MEMBER_TYPE getSelfMemberType()
		{
			// The backing field is static, so every caller shares one value, and it stays set from
			// one battle to the next until setSelfMemberType overwrites it. It reads NONE until
			// the first set.
			return self_member_type;
		}

		/// <summary>
		/// 自分のメンバータイプを設定する.
		/// </summary>
		/// <param name="type">自分のメンバータイプ.</param>
		public static void setSelfMemberType(BATTLE5_MEMBER_TYPE type)
		{
			// No validation: any value, including NONE or a non-user type, is stored as given, and
			// isSelfMemberType compares against it from then on.
			self_member_type = type;
		}


		/// <summary>
		/// 操作中のプレイヤーのメンバータイプ(ユーザ及び敵)を取得する.
		/// </summary>
		/// <returns>操作中のプレイヤーメンバータイプ.</returns>
		public static BATTLE5_MEMBER_TYPE getPlayerMemberType()
		{
			// Static and shared like the self slot. Because it can hold an enemy type as well as a
			// user type, isPlayerMemberType can be true for an enemy.
			return player_member_type;
		}

		/// <summary>
		/// 操作中のプレイヤーのメンバータイプ(ユーザ及び敵)を設定する.
		/// </summary>
		/// <param name="type">操作中のプレイヤーメンバータイプ.</param>
		public static void setPlayerMemberType(BATTLE5_MEMBER_TYPE type)
		{
			// Stored without checks. The setter does not reset it between battles, so a stale
			// value remains until the next call.
			player_member_type = type;
		}


        /// <summary>
        /// ボイスが再生中のデッキ上のカードのメンバータイプを取得する.
        /// </summary>
        public static BATTLE5_MEMBER_TYPE getCardPlayMemberType()
        {
            // Returns whatever setCardPlayMemberType last stored, or NONE if it was never set.
            // Nothing in this class clears it.
            return card_play_member_type;
        }

        /// <summary>
        /// ボイスが再生中のデッキ上のカードのメンバータイプを設定する.
        /// </summary>
        public static void setCardPlayMemberType(BATTLE5_MEMBER_TYPE type)
        {
            // Any member type is accepted and replaces the previous one outright. No history of
            // earlier voice owners is kept.
            card_play_member_type = type;
        }


		/// <summary>
		/// メンバータイプから、配列参照用のindexを取得する.
		/// </summary>
		/// <returns>メンバータイプのindex.</returns>
		/// <param name="type">メンバータイプ.</param>
		public static int getMemberTypeIndex(BATTLE5_MEMBER_TYPE type)
		{
			// NONE yields the sentinel -1, so callers must test for a negative result before using
			// it as an array index.
			if (type == BATTLE5_MEMBER_TYPE.NONE) return -1;

			// Offset of the type's integer value from USER1, with no upper bound check: USER1
			// gives 0. For non-user types the result depends only on where they sit in the enum
			// relative to USER1.
			return (int)type - (int)BATTLE5_MEMBER_TYPE.USER1;
		}

		/// <summary>
		/// メンバータイプから、配列参照用のユーザーindexを取得する.
		/// </summary>
		/// <returns>ユーザーメンバータイプのindex.</returns>
		/// <param name="type">ユーザーメンバータイプ.</param>
		public static int getUserMemberTypeIndex(BATTLE5_MEMBER_TYPE type)
		{
			// Only USER1..USER4 pass; every other type, including NONE and HELP_CARD, returns -1.
			if (! isUserMember(type)) return -1;

			// Same arithmetic as getMemberTypeIndex, but reached only for user types, so USER1
			// gives 0 and USER4 gives USER4's offset from USER1.
			return (int)type - (int)BATTLE5_MEMBER_TYPE.USER1;
		}

		/// <summary>
		/// メンバータイプから、配列参照用の敵indexを取得する.
		/// </summary>
		/// <returns>敵メンバータイプのindex.</returns>
		/// <param name="type">敵メンバータイプ.</param>
		public static int getEnemyMemberTypeIndex(BATTLE5_MEMBER_TYPE type)
		{
			// Only ENEMY1..ENEMY4 pass; anything else returns -1.
			if (! isEnemyMember(type)) return -1;
			
			// Measured from ENEMY1 rather than USER1, so ENEMY1 gives 0. Enemy indexes therefore
			// share the same low numbers as user indexes and address a separate enemy-only array.
			return (int)type - (int)BATTLE5_MEMBER_TYPE.ENEMY1;
		}


		/// <summary>
		/// カードの配置タイプから、配列参照用のindexを取得する.
		/// </summary>
		/// <returns>カードの配置タイプのindex.</returns>
		/// <param name="type">カードの配置タイプ.</param>
		public static int getCardTypeIndex(BATTLE5_CARD_TYPE type)
		{
			// Offset from HAND1. Hand and support card types are both indexed in one space whose
			// size is the deck maximum plus the support deck maximum.
			int idx = (int)type - (int)BATTLE5_CARD_TYPE.HAND1;

			// 例外処理
			if (idx < 0) idx = 0;
			// Clamping instead of failing: with a hypothetical combined maximum of 20, an offset
			// of -3 becomes 0 and an offset of 25 becomes 19. Distinct out-of-range types can
			// therefore land on the same slot.
			if (idx >= Const.BATTLE5_CARD_DECK_MAX + Const.BATTLE5_CARD_SUPPORT_DECK_MAX) idx = Const.BATTLE5_CARD_DECK_MAX + Const.BATTLE5_CARD_SUPPORT_DECK_MAX - 1;

			return idx;
		}


		/// <summary>
		/// スフィアスロットから、配列参照用のindexを取得する.
		/// </summary>
		/// <returns>スフィアスロットのindex.</returns>
		/// <param name="slot">スフィアスロット.</param>
		public static int getSphrSlotIndex(BATTLE5_SPHR_SLOT slot)
		{
			// Offset from SLOT1, so SLOT1 maps to 0.
			int idx = (int)slot - (int)BATTLE5_SPHR_SLOT.SLOT1;
			
			// 例外処理
			if (idx < 0) idx = 0;
			// Clamped into 0..DECK_SPHR_MAX-1 so the result can always index a sphere array of
			// that length, at the cost of folding bad slots onto the ends.
			if (idx >= Const.DECK_SPHR_MAX) idx = Const.DECK_SPHR_MAX - 1;
			
			return idx;
		}


		/// <summary>
		/// バディタイプから、配列参照用のindexを取得する.
		/// </summary>
		/// <returns>バディタイプのindex.</returns>
		/// <param name="type">バディタイプ.</param>
		public static int getBuddyTypeIndex(BATTLE5_BUDDY_TYPE type)
		{
			// Offset from BUDDY1, so BUDDY1 maps to 0. cnvIndex2BuddyType performs the reverse
			// step.
			int idx = (int)type - (int)BATTLE5_BUDDY_TYPE.BUDDY1;
			
			// 例外処理
			if (idx < 0) idx = 0;
			// Out-of-range values are clamped to 0 or DECK_BUDDY_MAX-1 rather than rejected.
			if (idx >= Const.DECK_BUDDY_MAX) idx = Const.DECK_BUDDY_MAX - 1;
			
			return idx;
		}

		/*
		 * @param	slot	キャラクターのバースト技スロット数値.
		 */
		public static int getBurstSkillSlotIndex(BATTLE5_BURST_SKILL_SLOT slot)
		{
			// Offset from SKILL1, clamped below to 0 so that a slot before SKILL1 still yields a
			// usable index.
			int idx = (int)slot - (int)BATTLE5_BURST_SKILL_SLOT.SKILL1;
			
			// 例外処理
			if (idx < 0) idx = 0;
			// Clamped above to BURST_SKILL_MAX-1. cnvIndex2BurstSkillSlot performs the reverse
			// step but does not clamp.
			if (idx >= Const.BURST_SKILL_MAX) idx = Const.BURST_SKILL_MAX - 1;
			
			return idx;
		}

		/// <summary>
		/// 引いたメンバータイプが自分のメンバータイプと一致するかチェックする.
		/// </summary>
		/// <returns>自分のメンバータイプならtrue.</returns>
		/// <param name="type">メンバータイプ.</param>
		public static bool isSelfMemberType(BATTLE5_MEMBER_TYPE type)
		{
			// Plain equality with the stored slot. Before setSelfMemberType runs, the slot is
			// NONE, so passing NONE returns true.
			return (getSelfMemberType() == type);
		}


		/// <summary>
		/// 引いたメンバータイプが操作中のプレイヤーのメンバータイプと一致するかチェックする.
		/// </summary>
		/// <returns>操作中のプレイヤーメンバータイプならtrue.</returns>
		/// <param name="type">メンバータイプ.</param>
		public static bool isPlayerMemberType(BATTLE5_MEMBER_TYPE type)
		{
			// Plain equality with the player slot. It has the same NONE-equals-NONE case before
			// the slot is set.
			return (getPlayerMemberType() == type);
		}


		/// <summary>
		/// 引いたメンバータイプがユーザーなのかチェックする.
		/// </summary>
		/// <returns>ユーザーならtrue.</returns>
		/// <param name="type">メンバータイプ.</param>
		public static bool isUserMember(BATTLE5_MEMBER_TYPE type)
		{
			// Inclusive range test on the enum's integer values, so any value declared between
			// USER1 and USER4 also counts as a user.
			return ((int)BATTLE5_MEMBER_TYPE.USER1 <= (int)type && (int)type <= (int)BATTLE5_MEMBER_TYPE.USER4);
		}
		
		
		/// <summary>
		/// 引いたメンバータイプが敵なのかチェックする.
		/// </summary>
		/// <returns>敵ならtrue.</returns>
		/// <param name="type">メンバータイプ.</param>
		public static bool isEnemyMember(BATTLE5_MEMBER_TYPE type)
		{
			// Inclusive range ENEMY1..ENEMY4, tested the same way as isUserMember.
			return ((int)BATTLE5_MEMBER_TYPE.ENEMY1 <= (int)type && (int)type <= (int)BATTLE5_MEMBER_TYPE.ENEMY4);
		}


		/// <summary>
		/// 引いたメンバータイプが応援カードなのかチェックする.
		/// </summary>
		/// <returns>応援カードならtrue.</returns>
		/// <param name="type">メンバータイプ.</param>
		public static bool isHelpCardMember(BATTLE5_MEMBER_TYPE type)
		{
			// HELP_CARD is neither a user nor an enemy, so getUserMemberTypeIndex and
			// getEnemyMemberTypeIndex both return -1 for it.
			return (type == BATTLE5_MEMBER_TYPE.HELP_CARD);
		}


		/// <summary>
		/// 引いた敵のタイプがボスかどうかチェックする.
		/// </summary>
		/// <returns><c>true</c>, if member was bossed, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public static bool isBoss(ENEMY_TYPE type)
		{
			// BOSS, RARE_BOSS and AWAKE all count as boss, and every other enemy type is not a
			// boss.
			switch (type)
			{
				case ENEMY_TYPE.BOSS:
				case ENEMY_TYPE.RARE_BOSS:
				case ENEMY_TYPE.AWAKE:
				{
					return true;
				}
				default :
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Gets the battle game speed.
		/// </summary>
		/// <returns>The battle game speed.</returns>
		public static float getBattleGameSpeed()
		{
			// With no BattleMgr, the method skips the switch and falls through to the normal speed
			// of 1.0.
			if (TSingleton<BattleMgr>.getInstance() != null)
			{
				BattleMgr mgr = TSingleton<BattleMgr>.getInstance();
				// Fixed multipliers: SPEED_DEFAULT 1.0, SPEED_UP1 1.5, SPEED_UP2 2.0 and SPEED_UP3
				// 5.0. Any mode not listed skips every case and ends at the final 1.0.
				switch(mgr.battleSpeedMode)
				{
					case BATTLE_SPEED_MODE.SPEED_DEFAULT:	return 1.0f;
					case BATTLE_SPEED_MODE.SPEED_UP1:	return 1.5f;
					case BATTLE_SPEED_MODE.SPEED_UP2:	return 2.0f;
                    case BATTLE_SPEED_MODE.SPEED_UP3:   return 5.0f;
					// The server-driven mode takes its speed from whichever server manager exists,
					// checking BattlesvMgr before PvPsvMgr. If both exist, the BattlesvMgr value
					// wins.
					case BATTLE_SPEED_MODE.SPEED_UP_SV_NUM:
					{
						if(TSingleton<BattlesvMgr>.getInstance() != null)
						{
							return TSingleton<BattlesvMgr>.getInstance().GetBattleGameSpeed();
						}
                        else if (TSingleton<PvPsvMgr>.getInstance() != null)
                        {
                            return TSingleton<PvPsvMgr>.getInstance().GetBattleGameSpeed();
                        }
						// Reached only when neither server manager exists. The break leaves the
						// switch, and the method then returns 1.0.
						break;
					}
				}
			}

			// This single default covers a missing BattleMgr, unlisted modes and the server mode
			// with no server manager.
			return 1.0f;
		}


		/// <summary>
		/// メンバータイプからバトルエフェクトのターゲットを取得する.
		/// </summary>
		/// <returns>バトルエフェクトのターゲット.</returns>
		/// <param name="type">メンバータイプ.</param>
		public static BattleFxCsvData.TARGET getBattleFxTarget(BATTLE5_MEMBER_TYPE type)
		{
			// Always assigned by one of the three branches below before it is returned.
			BattleFxCsvData.TARGET target;

			// アーサーか？
			if (BattleDefs.isUserMember(type))
			{
				// Every user slot (USER1..USER4) maps to the ARTHUR target, whatever the battle
				// mode.
				target = BattleFxCsvData.TARGET.ARTHUR;			// アーサー.
			}
			// 敵か？
			else if (BattleDefs.isEnemyMember(type))
			{
				// An enemy slot becomes PARTNER in either PvP mode and ENEMY otherwise, so the
				// same member type picks a different FX target depending on BattleMgr's
				// battleMode.
				target = BattleDefs.isPvPMode() ?
					BattleFxCsvData.TARGET.PARTNER :			// パートナー(PvPの場合の敵).
					BattleFxCsvData.TARGET.ENEMY;			// バトルの場合の敵.
			}
			else
			{
				// NONE, HELP_CARD and any other non-user, non-enemy type get no FX target.
				target = BattleFxCsvData.TARGET.NONE;
			}

			return target;
		}


		/// <summary>
		/// Determines whether this instance is online battle.
		/// </summary>
		/// <returns>オンラインならtrue、そうでなければfalse.</returns>
		public static bool isOnlineBattle()
		{
			// With no manager, the battle is reported as offline.
			if (TSingleton<BattleMgr>.getInstance() == null)
			{
				return false;
			}
			else
			{
				// TEAMBATTLE, PVP_ONLINE and TEAMRACE count as online. Offline PVP, STORY and all
				// other modes do not.
				switch (TSingleton<BattleMgr>.getInstance().battleMode)
				{
					case BATTLE5_MODE.TEAMBATTLE:
					case BATTLE5_MODE.PVP_ONLINE:
                    case BATTLE5_MODE.TEAMRACE:
						return true;
					default:
						return false;
				}
			}
		}


		/// <summary>
		/// マルチプレイか(オンライン、オフライン問わず).
		/// </summary>
		/// <returns><c>true</c>, if multi battle was ised, <c>false</c> otherwise.</returns>
		public static bool isMultiBattle()
		{
			// With no manager, the battle is reported as not multiplayer.
			if (TSingleton<BattleMgr>.getInstance() == null)
			{
				return false;
			}
			else
			{
				// Only TEAMBATTLE and TEAMRACE count. PVP_ONLINE is online but not multi, so
				// isOnlineBattle and isMultiBattle disagree for it.
				switch (TSingleton<BattleMgr>.getInstance().battleMode)
				{
					case BATTLE5_MODE.TEAMBATTLE:
                    case BATTLE5_MODE.TEAMRACE:
						return true;
					default:
						return false;
				}
			}
		}


		/// <summary>
		/// PvPモードかチェックする.
		/// </summary>
		/// <returns><c>true</c>, if PvP モード was ised, <c>false</c> otherwise.</returns>
		public static bool isPvPMode()
		{
			// With no manager, PvP checks such as getBattleFxTarget and cnvMemberType treat the
			// battle as non-PvP.
			if (TSingleton<BattleMgr>.getInstance() == null)
			{
				return false;
			}
			else
			{
				// Offline PVP and PVP_ONLINE both count. The online check separates them when
				// needed.
				switch (TSingleton<BattleMgr>.getInstance().battleMode)
				{
					case BATTLE5_MODE.PVP:
					case BATTLE5_MODE.PVP_ONLINE:
						return true;
					default:
						return false;
				}
			}
		}


		/// <summary>
		/// レイドモードかチェックする.
		/// </summary>
		/// <returns><c>true</c>if it is raid mode, <c>false</c> otherwise.</returns>
		public static bool isRaidBattle() 
		{
			// Reads TeamBtMgr rather than BattleMgr, so the result does not depend on battleMode
			// and can be true whenever a TeamBtMgr with a boss group is present.
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance();
			if (mgr == null)
			{
				return false;
			}

			// A manager without boss group info is never a raid.
			if (mgr.mbossGrpInfo == null)
			{
				return false;
			}

			// The raw stage_type integer is cast to STAGE_TYPE. Only SCORE and MAIN_SCORE mean
			// raid, and any other value, including one outside the enum, returns false.
			switch ((STAGE_TYPE)mgr.mbossGrpInfo.stage_type)
			{
				case STAGE_TYPE.SCORE:
				case STAGE_TYPE.MAIN_SCORE:
					return true;
			}

			return false;
		}


		/// <summary>
		/// アーサーのカード入れ替えが可能かチェックする.
		/// </summary>
		/// <returns><c>true</c>, if arthur change was caned, <c>false</c> otherwise.</returns>
		/// <param name="isIncluedOwn">自分が操作中であっても可能として判定するかどうか(これ無いと入場タイミングで使えず死ぬ).</param>
		public static bool isCanChangeArthur(bool isIncluedOwn)
		{
			// バトルマネージャがなければダメ
			if (TSingleton<BattleMgr>.getInstance() == null)
			{
				// No manager means no battle, so swapping is refused before any mode or
				// operate-mode check.
				return false;
			}

			// 各モードに応じた個別の事情で判定する
			switch (TSingleton<BattleMgr>.getInstance().battleMode)
			{
				// TeamBattleの場合はできない.
				case BATTLE5_MODE.TEAMBATTLE: return false;
				// PvPの場合はできない.
				case BATTLE5_MODE.PVP: return false;
				// PVP_ONLINE is not refused here. It breaks out and continues to the operate-mode
				// checks below, unlike offline PVP.
				case BATTLE5_MODE.PVP_ONLINE: break;
				// TeamRaceの場合は出来ない.
				case BATTLE5_MODE.TEAMRACE: return false;
                // ストーリモードだったら状況次第
                case BATTLE5_MODE.STORY:
                {
                    // In STORY the swap is refused when BattleMgr reports a skip-story server
                    // index. Otherwise STORY continues like PVP_ONLINE and every unlisted mode.
                    if (TSingleton<BattleMgr>.getInstance().isSkipStorySvIdx())
                    {
                        return false;
                    }
                    break;
                }
			}

			// 自分が操作中であっても可能か
			if (isIncluedOwn)
			{
				// With isIncluedOwn set, the manual-mode test is skipped, so the swap is allowed
				// regardless of the current operate mode. The entry-timing path relies on this.
				return true;
			}

			// 手動以外の指示モードの場合はだめ
			return (isManualArthurOperateMode());
		}


		/// <summary>
		/// マニュアルアーサー操作モードか.
		/// </summary>
		/// <returns><c>true</c>, if manual arthur operate mode, <c>false</c> otherwise.</returns>
		public static bool isManualArthurOperateMode()
		{
			// With no manager, the operate mode counts as not manual.
			if (TSingleton<BattleMgr>.getInstance() == null)
			{
				return false;
			}
			
			// ALL_MANUAL and ONE_MANUAL both count as manual. The auto and log modes below use
			// exact single-value checks instead.
			switch (TSingleton<BattleMgr>.getInstance().arthur_operate_mode)
			{
				case ARTHUR_OPERATE_MODE.ALL_MANUAL:
				case ARTHUR_OPERATE_MODE.ONE_MANUAL:
					return true;
				default:
					return false;
			}		
		}


		/// <summary>
		/// オート操作モードか.
		/// </summary>
		/// <returns><c>true</c>, if auto operate mode, <c>false</c> otherwise.</returns>
		public static bool isAutoArthurOperateMode()
		{
			// With no manager, the operate mode counts as not auto.
			if (TSingleton<BattleMgr>.getInstance() == null)
			{
				return false;
			}
			
			// Only ALL_AUTO is auto. ONE_MANUAL is manual, so a mode can be neither auto nor log
			// while still being manual.
			return (TSingleton<BattleMgr>.getInstance().arthur_operate_mode == ARTHUR_OPERATE_MODE.ALL_AUTO);
		}

		/// <summary>
		/// ログ操作モードか.
		/// </summary>
		/// <returns><c>true</c>, if Log operate mode, <c>false</c> otherwise.</returns>
		public static bool isLogArthurOperateMode()
		{
			// With no manager, the operate mode counts as not log playback.
			if (TSingleton<BattleMgr>.getInstance() == null)
			{
				return false;
			}
			
			// True only for PLAY_RESCMD_LOG. This mode is neither manual nor auto, so
			// isCanChangeArthur(false) refuses swaps during it.
			return (TSingleton<BattleMgr>.getInstance().arthur_operate_mode == ARTHUR_OPERATE_MODE.PLAY_RESCMD_LOG);
		}


		/// <summary>
		/// Determines whether this instance is hand card the specified type.
		/// </summary>
		/// <returns><c>true</c> if this instance is hand card the specified type; otherwise, <c>false</c>.</returns>
		/// <param name="type">Type.</param>
		public static bool isHandCard(BATTLE5_CARD_TYPE type)
		{
			// Inclusive integer range HAND1..HAND10. getCardTypeIndex uses HAND1 as its zero point
			// as well.
			return ((int)BATTLE5_CARD_TYPE.HAND1 <= (int)type && (int)type <= (int)BATTLE5_CARD_TYPE.HAND10);
		}


		/// <summary>
		/// Determines whether this instance is support card the specified type.
		/// </summary>
		/// <returns><c>true</c> if this instance is support card the specified type; otherwise, <c>false</c>.</returns>
		/// <param name="type">Type.</param>
		public static bool isSupportCard(BATTLE5_CARD_TYPE type)
		{
			// Inclusive integer range SUPPORT1..SUPPORT10, tested the same way as isHandCard.
			return ((int)BATTLE5_CARD_TYPE.SUPPORT1 <= (int)type && (int)type <= (int)BATTLE5_CARD_TYPE.SUPPORT10);
		}


        public static bool isAppendCard(BATTLE5_CARD_TYPE type)
        {
            // Only the two append types count. They are matched by exact value, not by range.
            return ((type == BATTLE5_CARD_TYPE.APPEND_CARD_CURSE) || (type == BATTLE5_CARD_TYPE.APPEND_CARD_BLESS));
        }



		/// <summary>
		/// Determines whether this instance is result command debug the specified result_cmd.
		/// </summary>
		/// <returns><c>true</c> if this instance is result command debug the specified result_cmd; otherwise, <c>false</c>.</returns>
		/// <param name="result_cmd">Result_cmd.</param>
		public static bool isResultCmdDebug(BATTLE5_RESULT_CMD result_cmd)
		{
			// DEBUG is the only debug command, and it appears in none of the partition, child or
			// grandson lists below.
			switch (result_cmd)
			{
				case BATTLE5_RESULT_CMD.DEBUG:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Determines whether this instance is result command single the specified result_cmd.
		/// </summary>
		/// <returns><c>true</c> if this instance is result command single the specified result_cmd; otherwise, <c>false</c>.</returns>
		/// <param name="result_cmd">Result_cmd.</param>
		public static bool isResultCmdSingle(BATTLE5_RESULT_CMD result_cmd)
		{
			// Single commands stand alone. Together with isResultCmdGroup, this list must equal
			// the set accepted by isResultCmdPartition, so a command added here must also be added
			// there.
			switch (result_cmd)
			{
				case BATTLE5_RESULT_CMD.ERR:
				case BATTLE5_RESULT_CMD.TURN:
				case BATTLE5_RESULT_CMD.END:
				case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
				case BATTLE5_RESULT_CMD.STORY_END:
				case BATTLE5_RESULT_CMD.CONTINUE_PHASE:
				case BATTLE5_RESULT_CMD.ENABLE_TARGET:
				case BATTLE5_RESULT_CMD.CHARM:
				case BATTLE5_RESULT_CMD.STAN:
				case BATTLE5_RESULT_CMD.CARD_DECK:
				case BATTLE5_RESULT_CMD.BUFF_PARTITION:
                case BATTLE5_RESULT_CMD.ENEMY_INITIATIVE:
                case BATTLE5_RESULT_CMD.INPUT_CMD:
                case BATTLE5_RESULT_CMD.HAND_DISCARD:
                case BATTLE5_RESULT_CMD.ATTACK_PARTITION:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Determines whether this instance is result command group the specified result_cmd.
		/// </summary>
		/// <returns><c>true</c> if this instance is result command group the specified result_cmd; otherwise, <c>false</c>.</returns>
		/// <param name="result_cmd">Result_cmd.</param>
		public static bool isResultCmdGroup(BATTLE5_RESULT_CMD result_cmd)
		{
			// Group commands head a run of results. The child and grandson commands below are the
			// ones that can never be partitions themselves.
			switch (result_cmd)
			{
				case BATTLE5_RESULT_CMD.SKILL:
				case BATTLE5_RESULT_CMD.CARD_SKILL:
				case BATTLE5_RESULT_CMD.BUFF_EFFECT:
				case BATTLE5_RESULT_CMD.FIELD_SKILL:
				case BATTLE5_RESULT_CMD.SPHR_SKILL:
				case BATTLE5_RESULT_CMD.GIMMICK_SKILL:
				case BATTLE5_RESULT_CMD.HOLD_SKILL:
                case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE_EFFECT:
                case BATTLE5_RESULT_CMD.BURST_SKILL:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}


		/// <summary>
		/// Determines whether this instance is result command partition the specified result_cmd.
		/// </summary>
		/// <returns><c>true</c> if this instance is result command partition the specified result_cmd; otherwise, <c>false</c>.</returns>
		/// <param name="result_cmd">Result_cmd.</param>
		public static bool isResultCmdPartition(BATTLE5_RESULT_CMD result_cmd)
		{
			// Union of the group list and the single list, repeated case by case. Keeping the
			// three lists in step is what lets the child and grandson checks exclude every
			// partition command.
			switch (result_cmd)
			{
				case BATTLE5_RESULT_CMD.SKILL:
				case BATTLE5_RESULT_CMD.CARD_SKILL:
				case BATTLE5_RESULT_CMD.BUFF_EFFECT:
				case BATTLE5_RESULT_CMD.FIELD_SKILL:
				case BATTLE5_RESULT_CMD.SPHR_SKILL:
				case BATTLE5_RESULT_CMD.GIMMICK_SKILL:
				case BATTLE5_RESULT_CMD.HOLD_SKILL:
                case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE_EFFECT:
                case BATTLE5_RESULT_CMD.BURST_SKILL:
				
				case BATTLE5_RESULT_CMD.ERR:
				case BATTLE5_RESULT_CMD.TURN:
				case BATTLE5_RESULT_CMD.END:
				case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
				case BATTLE5_RESULT_CMD.STORY_END:
				case BATTLE5_RESULT_CMD.CONTINUE_PHASE:
				case BATTLE5_RESULT_CMD.ENABLE_TARGET:
				case BATTLE5_RESULT_CMD.CHARM:
				case BATTLE5_RESULT_CMD.STAN:
				case BATTLE5_RESULT_CMD.CARD_DECK:
				case BATTLE5_RESULT_CMD.BUFF_PARTITION:
                case BATTLE5_RESULT_CMD.ENEMY_INITIATIVE:
                case BATTLE5_RESULT_CMD.INPUT_CMD:
                case BATTLE5_RESULT_CMD.HAND_DISCARD:
                case BATTLE5_RESULT_CMD.ATTACK_PARTITION:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}
		
		
		/// <summary>
		/// Determines whether this instance is result command group child the specified result_cmd.
		/// </summary>
		/// <returns><c>true</c> if this instance is result command group child the specified result_cmd; otherwise, <c>false</c>.</returns>
		/// <param name="result_cmd">Result_cmd.</param>
		public static bool isResultCmdGroupChild(BATTLE5_RESULT_CMD result_cmd)
		{
			// The partition check runs first, so a command listed both here and in a partition
			// list is treated as a partition, not a child.
			if (isResultCmdPartition(result_cmd))
			{
				return false;
			}

			// Child-tier commands such as DMG, HEAL and BUFF. Anything not listed, including
			// grandson commands, returns false.
			switch (result_cmd)
			{
				case BATTLE5_RESULT_CMD.DMG:
				case BATTLE5_RESULT_CMD.HEAL:
				case BATTLE5_RESULT_CMD.BUFF:
				case BATTLE5_RESULT_CMD.HP_CUT:
                case BATTLE5_RESULT_CMD.DEBUFF_FAILED:
                case BATTLE5_RESULT_CMD.BUFF_RELEASE:
                case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:
                case BATTLE5_RESULT_CMD.SKILL_REVIVE:
				case BATTLE5_RESULT_CMD.PASSIVE_BUFF:
                case BATTLE5_RESULT_CMD.PARTS_BREAK:
                case BATTLE5_RESULT_CMD.ENEMY_BREAK:
                case BATTLE5_RESULT_CMD.BUFF_VALUE_UP:
                case BATTLE5_RESULT_CMD.BUFF_VALUE_UP_FAILED:
                case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD:
                case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD_FAILED:
				case BATTLE5_RESULT_CMD.TRANCE_GAUGE_ADD:
				case BATTLE5_RESULT_CMD.APPEND_CARD_TURN_ADD:
				case BATTLE5_RESULT_CMD.BURST_GAUGE_VALUE:
				case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE:
				case BATTLE5_RESULT_CMD.HOLD_SET:
				case BATTLE5_RESULT_CMD.HOLD_RELEASE:
				case BATTLE5_RESULT_CMD.CARD_BUFF:
				case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}


		/// <summary>
		/// Determines whether this instance is result command group grandson the specified result_cmd.
		/// </summary>
		/// <returns><c>true</c> if this instance is result command group grandson the specified result_cmd; otherwise, <c>false</c>.</returns>
		/// <param name="result_cmd">Result_cmd.</param>
		public static bool isResultCmdGroupGrandson(BATTLE5_RESULT_CMD result_cmd)
		{
			// The same partition exclusion as the child check, applied before the grandson list.
			if (isResultCmdPartition(result_cmd))
			{
				return false;
			}

			// Grandson-tier commands such as CARD_UPDATE, HP and BUFF_LOST. This list is kept
			// disjoint from the child list above, so each command belongs to at most one tier.
			switch (result_cmd)
			{
				case BATTLE5_RESULT_CMD.CARD_UPDATE:
				case BATTLE5_RESULT_CMD.CARD_COST:
				case BATTLE5_RESULT_CMD.CARD_STATE:
				case BATTLE5_RESULT_CMD.REWRITE:
                case BATTLE5_RESULT_CMD.PARTS_BREAK_DROP:
                case BATTLE5_RESULT_CMD.ENEMY_BREAK_DROP:
                case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_REACTION:
                case BATTLE5_RESULT_CMD.ENEMY_OVER_HEAT_REMAINDER:
                case BATTLE5_RESULT_CMD.HP:
				case BATTLE5_RESULT_CMD.BASE_PARAM:
				case BATTLE5_RESULT_CMD.BATTLE_PARAM:
                case BATTLE5_RESULT_CMD.CARD_UPDATE2:
                case BATTLE5_RESULT_CMD.SPHR_UPDATE2:
                case BATTLE5_RESULT_CMD.HOLD_LOST:
				case BATTLE5_RESULT_CMD.BUFF_LOST_ONE:
				case BATTLE5_RESULT_CMD.BUFF_LOST:
				case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
				case BATTLE5_RESULT_CMD.SPHR_UPDATE:
				case BATTLE5_RESULT_CMD.ADD_CARD_BUFF:
				case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE:
				case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_REACTION:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}

		/// <summary>
		/// デッキ情報をユーザデータに変換する.
		/// </summary>
		/// <param name="ud">User data.</param>
		/// <param name="cost_initial">Cost initial.</param>
		/// <param name="hold_max">Hold max.</param>
		/// <param name="info">Info.</param>
		/// <param name="avatarInfo">Avatar info.</param>
		/// <param name="isRstAll">If set to <c>true</c> is rst all.</param>
		public static void cnvDeckInfo2UserData(
			ref UserData ud, 
			int cost_initial, 
			int hold_max, 
			proto.DeckInfo info, 
			proto.AvatarInfo avatarInfo, 
			bool isRstAll)
		{
			// A null deck leaves ud untouched, including hold_max and cost_initial, so the caller
			// keeps whatever it held before.
			if (info == null) return;

			// The stat array comes from DeckUtility and is read by the DECK_PRM_IDX constants, so
			// the order of its entries is defined there, not here.
			int[] tmpArray = DeckUtility.GetDeckParam(info);

            // hp and hp_max both take the deck HP, so the member starts the battle at full health.
            ud.hp = tmpArray[BATTLE_CONST.DECK_PRM_IDX.HP];
            ud.hp_max = tmpArray[BATTLE_CONST.DECK_PRM_IDX.HP];
            ud.atkp = tmpArray[BATTLE_CONST.DECK_PRM_IDX.ATK];
            ud.intp = tmpArray[BATTLE_CONST.DECK_PRM_IDX.INT];
            ud.mndp = tmpArray[BATTLE_CONST.DECK_PRM_IDX.MND];

			ud.job_type = (JOB_TYPE)info.job_type;
			ud.arthur_type = (ARTHUR_TYPE)info.arthur_type;
			ud.cost_initial = cost_initial;

			// When the caller passes no avatar, one is looked up by arthur_type. If that lookup
			// also yields null, costume and parts keep their previous values.
			if (avatarInfo == null) avatarInfo = TSingleton<CardMgr>.getInstance().GetAvatarDataInfo(info.arthur_type);
			if (avatarInfo != null)
			{
                ud.costume_id = avatarInfo.costumeid;
				// Parts are read at indexes 0 through 6, so a non-null parts array must hold at
				// least seven entries.
				if (avatarInfo.avatar_partsids != null)
				{
					ud.avatar_parts0_id = avatarInfo.avatar_partsids[0];
					ud.avatar_parts1_id = avatarInfo.avatar_partsids[1];
					ud.avatar_parts2_id = avatarInfo.avatar_partsids[2];
					ud.avatar_parts3_id = avatarInfo.avatar_partsids[3];
					ud.avatar_parts4_id = avatarInfo.avatar_partsids[4];
					ud.avatar_parts5_id = avatarInfo.avatar_partsids[5];
					ud.avatar_parts6_id = avatarInfo.avatar_partsids[6];
				}
			}

            // Runs after the avatar copy, so in this case the PvP start data's costume replaces
            // the avatar costume. arthur_type is treated as 1-based when indexing
            // pvp_my_costumeid.
            if (isRstAll)
            {
                //衣装をRST定義に書き替える
                ud.costume_id = TSingleton<PvPMgr>.getInstance().pvpStartData.pvp_my_costumeid[info.arthur_type-1];
            }
            
			// hold_max is written last, and only when info was non-null.
			ud.hold_max = hold_max;
		}


		/// <summary>
		/// パートナーデッキ情報をユーザデータに変換する.
		/// </summary>
		/// <param name="ud">User data.</param>
		/// <param name="cost_initial">Cost initial.</param>
		/// <param name="hold_max">Hold max.</param>
		/// <param name="info">Info.</param>
		public static void cnvPartnerDeckInfo2UserData(
			ref UserData ud, 
			int cost_initial, 
			int hold_max, 
			proto.PartnerDeckInfo info)
		{
			// A null record leaves ud unchanged.
			if (info == null) return;

			// Unlike the other user-data converters, this one also copies the partner's user id.
			ud.userid = info.userid;

			ud.hp = info.hp;
			ud.hp_max = info.hp;
			ud.atkp = info.atkp;
			ud.intp = info.intp;
			ud.mndp = info.mndp;

			ud.job_type = (JOB_TYPE)info.job_type;
			ud.arthur_type = (ARTHUR_TYPE)info.arthur_type;
			ud.cost_initial = cost_initial;

			// Reads info.avatar and its parts array without null checks, so both must be present,
			// and the array must hold at least seven entries.
			ud.costume_id = info.avatar.costumeid;
			ud.avatar_parts0_id = info.avatar.avatar_partsids[0];
			ud.avatar_parts1_id = info.avatar.avatar_partsids[1];
			ud.avatar_parts2_id = info.avatar.avatar_partsids[2];
			ud.avatar_parts3_id = info.avatar.avatar_partsids[3];
			ud.avatar_parts4_id = info.avatar.avatar_partsids[4];
			ud.avatar_parts5_id = info.avatar.avatar_partsids[5];
			ud.avatar_parts6_id = info.avatar.avatar_partsids[6];

			ud.hold_max = hold_max;
		}

		/// <summary>
		/// ストーリデッキ情報をユーザデータに変換する.
		/// </summary>
		/// <param name="ud">User data.</param>
		/// <param name="cost_initial">Cost initial.</param>
		/// <param name="hold_max">Hold max.</param>
		/// <param name="csv">Csv.</param>
		public static void cnvStoryDeckCsvData2UserData(
			ref UserData ud, 
			int cost_initial, 
			int hold_max, 
			StoryMgr.DeckCsvData csv)
		{
			// A null CSV row leaves ud unchanged.
			if (csv == null) return;
			
			ud.hp = csv.hp;
			ud.hp_max = csv.hp;
			ud.atkp = csv.atkp;
			ud.intp = csv.intp;
			ud.mndp = csv.mndp;

			ud.job_type = csv.job_type;
			ud.arthur_type = csv.arthur_type;
			ud.cost_initial = cost_initial;
            // The costume is set to -1, and the avatar part ids are not written at all, so they
            // keep their previous values.
            ud.costume_id = -1;
			ud.hold_max = hold_max;
		}

        /// <summary>
        /// ルームメンバー情報をユーザデータに変換する.
        /// </summary>
        /// <param name="ud">User data.</param>
        /// <param name="cost_initial">Cost initial.</param>
        /// <param name="hold_max">Hold max.</param>
        /// <param name="info">RoomMemberInfo.</param>
        public static void cnvRoomMemberInfo2UserData(
            ref UserData ud,
            int cost_initial,
            int hold_max,
            RoomMemberInfo info)
        {
            // A null room member leaves ud unchanged.
            if (info == null) return;

            // Current HP is seeded from hp_max, so the member starts at full health.
            ud.hp = info.hp_max;
            ud.hp_max = info.hp_max;
            ud.atkp = info.atkp;
            ud.intp = info.intp;
            ud.mndp = info.mndp;

            ud.job_type = (JOB_TYPE)info.job_type;
            ud.arthur_type = (ARTHUR_TYPE)info.arthur_type;
            ud.cost_initial = cost_initial;

            ud.costume_id = info.costume_id;

            // アバター.
            if (info.parts_ids != null)
            {
            	// Seven part ids are read, at indexes 0 through 6. When parts_ids is null, the
            	// previous part ids stay in ud.
            	ud.avatar_parts0_id = info.parts_ids[0];
            	ud.avatar_parts1_id = info.parts_ids[1];
            	ud.avatar_parts2_id = info.parts_ids[2];
            	ud.avatar_parts3_id = info.parts_ids[3];
            	ud.avatar_parts4_id = info.parts_ids[4];
            	ud.avatar_parts5_id = info.parts_ids[5];
            	ud.avatar_parts6_id = info.parts_ids[6];
            }

            ud.hold_max = hold_max;
        }

		/// <summary>
		/// PvP敵デッキ情報をユーザデータに変換する.
		/// </summary>
		/// <param name="ud">User data.</param>
		/// <param name="cost_initial">Cost initial.</param>
		/// <param name="hold_max">Hold max.</param>
		/// <param name="info">Info.</param>
		public static void cnvPvpEnemyDeckInfo2UserData(
			ref UserData ud, 
			int cost_initial, 
			int hold_max, 
			proto.PvpEnemyDeckInfo info)
		{
			// A null enemy deck leaves ud unchanged.
			if (info == null) return;
			
			ud.hp = info.hp;
			ud.hp_max = info.hp;
			ud.atkp = info.atkp;
			ud.intp = info.intp;
			ud.mndp = info.mndp;
			
			ud.job_type = (JOB_TYPE)info.job_type;
			ud.arthur_type = (ARTHUR_TYPE)info.arthur_type;
			ud.cost_initial = cost_initial;
			
			// Costume and parts come from info.avatars with no null checks, so it must be present
			// with at least seven part ids.
			ud.costume_id = info.avatars.costumeid;
			ud.avatar_parts0_id = info.avatars.avatar_partsids[0];
			ud.avatar_parts1_id = info.avatars.avatar_partsids[1];
			ud.avatar_parts2_id = info.avatars.avatar_partsids[2];
			ud.avatar_parts3_id = info.avatars.avatar_partsids[3];
			ud.avatar_parts4_id = info.avatars.avatar_partsids[4];
			ud.avatar_parts5_id = info.avatars.avatar_partsids[5];
			ud.avatar_parts6_id = info.avatars.avatar_partsids[6];
			
			ud.hold_max = hold_max;
		}


		/// <summary>
		/// 敵CSVデータを敵データに変換する.
		/// </summary>
		/// <param name="ed">Ed.</param>
		/// <param name="csv">Csv.</param>
		public static void cnvEnemyCsvData2EnemyData(
			ref EnemyData ed, 
			EnemyCsvData csv,
			EnemyLevelupCsvData lv_csv,
            ref EnemyPartyCsvData.ENEMY parents)
		{
			// Both the base row and the level row are required. If either is null, nothing in ed
			// is written.
			if (csv == null) return;
			if (lv_csv == null) return;
			
			ed.enemyid = csv.id;
			ed.tribalid = csv.tribalid;

			ed.hp = csv.hp;
			ed.hp_max = csv.hp;
            // hp_rate and parent_idx come from the party entry passed by ref, not from either CSV
            // row.
            ed.hp_rate = parents.hp_rate;

			ed.atkp = csv.atkp;
			ed.intp = csv.intp;
			ed.mndp = csv.mndp;
			ed.def = csv.def;
			ed.mdef = csv.mdef;

            ed.damage_down = csv.damage_down;

			// Elemental rates are read from the level row by ATTR integer value and narrowed to
			// short. Values outside the short range would wrap.
			ed.attr_rate_fire =     (short)lv_csv.attr_rates[ (int)ATTR.FIRE ];
			ed.attr_rate_ice =      (short)lv_csv.attr_rates[ (int)ATTR.ICE ];
			ed.attr_rate_wind =     (short)lv_csv.attr_rates[ (int)ATTR.WIND ];
			ed.attr_rate_light =    (short)lv_csv.attr_rates[ (int)ATTR.LIGHT ];
			ed.attr_rate_dark =     (short)lv_csv.attr_rates[ (int)ATTR.DARK ];
			ed.attr_rate_earth =    (short)lv_csv.attr_rates[ (int)ATTR.EARTH ];
			ed.attr_rate_thunder =  (short)lv_csv.attr_rates[ (int)ATTR.THUNDER ];
			ed.attr_rate_water =    (short)lv_csv.attr_rates[ (int)ATTR.WATER ];
			ed.attr_rate_neutral =  (short)lv_csv.attr_rates[ (int)ATTR.NEUTRAL ];

			ed.attr_fixed_fire =    csv.attr_fixed_fire;
			ed.attr_fixed_ice =     csv.attr_fixed_ice;
			ed.attr_fixed_wind =    csv.attr_fixed_wind;
			ed.attr_fixed_light =   csv.attr_fixed_light;
			ed.attr_fixed_dark =    csv.attr_fixed_dark;

			// Resistance rates are read from the level row by BAD_STATUS integer value and
			// narrowed to short. The silence, charm and dot fields map to the CURSE_, COLOR_ and
			// DOT_ prefixed entries.
			ed.bad_status_regist_rate_stan =            (short)lv_csv.bad_statuss[ (int)BAD_STATUS.STAN ];
			ed.bad_status_regist_rate_silence =         (short)lv_csv.bad_statuss[ (int)BAD_STATUS.CURSE_SILENCE ];
			ed.bad_status_regist_rate_charm =           (short)lv_csv.bad_statuss[ (int)BAD_STATUS.COLOR_CHARM ];
			ed.bad_status_regist_rate_poison =          (short)lv_csv.bad_statuss[ (int)BAD_STATUS.DOT_POISON ];
			ed.bad_status_regist_rate_burn =            (short)lv_csv.bad_statuss[ (int)BAD_STATUS.DOT_BURN ];
			ed.bad_status_regist_rate_freeze =          (short)lv_csv.bad_statuss[ (int)BAD_STATUS.DOT_FROZEN ];
			ed.bad_status_regist_rate_bleed =           (short)lv_csv.bad_statuss[ (int)BAD_STATUS.DOT_BLEED ];
            ed.bad_status_regist_rate_under_mine     =  (short)lv_csv.bad_statuss[(int)BAD_STATUS.UNDER_MINE];
            ed.bad_status_regist_rate_weakness     =    (short)lv_csv.bad_statuss[(int)BAD_STATUS.WEAKNESS];
            ed.bad_status_regist_rate_electric      =    (short)lv_csv.bad_statuss[(int)BAD_STATUS.ELECTRIC];
            ed.bad_status_regist_rate_card_trap_dot =    (short)lv_csv.bad_statuss[(int)BAD_STATUS.CARD_TRAP_DOT];

			// The dot cut rates are read from fixed positions 1 through 5 of the level row's
			// array. Index 0 is never read here.
			ed.dot_cut_rate_poison =    (short)lv_csv.dot_cut_rates[1];
			ed.dot_cut_rate_burn =      (short)lv_csv.dot_cut_rates[2];
			ed.dot_cut_rate_freeze =    (short)lv_csv.dot_cut_rates[3];
			ed.dot_cut_rate_bleed =     (short)lv_csv.dot_cut_rates[4];
			ed.dot_cut_rate_electric =  (short)lv_csv.dot_cut_rates[5];

			ed.attr =               csv.attr;
			ed.turn_action_num =    lv_csv.turn_action_num;
            // The parent index is copied from the party entry alongside turn_action_num, which
            // comes from the level row. The remaining gauge and over-heat fields come from the
            // base row.
            ed.parent_idx = parents.parent_idx;
			
			ed.default_awake = lv_csv.default_awake;
			ed.trance_gauge_limit = csv.trance_gauge_limit;
            ed.over_heat_gauge_limit = csv.over_heat_gauge_limit;
            ed.over_heat_turn = csv.over_heat_turn;
            ed.over_heat_turn_add_resist_rate = csv.over_heat_turn_add_resist_rate;
		}


		/// <summary>
		/// スキルCSVデータを、スキルデータに変換する。
		/// </summary>
		/// <param name="sd">Sd.</param>
		/// <param name="csv">Csv.</param>
		/// <param name="lv">Lv.</param>
		public static void cnvSkillCsvData2SkillData(
			ref SkillData sd, 
			SkillCsvData csv, 
			int lv)
		{
			// A null row leaves sd unchanged, including lv.
			if (csv == null) return;

			sd.skill_base.skillid =     csv.id;
			sd.skill_base.type =        csv.type;
			sd.skill_base.kind =        csv.kind;
			sd.skill_base.attr =        csv.attr;
			sd.skill_base.job_type =    csv.job_type;
			sd.skill_base.arthur_type = csv.GetArthurType();
			sd.skill_base.physics_type= csv.physics_type;
			sd.skill_base.cost =        csv.cost;
			sd.skill_base.priority_pve = csv.priority_pve;
			sd.skill_base.priority_pvp = csv.priority_pvp;
			sd.skill_base.hate_rate =   csv.hate_rate;
			sd.skill_base.target =      csv.target;
			sd.skill_base.timing =      csv.timing;
            // Hold data reads five order params at indexes 0 through 4, so order_params must hold
            // at least five entries.
            sd.skill_base.hold.turn = csv.hold.turn;
            sd.skill_base.hold.exec_order = csv.hold.extend_order.order;
            sd.skill_base.hold.order_param0 = csv.hold.extend_order.order_params[0];
            sd.skill_base.hold.order_param1 = csv.hold.extend_order.order_params[1];
            sd.skill_base.hold.order_param2 = csv.hold.extend_order.order_params[2];
            sd.skill_base.hold.order_param3 = csv.hold.extend_order.order_params[3];
            sd.skill_base.hold.order_param4 = csv.hold.extend_order.order_params[4];
			
			// The card targeting filter is filled only for hand targets. For any other target the
			// previous card_target_param values remain in sd.
			switch (csv.target)
			{
				case SKILL_TARGET.HAND_SELECT:
				case SKILL_TARGET.HAND_ALL:
				{
					sd.skill_base.card_target_param.target_num = csv.target_hand_order.num;
					sd.skill_base.card_target_param.attr =       csv.target_hand_order.attr;
					sd.skill_base.card_target_param.kind =       csv.target_hand_order.skill_kind;
					sd.skill_base.card_target_param.cost_min =   csv.target_hand_order.cost_min;
					sd.skill_base.card_target_param.cost_max =   csv.target_hand_order.cost_max;
					sd.skill_base.card_target_param.tagid0 =     csv.target_hand_order.group_ids[0];
					sd.skill_base.card_target_param.tagid1 =     csv.target_hand_order.group_ids[1];
					sd.skill_base.card_target_param.tagid2 =     csv.target_hand_order.group_ids[2];
					break;
				}
			}

			// Five extend slots are filled from the row's extends at indexes 0 through 4. Each
			// slot may in turn pull a role row through setSkillExtendData.
			setSkillExtendData(ref sd.skill_base.extend0, csv, 0);
			setSkillExtendData(ref sd.skill_base.extend1, csv, 1);
			setSkillExtendData(ref sd.skill_base.extend2, csv, 2);
			setSkillExtendData(ref sd.skill_base.extend3, csv, 3);
			setSkillExtendData(ref sd.skill_base.extend4, csv, 4);

			// The level is stored last, so an early return on a null row skips it as well.
			sd.lv = lv;
		}


		/// <summary>
		/// スキルCSVデータ(idで引く版)を、スキルデータに変換する。
		/// </summary>
		/// <param name="sd">Sd.</param>
		/// <param name="skill_id">Skill identifier.</param>
		/// <param name="lv">Lv.</param>
		public static void cnvSkillCsvData2SkillData(
			ref SkillData sd, 
			int skill_id, 
			int lv)
		{
			// With no SkillDataContainer, the lookup is skipped, csv stays null, and the fallback
			// branch below runs.
			SkillCsvData csv = null;
			if (TSingleton<SkillDataContainer>.getInstance() != null) csv = TSingleton<SkillDataContainer>.getInstance().getSkillCsvData(skill_id);

			if (csv != null)
			{
				cnvSkillCsvData2SkillData(ref sd, csv, lv);
			}
			else
			{
				// When no row is found, only the id and level are stored. Every other field keeps
				// its previous contents, so the id is still recorded.
				sd.skill_base.skillid = skill_id;
				sd.lv = lv;
			}
		}


		/// <summary>
		/// カードCSVデータを、カードデータに変換する.
		/// </summary>
		/// <param name="cd">Card data.</param>
		/// <param name="csv">Csv.</param>
		/// <param name="lv">Lv.</param>
		/// <param name="normal_skill_lv">Normal_skill lv.</param>
		public static void cnvCardCsvData2CardData(
			ref CardData cd, 
			CardCsvData csv, 
			int lv, 
			int normal_skill_lv,
			int fame,
			int love)
		{
			// A null row leaves cd unchanged, which means its normal and bonus skills are not
			// filled either.
			if (csv == null) return;
			
			cd.cardid = csv.id;
			cd.lv = lv;
			
			cd.fame = fame;
			// The love value goes through the row's getLovePer and is truncated to int.
			cd.love_rate = (int)csv.getLovePer(love);
			cd.rarity = (RARITY)csv.rarity;
			cd.rarity_plus = (RARITYPLUS)csv.rarity_plus;

			// Both the normal and the bonus skill use normal_skill_lv. The bonus id comes from
			// GetBonusSkillID, not from the skill_id block.
			cnvSkillCsvData2SkillData(ref cd.normal_skill, csv.skill_id.normal_skillid, normal_skill_lv);
            cnvSkillCsvData2SkillData(ref cd.bonus_skill, csv.GetBonusSkillID(), normal_skill_lv);
			
			// プロフィール情報はここでやる.
			setProfileData(ref cd.profile, csv);
		}


		/// <summary>
		/// カードCSVデータ(id引きバージョン)を、カードデータに変換する。
		/// </summary>
		/// <param name="cd">Card data.</param>
		/// <param name="cardid">Cardid.</param>
		/// <param name="lv">Lv.</param>
		/// <param name="normal_skill_lv">Normal_skill lv.</param>
		public static void cnvCardCsvData2CardData(
			ref CardData cd, 
			int cardid, 
			int lv, 
			int normal_skill_lv,
			int fame,
			int love)
		{
			// With no CardDataContainer, csv stays null, and the method returns before the CSV
			// overload runs.
			CardCsvData csv = null;
			if (TSingleton<CardDataContainer>.getInstance() != null) csv = TSingleton<CardDataContainer>.getInstance().getCardCsvData(cardid);

			// Unlike the skill id overload, an unknown card id writes nothing, not even cardid.
			if (csv == null) return;

			cnvCardCsvData2CardData(ref cd, csv, lv, normal_skill_lv, fame, love);
		}

		/// <summary>
		/// カード情報データを、カードデータに変換する。
		/// </summary>
		/// <param name="cd">Card data.</param>
		/// <param name="info">Info.</param>
		public static void cnvCardInfo2CardData(
			ref CardData cd, 
			proto.CardInfo info)
		{
			if (info == null) return;
			
			// info.lv is passed as both the card level and the normal skill level, so the two
			// always match for cards built from server info.
			cnvCardCsvData2CardData(ref cd, info.cardid, info.lv, info.lv, info.fame, info.love);
		}

		
		/// <summary>
		/// スフィアCSVデータを、スフィアデータに変換する。
		/// </summary>
		/// <param name="sd">Sphere data.</param>
		/// <param name="csv">Csv.</param>
		/// <param name="lv">Lv.</param>
		public static void cnvSphrCsvData2SphrData(
			ref SphrData sd, 
			SphrCsvData csv, 
			int lv)
		{
			// A missing row clears the sphere id to 0 and leaves every other field as it was.
			if (csv == null)
			{
				sd.sphrid = 0;			// 念のため.
				return;
			}

			sd.sphrid = csv.id;

			sd.count = csv.count;

			sd.type = csv.type;

			sd.play_condition.cond = csv.play_cond.cond;
			sd.play_condition.param = csv.play_cond.param;

			// The main, call and support skills are all converted at the sphere's level. Support
			// reads the row's passive_skill_id.
			cnvSkillCsvData2SkillData(ref sd.skill, csv.skill_id, lv);
			cnvSkillCsvData2SkillData(ref sd.call_skill, csv.call_skill_id, lv);
			cnvSkillCsvData2SkillData(ref sd.support_skill, csv.passive_skill_id, lv);
		}

		
		/// <summary>
		/// スフィアCSVデータ(idで引く版)を、スフィアデータに変換する。
		/// </summary>
		/// <param name="sd">Sphere data.</param>
		/// <param name="sphrid">Sphrid.</param>
		/// <param name="lv">Lv.</param>
		public static void cnvSphrCsvData2SphrData(
			ref SphrData sd, 
			int sphrid, 
			int lv)
		{
			// With no SphrContainer, the lookup is skipped and the id reset below runs.
			SphrCsvData csv = null;
			if (TSingleton<SphrContainer>.getInstance() != null) csv = TSingleton<SphrContainer>.getInstance().getData(sphrid);

			// An unknown id clears sphrid to 0, the same as a null row in the CSV overload.
			if (csv == null)
			{
				sd.sphrid = 0;			// 念のため.
				return;
			}
			
			cnvSphrCsvData2SphrData(ref sd, csv, lv);
		}
		
		
		/// <summary>
		/// スフィア情報データを、スフィアデータに変換する。
		/// </summary>
		/// <param name="sd">Sphere data.</param>
		/// <param name="info">Info.</param>
		public static void cnvSphrInfo2SphrData(
			ref SphrData sd, 
			proto.SphrInfo info)
		{
			// A null info record also clears sphrid to 0 rather than leaving the old id.
			if (info == null)
			{
				sd.sphrid = 0;			// 念のため.
				return;
			}
			
			// Delegates by id, so the sphere row is always looked up again from SphrContainer.
			cnvSphrCsvData2SphrData(ref sd, info.sphrid, info.lv);
		}
		
		
		/// <summary>
		/// バディCSVデータを、バーストスキルデータに変換する。
		/// </summary>
		/// <param name="bsd">Burst skill data.</param>
		/// <param name="part">Part.</param>
		/// <param name="lv">Lv.</param>
		public static void cnvBuddyCsvData2BurstSkillData(
			ref BurstSkillData bsd, 
			ref BuddyCsvData.SKILL part, 
			int lv)
		{
			// The burst skill and its call skill both use the buddy level. Unknown skill ids still
			// keep their id through the id-based skill fallback.
			cnvSkillCsvData2SkillData(ref bsd.skill, part.skillid, lv);
			cnvSkillCsvData2SkillData(ref bsd.call_skill, part.call_skillid, lv);
			
			// The gauge cost, recharge turns and required level are copied directly from the skill
			// entry.
			bsd.gauge = part.gauge_cost;
            bsd.recharge_turn = part.charge_turn;
			bsd.required_lv = part.release_lv;
		}
		
		/// <summary>
		/// バディCSVデータを、バディデータに変換する。
		/// </summary>
		/// <param name="bd">Buddy data.</param>
		/// <param name="csv">Csv.</param>
		/// <param name="lv">Lv.</param>
		public static void cnvBuddyCsvData2BuddyData(
			ref BuddyData bd, 
			BuddyCsvData csv, 
			int lv)
		{
			// A null row leaves bd unchanged.
			if (csv == null) return;
			
			bd.buddyid = csv.id;
			bd.lv = lv;
			
			// Skill entries at indexes 0, 1 and 2 fill skill1, skill2 and skill3, so skills must
			// hold at least three entries.
			cnvBuddyCsvData2BurstSkillData(ref bd.skill1, ref csv.skill_id.skills[0], lv);
			cnvBuddyCsvData2BurstSkillData(ref bd.skill2, ref csv.skill_id.skills[1], lv);
			cnvBuddyCsvData2BurstSkillData(ref bd.skill3, ref csv.skill_id.skills[2], lv);
			
			// The passive skill uses the same level as the burst skills.
			cnvSkillCsvData2SkillData(ref bd.passive_skill, csv.skill_id.passive_skillid, lv);
		}
		
		
		/// <summary>
		/// バディCSVデータ(id引きバージョン)を、バディデータに変換する。
		/// </summary>
		/// <param name="bd">Buddy data.</param>
		/// <param name="cardid">Cardid.</param>
		/// <param name="lv">Lv.</param>
		public static void cnvBuddyCsvData2BuddyData(
			ref BuddyData bd, 
			int cardid, 
			int lv)
		{
			// The parameter named cardid is the key passed to getBuddyCsvData. With no
			// BuddyDataContainer, the lookup is skipped.
			BuddyCsvData csv = null;
			if (TSingleton<BuddyDataContainer>.getInstance() != null) csv = TSingleton<BuddyDataContainer>.getInstance().getBuddyCsvData(cardid);
			
			// An unknown id leaves bd untouched, including buddyid and lv.
			if (csv == null) return;
			
			cnvBuddyCsvData2BuddyData(ref bd, csv, lv);
		}
		
		/// <summary>
		/// バディ情報データを、バディデータに変換する。
		/// </summary>
		/// <param name="bd">Buddy data.</param>
		/// <param name="info">Info.</param>
		public static void cnvBuddyInfo2BuddyData(
			ref BuddyData bd, 
			proto.BuddyInfo info)
		{
			// A null record leaves bd unchanged. Otherwise the lookup uses buddyid and lv from the
			// record.
			if (info == null) return;
			
			cnvBuddyCsvData2BuddyData(ref bd, info.buddyid, info.lv);
		}


		/// <summary>
		/// 敵AI選択CSVデータを、敵AI選択データに変換する.
		/// </summary>
		/// <param name="npcai">Npcai.</param>
		/// <param name="csv">Csv.</param>
		public static void cnvNpcAICsvData2NpcAIData(
			ref NpcAIData npcai, 
			NpcAICsvData csv)
		{
			// A null row leaves npcai unchanged.
			if (csv == null) return;
			
			npcai.npc_aiid = csv.id;
			
			npcai.enemy_type = csv.enemy_type;
			
			npcai.situation = csv.situation;
			
			// Five situation params are read at indexes 0 through 4, so situation_param must hold
			// at least five entries.
			npcai.situation_param0 = csv.situation_param[0];
			npcai.situation_param1 = csv.situation_param[1];
			npcai.situation_param2 = csv.situation_param[2];
			npcai.situation_param3 = csv.situation_param[3];
			npcai.situation_param4 = csv.situation_param[4];
			
			npcai.select_skill = csv.select_skill;
			
			// Priorities are read by JOB_TYPE integer value, so the row's priority array must
			// follow the enum's numbering.
			npcai.priority_mercenary =  csv.priority[(int)JOB_TYPE.MERCENARY];
			npcai.priority_millionaire = csv.priority[(int)JOB_TYPE.MILLIONAIRE];
			npcai.priority_thief =       csv.priority[(int)JOB_TYPE.THIEF];
			npcai.priority_singer =      csv.priority[(int)JOB_TYPE.SINGER];
		}


        public static BATTLE5_MEMBER_TYPE cnvMemberType(BATTLE5_MEMBER_TYPE member_type)
        {
            // Outside a PvP battle, the member type is returned unchanged. Otherwise the PvP server
            // manager's mapping decides the result.
            if (!isPvPMode() || TSingleton<PvPsvMgr>.getInstance() == null) return member_type;
            return TSingleton<PvPsvMgr>.getInstance().convMemberType(member_type);
        }

        /// <summary>
        /// The raw integer is cast to the enum without a range check and then follows the same PvP
        /// mapping as the enum overload.
        /// </summary>
        public static BATTLE5_MEMBER_TYPE cnvMemberType(int member_index)
        {
            return cnvMemberType((BATTLE5_MEMBER_TYPE)member_index);
        }
		
		// 配列参照用のindexをメンバータイプに変換する.
		public static BATTLE5_MEMBER_TYPE cnvIndex2MemberType(int idx)
		{
			// No range check, unlike the user and enemy variants below, so any idx gives USER1
			// plus idx even past the user range.
			return BATTLE5_MEMBER_TYPE.USER1 + idx;	
		}
		
		
		// 配列参照用のindexをユーザーのメンバータイプに変換する.
		public static BATTLE5_MEMBER_TYPE cnvIndex2UserMemberType(int idx)
		{
			// Reverse of getUserMemberTypeIndex: 0 gives USER1, and any idx that lands outside
			// USER1..USER4 gives NONE.
			BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1 + idx;	
			
			if (! isUserMember(type)) return BATTLE5_MEMBER_TYPE.NONE;
			
			return type;
		}
		
		
		// 配列参照用のindexを敵のメンバータイプに変換する.
		public static BATTLE5_MEMBER_TYPE cnvIndex2EnemyMemberType(int idx)
		{
			// Reverse of getEnemyMemberTypeIndex, with the same NONE result for out-of-range
			// indexes.
			BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.ENEMY1 + idx;
			
			if (! isEnemyMember(type)) return BATTLE5_MEMBER_TYPE.NONE;
			
			return type;
		}

		
		// 配列参照用のindexをバディタイプに変換する.
		public static BATTLE5_BUDDY_TYPE cnvIndex2BuddyType(int idx)
		{
			// Unchecked reverse of getBuddyTypeIndex. Values past the last buddy are not clamped
			// here.
			return BATTLE5_BUDDY_TYPE.BUDDY1 + idx;	
		}

		// 配列参照用のindexをバーストスキルスロットに変換する.
		public static BATTLE5_BURST_SKILL_SLOT cnvIndex2BurstSkillSlot(int idx)
		{
			// Unchecked reverse of getBurstSkillSlotIndex.
			return BATTLE5_BURST_SKILL_SLOT.SKILL1 + idx;	
		}
		
		
		// 対象が手札判定を満たしているかチェック（カードの属性）
		public static bool isTargetHandAttr(SkillCsvData csv, ATTR card_attr)
		{
			// A null row never matches.
			if (csv == null) return false;
			
			// ALLなら必ずtrue.
			if (csv.target_hand_order.attr == ATTR.ALL) return true;
			
			// カード属性がNONEならfalse.
			if (card_attr == ATTR.NONE) return false;
			
			// Starts with the target attribute itself, then adds related attributes depending on
			// whether the target is a single or a composite attribute.
			List<ATTR> attrList = new List<ATTR>();
			attrList.Add(csv.target_hand_order.attr);
			ATTR[] targetArray;
			
			// Attributes not listed here, such as EARTH, THUNDER, WATER and NEUTRAL, add nothing,
			// so they match only a card with exactly that attribute.
			switch (csv.target_hand_order.attr)
			{
				case ATTR.FIRE:
				case ATTR.ICE:
				case ATTR.WIND:
				case ATTR.LIGHT:
				case ATTR.DARK:
				{
					targetArray = new ATTR[]{
						ATTR.FIRE_ICE, ATTR.FIRE_WIND, ATTR.FIRE_LIGHT, ATTR.FIRE_DARK,
						ATTR.ICE_WIND, ATTR.ICE_LIGHT, ATTR.ICE_DARK,
						ATTR.WIND_LIGHT, ATTR.WIND_DARK,
						ATTR.LIGHT_DARK
					};
					// 単属性を含む複合属性を対象に加える.
					for (int i = 0; i < targetArray.Length; i ++)
					{
						// Matching is done by substring on the enum names. For example, FIRE adds
						// FIRE_ICE, FIRE_WIND, FIRE_LIGHT and FIRE_DARK, while ICE_WIND is
						// skipped. Renaming these enum members changes which attributes match.
						if (targetArray[i].ToString().Contains(csv.target_hand_order.attr.ToString()))
						{
							attrList.Add(targetArray[i]);
						}
					}
					break;
				}
				
				// A composite target also matches either of the single attributes its name
				// contains.
				case ATTR.FIRE_ICE:
				case ATTR.FIRE_WIND:
				case ATTR.FIRE_LIGHT:
				case ATTR.FIRE_DARK:
				case ATTR.ICE_WIND:
				case ATTR.ICE_LIGHT:
				case ATTR.ICE_DARK:
				case ATTR.WIND_LIGHT:
				case ATTR.WIND_DARK:
				case ATTR.LIGHT_DARK:
				{
					targetArray = new ATTR[]{
						ATTR.FIRE, ATTR.ICE, ATTR.WIND, ATTR.LIGHT, ATTR.DARK
					};
					// 複合属性に含まれる単属性を対象に加える.
					for (int i = 0; i < targetArray.Length; i ++)
					{
						// Example: for ICE_DARK, the names ICE and DARK are found in "ICE_DARK",
						// so the list becomes ICE_DARK, ICE and DARK, and a pure ICE card matches.
						if (csv.target_hand_order.attr.ToString().Contains(targetArray[i].ToString()))
						{
							attrList.Add(targetArray[i]);
						}
					}
					break;
				}
			}
			
			// The card matches if its attribute equals any entry in the list.
			foreach (ATTR target_attr in attrList)
			{
				if (target_attr == card_attr)
				{
					return true;
				}
			}
			
			return false;
		}
		
		
		// 対象が手札判定を満たしているかチェック（スキル種別）
		public static bool isTargetHandSkillKind(SkillCsvData csv, SKILL_KIND skill_kind)
		{
			// A null row never matches. Otherwise a NULL skill kind in the order disables this
			// filter.
			if (csv == null) return false;
			
			// NONEなら必ずtrue.
			if (csv.target_hand_order.skill_kind == SKILL_KIND.NULL)
			{
				return true;
			}
			
			// 同じかどうか.
			return (csv.target_hand_order.skill_kind == skill_kind);
		}
		
		
		// 対象が手札判定を満たしているかチェック（消費FP）
		public static bool isTargetHandCost(SkillCsvData csv, int cost)
		{
			// A null row never matches. A zero bound means no limit on that side: with cost_min 3
			// and cost_max 0, a cost of 2 fails and a cost of 10 passes.
			if (csv == null) return false;
			
			// 0なら条件無し.
			if ((csv.target_hand_order.cost_min == 0) && (csv.target_hand_order.cost_max == 0)) 
			{
				return true;
			}
			
			// 下限が入っていて、範囲外であればダメ.
			if (csv.target_hand_order.cost_min != 0 && cost < csv.target_hand_order.cost_min)
			{
				// Fails only when the lower bound is set and the cost is below it. A cost equal to
				// cost_min passes.
				return false;
			}
			
			// 上限が入っていて、範囲外であればダメ.
			if (csv.target_hand_order.cost_max != 0 && cost > csv.target_hand_order.cost_max)
			{
				// Fails only when the upper bound is set and the cost is above it, so the range is
				// inclusive on both ends.
				return false;
			}
			
			// All set bounds were satisfied, or neither bound was set.
			return true;
		}
		
		
		// 対象が手札判定を満たしているかチェック（タグ）
		public static bool isTargetHandGroups(SkillCsvData csv, int[] groups)
		{
			// A null row never matches.
			if (csv == null) return false;
			
			// Every non-zero tag id in the order must appear somewhere in the card's groups, so
			// the tags are combined with AND. Example: order {5, 0, 0} with groups {2, 5} passes,
			// but groups {2, 7} fails.
			for (int i = 0; i < csv.target_hand_order.group_ids.Length; i++)
			{
				int target_id = csv.target_hand_order.group_ids[i];
				// Zero entries impose no requirement, so an order whose tags are all zero passes
				// even when groups is null.
				if (target_id == 0)
				{// タグIDが0なら条件なし.
					continue;
				}
				
				// Null groups are rejected only once a real tag requirement is found.
				if (groups == null)
				{// タグIDによる絞込み条件があるのにタグが引数で渡されてなければダメ
					return false;
				}
				
				int j;
				// A linear search that stops at the first equal id. j reaching groups.Length means
				// the id was not found.
				for (j = 0; j < groups.Length; j++)
				{
					if (groups[j] == target_id) break;
				}
				
				// One missing required tag is enough to reject the card.
				if (j >= groups.Length)
				{// タグIDによる絞込み条件に合致するタグが無かった
					return false;
				}
			}
			
			// Every required tag was present, or no tags were required.
			return true;
		}
		
		
		// 対象が手札判定を満たしているかチェック
		public static bool isTargetHand(SkillCsvData csv, CardCsvData card_csv, SkillCsvData skill_csv)
		{
			// The skill row, the card row and the card's skill row are all required. Any null
			// rejects the card.
			if (csv == null) return false;
			
			if (card_csv == null) return false;
			
			if (skill_csv == null) return false;
			
			// Only hand-targeting skills can match a card. Every other target returns false.
			switch (csv.target)
			{
				case SKILL_TARGET.HAND_SELECT:
				case SKILL_TARGET.HAND_ALL:
				{
					// 属性での判定
					if (! isTargetHandAttr(csv, skill_csv.attr))
					{
						return false;
					}
					
					// スキル種別での判定
					if (! isTargetHandSkillKind(csv, skill_csv.kind))
					{
						return false;
					} 
					
					// 消費FPでの判定
					if (! isTargetHandCost(csv, skill_csv.cost))
					{
						return false;
					}
					
					// タグでの判定
					if (! isTargetHandGroups(csv, card_csv.profile.group_ids))
					{
						return false;
					}
					
					// Reached only after the filters pass in order: attribute, kind and cost, all
					// from the card's skill row, then tags from the card's profile group ids. The
					// first failure stops the checks.
					return true;
				}
				
				// Non-hand targets never select a hand card.
				default :
					return false;
			}
		}
			
		
		/// <summary>
		/// スキル役割個別CSVデータをスキル役割個別データに変換する.
		/// </summary>
		/// <param name="srd">Srd.</param>
		/// <param name="idx">Index.</param>
		private static void setSkillRoleData(
			ref SkillRoleData srd, 
			SkillRoleCsvData csv,
			int idx)
		{
			// Reads roles at the given index, which must lie within the row's roles array. A null
			// entry leaves srd as it was.
			SkillRoleCsvData.ROLE child = csv.roles[idx];
			if (child == null) return;
			
			srd.role =       child.role;
			srd.role_target = child.role_target;

			srd.target_rule.is_ignore_self = child.target_rule.is_ignore_self;
			srd.target_rule.attr_bit =       child.target_rule.attr_bit;

			// Ten role params are read at indexes 0 through 9, so role_params must hold at least
			// ten entries.
			srd.role_param0 = child.role_params[0];
			srd.role_param1 = child.role_params[1];
			srd.role_param2 = child.role_params[2];
			srd.role_param3 = child.role_params[3];
			srd.role_param4 = child.role_params[4];
			srd.role_param5 = child.role_params[5];
			srd.role_param6 = child.role_params[6];
			srd.role_param7 = child.role_params[7];
			srd.role_param8 = child.role_params[8];
			srd.role_param9 = child.role_params[9];
			
			// These tuning values are copied directly from the role entry to the role data, with
			// no conversion.
			srd.deck_combo_rate_per_card = child.deck_combo_rate_per_card;
			srd.hate_limit = child.hate_limit;
			srd.pvp_rate = child.pvp_rate;
			srd.is_role_value_up_use = child.is_role_value_up_use;
		}
		
		
		/// <summary>
		/// スキル拡張個別CSVデータをスキル拡張個別データに変換する.
		/// </summary>
		/// <param name="sed">Sed.</param>
		/// <param name="idx">Index.</param>
		private static void setSkillExtendData(
			ref SkillExtendData sed, 
			SkillCsvData csv,
			int idx)
		{
			// Reads the extend at the given index. A null entry returns early and leaves sed,
			// including its roles, unchanged.
			SkillCsvData.EXTEND child = csv.extends[idx];
			if (child == null) return;
			
			// 拡張命令群.
			sed.extend_order0.order =        child.extend_orders[0].order;
			// Each extend order copies five params, at indexes 0 through 4. Orders 0 and 1 are
			// both read, so extend_orders must hold at least two entries.
			sed.extend_order0.order_param0 = child.extend_orders[0].order_params[0];
			sed.extend_order0.order_param1 = child.extend_orders[0].order_params[1];
			sed.extend_order0.order_param2 = child.extend_orders[0].order_params[2];
			sed.extend_order0.order_param3 = child.extend_orders[0].order_params[3];
			sed.extend_order0.order_param4 = child.extend_orders[0].order_params[4];
			
			sed.extend_order1.order =        child.extend_orders[1].order;
			sed.extend_order1.order_param0 = child.extend_orders[1].order_params[0];
			sed.extend_order1.order_param1 = child.extend_orders[1].order_params[1];
			sed.extend_order1.order_param2 = child.extend_orders[1].order_params[2];
			sed.extend_order1.order_param3 = child.extend_orders[1].order_params[3];
			sed.extend_order1.order_param4 = child.extend_orders[1].order_params[4];

			sed.priority =              child.priority;
			sed.skill_value_role_no =   child.skill_value_role_no;
			sed.roleid =                child.roleid;
			
			// The role row is fetched by the roleid just stored. This step requires the
			// SkillDataContainer singleton to exist.
			SkillRoleCsvData role_csv = TSingleton<SkillDataContainer>.getInstance().getSkillRoleCsvData(sed.roleid);
			
			// With no role row, the orders, priority and roleid above are already written, but the
			// five role slots keep their old values.
			if (role_csv == null) return;
			
			// Role entries at indexes 0 through 4 fill role0 to role4, so the role row must hold
			// at least five entries.
			setSkillRoleData(ref sed.role0, role_csv, 0);
			setSkillRoleData(ref sed.role1, role_csv, 1);
			setSkillRoleData(ref sed.role2, role_csv, 2);
			setSkillRoleData(ref sed.role3, role_csv, 3);
			setSkillRoleData(ref sed.role4, role_csv, 4);
		}
		
		
		/// <summary>
		/// カードCSVデータをプロフィールデータに変換する。
		/// カード生成に使う。
		/// </summary>
		/// <param name="pd">Pd.</param>
		/// <param name="csv">Csv.</param>
		private static void setProfileData(
			ref ProfileData pd, 
			CardCsvData csv)
		{
			// プロフィール情報はここでやる.
			pd.sex =      csv.profile.sex;
			// Body measurements and handedness are copied directly from the card profile.
			pd.bust =     csv.profile.bust;
			pd.waist =    csv.profile.waist;
			pd.hip =      csv.profile.hip;
			pd.height =   csv.profile.height;
			pd.weight =   csv.profile.weight;
			pd.hand =     csv.profile.hand;
			// Each of the eight tag slots takes the profile group id only when isValidGroupID
			// approves that index, and 0 otherwise. Zero is the same "no tag" value that
			// isTargetHandGroups skips.
			pd.tagid0 =   csv.profile.isValidGroupID(0) ? csv.profile.group_ids[0] : 0;
			pd.tagid1 =   csv.profile.isValidGroupID(1) ? csv.profile.group_ids[1] : 0;
			pd.tagid2 =   csv.profile.isValidGroupID(2) ? csv.profile.group_ids[2] : 0;
			pd.tagid3 =   csv.profile.isValidGroupID(3) ? csv.profile.group_ids[3] : 0;
			pd.tagid4 =   csv.profile.isValidGroupID(4) ? csv.profile.group_ids[4] : 0;
			pd.tagid5 =   csv.profile.isValidGroupID(5) ? csv.profile.group_ids[5] : 0;
			pd.tagid6 =   csv.profile.isValidGroupID(6) ? csv.profile.group_ids[6] : 0;
			pd.tagid7 =   csv.profile.isValidGroupID(7) ? csv.profile.group_ids[7] : 0;
		}
	}
}
