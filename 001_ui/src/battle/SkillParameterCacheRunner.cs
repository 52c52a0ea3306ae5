/*
 * Builds sets of skill cache requests (CacheSkillInfo) from cards, spheres, buddies, rewards and
 * deck data, then drives the battle plugin's skill parameter cache to load them. A Start* helper
 * wraps a ParameterCreator method in a ParameterFunc. Start resolves the cache through
 * GetCacheImpl, RunnerImpl.CreateAndStart calls the func, and EnumeratorCreator turns the
 * resulting set into a coroutine run on the given MonoBehaviour. The runner collects callbacks and
 * fires them all with true when the coroutine's end action runs, or hands false to the caller's
 * callback if it cannot start. CreateEnumerator offers the same pipeline without a runner, for
 * callers that drive the enumerator themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace battle {

	public class SkillParameterCacheRunner {
		/// <summary>
		/// Plain holder of the id, level and love values that CreateFromCardId forwards to
		/// AddCacheInfoFromCardId, for cards given without a proto.CardInfo.
		/// </summary>
		public class Card
		{
			public int id;
			public int level;
			public int love;
			public Card(int id, int level, int love)
			{
				this.id = id;
				this.level = level;
				this.love = love;
			}
		}

		//----------------------------------------------
		public delegate void Callback(bool isSuccess);

		//----------------------------------------------
		public class RunnerImpl
		{
			/// <summary>
			/// Set just before the coroutine starts and cleared by OnEndCacheSkillParameter; while
			/// it is true, AddCallbackIfRunning accepts extra listeners.
			/// </summary>
			private bool isRunning = false;
			/// <summary>
			/// Multicast delegate holding the starter's callback plus any added later; all of them
			/// fire together once loading ends.
			/// </summary>
			private Callback finishCallback = null;
			/// <summary>
			/// Private so runners only come from CreateAndStart, which wires the coroutine's end
			/// action to this instance.
			/// </summary>
			private RunnerImpl() {}

			/// <summary>
			/// Refuses a second start or a null enumerator, reporting false through the callback in
			/// either case. The flag and callback are set before StartCoroutine because Unity runs
			/// the coroutine up to its first yield inside that call, so a null or empty set
			/// finishes, and calls OnEndCacheSkillParameter, before StartCoroutine returns.
			/// </summary>
			private bool Start(IEnumerator enumerator, MonoBehaviour mono, Callback callback)
			{
				if (!Assert(!isRunning, "Already running.", callback)) {
					return false;
				}
				if (!Assert(enumerator != null, "Invalid cache enumerator.", callback)) {
					return false;
				}
				isRunning = true;
				finishCallback += callback;
				mono.StartCoroutine(enumerator);
				return true;
			}
			/// <summary>
			/// Logs the message and hands false to the optional callback when the condition fails;
			/// returns the condition so callers can bail out.
			/// </summary>
			private static bool Assert(bool b, string message, Callback callbackInFail = null)
			{
				if (!b) {
					Debug.LogError(message);
					if (callbackInFail != null) {
						callbackInFail(false);
					}
					return false;
				}
				return true;
			}
			/// <summary>
			/// Lets a later caller wait on a load already in progress instead of starting another;
			/// returns false once the run has ended, in which case the callback is not stored.
			/// </summary>
			public bool AddCallbackIfRunning(Callback callback)
			{
				if (!isRunning) {
					return false;
				}
				finishCallback += callback;
				return true;
			}
			/// <summary>
			/// Copies and clears the delegate before invoking it so each registered callback fires
			/// once, always with true; isRunning is cleared first, so a callback that calls
			/// AddCallbackIfRunning gets false.
			/// </summary>
			private void OnEndCacheSkillParameter()
			{
				isRunning = false;

				Callback fc = this.finishCallback;
				this.finishCallback = null;
				if (fc != null) {
					fc(true);
				}
			}
			/// <summary>
			/// The parameter set is built synchronously here, before the coroutine exists. Returns
			/// null when Start fails, and also when the run already ended inside StartCoroutine: a
			/// null array gives a null set, the enumerator warns and ends at once, the callback
			/// fires with true, isRunning is false again and the caller receives null.
			/// </summary>
			public static RunnerImpl CreateAndStart(
				SkillParameterCacheBase cache,
				ParameterFunc paramFunc,
				MonoBehaviour mono,
				Callback callback)
			{
				RunnerImpl runner = new RunnerImpl();
				HashSet<CacheSkillInfo> param = paramFunc(cache);
				IEnumerator enumerator = EnumeratorCreator.Create(cache, param, () => {runner.OnEndCacheSkillParameter();} );
				bool success = runner.Start(enumerator, mono, callback);
				return (success && runner.isRunning) ? runner : null;
			}
		}

		//----------------------------------------------
		public static RunnerImpl StartCardInfo(proto.CardInfo cardInfo, MonoBehaviour mono, Callback callback)
		{
			// Each Start* helper only defers a ParameterCreator call into a ParameterFunc; the set
			// is built when CreateAndStart passes in the cache.
			proto.CardInfo info = cardInfo;
			return Start((cache) => ParameterCreator.CreateFromCardInfo(cache, info), mono, callback);
		}

		/// <summary>
		/// A null array makes CreateFromCardInfo log and return null, which the enumerator treats
		/// as a load that finished at once.
		/// </summary>
		public static RunnerImpl StartCardInfo(proto.CardInfo[] cardInfo, MonoBehaviour mono, Callback callback)
		{
			proto.CardInfo[] info = cardInfo;
			return Start((cache) => ParameterCreator.CreateFromCardInfo(cache, info), mono, callback);
		}
		
		public static RunnerImpl StartAllCard(MonoBehaviour mono, Callback allCallback)
		{
			return Start((cache) => ParameterCreator.CreateFromAllCard(cache), mono, allCallback);
		}

		public static RunnerImpl StartAllDeck(MonoBehaviour mono, Callback allDeckCallback)
		{
			return Start((cache) => ParameterCreator.CreateFromAllCard(cache), mono, allDeckCallback);
		}

		public static RunnerImpl StartAllSphere(MonoBehaviour mono, Callback allCallback)
		{
			return Start((cache) => ParameterCreator.CreateFromAllSphere(cache), mono, allCallback);
		}
		
		public static RunnerImpl StartSphrInfo(proto.SphrInfo[] sphrInfo, MonoBehaviour mono, Callback callback)
		{
			proto.SphrInfo[] info = sphrInfo;
			return Start((cache) => ParameterCreator.CreateFromSphrInfo(cache, info), mono, callback);
		}

		public static RunnerImpl StartBuddyInfo(proto.BuddyInfo[] buddyInfo, MonoBehaviour mono, Callback callback)
		{
			proto.BuddyInfo[] info = buddyInfo;
			return Start((cache) => ParameterCreator.CreateFromBuddyInfo(cache, info), mono, callback);
		}

		/// <summary>
		/// A null card makes CreateFromCardId log and return null, so the run ends at once with
		/// true.
		/// </summary>
		public static RunnerImpl StartCardId(Card card, MonoBehaviour mono, Callback callback)
		{
			Card info = card;
			return Start((cache) => ParameterCreator.CreateFromCardId(cache, info), mono, callback);
		}

		public static RunnerImpl StartCardId(Card[] cards, MonoBehaviour mono, Callback callback)
		{
			Card[] info = cards;
			return Start((cache) => ParameterCreator.CreateFromCardId(cache, info), mono, callback);
		}

		//----------------------------------------------
		public static RunnerImpl Start(ParameterFunc parameterFunc, MonoBehaviour mono, Callback callback)
		{
			// Entry point for any custom ParameterFunc; the cache is looked up through
			// GetCacheImpl on every call.
			return RunnerImpl.CreateAndStart(GetCacheImpl(), parameterFunc, mono, callback);
		}

		//----------------------------------------------
		public static IEnumerator CreateEnumerator(ParameterFunc parameterFunc, Callback callback = null)
		{
			// Unlike the runner path, no MonoBehaviour is involved and nothing tracks completion;
			// the caller must iterate the returned enumerator. The set is built now, at call time,
			// and the optional callback is wrapped so it receives true.
			SkillParameterCacheBase cache = GetCacheImpl();
			HashSet<CacheSkillInfo> param = parameterFunc(cache);
			return EnumeratorCreator.Create(cache, param, () => { if (callback != null) { callback(true); } });
		}

		//----------------------------------------------
		public class EnumeratorCreator
		{
			/// <summary>
			/// Null and empty sets complete at once through the wrapped callback. Iterator bodies
			/// run lazily, so these checks happen on the first MoveNext, not when Create is called.
			/// </summary>
			public static IEnumerator Create(SkillParameterCacheBase cache, HashSet<CacheSkillInfo> param, System.Action callback = null)
			{
				System.Action onEndAllCallback = ()=>{
					if (callback != null) {
						callback();
					}
				};
				// nullの場合完了
				if (param == null) {
					Dbg.LogWarning("■EnumeratorCreator.Create : param is NULL!!");
					onEndAllCallback();
					yield break;
				}
				// 0件の場合完了
				if (param.Count == 0) {
					onEndAllCallback();
					yield break;
				}

				// キャッシュ指示
				cache.CacheAsync(param, callback);

				// For a non-empty set the raw callback is handed to CacheAsync, so the end
				// notification is left to the cache; this loop only keeps the coroutine alive,
				// resuming each frame while IsLoading reports true.
				while(cache.IsLoading())
				{
					yield return true;
				}
			}
		}

		//----------------------------------------------
		public class ParameterCreator
		{
			/// <summary>
			/// Each creator asks the cache for a fresh set via CreateCacheInfo and lets one of the
			/// cache's AddCacheInfoFrom* methods fill it; that set is what the ParameterFunc
			/// returns.
			/// </summary>
			public static HashSet<CacheSkillInfo> CreateFromAllCard(SkillParameterCacheBase cache)
			{
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				
				cache.AddCacheInfoFromAllCard(param);

				return param;
			}

			// 全デッキのスキルをキャッシュする。
			public static HashSet<CacheSkillInfo> CreateFromAllDeck(SkillParameterCacheBase cache)
			{
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				
				cache.AddCacheInfoFromAllDeck(param);
				
				return param;
			}

			public static HashSet<CacheSkillInfo> CreateFromAllSphere(SkillParameterCacheBase cache)
			{
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				
				cache.AddCacheInfoFromAllSphere(param);
				
				return param;
			}

			public static HashSet<CacheSkillInfo> CreateFromAllBuddy(SkillParameterCacheBase cache) {
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				cache.AddCacheInfoFromAllBuddy(param);
				return param;
			}

			//所持データ(所持UIで使う)の中にあるカードスキルをcache登録する
			public static HashSet<CacheSkillInfo> CreateFromCardInfo(SkillParameterCacheBase cache, proto.CardInfo cardInfo)
			{
				// Owned cards are cached with isFixEvolution false, as on every card-id and
				// card-info path here; only reward cards pass true.
				int id = cardInfo.cardid;
				int level = cardInfo.lv;
				int love = cardInfo.love;
				return CreateFromCardIdInternal(cache, id, level, love, false);
			}
			
			/// <summary>
			/// Adds every card into one shared set. A null array logs and returns null rather than
			/// an empty set.
			/// </summary>
			public static HashSet<CacheSkillInfo> CreateFromCardInfo(SkillParameterCacheBase cache, proto.CardInfo[] cardInfo)
			{
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				
				if (cardInfo == null) {
					Debug.LogError("Invalid CardInfo.");
					return null;
				}

				for(int i=0;i<cardInfo.Length;++i)
				{
					proto.CardInfo iterCard = cardInfo[i];
					int id = iterCard.cardid;
					int level = iterCard.lv;
					int love = iterCard.love;
					cache.AddCacheInfoFromCardId(param, id, level, love, false);
				}
				
				return param;
			}

			public static HashSet<CacheSkillInfo> CreateFromSphrInfo(SkillParameterCacheBase cache, proto.SphrInfo sphrInfo)
			{
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				
				int id    = sphrInfo.sphrid;
				int level = sphrInfo.lv;
				cache.AddCacheInfoFromSphere(id, level, param);
				
				return param;
			}
			
			/// <summary>
			/// Same pattern as the card array version: one set for all spheres, null in gives null
			/// out.
			/// </summary>
			public static HashSet<CacheSkillInfo> CreateFromSphrInfo(SkillParameterCacheBase cache, proto.SphrInfo[] sphrInfo)
			{
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				
				if (sphrInfo == null) {
					Debug.LogError("Invalid SphrInfo.");
					return null;
				}

				for(int i = 0; i < sphrInfo.Length; ++i)
				{
					proto.SphrInfo iterSphere = sphrInfo[i];
					int id = iterSphere.sphrid;
					int level = iterSphere.lv;
					cache.AddCacheInfoFromSphere(id, level, param);
				}
				
				return param;
			}

			// バディをキャッシュ
			public static HashSet<CacheSkillInfo> CreateFromBuddyInfo(SkillParameterCacheBase cache, proto.BuddyInfo buddyInfo) {
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				int id    = buddyInfo.buddyid;
				int level = buddyInfo.lv;
				cache.AddCacheInfoFromBuddy(id, level, param);
				return param;
			}

			// バディをキャッシュ
			public static HashSet<CacheSkillInfo> CreateFromBuddyInfo(SkillParameterCacheBase cache, proto.BuddyInfo[] buddyInfo) {
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				
				if (buddyInfo == null) {
					Debug.LogError("Invalid BuddyInfo.");
					return null;
				}

				for(int i = 0; i < buddyInfo.Length; ++i) {
					proto.BuddyInfo iterBuddy = buddyInfo[i];
					int id = iterBuddy.buddyid;
					int level = iterBuddy.lv;
					cache.AddCacheInfoFromBuddy(id, level, param);
				}
				
				return param;
			}

			/// <summary>
			/// Funnels the id, level and love into CreateFromCardIdInternal with isFixEvolution
			/// false.
			/// </summary>
			public static HashSet<CacheSkillInfo> CreateFromCardId(SkillParameterCacheBase cache, int id, int level, int love)
			{
				const bool isFixEvolution = false;
				return CreateFromCardIdInternal(cache, id, level, love, isFixEvolution);
			}
			
			/// <summary>
			/// A null card logs and returns null.
			/// </summary>
			public static HashSet<CacheSkillInfo> CreateFromCardId(SkillParameterCacheBase cache, Card cardId)
			{
				if (cardId == null) {
					Debug.LogError("Invalid card.");
					return null;
				}

				return CreateFromCardId(cache, cardId.id, cardId.level, cardId.love);
			}
			
			public static HashSet<CacheSkillInfo> CreateFromCardId(SkillParameterCacheBase cache, Card[] cardIds)
			{
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();

				if (cardIds == null) {
					Debug.LogError("Invalid cards.");
					return null;
				}

				for(int i=0; i<cardIds.Length; ++i)
				{
					Card iterCard = cardIds[i];
					cache.AddCacheInfoFromCardId(param, iterCard.id, iterCard.level, iterCard.love, false);
				}

				return param;
			}
			/// <summary>
			/// Gacha lineups hand their prize to CreateFromReward; a missing lineup or prize logs
			/// and returns null.
			/// </summary>
			public static HashSet<CacheSkillInfo> CreateFromGacha(SkillParameterCacheBase cache, proto.GachaLineupInfo gachaLineupInfo)
			{
				if (gachaLineupInfo == null || gachaLineupInfo.prize == null) {
					Debug.LogError("Invalid GachaLineupInfo.");
					return null;
				}

				return CreateFromReward(cache, gachaLineupInfo.prize);
			}

			/// <summary>
			/// Only lineups with exactly one reward are cached. Zero rewards, or two or more,
			/// return null without a log, which the enumerator treats as nothing to load.
			/// </summary>
			public static HashSet<CacheSkillInfo> CreateFromTrade(SkillParameterCacheBase cache, proto.TradeShopLineupInfo2 tradeShopLineupInfo)
			{
				if (tradeShopLineupInfo == null || tradeShopLineupInfo.reward == null) {
					Debug.LogError("Invalid TradeShopLineupInfo.");
					return null;
				}
				if (tradeShopLineupInfo.reward.Length != 1) {
					return null;
				}

				return CreateFromReward(cache, tradeShopLineupInfo.reward[0]);
			}

			/// <summary>
			/// Dispatches on the reward type. Cards (CARD or CARD_STACK) use the reward's level and
			/// love with isFixEvolution true. Spheres and buddies are cached at level 1. Any other
			/// type returns null.
			/// </summary>
			public static HashSet<CacheSkillInfo> CreateFromReward(SkillParameterCacheBase cache, proto.RewardInfo reward)
			{
				if (reward == null) {
					Debug.LogError("Invalid RewardInfo.");
					return null;
				}

				if (hasCardType(reward)) {
					int id = reward.reward_typeid;
					int level = reward.card_lv;
					int love = reward.card_love;
					return CreateFromCardIdInternal(cache, id, level, love, true);
				}

				if (hasSphereType(reward)) {
					HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
					int id    = reward.reward_typeid;
					cache.AddCacheInfoFromSphere(id, 1, param);
					return param;
				}

				if (hasBuddyType(reward)) {
					HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
					int id    = reward.reward_typeid;
					cache.AddCacheInfoFromBuddy(id, 1, param);
					return param;
				}

				return null;
			}

			private static bool hasCardType(proto.RewardInfo reward)
			{
				REWARD_TYPE type = (REWARD_TYPE)reward.type;
				return type == REWARD_TYPE.CARD
					|| type == REWARD_TYPE.CARD_STACK;
			}

			private static bool hasSphereType(proto.RewardInfo reward)
			{
				REWARD_TYPE type = (REWARD_TYPE)reward.type;
				return type == REWARD_TYPE.SPHR;
			}

			private static bool hasBuddyType(proto.RewardInfo reward)
			{
				REWARD_TYPE type = (REWARD_TYPE)reward.type;
				return type == REWARD_TYPE.BUDDY;
			}

			private const bool EnableLastEvolution = true;
			private const bool DisableLastEvolution = false;
			/// <summary>
			/// Shared single-card path: a fresh set holding whatever AddCacheInfoFromCardId adds
			/// for this one card.
			/// </summary>
			private static HashSet<CacheSkillInfo> CreateFromCardIdInternal(SkillParameterCacheBase cache, int id, int level, int love, bool isFixEvolution)
			{
				HashSet<CacheSkillInfo> param = cache.CreateCacheInfo();
				cache.AddCacheInfoFromCardId(param, id, level, love, isFixEvolution);
				return param;
			}
		}

		//----------------------------------------------
		public delegate HashSet<CacheSkillInfo> ParameterFunc(SkillParameterCacheBase cache);

		//----------------------------------------------
		public static SkillParameterCacheBase GetCacheImpl()
		{
			// Every entry point gets the cache here, from BattlePluginMgr.I.
			return BattlePluginMgr.I.GetSkillParameterCache();
		}

	}
}
