/*
 * Forwards each battle-library request to a BattleDllImport instance and hands the result to the
 * caller's callback before returning. Most methods follow one pattern: call the import, turn the
 * returned pointer into a string through BattlePlugin.ConvertIntPtr2String, then invoke the
 * callback with that string and, where one was given, the same ref variable, so the caller sees
 * whatever the library left in it. Init must run before any forwarding call, because m_dll_import
 * stays null until then. Final releases the import and clears the flag. Init calls Final first, so
 * a second Init tears down the previous instance. InitBattle, InitEnemy and
 * SetCallbackRecoverableError do nothing here.
 */
using System;

namespace battle {
	/// <summary>
	/// 戦闘ライブラリI/Fクラス(Native:通常)
	/// </summary>
	public class BattlePluginImplNative : BattlePluginImplBase {
		/// <summary>
		/// 戦闘ライブラリDLLインポートクラス
		/// </summary>
		BattleDllImport m_dll_import;

		/// <summary>
		/// DLL初期化フラグ
		/// </summary>
		bool		m_is_dll_init;

		//-- 実装
		/// <summary>
		/// 初期化済みか取得
		/// </summary>
		public override bool IsValid() {
			// Reads only the flag, not m_dll_import, so the flag's ordering in Init and Final
			// decides what callers see.
			return m_is_dll_init;
		}

		/// <summary>
		/// 全て終了した時のコールバック設定
		/// </summary>
		public override void SetCallbackFinishAll(Action finish) {
			// The handler is not stored for later; a null handler is ignored.
			if (finish == null)
				return ;

			// Runs the handler right away, inside this call, so anything it does happens before
			// SetCallbackFinishAll returns.
			finish();
		}
	
		/// <summary>
		/// 復帰可能なエラーのコールバック設定
		/// </summary>
		public override void SetCallbackRecoverableError(Action error) {
		}
	
		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init(BATTLE5_MODE mode, int seed, int seed_buff) {
			// Makes Init repeatable: an existing import is given ApiFinal before a new one
			// replaces it. On the first call Final returns early, because m_dll_import is still
			// null.
			Final();

			m_dll_import = new BattleDllImport();
			// The import takes the seeds first and the mode last, in a different order from this
			// method's parameters.
			m_dll_import.ApiInit(seed, seed_buff, mode);
			// Set only after ApiInit returns, so if ApiInit throws, IsValid keeps reporting false.
			m_is_dll_init = true;
		}
	
		/// <summary>
		/// 終了
		/// </summary>
		public override void Final() {
			// Turns a Final before any Init, and a second Final in a row, into no-ops.
			if (m_dll_import == null)
				return ;

			// ApiFinal goes to the live instance before the reference is dropped; clearing both
			// fields afterwards puts the object back in its pre-Init state.
			m_dll_import.ApiFinal();
			m_dll_import = null;
			m_is_dll_init = false;
		}
	
		/// <summary>
		/// 戦闘初期化
		/// </summary>
		public override void InitBattle(BATTLE5_MODE mode, Action<string> callback) {
		}
		
		/// <summary>
		/// 敵初期化
		/// </summary>
		public override void InitEnemy(Action<string> callback) {
		}
		
		/// <summary>
		/// ユーザーの設定
		/// </summary>
		public override void UserSet(BATTLE5_MEMBER_TYPE member_type, ref UserData user_data, int seed, UserSetCallback callback) {
			// The import takes one struct holding both the user and the seed. Nothing is copied
			// from data back into user_data, so the callback receives the caller's user_data and
			// not data.user.
			UserSetData data			= new UserSetData();
			data.user					= user_data;
			data.seed					= seed;

			// The member type is passed separately from the packed struct.
			IntPtr ptr					= m_dll_import.UserSet(member_type, ref data);
			// The pointer the library returns is converted to the command string for the callback;
			// nearly every method below repeats this step.
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref user_data);
		}
	
		/// <summary>
		/// カードの設定
		/// </summary>
		public override void UserCardSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, ref CardData card_data, UserCardSetCallback callback) {
			// card_data goes to the library by reference, and that same variable is handed to the
			// callback afterwards, so any values the library wrote are visible to it.
			IntPtr ptr					= m_dll_import.UserCardSet(member_type, card_type, ref card_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref card_data);
		}

		/// <summary>
		/// カード専用スキルの設定
		/// </summary>
		public override void UserCardExtraSkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_CARD_EXTRA_SKILL_TYPE  extra_skill_type, ref SkillData skill_data, UserCardExtraSkillSetCallback callback) {
			// The extra-skill slot is chosen by card type plus extra-skill type; skill_data is
			// shared by reference with the library and then the callback.
			IntPtr ptr					= m_dll_import.UserCardExtraSkillSet(member_type, card_type, extra_skill_type, ref skill_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref skill_data);
		}

		/// <summary>
		/// スフィアの設定
		/// </summary>
		public override void SphrSet(BATTLE5_MEMBER_TYPE member_type, ref SphrSetData sphr_data, SphrSetCallback callback) {
			// Same pointer-to-string and ref-pass-through pattern, keyed by member type only.
			IntPtr ptr					= m_dll_import.SphrSet(member_type, ref sphr_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref sphr_data);
		}
	
		/// <summary>
		/// バディの設定
		/// </summary>
		public override void BuddySet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_BUDDY_TYPE buddy_type, ref BuddyData buddy_data, BuddySetCallback callback) {
			// The buddy slot is picked by buddy_type; buddy_data reaches the callback after the
			// library call.
			IntPtr ptr					= m_dll_import.BuddySet(member_type, buddy_type, ref buddy_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref buddy_data);
		}
	
		/// <summary>
		/// 敵の設定
		/// </summary>
		public override void EnemySet(BATTLE5_MEMBER_TYPE member_type, ref EnemyData enemy_data, EnemySetCallback callback) {
			// enemy_data follows the same ref pass-through to the callback.
			IntPtr ptr					= m_dll_import.EnemySet(member_type, ref enemy_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref enemy_data);
		}
	
		/// <summary>
		/// 全ての敵を解除
		/// </summary>
		public override void EnemyClearAll(Action callback) {
			// This import call returns no pointer, so the callback gets no arguments.
			m_dll_import.EnemyClearAll();
			callback();
		}
	
		/// <summary>
		/// 敵のスキル状態を設定
		/// </summary>
		public override void EnemySkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_SKILL_TYPE skill_type, ref EnemySkillData skill_data, EnemySkillSetCallback callback) {
			// Enemy skill slots are addressed by member type plus skill type.
			IntPtr ptr					= m_dll_import.EnemySkillSet(member_type, skill_type, ref skill_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref skill_data);
		}

		/// <summary>
		/// 敵の呼び出しスキル状態を設定
		/// </summary>
		public override void EnemyCallSkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_CALL_SKILL_TYPE skill_type, ref SkillData skill_data, EnemyCallSkillSetCallback callback) {
			// Call-skill data uses the shared SkillData struct, unlike EnemySkillSet, which takes
			// EnemySkillData.
			IntPtr ptr					= m_dll_import.EnemyCallSkillSet(member_type, skill_type, ref skill_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref skill_data);
		}
	
		/// <summary>
		/// 覚醒交代個別設定
		/// </summary>
		public override void AwakeTakeOverSet(ref AwakeTakeOverData awake_takeover_data, AwakeTakeOverSetCallback callback) {
			// No command string comes back here, so the callback only gets the struct after the
			// library call.
			m_dll_import.AwakeTakeOverSet(ref awake_takeover_data);
			callback(ref awake_takeover_data);
		}

		/// <summary>
		/// トランスゲージ設定
		/// </summary>
		public override void TranceGaugeSet(ref TranceGaugeSetData data, TranceGaugeSetCallback callback) {
			// Like AwakeTakeOverSet, the callback receives only the ref struct.
			m_dll_import.TranceGaugeSet(ref data);
			callback(ref data);
		}

		/// <summary>
		/// NPCのAI設定
		/// </summary>
		public override void NpcAIAdd(ref NpcAIListData enemy_data, NpcAIAddCallback callback) {
			// The import entry point is spelled NPCAIAdd; enemy_data is an NpcAIListData passed
			// through by reference.
			IntPtr ptr					= m_dll_import.NPCAIAdd(ref enemy_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref enemy_data);
		}

		/// <summary>
		/// 戦闘開始
		/// </summary>
		public override void Start(Action<string> callback) {
			// The enemy type is not a parameter. It is read from the BattleMgr singleton at call
			// time, so that singleton and its battleFunction must already be set up.
			IntPtr ptr					= m_dll_import.Start(TSingleton<BattleMgr>.I.battleFunction.getEnemyType());
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// ユーザーがカードを使用
		/// </summary>
		public override void UserCardPlay(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE[] card_type, BATTLE5_MEMBER_TYPE[] target_type, BATTLE5_SPHR_SLOT sphr_slot , BATTLE5_MEMBER_TYPE sphr_target, UserCardPlayCallback callback) {
			// Packs five card/target pairs by fixed index 0 to 4. Both arrays need at least five
			// elements, and any beyond the fifth are ignored. For example, a card_type of length 3
			// throws IndexOutOfRangeException when index 3 is read.
			CardPlayData data			= new CardPlayData();
			data.card_type0				= card_type[0];
			data.target0				= target_type[0];
			data.card_type1				= card_type[1];
			data.target1				= target_type[1];
			data.card_type2				= card_type[2];
			data.target2				= target_type[2];
			data.card_type3				= card_type[3];
			data.target3				= target_type[3];
			data.card_type4				= card_type[4];
			data.target4				= target_type[4];

			// Only one sphere slot and target fit in the packed struct.
			data.sphr0					= sphr_slot;
			data.sphr_target0			= sphr_target;
			
			IntPtr ptr					= m_dll_import.UserCardPlay(member_type, ref data);
			string cmd					= ConvertIntPtr2String(ptr);
			// The callback receives the packed struct, not the original arrays.
			callback(cmd, ref data);
		}
	
		/// <summary>
		/// CPUがカードを使用
		/// </summary>
		public override void CpuCardPlay(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
			// The CPU side needs only the member type; the library chooses the cards.
			IntPtr ptr					= m_dll_import.CPUCardPlay(member_type);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// ユーザーの攻撃へ進む(オフラインレジェンド専用)
		/// </summary>
		public override void UserAttack(Action<string> callback) {
			// One of several phase-advance calls that take no arguments and return a command
			// string.
			IntPtr ptr					= m_dll_import.UserAttack();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// ユーザーのフェイズへ進む
		/// </summary>
		public override void UserPhase(Action<string> callback) {
			IntPtr ptr					= m_dll_import.UserPhase();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// 聖杯野スフィア効果実行(ユーザーフェイズ)
		/// </summary>
		public override void ChaliceSphrExecUserPhase(Action<string> callback) {
			// Called from the user phase; its partner ChaliceSphrExecEnemyPhase is called from the
			// enemy phase.
			IntPtr ptr					= m_dll_import.ChaliceSphrExecUserPhase();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// 敵のフェイズへ進む
		/// </summary>
		public override void EnemyPhase(Action<string> callback) {
			IntPtr ptr					= m_dll_import.EnemyPhase();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// 聖杯野スフィア効果実行(敵フェイズ)
		/// </summary>
		public override void ChaliceSphrExecEnemyPhase(Action<string> callback) {
			IntPtr ptr					= m_dll_import.ChaliceSphrExecEnemyPhase();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// 次のターンへ進む
		/// </summary>
		public override void TurnPhase(Action<string> callback) {
			IntPtr ptr					= m_dll_import.TurnPhase();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// コンテニュー
		/// </summary>
		public override void Continue(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
			// Continue and Gameover both act on one member type.
			IntPtr ptr					= m_dll_import.Continue(member_type);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// ゲームオーバー
		/// </summary>
		public override void Gameover(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
			IntPtr ptr					= m_dll_import.GameOver(member_type);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// コンティニュー許可状態を設定
		/// </summary>
		public override void ContinueSet(bool continue_flag, Action<string> callback) {
			// The bool flag is passed straight through and the resulting command string goes to
			// the callback.
			IntPtr ptr					= m_dll_import.ContinueSet(continue_flag);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// パッシブスキル設定
		/// </summary>
		public override void PassiveSkillSet(BATTLE5_MEMBER_TYPE member_type, ref SkillData skill_data, PassiveSkillSetCallback callback) {
			// skill_data is shared by reference with the library and then the callback.
			IntPtr ptr					= m_dll_import.PassiveSkillSet(member_type, ref skill_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref skill_data);
		}

		/// <summary>
		/// フィールドスキル設定
		/// </summary>
		public override void FiledSkillSet(ref FieldSkillData field_skill_data, FiledSkillSetCallback callback) {
			// The override is spelled FiledSkillSet but calls the import's FieldSkillSet.
			IntPtr ptr					= m_dll_import.FieldSkillSet(ref field_skill_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref field_skill_data);
		}

		/// <summary>
		/// コンティニューデータの取得
		/// </summary>
		public override void ContinueDataGet(Action<string> callback) {
			IntPtr ptr					= m_dll_import.ContinueDataGet();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// ユーザーのコマンド取得(エラーなし版)
		/// 戦闘ログ用
		/// </summary>
		public override string InputCmdGet() {
			// Returns the converted string directly instead of using a callback.
			IntPtr ptr					= m_dll_import.InputCmdGet();
			return ConvertIntPtr2String(ptr);
		}

		/// <summary>
		/// 戦闘ログ再生
		/// </summary>
		public override void PlayLogSet(string playlog_cmd, BATTLE5_MEMBER_TYPE add_owner_type, Action<string> callback) {
			// The replay command is sent to the library as a managed string, with the owner type
			// to add.
			IntPtr ptr					= m_dll_import.PlaylogSet(playlog_cmd, add_owner_type);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// 聖杯野スフィアの予約
		/// </summary>
		public override void ChaliceSphrReserve(BATTLE5_MEMBER_TYPE member_type, BATTLE5_SPHR_SLOT target_slot , Action<string> callback) {
			// Reserves a sphere slot for one member; the result comes back as a command string.
			IntPtr ptr					= m_dll_import.ChaliceSphrReserve(member_type, target_slot);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
		
		/// <summary>
		/// 戦闘限界ターンの設定
		/// </summary>
		public override void LimitTurnSet(int turn, Action<int> callback) {
			// The import's result is not used. The callback gets back the same turn value it was
			// given; for example, LimitTurnSet(30, cb) ends by calling cb(30).
			m_dll_import.LimitTurnSet(turn);
			callback(turn);
		}
		
		/// <summary>
		/// バーストスキルの実行
		/// </summary>
		public override void BurstSkillExec(BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE target_type, ref InputCardData input_card_data, BATTLE5_BURST_SKILL_SLOT burst_slot, Action<string> callback) {
			// input_card_data goes by reference, but only the command string reaches the callback.
			IntPtr ptr					= m_dll_import.BurstSkillExec(member_type, target_type, ref input_card_data, burst_slot);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
		
		/// <summary>
		/// バーストゲージの設定
		/// </summary>
		public override void BurstGaugeSet(ref BurstGaugeSetData burst_data, BurstGaugeSetCallback callback) {
			// As in AwakeTakeOverSet, the callback gets only the ref struct.
			m_dll_import.BurstGaugeSet(ref burst_data);
			callback(ref burst_data);
		}

		/// <summary>
		/// バーストゲージの値の設定
		/// </summary>
		public override void BurstGaugeValueSet(BATTLE5_MEMBER_TYPE member_type, int add_value , Action<string> callback) {
			// add_value is forwarded as given, with the member type.
			IntPtr ptr					= m_dll_import.BurstGaugeValueSet(member_type, add_value);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// オーダー終了
		/// </summary>
		public override void StoryBattleEndOrder(ref BattleEndOrderData burst_data, Action<string> callback) {
			// The parameter is named burst_data but holds BattleEndOrderData; only the command
			// string is passed on.
			IntPtr ptr					= m_dll_import.StoryBattleEndOrder(ref burst_data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// ストーリーのヘルプカード設定
		/// </summary>
		public override void StoryHelpCardSet(HelpCardBattleData help_card_data, Action<string> callback) {
			// The inner data field goes by reference and target_type as a separate argument.
			IntPtr ptr					= m_dll_import.StoryHelpCardSet(ref help_card_data.data, help_card_data.target_type);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// ストーリーの山札シャッフル無効化
		/// </summary>
		public override void StoryDeckShuffleOff(Action<string> callback) {
			IntPtr ptr					= m_dll_import.StoryDeckShuffleOff();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// PvP戦闘開始
		/// </summary>
		public override void PvPStart(Action<string> callback) {
			IntPtr ptr					= m_dll_import.PvPStart();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// PvPユーザー攻撃開始
		/// </summary>
		public override void PvPUserAttack(Action<string> callback) {
			IntPtr ptr					= m_dll_import.PvPUserAttack();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// PvPユーザーフェイズ開始
		/// </summary>
		public override void PvPUserPhase(Action<string> callback) {
			IntPtr ptr					= m_dll_import.PvPUserPhase();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// PvPターンフェイズ開始
		/// </summary>
		public override void PvPTurnPhase(Action<string> callback) {
			IntPtr ptr					= m_dll_import.PvPTurnPhase();
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
	
		/// <summary>
		/// PvPクリーチャー画面カード使用
		/// </summary>
		public override void PvPUserCardPlay(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE[] card_type, BATTLE5_MEMBER_TYPE[] target_type, BATTLE5_SPHR_SLOT sphr_slot , BATTLE5_MEMBER_TYPE sphr_target, UserCardPlayCallback callback) {
			// Packs the arrays exactly like UserCardPlay, with the same five-element requirement,
			// but calls the PvP import entry point.
			CardPlayData data			= new CardPlayData();
			data.card_type0				= card_type[0];
			data.target0				= target_type[0];
			data.card_type1				= card_type[1];
			data.target1				= target_type[1];
			data.card_type2				= card_type[2];
			data.target2				= target_type[2];
			data.card_type3				= card_type[3];
			data.target3				= target_type[3];
			data.card_type4				= card_type[4];
			data.target4				= target_type[4];

			data.sphr0					= sphr_slot;
			data.sphr_target0			= sphr_target;
			
			IntPtr ptr					= m_dll_import.PvPUserCardPlay(member_type, ref data);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd, ref data);
		}

		/// <summary>
		/// PvPクリーチャー画面カード使用
		/// </summary>
		public override void PvPCpuCardPlay(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
			// The PvP counterpart of CpuCardPlay.
			IntPtr ptr					= m_dll_import.PvPCPUCardPlay(member_type);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
		
		/// <summary>
		/// 戦闘最大ターンの設定
		/// </summary>
		public override void PvPMaxTurnSet(int turn, Action<string> callback) {
			// Unlike LimitTurnSet, this returns a command string from the library to the callback.
			IntPtr ptr					= m_dll_import.PvPMaxTurnSet(turn);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// PvP降参処理
		/// </summary>
		public override void PvPMemberGameOver(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
			// Forwards a surrender for the given member.
			IntPtr ptr					= m_dll_import.PvPMemberGameOver(member_type);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}
		/// <summary>
		/// 管理コマンド
		/// </summary>
		public override void AdminCmd(string cmdstr, Action<string> callback) {
			// cmdstr goes to the library unchanged.
			IntPtr ptr					= m_dll_import.AdminCmd(cmdstr);
			string cmd					= ConvertIntPtr2String(ptr);
			callback(cmd);
		}

		/// <summary>
		/// スキル名取得
		/// </summary>
		public override string GetSkillInfoParam(ref SkillData skill_data) {
			// Returns the converted string directly, with no callback.
			IntPtr ptr = m_dll_import.GetSkillInfoParam(ref skill_data);
			return ConvertIntPtr2String(ptr);
		}

		/// <summary>
		/// スキル名取得
		/// </summary>
		public override void GetSkillInfoParametersAsync(Action<string[]> callback, params SkillData[] skill_data) {
			// Runs synchronously: one GetSkillInfoParam call per element, in order, then a single
			// callback with an array of the same length. An empty params list still calls back,
			// with an empty array.
			string[] strs = new string[skill_data.Length];
			for (int i = 0; i < skill_data.Length; ++i) {
				// Passing the element by ref lets the library work on the array slot itself.
				strs[i] = GetSkillInfoParam(ref skill_data[i]);
			}
			callback(strs);
		}

		/// <summary>
		/// Returns the library's integer directly; no string conversion.
		/// </summary>
		public override int GetSkillExtendIndex(BATTLE5_MEMBER_TYPE member_type, ref SkillData skill_data) {
			return m_dll_import.GetSkillExtendIndex(member_type, ref skill_data);
		}

		/// <summary>
		/// The seed is passed through with the partition data; the library returns the index.
		/// </summary>
		public override int SupportSkillIndexGet(ref SupportSkillLvupPartitionData partition_data, int seed) {
			return m_dll_import.SupportSkillIndexGet(ref partition_data, seed);
		}

		/// <summary>
		/// The result comes back through calc_result_data rather than a return value or a callback.
		/// </summary>
		public override void CardParamCalc(int hp, int atk, int heal, ref CardParamBaseData class_base_data, int plusatk, ref CardParamBonusData bonus_data, ref CardParamCalcResultData calc_result_data) {
			m_dll_import.CardParamCalc(atk, heal, ref class_base_data, plusatk, ref bonus_data, ref calc_result_data);
		}

		/// <summary>
		/// Returns the library's value for the given level.
		/// </summary>
		public override int LeaderCardParamCalc(int lv) {
			return m_dll_import.LeaderCardParamCalc(lv);
		}

		/// <summary>
		/// The output lands in result; arg_result is the input side.
		/// </summary>
		public override void SupportCardParamCalc(ref CardParamCalcResultData arg_result, ref CardParamBonusData bonus, int support_bonus_rate, ref CardParamCalcResultData result) {
			m_dll_import.SupportCardParamCalc(ref arg_result, ref bonus, support_bonus_rate, ref result);
		}

		/// <summary>
		/// カムバック
		/// </summary>
		public override void Comeback(Action<string> callback) {
			// Always throws, so callers must not reach Comeback through this implementation.
			throw new Exception("NotSupport comeback.");
		}

		/// <summary>
		/// 返ってくるポインタが　stringエンコーディングな文字列だった場合に使用する
		/// </summary>
		string ConvertIntPtr2String(IntPtr ptr) {
			// Uses the shared static converter, so this class and the playback class decode
			// returned pointers the same way.
			return BattlePlugin.ConvertIntPtr2String(ptr);
		}
	}
}
