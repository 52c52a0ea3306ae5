/*
 * Sends a tower id; the reply lists win, lose, rank and floor entries, the current and last battle
 * floors, current and max lose counts, and an all clear text.
 */
namespace proto
{
	public class TowerQuestShowSendData
	{
		public int towerid;
	}

	public class TowerQuestShowReceiveData
	{
		public TowerQuestWinInfo[] win;
		public TowerQuestLoseInfo[] lose;
		public int floor;
		public int last_battle_floor;
		public int lose_count_now;
		public int lose_count_max;
		public TowerQuestRankInfo[] ranks;
		public TowerQuestFloorInfo[] floors;
		public string all_clear_text;
	}
}
