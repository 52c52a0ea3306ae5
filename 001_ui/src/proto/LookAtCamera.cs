using UnityEngine;

namespace proto
{
public class GachaBoxLineupInfo
{
    public int type;
    public int cardid;
    public int now;
    public int max;
};

public class RankingInfo
{
    public int rank;
    public int userid;
    public int score;
    public string name;
};


public class FameResultRewardInfo
{
    public sbyte arthur_type;
    /// <summary>
    /// The reward object is created with its owner, so result_reward is not null before it is
    /// filled.
    /// </summary>
    public ResultRewardInfo result_reward = new ResultRewardInfo();
}

public class GMToolCampaignGachaLineupCardInfo
{
    public int cardid;
    public int rate;
    public short lv;
    public short fame;
};

public class FameRewardInfo
{
    public int type;					// 報酬の種類
    public int num;					// 数値
    public int reward_typeid;			// 報酬のtypeid

};
public class CardFusionSendData
{
	public long base_uniqid;
	public long[] add_uniqids;
};

public class CardFusionReceiveData
{
	/// <summary>
	/// base_card is created with its owner, but decks is left null until an array is assigned.
	/// </summary>
	public CardInfo base_card = new CardInfo();
	public int gold;
	public int card_num;
	public DeckInfo[] decks;
	public int success_type;
};

public class AppReviewSendData
{
};

public class AppReviewReceiveData
{
	public sbyte is_reviewed;
};

public class ShowPushOptionSendData
{
};

public class ShowPushOptionReceiveData
{
	public PushOption option = new PushOption();
};
}

/// <summary>
/// ボーナスステータスを表示すると楽だと思った
/// </summary>
public class BonusStatusDisplay : INSMonoBehaviour
{
    [SerializeField]
    UILabel m_label_hp;
    [SerializeField]
    UILabel m_label_atk;
    [SerializeField]
    UILabel m_label_int;
    [SerializeField]
    UILabel m_label_mnd;

	/// <summary>
	/// proto.CardInfoからボーナスステータスを指定
	/// </summary>
	public bool SetBonusStatus( proto.CardInfo cardInfo )
	{
		// A null card resets all four labels to "0" through ErrorDisp and returns false, so the
		// panel never keeps stats from an earlier card.
		if ( null == cardInfo )
		{
			ErrorDisp();
			return false;
		}
		// The stored values are shown as they are, with no level or fame calculation, unlike the
		// CardCsvData overloads.
		m_label_hp.text = cardInfo.hp.ToString();
		m_label_atk.text = cardInfo.atkp.ToString();
		m_label_int.text = cardInfo.intp.ToString();
		m_label_mnd.text = cardInfo.mndp.ToString();

		return true;
	}

	/// <summary>
	/// CardCsvDataからボーナスステータスを指定（レベル1固定）
	/// </summary>
	public bool SetBonusStatus( CardCsvData cardData )
	{
		// Passes level 1 and fame level 0, so the same flag check and calculation as the
		// three-argument overload apply.
		return SetBonusStatus( cardData, 1, 0 );
	}

    /// <summary>
    /// ゲームのルールに則ったステータスを表示する
    /// </summary>
	public bool SetBonusStatus( CardCsvData cardData, int level, int fame_level )
	{
		if ( null == cardData )
		{
			// A null card resets all four labels to "0" through ErrorDisp and returns false.
			ErrorDisp();
			return false;
		}

		// When bit 0 of GameMgr.ClBehaviorFlag is set, the level and fame arguments are ignored and the
		// card's initial values are shown as they are; otherwise the battle plugin derives them
		// from level and fame_level.
		if ((TSingleton<GameMgr>.Instance.ClBehaviorFlag & 1L) != 0L)
		{
			// In this branch the level and fame_level arguments have no effect on what is shown.
			m_label_hp.text = cardData.param_init.hp.ToString();
			m_label_atk.text = cardData.param_init.atkp.ToString();
			m_label_int.text = cardData.param_init.intp.ToString();
			m_label_mnd.text = cardData.param_init.mndp.ToString();
		}
		else
		{
			// The result starts as a default value, and CardParamCalc fills it through the ref
			// parameter before the labels read it.
			battle.CardParamCalcResultData result = default(battle.CardParamCalcResultData);
			TSingleton<battle.BattlePluginMgr>.Instance.CardParamCalc( cardData, 0, level, fame_level, ref result );
			// All four labels are taken from one calculation result, so they always describe the
			// same level and fame combination.
			m_label_hp.text = (result.hp).ToString();
			m_label_atk.text = (result.atkp).ToString();
			m_label_int.text = (result.intp).ToString();
			m_label_mnd.text = (result.mndp).ToString();
		}

		return true;
	}

	/// <summary>
	/// エラー時の初期化処理
	/// </summary>
	void ErrorDisp()
	{
		// Each label shows the text "0".
		m_label_hp.text = 0.ToString();
		m_label_atk.text = 0.ToString();
		m_label_int.text = 0.ToString();
		m_label_mnd.text = 0.ToString();
	}
}
