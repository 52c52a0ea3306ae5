using System.Collections.Generic;

namespace battle
{
	/// <summary>
	/// スキルパラメーターのキャッシュを管理するクラスの基底クラス
	/// </summary>
	public abstract class SkillParameterCacheBase
	{
		/// <summary>
		/// キャッシュの参照を試みる
		/// </summary>
		public abstract bool TryGetValue(CacheSkillInfo info, int index, out int result);

		/// <summary>
		/// キャッシュの参照を試みる
		/// </summary>
		public abstract bool TryGetValues(CacheSkillInfo info, out object[] result);
		
		/// <summary>
		/// キーが存在するか
		/// </summary>
		public abstract bool ContainsKey(CacheSkillInfo info);

		/// <summary>
		/// キャッシュを追加する
		/// </summary>
		public abstract void Add(CacheSkillInfo info, string parameter);

		/// <summary>
		/// 非同期でキャッシュを作成する
		/// </summary>
		public abstract void CacheAsync(HashSet<CacheSkillInfo> info_list, System.Action call_back);

		/// <summary>
		/// 作成中か
		/// </summary>
		public abstract bool IsLoading();

		/// <summary>
		/// Returns a new empty set for collecting keys; the AddCacheInfo methods fill it before it
		/// is passed to CacheAsync.
		/// </summary>
		public HashSet<CacheSkillInfo> CreateCacheInfo()
		{
			return new HashSet<CacheSkillInfo>();
		}

		/// <summary>
		/// 所持カードのスキル情報から記録する
		/// </summary>
		public abstract void AddCacheInfoFromAllCard(HashSet<CacheSkillInfo> info_list);

		/// <summary>
		/// カードIDからキャッシュ情報を追加する
		/// </summary>
		public abstract void AddCacheInfoFromCardId(HashSet<CacheSkillInfo> info_list, int castle_no, int dm_card_id, int limit_over_num, bool is_max_lv);

		/// <summary>
		/// デッキ情報を記録する
		/// </summary>
		public abstract void AddCacheInfoFromAllDeck(HashSet<CacheSkillInfo> info_list);

		/// <summary>
		/// デッキ情報を記録する
		/// </summary>
		public abstract void AddCacheInfoFromDeckInfo(proto.DeckInfo deck, HashSet<CacheSkillInfo> info_list);

		/// <summary>
		/// デッキ情報を記録する
		/// </summary>
		public abstract void AddCacheInfoFromDeckInfo(proto.PartnerDeckInfo deck, HashSet<CacheSkillInfo> info_list);

		/// <summary>
		/// 所持エンチャントから記録する
		/// </summary>
		public abstract void AddCacheInfoFromAllSphere(HashSet<CacheSkillInfo> info_list);

		/// <summary>
		/// エンチャントから記録する
		/// </summary>
		public abstract void AddCacheInfoFromSphere(int id, int lv, HashSet<CacheSkillInfo> info_list);

		/// <summary>
		/// 所持バディから記録する
		/// </summary>
		public abstract void AddCacheInfoFromAllBuddy(HashSet<CacheSkillInfo> info_list);

		/// <summary>
		/// バディ情報から記録する
		/// </summary>
		public abstract void AddCacheInfoFromBuddy(int engage_id, int skill_id, HashSet<CacheSkillInfo> info_list);
	}
}
