/*
 * Shows the lineup's first reward as a large icon. Holding the pointer on it for 0.3 seconds opens
 * the detail view through CardExchangeLineupListItem.OpenInfoAsyncInternal. That call hands back a
 * runner, which is stored in cacheRunner.
 */
using UnityEngine;
using proto;
using battle;

public class CardExchangeIllustBase : UI_InOutObject
{
	//=====================================================
	// メンバ
	//=====================================================
	[SerializeField]
	private ui.common.RewardIconL	m_reward_icon;
	private bool					m_is_over			= false;
	
	/// <summary>
	/// Stays null until OpenInfoAsyncInternal's callback returns a runner. While it is set, Update
	/// skips all long-press handling.
	/// </summary>
	private SkillParameterCacheRunner.RunnerImpl cacheRunner = null;

	//=====================================================
	// イベント
	//=====================================================

	protected void Update()
	{
		if(cacheRunner != null)
			return;
		if(isOpened == false)
			return;

		if(m_is_over){
			if (TSingleton<InputMgr>.instance.getPressTime() >= 0.3f){
				// Cleared right after the request so that one hold opens one view.
				OpenInfoAsync();
				m_is_over	= false;
			}
		}
	}

	/// <summary>
	/// データの設定
	/// </summary>
	public void SetLineupInfo()
	{
		// 計算させたいのでオブジェクトを有効化する
		bool active = gameObject.activeSelf;
		gameObject.SetActive(true);
		
		TradeShopLineupInfo2 lineup	= TSceneBaseBehaviourSingleton<CardExchange>.inst.lineupList.lineupInfo;
		// Reads only reward[0], so the lineup needs at least one reward entry.
		m_reward_icon.setReward(lineup.reward[0], /* playEffect */ false, /* optional */ false);

		// 非表示に戻す
		gameObject.SetActive(active);
	}
	#region MOUSE_EVENTS
	
	private void OnMouseOver()
	{
		m_is_over		= true;
	}
	
	private void OnMouseOut()
	{
		m_is_over		= false;
	}
	
	private void OnRelease()
	{
		m_is_over		= false;
	}
	
	private void OpenInfoAsync()
	{
		// 最新の状態を使わないと
		proto.TradeShopLineupInfo2 lineup	= TSceneBaseBehaviourSingleton<CardExchange>.inst.lineupList.lineupInfo;
		CardExchangeLineupListItem.OpenInfoAsyncInternal(lineup, this, (SkillParameterCacheRunner.RunnerImpl _runnerImpl) => {cacheRunner = _runnerImpl;/* キャッシュ化 */});
	}
	
	#endregion
}
