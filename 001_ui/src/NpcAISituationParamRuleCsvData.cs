/*
 * Per situation, the kind of each parameter column, used to decode npc_ai.csv cells.
 */
using System;

[Serializable]
public class NpcAISituationParamRuleCsvData
{
	public  NPC_AI_SITUATION	  situation;
	public  NPC_AI_SITUATION_PARAM[] param = new NPC_AI_SITUATION_PARAM[Const.NPC_AI_SITUATION_PARAM_MAX];
}
