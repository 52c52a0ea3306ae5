/*
 * Loads quest records keyed by quest id, with each record holding an advertising tracking type.
 * initialize turns on the download requirement before delegating to the base class, and
 * loadCsvData parses the resulting text.
 */
using System;

public class QuestDataContainer : DataContainerBase<QuestDataContainer, int, QuestData>
{
	private static readonly string QUEST_CSV_FILE_PATH = "Container/quest/quest.csv";
	/// <summary>
	/// Sets m_need_download before base initialization so it is in effect when loading runs.
	/// </summary>
	public override bool initialize(Action<bool> result = null)
	{
		m_need_download = true;
		return base.initialize(result);
	}

	public QuestData getQuestData(int quest_id)
	{
		// Returns null for quest ids not in the table.
		if(m_datacontainer.ContainsKey(quest_id)) return m_datacontainer[quest_id];
		return null;
	}

	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(QUEST_CSV_FILE_PATH);
	}

	protected override bool loadCsvData(string csvdata, string more_data)
	{
		CSV _csv = new CSV();
		if(!_csv.setData(csvdata, ','))
		{
			Dbg.LogWarning("not found quest csv data!! file_path" + QUEST_CSV_FILE_PATH);
			return false;
		}

		while(!_csv.isLineEnd())
		{
			string data = _csv.popString();

			//コメント
			if(data.CompareTo(string.Empty) != 0 && data[0] != '#')
			{
				QuestData _data = new QuestData();
				int _quest_id = Global.parseInt(data);
				_data.quest_id = _quest_id;
				// An empty or unknown tracking cell becomes TrackingType.NONE.
				_data.tracking_type = _csv.popEnum<advertise.sdk.Advertise.TrackingType>(advertise.sdk.Advertise.TrackingType.NONE);
				
				m_datacontainer.Add(_quest_id, _data);
			}
			
			_csv.nextLine();
		}

		return true;
	}
}
