/*
 * Represents one battle result command as a command kind plus an array of long arguments, which
 * can be read by long or int index, and reports whether its kind counts as a combo.
 */
namespace battle {
	public class ResultCmd {
		public BATTLE5_RESULT_CMD cmd;

		public long[] args;

		public long this[long index] {
			get {
				return this.args[index];
			}
		}

		/// <summary>
		/// Narrows the stored long to int with an explicit cast, so values outside the int range do
		/// not come back unchanged.
		/// </summary>
		public int this[int index] {
			get {
				return (int)this.args[index];
			}
		}
		
		public int Length {
			get {
				return this.args.Length;
			}
		}
		
		/// <summary>
		/// True only when BattleDefs classes the kind as a partition and the kind is also one of
		/// the listed kinds; failing either check gives false.
		/// </summary>
		public bool isCombo() {
			return BattleDefs.isResultCmdPartition(this.cmd) && (BATTLE5_RESULT_CMD.SKILL == this.cmd || BATTLE5_RESULT_CMD.CARD_SKILL == this.cmd || BATTLE5_RESULT_CMD.BUFF_EFFECT == this.cmd || BATTLE5_RESULT_CMD.FIELD_SKILL == this.cmd || BATTLE5_RESULT_CMD.SPHR_SKILL == this.cmd || BATTLE5_RESULT_CMD.GIMMICK_SKILL == this.cmd || BATTLE5_RESULT_CMD.HOLD_SKILL == this.cmd || BATTLE5_RESULT_CMD.CHARM == this.cmd || BATTLE5_RESULT_CMD.STAN == this.cmd || BATTLE5_RESULT_CMD.WAIT_AND_SEE == this.cmd || BATTLE5_RESULT_CMD.ENABLE_TARGET == this.cmd || BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE_EFFECT == this.cmd || BATTLE5_RESULT_CMD.BURST_SKILL == this.cmd);
		}
	}
}
