/*
 * Turns battle-plugin calls into one of two paths: it forwards them to a BattlePluginImplNative
 * instance, or it builds comma-separated text commands and queues them on a WebCommandQueue.
 * BattlePlugin chooses the path per call: IsEnableWeb(mode) for battle actions and
 * IsEnableWebSkillInfo for skill-info lookups. Init stores the mode, resets the command counter,
 * tears down any earlier state through Final and creates a fresh native instance. Web commands get
 * a running sequence number as their prefix and go to a queue channel picked from the stored mode.
 * Skill-info lookups use a counter-free prefix and either the Parameter channel or a synchronous
 * send that borrows ProtoMgr's global response callback. Reflection helpers turn objects into CSV
 * fields and CSV lines back into objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using proto;
using proto_cl;

namespace battle
{
	public class BattlePluginImplWeb : BattlePluginImplBase
	{
		/// <summary>
		/// Every command built with this prefix carries the same value, so skill-info lookups leave
		/// protoCount untouched.
		/// </summary>
		private static string prefixDummy = "0,";  // プロトコルIDを0で固定し無視する

		/// <summary>
		/// Set only by Init. It picks the queue channel in SendBattleAPIAsync, is passed to
		/// BattlePlugin.IsEnableWeb in UseNative, and is sent as the mode of synchronous parameter
		/// requests.
		/// </summary>
		private BATTLE5_MODE mode;
		private WebCommandQueue commandQueue = new WebCommandQueue();

		/// <summary>
		/// Sequence number written at the start of each battle command. GetBattleAPICommand
		/// pre-increments it, so the first command after Init or after a Comeback response carries
		/// 1.
		/// </summary>
		private int protoCount;
		/// <summary>
		/// Created by Init and released by Final. Methods in the native-only region dereference it
		/// without a check, so they need Init to have run and Final not to have run since.
		/// </summary>
		private BattlePluginImplBase native;

		public static bool IsEnablePrecacheWarning;

		#region BattlePuginImplBase
		public override bool IsValid()
		{
			return true;
		}

		public override void SetCallbackFinishAll(Action callback)
		{
			commandQueue.SetCallbackFinishAll(callback);
		}

		/// <summary>
		/// The handler is installed even when onError is null, and it checks for null when it
		/// fires, so the queue never calls a null delegate.
		/// </summary>
		public override void SetCallbackRecoverableError(Action onError)
		{
			var callback = onError;
			commandQueue.RecoverableErrorHandler = delegate
			{
				if (callback != null)
				{
					callback();
				}
			};
		}

		/// <summary>
		/// The order matters. Final runs after the counter reset and clears the finish-all
		/// callback, so SetCallbackFinishAll must be called after Init or its callback is lost.
		/// Final also disposes any earlier native instance before the new one is initialised with
		/// the same parameters.
		/// </summary>
		public override void Init(BATTLE5_MODE battleMode, int initParam1, int initParam2)
		{
			mode = battleMode;

			initProtoCount();

			Final();

			native = new BattlePluginImplNative();
			native.Init(battleMode, initParam1, initParam2);
		}

		/// <summary>
		/// Clearing ProtoMgr's shared responseCallback also drops any callback that a synchronous
		/// skill-info send left in place. The native instance is finalised before its reference is
		/// dropped.
		/// </summary>
		public override void Final()
		{
			commandQueue.SetCallbackFinishAll(null);
			ProtoMgr.instance.responseCallback = null;

			if (native != null)
			{
				native.Final();
				native = null;
			}
		}

		/// <summary>
		/// Returns false when there is no StoryMgr instance or no BattleCsvData, so a story battle
		/// then uses STORY_INIT.
		/// </summary>
		private bool IsTutorialBattle
		{
			get
			{
				var storyBattle = TSingleton<StoryMgr>.instance != null ? TSingleton<StoryMgr>.instance.BattleCsvData : null;
				return storyBattle != null && storyBattle.is_tutorial;
			}
		}

		/// <summary>
		/// Always takes the web path, whatever UseNative says. The mode argument picks the init
		/// API: STORY splits into tutorial or normal story init, PVP uses PVP_INIT, and every other
		/// mode uses SOLO_INIT.
		/// </summary>
		public override void InitBattle(BATTLE5_MODE battleMode, Action<string> callback)
		{
			BATTLE_PROTO_API tmpCommand;

			if (battleMode == BATTLE5_MODE.STORY)
			{
				tmpCommand = IsTutorialBattle ? BATTLE_PROTO_API.TUTORIAL_INIT : BATTLE_PROTO_API.STORY_INIT;
			}
			else if (battleMode == BATTLE5_MODE.PVP)
			{
				tmpCommand = BATTLE_PROTO_API.PVP_INIT;
			}
			else
			{
				tmpCommand = BATTLE_PROTO_API.SOLO_INIT;
			}

			var command = GetBattleAPICommand(tmpCommand);
			SendBattleAPIAsync(command, callback);
		}

		public override void InitEnemy(Action<string> callback)
		{
			var command = GetBattleAPICommand(BATTLE_PROTO_API.ENEMY_INIT);
			SendBattleAPIAsync(command, callback);
		}

		/// <summary>
		/// This setter and the others down to NpcAIAdd only forward to the native instance. On the
		/// web path each one returns without doing anything and without calling its callback.
		/// </summary>
		public override void UserSet(BATTLE5_MEMBER_TYPE memberType, ref UserData userData, int index, UserSetCallback callback)
		{
			if (UseNative)
			{
				native.UserSet(memberType, ref userData, index, callback);
			}
		}

		public override void UserCardSet(BATTLE5_MEMBER_TYPE memberType, BATTLE5_CARD_TYPE cardType, ref CardData cardData, UserCardSetCallback callback)
		{
			if (UseNative)
			{
				native.UserCardSet(memberType, cardType, ref cardData, callback);
			}
		}

		public override void UserCardExtraSkillSet(BATTLE5_MEMBER_TYPE memberType, BATTLE5_CARD_TYPE cardType, BATTLE5_CARD_EXTRA_SKILL_TYPE extraSkillType, ref SkillData skillData, UserCardExtraSkillSetCallback callback)
		{
			if (UseNative)
			{
				native.UserCardExtraSkillSet(memberType, cardType, extraSkillType, ref skillData, callback);
			}
		}

		public override void SphrSet(BATTLE5_MEMBER_TYPE memberType, ref SphrSetData sphrData, SphrSetCallback callback)
		{
			if (UseNative)
			{
				native.SphrSet(memberType, ref sphrData, callback);
			}
		}

		public override void BuddySet(BATTLE5_MEMBER_TYPE memberType, BATTLE5_BUDDY_TYPE buddyType, ref BuddyData buddyData, BuddySetCallback callback)
		{
			if (UseNative)
			{
				native.BuddySet(memberType, buddyType, ref buddyData, callback);
			}
		}

		public override void EnemySet(BATTLE5_MEMBER_TYPE memberType, ref EnemyData enemyData, EnemySetCallback callback)
		{
			if (UseNative)
			{
				native.EnemySet(memberType, ref enemyData, callback);
			}
		}

		public override void EnemyClearAll(Action callback)
		{
			if (UseNative)
			{
				native.EnemyClearAll(callback);
			}
		}

		public override void EnemySkillSet(BATTLE5_MEMBER_TYPE memberType, BATTLE5_ENEMY_SKILL_TYPE enemySkillType, ref EnemySkillData skillData, EnemySkillSetCallback callback)
		{
			if (UseNative)
			{
				native.EnemySkillSet(memberType, enemySkillType, ref skillData, callback);
			}
		}

		public override void EnemyCallSkillSet(BATTLE5_MEMBER_TYPE memberType, BATTLE5_ENEMY_CALL_SKILL_TYPE callSkillType, ref SkillData skillData, EnemyCallSkillSetCallback callback)
		{
			if (UseNative)
			{
				native.EnemyCallSkillSet(memberType, callSkillType, ref skillData, callback);
			}
		}

		public override void AwakeTakeOverSet(ref AwakeTakeOverData data, AwakeTakeOverSetCallback callback)
		{
			if (UseNative)
			{
				native.AwakeTakeOverSet(ref data, callback);
			}
		}

		public override void TranceGaugeSet(ref TranceGaugeSetData data, TranceGaugeSetCallback callback)
		{
			if (UseNative)
			{
				native.TranceGaugeSet(ref data, callback);
			}
		}

		public override void NpcAIAdd(ref NpcAIListData data, NpcAIAddCallback callback)
		{
			if (UseNative)
			{
				native.NpcAIAdd(ref data, callback);
			}
		}

		/// <summary>
		/// On the web path the START command carries the enemy type read from BattleMgr's
		/// battleFunction. PvPStart sends the same API with no parameters.
		/// </summary>
		public override void Start(Action<string> callback)
		{
			if (UseNative)
			{
				native.Start(callback);
				return;
			}

			var enemyType = TSingleton<BattleMgr>.instance.battleFunction.getEnemyType();
			var command = GetBattleAPICommand(BATTLE_PROTO_API.START, enemyType);

			SendBattleAPIAsync(command, callback);
		}

		/// <summary>
		/// On the web path the first five entries of cardTypes and targets are read, so both arrays
		/// need at least five elements or indexing throws. The command carries 13 integer fields in
		/// order: member, five cards, five targets, sphere slot and sphere target. The CardPlayData
		/// handed to the callback is a new default instance that the web path never fills.
		/// </summary>
		public override void UserCardPlay(BATTLE5_MEMBER_TYPE memberType, BATTLE5_CARD_TYPE[] cardTypes, BATTLE5_MEMBER_TYPE[] targets, BATTLE5_SPHR_SLOT sphrSlot, BATTLE5_MEMBER_TYPE sphrTarget, UserCardPlayCallback playCallback)
		{
			var callback = playCallback;

			if (UseNative)
			{
				native.UserCardPlay(memberType, cardTypes, targets, sphrSlot, sphrTarget, callback);
				return;
			}

			var logData = new CardPlayData();

			var command = GetBattleAPICommand(BATTLE_PROTO_API.USER_CARD_PLAY, (int)memberType, (int)cardTypes[0], (int)cardTypes[1], (int)cardTypes[2], (int)cardTypes[3], (int)cardTypes[4], (int)targets[0], (int)targets[1], (int)targets[2], (int)targets[3], (int)targets[4], (int)sphrSlot, (int)sphrTarget);
			SendBattleAPIAsync(command, delegate (string response) { callback(response, ref logData); });
		}

		public override void CpuCardPlay(BATTLE5_MEMBER_TYPE memberType, Action<string> callback)
		{
			if (UseNative)
			{
				native.CpuCardPlay(memberType, callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.CPU_CARD_PLAY, memberType);
			SendBattleAPIAsync(command, callback);
		}

		public override void UserAttack(Action<string> callback)
		{
			if (UseNative)
			{
				native.UserAttack(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.USER_ATTACK);
			SendBattleAPIAsync(command, callback);
		}

		public override void UserPhase(Action<string> callback)
		{
			if (UseNative)
			{
				native.UserPhase(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.USER_PHASE);
			SendBattleAPIAsync(command, callback);
		}

		public override void ChaliceSphrExecUserPhase(Action<string> callback)
		{
			if (UseNative)
			{
				native.ChaliceSphrExecUserPhase(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.CHALICE_SPHR_EXEC_USER_PHASE);
			SendBattleAPIAsync(command, callback);
		}

		public override void EnemyPhase(Action<string> callback)
		{
			if (UseNative)
			{
				native.EnemyPhase(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.ENEMY_PHASE);
			SendBattleAPIAsync(command, callback);
		}

		public override void ChaliceSphrExecEnemyPhase(Action<string> callback)
		{
			if (UseNative)
			{
				native.ChaliceSphrExecEnemyPhase(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.CHALICE_SPHR_EXEC_ENEMY_PHASE);
			SendBattleAPIAsync(command, callback);
		}

		public override void TurnPhase(Action<string> callback)
		{
			if (UseNative)
			{
				native.TurnPhase(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.TURN_PHASE);
			SendBattleAPIAsync(command, callback);
		}

		public override void Continue(BATTLE5_MEMBER_TYPE memberType, Action<string> callback)
		{
			if (UseNative)
			{
				native.Continue(memberType, callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.CONTINUE, memberType);
			SendBattleAPIAsync(command, callback);
		}

		public override void Gameover(BATTLE5_MEMBER_TYPE memberType, Action<string> callback)
		{
			if (UseNative)
			{
				native.Gameover(memberType, callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.GAMEOVER, memberType);
			SendBattleAPIAsync(command, callback);
		}

		/// <summary>
		/// The web path sends nothing and reports success at once with an empty response.
		/// </summary>
		public override void ContinueSet(bool isContinue, Action<string> callback)
		{
			if (UseNative)
			{
				native.ContinueSet(isContinue, callback);
				return;
			}

			callback(string.Empty);
		}

		public override void PassiveSkillSet(BATTLE5_MEMBER_TYPE memberType, ref SkillData skillData, PassiveSkillSetCallback callback)
		{
			if (UseNative)
			{
				native.PassiveSkillSet(memberType, ref skillData, callback);
				return;
			}
		}

		/// <summary>
		/// The web path sends nothing. It calls the callback right away with an empty string and
		/// fieldSkillData unchanged.
		/// </summary>
		public override void FiledSkillSet(ref FieldSkillData fieldSkillData, FiledSkillSetCallback callback)
		{
			if (UseNative)
			{
				native.FiledSkillSet(ref fieldSkillData, callback);
				return;
			}

			callback(string.Empty, ref fieldSkillData);
		}

		public override void ContinueDataGet(Action<string> callback)
		{
			if (UseNative)
			{
				native.ContinueDataGet(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.CONTINUE_DATA_GET);
			SendBattleAPIAsync(command, callback);
		}

		/// <summary>
		/// The web path has no input command to hand back, so it returns an empty string.
		/// </summary>
		public override string InputCmdGet()
		{
			if (UseNative)
			{
				return native.InputCmdGet();
			}

			return string.Empty;
		}

		public override void PlayLogSet(string playLog, BATTLE5_MEMBER_TYPE memberType, Action<string> callback)
		{
			if (UseNative)
			{
				native.PlayLogSet(playLog, memberType, callback);
				return;
			}
		}

		public override void ChaliceSphrReserve(BATTLE5_MEMBER_TYPE memberType, BATTLE5_SPHR_SLOT sphrSlot, Action<string> callback)
		{
			if (UseNative)
			{
				native.ChaliceSphrReserve(memberType, sphrSlot, callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.CHALICE_SPHR_RESERVE, memberType, sphrSlot);
			SendBattleAPIAsync(command, callback);
		}

		/// <summary>
		/// The web path sends nothing and reports 0 to a non-null callback.
		/// </summary>
		public override void LimitTurnSet(int limitTurn, Action<int> callback)
		{
			if (UseNative)
			{
				native.LimitTurnSet(limitTurn, callback);
				return;
			}

			if (callback != null)
			{
				callback(0);
			}
		}

		/// <summary>
		/// The web path flattens the five input cards from the struct into separate integer fields,
		/// placed between the target and the burst slot.
		/// </summary>
		public override void BurstSkillExec(BATTLE5_MEMBER_TYPE memberType, BATTLE5_MEMBER_TYPE targetType, ref InputCardData inputCards, BATTLE5_BURST_SKILL_SLOT burstSlot, Action<string> burstCallback)
		{
			var callback = burstCallback;
			if (UseNative)
			{
				native.BurstSkillExec(memberType, targetType, ref inputCards, burstSlot, callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.BURST_SKILL_EXEC, (int)memberType, (int)targetType, (int)inputCards.card0, (int)inputCards.card1, (int)inputCards.card2, (int)inputCards.card3, (int)inputCards.card4, (int)burstSlot);
			SendBattleAPIAsync(command, delegate (string response) { callback(response); });
		}

		public override void BurstGaugeSet(ref BurstGaugeSetData data, BurstGaugeSetCallback callback)
		{
			if (UseNative)
			{
				native.BurstGaugeSet(ref data, callback);
				return;
			}
		}

		public override void BurstGaugeValueSet(BATTLE5_MEMBER_TYPE memberType, int value, Action<string> callback)
		{
			if (UseNative)
			{
				native.BurstGaugeValueSet(memberType, value, callback);
				return;
			}
		}

		public override void StoryBattleEndOrder(ref BattleEndOrderData data, Action<string> callback)
		{
			if (UseNative)
			{
				native.StoryBattleEndOrder(ref data, callback);
				return;
			}
		}

		public override void StoryHelpCardSet(HelpCardBattleData helpCardData, Action<string> callback)
		{
			if (UseNative)
			{
				native.StoryHelpCardSet(helpCardData, callback);
				return;
			}
		}

		public override void StoryDeckShuffleOff(Action<string> callback)
		{
			if (UseNative)
			{
				native.StoryDeckShuffleOff(callback);
				return;
			}
		}

		public override void PvPStart(Action<string> callback)
		{
			if (UseNative)
			{
				native.PvPStart(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.START);
			SendBattleAPIAsync(command, callback);
		}

		public override void PvPUserAttack(Action<string> callback)
		{
			if (UseNative)
			{
				native.PvPUserAttack(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.PVP_USER_ATTACK);
			SendBattleAPIAsync(command, callback);
		}

		public override void PvPUserPhase(Action<string> callback)
		{
			if (UseNative)
			{
				native.PvPUserPhase(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.PVP_USER_PHASE);
			SendBattleAPIAsync(command, callback);
		}

		public override void PvPTurnPhase(Action<string> callback)
		{
			if (UseNative)
			{
				native.PvPTurnPhase(callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.PVP_TURN_PHASE);
			SendBattleAPIAsync(command, callback);
		}

		public override void PvPUserCardPlay(BATTLE5_MEMBER_TYPE memberType, BATTLE5_CARD_TYPE[] cardTypes, BATTLE5_MEMBER_TYPE[] targets, BATTLE5_SPHR_SLOT sphrSlot, BATTLE5_MEMBER_TYPE sphrTarget, UserCardPlayCallback playCallback)
		{
			var callback = playCallback;

			if (UseNative)
			{
				native.PvPUserCardPlay(memberType, cardTypes, targets, sphrSlot, sphrTarget, callback);
				return;
			}

			var logData = new CardPlayData();
			var command = GetBattleAPICommand(BATTLE_PROTO_API.PVP_USER_CARD_PLAY, (int)memberType, (int)cardTypes[0], (int)cardTypes[1], (int)cardTypes[2], (int)cardTypes[3], (int)cardTypes[4], (int)targets[0], (int)targets[1], (int)targets[2], (int)targets[3], (int)targets[4], (int)sphrSlot, (int)sphrTarget);
			SendBattleAPIAsync(command, delegate (string response) { callback(response, ref logData); });
		}

		public override void PvPCpuCardPlay(BATTLE5_MEMBER_TYPE memberType, Action<string> callback)
		{
			if (UseNative)
			{
				native.PvPCpuCardPlay(memberType, callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.PVP_CPU_CARD_PLAY, memberType);
			SendBattleAPIAsync(command, callback);
		}

		/// <summary>
		/// The web path sends nothing and acknowledges a non-null callback with an empty string.
		/// </summary>
		public override void PvPMaxTurnSet(int maxTurn, Action<string> callback)
		{
			if (UseNative)
			{
				native.PvPMaxTurnSet(maxTurn, callback);
				return;
			}

			if (callback != null)
			{
				callback(string.Empty);
			}
		}

		public override void PvPMemberGameOver(BATTLE5_MEMBER_TYPE memberType, Action<string> callback)
		{
			if (UseNative)
			{
				native.PvPMemberGameOver(memberType, callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.PVP_MEMBER_GAMEOVER, memberType);
			SendBattleAPIAsync(command, callback);
		}

		public override void AdminCmd(string adminCommand, Action<string> callback)
		{
			if (UseNative)
			{
				native.AdminCmd(adminCommand, callback);
				return;
			}

			var command = GetBattleAPICommand(BATTLE_PROTO_API.ADMIN_CMD, adminCommand);
			SendBattleAPIAsync(command, callback);
		}

		/// <summary>
		/// On the web path the result comes from the closure passed to SendParameterSync. The
		/// method returns null unless ProtoMgr calls the response callback before
		/// LibbattleParamSend returns. The warning is logged on every web-path call.
		/// </summary>
		public override string GetSkillInfoParam(ref SkillData skillData)
		{
			if (UseNativeSkillInfo)
			{
				return native.GetSkillInfoParam(ref skillData);
			}

			BreakIfEnablePrecacheWarning();

			string result = null;
			var command = GetBattleAPICommandIgnoreProtoCount(BATTLE_PROTO_API.GET_SKILL_INFO_PARAM, skillData.skill_base.skillid, skillData.lv);
			SendParameterSync(command, mode, delegate (string response) { result = response; });
			return result;
		}

		/// <summary>
		/// Each skill adds one newline-terminated command with the counter-free prefix, and all of
		/// them go out as a single Parameter-channel request. An empty skillDatas array sends an
		/// empty string. Because Split leaves an empty element after a trailing newline, the
		/// response is valid only when it ends with '\n'. For example, "a\nb\n" splits into
		/// ["a","b",""] and the callback gets ["a","b"], while "a\nb" is logged and reported as
		/// null.
		/// </summary>
		public override void GetSkillInfoParametersAsync(Action<string[]> resultCallback, params SkillData[] skillDatas)
		{
			var callback = resultCallback;

			if (UseNativeSkillInfo)
			{
				native.GetSkillInfoParametersAsync(callback, skillDatas);
				return;
			}

			var command = string.Empty;

			for(int i = 0; i < skillDatas.Length; ++i)
			{
				var skillId = skillDatas[i].skill_base.skillid;
				var lv = skillDatas[i].lv;

				command += GetBattleAPICommandIgnoreProtoCount(BATTLE_PROTO_API.GET_SKILL_INFO_PARAM, skillId, lv);
			}

			SendParameterAPIAsync(command, delegate (string response)
			{
					// 各レスポンスは改行で連結されているので、分解し格納する
					var responses = response.Split('\n');
					if (responses.Length == 0 || responses.Last() != string.Empty)
					{
						UnityEngine.Debug.LogError("Invalid format response. response:" + response);
						callback(null);
						return;
					}

					callback(responses.Take(responses.Length - 1).ToArray());
			});
		}

		/// <summary>
		/// Logs the warning without checking any flag, so each web-path single-skill lookup
		/// produces it.
		/// </summary>
		private void BreakIfEnablePrecacheWarning()
		{
			UnityEngine.Debug.LogWarning("pre-cache has not been executed.");
		}
#endregion

		#region BattlePuginImplNative statement

		/// <summary>
		/// This method and the other calculations in this region always use the native instance,
		/// whatever the web settings. Calling them before Init or after Final throws a
		/// NullReferenceException.
		/// </summary>
		public override int GetSkillExtendIndex(BATTLE5_MEMBER_TYPE memberType, ref SkillData skillData)
		{
			return native.GetSkillExtendIndex(memberType, ref skillData);
		}

		public override int SupportSkillIndexGet(ref SupportSkillLvupPartitionData partitionData, int lv)
		{
			return native.SupportSkillIndexGet(ref partitionData, lv);
		}

		public override void CardParamCalc(int param1, int param2, int param3, ref CardParamBaseData baseData, int param4, ref CardParamBonusData bonusData, ref CardParamCalcResultData resultData)
		{
			native.CardParamCalc(param1, param2, param3, ref baseData, param4, ref bonusData, ref resultData);
		}

		public override int LeaderCardParamCalc(int value)
		{
			return native.LeaderCardParamCalc(value);
		}

		public override void SupportCardParamCalc(ref CardParamCalcResultData baseResult, ref CardParamBonusData bonusData, int value, ref CardParamCalcResultData resultData)
		{
			native.SupportCardParamCalc(ref baseResult, ref bonusData, value, ref resultData);
		}

		#endregion

		#region Non-override

		/// <summary>
		/// Comeback always goes over the web. The counter is reset inside the response handler, so
		/// after the response arrives the next command is numbered 1 again. Commands built between
		/// sending and the response still use the old sequence.
		/// </summary>
		public override void Comeback(Action<string> comebackCallback)
		{
			var callback = comebackCallback;

			var command = GetBattleAPICommand(BATTLE_PROTO_API.COMEBACK);
			SendBattleAPIAsync(command, delegate (string response)
			{
				initProtoCount();
				if (callback != null)
				{
					callback(response);
				}
			});
		}
		#endregion

		// ==============================
		// PROTO API
		// ==============================
		#region protocol
		// プロトコルカウント初期化
		private void initProtoCount()
		{
			protoCount = 0;
		}

		/// <summary>
		/// Only forwards a comeback-result notice to BattleDirectionMgr.
		/// </summary>
		private void OnComebackResult()
		{
			TSingleton<BattleDirectionMgr>.instance.notifyComebackResult();
		}

		/// <summary>
		/// Writes the two values into BattleMgr's battleFunction as the battle index and the
		/// progress. It then notifies BattleResultCmdMgr, passes the raw response to it under the
		/// "RecvRoomComeback" tag, and finally notifies BattleDirectionMgr.
		/// </summary>
		private void OnComeback(int primaryValue, int secondaryValue, string response)
		{
			TSingleton<BattleMgr>.instance.battleFunction.BattleIdx = primaryValue;
			TSingleton<BattleMgr>.instance.battleFunction.setProgress(secondaryValue);

			TSingleton<BattleResultCmdMgr>.instance.notifyRoomComeback();
			TSingleton<BattleResultCmdMgr>.instance.onRecvAdd("RecvRoomComeback", response, false, false, false);
			TSingleton<BattleDirectionMgr>.instance.notifyRoomComeback();
		}
		#endregion

		// ==============================
		// COMMNAD
		// ==============================
		#region command statement
		private void SendBattleAPIAsync(string command, Action<string> callback)
		{
			// The queue channel follows the mode stored by Init. STORY and PVP get their own
			// channels, NONE maps to Parameter, and every other mode uses TeamSolo.
			var procotolType = mode == BATTLE5_MODE.NONE
								? WebCommandQueue.ProtocolType.Parameter
								: mode == BATTLE5_MODE.STORY
									? WebCommandQueue.ProtocolType.Story
									: mode == BATTLE5_MODE.PVP
										? WebCommandQueue.ProtocolType.PvPSolo
										: WebCommandQueue.ProtocolType.TeamSolo;

			commandQueue.AddBattleAPICommand(procotolType, command, callback);
		}
		/// <summary>
		/// Always uses the Parameter channel, whatever the mode, and is used for batched skill-info
		/// lookups.
		/// </summary>
		private void SendParameterAPIAsync(string command, Action<string> callback)
		{
			commandQueue.AddBattleAPICommand(WebCommandQueue.ProtocolType.Parameter, command, callback);
		}

		/// <summary>
		/// AP受信後にコールバック自体を描き替えられる可能性があるため、自前のコールバック先を一時的に上書きして受信を待つ
		/// </summary>
		private void SendParameterSync(string commandText, BATTLE5_MODE battleMode, Action<string> callback)
		{
			// The mode goes out as its integer enum value together with the command text.
			var command = new LibbattleParamSendData();
			command.cmd = commandText;
			command.mode = (int)battleMode;

			// Switches ProtoMgr to synchronous handling and retry before the send, so these
			// settings apply to this request.
			ProtoMgr.instance.isSync = true;

			ProtoMgr.instance.EnableRetry();

			// 既定のコールバック指定を退避し、強制的にコールバック先を固定する
			ProtoMgr.instance.responseCallback = GetBattleAPISyncCallback(callback);

			// Must come after the callback swap so the response reaches the wrapper built just
			// above.
			ProtoMgr.instance.LibbattleParamSend(command);
		}

		/// <summary>
		/// GetAPIの結果を待つ動作を行った後元の処理を継続できるようにする
		/// </summary>
		private Action<string, bool> GetBattleAPISyncCallback(Action<string> resultCallback)
		{
			// When ProtoMgr already has a callback, the returned wrapper puts that callback back
			// before calling resultCallback, so the borrowed slot is restored after one response.
			// With no earlier callback, the wrapper only forwards the response, and a null
			// resultCallback gives a null wrapper.
			var callback = resultCallback;
			if (ProtoMgr.instance.responseCallback == null)
			{
				return callback != null ? delegate (string response, bool result) { callback(response); } : (Action<string, bool>)null;
			}

			var pushCallback = ProtoMgr.instance.responseCallback;
			return delegate (string response, bool result)
			{
				ProtoMgr.instance.responseCallback = pushCallback;
				callback(response);
			};
		}

		/// <summary>
		/// Pre-increments the counter. With protoCount at 4, the prefix is "5," and protoCount
		/// becomes 5.
		/// </summary>
		private string GetBattleAPICommand(BATTLE_PROTO_API api, params object[] parameters)
		{
			return CreateBattleAPICommand(++protoCount + ",", api, parameters);
		}

		/// <summary>
		/// Uses the fixed prefix instead of the sequence number.
		/// </summary>
		private string GetBattleAPICommandIgnoreProtoCount(BATTLE_PROTO_API api, params object[] parameters)
		{
			return CreateBattleAPICommand(prefixDummy, api, parameters);
		}

		/// <summary>
		/// The first field is the API's integer value and each parameter is appended through
		/// ToCsvFromObject, so array parameters spread into several fields. For example, prefix
		/// "3,", an API whose value is N and enum parameters with values 1 and 2 give "3,N,1,2\n".
		/// With no parameters the result is "3,N\n". The trailing newline lets several commands be
		/// joined into one request.
		/// </summary>
		private static string CreateBattleAPICommand(string prefix, BATTLE_PROTO_API api, params object[] parameters)
		{
			var index = 0;
			var commandElements = new string[parameters.Length + 1];
			commandElements[index] = ((int)api).ToString();

			foreach (var param in parameters)
			{
				commandElements[++index] = ToCsvFromObject(param);
			}

			return prefix + string.Join(",", commandElements) + "\n";
		}

		#endregion

		#region parse response
		/// <summary>
		/// Only the text before the first '\n' is parsed; a response with no newline is parsed
		/// whole.
		/// </summary>
		private static object ParseResponse<T>(string response)
		{
			var firstLineBreakOffset = response.IndexOf('\n');
			var firstLineStr = firstLineBreakOffset < 0 ? response : response.Substring(0, firstLineBreakOffset);

			return ToObjectFromCsv(firstLineStr, typeof(T));
		}

		// Responseをデシリアライズ(String->Object)
		private static object ToObjectFromCsv(string elementStr, Type type)
		{
			// A null line gives null instead of an empty object.
			if (elementStr == null)
			{
				return null;
			}

			var index = 0;
			return ToObjectFromCsvInternal(elementStr.Split(','), ref index, type);
		}

		/// <summary>
		/// Walks strList with a shared index across recursive calls, so nested objects use the
		/// fields that follow their parent's earlier fields. A primitive or enum reads the element
		/// at index but does not advance it. Within an object, each non-nested public instance
		/// field takes one element and advances the index, while a nested-type field recurses. If
		/// the elements run out, the whole result becomes null instead of a partly filled object.
		/// </summary>
		private static object ToObjectFromCsvInternal(string[] strList, ref int index, Type type)
		{
			// Creates a default instance first, which fields are then written into. For primitives
			// and enums this value is replaced below.
			var result = Activator.CreateInstance(type);

			if (type.IsPrimitive || type.IsEnum)
			{
				if (index < strList.Length)
				{
					result = Convert.ChangeType(strList[index], type);
				}
				else
				{
					result = null;
				}

				return result;
			}

			var fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
			foreach (var baseField in fieldInfos)
			{
				var targetField = type.GetField(baseField.Name);
				if (targetField == null)
				{
					continue;
				}

				if (targetField.FieldType.IsNested)
				{
					object nestedResult = ToObjectFromCsvInternal(strList, ref index, targetField.FieldType);
					if (nestedResult == null)
					{
						return null;
					}

					targetField.SetValue(result, nestedResult);
				}
				else
				{
					if (index >= strList.Length)
					{
						return null;
					}

					targetField.SetValue(result, Convert.ChangeType(strList[index++], targetField.FieldType));
				}
			}

			return result;
		}
		#endregion

		#region CSV
		// CustomClassをCSV(String)に変換(Object->String)
		private static string ToCsvFromObject(object element)
		{
			// A primitive or enum becomes one field. Arrays are flattened element by element, and
			// strings pass through as they are. Any other object becomes its public instance
			// fields in reflection order, joined by commas.
			var elementType = element.GetType();

			if (elementType.IsPrimitive || elementType.IsEnum)
			{
				return ToCsvElementFromObject(element);
			}

			if (elementType.IsArray)
			{
				var array = (Array)element;
				var results = new string[array.Length];

				for (var i = 0; i < array.Length; i++)
				{
					results[i] = ToCsvFromObject(array.GetValue(i));
				}

				return string.Join(",", results);
			}

			if (elementType == typeof(string))
			{
				return (string)element;
			}

			var fieldInfos = elementType.GetFields(BindingFlags.Public | BindingFlags.Instance);
			var fieldStrs = new List<string>();
			foreach (var baseField in fieldInfos)
			{
				var targetField = elementType.GetField(baseField.Name);
				if (targetField == null)
				{
					continue;
				}

				fieldStrs.Add(ToCsvElementFromObject(targetField.GetValue(element)));
			}

			return string.Join(",", fieldStrs.ToArray());
		}

		// 要素単位でCSV化
		private static string ToCsvElementFromObject(object element)
		{
			// A null field value is written as "0" so the number of fields stays the same.
			if (element == null)
			{
				return "0";
			}

			var elementType = element.GetType();

			// The IsNested check skips enums, so a nested enum is serialized as an integer by
			// the IsEnum check below.
			if (elementType.IsNested && !elementType.IsEnum)
			{
				return ToCsvFromObject(element);
			}

			if (elementType.IsEnum)
			{
				return ((int)element).ToString();
			}

			// Primitives and any other types fall back to ToString, so their output follows the
			// type's own formatting.
			if (elementType.IsPrimitive)
			{
				return element.ToString();
			}

			return element != null ? element.ToString() : "0";
		}

		#endregion

		#region read-only member

		/// <summary>
		/// True when BattlePlugin has web skill info turned off. This setting is separate from the
		/// per-mode check in UseNative.
		/// </summary>
		private bool UseNativeSkillInfo
		{
			get
			{
				return !BattlePlugin.IsEnableWebSkillInfo;
			}
		}

		/// <summary>
		/// Evaluated on every call using the stored mode, so the path can change between calls if
		/// BattlePlugin's setting changes.
		/// </summary>
		private bool UseNative
		{
			get
			{
				return !BattlePlugin.IsEnableWeb(mode);
			}
		}
		#endregion
	}
}
