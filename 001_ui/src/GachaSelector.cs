/*
 * Arranges GachaInfo entries into categories, each holding groups keyed by groupid, and answers
 * lookups by group id or gacha id over that tree. Initialize builds it from a show reply, taking
 * categories from the category list and dropping any left empty, or puts a plain array into one
 * default category. Lookups scan in order and return the first match, and the Add methods refuse
 * nulls, entries for another category or group, and duplicate gacha ids.
 */
using System;
using System.Collections.Generic;
using proto;
using System.Linq;

// ガチャ選択
public class GachaSelector
{
	//-------------------------------------------------
	/// <summary>
	/// ガチャグループ
	/// </summary>
	public class GroupData
	{
		public int groupid;
		public List<GachaInfo> gacha_info_list = new List<GachaInfo>();

		public GroupData(int a_groupid) { groupid = a_groupid; }

		/// <summary>
		/// Returns false instead of throwing for null, another group's gacha, or an id already
		/// present, so the first entry with a given id wins.
		/// </summary>
		public bool Add(GachaInfo gacha_info)
		{
			if(gacha_info == null) return false;
			if(gacha_info.groupid != groupid) return false;
			if(Get(gacha_info.gachaid) != null) return false;
			gacha_info_list.Add(gacha_info);
			return true;
		}

		public GachaInfo Get(int gachaid)
		{
			for( int i=0; i<gacha_info_list.Count; ++i)
			{
				if(gacha_info_list[i].gachaid == gachaid)
				{
					return gacha_info_list[i];
				}
			}
			return null;
		}
	}
	
	//-------------------------------------------------
	/// <summary>
	/// ガチャカテゴリ
	/// </summary>
	public class CategoryData
	{
		public GachaCategoryInfo category_info;
		public List<GroupData> group_data_list = new List<GroupData>();

		public CategoryData( GachaCategoryInfo a_category_info )
		{
			category_info = a_category_info;
		}
		
		/// <summary>
		/// Goes to the existing group with the same groupid, or else to a new group that is kept
		/// only if the add succeeds, so no empty group is stored.
		/// </summary>
		public bool Add( GachaInfo gacha_info )
		{
			if(category_info == null) return false;
			if(gacha_info == null) return false;
			if(gacha_info.category_num != category_info.category_num) return false;
			for(int i=0; i<group_data_list.Count; ++i)
			{
		
				if(group_data_list[i].groupid == gacha_info.groupid) return group_data_list[i].Add(gacha_info);
			}
			GroupData new_group = new GroupData(gacha_info.groupid);
			if(new_group.Add(gacha_info))
			{
				group_data_list.Add( new_group );
				return true;
			}

			return false;
		}

		public GroupData GetGroupData(int groupid)
		{
			for( int i=0; i<group_data_list.Count; ++i)
			{
				if(group_data_list[i].groupid == groupid)
				{
					return group_data_list[i];
				}
			}
			return null;
		}

		public int GetGroupDataIdx(int groupid)
		{
			for( int i=0; i<group_data_list.Count; ++i)
			{
				if(group_data_list[i].groupid == groupid) return i;
			}
			return -1;
		}

		public GachaInfo GetGachaInfo(int gachaid)
		{
			for( int i=0; i<group_data_list.Count; ++i)
			{
				GachaInfo info = group_data_list[i].Get(gachaid);
				if(info != null) return info;
			}
			return null;
		}
	};

	// カテゴリデータリスト
	private List<CategoryData> categoryDataList = new List<CategoryData>();

	//-------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public bool Initialize(GachaShowReceiveData gachaShowReceiveData)
	{
		if(gachaShowReceiveData == null) return false;

		categoryDataList.Clear();
		for(int i=0; i<gachaShowReceiveData.gacha_category_list.Length; ++i)
		{
			categoryDataList.Add(new CategoryData( gachaShowReceiveData.gacha_category_list[i] ));
		}

		// Each gacha goes to the first category whose Add accepts it; a gacha whose category_num
		// matches no category is dropped.
		for(int i=0; i<gachaShowReceiveData.gacha_list.Length; ++i)
		{
			for(int j=0; j<categoryDataList.Count; ++j)
			{
				if (categoryDataList[j].Add(gachaShowReceiveData.gacha_list[i]))
				{
					break;
				}
			}
		}

		// Walks backwards so RemoveAt does not shift entries not yet visited; group counts [2,0,0]
		// remove index 2, then index 1.
		for (int i = categoryDataList.Count - 1; 0 <= i; -- i)
		{
			if (categoryDataList[i].group_data_list.Count == 0)
			{
				categoryDataList.RemoveAt(i);
			}
		}

		return true;
	}

	// グループに分けないバージョン
	public bool Initialize(GachaInfo[] gacha_info_list)
	{
		if(gacha_info_list == null) return false;

		categoryDataList.Clear();
		
		// The default category's category_num is written onto every passed GachaInfo below so the
		// category check in Add passes; this changes the caller's objects.
		categoryDataList.Add(new CategoryData( new GachaCategoryInfo() ));

		for(int i=0; i<gacha_info_list.Length; ++i)
		{
			gacha_info_list[i].category_num = categoryDataList[0].category_info.category_num;
			categoryDataList[0].Add(gacha_info_list[i]);
		}
		return true;
	}

	//-------------------------------------------------
	/// <summary>
	/// ガチャグループから GachaInfo のリストを取得
	/// </summary>
	public List<GachaInfo> FindGachaInfoFromGroupID( int groupid )
	{
		// Returns the group's own list, not a copy, so changes made by the caller affect the
		// stored group.
		for(int i=0; i<categoryDataList.Count; ++i)
		{
			GroupData group_data = categoryDataList[i].GetGroupData(groupid);
			if(group_data != null) 
			{
				return group_data.gacha_info_list;
			}
		}
		return null;
	}

	//-------------------------------------------------
	/// <summary>
	/// ガチャ ID から GachaInfo を取得
	/// </summary>
	public GachaInfo FindGachaInfoFromGachaID( int gachaid )
	{
		for(int i=0; i<categoryDataList.Count; ++i)
		{
			GachaInfo info = categoryDataList[i].GetGachaInfo(gachaid);
			if(info != null) return info;
		}
		return null;
	}

	//-------------------------------------------------
	/// <summary>
	/// 指定したガチャが存在するかを返す
	/// </summary>
	public bool IsExistsGachaInfo( int gachaid )
	{
		for(int i=0; i<categoryDataList.Count; ++i)
		{
			GachaInfo info = categoryDataList[i].GetGachaInfo(gachaid);
			if(info != null) return true;
		}
		return false;
	}

	//-------------------------------------------------
	/// <summary>
	/// ガチャグループデータのインデックスを見つける
	/// </summary>
	public bool GetGroupDataIdx( int groupid, ref int category_idx, ref int group_idx)
	{
		// On failure the ref arguments are left unchanged.
		for(int i=0; i<categoryDataList.Count; ++i)
		{
			int idx = categoryDataList[i].GetGroupDataIdx(groupid);
			if(idx != -1)
			{
				category_idx = i;
				group_idx = idx;
				return true;
			}
		}
		return false;
	}

	//-------------------------------------------------
	/// <summary>
	/// アーサーガチャなら true
	/// （ CardNumMax / 3 系と 強化合成系が該当 ）
	/// </summary>
	public bool IsArthurGachaGroup(int groupid)
	{
		// One gacha with a non-NONE arthur_type and user_select_max of 0 is enough to make the
		// whole group count; an unknown group gives false.
		List<GachaInfo> info_list = FindGachaInfoFromGroupID(groupid);
		if(info_list == null) return false;
		return info_list.Any(a => a.arthur_type != (int)ARTHUR_TYPE.NONE && a.user_select_max == 0);
	}

	//-------------------------------------------------
	/// <summary>
	/// CardNumMax / N系 アーサーガチャなら true
	/// （ CardNumMax / 3　や　CardNumMax / 5 等 ）
	/// </summary>
	public bool IsArthurGachaGroup(int groupid, int gacha_num)
	{
		// Adds the card_num_max test, so gacha_num 3 matches only entries with card_num_max 3.
		List<GachaInfo> info_list = FindGachaInfoFromGroupID(groupid);
		if(info_list == null) return false;
		return info_list.Any(a => a.arthur_type != (int)ARTHUR_TYPE.NONE && a.card_num_max == gacha_num && a.user_select_max == 0);
	}


	//-------------------------------------------------
	/// <summary>
	/// ガチャのカテゴリ数を取得
	/// </summary>
	public int GetGachaCategoryNum()
	{
		return categoryDataList.Count;
	}

	//-------------------------------------------------
	/// <summary>
	/// カテゴリデータ取得
	/// </summary>
	public CategoryData GetCategoryData(int idx)
	{
		// An out-of-range index returns null instead of throwing.
		if(0 <= idx && idx < categoryDataList.Count)
		{
			return categoryDataList[idx];
		}
		return null;
	}
}
