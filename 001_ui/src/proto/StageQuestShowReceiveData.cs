/*
 * Asks for stage quest data by area id and an int solo value; in the reply only stage_quest starts
 * non-null, and both arrays start null.
 */
namespace proto
{
	public class StageQuestShowSendData
	{
		public int areaid;
		public int is_solo;
	}

	public class StageQuestShowReceiveData
	{
		public StageQuestInfo stage_quest = new StageQuestInfo();
		public StageQuestClearNotificationInfo[] stage_clear;
		public int[] new_clear_stage;
	}
}
