/*
 * Loads tutorial guide entries into a list and lets callers visit the entries that match a quest,
 * progress, step and scene. CSV.parser calls OnCsvParse for each row, and that method builds one
 * QuestGuide from a fixed column order. EachQuestGuide filters the list and passes each match to a
 * callback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class QuestGuide
{
	public enum Flags
	{
		TeamSlStLItemPickerItem           = 0,
		DisableUnlock = 1,
	}

	public int[] questIds;
	public QUEST_PROGRESS_TYPE progress;
	public string[] scenes;
	public string target;
	/// <summary>
	/// This is null when the flag cell is empty.
	/// </summary>
	public Flags? flag;
	public int priority;
	public Vector2 fingerOffset;
	public Vector2 touchOffset;
	public int step;
}

public class QuestGuideContainer : DataContainerBase<QuestGuideContainer>
{
	private List<QuestGuide> m_datacontainer = new List<QuestGuide>();
	private static readonly string CSV_FILE_PATH = "Container/quest/quest_guide.csv";

	public void EachQuestGuide(int questId, QUEST_PROGRESS_TYPE progress, int step, string scene, Action<QuestGuide> f)
	{
		foreach(var v in m_datacontainer)
		{
			if(!v.questIds.Contains(questId))
			{
				continue;
			}
			if(v.progress != progress)
			{
				continue;
			}
			if(v.step != step)
			{
				continue;
			}

			foreach(var scene2 in v.scenes)
			{
				if(scene2 == scene || scene2 == "*")
				{
					f(v);
				}
			}
		}
	}

	public override void clear()
	{
		base.clear();
		// The base class is cleared first, then the guide list.
		m_datacontainer.Clear();
	}

	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CSV_FILE_PATH);
	}

	protected override bool loadCsvData(string csvdata, string more_data)
	{
	    CSV.parser(csvdata, OnCsvParse);

		return true;
	}

	private Vector2 ParseVector2(CSV csv)
	{
		var x = csv.popFloat();
		var y = csv.popFloat();
		// The y value is negated when stored.
		return new Vector2(x, -y);
	}

	private int[] ParseQuestId(CSV csv)
	{
		var id = new int[4];
		for(var i = 0; i < id.Length; ++i)
		{
			id[i] = csv.popInt();
		}
		// Reads four id cells and drops zeros, so 5,0,7,0 becomes [5,7], and 0 cannot be a quest
		// id.
		return id.Where(_ => _ != 0).ToArray();
	}

	private QuestGuide.Flags? ParseFlags(CSV csv)
	{
		var label = csv.popString();
		if(string.IsNullOrEmpty(label))
		{
			return null;
		}
		// A non-empty label that does not parse falls back to the first Flags member.
		return Global.parseEnum(label, QuestGuide.Flags.TeamSlStLItemPickerItem);
	}

	private void OnCsvParse(CSV csv)
	{
		var data = csv.getString();

		//コメント
		if(data.CompareTo(string.Empty) != 0 && data[0] != '#')
		{
			var _data = new QuestGuide();
			_data.questIds = ParseQuestId(csv);
			_data.progress = csv.popEnum<QUEST_PROGRESS_TYPE>(QUEST_PROGRESS_TYPE.RECEIVE);
			// Scenes are separated by '/', and "*" matches any scene in EachQuestGuide.
			_data.scenes = csv.popString().Split('/');
			_data.target = csv.popString();
			_data.flag = ParseFlags(csv);
			_data.priority = csv.popInt();
			_data.fingerOffset = ParseVector2(csv);
			_data.touchOffset = ParseVector2(csv);
			_data.step = csv.popInt();
			m_datacontainer.Add(_data);
		}
	}
}
