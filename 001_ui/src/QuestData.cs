using System;

/// <summary>
/// One row of quest.csv: a quest id and how clearing it is tracked. Filled by QuestDataContainer.
/// </summary>
[Serializable]
public class QuestData
{
	public int                     quest_id;
	public advertise.sdk.Advertise.TrackingType  tracking_type;
}
