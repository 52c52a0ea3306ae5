/*
 * Turns the NPC AI situation rule table into rule records keyed by situation and returns them by
 * key. prevLoadCsvData supplies the table path to the base class, and loadCsvData parses the text
 * it is given.
 */
using UnityEngine;

public class NpcAISituationParamRuleContainer : DataContainerBase<NpcAISituationParamRuleContainer, NPC_AI_SITUATION, NpcAISituationParamRuleCsvData>
{
	private static readonly string NPC_AI_SITUATION_PARAM_RULE_DATA_CSV_FILE_PATH = "Container/npc_ai/npc_ai_situation_param_rule.csv";

	public NpcAISituationParamRuleCsvData getNpcAiSituationParamRuleCsvData(NPC_AI_SITUATION in_idx)
	{
		// Returns null when no row was loaded for the situation.
		if(m_datacontainer.ContainsKey(in_idx))return m_datacontainer[in_idx];
		return null;
	}

	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NPC_AI_SITUATION_PARAM_RULE_DATA_CSV_FILE_PATH);
	}

	protected override bool loadCsvData(string csvdata, string more_data)
	{
		CSV _csv = new CSV();
		if(!_csv.setData(csvdata, ','))
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + NPC_AI_SITUATION_PARAM_RULE_DATA_CSV_FILE_PATH);
			return false;
		}

		while(!_csv.isLineEnd())
		{
			string data = _csv.popString();

			//コメント
			if(data.CompareTo(string.Empty) != 0 && data[0] != '#')
			{
				NpcAISituationParamRuleCsvData _data = new NpcAISituationParamRuleCsvData();
				// A first cell that does not parse as a situation name is stored under
				// SELF_HP_DOWN.
				NPC_AI_SITUATION _case_pattern = Global.parseEnum<NPC_AI_SITUATION>(data, NPC_AI_SITUATION.SELF_HP_DOWN);
				_data.situation = _case_pattern;
				// Reads exactly NPC_AI_SITUATION_PARAM_MAX further cells, passing NULL as the
				// default to popEnum.
				for(int i = 0; i < Const.NPC_AI_SITUATION_PARAM_MAX; ++i)
				{
					_data.param[i] = _csv.popEnum<NPC_AI_SITUATION_PARAM>(NPC_AI_SITUATION_PARAM.NULL);
				}
				m_datacontainer.Add(_case_pattern, _data);
			}

			_csv.nextLine();
		}

		return true;
	}
}
