/*
 * Shows the drop rates for one lineup of the selected gacha. open(num) reads the odds data and the
 * gacha info from the gacha manager and stores the chosen lineup. From these it builds the title,
 * the description text and a per-rarity rate summary, then calls Open. DoOpen starts a coroutine
 * that waits until the list is active and fills it with one item per prize; the items get the
 * lineup through a static field. Closing, by button or back, fires close_callback once and clears
 * it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ui.common;

/// <summary>
/// ガチャ排出率ウィンドウ
/// </summary>
public class GachaUnitRatioWindow : ui.cmn.CmnWindowBase
{
	#region SerializeField

	[SerializeField] protected UILabel m_window_title_lbl;
	[SerializeField] protected UILabel m_rarity_ratio_lbl;
	[SerializeField] protected DynamicList m_unit_ratio_list;
	[SerializeField] protected LabelClip m_lbl_clip;

	#endregion

	#region member

	/// <summary>
	/// Set by open. Both setRarityRatioLabel and the list coroutine read it, so open must run
	/// before either of them.
	/// </summary>
	proto.GachaLineupOddsInfo m_odd_info;

	#endregion	// member

	#region Public Method

	/// <summary>
	/// ウィンドウを開く.
	/// </summary>
	/// <param name="num">The number.</param>
	public void open(int num = 0)
	{
		GachaMgr gacha_mgr = ServiceLocator<GachaMgr>.instance;
		if(gacha_mgr==null) return;

		proto.GachaOddsShowReceiveData oddData = gacha_mgr.EpisodeGachaInfo;
		if(oddData==null) return;

		proto.GachaInfo gacha_info = gacha_mgr.SelectedGachaInfo;
		if(gacha_info==null) return;
		
		if(oddData.lineup_infos==null) return;
		// An out-of-range num returns early, so no label is changed and the window stays closed.
		if(oddData.lineup_infos.Length<=num) return;

		this.m_odd_info = oddData.lineup_infos[num];
		// ウィンドウタイトルの文字列設定
		int stepup_count = gacha_info.stepup_count;
		string titleText = string.Empty;
		// Only an is_last_step value of 1 counts as the last step; any other value counts as not
		// last.
		bool is_last_step = (gacha_info.is_last_step==1)?true:false;
		
		if(stepup_count>0){
			titleText = StrTable.format(StrTable.MAIN_ID.GACHA, 100, (is_last_step)?2:1, stepup_count);
		}
		titleText += StrTable.format(StrTable.MAIN_ID.GACHA, 100);
		m_window_title_lbl.text = titleText;

		// 説明文言
		if(m_lbl_clip!=null){
			string msg = StrTable.convTag(oddData.odds_msg);
			// The server's odds message is used whenever it is non-empty; the text below is only a
			// fallback.
			if(msg==null || msg.Length<=0){
				string gacha_name = gacha_info.gacha_name;
				msg = string.Empty;
				msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 0, gacha_name);
				if(stepup_count>0){
					// The step lines are added only for step-up gachas, with the same last-step
					// choice as the title.
					msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, (is_last_step)?4:3, stepup_count);
					msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 5);
				}
				msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 1);
				msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 6, gacha_name);
			}
			m_lbl_clip.text = msg;
		}

		// 排出可能ユニットのレアリティ排出確率
		//---------------------------------------------
		setRarityRatioLabel();

		Open();
	}
	#endregion

	#region Overrided Function

	protected override void DoOpen()
	{
		StartCoroutine("SetUnitRatioList");
	}

	public event System.Action close_callback;

	/// <summary>
	/// The back button closes the window the same way the close button does.
	/// </summary>
	protected override void DoNotifyBack() { OnCloseButton();}

	#endregion

	/// <summary>
	/// リストのアイテムをセット
	/// </summary>
	/// <returns>The ratio list.</returns>
	IEnumerator SetUnitRatioList()
	{
		while (!m_unit_ratio_list.gameObject.activeInHierarchy) yield return true;

		// A static hand-off shared by all list items, so it must be assigned before updateItems
		// builds them.
		GachaUnitRatioListItem.lineup_odds_info = m_odd_info;

		int list_cnt = m_odd_info.prize_list.Length;
		m_unit_ratio_list.setItemCount(list_cnt);
		// Scrolls back to the first entry each time the window opens.
		m_unit_ratio_list.setItemIndex(0, false);
		m_unit_ratio_list.updateItems();
	}

	/// <summary>
	/// レア度別確率ラベルを作成.
	/// </summary>
	void setRarityRatioLabel()
	{
		int[] arr_cnt = null;			//カードの確率配列
		int[] arr_bud_cnt = null;		//バディの確率配列
		int[] arr_sphr_cnt = null;		//密玉の確率配列


		// Sums the odds of each reward kind by rarity. CARD_STACK counts together with CARD.
		// Prizes with no master data, and reward types not listed, are skipped. Each array is
		// created only when its kind first appears, so a null array means that section is left
		// out.
		for(int i=0;i<m_odd_info.prize_list.Length;i++){
			switch((REWARD_TYPE)m_odd_info.prize_list[i].prize.type){
			case REWARD_TYPE.CARD_STACK:
			case REWARD_TYPE.CARD:{
				if(arr_cnt==null){
					arr_cnt = new int[9];
				}
				int card_id = m_odd_info.prize_list[i].prize.reward_typeid;
				CardCsvData card = TSingleton<CardDataContainer>.instance.getCardCsvData(card_id);
				if(card==null)continue;
				int rarity = card.rarity;
				arr_cnt[rarity] += m_odd_info.prize_list[i].odds;
				}break;
			case REWARD_TYPE.SPHR:{
				if(arr_sphr_cnt==null){
					arr_sphr_cnt = new int[9];
				}
				int sphr_id = m_odd_info.prize_list[i].prize.reward_typeid;
				SphrCsvData sphr = TSingleton<SphrContainer>.instance.getData(sphr_id);
				if(sphr==null)continue;
				int rarity = sphr.rarity;
				arr_sphr_cnt[rarity] += m_odd_info.prize_list[i].odds;
				}break;
			case REWARD_TYPE.BUDDY:{
				if(arr_bud_cnt==null){
					arr_bud_cnt = new int[9];
				}
				int buddy_id = m_odd_info.prize_list[i].prize.reward_typeid;
				BuddyCsvData buddy = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddy_id);
				if(buddy==null)continue;
				int rarity = buddy.rarity;
				arr_bud_cnt[rarity] += m_odd_info.prize_list[i].odds;
				}break;
			default:continue;
			}
		}

		// ラベル文言
		string lst_msg = string.Empty;
		
		// トレーナーカード
		if(arr_cnt!=null)
		{
			lst_msg += StrTable.getString(StrTable.MAIN_ID.GACHA, 120, 1);
			// Walks from index 8 down to 1, listing higher rarities first and skipping rarities
			// whose total is zero.
			for(int i=(arr_cnt.Length-1);i>0;i--){
				if(arr_cnt[i]<=0){continue;}
				// Example: a total of 12345 gives 0.12345, which getRarityOdd rounds up to 0.2; a
				// total of 350000 gives 3.5.
				float odd_rate = (float)getRarityOdd((double)arr_cnt[i] / 100000.0);
				lst_msg += StrTable.getString(StrTable.MAIN_ID.GACHA, 130, i);
				lst_msg += StrTable.format(StrTable.MAIN_ID.GACHA, 120, 0, odd_rate);
			}
		}

		// バディーカード
		if(arr_bud_cnt!=null)
		{
			// A blank line separates this section from the card section only when that section was
			// printed.
			if(arr_cnt!=null)lst_msg += "\n";
			lst_msg += StrTable.getString(StrTable.MAIN_ID.GACHA, 120, 3);
			for(int i=(arr_bud_cnt.Length-1);i>0;i--){
				if(arr_bud_cnt[i]<=0){continue;}
				float odd_rate = (float)getRarityOdd((double)arr_bud_cnt[i] / 100000.0);
				lst_msg += StrTable.getString(StrTable.MAIN_ID.GACHA, 150, 1);
				lst_msg += StrTable.format(StrTable.MAIN_ID.GACHA, 120, 0, odd_rate);
			}
		}

		// 密玉カード
		if(arr_sphr_cnt!=null)
		{
			// A blank line is added when either the card or the buddy section is printed above.
			if(arr_cnt!=null || arr_bud_cnt!=null)lst_msg += "\n";
			lst_msg += StrTable.getString(StrTable.MAIN_ID.GACHA, 120, 2);
			for(int i=(arr_sphr_cnt.Length-1);i>0;i--){
				if(arr_sphr_cnt[i]<=0){continue;}
				float odd_rate = (float)getRarityOdd((double)arr_sphr_cnt[i] / 100000.0);
				// Only NORMAL, RARE and MILLIONRARE get a name line; a rate at any other rarity is
				// printed without one.
				switch((RARITY)i){
				case RARITY.NORMAL:	 		lst_msg += StrTable.getString(StrTable.MAIN_ID.GACHA, 140, 1);break;
				case RARITY.RARE:			lst_msg += StrTable.getString(StrTable.MAIN_ID.GACHA, 140, 2);break;
				case RARITY.MILLIONRARE:	lst_msg += StrTable.getString(StrTable.MAIN_ID.GACHA, 140, 3);break;
				}
				lst_msg += StrTable.format(StrTable.MAIN_ID.GACHA, 120, 0, odd_rate);
			}
		}

		m_rarity_ratio_lbl.text = lst_msg;

	}

	double getRarityOdd(double r)
	{
		// tmp is 10, so the value is rounded up to one decimal place: 1.23 becomes 12.3, then 13,
		// then 1.3.
		double tmp = System.Math.Pow(10, 1);
		r *= tmp;
		r = (double)System.Math.Ceiling(r);
		return r / tmp;
	}

	void OnCloseButton()
	{
		Close();

		if (close_callback != null)
		{
			close_callback();
			// Clearing after the call makes each subscription fire only once, so the caller has to
			// subscribe again for each open.
			close_callback = null;
		}
	}
}
