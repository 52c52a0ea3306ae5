/*
 * Draws one card-exchange row as a reward icon for the card at this row's index in
 * CardExchange.rewardList. It also turns pointer events into actions. A click released over the
 * row forwards to the material list. A press held for 0.3 seconds while the pointer stays over the
 * row opens the card info window, and moving the pointer 10 units cancels that hold.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カード交換所のリスト（カード）
/// </summary>
public class CardExchangeCardListItem : ui.common.DynamicListItem
{
	//=================================================
	// メンバ
	//=================================================
	[SerializeField]
	private CardExchangeCardList 	m_owner_list;		// オーナーリスト
	
	[SerializeField]
	private ui.common.RewardIcon 	m_reward_icon;

	/// <summary>
	/// マウスオーバー状態
	/// </summary>
	private bool m_is_over = false;

	/// <summary>
	/// 押下位置
	/// </summary>
	private Vector3 m_press_pos;

	//=================================================
	// イベント
	//=================================================
	/// <summary>
	/// 更新時処理
	/// </summary>
	protected void Update()
	{
		if (IsValid() == false)
		{
			return;
		}

		// m_is_over is set by notifyMouseOver and cleared by mouse-out, release, a long scroll
		// move, or a long press that has already fired.
		if (!m_is_over) return;
		if (TSingleton<InputMgr>.instance.getPressTime() >= 0.3f)
		{
			List<long> all_reward_id = TSceneBaseBehaviourSingleton<CardExchange>.inst.rewardList.rewardIds;
			List<int> all_type = TSceneBaseBehaviourSingleton<CardExchange>.inst.rewardList.rewardTypes;
			
			// The index must be valid in both parallel lists, the reward ids and the reward types.
			if (index < all_reward_id.Count && index < all_type.Count)
			{
				long cardId = all_reward_id[index];
				int cardType = all_type[index];
				
				// The close callback removes itself when it runs. If the card came back locked
				// (is_lock nonzero), this index is taken out of the material selection.
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.close_end_cb = () => {
					TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.close_end_cb = null;
					if(TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.cardInfo.is_lock != 0){
						TSceneBaseBehaviourSingleton<CardExchange>.inst.materialList.RemoveSelectIdx(index);
					}
				};
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.@set(CardUtility.GetCardInfoFromID(cardId, cardType, 0));
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.NONE, /*isNearClose = */ true);
			}

			// Cleared so that one hold opens the window only once.
			m_is_over = false;
		}
	}

	public override void notifyClick(bool is_over)
	{
		// A release outside the row is ignored.
		if( is_over == false ) { return; }
		TSceneBaseBehaviourSingleton<CardExchange>.inst.materialList.OnMaterialSelect();
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00);
	}
	
	protected override bool updateItem()
	{
		if (IsValid() == false)
		{
			return false;
		}

		List<long> all_reward_id = TSceneBaseBehaviourSingleton<CardExchange>.inst.rewardList.rewardIds;
		List<int> all_type = TSceneBaseBehaviourSingleton<CardExchange>.inst.rewardList.rewardTypes;

		// データの有無
		m_reward_icon.gameObject.SetActive( index < all_type.Count && index < all_reward_id.Count);

		// The icon stays visible only when both lists hold an entry for this index.
		if (m_reward_icon.gameObject.activeSelf)
		{
			long cardId = all_reward_id[index];
			int cardType = all_type[index];
			
			// カード情報が存在しないなら何かおかしいので
			proto.CardInfo card = CardUtility.GetCardInfoFromID(cardId, cardType, 0);
			// When no card data is found, the icon is hidden but the row still reports a
			// successful update.
			if (card == null)
			{
				m_reward_icon.gameObject.SetActive(false);
				return true;
			}

			// 報酬情報の更新
			m_reward_icon.SetCardInfo(card, false);
			// The owner list's view mode is applied on every refresh, which is how SetIconViewMode
			// reaches each row.
			m_reward_icon.SetCardIconViewMode(m_owner_list.iconViewMode);
		}

		return true;
	}

	protected bool IsValid()
	{
		if (TSceneBaseBehaviourSingleton<CardExchange>.inst == null)
		{
			return false;
		}

		return true;
	}

	public override void notifyMouseOver()
	{
		m_is_over = true;
		// The press position is recorded so that notifyScroll can measure how far the pointer has
		// moved.
		m_press_pos	= TSingleton<InputMgr>.instance.getLastPos( /* index = */ 0 );
	}
	public override void notifyMouseOut()
	{
		m_is_over = false;
	}
	public override void notifyRelease(bool is_over)
	{
		m_is_over = false;
	}

	public override void notifyScroll()
	{
		base.notifyScroll();

		if(m_is_over && !TSingleton<InputMgr>.instance.isPush()){
			// ザリつき防止
			if((TSingleton<InputMgr>.instance.getLastPos() - m_press_pos).sqrMagnitude >= 100f){
				m_is_over = false;
			}
		}
	}
}
