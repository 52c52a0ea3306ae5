/*
 * Fills a dynamic list with the cards offered by the current card-exchange lineup. SetLineupInfo
 * sizes the list from the lineup's first price entry and copies that count into
 * CardInventorySettings.maxCount. OpenAndUpdateItems and SetIconViewMode redraw the rows, and each
 * row reads iconViewMode as it draws.
 */
using UnityEngine;
using proto;

public class CardExchangeCardList : UI_InOutObject
{
	//=================================================
	// メンバ
	//=================================================
	[SerializeField]
	private ui.common.DynamicList 	m_list;
	private ui.common.CardIcon20_00.ViewMode m_CardIconViewMode	= ui.common.CardIcon20_00.ViewMode.Normal;

	/// <summary>
	/// カード表示モード取得
	/// </summary>
	public ui.common.CardIcon20_00.ViewMode iconViewMode
	{
		get { return m_CardIconViewMode; }
		private set { m_CardIconViewMode = value;}
	}
	
	/// <summary>
	/// 抽選ラインナップ情報
	/// </summary>
	public void SetLineupInfo()
	{
		// 計算させたいのでオブジェクトを有効化する
		bool active = gameObject.activeSelf;
		// The object is switched on only while the list is sized and refreshed, and its earlier
		// active state is restored afterwards.
		gameObject.SetActive(true);

		TradeShopLineupInfo2 lineup = TSceneBaseBehaviourSingleton<CardExchange>.inst.lineupList.lineupInfo;


		// 行数設定
		m_list.setItemCount(lineup.prices[0].num);
		m_list.updateItems();
		TSingleton<CardInventorySettings>.instance.maxCount = lineup.prices[0].num;

		// 非表示に戻す
		gameObject.SetActive(active);
	}

	/// <summary>
	/// 表示及び項目の更新
	/// </summary>
	public void OpenAndUpdateItems()
	{
		Open();
		// Goes back to the first row before the refresh.
		m_list.setItemIndex(0, false);
		UpdateItems();
	}

	/// <summary>
	/// 項目の更新
	/// </summary>
	public void UpdateItems()
	{
		// Does nothing while closed, so a mode set through SetIconViewMode on a closed list only
		// shows once the list is open and refreshed.
		if(isOpened == false){
			return;
		}
		m_list.updateItems();
	}

	/// <summary>
	/// カード表示サイズを変える
	/// </summary>
	public void SetIconViewMode(ui.common.CardIcon20_00.ViewMode mode)
	{
		iconViewMode = mode;
		UpdateItems();
	}
}
