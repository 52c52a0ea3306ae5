/*
 * Replays a recorded PvP battle. Instead of computing results, the PvP phase methods read stored
 * command strings from the PvPMgr singleton, using its init log and its per-turn log list, and
 * pass them to callbacks. PvPStart resets a turn index to -1, and PvPTurnPhase increments it
 * before reading, so the expected order is PvPStart, then PvPTurnPhase, then that turn's attack,
 * phase and CPU card calls. Skill-info and card-parameter requests go to an inner implementation
 * that Init creates, Web or Native depending on BattlePlugin.IsEnableWebSkillInfo. Most other
 * methods have empty bodies and never invoke their callbacks.
 */
using UnityEngine;
using System;
using System.Linq;

namespace battle {
	/// <summary>
	/// 戦闘ライブラリI/Fクラス(再生ログ専用)
	/// </summary>
	public class BattlePluginImplPlaybackLog:BattlePluginImplBase {
		/// <summary>
		/// The inner implementation created in Init. Only IsValid, Final and the skill-info and
		/// card-parameter methods use it.
		/// </summary>
		private BattlePluginImplBase impl = null;
		/// <summary>
		/// Index into PvPMgr's turn log list, -1 until the first PvPTurnPhase. For example,
		/// PvPStart sets -1, and the first PvPTurnPhase makes it 0, so element 0 is read.
		/// </summary>
		private int playTurnNum = -1; 
		//-- 実装

		/// <summary>
		/// 初期化済みか取得
		/// </summary>
		public override bool IsValid() {
			// Valid only when an inner implementation exists and that implementation reports
			// itself valid.
			return impl!=null && impl.IsValid();
		}

		/// <summary>
		/// 全て終了した時のコールバック設定
		/// </summary>
		public override void SetCallbackFinishAll(Action finish) {
			// Invokes the handler at once, as the native class does; it is never stored.
			if (finish == null)
				return ;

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
			// Releases any previous inner implementation before another is created.
			Final();

			// The flag is read on every Init, so changing it takes effect at the next Init.
			if(BattlePlugin.IsEnableWebSkillInfo){
				impl = new BattlePluginImplWeb();
			} else {
				impl = new BattlePluginImplNative();
			}
			if(impl!=null){
				impl.Init(mode,seed,seed_buff);
			}
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void Final() {
			// Shuts down the inner implementation and drops it, so IsValid reports false
			// afterwards.
			if(impl!=null){
				impl.Final();
				impl = null;
			}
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
			// Replays the recorded user-set command for this member type instead of calling a
			// library.
			PvPMgr.PvPInitLogData data	= getPvPInitLogData();
			// If the init log, its dictionary or the key is missing, a warning is logged and the
			// callback still runs with an empty string, so the caller's flow continues.
			if(data == null || data.userSetCmds == null || !data.userSetCmds.ContainsKey(member_type)){
				Dbg.LogWarning("battle5_api_user_set not set : " + member_type);
				callback(string.Empty , ref user_data);
				return ;
			}
			// user_data is passed through untouched.
			callback(data.userSetCmds[member_type], ref user_data);
		}
	
		/// <summary>
		/// カードの設定
		/// </summary>
		public override void UserCardSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, ref CardData card_data, UserCardSetCallback callback) {
		}

		/// <summary>
		/// カード専用スキルの設定
		/// </summary>
		public override void UserCardExtraSkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_CARD_EXTRA_SKILL_TYPE  extra_skill_type, ref SkillData skill_data, UserCardExtraSkillSetCallback callback) {
		}

		/// <summary>
		/// スフィアの設定
		/// </summary>
		public override void SphrSet(BATTLE5_MEMBER_TYPE member_type, ref SphrSetData sphr_data, SphrSetCallback callback) {
		}
	
		/// <summary>
		/// バディの設定
		/// </summary>
		public override void BuddySet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_BUDDY_TYPE buddy_type, ref BuddyData buddy_data, BuddySetCallback callback) {
		}
	
		/// <summary>
		/// 敵の設定
		/// </summary>
		public override void EnemySet(BATTLE5_MEMBER_TYPE member_type, ref EnemyData enemy_data, EnemySetCallback callback) {
		}
	
		/// <summary>
		/// 全ての敵を解除
		/// </summary>
		public override void EnemyClearAll(Action callback) {
		}
	
		/// <summary>
		/// 敵のスキル状態を設定
		/// </summary>
		public override void EnemySkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_SKILL_TYPE skill_type, ref EnemySkillData skill_data, EnemySkillSetCallback callback) {
		}

		/// <summary>
		/// 敵の呼び出しスキル状態を設定
		/// </summary>
		public override void EnemyCallSkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_CALL_SKILL_TYPE skill_type, ref SkillData skill_data, EnemyCallSkillSetCallback callback) {
		}
	
		/// <summary>
		/// 覚醒交代個別設定
		/// </summary>
		public override void AwakeTakeOverSet(ref AwakeTakeOverData awake_takeover_data, AwakeTakeOverSetCallback callback) {
		}

		/// <summary>
		/// トランスゲージ設定
		/// </summary>
		public override void TranceGaugeSet(ref TranceGaugeSetData data, TranceGaugeSetCallback callback) {
		}

		/// <summary>
		/// NPCのAI設定
		/// </summary>
		public override void NpcAIAdd(ref NpcAIListData enemy_data, NpcAIAddCallback callback) {
		}

		/// <summary>
		/// 戦闘開始
		/// </summary>
		public override void Start(Action<string> callback) {
		}
	
		/// <summary>
		/// ユーザーがカードを使用
		/// </summary>
		public override void UserCardPlay(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE[] card_type,
		                                  BATTLE5_MEMBER_TYPE[] target_type, BATTLE5_SPHR_SLOT sphr_slot ,
		                                  BATTLE5_MEMBER_TYPE sphr_target, UserCardPlayCallback callback) {
		}
	
		/// <summary>
		/// CPUがカードを使用
		/// </summary>
		public override void CpuCardPlay(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
		}
	
		/// <summary>
		/// ユーザーの攻撃へ進む(オフラインレジェンド専用)
		/// </summary>
		public override void UserAttack(Action<string> callback) {
		}
	
		/// <summary>
		/// ユーザーのフェイズへ進む
		/// </summary>
		public override void UserPhase(Action<string> callback) {
		}
		
		/// <summary>
		/// 聖杯野スフィア効果実行(ユーザーフェイズ)
		/// </summary>
		public override void ChaliceSphrExecUserPhase(Action<string> callback) {
		}
	
		/// <summary>
		/// 敵のフェイズへ進む
		/// </summary>
		public override void EnemyPhase(Action<string> callback) {
		}

		/// <summary>
		/// 聖杯野スフィア効果実行(敵フェイズ)
		/// </summary>
		public override void ChaliceSphrExecEnemyPhase(Action<string> callback) {
		}

		/// <summary>
		/// 次のターンへ進む
		/// </summary>
		public override void TurnPhase(Action<string> callback) {
		}

		/// <summary>
		/// コンテニュー
		/// </summary>
		public override void Continue(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
		}

		/// <summary>
		/// ゲームオーバー
		/// </summary>
		public override void Gameover(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
		}

		/// <summary>
		/// コンティニュー許可状態を設定
		/// </summary>
		public override void ContinueSet(bool continue_flag, Action<string> callback) {
		}
		
		/// <summary>
		/// パッシブスキル設定
		/// </summary>
		public override void PassiveSkillSet(BATTLE5_MEMBER_TYPE member_type, ref SkillData skill_data, PassiveSkillSetCallback callback) {
		}

		/// <summary>
		/// フィールドスキル設定
		/// </summary>
		public override void FiledSkillSet(ref FieldSkillData field_skill_data , FiledSkillSetCallback callback) {
		}

		/// <summary>
		/// コンティニューデータの取得
		/// </summary>
		public override void ContinueDataGet(Action<string> callback) {
		}

		/// <summary>
		/// ユーザーのコマンド取得(エラーなし版)
		/// 戦闘ログ用
		/// </summary>
		public override string InputCmdGet() {
			// No live input exists during playback, so an empty string is returned.
			return string.Empty;
		}

		/// <summary>
		/// 戦闘ログ再生
		/// </summary>
		public override void PlayLogSet(string playlog_cmd, BATTLE5_MEMBER_TYPE add_owner_type, Action<string> callback) {
		}

		/// <summary>
		/// 聖杯野スフィアの予約
		/// </summary>
		public override void ChaliceSphrReserve(BATTLE5_MEMBER_TYPE member_type, BATTLE5_SPHR_SLOT target_slot , Action<string> callback) {
		}
		
		/// <summary>
		/// 戦闘限界ターンの設定
		/// </summary>
		public override void LimitTurnSet(int turn, Action<int> callback) {
		}

		/// <summary>
		/// バーストスキルの実行
		/// </summary>
		public override void BurstSkillExec(BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE target_type, ref InputCardData input_card_data, BATTLE5_BURST_SKILL_SLOT burst_slot, Action<string> callback) {
		}
		
		/// <summary>
		/// バーストゲージの設定
		/// </summary>
		public override void BurstGaugeSet(ref BurstGaugeSetData burst_data, BurstGaugeSetCallback callback) {
		}

		/// <summary>
		/// バーストゲージの値の設定
		/// </summary>
		public override void BurstGaugeValueSet(BATTLE5_MEMBER_TYPE member_type, int add_value , Action<string> callback) {
		}

		/// <summary>
		/// オーダー終了
		/// </summary>
		public override void StoryBattleEndOrder(ref BattleEndOrderData burst_data, Action<string> callback) {
		}

		/// <summary>
		/// ストーリーのヘルプカード設定
		/// </summary>
		public override void StoryHelpCardSet(HelpCardBattleData help_card_data, Action<string> callback) {
		}

		/// <summary>
		/// ストーリーの山札シャッフル無効化
		/// </summary>
		public override void StoryDeckShuffleOff(Action<string> callback) {
		}

		/// <summary>
		/// PvP戦闘開始
		/// </summary>
		public override void PvPStart(Action<string> callback) {
			// Resetting the index here means a replay restarted with PvPStart begins again from
			// the first turn entry.
			playTurnNum = -1;
			// Without an init log the callback gets an empty string instead of the start command.
			PvPMgr.PvPInitLogData data	= getPvPInitLogData();
			if(data!=null){
				callback(data.PvPStartCmd);
			} else {
				callback(string.Empty);
			}
		}
	
		/// <summary>
		/// PvPユーザー攻撃開始
		/// </summary>
		public override void PvPUserAttack(Action<string> callback) {
			// Reads the current turn without advancing it, so repeated calls within one turn
			// return the same entry.
			PvPMgr.PvPTurnLogData data	= PvPTurnLogData();
			if(data!=null){
				callback(data.PvPUserAttackCmd);
			} else {
				callback(string.Empty);
			}
		}
	
		/// <summary>
		/// PvPユーザーフェイズ開始
		/// </summary>
		public override void PvPUserPhase(Action<string> callback) {
			// Uses the same current-turn entry as PvPUserAttack.
			PvPMgr.PvPTurnLogData data	= PvPTurnLogData();
			if(data!=null){
				callback(data.PvPUserPhaseCmd);
			} else {
				callback(string.Empty);
			}
		}
	
		/// <summary>
		/// PvPターンフェイズ開始
		/// </summary>
		public override void PvPTurnPhase(Action<string> callback) {
			// The increment comes before the lookup. After three PvPTurnPhase calls the index is
			// 2, and the third entry is read. Once the index reaches the list's Count, the lookup
			// returns null and the callback gets an empty string.
			playTurnNum++;
			PvPMgr.PvPTurnLogData data	= PvPTurnLogData();
			if(data!=null){
				callback(data.PvPTurnPhaseCmd);
			} else {
				callback(string.Empty);
			}
		}
	
		/// <summary>
		/// PvPクリーチャー画面カード使用
		/// </summary>
		public override void PvPUserCardPlay(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE[] card_type,
		                                     BATTLE5_MEMBER_TYPE[] target_type, BATTLE5_SPHR_SLOT sphr_slot , 
		                                     BATTLE5_MEMBER_TYPE sphr_target, UserCardPlayCallback callback) {
		}

		/// <summary>
		/// PvPクリーチャー画面カード使用
		/// </summary>
		public override void PvPCpuCardPlay(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
			PvPMgr.PvPTurnLogData data	= PvPTurnLogData();
			// CPU plays are recorded per member type; a missing turn entry or key gives an empty
			// string.
			if(data == null || !data.cpuCardPlayCmds.ContainsKey(member_type)){
				callback(string.Empty);
			} else {
				callback(data.cpuCardPlayCmds [member_type]);
			}
		}
		
		/// <summary>
		/// 戦闘最大ターンの設定
		/// </summary>
		public override void PvPMaxTurnSet(int turn, Action<string> callback) {
		}

		/// <summary>
		/// PvP降参処理
		/// </summary>
		public override void PvPMemberGameOver(BATTLE5_MEMBER_TYPE member_type, Action<string> callback) {
			// Built here rather than read from the log: the fixed number 82, a comma and the
			// member type's integer value. A member type whose value is 1 gives "82,1".
			string cmd = 82 + "," + ((int)member_type);
			callback(cmd);
		}

		/// <summary>
		/// 管理コマンド
		/// </summary>
		public override void AdminCmd(string cmdstr , Action<string> callback) {
		}

	/// <summary>
	/// スキル名取得
	/// </summary>
	public override string GetSkillInfoParam(ref SkillData skill_data) {
			// Delegates when an inner implementation exists, otherwise returns an empty string.
			if(impl!=null){
				return impl.GetSkillInfoParam(ref skill_data);
			}
			return string.Empty;
		}

		/// <summary>
		/// スキル名取得
		/// </summary>
		public override void GetSkillInfoParametersAsync(Action<string[]> callback, params SkillData[] skill_data) {
			// When there is no inner implementation the callback is never invoked, so a caller
			// waiting on it gets no reply.
			if(impl!=null){
				impl.GetSkillInfoParametersAsync(callback, skill_data);
			}
		}

		public override int GetSkillExtendIndex(BATTLE5_MEMBER_TYPE member_type, ref SkillData skill_data) {
			// No null check here, so Init must have run first.
			return impl.GetSkillExtendIndex(member_type, ref skill_data);
		}

		public override int SupportSkillIndexGet(ref SupportSkillLvupPartitionData partition_data, int seed) {
			// Has the same Init precondition as GetSkillExtendIndex.
			return impl.SupportSkillIndexGet(ref partition_data, seed);
		}

		public override void CardParamCalc(int hp, int atk, int heal, ref CardParamBaseData class_base_data, int plusatk, ref CardParamBonusData bonus_data, ref CardParamCalcResultData calc_result_data) {
			 // With no inner implementation nothing happens, and calc_result_data keeps whatever
			 // the caller passed in.
			 if(impl!=null){
				impl.CardParamCalc(hp, atk, heal, ref class_base_data, plusatk, ref bonus_data, ref calc_result_data);
		     }
		}

		public override int LeaderCardParamCalc(int lv) {
			if(impl!=null){
			   return impl.LeaderCardParamCalc(lv);
			}
			// Returns 0 when there is no inner implementation.
			return 0;
		}

		public override void SupportCardParamCalc(ref CardParamCalcResultData arg_result, ref CardParamBonusData bonus, 
		                                          int support_bonus_rate, ref CardParamCalcResultData result) {
			// With no inner implementation, result is left unchanged.
			if(impl!=null){
				impl.SupportCardParamCalc(ref arg_result, ref bonus, support_bonus_rate, ref result);
			}
		}

		/// <summary>
		/// カムバック
		/// </summary>
		public override void Comeback(Action<string> callback) {
		}

		/// <summary>
		/// 返ってくるポインタが　stringエンコーディングな文字列だった場合に使用する
		/// </summary>
		string ConvertIntPtr2String(IntPtr ptr) {
			// Delegates to the same static converter as the native class.
			return BattlePlugin.ConvertIntPtr2String(ptr);
		}

		PvPMgr.PvPInitLogData getPvPInitLogData(){
			// Reads the singleton on every call, so a log replaced in PvPMgr is picked up at the
			// next lookup.
			return TSingleton<PvPMgr>.I.pvpInitLogData;
		}
		PvPMgr.PvPTurnLogData PvPTurnLogData(){
			// Once the index reaches or passes the list length, no entry exists and null is
			// returned. For example, with a Count of 4 an index of 4 returns null.
			if(TSingleton<PvPMgr>.I.pvpTrunLogDataList.Count <= playTurnNum){
				return null ;
			}
			return TSingleton<PvPMgr>.I.pvpTrunLogDataList [playTurnNum];
		}
	}
}
