/*
 * Holds the player's lineup picks for a selectable gacha. getArthurTypeGachaInfo caches the gacha
 * entry for a given type. InitializeGachaLineup uses that entry to load the choosable lineup.
 * autoSelect and the add and remove methods then fill m_select_info_list, and the calls depend on
 * running in this order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// ラインナップ決めるシーン
/// </summary>
public class LineupSl : TSceneBaseBehaviourSingleton<LineupSl>
{

	//========      変数      ========
	private static List<proto.GachaLineupInfo> m_select_info_list = new List<proto.GachaLineupInfo>();	//selected
	/// <summary>
	/// The list is static, so the picks are shared by all instances and outlive any one of them;
	/// Awake does not clear it, while InitializeGachaLineup and autoSelect do.
	/// </summary>
	public List<proto.GachaLineupInfo> select_info_list				{ get { return m_select_info_list; } }

	private proto.GachaSelectLineupShowReceiveData m_select_lineup_info;								//選択可能リスト
	public proto.GachaSelectLineupShowReceiveData select_lineup_info 	{ get { return m_select_lineup_info; } private set { m_select_lineup_info = value; } }
	private proto.GachaInfo m_arthur_info;																//ガチャ情報
	public proto.GachaInfo arthur_info 									{ get { return m_arthur_info; } private set { m_arthur_info = value; } }
	// Other names callers use for the same lists.
	public List<proto.GachaLineupInfo> select_ent_lineup			{ get { return m_select_info_list; } }
	public proto.GachaSelectLineupShowReceiveData select_ent		{ get { return m_select_lineup_info; } }
	public proto.GachaInfo select_group								{ get { return m_arthur_info; } }


	protected override void Awake()
	{
		base.Awake();

		arthur_info = null;
		select_lineup_info = null;
	}

	//========      関数(public)      ========
	/// <summary>
	/// 選択中リストにデータがあるか
	/// </summary>
	/// <returns>見つかったindex(存在しない時-1).</returns>
	/// <param name="lineup_info">選択情報.</param>
	public int findSelectLineupIndex(proto.GachaLineupInfo lineup_info)
	{
		var info = lineup_info;
		int result = 0;

		// Matches on prize.reward_typeid only, so two entries with the same reward type count as
		// the same pick; FindIndex returns -1 when nothing matches.
		result = m_select_info_list.FindIndex(x => x.prize.reward_typeid == info.prize.reward_typeid);

		return result;
	}


	/// <summary>
	/// 指定アーサーの情報を取得
	/// </summary>
	/// <returns>The arthur type gacha info.</returns>
	/// <param name="arthur_type">Arthur type.</param>
	/// <param name="gacha_index">Gacha index.</param>
	public proto.GachaInfo getArthurTypeGachaInfo(GACHA_ARTHUR_SELECT_TYPE arthur_type, int gacha_index)
	{
		GACHA_ARTHUR_SELECT_TYPE type = arthur_type;

		//ガチャシーン取得
		if (TSceneBaseBehaviourSingleton<Gacha>.Instance == null)
		{
			return null;
		}


		//ガチャ情報
		var category = TSceneBaseBehaviourSingleton<Gacha>.Instance.CurrentCategoryData;
		if(category == null)
		{
			return null;
		}

		var group = category.GetGroupData(gacha_index);
		if(group == null)
		{
			return null;
		}


		// Stores the match in m_arthur_info, the input InitializeGachaLineup needs; it is null
		// when no entry has this type.
		m_arthur_info = group.gacha_info_list.Find(x => x.arthur_type == (int)type);
		return m_arthur_info;
	}


	/// <summary>
	/// ガチャ選択情報の取得
	/// </summary>
	/// <returns><c>true</c>, if gacha lineup was initialized, <c>false</c> otherwise.</returns>
	public bool InitializeGachaLineup()
	{
		// The picks are cleared before any check, so a false return still leaves the selection
		// empty.
		m_select_info_list.Clear();

		if (m_arthur_info == null)
		{
			return false;
		}


		m_select_lineup_info = ServiceLocator<GachaMgr>.Instance.GetGachaSelectLineup(m_arthur_info.gachaid);
		if (m_select_lineup_info == null)
		{
			return false;
		}


		return true;
	}



	/// <summary>
	/// カードの追加
	/// </summary>
	/// <param name="lineup_info">Lineup info.</param>
	public void addCard(proto.GachaLineupInfo lineup_info)
	{
		m_select_info_list.Add(lineup_info);
	}



	/// <summary>
	/// カードの削除
	/// </summary>
	/// <param name="index">Index.</param>
	public void removeCard(int index)
	{
		// Out-of-range indexes, including the -1 from findSelectLineupIndex, are ignored.
		if (index < 0 || m_select_info_list.Count <= index )
		{
			return;
		}
		m_select_info_list.RemoveAt(index);
	}

	/// <summary>
	/// 自動選択
	/// </summary>
	public void autoSelect()
	{
		m_select_info_list.Clear();

		int new_count = 0;
		// Reads both fields with no null check, so InitializeGachaLineup must have returned true
		// first.
		int max = m_select_lineup_info.gacha_lineup_list.Length;

		for (int i = 0; i < max; i++)
		{
			if (m_select_lineup_info.gacha_lineup_list[i].is_new != 1)
			{
				// new_count ends up counting entries whose is_new is not 1, so max - new_count is
				// the number of entries flagged new.
				new_count++;
			}
		}


		//選択
		int added_old_num = 0;
		for (int i = 0; i < max; i++)
		{

			var info = m_select_lineup_info.gacha_lineup_list[i];

			if (info.is_new == 1)
			{
				addCard(info);
			}
			else
			{
				// Entries not flagged new fill only the slots the new ones leave: with 5 entries,
				// 2 new and user_select_max 4, the limit is 4 - 2 = 2, so the first 2 of the
				// others are added.
				if (m_arthur_info.user_select_max - (max - new_count) > added_old_num)
				{
					addCard(info);
					added_old_num += 1;
				}
			}

			// Stops once user_select_max picks are held, even if new entries remain.
			if (m_select_info_list.Count >= m_arthur_info.user_select_max)
			{
				break;
			}
		}
	}

}
