/*
 * Wraps one native battle plugin behind a singleton and turns game-side state into plugin calls.
 * That state comes from member data in the parameter manager, CSV containers and server proto
 * records. initialize stores the battle mode and prepares the plugin, the deck snapshot and the
 * skill parameter cache. Setup calls then load users, enemies, gauges, AI lists and field skills,
 * and Start registers the recoverable-error handler and starts the battle. Per-turn methods
 * forward card plays and phases, choosing the PvP or non-PvP plugin entry point by the stored
 * mode. End reports the input commands and a bitmask of dead enemies, and release finalizes the
 * plugin and deletes the singleton. Nearly every method returns early, false, -1 or 0 when no
 * plugin exists, and skill text lookups go through the cache before asking the plugin.
 */
using System;
using System.Collections.Generic;
using CardParamBonusCategory = CardParamBonusDataContainer.CARD_PARAM_BONUS_CATEGORY;

namespace battle
{
	public class BattlePluginMgr: TSingleton<BattlePluginMgr>
	{
		/// <summary>
		/// Mode fixed by the latest initialize call; every later method that branches between PvP
		/// and non-PvP plugin calls reads it.
		/// </summary>
		private BATTLE5_MODE m_battle_mode;
		/// <summary>
		/// Created once per manager instance, so the PvP flag passed to its constructor comes from
		/// the first initialize, not from later ones.
		/// </summary>
		private BattlePlugin m_plugin;
		/// <summary>
		/// Snapshot of the last deck sent through UserSetForSetDeck; while it matches the incoming
		/// deck, the plugin calls are skipped.
		/// </summary>
		private BattlePluginMgr.DeckCheckData m_deckcheck_data;
		/// <summary>
		/// Null until initialize succeeds; GetSkillInfo, GetSkillParam and is_loading_skill_param
		/// dereference it without a null check.
		/// </summary>
		private SkillParameterCacheBase m_skillParameterCache;
		
		public BattlePluginMgr()
		{
		}
		
		/// <summary>
		/// Prepares the plugin for a battle of the given mode and returns false when the plugin's
		/// API init fails. The handle flag is passed straight to battle_api_init.
		/// </summary>
		public bool initialize(BATTLE5_MODE mode, bool handle = true)
		{
			this.m_battle_mode = mode;
			// A plugin left from an earlier initialize is reused rather than rebuilt, even if the
			// mode now differs in its PvP flag.
			if (this.m_plugin == null) {
				this.m_plugin = new BattlePlugin(mode == BATTLE5_MODE.PVP);
			}
			// The deck snapshot is cleared before the API init so a deck identical to the previous
			// one is still sent to the freshly initialised plugin.
			this.clearDeckCheckData();
			if (!this.m_plugin.battle_api_init(this.m_battle_mode, handle)) {
				return false;
			}
			// Reached only after a successful init, so a failed initialize leaves the skill
			// parameter cache null.
			this.InitializeSkillParameterCache();
			return true;
		}
		
		/// <summary>
		/// Finalizes the plugin API if one exists, drops the deck snapshot and the cache, then
		/// deletes the singleton instance itself.
		/// </summary>
		public void release()
		{
			if (this.isValid()) {
				this.m_plugin.battle_api_final();
			}
			this.clearDeckCheckData();
			this.m_skillParameterCache = null;
			TSingleton<BattlePluginMgr>.delete();
		}

		/// <summary>
		/// Validity means only that a plugin object exists; it does not show whether
		/// battle_api_init succeeded.
		/// </summary>
		public bool isValid()
		{
			return this.m_plugin != null && true;
		}
		
		/// <summary>
		/// Starts the battle in the plugin. The error callback is registered and the first input
		/// command captured before the start call. Modes other than the four listed start nothing.
		/// </summary>
		public void Start()
		{
			if (!this.isValid()) {
				return;
			}
			this.SetCallbackRecoverableError(new Action(this.OnRecoverableError));
			// Runs before the start call, so the command string recorded for the first battle is
			// the one the plugin holds before starting.
			this.FirstInputCmd();
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				this.m_plugin.battle5_api_start();
				break;
			case BATTLE5_MODE.PVP:
				this.m_plugin.battle5_api_pvp_start();
				break;
			}
		}
		
		/// <summary>
		/// Finishes a battle only once BattleMgr marks it done; it sends the report, then
		/// unregisters the recoverable-error callback registered in Start.
		/// </summary>
		public void End()
		{
			if (!this.isValid()) {
				return;
			}
			if (!TSingleton<BattleMgr>.instance.battle_done) {
				return;
			}
			this.Report();
			this.ClearRecoverableError();
		}
		
		/// <summary>
		/// Records the plugin's input command string only for the first battle, when BattleCount is
		/// still 0; later battles keep the stored value.
		/// </summary>
		private void FirstInputCmd()
		{
			if (!this.isValid()) {
				return;
			}
			if (TSingleton<BattleMgr>.instance.battleFunction.BattleCount != 0) {
				return;
			}
			TSingleton<BattleMgr>.instance.battleFunction.setFirstInputCmd(this.m_plugin.battle5_api_input_cmd_get());
		}
		
		/// <summary>
		/// Builds the end-of-battle report from the plugin's input command string and a bitmask of
		/// dead enemies, where bit i stands for enemy index i.
		/// </summary>
		public void Report()
		{
			if (!this.isValid()) {
				return;
			}
			if (!TSingleton<BattleMgr>.instance.battle_done) {
				return;
			}
			string input_cmd = this.m_plugin.battle5_api_input_cmd_get();
			int dead_flag = 0;
			// Example: if enemy indices 0 and 2 count as dead, dead_flag becomes 1 | 4 = 5. The i
			// & 31 keeps the shift inside the 32 bits of an int.
			for (int i = 0; i < (int)Const.BATTLE5_ENEMY_MAX; i++) {
				BATTLE5_MEMBER_TYPE member_type = BattleDefs.cnvIndex2EnemyMemberType(i);
				MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
				if (memberData == null) {
					continue;
				}
				BATTLE5_MODE battle_mode = this.m_battle_mode;
				switch (battle_mode) {
				case BATTLE5_MODE.EXPLORE:
				case BATTLE5_MODE.TEAMBATTLE:
				case BATTLE5_MODE.STORY:
					// Outside PvP an enemy counts only when its enemy record exists and its dead
					// bit is marked valid; members without enemy data are skipped.
					if (memberData.enemy == null) {
						continue;
					}
					if (!memberData.enemy.is_valid_dead_bit) {
						continue;
					}
					break;
				case BATTLE5_MODE.PVP:
					// In PvP the enemy slots hold other players, so the member's own isDead state
					// decides.
					if (!memberData.isDead()) {
						continue;
					}
					break;
				}
				dead_flag |= 1 << (i & 31);
			}
			TSingleton<BattleMgr>.instance.battleFunction.setReport(input_cmd, dead_flag);
		}
		
		/// <summary>
		/// Forwards the PvP turn cap to the plugin and returns the plugin's result.
		/// </summary>
		public bool PvPMaxTurnSet(int turn_num)
		{
			return this.m_plugin.battle5_api_pvp_max_turn_set(turn_num);
		}

		/// <summary>
		/// Forwards a turn limit; returns false when no plugin exists, otherwise the plugin's
		/// result.
		/// </summary>
		public bool LimitTurnSet(int turn_num)
		{
			if (!this.isValid()) {
				return false;
			}
			return this.m_plugin.battle5_api_limit_turn_set(turn_num);
		}
		
		/// <summary>
		/// Loads one user member into the plugin with the shared battle seed. The order is user
		/// data, every card slot with its extra skills, the sphr set, then every buddy. The first
		/// failed or missing piece returns false, and the pieces already sent stay in the plugin.
		/// </summary>
		public bool UserSet(BATTLE5_MEMBER_TYPE member_type)
		{
			if (!this.isValid()) {
				return false;
			}
			MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
			if (memberData == null) {
				return false;
			}
			if (memberData.arthur == null) {
				return false;
			}
			if (!this.m_plugin.battle5_api_user_set(member_type, ref memberData.arthur.user_data, TSingleton<BattleParamMgr>.instance.seed)) {
				return false;
			}
			// Main-deck and support-deck slots are walked as one range. The card type enum starts
			// at 1, so slot index 0 maps to card type 1.
			int cardSlotCount = (int)Const.BATTLE5_CARD_DECK_MAX + (int)Const.BATTLE5_CARD_SUPPORT_DECK_MAX;
			for (int i = 0; i < cardSlotCount; i++) {
				BATTLE5_CARD_TYPE type = (BATTLE5_CARD_TYPE)(1 + i);
				DeckData.CardBattleData CardBattleData = memberData.arthur.deck_data.getCardBattleData(type);
				if (CardBattleData == null) {
					return false;
				}
				if (!this.m_plugin.battle5_api_user_card_set(member_type, type, ref CardBattleData.data)) {
					return false;
				}
				// Each extra skill is sent only when its skill id is nonzero; a zero id means the
				// card has no skill of that kind and is not a failure.
				if (CardBattleData.support_skill_data.skill_base.skillid != 0 && !this.m_plugin.battle5_api_user_card_extra_skill_set(member_type, type, BATTLE5_CARD_EXTRA_SKILL_TYPE.SUPPORT, ref CardBattleData.support_skill_data)) {
					return false;
				}
				if (CardBattleData.call_skill_data.skill_base.skillid != 0 && !this.m_plugin.battle5_api_user_card_extra_skill_set(member_type, type, BATTLE5_CARD_EXTRA_SKILL_TYPE.CALL, ref CardBattleData.call_skill_data)) {
					return false;
				}
				if (CardBattleData.passive_skill_data.skill_base.skillid != 0 && !this.m_plugin.battle5_api_user_card_extra_skill_set(member_type, type, BATTLE5_CARD_EXTRA_SKILL_TYPE.CARD_PASSIVE, ref CardBattleData.passive_skill_data)) {
					return false;
				}
			}
			if (!this.m_plugin.battle5_api_sphr_set(member_type, ref memberData.arthur.deck_data.sphrset_data)) {
				return false;
			}
			// Buddy indexes go through cnvIndex2BuddyType instead of a plain offset, and a missing
			// buddy entry fails the whole user load.
			for (int i = 0; i < (int)Const.DECK_BUDDY_MAX; i++) {
				BATTLE5_BUDDY_TYPE type2 = BattleDefs.cnvIndex2BuddyType(i);
				DeckData.BuddyBattleData BuddyBattleData = memberData.arthur.deck_data.getBuddyBattleData(type2);
				if (BuddyBattleData == null) {
					return false;
				}
				if (!this.m_plugin.battle5_api_buddy_set(member_type, type2, ref BuddyBattleData.data)) {
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Loads every user member in index order and stops at the first member that fails.
		/// </summary>
		public bool UserSet()
		{
			if (!this.isValid()) {
				return false;
			}
			for (int i = 0; i < (int)Const.BATTLE5_USER_MAX; i++) {
				if (!this.UserSet(BattleDefs.cnvIndex2UserMemberType(i))) {
					return false;
				}
			}
			return true;
		}
		
		public void clearDeckCheckData()
		{
			this.m_deckcheck_data = null;
		}

		/// <summary>
		/// Sends a deck for preview outside a full battle setup, using seed 0 and ignoring the
		/// plugin's return values. It returns true without calling the plugin when job, arthur type
		/// and each card's id and level match the stored snapshot.
		/// </summary>
		public bool UserSetForSetDeck(BATTLE5_MEMBER_TYPE member_type, ref UserData user_data, ref CardData[] card_datas)
		{
			if (!this.isValid()) {
				return false;
			}
			// DeckCheckData.set and isEqual read this many entries from card_datas, so a shorter
			// array is rejected here.
			if (card_datas.Length < (int)Const.BATTLE5_CARD_DECK_MAX + (int)Const.BATTLE5_CARD_SUPPORT_DECK_MAX) {
				return false;
			}
			if (this.m_deckcheck_data != null && this.m_deckcheck_data.isEqual(ref user_data, ref card_datas)) {
				return true;
			}
			// The snapshot is replaced before the plugin calls, so the next identical deck is
			// skipped even though these calls' results were never checked.
			this.m_deckcheck_data = new BattlePluginMgr.DeckCheckData();
			this.m_deckcheck_data.set(ref user_data, ref card_datas);
			this.m_plugin.battle5_api_user_set(member_type, ref user_data, 0);
			int cardSlotCount = (int)Const.BATTLE5_CARD_DECK_MAX + (int)Const.BATTLE5_CARD_SUPPORT_DECK_MAX;
			for (int i = 0; i < cardSlotCount; i++) {
				BATTLE5_CARD_TYPE type = (BATTLE5_CARD_TYPE)(1 + i);
				this.m_plugin.battle5_api_user_card_set(member_type, type, ref card_datas[i]);
			}
			return true;
		}

		/// <summary>
		/// Builds UserData and card data from the local player's deck and sends them as USER1
		/// through UserSetForSetDeck. A null deck_info sends default-initialised user and card
		/// records.
		/// </summary>
		public bool UserSetForSetPlayerDeck(proto.DeckInfo deck_info)
		{
			if (!this.isValid()) {
				return false;
			}
			UserData data;
			data = new UserData();
			CardData[] cardDatas = new CardData[(int)Const.BATTLE5_CARD_DECK_MAX + (int)Const.BATTLE5_CARD_SUPPORT_DECK_MAX];
			if (deck_info != null) {
				proto.UserInfo uinfo;
				if (TSingleton<GameMgr>.instance != null) {
					uinfo = TSingleton<GameMgr>.instance.userInfo;
				} else {
					uinfo = null;
				}
				proto.AvatarInfo info = TSingleton<CardMgr>.instance.GetAvatarDataInfo(deck_info.arthur_type);
				// Index 0 to 3 of the returned array are read as hp, attack, intelligence and
				// mind; hp also becomes hp_max, so the member starts at full health.
				int[] deckParam = DeckUtility.GetDeckParam(deck_info);
				// -1 marks a deck built without player info, when no GameMgr instance exists.
				data.userid = -1;
				if (uinfo != null) {
					data.userid = uinfo.userid;
				}
				data.costume_id = 0;
				data.hp = deckParam[0];
				data.hp_max = data.hp;
				data.atkp = deckParam[1];
				data.intp = deckParam[2];
				data.mndp = deckParam[3];
				data.job_type = (JOB_TYPE)deck_info.job_type;
				data.arthur_type = (ARTHUR_TYPE)deck_info.arthur_type;
				data.cost_initial = 0;
				if (info != null) {
					data.costume_id = info.costumeid;
					// Seven avatar part ids are read by fixed index, so a non-null parts array
					// needs at least seven entries.
					if (info.avatar_partsids != null) {
						data.avatar_parts0_id = info.avatar_partsids[0];
						data.avatar_parts1_id = info.avatar_partsids[1];
						data.avatar_parts2_id = info.avatar_partsids[2];
						data.avatar_parts3_id = info.avatar_partsids[3];
						data.avatar_parts4_id = info.avatar_partsids[4];
						data.avatar_parts5_id = info.avatar_partsids[5];
						data.avatar_parts6_id = info.avatar_partsids[6];
					}
				}
				proto.CardInfo[] cardInfos = new proto.CardInfo[(int)Const.DECK_CARD_MAX + (int)Const.SUPPORT_DECK_CARD_MAX];
				// Main-deck card uniq ids are looked up without a bounds check, so card_uniqid
				// must hold DECK_CARD_MAX entries.
				for (int i = 0; i < (int)Const.DECK_CARD_MAX; i++) {
					cardInfos[i] = TSingleton<CardMgr>.instance.GetCardInfoFromUniqID(deck_info.card_uniqid[i]);
				}
				// Support slots beyond the deck's support list, or ids that resolve to nothing,
				// get a placeholder card with id 0 and level 0 so the conversion never sees null.
				for (int i = 0; i < (int)Const.SUPPORT_DECK_CARD_MAX; i++) {
					if (i < deck_info.support_card_uniqid.Length) {
						cardInfos[(int)Const.DECK_CARD_MAX + i] = TSingleton<CardMgr>.instance.GetCardInfoFromUniqID(deck_info.support_card_uniqid[i]);
					}
					if (cardInfos[(int)Const.DECK_CARD_MAX + i] == null) {
						proto.CardInfo cardInfo = new proto.CardInfo();
						cardInfo.cardid = 0;
						cardInfo.lv = 0;
						cardInfos[(int)Const.DECK_CARD_MAX + i] = cardInfo;
					}
				}
				// This loop indexes cardInfos with the BATTLE5 slot count, so it relies on that
				// count not exceeding DECK_CARD_MAX plus SUPPORT_DECK_CARD_MAX.
				for (int i = 0; i < (int)Const.BATTLE5_CARD_DECK_MAX + (int)Const.BATTLE5_CARD_SUPPORT_DECK_MAX; i++) {
					BattleDefs.cnvCardInfo2CardData(ref cardDatas[i], cardInfos[i]);
				}
			}
			return this.UserSetForSetDeck(BATTLE5_MEMBER_TYPE.USER1, ref data, ref cardDatas);
		}

		/// <summary>
		/// Builds the same user and card records from another player's partner deck, with stats
		/// taken directly from the record, and sends them as USER1.
		/// </summary>
		public bool UserSetForSetPartnerDeck(proto.PartnerDeckInfo deck_info)
		{
			if (!this.isValid()) {
				return false;
			}
			UserData data;
			data = new UserData();
			CardData[] cardDatas = new CardData[(int)Const.BATTLE5_CARD_DECK_MAX + (int)Const.BATTLE5_CARD_SUPPORT_DECK_MAX];
			if (deck_info != null) {
				proto.AvatarInfo avatar = deck_info.avatar;
				data.userid = deck_info.userid;
				data.costume_id = 0;
				data.hp = deck_info.hp;
				data.hp_max = data.hp;
				data.atkp = deck_info.atkp;
				data.intp = deck_info.intp;
				data.mndp = deck_info.mndp;
				data.job_type = (JOB_TYPE)deck_info.job_type;
				data.arthur_type = (ARTHUR_TYPE)deck_info.arthur_type;
				data.cost_initial = 0;
				if (avatar != null) {
					data.costume_id = avatar.costumeid;
					if (avatar.avatar_partsids != null) {
						data.avatar_parts0_id = avatar.avatar_partsids[0];
						data.avatar_parts1_id = avatar.avatar_partsids[1];
						data.avatar_parts2_id = avatar.avatar_partsids[2];
						data.avatar_parts3_id = avatar.avatar_partsids[3];
						data.avatar_parts4_id = avatar.avatar_partsids[4];
						data.avatar_parts5_id = avatar.avatar_partsids[5];
						data.avatar_parts6_id = avatar.avatar_partsids[6];
					}
				}
				proto.CardInfo[] cardInfos = new proto.CardInfo[(int)Const.DECK_CARD_MAX + (int)Const.SUPPORT_DECK_CARD_MAX];
				for (int i = 0; i < (int)Const.DECK_CARD_MAX; i++) {
					cardInfos[i] = CardUtility.ConvPartnerCardInfoToCardInfo(deck_info.deck[i]);
				}
				for (int i = 0; i < (int)Const.SUPPORT_DECK_CARD_MAX; i++) {
					// Unlike the player version, a null support deck is allowed here; every
					// support slot then gets the id 0, level 0 placeholder.
					if (deck_info.support_deck != null && i < deck_info.support_deck.Length) {
						cardInfos[(int)Const.DECK_CARD_MAX + i] = CardUtility.ConvPartnerCardInfoToCardInfo(deck_info.support_deck[i]);
					}
					if (cardInfos[(int)Const.DECK_CARD_MAX + i] == null) {
						proto.CardInfo cardInfo = new proto.CardInfo();
						cardInfo.cardid = 0;
						cardInfo.lv = 0;
						cardInfos[(int)Const.DECK_CARD_MAX + i] = cardInfo;
					}
				}
				for (int i = 0; i < (int)Const.BATTLE5_CARD_DECK_MAX + (int)Const.BATTLE5_CARD_SUPPORT_DECK_MAX; i++) {
					BattleDefs.cnvCardInfo2CardData(ref cardDatas[i], cardInfos[i]);
				}
			}
			return this.UserSetForSetDeck(BATTLE5_MEMBER_TYPE.USER1, ref data, ref cardDatas);
		}
		
		/// <summary>
		/// Loads one enemy slot. In explore and story modes it sends CSV-based enemy data. In PvP
		/// the slot holds another player and is loaded like a user. Other modes, including team
		/// battle, return false.
		/// </summary>
		public bool EnemySet(BATTLE5_MEMBER_TYPE member_type)
		{
			if (!this.isValid()) {
				return false;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY: {
				MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
				if (memberData == null) {
					return false;
				}
				if (memberData.enemy == null) {
					return false;
				}
				// A negative enemy id marks an empty slot; it counts as success so EnemySet()
				// keeps going to the next slot.
				if (memberData.enemy.battle_data.data.enemyid < 0) {
					return true;
				}
				if (!this.m_plugin.battle5_api_enemy_set(member_type, ref memberData.enemy.battle_data.data)) {
					return false;
				}
				// The array position is cast to the skill type, so each array's order must follow
				// its enum order.
				for (int i = 0; i < memberData.enemy.battle_data.call_skill_datas.Length; i++) {
					if (!this.m_plugin.battle5_api_enemy_call_skill_set(member_type, (BATTLE5_ENEMY_CALL_SKILL_TYPE)i, ref memberData.enemy.battle_data.call_skill_datas[i])) {
						return false;
					}
				}
				for (int i = 0; i < memberData.enemy.battle_data.skill_datas.Length; i++) {
					if (!this.m_plugin.battle5_api_enemy_skill_set(member_type, (BATTLE5_ENEMY_SKILL_TYPE)i, ref memberData.enemy.battle_data.skill_datas[i])) {
						return false;
					}
				}
				if (!this.m_plugin.battle5_api_passive_skill_set(member_type, ref memberData.enemy.battle_data.passive_skill_data)) {
					return false;
				}
				return true;
			}
			case BATTLE5_MODE.PVP:
				return this.UserSet(member_type);
			}
			return false;
		}
		
		/// <summary>
		/// Loads every enemy slot, stopping at the first failure. Outside PvP the plugin's enemy
		/// list is cleared first, so enemies from an earlier wave are not kept.
		/// </summary>
		public bool EnemySet()
		{
			if (!this.isValid()) {
				return false;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY:
				this.m_plugin.battle5_api_enemy_clear_all();
				for (int i = 0; i < (int)Const.BATTLE5_ENEMY_MAX; i++) {
					if (!this.EnemySet(BattleDefs.cnvIndex2EnemyMemberType(i))) {
						return false;
					}
				}
				return true;
			case BATTLE5_MODE.PVP:
				for (int i = 0; i < (int)Const.BATTLE5_ENEMY_MAX; i++) {
					if (!this.EnemySet(BattleDefs.cnvIndex2EnemyMemberType(i))) {
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// In explore mode, copies the boss's awake take-over flags from TeamBtMgr into the plugin.
		/// It reads mbossInfo.awake without null checks and returns true in every mode once the
		/// plugin exists.
		/// </summary>
		public bool AwakeTakeOverSet()
		{
			if (!this.isValid()) {
				return false;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			if (battle_mode == BATTLE5_MODE.EXPLORE) {
				if (TSingleton<TeamBtMgr>.instance != null) {
					proto.TeamBattleBossInfo bossinfo = TSingleton<TeamBtMgr>.instance.mbossInfo;
					AwakeTakeOverData data = new AwakeTakeOverData ();
					data.is_turn = bossinfo.awake.is_turn;
					data.is_cost = bossinfo.awake.is_cost;
					data.is_buff = bossinfo.awake.is_buff;
					data.is_sphr_count = bossinfo.awake.is_sphr_count;
					data.is_deck_trash = bossinfo.awake.is_deck_trash;
					data.is_deal = bossinfo.awake.is_deal;
					this.m_plugin.battle5_api_awake_take_over_set (ref data);
				}
			}
			return true;
		}
		
		/// <summary>
		/// For explore and story, builds one rate table per reaction type: damage, other damage,
		/// debuff and covering. Other modes send nothing and still return true.
		/// </summary>
		public bool TranceGaugeSet()
		{
			if (!this.isValid()) {
				return false;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY: {
				TranceGaugeReactionRateCsvData tranceGaugeReactionRateCsvData = null;
				TranceGaugeSetData gaugeSetData = new TranceGaugeSetData();
				tranceGaugeReactionRateCsvData = TSingleton<TranceGaugeReactionRateDataContainer>.instance.getTranceGaugeReactionRateCsvData(TRANCE_GAUGE_REACTION_TYPE.DAMAGE);
				// rates[0] supplies the normal-state cost rates and rates[1] the trance-state
				// ones. A reaction type with no CSV row keeps the default-initialised values.
				if (tranceGaugeReactionRateCsvData != null) {
					gaugeSetData.damage.reaction_type = tranceGaugeReactionRateCsvData.reaction_type;
					gaugeSetData.damage.normal_cost_rate_one_under = tranceGaugeReactionRateCsvData.rates[0].cost_rate_one_under;
					gaugeSetData.damage.normal_cost_rate_two = tranceGaugeReactionRateCsvData.rates[0].cost_rate_two;
					gaugeSetData.damage.normal_cost_rate_three = tranceGaugeReactionRateCsvData.rates[0].cost_rate_three;
					gaugeSetData.damage.normal_cost_rate_four = tranceGaugeReactionRateCsvData.rates[0].cost_rate_four;
					gaugeSetData.damage.normal_cost_rate_five_over = tranceGaugeReactionRateCsvData.rates[0].cost_rate_five_over;
					gaugeSetData.damage.trance_cost_rate_one_under = tranceGaugeReactionRateCsvData.rates[1].cost_rate_one_under;
					gaugeSetData.damage.trance_cost_rate_two = tranceGaugeReactionRateCsvData.rates[1].cost_rate_two;
					gaugeSetData.damage.trance_cost_rate_three = tranceGaugeReactionRateCsvData.rates[1].cost_rate_three;
					gaugeSetData.damage.trance_cost_rate_four = tranceGaugeReactionRateCsvData.rates[1].cost_rate_four;
					gaugeSetData.damage.trance_cost_rate_five_over = tranceGaugeReactionRateCsvData.rates[1].cost_rate_five_over;
				}
				tranceGaugeReactionRateCsvData = TSingleton<TranceGaugeReactionRateDataContainer>.instance.getTranceGaugeReactionRateCsvData(TRANCE_GAUGE_REACTION_TYPE.ETC_DAMAGE);
				if (tranceGaugeReactionRateCsvData != null) {
					gaugeSetData.etc_damage.reaction_type = tranceGaugeReactionRateCsvData.reaction_type;
					gaugeSetData.etc_damage.normal_cost_rate_one_under = tranceGaugeReactionRateCsvData.rates[0].cost_rate_one_under;
					gaugeSetData.etc_damage.normal_cost_rate_two = tranceGaugeReactionRateCsvData.rates[0].cost_rate_two;
					gaugeSetData.etc_damage.normal_cost_rate_three = tranceGaugeReactionRateCsvData.rates[0].cost_rate_three;
					gaugeSetData.etc_damage.normal_cost_rate_four = tranceGaugeReactionRateCsvData.rates[0].cost_rate_four;
					gaugeSetData.etc_damage.normal_cost_rate_five_over = tranceGaugeReactionRateCsvData.rates[0].cost_rate_five_over;
					gaugeSetData.etc_damage.trance_cost_rate_one_under = tranceGaugeReactionRateCsvData.rates[1].cost_rate_one_under;
					gaugeSetData.etc_damage.trance_cost_rate_two = tranceGaugeReactionRateCsvData.rates[1].cost_rate_two;
					gaugeSetData.etc_damage.trance_cost_rate_three = tranceGaugeReactionRateCsvData.rates[1].cost_rate_three;
					gaugeSetData.etc_damage.trance_cost_rate_four = tranceGaugeReactionRateCsvData.rates[1].cost_rate_four;
					gaugeSetData.etc_damage.trance_cost_rate_five_over = tranceGaugeReactionRateCsvData.rates[1].cost_rate_five_over;
				}
				tranceGaugeReactionRateCsvData = TSingleton<TranceGaugeReactionRateDataContainer>.instance.getTranceGaugeReactionRateCsvData(TRANCE_GAUGE_REACTION_TYPE.DEBUFF);
				if (tranceGaugeReactionRateCsvData != null) {
					gaugeSetData.debuff.reaction_type = tranceGaugeReactionRateCsvData.reaction_type;
					gaugeSetData.debuff.normal_cost_rate_one_under = tranceGaugeReactionRateCsvData.rates[0].cost_rate_one_under;
					gaugeSetData.debuff.normal_cost_rate_two = tranceGaugeReactionRateCsvData.rates[0].cost_rate_two;
					gaugeSetData.debuff.normal_cost_rate_three = tranceGaugeReactionRateCsvData.rates[0].cost_rate_three;
					gaugeSetData.debuff.normal_cost_rate_four = tranceGaugeReactionRateCsvData.rates[0].cost_rate_four;
					gaugeSetData.debuff.normal_cost_rate_five_over = tranceGaugeReactionRateCsvData.rates[0].cost_rate_five_over;
					gaugeSetData.debuff.trance_cost_rate_one_under = tranceGaugeReactionRateCsvData.rates[1].cost_rate_one_under;
					gaugeSetData.debuff.trance_cost_rate_two = tranceGaugeReactionRateCsvData.rates[1].cost_rate_two;
					gaugeSetData.debuff.trance_cost_rate_three = tranceGaugeReactionRateCsvData.rates[1].cost_rate_three;
					gaugeSetData.debuff.trance_cost_rate_four = tranceGaugeReactionRateCsvData.rates[1].cost_rate_four;
					gaugeSetData.debuff.trance_cost_rate_five_over = tranceGaugeReactionRateCsvData.rates[1].cost_rate_five_over;
				}
				tranceGaugeReactionRateCsvData = TSingleton<TranceGaugeReactionRateDataContainer>.instance.getTranceGaugeReactionRateCsvData(TRANCE_GAUGE_REACTION_TYPE.COVERING);
				if (tranceGaugeReactionRateCsvData != null) {
					gaugeSetData.covering.reaction_type = tranceGaugeReactionRateCsvData.reaction_type;
					gaugeSetData.covering.normal_cost_rate_one_under = tranceGaugeReactionRateCsvData.rates[0].cost_rate_one_under;
					gaugeSetData.covering.normal_cost_rate_two = tranceGaugeReactionRateCsvData.rates[0].cost_rate_two;
					gaugeSetData.covering.normal_cost_rate_three = tranceGaugeReactionRateCsvData.rates[0].cost_rate_three;
					gaugeSetData.covering.normal_cost_rate_four = tranceGaugeReactionRateCsvData.rates[0].cost_rate_four;
					gaugeSetData.covering.normal_cost_rate_five_over = tranceGaugeReactionRateCsvData.rates[0].cost_rate_five_over;
					gaugeSetData.covering.trance_cost_rate_one_under = tranceGaugeReactionRateCsvData.rates[1].cost_rate_one_under;
					gaugeSetData.covering.trance_cost_rate_two = tranceGaugeReactionRateCsvData.rates[1].cost_rate_two;
					gaugeSetData.covering.trance_cost_rate_three = tranceGaugeReactionRateCsvData.rates[1].cost_rate_three;
					gaugeSetData.covering.trance_cost_rate_four = tranceGaugeReactionRateCsvData.rates[1].cost_rate_four;
					gaugeSetData.covering.trance_cost_rate_five_over = tranceGaugeReactionRateCsvData.rates[1].cost_rate_five_over;
				}
				this.m_plugin.battle5_api_trance_gauge_set(ref gaugeSetData);
				break;
			}
			}
			return true;
		}
		
		/// <summary>
		/// Sends the burst gauge definition held by the skill define container and returns the
		/// plugin's result.
		/// </summary>
		public bool BurstGaugeSet()
		{
			if (!this.isValid()) {
				return false;
			}
			BurstGaugeSetData burstGaugeSetData = TSingleton<SkillDefineDataContainer>.instance.烈火ゲージの定義;
			return this.m_plugin.battle5_api_burst_gauge_set(ref burstGaugeSetData);
		}
		
		/// <summary>
		/// Sets each user's starting burst gauge. Explore takes the value from the solo start data,
		/// and story takes it from the current story battle CSV. Other modes send 0.
		/// </summary>
		public bool BurstGaugeValueSet()
		{
			if (!this.isValid()) {
				return false;
			}
			int burstGaugeInitial = 0;
			bool isActiveOnly = false;
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
				burstGaugeInitial = TSingleton<TeamBtMgr>.instance.msoloStart.burst_gauge_initial;
				// Only explore can set this flag; when it is set, only the member returned by
				// getSelfMemberType gets the value and the other users are left untouched.
				isActiveOnly = (TSingleton<TeamBtMgr>.instance.msoloStart.is_active_only_burst_gauge_initial != 0 && true);
				break;
			case BATTLE5_MODE.STORY:
				if (TSingleton<StoryMgr>.instance != null) {
					StoryMgr.MODE mode = TSingleton<StoryMgr>.instance.CurrentMode;
					switch (mode) {
					case StoryMgr.MODE.MAIN_STORY:
						burstGaugeInitial = TSingleton<StoryMgr>.instance.BattleCsvData.burstGaugeInitial;
						break;
					case StoryMgr.MODE.SUB_STORY:
						burstGaugeInitial = TSingleton<StoryMgr>.instance.BattleCsvData.burstGaugeInitial;
						break;
					case StoryMgr.MODE.TEAMBATTLE_STORY:
						burstGaugeInitial = TSingleton<StoryMgr>.instance.BattleCsvData.burstGaugeInitial;
						break;
					}
				}
				break;
			}
			if (isActiveOnly) {
				if (!this.m_plugin.battle5_api_burst_gauge_value_set(BattleDefs.getSelfMemberType(), burstGaugeInitial)) {
					return false;
				}
			} else {
				for (int i = 0; i < (int)Const.BATTLE5_USER_MAX; i++) {
					if (!this.m_plugin.battle5_api_burst_gauge_value_set(BattleDefs.cnvIndex2UserMemberType(i), burstGaugeInitial)) {
						return false;
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Sends the NPC AI list to the plugin in blocks of up to ten entries. An empty list, or a
		/// missing container, returns false.
		/// </summary>
		public bool NpcAISet()
		{
			if (!this.isValid()) {
				return false;
			}
			if (TSingleton<NpcAIDataContainer>.instance == null) {
				return false;
			}
			List<NpcAICsvData> npcAIList = TSingleton<NpcAIDataContainer>.instance.npc_ai_datacontainer;
			if (npcAIList.Count <= 0) {
				return false;
			}
			int aiIndex = 0;
			int count = npcAIList.Count;
			// Example: 23 entries give three calls, holding 10, 10 and 3 entries; in the last
			// block npc_ai3 to npc_ai9 keep their default values.
			while (aiIndex < count) {
				NpcAIListData aiListData = new NpcAIListData();
				BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai0, npcAIList[aiIndex++]);
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai1, npcAIList[aiIndex++]);
				}
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai2, npcAIList[aiIndex++]);
				}
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai3, npcAIList[aiIndex++]);
				}
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai4, npcAIList[aiIndex++]);
				}
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai5, npcAIList[aiIndex++]);
				}
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai6, npcAIList[aiIndex++]);
				}
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai7, npcAIList[aiIndex++]);
				}
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai8, npcAIList[aiIndex++]);
				}
				if (aiIndex < count) {
					BattleDefs.cnvNpcAICsvData2NpcAIData(ref aiListData.npc_ai9, npcAIList[aiIndex++]);
				}
				this.m_plugin.battle5_api_npc_ai_add(ref aiListData);
			}
			return true;
		}
		
		/// <summary>
		/// In PvP, sends the stage's field gimmick skill to the plugin. A missing gimmick or skill
		/// row still returns true with nothing sent.
		/// </summary>
		public bool FieldSkillSet()
		{
			if (!this.isValid()) {
				return false;
			}
			// Both containers are checked before the mode, so a missing container fails even in
			// modes that never use them.
			if (TSingleton<FieldGimmickContainer>.instance == null) {
				return false;
			}
			if (TSingleton<SkillDataContainer>.instance == null) {
				return false;
			}
			FieldGimmickCsvData fieldGimmickCsvData = null;
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			if (battle_mode != BATTLE5_MODE.PVP) {
				return true;
			}
			int id;
			if (TSingleton<PvPMgr>.instance != null) {
				id = TSingleton<PvPMgr>.instance.pvpStartData.gimmickid;
			} else {
				// Without a PvP manager the gimmick id -1 is looked up, and a null result ends the
				// method with true.
				id = -1;
			}
			fieldGimmickCsvData = TSingleton<FieldGimmickContainer>.instance.getData(id);
			if (fieldGimmickCsvData == null) {
				return true;
			}
			SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.instance.getSkillCsvData(fieldGimmickCsvData.skill_id);
			if (skillCsvData == null) {
				return true;
			}
			SkillData skill = new SkillData();
			// The skill is built at the gimmick's own level; the gimmick's turn and period become
			// the skill's first execution turn and repeat cycle.
			BattleDefs.cnvSkillCsvData2SkillData(ref skill, skillCsvData, fieldGimmickCsvData.skill_lv);
			FieldSkillData data = new FieldSkillData();
			data.field_skillid = fieldGimmickCsvData.id;
			data.skill = skill;
			data.exec_turn = fieldGimmickCsvData.turn;
			data.exec_cycle = fieldGimmickCsvData.period;
			this.m_plugin.battle5_api_filed_skill_set(ref data);
			return true;
		}
		
		/// <summary>
		/// Submits the cards, targets, sphr slot and final target that the member chose in its
		/// hand, then flags its panel as played. Dead or missing members submit nothing.
		/// </summary>
		public void UserCardPlay(BATTLE5_MEMBER_TYPE member_type)
		{
			if (!this.isValid()) {
				return;
			}
			// The panel is fetched before the member checks and used without a null check, so
			// every member type passed here needs a panel.
			ui.battle.ArthurPanelBase arthurPanel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.getArthurPanel(member_type);
			MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
			if (memberData == null) {
				return;
			}
			if (memberData.arthur == null) {
				return;
			}
			if (memberData.isDead()) {
				return;
			}
			BATTLE5_CARD_TYPE[] cardTypes = null;
			BATTLE5_MEMBER_TYPE[] toTargets = null;
			BATTLE5_SPHR_SLOT slot;
			BATTLE5_MEMBER_TYPE toTarget;
			memberData.arthur.hands_data.getCardPlay(out cardTypes, out toTargets, out slot, out toTarget);
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			if (battle_mode != BATTLE5_MODE.PVP) {
				this.m_plugin.battle5_api_user_card_play(member_type, cardTypes, toTargets, slot, toTarget);
			} else {
				this.m_plugin.battle5_api_pvp_user_card_play(member_type, cardTypes, toTargets, slot, toTarget);
			}
			arthurPanel.setCardPlayedFlag(true);
		}
		
		/// <summary>
		/// Lets the plugin choose this member's cards. It skips members that already selected a
		/// hand or whose panel is waiting, and it follows the operate mode.
		/// </summary>
		public void CPUCardPlay(BATTLE5_MEMBER_TYPE member_type)
		{
			if (!this.isValid()) {
				return;
			}
			ui.battle.ArthurPanelBase arthurPanel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.getArthurPanel(member_type);
			MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
			if (memberData == null) {
				return;
			}
			if (memberData.arthur == null) {
				return;
			}
			if (memberData.isDead()) {
				return;
			}
			if (memberData.arthur.hands_data.is_selected) {
				return;
			}
			if (arthurPanel.m_is_waiting) {
				return;
			}
			ARTHUR_OPERATE_MODE operate_mode = TSingleton<BattleMgr>.instance.arthur_operate_mode;
			switch (operate_mode) {
			// In full manual mode the CPU acts only while a play log is being replayed; in
			// one-manual mode that rule applies only to the player's own member.
			case ARTHUR_OPERATE_MODE.ALL_MANUAL:
				if (!memberData.arthur.playlog.isPlayPlayLog()) {
					return;
				}
				break;
			case ARTHUR_OPERATE_MODE.ONE_MANUAL:
				if (BattleDefs.isPlayerMemberType(member_type) && !memberData.arthur.playlog.isPlayPlayLog()) {
					return;
				}
				break;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			if (battle_mode != BATTLE5_MODE.PVP) {
				this.m_plugin.battle5_api_cpu_card_play(member_type);
			} else {
				this.m_plugin.battle5_api_pvp_cpu_card_play(member_type);
			}
			arthurPanel.setCardPlayedFlag(true);
			// play_num counts the replayed plays, so it is advanced only when a play log is
			// driving this member.
			if (memberData.arthur.playlog.isPlayPlayLog()) {
				memberData.arthur.playlog.play_num++;
			}
		}
		
		/// <summary>
		/// Runs CPU play for every user member from the last index down. User member types start at
		/// 1, so index i maps to type 1 + i.
		/// </summary>
		public void CPUCardPlay()
		{
			if (!this.isValid()) {
				return;
			}
			for (int i = (int)(Const.BATTLE5_USER_MAX - 1); i >= 0; i--) {
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(1 + i);
				// Player members are handed to the CPU only while a play log has turns left to
				// replay; other members go straight to CPUCardPlay, which applies its own checks.
				if (BattleDefs.isPlayerMemberType(member_type)) {
					MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
					if (memberData == null) {
						continue;
					}
					if (memberData.arthur == null) {
						continue;
					}
					if (!memberData.arthur.playlog.isPlayPlayLog()) {
						continue;
					}
					if (memberData.arthur.playlog.isTurnPlayed()) {
						continue;
					}
				}
				this.CPUCardPlay(member_type);
			}
		}
		
		/// <summary>
		/// Completes the turn for every living panel member that has not selected yet. A member
		/// with no decided hand slots gets a CPU choice; otherwise its own selection is submitted.
		/// </summary>
		public void CardPlayAuto()
		{
			if (!this.isValid()) {
				return;
			}
			for (int i = (int)(Const.BATTLE5_USER_MAX - 1); i >= 0; i--) {
				ui.battle.ArthurPanelBase arthurPanelBase = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.arthurpanels[i];
				MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(arthurPanelBase.memberType);
				if (memberData == null) {
					continue;
				}
				if (memberData.arthur == null) {
					continue;
				}
				if (memberData.isDead()) {
					continue;
				}
				if (memberData.arthur.hands_data.is_selected) {
					continue;
				}
				if (arthurPanelBase.m_is_waiting) {
					continue;
				}
				if (memberData.arthur.hands_data.getDecideHandSlots().Length <= 0) {
					this.CPUCardPlay(arthurPanelBase.memberType);
				} else {
					this.UserCardPlay(arthurPanelBase.memberType);
				}
			}
		}
		
		/// <summary>
		/// Sends every user member through CPUCardPlay, whose selection, waiting and operate mode
		/// checks still apply.
		/// </summary>
		public void PlayerCardPlayInPvP()
		{
			if (!this.isValid()) {
				return;
			}
			for (int i = (int)(Const.BATTLE5_USER_MAX - 1); i >= 0; i--) {
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(1 + i);
				this.CPUCardPlay(member_type);
			}
		}
		
		/// <summary>
		/// In PvP only, lets the plugin play for each living enemy member from ENEMY4 down to
		/// ENEMY1; the loop relies on those enum values being contiguous.
		/// </summary>
		public void EnemyCardPlay()
		{
			if (!this.isValid()) {
				return;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			if (battle_mode != BATTLE5_MODE.PVP) {
				return;
			}
			for (BATTLE5_MEMBER_TYPE battle5_MEMBER_TYPE = BATTLE5_MEMBER_TYPE.ENEMY4; battle5_MEMBER_TYPE >= BATTLE5_MEMBER_TYPE.ENEMY1; battle5_MEMBER_TYPE--) {
				MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(battle5_MEMBER_TYPE);
				if (memberData == null) {
					continue;
				}
				if (memberData.isDead()) {
					continue;
				}
				this.m_plugin.battle5_api_pvp_cpu_card_play(battle5_MEMBER_TYPE);
			}
		}
		
		/// <summary>
		/// Fires the player's burst skill with the target, input command and burst slot taken from
		/// the hand. A dead or missing player sends nothing.
		/// </summary>
		public void BurstSkillExec()
		{
			if (!this.isValid()) {
				return;
			}
			MemberData playerMemberData = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
			if (playerMemberData == null) {
				return;
			}
			if (playerMemberData.arthur == null) {
				return;
			}
			if (playerMemberData.isDead()) {
				return;
			}
			BATTLE5_MEMBER_TYPE type;
			InputCardData cmd;
			BATTLE5_BURST_SKILL_SLOT slot;
			playerMemberData.arthur.hands_data.getBurstSkillExec(out type, out cmd, out slot);
			this.m_plugin.battle5_api_burst_skill_exec(BattleDefs.getPlayerMemberType(), type, ref cmd, slot);
		}
		
		public void UserAttack()
		{
			if (!this.isValid()) {
				return;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				this.m_plugin.battle5_api_user_attack();
				break;
			case BATTLE5_MODE.PVP:
				this.m_plugin.battle5_api_pvp_user_attack();
				break;
			}
		}
		
		public void UserPhase()
		{
			if (!this.isValid()) {
				return;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				this.m_plugin.battle5_api_user_phase();
				break;
			case BATTLE5_MODE.PVP:
				this.m_plugin.battle5_api_pvp_user_phase();
				break;
			}
		}
		
		public void ChaliceSphrExecUserPhase()
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.battle5_api_chalice_sphr_exec_user_phase();
		}
		
		public void EnemyPhase()
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.battle5_api_enemy_phase();
		}
		
		public void ChaliceSphrExecEnemyPhase()
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.battle5_api_chalice_sphr_exec_enemy_phase();
		}
		
		/// <summary>
		/// Advances the plugin's turn phase; team battle shares the non-PvP entry point with
		/// explore and story.
		/// </summary>
		public void TurnPhase()
		{
			if (!this.isValid()) {
				return;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				this.m_plugin.battle5_api_turn_phase();
				break;
			case BATTLE5_MODE.PVP:
				this.m_plugin.battle5_api_pvp_turn_phase();
				break;
			}
		}
		
		public void Continue(BATTLE5_MEMBER_TYPE member_type)
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.battle5_api_continue(member_type);
		}
		
		/// <summary>
		/// Ends the game for one member; PvP ends just that member through a separate entry point.
		/// </summary>
		public void GameOver(BATTLE5_MEMBER_TYPE member_type)
		{
			if (!this.isValid()) {
				return;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				this.m_plugin.battle5_api_gameover(member_type);
				break;
			case BATTLE5_MODE.PVP:
				this.m_plugin.battle5_api_pvp_member_gameover(member_type);
				break;
			}
		}
		
		public void ContinueSet(bool is_enable)
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.battle5_api_continue_set(is_enable);
		}

		public void ContinueDataGet()
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.battle5_api_continue_data_get();
		}

		/// <summary>
		/// In explore mode, hands each user member the replay log that matches its arthur type from
		/// every solo battle entry. It returns true in every mode once the plugin exists.
		/// </summary>
		public bool PlayLogSet()
		{
			if (!this.isValid()) {
				return false;
			}
			BATTLE5_MODE battle_mode = this.m_battle_mode;
			if (battle_mode == BATTLE5_MODE.EXPLORE) {
				proto.TeamBattleSoloStartReceiveData teamBattleSoloStartReceiveData;
				if (TSingleton<TeamBtMgr>.instance != null) {
					teamBattleSoloStartReceiveData = TSingleton<TeamBtMgr>.instance.msoloStart;
				} else {
					teamBattleSoloStartReceiveData = null;
				}
				if (teamBattleSoloStartReceiveData != null) {
					for (int i = 0; i < teamBattleSoloStartReceiveData.battles.Length; i++) {
						proto.TeamBattleSoloBattleInfo teamBattleSoloBattleInfo = teamBattleSoloStartReceiveData.battles[i];
						// A battle's log array must cover every arthur type before it is read,
						// since logs are indexed by type.
						if (teamBattleSoloBattleInfo.play_logs != null && teamBattleSoloBattleInfo.play_logs.Length >= Const.ARTHUR_TYPE_MAX) {
							for (int j = 0; j < (int)Const.BATTLE5_USER_MAX; j++) {
								BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(1 + j);
								MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
								if (memberData != null) {
									if (memberData.arthur != null) {
										// Arthur types are 1-based, so type 1 reads play_logs[0].
										int arthurIndex = (int)memberData.arthur.user_data.arthur_type - 1;
										if (!string.IsNullOrEmpty(teamBattleSoloBattleInfo.play_logs[arthurIndex])) {
											if (this.m_plugin.battle5_api_play_log_set(teamBattleSoloBattleInfo.play_logs[arthurIndex], member_type)) {
												// Replay starts at turn 1 only when the plugin
												// accepts the log; empty logs leave the member under
												// normal control.
												memberData.arthur.playlog.play_turn = 1;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return true;
		}
		
		public void ChaliceSphrReserve(BATTLE5_MEMBER_TYPE member_type, BATTLE5_SPHR_SLOT slot)
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.battle5_api_chalice_sphr_reserve(member_type, slot);
		}
		
		/// <summary>
		/// Sends the story battle end conditions only when the parameter manager supplies them.
		/// </summary>
		public void StoryBattleEndOrder()
		{
			if (!this.isValid()) {
				return;
			}
			BattleEndOrderData battleEndOrderData = new BattleEndOrderData();
			if (!TSingleton<BattleParamMgr>.instance.getBattleEndOrder(ref battleEndOrderData)) {
				return;
			}
			this.m_plugin.battle5_api_story_battle_end_order(ref battleEndOrderData);
		}
		
		/// <summary>
		/// Sends the story help card, held under the HELP_CARD member type, when one exists.
		/// </summary>
		public void StoryHelpCardSet()
		{
			if (!this.isValid()) {
				return;
			}
			HelpCardBattleData helpCardBattleData = TSingleton<BattleParamMgr>.instance.getHelpCardBattleData(BATTLE5_MEMBER_TYPE.HELP_CARD);
			if (helpCardBattleData == null) {
				return;
			}
			this.m_plugin.battle5_api_story_help_card_set(helpCardBattleData);
		}
		
		/// <summary>
		/// Turns off deck shuffling only for story battles that BattleMgr marks with that flag.
		/// </summary>
		public void StoryDeckShuffleOff()
		{
			if (!this.isValid()) {
				return;
			}
			if (!TSingleton<BattleMgr>.instance.is_story_deck_shuffle_off) {
				return;
			}
			this.m_plugin.battle5_api_story_deck_shuffle_off();
		}
		
		public bool AdminCmd(string input)
		{
			if (!this.isValid()) {
				return false;
			}
			return this.m_plugin.battle5_api_admin_cmd(input);
		}

		/// <summary>
		/// Fills fmt_str with the skill's parameters. Values come from the cache when present;
		/// otherwise the plugin returns them as comma-separated text, which is cached and split
		/// into format arguments.
		/// </summary>
		public string GetSkillInfo(string fmt_str, ref SkillData skill_data)
		{
			if (this.isValid()) {
				object[] values;
				if (this.m_skillParameterCache.TryGetValues (this.GetCacheKey (ref skill_data), out values)) {
					return string.Format(fmt_str, values);
				}
				string paramText = this.m_plugin.battle5_api_get_skill_info_param(ref skill_data);
				if (!string.IsNullOrEmpty(paramText)) {
					this.m_skillParameterCache.Add (this.GetCacheKey (ref skill_data), paramText);
					// Example: text "120,3" with format "{0} damage for {1} turns" gives "120
					// damage for 3 turns". A format placeholder beyond the split count makes
					// string.Format throw.
					return string.Format(fmt_str, paramText.Split(new char[]
						{
							','
						}));
				}
			}
			// An invalid plugin or empty parameter text logs a warning and returns the format
			// string with its placeholders untouched.
			this.OnErrorGetSkillInfo(ref skill_data);
			return fmt_str;
		}
		
		/// <summary>
		/// Converts a CSV skill row at the given level and formats its text through GetSkillInfo.
		/// </summary>
		public string GetSkillInfo2Explan(string fmt_str, SkillCsvData skill_data, int skill_lv)
		{
			SkillData skill_data2 = new SkillData();
			BattleDefs.cnvSkillCsvData2SkillData(ref skill_data2, skill_data, skill_lv);
			return this.GetSkillInfo(fmt_str, ref skill_data2);
		}
		
		private void OnErrorGetSkillInfo(ref SkillData skill_data)
		{
			UnityEngine.Debug.LogWarning("Invalid skill info [SkillID:" + skill_data.skill_base.skillid + ", LV:" + skill_data.lv + "]");
		}

		/// <summary>
		/// Reads one numeric parameter, chosen by param_no, from the skill's comma-separated
		/// parameter list. It returns false with param 0 when the lookup fails or param_no is out
		/// of range.
		/// </summary>
		public bool GetSkillParam(out int param, ref SkillData skill_data, int param_no)
		{
			if (this.isValid()) {
				if (this.m_skillParameterCache.TryGetValue (this.GetCacheKey (ref skill_data), param_no, out param)) {
					return true;
				}
				string paramText = this.m_plugin.battle5_api_get_skill_info_param(ref skill_data);
				if (!string.IsNullOrEmpty(paramText)) {
					string[] paramValues = paramText.Split(new char[]
						{
							','
						});
					// Example: for text "120,3", param_no 1 parses "3"; param_no 2 is out of
					// range, so the text is not cached and the call fails.
					if (param_no >= 0 && param_no < paramValues.Length) {
						param = Global.parseInt(paramValues[param_no], 0);
						this.m_skillParameterCache.Add (this.GetCacheKey (ref skill_data), paramText);
						return true;
					}
				}
			}
			this.OnErrorGetSkillInfo(ref skill_data);
			param = 0;
			return false;
		}
		
		/// <summary>
		/// Uses the CSV row's own skill_info_param_no to pick which parameter to read.
		/// </summary>
		public bool GetSkillParam(out int param, ref SkillCsvData skill_data, int skill_lv)
		{
			SkillData skill_data2 = new SkillData();
			BattleDefs.cnvSkillCsvData2SkillData(ref skill_data2, skill_data, skill_lv);
			return this.GetSkillParam(out param, ref skill_data2, skill_data.skill_info_param_no);
		}
		
		/// <summary>
		/// Returns the plugin's extend index for the skill as seen by the given member, or -1
		/// without a plugin.
		/// </summary>
		public int GetSkillExtendIndex(BATTLE5_MEMBER_TYPE arthur_member_type, ref SkillData skill_data)
		{
			if (!this.isValid()) {
				return -1;
			}
			return this.m_plugin.battle5_api_get_skill_extend_index(arthur_member_type, ref skill_data);
		}
		
		public int GetSkillExtendIndex(BATTLE5_MEMBER_TYPE arthur_member_type, SkillCsvData skill_data)
		{
			SkillData skill_data2 = new SkillData();
			// The CSV overload converts the skill at level 0.
			BattleDefs.cnvSkillCsvData2SkillData(ref skill_data2, skill_data, 0);
			return this.GetSkillExtendIndex(arthur_member_type, ref skill_data2);
		}
		
		/// <summary>
		/// Builds fresh partition data from the container on every call and lets the plugin map the
		/// love value to a support skill index; -1 means no plugin.
		/// </summary>
		public int SupportSkillIndexGet(int love)
		{
			if (!this.isValid()) {
				return -1;
			}
			SupportSkillLvupPartitionData supportSkillLvupPartitionData;
			TSingleton<SupportSkillLvupDataContainer>.instance.createSupportSkillLvupPartitionData(out supportSkillLvupPartitionData);
			return this.m_plugin.battle5_api_support_skill_index_get(ref supportSkillLvupPartitionData, love);
		}

		/// <summary>
		/// A null card returns -1, the same value as a missing plugin. Otherwise the love value
		/// goes through the card's getLovePer and is truncated to an int.
		/// </summary>
		public int SupportSkillIndexGet(CardCsvData card, int love)
		{
			if (card == null) {
				return -1;
			}
			return this.SupportSkillIndexGet((int)card.getLovePer(love));
		}
		
		/// <summary>
		/// Copies the card's initial, maximum and love-bonus values for each stat into the plugin's
		/// input, adds the fame bonus table, and lets the plugin write result. A null card throws
		/// here.
		/// </summary>
		public bool CardParamCalc(CardCsvData card, int hp_love, int lv, int fame, ref CardParamCalcResultData result)
		{
			if (!this.isValid()) {
				return false;
			}
			CardParamBaseData card_param = new CardParamBaseData();
			card_param.hp = card.param_init.hp;
			card_param.hp_limit = card.param_max.hp;
			card_param.hp_love_max_bonus = card.param_bonus.hp;
			card_param.atkp = card.param_init.atkp;
			card_param.atkp_limit = card.param_max.atkp;
			card_param.atkp_love_max_bonus = card.param_bonus.atkp;
			card_param.intp = card.param_init.intp;
			card_param.intp_limit = card.param_max.intp;
			card_param.intp_love_max_bonus = card.param_bonus.intp;
			card_param.mndp = card.param_init.mndp;
			card_param.mndp_limit = card.param_max.mndp;
			card_param.mndp_love_max_bonus = card.param_bonus.mndp;
			card_param.lv_max = card.lv_max;
			card_param.love_max = card.love_max;
			CardParamBonusData card_param_bonus;
			TSingleton<CardParamBonusDataContainer>.instance.createCardParamBonusData(out card_param_bonus, card, CardParamBonusCategory.FAME);
			this.m_plugin.battle5_api_card_param_calc(card.id, hp_love, lv, ref card_param, fame, ref card_param_bonus, ref result);
			return true;
		}
		
		public int LeaderCardParamCalc(int fame)
		{
			if (!this.isValid()) {
				return 0;
			}
			return this.m_plugin.battle5_api_leader_card_param_calc(fame);
		}
		
		/// <summary>
		/// Computes support card stats from the leader's already calculated result, using the
		/// leader card's SUPPORT bonus table.
		/// </summary>
		public bool SupportCardParamCalc(CardCsvData leader_card, ref CardParamCalcResultData leader_calc_result, int leader_fame, ref CardParamCalcResultData support_calc_result)
		{
			if (!this.isValid()) {
				return false;
			}
			CardParamBonusData card_param_bonus;
			TSingleton<CardParamBonusDataContainer>.instance.createCardParamBonusData(out card_param_bonus, leader_card, CardParamBonusCategory.SUPPORT);
			this.m_plugin.battle5_api_support_card_param_calc(ref leader_calc_result, ref card_param_bonus, leader_fame, ref support_calc_result);
			return true;
		}

		/// <summary>
		/// Registers the plugin's finish-all callback; nothing is registered when no plugin exists.
		/// </summary>
		public void SetCallbackFinishAllDelay(Action action)
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.SetCallbackFinishAll(action);
		}
		
		private void SetCallbackRecoverableError(Action action)
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.SetCallbackRecoverableError(action);
		}
		
		/// <summary>
		/// Passing null unregisters the recoverable-error callback that Start set.
		/// </summary>
		private void ClearRecoverableError()
		{
			this.SetCallbackRecoverableError(null);
		}
		
		public void InitBattle(BATTLE5_MODE mode)
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.InitBattle(mode);
		}
		
		public void InitEnemy()
		{
			if (!this.isValid()) {
				return;
			}
			this.m_plugin.InitEnemy();
		}

		/// <summary>
		/// Builds a new key from the skill data on each call, so each lookup and each Add gets its
		/// own key.
		/// </summary>
		private CacheSkillInfo GetCacheKey(ref SkillData skill_data)
		{
			return new CacheSkillInfo(ref skill_data);
		}

		/// <summary>
		/// Throws when read before a successful initialize, since the cache is still null then.
		/// </summary>
		public bool is_loading_skill_param
		{
			get {
				return this.m_skillParameterCache.IsLoading ();
			}
		}
		
		/// <summary>
		/// Replaces any cache object from an earlier initialize with a new
		/// DisableSkillParameterCache.
		/// </summary>
		private void InitializeSkillParameterCache()
		{
			this.m_skillParameterCache = new DisableSkillParameterCache();
		}
		
		public SkillParameterCacheBase GetSkillParameterCache()
		{
			return this.m_skillParameterCache;
		}
		
		/// <summary>
		/// Stores only what UserSetForSetDeck compares: job, arthur type and each card's id and
		/// level.
		/// </summary>
		private class DeckCheckData
		{
			public BattlePluginMgr.DeckCheckData.USER user;
			/// <summary>
			/// Sized to the same slot count that UserSetForSetDeck checks card_datas against, so
			/// set and isEqual never index past the caller's array.
			/// </summary>
			public BattlePluginMgr.DeckCheckData.CARD[] cards = new BattlePluginMgr.DeckCheckData.CARD[(int)Const.BATTLE5_CARD_DECK_MAX + (int)Const.BATTLE5_CARD_SUPPORT_DECK_MAX];

			public void set(ref UserData user_data, ref CardData[] card_datas)
			{
				this.user.job_type = user_data.job_type;
				this.user.arthur_type = user_data.arthur_type;
				for (int i = 0; i < this.cards.Length; i++) {
					// cards holds structs, so fields are written in place through the array
					// element; a copied element would leave the snapshot unchanged.
					this.cards[i].card_id = card_datas[i].cardid;
					this.cards[i].lv = card_datas[i].lv;
				}
			}
			
			public bool isEqual(ref UserData user_data, ref CardData[] card_datas)
			{
				if (this.user.job_type != user_data.job_type) {
					return false;
				}
				if (this.user.arthur_type != user_data.arthur_type) {
					return false;
				}
				for (int i = 0; i < this.cards.Length; i++) {
					if (this.cards[i].card_id != card_datas[i].cardid) {
						return false;
					}
					if (this.cards[i].lv != card_datas[i].lv) {
						return false;
					}
				}
				return true;
			}

			public struct CARD
			{
				public int card_id;
				public int lv;
				public int fame;
			}
			
			public struct USER
			{
				public JOB_TYPE job_type;
				public ARTHUR_TYPE arthur_type;
			}
		}

		/// <summary>
		/// Notifies the comeback result first, then asks the plugin to restore the battle; the
		/// plugin's reply arrives in OnComeback through the delegate.
		/// </summary>
		public void Comeback()
		{
			if (!this.isValid()) {
				return;
			}
			this.OnComebackResult();
			this.m_plugin.Comeback(delegate(int areaId, int battleKillCnt, string comebackData) {
				this.OnComeback(areaId, battleKillCnt, comebackData);
			});
		}
		
		/// <summary>
		/// Registers itself again before notifying the disconnect, so later recoverable errors also
		/// reach this handler.
		/// </summary>
		private void OnRecoverableError()
		{
			this.SetCallbackRecoverableError(new Action(this.OnRecoverableError));
			TSingleton<BattleDirectionMgr>.instance.notifyDisconnect();
		}
		
		private void OnComebackResult()
		{
			TSingleton<BattleDirectionMgr>.instance.notifyComebackResult();
		}
		
		/// <summary>
		/// Rejects bad comeback data with an error dialog that returns to the title. Valid data is
		/// stored in BattleMgr before the result command manager and the direction manager are
		/// notified.
		/// </summary>
		private void OnComeback(int areaId, int battleKillCnt, string comebackData)
		{
			if (!this.IsValidComebackParameter(areaId, battleKillCnt, comebackData)) {
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(StrTable.format(StrTable.MAIN_ID.SYSTEM, 999, 0, new object[]
					{
						
					}), DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
				return;
			}
			TSingleton<BattleMgr>.instance.area_id_default = areaId;
			TSingleton<BattleMgr>.instance.battle_kill_cnt = battleKillCnt;
			TSingleton<BattleResultCmdMgr>.instance.notifyRoomComeback();
			// The restore data is queued under the RecvRoomComeback receive name after the room
			// comeback notification.
			TSingleton<BattleResultCmdMgr>.instance.onRecvAdd("RecvRoomComeback", comebackData, false, false, false);
			TSingleton<BattleDirectionMgr>.instance.notifyRoomComeback();
		}
		
		private bool IsValidComebackParameter(int areaId, int battleKillCnt, string comebackData)
		{
			// Area id and kill count must be zero or more, and the restore data must be non-empty.
			return areaId >= 0 && battleKillCnt >= 0 && !string.IsNullOrEmpty(comebackData);
		}
	}
	
}
