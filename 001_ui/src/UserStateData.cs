/// <summary>
/// Values are implicit from 0, so inserting or reordering an entry renumbers every entry after it.
/// </summary>
public enum NPC_AI_SITUATION
{
	SELF_HP_DOWN,									// 自分自身のhpがdown
	SELF_HP_DOWN_PER,								// 自分自身のhpが指定％減少
	OTHER_MEMBER_HP_DOWN,							// 別のメンバーのhpがdown
	OTHER_MEMBER_HP_DOWN_PER,						// 別のメンバーのhpが指定％減少
	MULTI_MEMBER_HP_DOWN,							// 複数メンバーのhpがdown
	MULTI_MEMBER_HP_DOWN_PER,						// 複数メンバーのhpが指定％減少
	ENEMY_HP_DOWN,									// 敵対象のhpがdown
	ENEMY_HP_DOWN_PER,								// 敵対象のhpが指定％減少
	TURN,											// ターン経過数
	ANYTIME,										// 常時
	SELECT_SKILL_ROLE_ATTACK,						// スキルを選択時、スキルの役割が攻撃
	SELECT_SKILL_HATE_RATE_OVER,					// スキルを選択時、スキルの攻撃倍率指定％以上
	SELF_HATE_RANK_OVER,							// 自身の敵対ランクが上位
	SELF_HATE_RANK_UNDER,							// 自身の敵対ランクが下位
	SELF_BUFF,										// 自身にバフが付与
	OTHER_MEMBER_BUFF,								// シングルメンバーにバフが付与
	MULTI_MEMBER_MEMBER_BUFF,						// マルチメンバーにバフが付与
	SELF_DEBUFF,									// 自身にデバフが付与
	OTHER_MEMBER_DEBUFF,							// シングルメンバーにデバフが付与
	MULTI_MEMBER_MEMBER_DEBUFF,						// マルチメンバーにデバフが付与

	/// <summary>
	/// Count of situations (20 here); keep it last so it stays equal to the number of entries.
	/// </summary>
	sizeof_NPC_AI_SITUATION
}

/// <summary>
/// Has no count entry; NULL is 0, so it is the default.
/// </summary>
public enum NPC_AI_SITUATION_PARAM
{
	NULL,
	VALUE,
	SKILL_PHYSICS_TYPE,
	SKILL_ROLE_KIND_BUFF,
	SKILL_ROLE_KIND_DEBUFF,
}
