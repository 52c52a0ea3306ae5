/*
 * Loads npc_ai.csv into a list of NPC AI rules, each with an enemy type, a situation, situation
 * parameters, a skill-selection kind and per-job priorities. Parameter cells are decoded according
 * to the rule that NpcAISituationParamRuleContainer holds for the row's situation, so that
 * container's data needs to be available before this file loads. A situation with no rule stops
 * the whole load. getSituationParam turns each raw cell into a long: a plain number, an enum
 * value, or 0.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Priority columns of an NPC AI row, one per job in JOB_TYPE order (slot 0 is the unset job).
/// </summary>
public enum NPC_AI_SITUATION_PRIORITY_TYPE
{
	NULL,
	MERCENARY,
	MILLIONAIRE,
	THIEF,
	SINGER,
	MAX,
}

[Serializable]
public class NpcAICsvData
{
	public int               id;
	public ENEMY_TYPE        enemy_type;
	public NPC_AI_SITUATION  situation;
	public NPC_AI_SELECT_SKILL select_skill;
	public long[]              situation_param = new long[Const.NPC_AI_SITUATION_PARAM_MAX];
	/// <summary>
	/// Indexed by NPC_AI_SITUATION_PRIORITY_TYPE. Slot 0 is never read from the CSV and stays 0.
	/// </summary>
	public int[]			   priority        = new int[(int)NPC_AI_SITUATION_PRIORITY_TYPE.MAX];
}

public class NpcAIDataContainer : DataContainerBase<NpcAIDataContainer>
{
	private List<NpcAICsvData> m_ai_datacontainer = new List<NpcAICsvData>();

	//======================================================================
	// Constants
	//======================================================================
	private static readonly string NPC_AI_DATA_CSV_FILE_PATH = "Container/npc_ai/npc_ai.csv";
	//======================================================================

	public List<NpcAICsvData> npc_ai_datacontainer { get { return m_ai_datacontainer; } }

	//----------------------------------------------------------------------
	public override void clear()
	{
		m_ai_datacontainer.Clear();
		base.clear();
	}

	//----------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NPC_AI_DATA_CSV_FILE_PATH);
	}

	//----------------------------------------------------------------------
	protected override bool loadCsvData(string fileName, string path)
	{
		CSV csv = new CSV();
		if (!csv.setData(fileName, ','))
		{
			Dbg.LogWarning("not found npc ai csv data!! file_path=" + NPC_AI_DATA_CSV_FILE_PATH);
			return false;
		}
		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();

			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{
				NpcAICsvData container = new NpcAICsvData();
				int id = Global.parseInt(sz_row);

				container.id = id;
				container.enemy_type = csv.popEnum<ENEMY_TYPE>(ENEMY_TYPE.MOB);
				container.situation = csv.popEnum<NPC_AI_SITUATION>(NPC_AI_SITUATION.SELF_HP_DOWN);
				NpcAISituationParamRuleCsvData situation_param_rule_data = TSingleton<NpcAISituationParamRuleContainer>.Instance.getNpcAiSituationParamRuleCsvData(container.situation);
				if (situation_param_rule_data == null)
				{
					Dbg.LogWarning(string.Format("not found npc ai situation param data situation={0}", container.situation));
					// Returns in the middle of the file, so rows parsed before the failing row
					// stay in the list and later rows are never read.
					return false;
				}

				// Each of the Const.NPC_AI_SITUATION_PARAM_MAX cells is read as text first,
				// because its meaning depends on the rule's param kind at the same index.
				for (int index = 0; index < Const.NPC_AI_SITUATION_PARAM_MAX; index++)
				{
					string value = csv.popString();
					container.situation_param[index] = getSituationParam(situation_param_rule_data, value, index);
				}
				container.select_skill = csv.popEnum<NPC_AI_SELECT_SKILL>(NPC_AI_SELECT_SKILL.NULL);

				// With NULL skipped, the CSV holds MAX-1 priority columns: MERCENARY, MILLIONAIRE,
				// THIEF and SINGER, in that order.
				for (int index = 0; index < (int)NPC_AI_SITUATION_PRIORITY_TYPE.MAX; index++)
				{
					if (index == 0)
					{
						// 使ってないので飛ばす
						continue;
					}

					container.priority[index] = csv.popInt();
				}

				m_ai_datacontainer.Add(container);
			}
			csv.nextLine();
		} // while

		return true;
	}

	protected long getSituationParam(NpcAISituationParamRuleCsvData npcAISiruationParamRuleCsvData, string value, int index)
	{
		if (npcAISiruationParamRuleCsvData == null)
		{
			// 必要なものがない時は0で
			return 0;
		}

		// The rule's kind at this index picks the decoding. VALUE parses a number and maps an
		// empty cell to 0. The enum kinds convert a name to its integer. NULL or any other kind
		// yields 0 without looking at the text.
		switch (npcAISiruationParamRuleCsvData.param[index])
		{
			case NPC_AI_SITUATION_PARAM.NULL:
				return 0;
			case NPC_AI_SITUATION_PARAM.VALUE:
				if (value.CompareTo("") != 0)
				{
					return Global.parseLong(value);
				}
				else
				{
					return 0;
				}
			case NPC_AI_SITUATION_PARAM.SKILL_PHYSICS_TYPE:
				return Global.parseEnum2Int<SKILL_PHYSICS_TYPE>(value);
			case NPC_AI_SITUATION_PARAM.SKILL_ROLE_KIND_BUFF:
				return Global.parseEnum2Int<SKILL_ROLE_KIND_BUFF>(value);
			case NPC_AI_SITUATION_PARAM.SKILL_ROLE_KIND_DEBUFF:
				return Global.parseEnum2Int<SKILL_ROLE_KIND_DEBUFF>(value);
			default:
				return 0;
		}
	}
}
