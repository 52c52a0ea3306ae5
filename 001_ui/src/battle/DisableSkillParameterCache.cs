/*
 * Cache variant that stores nothing. Every lookup returns false with a zero or null result. Add
 * and every AddCacheInfo method do nothing, and IsLoading always returns false. CacheAsync
 * finishes at once by calling the callback synchronously when one is given, so code waiting on it
 * goes on without any loading.
 */
using System.Collections.Generic;

namespace battle
{
	/// <summary>
	/// 無効なスキルパラメーターのキャッシュを管理するクラス
	/// </summary>
	public class DisableSkillParameterCache : SkillParameterCacheBase
	{
		public override bool TryGetValue(CacheSkillInfo info, int index, out int result)
		{
			// The out value must still be assigned, so a miss always yields 0.
			result = 0;
			return false;
		}

		public override bool TryGetValues(CacheSkillInfo info, out object[] result)
		{
			result = null;
			return false;
		}

		public override bool ContainsKey(CacheSkillInfo info)
		{
			return false;
		}

		public override void Add(CacheSkillInfo info, string parameter)
		{
		}

		public override void CacheAsync(HashSet<CacheSkillInfo> info_list, System.Action call_back)
		{
			// A null callback is allowed and is simply skipped.
			if(call_back != null)
			{
				call_back();
			}
		}

		public override bool IsLoading()
		{
			return false;
		}

		public override void AddCacheInfoFromAllCard(HashSet<CacheSkillInfo> info_list)
		{
		}

		public override void AddCacheInfoFromCardId(HashSet<CacheSkillInfo> info_list, int castle_no, int dm_card_id, int limit_over_num, bool is_max_lv)
		{
		}

		public override void AddCacheInfoFromAllDeck(HashSet<CacheSkillInfo> info_list)
		{
		}

		public override void AddCacheInfoFromDeckInfo(proto.DeckInfo deck, HashSet<CacheSkillInfo> info_list)
		{
		}

		public override void AddCacheInfoFromDeckInfo(proto.PartnerDeckInfo deck, HashSet<CacheSkillInfo> info_list)
		{
		}

		public override void AddCacheInfoFromAllSphere(HashSet<CacheSkillInfo> info_list)
		{
		}

		public override void AddCacheInfoFromSphere(int id, int lv, HashSet<CacheSkillInfo> info_list)
		{
		}

		public override void AddCacheInfoFromAllBuddy(HashSet<CacheSkillInfo> info_list)
		{
		}

		public override void AddCacheInfoFromBuddy(int engage_id, int skill_id, HashSet<CacheSkillInfo> info_list)
		{
		}
	}
}
