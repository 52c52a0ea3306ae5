/*
 * Keeps a per skill-and-level table of integer skill parameters, filled from an injected
 * asynchronous function that returns one comma-separated string per requested skill. Callers first
 * gather CacheSkillInfo keys into a HashSet from cards, decks, spheres or buddies, then pass the
 * set to CacheAsync. CacheAsync drops keys already cached and sends the rest in sequential
 * batches, each starting only after the previous batch's reply. Each reply string is checked and
 * parsed, and only the parameter positions the skill's data refers to are kept. IsLoading reports
 * true from the start of a CacheAsync run until its final callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace battle
{
	public class SkillParameterCache : SkillParameterCacheBase
	{
		private const int InvalidSkillId = 0;
		/// <summary>
		/// Receives the SkillData requests and must call the callback with one string per request,
		/// in the same order; anything else makes the whole batch ignored.
		/// </summary>
		public delegate void AsyncFunc(Action<string[]> callback, SkillData[] skills);
		private AsyncFunc asyncFunc;

		// skill, level, parameter>
		private Dictionary<CacheSkillInfo, ParameterAndIndex> cache;
		/// <summary>
		/// Set in BeginCacheAcync and cleared only when the last batch of that run completes.
		/// </summary>
		private bool isLoading;

		/// <summary>
		/// Two parallel arrays: parameter[i] is the value found at position index[i] of the
		/// response string, so lookups go by position rather than by array slot.
		/// </summary>
		private class ParameterAndIndex
		{
			public int[] parameter;
			public int[] index;

			public ParameterAndIndex(int[] parameter, int[] index)
			{
				this.parameter = parameter;
				this.index = index;
			}

			public static ParameterAndIndex Create(int[] parameter, int[] index)
			{
				// A length mismatch happens when the response has fewer fields than requested
				// positions; returning null makes Add log and store nothing.
				if (parameter == null || index == null || parameter.Length != index.Length)
				{
					return null;
				}
				return new ParameterAndIndex(parameter, index);
			}

			public void Enumerate(Action<int, int> action)
			{
				for (int i = 0; i < parameter.Length; i++)
				{
					action.Invoke(parameter[i], index[i]);
				}
			}

			public bool TryGetValue(int index, out int value)
			{
				value = 0;

				// Linear search over the stored positions; a position that was not picked at parse
				// time yields false and value 0.
				int No = Array.IndexOf(this.index, index);
				if (No >= 0 && No < this.parameter.Length)
				{
					value = this.parameter[No];
					return true;
				}

				return false;
			}
		}

		public SkillParameterCache(AsyncFunc asyncFunc)
		{
			this.asyncFunc = asyncFunc;
		}

		public override bool TryGetValue(CacheSkillInfo skillInfo, int index, out int value)
		{
			value = 0;
			ParameterAndIndex setting;
			if (cache != null && cache.TryGetValue(skillInfo, out setting))
			{
				if (setting.TryGetValue(index, out value))
				{
					return true;
				}
			}
			return false;
		}

		public override bool TryGetValues(CacheSkillInfo skillInfo, out object[] values)
		{
			values = null;
			ParameterAndIndex setting;
			if (cache != null && cache.TryGetValue(skillInfo, out setting))
			{
				// Slots whose positions were not cached stay boxed 0, so callers cannot tell a
				// real 0 from a missing value here.
				object[] dmmyValues = CreateDummyValue();
				setting.Enumerate((parameter, index) => 
				{
					dmmyValues[index] = parameter;
				});
				values = dmmyValues;
				return true;
			}
			return false;
		}

		public override bool ContainsKey(CacheSkillInfo skillInfo)
		{
			return cache != null && cache.ContainsKey(skillInfo);
		}

		public override void Add(CacheSkillInfo info, string param)
		{
			// Capacity 32 only applies if no batch run has created the dictionary yet.
			CreateCacheIfNull(32);
			if (param == null)
			{
				OnErrorAdd(info, param);
				return;
			}

			ParameterAndIndex settings = GetCacheParameters(info.skillId, param);
			if (settings == null)
			{
				OnErrorAdd(info, param);
				return;
			}

			// Indexer assignment, so a second Add for the same key replaces the earlier parameters
			// instead of throwing.
			cache[info] = settings;
		}

		private void OnErrorAdd(CacheSkillInfo info, string param)
		{
			Debug.LogError("Invalid skill parameters [SkillID:" + info.skillId + ", LV:" + info.level + ", Parameters:" + param + "]");
		}

		public override void CacheAsync(HashSet<CacheSkillInfo> skillInfos, Action callback)
		{
			if (skillInfos == null)
			{
				Debug.LogError("Invalid skill.");
				if (callback != null)
				{
					callback.Invoke();
				}
				return;
			}
			// The set is copied to an array because batching below works on start offsets.
			CacheSkillInfo[] infos = skillInfos.ToArray();
			BeginCacheAcync(infos, callback);
		}

		public override void AddCacheInfoFromAllCard(HashSet<CacheSkillInfo> cacheInfo)
		{
			if (cacheInfo == null)
			{
				return;
			}

			proto.CardInfo[] cardInfo = TSingleton<CardMgr>.instance.cardshow_data.card_array;

			int minLoveRate = GetMinLoveRate();

			for (int i = 0; i < cardInfo.Length; i++)
			{
				proto.CardInfo info = cardInfo[i];
				if (info == null)
				{
					Debug.LogError("Invalid card info.");
					continue;
				}
				AddCacheInfoFromCardInternal(info.cardid, info.lv, info.love, minLoveRate, cacheInfo);
			}
		}

		private int GetMinLoveRate()
		{
			// Reads love_rate from the support-skill level-up entry with id 1, or uses 0 when that
			// entry is absent.
			SupportSkillLvupCsvData supportSkillLvupCsvData = TSingleton<SupportSkillLvupDataContainer>.instance.getSupportSkillLvupCsvData(1);
			int minLoveRate = supportSkillLvupCsvData != null ? supportSkillLvupCsvData.love_rate : 0;
			return minLoveRate;
		}

		public override void AddCacheInfoFromCardId(HashSet<CacheSkillInfo> cacheInfo, int cardId, int level, int love, bool isLastEvolution)
		{
			if (cacheInfo == null)
			{
				return;
			}

			int minLoveRate = GetMinLoveRate();

			AddCacheInfoFromCardInternal(cardId, level, love, minLoveRate, cacheInfo);

			if (isLastEvolution)
			{
				// Also collects the skills of the final evolution for both the isGod true and
				// false branches, each at that card's lv_max, so they are cached before the card
				// evolves.
				AddCacheInfoLastEvolution(cardId, true, love, minLoveRate, cacheInfo);
				AddCacheInfoLastEvolution(cardId, false, love, minLoveRate, cacheInfo);
			}
		}

		private void AddCacheInfoLastEvolution(int self, bool isGod, int love, int minLoveRate, HashSet<CacheSkillInfo> cacheInfo)
		{
			int evolution = CardUtility.GetLastEvolutionCardID(self, isGod, true);
			// An id of 0 means there is no such evolution, which is not an error.
			if (evolution == 0)
			{
				return;
			}

			CardCsvData csv = TSingleton<CardDataContainer>.instance.getCardCsvData(evolution);
			if (csv == null)
			{
				Debug.LogError("Invalid card id. self:" + self + " evolution:" + evolution + " isGod:" + isGod);
				return;
			}

			AddCacheInfoFromCardInternal(evolution, csv.lv_max, love, minLoveRate, cacheInfo);
		}

		private void AddCacheInfoFromCardInternal(int cardId, int level, int love, int minLoveRate, HashSet<CacheSkillInfo> cacheInfo)
		{
			CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardId);
			if (cardCsvData == null)
			{
				Debug.LogError("Invalid card id.");
				return;
			}

			// Skill id 0 marks an empty slot; adding to the HashSet merges duplicates by
			// CacheSkillInfo equality, so the same skill reached through several cards is
			// requested once.
			if (cardCsvData.GetBonusSkillID() != InvalidSkillId)
			{
				cacheInfo.Add(new CacheSkillInfo(cardCsvData.GetBonusSkillID(), level));
			}
			if (cardCsvData.GetNormalSkillID() != InvalidSkillId)
			{
				cacheInfo.Add(new CacheSkillInfo(cardCsvData.GetNormalSkillID(), level));
			}
			cardCsvData.EachValidSupportSkillID((int skillId) => 
			{
				cacheInfo.Add(new CacheSkillInfo(skillId, level));
			});
		}

		public override void AddCacheInfoFromAllDeck(HashSet<CacheSkillInfo> cacheInfo)
		{
			if (cacheInfo == null)
			{
				return;
			}

			int deckMax = TSingleton<GameMgr>.instance.userInfo.deck_max_per_arthur;
			// Walks deck types 1 through 4 for every buddy index below deck_max_per_arthur.
			for (sbyte buddyIndex = 0; buddyIndex < deckMax; buddyIndex++)
			{
				for (sbyte deckType = 1; deckType < 5; deckType++)
				{
					proto.DeckInfo deck = TSingleton<CardMgr>.instance.GetDeckInfo(deckType, buddyIndex);
					AddCacheInfoFromDeckInfo(deck, cacheInfo);
				}
			}
		}

		public override void AddCacheInfoFromDeckInfo(proto.DeckInfo deckInfo, HashSet<CacheSkillInfo> cacheInfo)
		{
			int minLoveRate = GetMinLoveRate();

			foreach (proto.CardInfo card in DeckUtility.GetDeckCardInfoArray(deckInfo))
			{
				if (card == null)
				{
					continue;
				}
				AddCacheInfoFromCardInternal(card.cardid, card.lv, card.love, minLoveRate, cacheInfo);
			}
			foreach (proto.CardInfo supportCard in DeckUtility.GetDeckSupportCardInfoArray(deckInfo))
			{
				if (supportCard == null)
				{
					continue;
				}
				AddCacheInfoFromCardInternal(supportCard.cardid, supportCard.lv, supportCard.love, minLoveRate, cacheInfo);
			}
			foreach (proto.SphrInfo sphere in DeckUtility.GetDeckSphereInfoArray(deckInfo))
			{
				if (sphere == null)
				{
					continue;
				}
				AddCacheInfoFromSphereInternal(sphere.sphrid, sphere.lv, cacheInfo);
			}
			foreach (proto.BuddyInfo buddy in DeckUtility.GetDeckBuddyInfoArray(deckInfo))
			{
				if (buddy == null)
				{
					continue;
				}
				AddCacheInfoFromBuddyInternal(buddy.buddyid, buddy.lv, cacheInfo);
			}
		}

		/// <summary>
		/// Same collection as the DeckInfo overload, applied to a partner deck.
		/// </summary>
		public override void AddCacheInfoFromDeckInfo(proto.PartnerDeckInfo deckInfo, HashSet<CacheSkillInfo> cacheInfo)
		{
			int minLoveRate = GetMinLoveRate();

			foreach (proto.CardInfo card in DeckUtility.GetDeckCardInfoArray(deckInfo))
			{
				if (card == null)
				{
					continue;
				}
				AddCacheInfoFromCardInternal(card.cardid, card.lv, card.love, minLoveRate, cacheInfo);
			}
			foreach (proto.CardInfo supportCard in DeckUtility.GetDeckSupportCardInfoArray(deckInfo))
			{
				if (supportCard == null)
				{
					continue;
				}
				AddCacheInfoFromCardInternal(supportCard.cardid, supportCard.lv, supportCard.love, minLoveRate, cacheInfo);
			}
			foreach (proto.SphrInfo sphere in DeckUtility.GetDeckSphereInfoArray(deckInfo))
			{
				if (sphere == null)
				{
					continue;
				}
				AddCacheInfoFromSphereInternal(sphere.sphrid, sphere.lv, cacheInfo);
			}
			foreach (proto.BuddyInfo buddy in DeckUtility.GetDeckBuddyInfoArray(deckInfo))
			{
				if (buddy == null)
				{
					continue;
				}
				AddCacheInfoFromBuddyInternal(buddy.buddyid, buddy.lv, cacheInfo);
			}
		}


		public override void AddCacheInfoFromAllSphere(HashSet<CacheSkillInfo> cacheInfo)
		{
			if (cacheInfo == null)
			{
				return;
			}
			if (TSingleton<CardMgr>.instance == null)
			{
				Debug.LogWarning("CardMgr is Uninitialized.");
				return;
			}
			proto.SphrInfo[] sphereInfo = TSingleton<CardMgr>.instance.cardshow_data.sphr_array;
			foreach (var info in sphereInfo)
			{
				if (info == null)
				{
					continue;
				}
				AddCacheInfoFromSphereInternal(info.sphrid, info.lv, cacheInfo);
			}
		}

		public override void AddCacheInfoFromSphere(int sphereId, int level, HashSet<CacheSkillInfo> cacheInfo)
		{
			AddCacheInfoFromSphereInternal(sphereId, level, cacheInfo);
		}

		private void AddCacheInfoFromSphereInternal(int sphereId, int level, HashSet<CacheSkillInfo> cacheInfo)
		{
			SphrCsvData sphereCsvData = TSingleton<SphrContainer>.instance.getData(sphereId);
			if (sphereCsvData == null)
			{
				Debug.LogError("Invalid spherer id.");
				return;
			}

			// A sphere can contribute up to three skills, all keyed at the sphere's level.
			if (sphereCsvData.skill_id != 0)
			{
				cacheInfo.Add(new CacheSkillInfo(sphereCsvData.skill_id, level));
			}
			if (sphereCsvData.passive_skill_id != 0)
			{
				cacheInfo.Add(new CacheSkillInfo(sphereCsvData.passive_skill_id, level));
			}
			if (sphereCsvData.call_skill_id != 0)
			{
				cacheInfo.Add(new CacheSkillInfo(sphereCsvData.call_skill_id, level));
			}
		}

		public override void AddCacheInfoFromAllBuddy(HashSet<CacheSkillInfo> cacheInfo)
		{
			if (cacheInfo == null)
			{
				return;
			}
			if (TSingleton<CardMgr>.instance == null)
			{
				Debug.LogWarning("CardMgr is Uninitialized.");
				return;
			}
			proto.BuddyInfo[] buddyInfo = TSingleton<CardMgr>.instance.cardshow_data.buddy_array;
			foreach (var info in buddyInfo)
			{
				if (info == null)
				{
					continue;
				}
				AddCacheInfoFromBuddyInternal(info.buddyid, info.lv, cacheInfo);
			}
		}

		public override void AddCacheInfoFromBuddy(int buddyId, int level, HashSet<CacheSkillInfo> cacheInfo)
		{
			AddCacheInfoFromBuddyInternal(buddyId, level, cacheInfo);
		}

		private void AddCacheInfoFromBuddyInternal(int buddyId, int level, HashSet<CacheSkillInfo> cacheInfo)
		{
			BuddyCsvData buddyCsvData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyId);
			if (buddyCsvData == null)
			{
				Debug.LogError("Invalid buddy id.");
				return;
			}

			if (buddyCsvData.skill_id.passive_skillid != 0)
			{
				cacheInfo.Add(new CacheSkillInfo(buddyCsvData.skill_id.passive_skillid, level));
			}
			// Each buddy skill entry may carry both a direct skill and a call skill; zeros are
			// skipped.
			for (int i = 0; i < buddyCsvData.skill_id.skills.Length; i++)
			{
				if (buddyCsvData.skill_id.skills[i].skillid != 0)
				{
					cacheInfo.Add(new CacheSkillInfo(buddyCsvData.skill_id.skills[i].skillid, level));
				}
				if (buddyCsvData.skill_id.skills[i].call_skillid != 0)
				{
					cacheInfo.Add(new CacheSkillInfo(buddyCsvData.skill_id.skills[i].call_skillid, level));
				}
			}
		}

		private void BeginCacheAcync(CacheSkillInfo[] skillInfos, Action callback = null)
		{
			Action Callback = callback;
			CacheSkillInfo[] removedInfos = RemoveContains(skillInfos);
			// Capacity is sized to the number of uncached keys when the dictionary does not exist
			// yet.
			CreateCacheIfNull(removedInfos.Length);

			isLoading = true;
			CacheSkillInfo[] splitedInfos = removedInfos;
			// Wraps the caller's callback so isLoading is cleared before it runs; it fires even
			// when every batch failed validation.
			Action callbackOriginal = () =>
			{
				isLoading = false;
				if (Callback != null)
				{
					Callback.Invoke();
				}
			};
			Action callbackNext = callbackOriginal;
			// Batches hold at most BATTLE_PROTO_API_INPUT_MAX - 1 keys; with a limit of 10, 23
			// keys go out as 9, 9 and 5.
			CacheAcyncSplit(splitedInfos, callbackNext, Const.BATTLE_PROTO_API_INPUT_MAX - 1);
		}

		private CacheSkillInfo[] RemoveContains(CacheSkillInfo[] skillInfos)
		{
			if (skillInfos == null)
			{
				return null;
			}

			List<CacheSkillInfo> validSkillInfos = new List<CacheSkillInfo>();
			for (int i = 0; i < skillInfos.Length; i++)
			{
				var info = skillInfos[i];
				if (ContainsKey(info))
				{
					continue;
				}
				validSkillInfos.Add(info);
			}

			return validSkillInfos.ToArray();
		}

		/// <summary>
		/// Recursion happens inside the completion callback, so batch n+1 is requested only after
		/// batch n replies; an empty input still reaches the final callback once, since 0 &gt;= 0.
		/// </summary>
		private void CacheAcyncSplit(CacheSkillInfo[] skillInfos, Action callback, int max, int startIndex = 0)
		{
			CacheSkillInfo[] splited = SplitCacheInfo(skillInfos, max, startIndex);
			int add = splited.Length;
			CacheAcync(splited, () =>
			{
				int nextStartIndex = startIndex + add;
				if (nextStartIndex >= skillInfos.Length)
				{
					if (callback != null)
					{
						callback.Invoke();
					}
				}
				else
				{
					CacheAcyncSplit(skillInfos, callback, max, nextStartIndex);
				}
			});
		}

		private CacheSkillInfo[] SplitCacheInfo(CacheSkillInfo[] skillInfos, int max, int startIndex)
		{
			// A non-positive limit disables batching and sends every key in one call.
			if (max <= 0)
			{
				return skillInfos;
			}

			int length = Math.Min(skillInfos.Length - startIndex, max);
			CacheSkillInfo[] batch = new CacheSkillInfo[length];
			Array.Copy(skillInfos, startIndex, batch, 0, length);
			return batch;
		}

		private void CacheAcync(CacheSkillInfo[] skillInfos, Action callback)
		{
			Action Callback = callback;
			// ContainsKey is checked again here, so keys cached since the earlier filtering are
			// not requested a second time.
			SkillData[] skills = GetRequest(skillInfos);

			if (skills.Length == 0)   // cache済み
			{
				if (Callback != null)
				{
					Callback.Invoke();
				}
				return;
			}

			// skills is captured by the lambda so each response string can be matched back to its
			// request by position.
			asyncFunc.Invoke((paramasters) => OnCacheAcync(skills, paramasters, Callback), skills);
		}

		private SkillData[] GetRequest(CacheSkillInfo[] skillInfos)
		{
			if (skillInfos == null)
			{
				return new SkillData[0];
			}

			List<SkillData> requests = new List<SkillData>();
			for (int i = 0; i < skillInfos.Length; i++)
			{
				var info = skillInfos[i];
				if (ContainsKey(info))
				{
					continue;
				}
				
				SkillData param = new SkillData();
				SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.instance.getSkillCsvData(info.skillId);
				BattleDefs.cnvSkillCsvData2SkillData(ref param, skillCsvData, info.level);
				requests.Add(param);
			}
			return requests.ToArray();
		}

		private void OnCacheAcync(SkillData[] requestSkills, string[] responseParameters, Action callback)
		{
			// On a bad response nothing from this batch is stored, but the callback still runs so
			// the remaining batches continue.
			if (!IsValidResponse(requestSkills, responseParameters))
			{
				if (callback != null)
				{
					callback.Invoke();
				}
				return;
			}
			for (int i = 0; i < responseParameters.Length; i++)
			{
				if (i >= requestSkills.Length)
					break;
				
				// The cache key is rebuilt from the request SkillData, relying on request and
				// response sharing the same order.
				Add(new CacheSkillInfo(ref requestSkills[i]), responseParameters[i]);
			}
			if (callback != null)
			{
				callback.Invoke();
			}
		}

		private static bool IsValidResponse(SkillData[] requestSkills, string[] responseParameters)
		{
			if (responseParameters == null || responseParameters.Length == 0)
			{
				return false;
			}

			if (requestSkills.Length != responseParameters.Length)
			{
				Debug.LogError("Different lengths request and response. [Request:" + requestSkills.Length + ", Response:" + responseParameters.Length + "]");
				return false;
			}

			foreach (var str in responseParameters)
			{
				// Each string must be non-empty and contain only digits and commas, so a minus
				// sign or space rejects the whole batch.
				if (!string.IsNullOrEmpty(str) && !str.Where((ch) => ch != ',' && !char.IsDigit(ch)).Any())
				{
					continue;
				}

				Debug.LogError("Invalid format string. [string:" + str + "]");
				return false;
			}
			return true;
		}

		public override bool IsLoading()
		{
			return isLoading;
		}

		/// <summary>
		/// Returns the field at a zero-based comma position, e.g. ("5,7,9", 2) skips two commas to
		/// start 4, ends at length 5 and returns "9"; a position past the last field returns null.
		/// </summary>
		public static string GetSkillParamFromInfoParam(string str, int index)
		{
			if (index < 0 || str == null)
			{
				return null;
			}

			int startIndex = 0;
			for (int i = 0; i < index; i++)
			{
				startIndex = str.IndexOf(',', startIndex);
				if (startIndex == -1)
				{
					return null;
				}
				startIndex += 1;
			}

			int endIndex = str.IndexOf(',', startIndex);
			if (endIndex == -1)
			{
				endIndex = str.Length;
			}
			return str.Substring(startIndex, endIndex - startIndex);
		}

		private ParameterAndIndex GetCacheParameters(int skillId, string str)
		{
			int[] indexes = GetPickIndexesFromSkillId(skillId);
			// A null index list (unknown skill) gives null parameters, so Create returns null and
			// Add logs an error.
			return ParameterAndIndex.Create(PickParametersFromString(str, indexes), indexes);
		}

		private int[] GetPickIndexesFromSkillId(int skillId)
		{
			SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.instance.getSkillCsvData(skillId);
			if (skillCsvData == null)
			{
				return null;
			}

			List<int> indexes = new List<int>();
			// Keeps the skill's info parameter position plus every {n} placeholder in its
			// explanation; for skill_info_param_no 3 and text "{1} ... {3}" the list [3,1,3]
			// becomes [1,3].
			indexes.Add(skillCsvData.skill_info_param_no);
			AddFormatIndexUseRegex(skillCsvData.explan, indexes);
			return GetValidIndexed(indexes.ToArray());
		}

		private static void AddFormatIndexUseRegex(string explan, List<int> indexRefs)
		{
			string regex = "{(\\d+)}";
			// Collects every braced integer in order, duplicates included; GetValidIndexed dedupes
			// them afterwards.
			foreach (Match match in Regex.Matches(explan, regex))
			{
				int index = int.Parse(match.Groups[1].Value);
				indexRefs.Add(index);
			}
		}

		private static void AddFormatIndex(string explan, List<int> indexRefs)
		{
			// Scans brace pairs manually and stops at the first missing '}' or non-integer
			// content, logging a warning.
			int pos = 0;
			while (true)
			{
				int begin = explan.IndexOf("{", pos);
				if (begin == -1)
				{
					break;
				}
				pos = explan.IndexOf("}", begin);
				if (pos == -1)
				{
					Debug.LogWarning("Invalid explan format? explan:" + explan);
					break;
				}
				string valueStr = explan.Substring(begin + 1, pos - begin - 1);
				int value = 0;
				if (!int.TryParse(valueStr, out value))
				{
					Debug.LogWarning("Invalid explan format? explan:" + explan);
					break;
				}
				indexRefs.Add(value);
			}
		}

		private static int[] PickParametersFromString(string str, int[] indexes)
		{
			if (string.IsNullOrEmpty(str) || indexes == null)
			{
				return null;
			}

			List<int> parameters = new List<int>(indexes.Length);
			int startIndex = 0;
			int index = 0;
			int pickIndex = 0;
			// Walks the fields once while comparing the field number against the next wanted
			// position, which works only because indexes are sorted and distinct. For
			// "10,20,30,40" with [1,3] it yields [20,40] and stops after the last wanted field.
			while (index < str.Length)
			{
				index = str.IndexOf(',', startIndex);
				if (index == -1)
				{
					index = str.Length;
				}
				
				if (pickIndex == indexes[parameters.Count])
				{
					int value;
					// An empty or non-numeric field is stored as 0 rather than failing.
					parameters.Add(int.TryParse(str.Substring(startIndex, index - startIndex), out value) ? value : 0);
					if (parameters.Count >= indexes.Length)
					{
						break;
					}
				}
				startIndex = index + 1;
				pickIndex += 1;
			}

			return parameters.ToArray();
		}

		private static bool IsValidIndexes(int[] indexes)
		{
			if (indexes == null)
			{
				return false;
			}
			return GetValidIndexed(indexes) == indexes;
		}

		private static int[] GetValidIndexed(int[] indexRef)
		{
			if (indexRef == null)
			{
				return null;
			}

			// Removes repeats and sorts ascending, giving the order PickParametersFromString
			// requires.
			int[] validIndexes = indexRef.Distinct().ToArray();
			Array.Sort(validIndexes);
			return validIndexes;
		}

		private static object[] CreateDummyValue()
		{
			// 250 boxed zero values, indexed by parameter position in TryGetValues.
			return Array.ConvertAll(new int[250], (i) => (object)i);
		}

		private void CreateCacheIfNull(int capacity)
		{
			if (cache != null)
			{
				return;
			}
			cache = new Dictionary<CacheSkillInfo, ParameterAndIndex>(capacity);
		}
	}
}
