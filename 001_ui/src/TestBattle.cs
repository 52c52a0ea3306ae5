/*
 * Drives a one-on-one battle through the native battle plugin and reads back its text results.
 * ExecBattle sets up one user and one enemy with a generated skill, starts the battle and then
 * runs the phases turn by turn. The string returned by each plugin call goes through
 * parse_result_cmd, which updates the tracked hands, the damage map and the end flag. The loop
 * ends on a negative result code, on an end command, or after 100 turns.
 */
using System;
using System.Collections.Generic;

using battle;

public class TestBattle
{
    public TestBattle(){}

    /// <summary>
    /// END or STORY_END sets this to 1, and ExecBattle's loop checks it. Nothing here resets it, so
    /// one instance runs one battle.
    /// </summary>
    private int battle_end_ = 0;

    /// <summary>
    /// Holds one hand per member slot, indexed by member number minus one. CARD_DEAL fills the
    /// slots and CARD_PLAY empties them one at a time.
    /// </summary>
    private HandData[] member_hand_ = new HandData[Const.TEAMBATTLE_ROOM_MEMBER_MAX];

	static int READ_BUFFER = 1000;
	static int WRITE_BUFFER = 1000;
	/// <summary>
	/// This map is static, so every instance shares it. DMG writes only to members that are already
	/// keys.
	/// </summary>
	static Dictionary<BATTLE5_MEMBER_TYPE,int> dmgMap = new Dictionary<BATTLE5_MEMBER_TYPE, int>();

	/// <summary>
	/// Each line of the plugin output is one comma-separated command, and its first field names a
	/// BATTLE5_RESULT_CMD. The method returns 0, or the code from the first ERR line, which stops
	/// parsing at once.
	/// </summary>
	public int parse_result_cmd(string func_name, IntPtr ptr)
	{
		int ret = 0;

		string result_cmd = BattlePlugin.ConvertIntPtr2String(ptr);
        
		UnityEngine.Debug.Log(func_name + " : \n" + result_cmd);

		foreach (string cmdstr in result_cmd.Split('\n'))
		{
            if (cmdstr.Length <= 0){ continue; }

			// Lines that start with a NUL character are skipped.
			if (cmdstr[0] == 0){ continue; }

			string[] cmds = cmdstr.Split(',');
			if(cmds.Length <= 0){ return -1; }
			
			// コマンドを変換
			BATTLE5_RESULT_CMD cmd = (BATTLE5_RESULT_CMD)Enum.Parse(typeof(BATTLE5_RESULT_CMD), cmds[0]);
			// Enum.Parse throws ArgumentException for a first field it does not recognise, and
			// Int32.Parse throws on fields that are not numeric. Either way, a malformed line ends
			// the call with an exception rather than a return code.
			switch(cmd)
			{
				// ERR returns at once, so later lines in the same output are not processed.
				case BATTLE5_RESULT_CMD.ERR:
				{
					ret = Int32.Parse(cmds[1]);
					UnityEngine.Debug.Log("ERR " +ret);
					return ret;
				}
				case BATTLE5_RESULT_CMD.TURN: 
				{
					int ative_flag = Int32.Parse(cmds[1]);
					int side = Int32.Parse(cmds[2]);
		
					UnityEngine.Debug.Log("TURN " + ative_flag + " SIDE " + side);
				}
					break;
				case BATTLE5_RESULT_CMD.END:
				{
					int result = Int32.Parse(cmds[1]);

					battle_end_ = 1;

					UnityEngine.Debug.Log("END " + result);
				}
					break;
				case BATTLE5_RESULT_CMD.STORY_END:
				{
					battle_end_ = 1;
					UnityEngine.Debug.Log("STORY END");
				}
					break;
				// The member number in field 1 is one-based, so 1 maps to member_hand_[0]. The
				// dealt card goes into the first NONE slot; if no slot within
				// BATTLE5_CARD_HAND_MAX is NONE, the card is dropped.
				case BATTLE5_RESULT_CMD.CARD_DEAL:
					// 対象メンバーの配るカードを追加
					int member_no_deal = (Int32.Parse(cmds[1]) - 1);
					// 現在のカード
					BATTLE5_CARD_TYPE[] hands = {member_hand_[member_no_deal].hand_card0, member_hand_[member_no_deal].hand_card1, member_hand_[member_no_deal].hand_card2, member_hand_[member_no_deal].hand_card3, member_hand_[member_no_deal].hand_card4};
					for (int card_no = 0; card_no < Const.BATTLE5_CARD_HAND_MAX; card_no++)
					{
						if (hands[card_no] == BATTLE5_CARD_TYPE.NONE)
						{
							BATTLE5_CARD_TYPE num = (BATTLE5_CARD_TYPE)(Int32.Parse(cmds[2]));
							hands[card_no] = num;
							break;
						}
					}
					// The five card fields are copied into a local array so the loop can index
					// them, and are written back here.
					member_hand_[member_no_deal].hand_card0 = hands[0];
					member_hand_[member_no_deal].hand_card1 = hands[1];
					member_hand_[member_no_deal].hand_card2 = hands[2];
					member_hand_[member_no_deal].hand_card3 = hands[3];
					member_hand_[member_no_deal].hand_card4 = hands[4];
					break;
				// Only the first slot holding the played card type is emptied. A type that is not
				// in the hand changes nothing.
				case BATTLE5_RESULT_CMD.CARD_PLAY:
				{
					// 対象メンバーカードをNONEに
					int member_no_play = (Int32.Parse(cmds[1]) - 1);
					BATTLE5_CARD_TYPE card_play = (BATTLE5_CARD_TYPE)(Int32.Parse(cmds[2]));
					// 現在のカード
					BATTLE5_CARD_TYPE[] now_hand = {member_hand_[member_no_play].hand_card0, member_hand_[member_no_play].hand_card1, member_hand_[member_no_play].hand_card2, member_hand_[member_no_play].hand_card3, member_hand_[member_no_play].hand_card4};
					for (int card_no = 0; card_no < Const.BATTLE5_CARD_HAND_MAX; card_no++)
					{
						if (now_hand[card_no] == card_play)
						{
							now_hand[card_no] = BATTLE5_CARD_TYPE.NONE;
							break;
						}
					}
					member_hand_[member_no_play].hand_card0 = now_hand[0];
					member_hand_[member_no_play].hand_card1 = now_hand[1];
					member_hand_[member_no_play].hand_card2 = now_hand[2];
					member_hand_[member_no_play].hand_card3 = now_hand[3];
					member_hand_[member_no_play].hand_card4 = now_hand[4];
				}
					break;
				// Field 1 is the member type and field 3 is the stored value; field 2 is not read.
				// The entry is overwritten, not added to.
				case BATTLE5_RESULT_CMD.DMG:
				{
					BATTLE5_MEMBER_TYPE member = (BATTLE5_MEMBER_TYPE)(Int32.Parse(cmds[1]));
					if (dmgMap.ContainsKey(member))
					{
						dmgMap[member] = Int32.Parse(cmds[3]);
					}
					
					break;
				}
				// These commands are recognised but change no state.
				case BATTLE5_RESULT_CMD.HEAL:
					break;
				case BATTLE5_RESULT_CMD.BUFF:
					break;
				case BATTLE5_RESULT_CMD.PARTS_BREAK:
					break;
				case BATTLE5_RESULT_CMD.ENEMY_BREAK:
					break;
				case BATTLE5_RESULT_CMD.SKILL:
					break;
				case BATTLE5_RESULT_CMD.SKILL_REVIVE:
					break;
			}
		}

		return ret;
	}

    /// <summary>
    /// Builds an attack skill. Enemy targets get power 100 percent and attr_bit 63, which is bits 0
    /// to 5. Any other target gets power 0, priority 71, a selectable role target and attr_bit
    /// 1022, which is bits 1 to 9. Both cases use penetration 1000 and one hit, and lv is set last.
    /// </summary>
    public SkillData GetSkillData(int skillid, int lv, SKILL_TARGET target)
	{
		SkillData sd = new SkillData();
		sd.skill_base.skillid = skillid;

		switch (target)
		{
			case SKILL_TARGET.ENEMY_ONE:
			case SKILL_TARGET.ENEMY_ALL:
			{
				// 敵スキル用
				sd.skill_base.type = SKILL_TYPE.NORMAL;
				sd.skill_base.kind = SKILL_KIND.ATTACK;
				sd.skill_base.attr = ATTR.FIRE;
				sd.skill_base.priority_pve = 1;
				sd.skill_base.target = target;
				sd.skill_base.extend0.role0.target_rule.attr_bit = 1 << 0 | 1 << 1 | 1 << 2 | 1 << 3 | 1 << 4 | 1 << 5;

				sd.skill_base.extend0.role0.role = SKILL_ROLE.ATTACK_AA;		// 威力
				sd.skill_base.extend0.role0.role_param0 = 100;							// 威力%
				sd.skill_base.extend0.role0.role_param1 = 0;							// n発
				sd.skill_base.extend0.role0.role_param2 = 1000;							// 貫通
				sd.skill_base.extend0.role0.role_param3 = 0;							// 乱数
				sd.skill_base.extend0.role0.role_param4 = 1;							// HIT
		
				break;
			}

			default:
			{
				sd.skill_base.type = SKILL_TYPE.NORMAL;
				sd.skill_base.kind = SKILL_KIND.ATTACK;
				sd.skill_base.attr = ATTR.FIRE;
				sd.skill_base.job_type = JOB_TYPE.NULL;
				sd.skill_base.physics_type = SKILL_PHYSICS_TYPE.PHYSICS;
				sd.skill_base.priority_pve = 71;

				sd.skill_base.hate_rate = 0;
				sd.skill_base.target = target;
				// ATTACK攻撃
				sd.skill_base.extend0.role0.role = SKILL_ROLE.ATTACK_AA;
				sd.skill_base.extend0.role0.role_target = SKILL_ROLE_TARGET.SELECT;
				sd.skill_base.extend0.role0.target_rule.is_ignore_self = false;
				sd.skill_base.extend0.role0.target_rule.attr_bit = 1 << 1 | 1 << 2 | 1 << 3 | 1 << 4 | 1 << 5 | 1 << 6 | 1 << 7 | 1 << 8 | 1 << 9;		// 敵属性

				sd.skill_base.extend0.role0.role_param0 = 0;							// 威力%
				sd.skill_base.extend0.role0.role_param1 = 0;							// n発
				sd.skill_base.extend0.role0.role_param2 = 1000;							// 貫通
				sd.skill_base.extend0.role0.role_param3 = 0;							// 乱数
				sd.skill_base.extend0.role0.role_param4 = 1;							// HIT
				sd.skill_base.extend0.role0.role_param5 = 3;							// slideid
			}
				break;
		}

		sd.lv = lv;

		return sd;
	}
    /// <summary>
    /// Wraps the skill with fixed AI settings: priority 9, hate-or-random targeting, a rate of 100
    /// with up to 10 uses, and turn0 through turn9 all set to 1.
    /// </summary>
    public EnemySkillData GetEnemySkillData(SkillData sd)
	{
		EnemySkillData es = new EnemySkillData();
		es.skill = sd;

		es.priority = 9;
		es.target_type = ENEMY_AI_TARGET.HATE1_OR_RANDOM;
		es.consume_action_num = 1;
		es.exec_max = 10;
		es.exec_rate = 100;
		es.is_rate_failed_add_flag = 0;
		es.order.party = ENEMY_AI_ORDER_PARTY.NULL;
		es.order.hp_low = 0;
		es.order.hp_high = 0;
		es.order.turn0 = 1;
		es.order.turn1 = 1;
		es.order.turn2 = 1;
		es.order.turn3 = 1;
		es.order.turn4 = 1;
		es.order.turn5 = 1;
		es.order.turn6 = 1;
		es.order.turn7 = 1;
		es.order.turn8 = 1;
		es.order.turn9 = 1;
		es.order.trigger = ENEMY_AI_ORDER_TRIGGER.NULL;
		es.order.trigger_param0 = 0;
		es.order.trigger_param1 = 0;
		es.order.trigger_param2 = 0;

		return es;
	}

	/// <summary>
	/// Returns a negative ERR code, 1 when the battle ended, or 0 if 100 turns passed without an
	/// end.
	/// </summary>
	public int ExecBattle()
	{
		// One user member against one enemy with the enemy skill above, turn by turn until END.
		BattleDllImport dll = new BattleDllImport();
		dll.ApiInit(Const.TEAMBATTLE_ROOM_MEMBER_MAX, 0, BATTLE5_MODE.EXPLORE);
		UserSetData user = new UserSetData();
		user.user.userid = 1;
		user.user.hp = user.user.hp_max = 1000;
		user.user.atkp = 300;
		parse_result_cmd("UserSet", dll.UserSet(BATTLE5_MEMBER_TYPE.USER1, ref user));
		EnemyData enemy = new EnemyData();
		enemy.enemyid = 1;
		enemy.hp = enemy.hp_max = 1500;
		enemy.atkp = 100;
		parse_result_cmd("EnemySet", dll.EnemySet(BATTLE5_MEMBER_TYPE.ENEMY1, ref enemy));
		EnemySkillData enemy_skill = GetEnemySkillData(GetSkillData(1, 1, SKILL_TARGET.ENEMY_ONE));
		parse_result_cmd("EnemySkillSet", dll.EnemySkillSet(BATTLE5_MEMBER_TYPE.ENEMY1, (BATTLE5_ENEMY_SKILL_TYPE)0, ref enemy_skill));
		// These entries are seeded before Start so that DMG results for these two members are
		// recorded. DMG lines for any other member are ignored.
		dmgMap[BATTLE5_MEMBER_TYPE.USER1] = 0;
		dmgMap[BATTLE5_MEMBER_TYPE.ENEMY1] = 0;
		int ret = parse_result_cmd("Start", dll.Start(ENEMY_TYPE.MOB));
		// Only the Start result and each UserPhase result update ret. The other phase results are
		// parsed for their side effects, so an END from any of them stops the next iteration.
		for (int turn = 0; ret >= 0 && battle_end_ == 0 && turn < 100; turn++)
		{
			ret = parse_result_cmd("UserPhase", dll.UserPhase());
			CardPlayData play = new CardPlayData();
			// Plays whatever card CARD_DEAL put in the first slot of the first member's hand,
			// aimed at ENEMY1.
			play.card_type0 = member_hand_[0].hand_card0;
			play.target0 = BATTLE5_MEMBER_TYPE.ENEMY1;
			parse_result_cmd("UserCardPlay", dll.UserCardPlay(BATTLE5_MEMBER_TYPE.USER1, ref play));
			parse_result_cmd("UserAttack", dll.UserAttack());
			// Skips the enemy and turn phases once the user's attack has ended the battle.
			if (battle_end_ != 0) { break; }
			parse_result_cmd("EnemyPhase", dll.EnemyPhase());
			parse_result_cmd("TurnPhase", dll.TurnPhase());
		}
		dll.ApiFinal();
		return ret < 0 ? ret : battle_end_;
	}

	/// <summary>
	/// This entry point is also called from TestBattleRun.Start.
	/// </summary>
	public static void Main()
	{
		new TestBattle().ExecBattle();
	}
}
