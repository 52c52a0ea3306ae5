using UnityEngine;

/// <summary>
/// Values are implicit and consecutive from zero, so inserting a rule mid-list shifts every later
/// value and any stored or server-supplied number.
/// </summary>
public enum ENEMY_AI_TARGET_SELECT_RULE
{
    RANDOM = 0,				// ランダム
	HIGH_MAX_HP_USER,		// 最大HPの高いユーザー
	LOW_MAX_HP_USER,		// 最大HPの低いユーザー
	HIGH_HP_USER,			// HPの高いユーザー
	LOW_HP_USER,			// HPの低いユーザー
	HIGH_ATK_USER,			// 攻撃力の高いユーザー
	LOW_ATK_USER,			// 攻撃力の低いユーザー
	HIGH_INT_USER,			// 知能の高いユーザー
	LOW_INT_USER,			// 知能の低いユーザー
	HIGH_MND_USER,			// 精神力の高いユーザー
	LOW_MND_USER,			// 精神力の低いユーザー
	HIGH_DEF_USER,			// 防御力の高いユーザー
	LOW_DEF_USER,			// 防御力の低いユーザー
	HIGH_MDEF_USER,			// 魔法防御力の高いユーザー
	LOW_MDEF_USER,			// 魔法防御力の低いユーザー

	/// <summary>
	/// Always last, so it equals the count of rules (15); keep new rules above it.
	/// </summary>
	sizeof_ENEMY_AI_TARGET_SELECT_RULE
}

public enum ENEMY_TARGET
{
	/// <summary>
	/// Zero is the default for an unset field, which is why it doubles as the not-set case.
	/// </summary>
	NULL					= 0,	// 未設定(行動失敗=棄権位置にする)
	RANDOM					,		// ランダム
	DAMAGE_MIN_SELF			,		// 被ダメージ最低(自分の選んだ)
	DAMAGE_MAX_SELF			,		// 被ダメージ最大(自分の選んだ)
	DAMAGE_MIN_ALL			,		// 被ダメージ最低(全員)
	DAMAGE_MAX_ALL			,		// 被ダメージ最大(全員)
	DAMAGE_MIN_ENEMY1		,		// 被ダメージ最低(敵1)
	DAMAGE_MAX_ENEMY1		,		// 被ダメージ最大(敵1)
	DAMAGE_MIN_ENEMY2		,		// 被ダメージ最低(敵2)
	DAMAGE_MAX_ENEMY2		,		// 被ダメージ最大(敵2)
	DAMAGE_MIN_ENEMY3		,		// 被ダメージ最低(敵3)
	DAMAGE_MAX_ENEMY3		,		// 被ダメージ最大(敵3)
	DAMAGE_MIN_ENEMY4		,		// 被ダメージ最低(敵4)
	DAMAGE_MAX_ENEMY4		,		// 被ダメージ最大(敵4)

	/// <summary>
	/// Count sentinel (14 here); new targets must go above it.
	/// </summary>
	sizeof_ENEMY_TARGET		,
}

public enum ENEMY_TRANCE_GAUGE_STATE
{
	NONE			,
	NORMAL			,
	TRANCE			,
	OVER_HEAT		,

	sizeof_ENEMY_TRANCE_GAUGE_STATE
}

public enum ENEMY_TRIGGER_TYPE
{
	AI				= 0,
	AWAKE,
}
