/*
 * Runs the team-battle drop info window. SetBossInfo copies a boss's hint, stage mode, card and
 * sphere rewards and confirm-button kind into the view. Opening the window starts a coroutine that
 * sizes the reward list from TeamBtMgr.Instance.mbossInfo. The reward arrays go into static lists
 * on TeamSlStDropItem, which every list cell reads by index. Button handlers send requests through
 * TeamBtMgr, and their callbacks close this window and then open the next screen or an error
 * dialog. The onEntryCallBack subscriber is cleared after it fires and whenever the window closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TeamSlStDropInfoWindow : ui.cmn.CmnWindowBase {
	// 確認ボタンの種類.
	enum CONFIRM_TYPE {
		NONE,			// 非表示
		CHALLENGE,		// 挑戦ボタン
		DECK_LIMIT,		// 制限パーティーボタン
	}

	/// <summary>
	/// Receives the position of the current boss within the group's bosses array; since it is
	/// cleared after one call and on close, subscribers must register again for each opening.
	/// </summary>
	public event Action<int> onEntryCallBack;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void DoOpen()
	{
		// The coroutine is started by its name, so renaming setupCardList without changing this
		// string would stop the list from being built.
		StartCoroutine("setupCardList");

		base.DoOpen();
	}
	
	protected override void DoClose()
	{
		// Dropping the subscriber here means that closing the window without pressing entry never
		// leaves a stale handler for a later opening.
		onEntryCallBack = null;
		
		base.DoClose();
	}
	
	// レアカードリスト初期設定.
	IEnumerator setupCardList()
	{
		// Waits one frame at a time until the list object is active in the hierarchy, because the
		// list's size and item width are read below.
		while (!m_card_list.gameObject.activeInHierarchy) {
			yield return true;
		}

		int item_count_x = 0;

		proto.TeamBattleBossInfo boss_info = TeamBtMgr.Instance.mbossInfo;
		if (boss_info != null) {
			// Each card and each sphere takes one cell, and a null array counts as zero, so 3
			// cards and 2 spheres give 5 cells.
			item_count_x = (boss_info.reward_cardids == null ? 0 : boss_info.reward_cardids.Length) + (boss_info.reward_sphrids == null ? 0 : boss_info.reward_sphrids.Length);

			SetNaviCommentText(boss_info.hint);
			m_defeatRankingBtn.SetActive(boss_info.is_daily_ranking != 0);
		}		
		
		// The arrows appear only when the content is wider than the visible list: 5 cells of width
		// 120 give 600, so a list 480 wide shows both arrows and a list 600 wide shows neither.
		float item_size_x = item_count_x * m_card_list.ItemWidth;
		m_rightBtn.SetActive(m_card_list.size.x < item_size_x);
		m_leftBtn.SetActive(m_card_list.size.x < item_size_x);

		// リスト作成.
		m_card_list.setItemCount(item_count_x, item_count_x);
		// Resetting to the first cell keeps a reopened window from keeping the previous scroll
		// position.
		m_card_list.setItemIndex( 0 );
		m_card_list.updateItems();
	}
	
	/// <summary>
	/// The rewards set here are what the cells display, while setupCardList counts cells from
	/// TeamBtMgr.Instance.mbossInfo, so info is expected to be that same boss.
	/// </summary>
	public void SetBossInfo( proto.TeamBattleBossInfo info, proto.TeamBattleBossGroupInfo boss_group_info)
	{
		SetNaviCommentText(info.hint);
		SetStageType(boss_group_info);
		SetRewardCard(ref info.reward_cardids);
		SetRewardSphere(ref info.reward_sphrids);		
		SetConfirmBtn(info, boss_group_info);
	}

	/// <summary>
	/// ナビコメント文章設定.
	/// </summary>
	/// <param name="text">テキスト.</param>
	private void SetNaviCommentText(string text )
	{
		if( m_navi_comment != null ) {
			// The hint is tag-converted and then auto-coloured; when the label is missing, nothing
			// is set.
			m_navi_comment.text = StrTable.BattleHintAutoColor(StrTable.convTag(text));
		}
	}
	
	/// <summary>
	/// 報酬のカード情報を設定.
	/// </summary>
	/// <param name="reward_cardid_info">報酬のカード情報リスト.</param>
	void SetRewardCard( ref proto.TeamBattleBossRewardCardIdInfo[] reward_cardid_info )
	{
		// 一度クリア.
		TeamSlStDropItem.reward_list.Clear();

		// The list was cleared just before this check, so a null or empty array leaves no cards
		// from a previous boss.
		if (reward_cardid_info == null || reward_cardid_info.Length <= 0) {
			return;
		}
		
		// ドロップカードリストにリストを渡す.
		TeamSlStDropItem.reward_list.AddRange( reward_cardid_info );
	}

	/// <summary>
	/// 報酬のスフィア情報を設定.
	/// </summary>
	/// <param name="reward_sphere_id_info">報酬のスフィア情報リスト.</param>
	void SetRewardSphere( ref proto.TeamBattleBossRewardSphrIdInfo[] reward_sphere_id_info )
	{
		// 一度クリア.
		TeamSlStDropItem.reward_sphere_list.Clear();
		
		// As with cards, the clear above guarantees that a null or empty array shows no spheres
		// from a previous boss.
		if (reward_sphere_id_info == null || reward_sphere_id_info.Length <= 0) {
			return;
		}
		
		// ドロップカードリストにリストを渡す.
		TeamSlStDropItem.reward_sphere_list.AddRange( reward_sphere_id_info );
	}

	/// <summary>
	/// ステージ情報設定
	/// </summary>
	void SetStageType( proto.TeamBattleBossGroupInfo boss_group_info )
	{
		bool is_Point = false;
		if( boss_group_info != null ) {
			// Only stage types 13 and 16 switch the window into score view; a null group info
			// keeps the drop list view.
			is_Point = ( boss_group_info.stage_type == 13 ) || ( boss_group_info.stage_type == 16 ) ;
		}

		if( is_Point ) {
			// Score view swaps the drop list, the ranking button and the clear-deck button for the
			// point reward button.
			m_rewardConfBtn.SetActive(true);
			m_dropInfoListObj.SetActive(false);
			m_defeatRankingBtn.SetActive(false);
			m_clearDeckBtn.SetActive(false);
			
			proto.TeamBattleScoreRewardLineupReceiveData score_setting = TeamBtMgr.Instance.mscoreRewards;
			long score = score_setting.high_score;
			// "{0:#,0}" groups thousands, so 1234567 shows as "1,234,567"; a score of zero or
			// below shows "-".
			m_scoreLabel.text = 0 < score ? String.Format("{0:#,0}", score) : "-";
			
			if( 0 < score ) {
				// スコアフォーマットされた情報が高い順番に入っているので下から確認していく.
				int score_rank_num = 0;
				// Scans from the last entry backwards and stops at the first one whose threshold
				// is at or below the high score; that entry's grade picks the sprite.
				for( int i=score_setting.rewards.Length -1; i>=0; i-- ) {
					if( score_setting.rewards[i].score <= score ) {
						// グレードに応じて画像変更.
						switch( (TEAMBATTLE_GRADE_REWARD)score_setting.rewards[i].grade ) {
						case TEAMBATTLE_GRADE_REWARD.SSS:
							score_rank_num = 14;
							break;
						case TEAMBATTLE_GRADE_REWARD.SS:
							score_rank_num = 13;
							break;
						case TEAMBATTLE_GRADE_REWARD.S:
							score_rank_num = 12;
							break;
						case TEAMBATTLE_GRADE_REWARD.A:
							score_rank_num = 10;
							break;
						case TEAMBATTLE_GRADE_REWARD.B:
							score_rank_num = 8;
							break;
						case TEAMBATTLE_GRADE_REWARD.C:
							score_rank_num = 6;
							break;
						case TEAMBATTLE_GRADE_REWARD.D:
							score_rank_num = 4;
							break;
						case TEAMBATTLE_GRADE_REWARD.E:
							score_rank_num = 2;
							break;
						case TEAMBATTLE_GRADE_REWARD.F:
							score_rank_num = 0;
							break;
						}
						// Leaves the loop after the first match; if no entry matches,
						// score_rank_num stays 0.
						break;
					}
				}

				m_scoreRankSprite.enabled = true;
				// The number is padded to two digits: grade A gives "Deck_Rank_10", grade E gives
				// "Deck_Rank_02" and no match gives "Deck_Rank_00".
				m_scoreRankSprite.spriteName = "Deck_Rank_" + String.Format("{0:D2}", score_rank_num);
			}
			else {
				m_scoreRankSprite.enabled = false;
			}
		}
		else
		{
			// The defeat ranking button is left alone here, so its state comes from
			// is_daily_ranking in setupCardList.
			m_rewardConfBtn.SetActive(false);
			m_dropInfoListObj.SetActive(true);
			m_clearDeckBtn.SetActive(true);
		}
	}

	/// <summary>
	/// Written by SetConfirmBtn and read by OnConfirmButton, so a click runs the handler that
	/// matches the sprite shown.
	/// </summary>
	CONFIRM_TYPE m_confirmType;

	void SetConfirmBtn( proto.TeamBattleBossInfo boss_info, proto.TeamBattleBossGroupInfo boss_group_info ) {
		m_confirmType = CONFIRM_TYPE.NONE;
		if ( boss_info.challenge != null ) {
			m_confirmType = CONFIRM_TYPE.CHALLENGE;
		}
		// This is checked after the challenge test, so a boss that has both a challenge and deck
		// limit info gets the deck-limit button.
		if ( TeamBtMgr.Instance.getDeckLimitInfo(boss_info.bossid) != null )
		{
			m_confirmType = CONFIRM_TYPE.DECK_LIMIT;
		}
		m_confirmBtn.SetActive(m_confirmType != CONFIRM_TYPE.NONE);
		
		
		string confirm_sprite_name = string.Empty;
		switch( m_confirmType ) {
		case CONFIRM_TYPE.CHALLENGE:
			confirm_sprite_name = m_challengeBtnSpriteName;
			break;
		case CONFIRM_TYPE.DECK_LIMIT:
			confirm_sprite_name = m_deckLimitBtnSpriteName;
			break;			
		}
		// For NONE the sprite name is empty, but the button is already hidden.
		m_confirmBtnSprite.spriteName = confirm_sprite_name;
		
	}

	private void OnCloseButton()
	{
		Close();
	}

	private void OnLeftButton()
	{
		// Steps the list one cell back from its current index; OnRightButton steps one cell
		// forward.
		int index = m_card_list.item_index;
		m_card_list.setItemIndex( index-1, true );
	}

	private void OnRightButton()
	{
		int index = m_card_list.item_index;
		m_card_list.setItemIndex( index+1, true );
	}
	
	private void OnEntryButton()
	{
		if(onEntryCallBack != null) {
			
			int index = 0;
			TeamBtMgr tbMgr = TeamBtMgr.Instance;
			if(tbMgr.mbossGrpInfo != null && tbMgr.mbossInfo != null)
			{
				proto.TeamBattleBossInfo[] bossList = tbMgr.mbossGrpInfo.bosses;
				
				// ボスIDと単独チーム情報が紐付いたIDを合わせ
				index = (bossList != null) ? Array.FindIndex(bossList, (info) => tbMgr.mbossInfo.bossid == info.bossid) : 0; 
				
				// ソレでも見つからなかったら先頭を表示
				index = Math.Max(index,0);
			}			
			
			// コールバック呼び出し
			onEntryCallBack(index);
			// Cleared right after firing, so one entry press calls the subscriber only once.
			onEntryCallBack = null;
		}
		
		// 閉じる.
		Close();
	}
	
	void OnRankingButton()
	{
		// The message is fetched up front and shared by the null-deck case and the case where no
		// deck has ranks.
		string errMsg = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 40, 0);

		TeamBtMgr.Instance.onDailyClearRankShowSend((proto.CommonReceiveData ret) => {

			// A negative res_code is a server error, shown with the response's own dialog.
			if(ret.res_code < 0) {
				DialogMgr.Instance.openErrorDialogDefault(ref ret, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				return;
			}

			// 情報を取得.
			proto.DailyClearRankShowReceiveData recvData = TeamBtMgr.Instance.mdailyClear;

			if (recvData.deck == null) {
				DialogMgr.Instance.openErrorDialogDefault(errMsg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				return;
			}

			// 上位デッキ取得
			for (int i = 0; i < recvData.deck.Length; ++i) {
				if (recvData.deck[i] == null)
					continue;

				// Any single deck with non-null ranks is enough to open the ranking; null decks
				// are skipped, and if none qualifies the error below is shown.
				if (recvData.deck[i].ranks != null) {

					// この処理に入ったら確定.
					// 開いているウィンドウを全て閉じる.
					Close();
					
					// デフィートランキングを開く
					DeckSl.instance.playerFollowBtn.SetFriendInfo(recvData.friend_state_list);
					// Friend states are handed to DeckSl's follow button before the ranking window
					// opens.
					TeamSlSt.instance.OpenDefeatRankingWindow();
					return;
				}
			}
			
			DialogMgr.Instance.openErrorDialogDefault(errMsg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
		});
	}
	
	private void OnClearDeckButton()
	{
		string errMsg = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 40, 0);

		TeamBtMgr.Instance.onTeamBattleClearDeckShowSend((proto.CommonReceiveData ret) => {

			if(ret.res_code < 0) {
				DialogMgr.Instance.openErrorDialogDefault(ref ret, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				return;
			}
			
			// Any exception during these checks, such as a null deck entry reached inside the
			// lambda, is logged and shown as the same error instead of escaping the callback.
			try
			{
				proto.PartnerDeckInfo[] recvData = TeamBtMgr.Instance.mcrearDeckShowInfo.partner_deck;

				if (recvData == null)
				{
					DialogMgr.Instance.openErrorDialogDefault(errMsg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
					return;
				}

				// Requires partner_deck to hold an entry for every arthur type from MERCENARY
				// while its integer value stays below 5; a single missing type aborts with the
				// error dialog.
				for (ARTHUR_TYPE arthur = ARTHUR_TYPE.MERCENARY; (int)arthur < 5; arthur = (ARTHUR_TYPE)((int)arthur + 1))
				{
					if (Array.FindIndex(recvData, (team) => team.arthur_type == (sbyte)arthur) < 0)
					{
						DialogMgr.Instance.openErrorDialogDefault(errMsg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
						return;
					}
				}
			}
			catch (Exception e)
			{
				Dbg.Log("■onTeamBattleClearDeckShow Error");
				Dbg.LogError(e.StackTrace);
				DialogMgr.Instance.openErrorDialogDefault(errMsg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				return;
			}

			// This window, the team select screen and stage info are closed only after validation
			// passes.
			Close();
			
			if ( TeamSlSt.instance != null )
			{
				TeamSlSt.instance.Close();
			}
			if(StageInfo.instance != null) StageInfo.instance.Close();
			DeckSl.instance.playerFollowBtn.SetFriendInfo(TeamBtMgr.Instance.mcrearDeckShowInfo.friend_state_list);
			
			// The destination depends on which screens exist: team select opens the clear-deck
			// view in DeckSl, otherwise stage select opens it, otherwise tower quest entry does.
			if(TeamSlSt.instance != null)
			{
				// When DeckSl closes, team select reopens and ClearGetCardList is called on
				// TeamBtMgr.
				DeckSl.instance.OnCloseFunc += () =>
				{
					TeamSlSt.instance.Open();
					
					TeamBtMgr.Instance.ClearGetCardList();
				};
				DeckSl.instance.OpenClearDeckView(TeamBtMgr.Instance.mcrearDeckShowInfo.partner_deck, 0, 0);
				menu.Menu.instance.getMenuTitle.SetTitle( menu.Title.BattleSelectPartnerDeckView, true );
			}
			else if(StageInfo.instance != null && StageSt.instance != null)
			{
				StageSt.instance.OpenClearDeckView();
			}
			else if(TowerQuestEntry.instance != null)
			{
				TowerQuestEntry.instance.OpenClearDeckView();
			}
		});
	}

	private void OnRewardConfButton()
	{
		TeamBtMgr tbMgr = TeamBtMgr.Instance;

		proto.TeamBattleBossInfo bossInfo = tbMgr.mbossInfo;

		Close();
		// Passes the score rewards, the current boss and the boss group from TeamBtMgr; bossInfo
		// is read before Close runs.
		TeamSlSt.instance.OpenPetitRaidRewardWindow(TeamBtMgr.Instance.mscoreRewards ,bossInfo,tbMgr.mbossGrpInfo);
	}
	
	
	// 確認ボタンクリック.
	private void OnConfirmButton()
	{
		// NONE does nothing here, which matches the button being hidden in that case.
		switch( m_confirmType ) {
		case CONFIRM_TYPE.CHALLENGE:
			OnChallengeConfirmButton();
			break;
		case CONFIRM_TYPE.DECK_LIMIT:
			OnDeckLimitCardListConfirmButton();
			break;			
		}
	}

	// 挑戦ボタンクリック.
	void OnChallengeConfirmButton()
	{
		// The boss is captured before the request so that the callback reopens stage info for this
		// same boss.
		proto.TeamBattleBossInfo boss_info = TeamBtMgr.Instance.mbossInfo;
		
		TeamBtMgr.Instance.ChallengeShowSend(boss_info.bossid, (proto.CommonReceiveData ret) => {
			
			// エラー.
			if(ret.res_code < 0)
			{
				DialogMgr.Instance.openErrorDialogDefault(ref ret, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				return;
			}
			
			// If challenge data is missing, the callback ends and this window stays open.
			if(TeamBtMgr.Instance.mchallenge == null || TeamBtMgr.Instance.mchallenge.infos == null)
				return;
			
			// 新規の赤マルをはずす
			if(boss_info.challenge != null && boss_info.challenge[0].is_new != 0)
				boss_info.challenge[0].is_new = 0;
			// 成功時は隠す.
			Close();
			
			TeamBtMgr tbMgr = TeamBtMgr.Instance;
			// TeamSlSt takes priority over StageInfo when both exist; either way, the confirm
			// window is given a callback that reopens stage info for the captured boss.
			if(TeamSlSt.instance != null)
			{
				TeamSlSt.instance.OpenChallengeConfirmWindow(() =>
				                                             {
					TeamSlSt.instance.OpenStageInfoWindow(boss_info, tbMgr.mbossGrpInfo, null);
				                                             });
			}
			else if(StageInfo.instance != null)
			{
				StageInfo.instance.OpenChallengeConfirmWindow(() =>
				                                              {
					StageInfo.instance.OpenStageInfoWindow(boss_info);
				                                              });
			}
		});
	}

	/// <summary>
	/// 制限カードリストの確認ボタン.
	/// </summary>
	void OnDeckLimitCardListConfirmButton()
	{
		// The request uses TeamBtMgr.Instance.mbossIdSelect; a null response ends the callback and
		// leaves this window open.
		TeamBtMgr.Instance.DeckLimitCardShowSend( TeamBtMgr.Instance.mbossIdSelect, ( proto.DeckLimitCardShowReceiveData resp ) => {
			
			// エラー.
			if(resp == null) {
				return;
			}
			
			// 成功時は隠す.
			Close();

			// The deck-limit list opens only under TeamSlSt; otherwise the window just closes.
			if( TeamSlSt.instance != null ) {
				TeamSlSt.instance.OpenDeckLimitCardListWindow( resp );
			}


		});
	}
	
	protected override bool NotifyBack()
	{
		// Back goes first to an open card info window, then to an animating sphere scene;
		// returning true means this window does not handle that press.
		if(ui.cardinfo.CardInfoWindow.instance.isOpen()){
			ui.cardinfo.CardInfoWindow.instance.notifyBack();
			return true;
		}
		
		if( SphrInfoScene.instance != null && SphrInfoScene.instance.IsAnimation == true ) {
			SphrInfoScene.instance.notifyBack();
			return true;
		}
		
		return base.NotifyBack();
	}
	
	protected override void DoNotifyBack()
	{
		// A back press that reaches this window closes it, the same as the close button.
		OnCloseButton();
	}

	//--------------------------------
	
	// ナビコメント.
	[SerializeField] UILabel m_navi_comment;

	
	/// <summary>
	/// Scroll arrows, shown only when the rewards are wider than the list.
	/// </summary>
	[SerializeField] GameObject m_rightBtn;
	[SerializeField] GameObject m_leftBtn;
	
	/// <summary>
	/// Its ItemWidth and size decide whether the arrows are shown, and its index drives the arrow
	/// handlers.
	/// </summary>
	[SerializeField] TeamSlStDropList m_card_list;		// ドロップカードのリスト.

	[SerializeField] GameObject m_dropInfoListObj;		// ドロップ情報表示オブジェクト
	
	[SerializeField] GameObject m_defeatRankingBtn;					// ディフィートランキングボタン.
	
	[SerializeField] GameObject m_clearDeckBtn;		// クリアパーティーボタン.
	
	// ポイント報酬ボタン
	[SerializeField] GameObject m_rewardConfBtn;

	// 確認ボタン
	[SerializeField] GameObject m_confirmBtn;
	[SerializeField] UISprite m_confirmBtnSprite;

	
	// 獲得ポイント表示
	[SerializeField] UISprite		m_scoreRankSprite;
	[SerializeField] UILabel		m_scoreLabel;
	
	// 確認ボタンのスプライト名指定
	[SerializeField] string 		m_challengeBtnSpriteName;
	/// <summary>
	/// SetConfirmBtn copies one of these two names onto m_confirmBtnSprite.
	/// </summary>
	[SerializeField] string 		m_deckLimitBtnSpriteName;
}
