/*
 * Declares the abstract contract a concrete battle backend must fulfil: setup calls push member,
 * card, enemy, skill and gauge data in, phase and play calls drive the battle, and most outcomes
 * come back through callbacks rather than return values. Each data setter takes its struct by ref
 * and its matching delegate hands a struct of the same type back by ref, usually alongside a
 * string result. A smaller group of members, such as the card parameter calculations and index
 * lookups, instead return a value or fill a ref output directly. The class itself holds no state
 * and enforces no call order; both are left to derived classes.
 */
namespace battle
{
    using System;
    using UnityEngine;

    public abstract class BattlePluginImplBase
    {
        /// <summary>
        /// Unlike most callbacks here, this one and the burst and trance gauge callbacks carry no
        /// string result, only the data by reference.
        /// </summary>
        public delegate void AwakeTakeOverSetCallback(ref AwakeTakeOverData data);

        /// <summary>
        /// Result-carrying callbacks pair a string result with the same struct type the matching
        /// setter received by ref, so setter and callback must agree on that type.
        /// </summary>
        public delegate void BuddySetCallback(string result, ref BuddyData data);

        public delegate void BurstGaugeSetCallback(ref BurstGaugeSetData data);

        public delegate void EnemyCallSkillSetCallback(string result, ref SkillData data);

        public delegate void EnemySetCallback(string result, ref EnemyData data);

        public delegate void EnemySkillSetCallback(string result, ref EnemySkillData data);

        public delegate void FiledSkillSetCallback(string result, ref FieldSkillData data);

        public delegate void NpcAIAddCallback(string result, ref NpcAIListData data);

        public delegate void PassiveSkillSetCallback(string result, ref SkillData data);

        public delegate void SphrSetCallback(string result, ref SphrSetData data);

        public delegate void TranceGaugeSetCallback(ref TranceGaugeSetData data);

        public delegate void UserCardExtraSkillSetCallback(string result, ref SkillData data);

        public delegate void UserCardPlayCallback(string result, ref CardPlayData data);

        public delegate void UserCardSetCallback(string result, ref CardData data);

        public delegate void UserSetCallback(string result, ref UserData data);

        /// <summary>
        /// Protected, so only derived classes can invoke it; the class is abstract and cannot be
        /// instantiated directly in any case.
        /// </summary>
        protected BattlePluginImplBase()
        {
        }

        public abstract void AdminCmd(string command, Action<string> callback);

        public abstract void AwakeTakeOverSet(ref AwakeTakeOverData data, AwakeTakeOverSetCallback callback);

        public abstract void BuddySet(BATTLE5_MEMBER_TYPE member, BATTLE5_BUDDY_TYPE buddyType, ref BuddyData data, BuddySetCallback callback);

        public abstract void BurstGaugeSet(ref BurstGaugeSetData data, BurstGaugeSetCallback callback);

        public abstract void BurstGaugeValueSet(BATTLE5_MEMBER_TYPE member, int value, Action<string> callback);

        public abstract void BurstSkillExec(BATTLE5_MEMBER_TYPE member, BATTLE5_MEMBER_TYPE target, ref InputCardData inputCard, BATTLE5_BURST_SKILL_SLOT slot, Action<string> callback);

        /// <summary>
        /// Works synchronously: outputs go into the ref result instead of a callback, and because
        /// baseData and bonusData are also ref, an implementation may read or write them as well.
        /// </summary>
        public abstract void CardParamCalc(int cardId, int level, int rank, ref CardParamBaseData baseData, int plusValue, ref CardParamBonusData bonusData, ref CardParamCalcResultData result);

        public abstract void ChaliceSphrExecEnemyPhase(Action<string> callback);

        public abstract void ChaliceSphrExecUserPhase(Action<string> callback);

        public abstract void ChaliceSphrReserve(BATTLE5_MEMBER_TYPE member, BATTLE5_SPHR_SLOT slot, Action<string> callback);

        public abstract void Comeback(Action<string> callback);

        public abstract void Continue(BATTLE5_MEMBER_TYPE member, Action<string> callback);

        public abstract void ContinueDataGet(Action<string> callback);

        public abstract void ContinueSet(bool isContinue, Action<string> callback);

        public abstract void CpuCardPlay(BATTLE5_MEMBER_TYPE member, Action<string> callback);

        public abstract void EnemyCallSkillSet(BATTLE5_MEMBER_TYPE member, BATTLE5_ENEMY_CALL_SKILL_TYPE skillType, ref SkillData data, EnemyCallSkillSetCallback callback);

        public abstract void EnemyClearAll(Action callback);

        public abstract void EnemyPhase(Action<string> callback);

        public abstract void EnemySet(BATTLE5_MEMBER_TYPE member, ref EnemyData data, EnemySetCallback callback);

        public abstract void EnemySkillSet(BATTLE5_MEMBER_TYPE member, BATTLE5_ENEMY_SKILL_TYPE skillType, ref EnemySkillData data, EnemySkillSetCallback callback);

        /// <summary>
        /// Returns its answer directly instead of through a callback, as do GetSkillInfoParam,
        /// InputCmdGet, LeaderCardParamCalc, IsValid and SupportSkillIndexGet.
        /// </summary>
        public abstract int GetSkillExtendIndex(BATTLE5_MEMBER_TYPE member, ref SkillData skill);

        public abstract void Gameover(BATTLE5_MEMBER_TYPE member, Action<string> callback);

        /// <summary>
        /// The params array lets callers pass any number of skills, including none, and the
        /// callback receives a string array.
        /// </summary>
        public abstract void GetSkillInfoParametersAsync(Action<string[]> callback, params SkillData[] skills);

        public abstract string GetSkillInfoParam(ref SkillData skill);

        public abstract string InputCmdGet();

        /// <summary>
        /// The only callback here typed Action&lt;int&gt;; the other completion callbacks take a
        /// string, a custom delegate, or nothing.
        /// </summary>
        public abstract void LimitTurnSet(int turn, Action<int> callback);

        public abstract int LeaderCardParamCalc(int value);

        public abstract void FiledSkillSet(ref FieldSkillData data, FiledSkillSetCallback callback);

        public abstract bool IsValid();

        public abstract void NpcAIAdd(ref NpcAIListData data, NpcAIAddCallback callback);

        public abstract void PassiveSkillSet(BATTLE5_MEMBER_TYPE member, ref SkillData data, PassiveSkillSetCallback callback);

        public abstract void Final();

        public abstract void InitBattle(BATTLE5_MODE mode, Action<string> callback);

        public abstract void InitEnemy(Action<string> callback);

        /// <summary>
        /// Unlike InitBattle and InitEnemy, Init and Final take no callback, so the signature gives
        /// a caller no completion notification.
        /// </summary>
        public abstract void Init(BATTLE5_MODE mode, int firstValue, int secondValue);

        public abstract void PlayLogSet(string log, BATTLE5_MEMBER_TYPE member, Action<string> callback);

        public abstract void PvPCpuCardPlay(BATTLE5_MEMBER_TYPE member, Action<string> callback);

        public abstract void PvPMaxTurnSet(int maxTurn, Action<string> callback);

        public abstract void PvPMemberGameOver(BATTLE5_MEMBER_TYPE member, Action<string> callback);

        public abstract void PvPStart(Action<string> callback);

        public abstract void PvPTurnPhase(Action<string> callback);

        public abstract void PvPUserAttack(Action<string> callback);

        /// <summary>
        /// Has the same parameters and UserCardPlayCallback as UserCardPlay; several PvP-prefixed
        /// members likewise match non-prefixed ones in signature, such as PvPStart with Start and
        /// PvPTurnPhase with TurnPhase.
        /// </summary>
        public abstract void PvPUserCardPlay(BATTLE5_MEMBER_TYPE member, BATTLE5_CARD_TYPE[] cards, BATTLE5_MEMBER_TYPE[] targets, BATTLE5_SPHR_SLOT sphrSlot, BATTLE5_MEMBER_TYPE sphrTarget, UserCardPlayCallback callback);

        public abstract void PvPUserPhase(Action<string> callback);

        /// <summary>
        /// These two register parameterless callbacks, so a subscriber learns only that the event
        /// happened, with no result string or data.
        /// </summary>
        public abstract void SetCallbackFinishAll(Action callback);

        public abstract void SetCallbackRecoverableError(Action callback);

        public abstract void SphrSet(BATTLE5_MEMBER_TYPE member, ref SphrSetData data, SphrSetCallback callback);

        public abstract void Start(Action<string> callback);

        public abstract void StoryBattleEndOrder(ref BattleEndOrderData data, Action<string> callback);

        public abstract void StoryDeckShuffleOff(Action<string> callback);

        /// <summary>
        /// HelpCardBattleData is passed by value, unlike the data structs most other setters take
        /// by ref.
        /// </summary>
        public abstract void StoryHelpCardSet(HelpCardBattleData helpCard, Action<string> callback);

        public abstract int SupportSkillIndexGet(ref SupportSkillLvupPartitionData partition, int level);

        /// <summary>
        /// Both source and result are CardParamCalcResultData, so a result filled by CardParamCalc
        /// has the type this call needs as its source.
        /// </summary>
        public abstract void SupportCardParamCalc(ref CardParamCalcResultData source, ref CardParamBonusData bonusData, int level, ref CardParamCalcResultData result);

        public abstract void TranceGaugeSet(ref TranceGaugeSetData data, TranceGaugeSetCallback callback);

        public abstract void TurnPhase(Action<string> callback);

        /// <summary>
        /// Takes both a card type and an extra-skill type on top of the member, and its callback
        /// returns SkillData by ref with a string result.
        /// </summary>
        public abstract void UserCardExtraSkillSet(BATTLE5_MEMBER_TYPE member, BATTLE5_CARD_TYPE cardType, BATTLE5_CARD_EXTRA_SKILL_TYPE skillType, ref SkillData data, UserCardExtraSkillSetCallback callback);

        public abstract void UserCardPlay(BATTLE5_MEMBER_TYPE member, BATTLE5_CARD_TYPE[] cards, BATTLE5_MEMBER_TYPE[] targets, BATTLE5_SPHR_SLOT sphrSlot, BATTLE5_MEMBER_TYPE sphrTarget, UserCardPlayCallback callback);

        public abstract void UserCardSet(BATTLE5_MEMBER_TYPE member, BATTLE5_CARD_TYPE cardType, ref CardData data, UserCardSetCallback callback);

        public abstract void UserSet(BATTLE5_MEMBER_TYPE member, ref UserData data, int index, UserSetCallback callback);

        public abstract void UserAttack(Action<string> callback);

        public abstract void UserPhase(Action<string> callback);
    }
}
