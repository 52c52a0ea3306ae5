/*
 * Declares only a send type: progress, clear flag, input commands, enemy_dead_bit ints and a boss
 * id.
 */
namespace proto
{
	public class TeamBattleSoloEndSendData
	{
		public int progress;

		public sbyte is_clear;

		public string[] input_cmd;

		public int[] enemy_dead_bit;

		public int bossid;
	}
}
