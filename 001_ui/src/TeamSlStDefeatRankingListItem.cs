/*
 * Draws one row of a recycled ranking list: the player and deck names, a rank badge, a friend or
 * follow mark and follow button, the deck's leader card icon and an honor label. updateItem pulls
 * the row's entry from the parent window's rank data, using the window's selected deck index and
 * this row's m_index, then hands each piece to a setter. The card icon is created asynchronously
 * once under cardLink and reused after that. Follow taps go through the DeckSl follow button, then
 * update the window's friend state list and redraw the row. Deck-view taps hide this screen and
 * register a handler that reopens it when DeckSl closes.
 */
using UnityEngine;
using honor;

public class TeamSlStDefeatRankingListItem : ui.common.DynamicPickerItem {
	#region SerializeField
	[SerializeField]
	private UISprite friendMark;
	[SerializeField]
	private TeamSlPlListItemDeckRank deckRank;
	[SerializeField]
	private UISprite followBtn;
	[SerializeField]
	private UILabel playerName;
	[SerializeField]
	private UILabel deckName;
	[SerializeField]
	private ui.common.NumberTipSpriteLong rankNum;
	[SerializeField]
	private UISprite rankOrd;
	[System.Serializable]
	private struct HONOR_GROUP {
		public GameObject obj;
		public UILabel lbl;
	}
	[SerializeField]
	private HONOR_GROUP honor_grp;

	[SerializeField]
	private UISprite playerHead;
	[SerializeField]
	private UISprite rankFrame;

	// カードリンク
	[SerializeField]
	private GameObject cardLink;
	// カードアイコン
	private ui.common.CardIcon20_00 cardIcon;
	/// <summary>
	/// Makes sure only one async icon load runs; pendingCardId of -1 means no card id has been
	/// recorded yet.
	/// </summary>
	private bool cardIconLoading = false;
	private int pendingCardId = -1;

	[SerializeField]
	private TeamSlStDefeatRankingWindow parentWindow;
	#endregion
	private static readonly string FRIEND_ICON_SPRITE_NAME="FriendMark";
	private static readonly string FOLLOW_ICON_SPRITE_NAME="FollowMark";

	/// <summary>
	/// Rank layout positions from the prefab, captured once so SetRank can reset them and apply the
	/// rank 10 offsets from a fixed base instead of stacking offsets on a reused row.
	/// </summary>
	private Vector3 positionAdjustmentNum;
	private Vector3 positionAdjustmentFrame;
	private Vector3 positionAdjustmentOrd;

	private proto.PartnerDeckInfo m_partner_deck_info;
	
	private bool isInit = false;

	private bool canFollow=false;

	protected override void OnDestroy() {
		if (cardIcon != null) {
			Destroy(cardIcon.gameObject);
			cardIcon = null;
		}

		base.OnDestroy();
	}

	private void InitBasePos() {
		positionAdjustmentNum = new Vector3(rankNum.gameObject.transform.localPosition.x,rankNum.gameObject.transform.localPosition.y,rankNum.gameObject.transform.localPosition.z);
		positionAdjustmentFrame = new Vector3(rankFrame.gameObject.transform.localPosition.x,rankFrame.gameObject.transform.localPosition.y,rankFrame.gameObject.transform.localPosition.z);
		positionAdjustmentOrd = new Vector3(rankOrd.gameObject.transform.localPosition.x,rankOrd.gameObject.transform.localPosition.y,rankOrd.gameObject.transform.localPosition.z);
	}	

	protected override bool updateItem() {
		// Base positions must be read before the first SetRank moves anything, so they are taken
		// on the first update only.
		if(!isInit) {
			isInit = true;
			InitBasePos();
		}

		proto.DailyClearRankShowReceiveData rankData = parentWindow.GetDailyClearRankShowReceiveData();

		// The window picks the deck set (0 when solo, otherwise by job type) and m_index picks the
		// row inside that set's ranks.
		proto.DailyClearRank deck_info = rankData.deck[parentWindow.GetSelectDeckIndex()].ranks[m_index];
		if(deck_info == null) {
			return false;
		}

		m_partner_deck_info = deck_info.partner_deck;

		SetName(deck_info.name);
		SetDeckName(deck_info.partner_deck.name);
		deckRank.SetInfo(deck_info.partner_deck);
		SetRank(deck_info.rank);
		// The user's own row is marked MYSELF without using the list; otherwise a matching list
		// entry's int state is cast to FRIEND_STATE, and with no match the row stays OTHER.
		FRIEND_STATE friend_state=FRIEND_STATE.OTHER;
		
		if(TSingleton<GameMgr>.Instance.User.userid ==deck_info.userid) {
			friend_state=FRIEND_STATE.MYSELF;
		} else {
    		if(rankData.friend_state_list !=null) {
    			proto.FriendStateInfo state=System.Linq.Enumerable.FirstOrDefault(rankData.friend_state_list,(info)=>(info.userid == deck_info.userid)) as proto.FriendStateInfo;
    			if(state !=null) {
    				friend_state=(FRIEND_STATE)state.friend_state;
    			}
    		}
    	}
    	SetFriendState(friend_state);

		//デッキ先頭カード(leader_card_idx)を設定
		proto.PartnerCardInfo card = deck_info.partner_deck.deck[deck_info.partner_deck.leader_card_idx];
		SetCard(card);

		SetHonor(honor.HonorDefs.getHonorDeckName(deck_info.deck_honorids));
		
		return true;
	}

	/// <summary>
	/// Only FRIEND and FOLLOW show the mark. MYSELF blocks following, and every other value,
	/// including FRIEND_FOLLOW written by the window, falls to default and allows it.
	/// </summary>
	private void SetFriendState(FRIEND_STATE state) {
		
		bool view=false;
		
		switch(state) {
			case FRIEND_STATE.FRIEND:
				view=true;
				friendMark.spriteName=FRIEND_ICON_SPRITE_NAME;
				friendMark.MakePixelPerfect();
				canFollow=false;
				break;
			case FRIEND_STATE.FOLLOW:
				view=true;
				friendMark.spriteName=FOLLOW_ICON_SPRITE_NAME;
				friendMark.MakePixelPerfect();
				canFollow=false;
				break;
			case FRIEND_STATE.MYSELF:
				canFollow=false;
				break;
			default:
				canFollow=true;
				break;
		}
	
		//フォロー済み
		if(TSceneBaseBehaviourSingleton<DeckSl>.Instance.playerFollowBtn.IsAddUserList(m_partner_deck_info.userid)) {
			canFollow=false;
		}
		
		followBtn.spriteName =canFollow?"Cmn_Btn21_00":"Cmn_Btn21_02";
				
		friendMark.gameObject.SetActive(view);
	}
	
	private void SetRank(int rank) {
		// The row is reused, so the order sprite is turned back on here in case an earlier rank
		// above 10 hid it.
		rankOrd.gameObject.SetActive(true);
		rankNum.number=rank;

		// Positions are restored first so a row that last showed rank 10 does not keep the shift.
		rankNum.gameObject.transform.localPosition = positionAdjustmentNum;
		rankFrame.gameObject.transform.localPosition = positionAdjustmentFrame;
		rankOrd.gameObject.transform.localPosition = positionAdjustmentOrd;

		// Ranks 1 to 3 get their own sprites with suffix rank-1, so rank 2 gives
		// "TowerQRank_Head_01"; rank 4 and above share suffix 03.
		if(rank < 4) {
			playerHead.spriteName = "TowerQRank_Head_0" + (rank - 1);
			rankFrame.spriteName = "TowerQRank_Rank_0" + (rank - 1);
			rankOrd.spriteName = "TowerQRank_Ord_0" + (rank - 1);

		}
		else {
			playerHead.spriteName = "TowerQRank_Head_03";
			rankFrame.spriteName = "TowerQRank_Rank_03";
			rankOrd.spriteName = "TowerQRank_Ord_03";
		}

		// Above 10 the frame changes to suffix 04 and the order sprite is hidden.
		if(rank > 10) {
			rankFrame.spriteName = "TowerQRank_Rank_04";
			rankOrd.gameObject.SetActive(false);
    	}

		// Rank 10 moves the number 18 left and the frame and order sprite 18 right from their base
		// positions.
		if(rank == 10) {
			rankNum.gameObject.transform.localPosition = new Vector3(positionAdjustmentNum.x-18f,positionAdjustmentNum.y,positionAdjustmentNum.z);
			rankFrame.gameObject.transform.localPosition = new Vector3(positionAdjustmentFrame.x+18f,positionAdjustmentFrame.y,positionAdjustmentFrame.z);
			rankOrd.gameObject.transform.localPosition = new Vector3(positionAdjustmentOrd.x+18f,positionAdjustmentOrd.y,positionAdjustmentOrd.z);
        }

	}
	
	private void SetName(string name) {
		playerName.text = name;
	}
	
	private void SetDeckName(string name) {
		deckName.text = name;
	}

	private void SetCard(int card) {
		int cardid = card; // クロージャに渡すため

		if (cardIcon == null) {
			pendingCardId = cardid;
			if (cardIconLoading) {
				return;
			}
			cardIconLoading = true;
			// The icon loads asynchronously once; calls made before it is ready only record their
			// card id, and the id from the latest call is applied.
			UIMgr.create2DAsync("Card/Card20_00", cardLink.transform, (GameObject a) => {
				// Cleared before the null check, so a failed load lets a later SetCard start a new
				// one.
				cardIconLoading = false;
				if (a == null) {
					return;
				}
				// カードリンクにオンタップ判定をつけたいので無効化
				a.GetComponent<BoxCollider>().enabled = false;
				cardIcon = a.GetComponent<ui.common.CardIcon20_00>();

				// When the loaded object has no icon component it is destroyed and cardIcon stays
				// null, so the next SetCard loads again.
				if (cardIcon == null) {
					Destroy(a);
					return;
				}
				cardIcon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
				if (pendingCardId != -1) {
					OnSetCard(pendingCardId);
				}
			}, this);
		} else {
			OnSetCard(cardid);
		}
	}

	/// <summary>
	/// Only called once cardIcon is set; showing the icon also reverses an earlier
	/// SetCardHide(true).
	/// </summary>
	private void OnSetCard(int card) {
		SetCardHide(false);
		cardIcon.setDataFromID(card);
	}

	private void SetCard(proto.PartnerCardInfo card)
	{
		if(card!=null){
			SetCard(card.cardid);
		}else{
			// A null card hides the icon only if it already exists; a load still in progress will
			// still show its pending id.
			SetCardHide(true);
		}
	}
	
	private void SetCard(proto.CardInfo card_info) {
		if(card_info!=null){
			SetCard(card_info.cardid);
		}else{
			SetCardHide(true);
		}
	}

	private void SetCardHide(bool value) {
		if (cardIcon != null) {
			cardIcon.gameObject.SetActive(!value);
		}
	}

	/// <summary>
	/// A null or empty honor name hides the whole honor group.
	/// </summary>
	private void SetHonor(string value){
		if(!string.IsNullOrEmpty(value)){
			honor_grp.obj.SetActive(true);
			honor_grp.lbl.text = value;
		}else{
			honor_grp.obj.SetActive(false);
		}
	}

	private void OnClickFollow() {
		if(!canFollow) return;
			
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.playerFollowBtn.AddFollowUser(m_partner_deck_info.userid,
			()=>{
    			// The window's friend state list changes only when res_code is 0; updateItem runs
    			// either way, so the row redraws with the state that results.
    			proto.CommonReceiveData facebook=ServiceLocator< FriendMgr >.Instance.CommonReceiveData_data;
		    	if(facebook.res_code==0){
    				parentWindow.SetForrowUser(m_partner_deck_info.userid);
		    		
				}
		    	updateItem();
				return ;
			}
		);
		
	}

	void OnClickViewDeck() {
    	// Both this window and TeamSlSt are closed, and TeamSlSt is reopened from DeckSl's close
    	// callback.
    	parentWindow.gameObject.SetActive(false);
		TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.Close();
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.OnCloseFunc += () => {
			TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.Open();
		};
		// In solo mode the view gets this rank position's deck from every deck set; otherwise it
		// gets only this row's deck with its owner's userid.
		if(parentWindow.IsSolo) {
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.OpenClearDeckView(parentWindow.GetDailyClearRankDeckList(m_index), 0, 1);
		} else {
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.OpenClearDeckView(new proto.PartnerDeckInfo[]{m_partner_deck_info},m_partner_deck_info.userid, 0);
		}
	}


}
