/*
 * A serializable rule record pairing a skill role with its PvP rate, value-up flag and parameter
 * kinds.
 */
using UnityEngine;
using System;

[Serializable]
public class SkillRoleParamRuleCsvData
{
    public SKILL_ROLE role;
    public int pvp_rate;
    public int is_role_value_up_use;
    public SKILL_ROLE_PARAM[] param = new SKILL_ROLE_PARAM[Const.SKILL_ROLE_PARAM_MAX];
}
