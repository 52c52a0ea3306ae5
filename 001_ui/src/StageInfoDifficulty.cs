/*
 * Builds the ordered list of difficulty IDs for the selected stage and answers per-row questions
 * for the picker's items. SetData collects boss IDs and story IDs from the first raid boss's group
 * into one list, highest ID first, and sizes the picker to that count; GetID and IsStory then map
 * a picker row index to its ID and tell whether that ID belongs to a story entry.
 */
using UnityEngine;
using System.Collections.Generic;
using ui.common;

public class StageInfoDifficulty : UI_InOutObject {
	[SerializeField] private DynamicPicker m_difficulty_list;	// 難易度リスト
	/// <summary>
	/// Only SetData fills this; picker row n reads entry n, so SetData has to run before any item
	/// calls GetID or IsStory.
	/// </summary>
	private List<int> m_sort_list = new List<int>();			// 難易度を見つけたりするために使用するソート済みIDリスト

	/// <summary>
	/// ストーリーかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsStory(int idx)
	{
		var quest = TSingleton<StageMgr>.Instance.select_stage.data;

		var raid_boss = quest.raid_boss;

		if (raid_boss == null)
		{
			return false;
		}

		var raid = raid_boss[0];

		var boss_group = raid.boss_group;

		// The row's ID is looked up among the stories only, so an ID found only among the bosses
		// gives false.
		return boss_group.stories != null
			&& System.Array.Find(boss_group.stories, x => m_sort_list[idx] == x.story_teambattleid) != null;
	}

	public int GetID(int index)
	{
		return m_sort_list[index];
	}

	/// <summary>
	/// データをセットする.
	/// </summary>
	public void SetData()
	{
		// Ends equal to the number of IDs added to m_sort_list; it stays 0 when the stage is not
		// enabled or has no raid boss, which leaves the picker empty.
		int count = 0;

		//入れ物を初期化
		m_sort_list.Clear();

		if(TSingleton<StageMgr>.Instance.select_stage.enable)
		{
			proto.StageQuestObject info = TSingleton<StageMgr>.Instance.select_stage.data;
			if(info.raid_boss != null)
			{
				proto.StageQuestRaidBoss raid_boss = info.raid_boss[0];
				proto.TeamBattleBossGroupInfo data = raid_boss.boss_group;
				if(data.bosses != null)
				{
					foreach(proto.TeamBattleBossInfo b in data.bosses)
					{
						m_sort_list.Add(b.bossid);
					}
					count += raid_boss.boss_group.bosses.Length;
				}

				if(data.stories != null)
				{
					foreach(var s in data.stories)
					{
						m_sort_list.Add(s.story_teambattleid);
					}
					count += raid_boss.boss_group.stories.Length;
				}
			}
		}
		
		//難易度順にソート(IDは難易度が上がるごとに付与されているので、IDでソートしてます)
		m_sort_list.Sort();
		
		//最新の難易度実装分を上にもってくる為にリバースする。
		m_sort_list.Reverse();
		
		//一時的に表示するためにアクティブ入れる。
		gameObject.SetActive( true );

		// リストに追加するアイテムの数を追加
		m_difficulty_list.setItemCount(count);

		// 初期は0番目を選択させる
		m_difficulty_list.setItemIndex(0, false);

		// リストを更新
		m_difficulty_list.updateItems();

		//表示が終われば非アクティブに入れる。
		gameObject.SetActive( false );

	} // SetData()

	/// <summary>
	/// リストの表示を更新する
	/// </summary>
	public void updateListItem()
	{
		m_difficulty_list.updateItems();
	}

} // StageInfoDifficulty
