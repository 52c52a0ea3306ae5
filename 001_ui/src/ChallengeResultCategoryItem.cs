/*
 * Fills one row of a challenge result list from a proto.ChallengeCondition: a localized condition
 * name, the condition's numeric parameter, an optional unit, and a check icon when the condition
 * succeeded. The CHALLENGE_TYPE is looked up twice in StrTable.MAIN_ID.RESULT, in group 200 for
 * the name and in group 201 for the unit. Awake must run before SetParam, because SetParam's
 * layout step reuses the parameter label position that Awake records.
 */
using UnityEngine;

public class ChallengeResultCategoryItem : INSMonoBehaviour
{
	[SerializeField]
	private GameObject checkIcon = null;
	[SerializeField]
	private UILabel categoryName = null;
	[SerializeField]
	private UILabel categoryParam = null;
	[SerializeField]
	private UILabel categoryParamUnit = null;
	/// <summary>
	/// Parameter label position as laid out in the prefab, captured in Awake so a row that
	/// previously had no unit can be put back when a later condition has one.
	/// </summary>
	private Vector3 categoryParamDefPos = new Vector3();

	void Awake() {
		categoryParamDefPos = categoryParam.transform.localPosition;
	}

	public void SetParam( proto.ChallengeCondition _condition )
	{
		// 項目名設定
		categoryName.text = getConditionTypeName( ( CHALLENGE_TYPE )_condition.type );

		// パラメータ設定
		categoryParam.text = _condition.param.ToString();

		// Types with no unit entry return string.Empty. For example, STATUS_PARAM_OVER has a name
		// (200, 4) but no unit, so its parameter is shown without one.
		string unit = getConditionTypeParamUnit( ( CHALLENGE_TYPE )_condition.type );
		categoryParamUnit.text = unit;

		// パラメータの表示位置調整
		categoryParamUnit.gameObject.SetActive( unit != string.Empty );
		// With a unit, the parameter goes back to its default spot. Without one, the unit label is
		// hidden and the parameter's x is set to the unit label's x plus its width, so the number
		// takes over the unit's place; y and z stay as they are.
		if( unit != string.Empty )
		{
			categoryParam.transform.localPosition = categoryParamDefPos;
		}
		else
		{
			Vector3 unitPos = categoryParamUnit.transform.localPosition;
			Vector3 paramPos = categoryParam.transform.localPosition;
			paramPos.x = unitPos.x + categoryParamUnit.width;
			categoryParam.transform.localPosition = paramPos;
		}

		// 成功状況
		checkIcon.SetActive( _condition.is_success != 0 );
	}

	private string getConditionTypeName( CHALLENGE_TYPE type )
	{
		// Several paired WITHIN/OVER types share one name string, because the same entry (for
		// example, 200, 2 for card use counts) serves both directions of the condition.
		switch( type )
		{
			// ターン数
			case CHALLENGE_TYPE.CLEAR_TURN_WITHIN:
			case CHALLENGE_TYPE.CLEAR_TURN_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 0 );

			// ダメージ
			case CHALLENGE_TYPE.TOTAL_DAMAGE_OVER:
			case CHALLENGE_TYPE.TOTAL_COVER_DAMAGE:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 1 );

			// カード使用
			case CHALLENGE_TYPE.CARD_USE_COUNT_WITHIN:
			case CHALLENGE_TYPE.CARD_USE_COUNT_OVER:
			case CHALLENGE_TYPE.OTHER_CARD_USE_COUNT_WITHIN:
			case CHALLENGE_TYPE.OTHER_CARD_USE_COUNT_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 2 );

			case CHALLENGE_TYPE.CARD_USE_KIND_WITHIN:
			case CHALLENGE_TYPE.CARD_USE_KIND_OVER:
			case CHALLENGE_TYPE.OTHER_CARD_USE_KIND_WITHIN:
			case CHALLENGE_TYPE.OTHER_CARD_USE_KIND_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 3 );

			// ステータス
			case CHALLENGE_TYPE.STATUS_PARAM_OVER:
			case CHALLENGE_TYPE.STATUS_PARAM_WITHIN:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 4 );

			// 連鎖
			case CHALLENGE_TYPE.CHAIN_NUM_WITHIN:
			case CHALLENGE_TYPE.CHAIN_NUM_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 5 );

			// スキル使用回数
			case CHALLENGE_TYPE.SKILL_USE_LIMIT:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 6 );

			// ゲームオーバー回数
			case CHALLENGE_TYPE.DEFEAT_COUNT_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 7 );

			// チャレンジバトルリトライ回数
			case CHALLENGE_TYPE.CONTINUE_COUNT_WITHIN:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 8 );

			// 最大ダメージ
			case CHALLENGE_TYPE.BEST_DAMAGE_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 9 );

			// 死亡回数
			case CHALLENGE_TYPE.DEAD_COUNT_WITHIN:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 200, 10 );

		}

		// Types not listed here get an empty name rather than an error.
		return string.Empty;
	}

	private string getConditionTypeParamUnit( CHALLENGE_TYPE type )
	{
		// Unit groups differ from name groups: BEST_DAMAGE_OVER has its own name (200, 9) but
		// shares the damage unit (201, 1), and the various count conditions all share the count
		// unit (201, 2).
		switch( type )
		{
			// ターン数
			case CHALLENGE_TYPE.CLEAR_TURN_WITHIN:
			case CHALLENGE_TYPE.CLEAR_TURN_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 201, 0 );

				// ダメージ
			case CHALLENGE_TYPE.TOTAL_DAMAGE_OVER:
			case CHALLENGE_TYPE.TOTAL_COVER_DAMAGE:
			case CHALLENGE_TYPE.BEST_DAMAGE_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 201, 1 );

				// 回数
			case CHALLENGE_TYPE.CARD_USE_COUNT_WITHIN:
			case CHALLENGE_TYPE.CARD_USE_COUNT_OVER:
			case CHALLENGE_TYPE.OTHER_CARD_USE_COUNT_WITHIN:
			case CHALLENGE_TYPE.OTHER_CARD_USE_COUNT_OVER:
			case CHALLENGE_TYPE.SKILL_USE_LIMIT:
			case CHALLENGE_TYPE.DEFEAT_COUNT_OVER:
			case CHALLENGE_TYPE.CONTINUE_COUNT_WITHIN:
			case CHALLENGE_TYPE.DEAD_COUNT_WITHIN:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 201, 2 );

			case CHALLENGE_TYPE.CARD_USE_KIND_WITHIN:
			case CHALLENGE_TYPE.CARD_USE_KIND_OVER:
			case CHALLENGE_TYPE.OTHER_CARD_USE_KIND_WITHIN:
			case CHALLENGE_TYPE.OTHER_CARD_USE_KIND_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 201, 3 );

				// 連鎖
			case CHALLENGE_TYPE.CHAIN_NUM_WITHIN:
			case CHALLENGE_TYPE.CHAIN_NUM_OVER:
				return StrTable.getString( StrTable.MAIN_ID.RESULT, 201, 4 );
		}

		return string.Empty;
	}
}
