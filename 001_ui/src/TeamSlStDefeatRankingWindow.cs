/*
 * Lists daily clear rankings for the current team-battle boss. OnOpenAndSetData reads the boss
 * group and boss info from TeamBtMgr, fills the header, works out solo mode, selects MERCENARY,
 * stores mdailyClear as rankData and sizes the picker. Rows read rankData back through the getters
 * and the selected deck index. The job type buttons change the selection and refill the list, and
 * SetForrowUser edits rankData's friend states so that redrawn rows show the follow.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamSlStDefeatRankingWindow : ui.cmn.CmnWindowBase
{
    #region SerializeFields
    [SerializeField]
    private GameObject scaleObj = null;
    [SerializeField]
    private ui.common.DynamicPicker rankingList = null;

    [SerializeField]
    private GameObject typeButtonSetObj = null;
    [SerializeField]
    private GameObject[] typeButtonObj = null;
    [SerializeField]
    private UISprite[] typeButtonSprite = null;

    [SerializeField]
    private UILabel enemyName = null;
    [SerializeField]
    private UILabel enemyDifficulty = null;
    [SerializeField]
    private UISprite enemyTypeSprite = null;
    #endregion

    // 現在表示中のアーサータイプ
    private JOB_TYPE selectJobType;
    
    /// <summary>
    /// Set from the boss's is_only_my_deck (non-zero means solo); in solo mode the type buttons are
    /// hidden and deck index 0 is always used.
    /// </summary>
    private bool isSolo =false;

    // 順位表情報
    private proto.DailyClearRankShowReceiveData rankData = null;

    public bool IsSolo { get { return isSolo; }}

    public void SetWait() {
        InitWait();
    }

    public void EndWait() {
        InitWaitEnd();
    }

    protected override void DoClose() {
        // The manager's fetched card list is cleared before the base close runs.
        TSingleton<TeamBtMgr>.Instance.ClearGetCardList();
        base.DoClose();
    }

    // 順位表情報を返す
    public proto.DailyClearRankShowReceiveData GetDailyClearRankShowReceiveData() {
        return rankData;
    }
    
    // プレイヤーのデッキ情報配列を返す
    public proto.PartnerDeckInfo[] GetDailyClearRankDeckList(int index) {
        // Takes the index-th rank entry from each deck set that is long enough; shorter sets are
        // skipped, so the result can be shorter than deck.Length.
        List<proto.PartnerDeckInfo> playerDeckList = new List<proto.PartnerDeckInfo>();
        
        for(var i = 0; i < rankData.deck.Length; i++) {
            if(rankData.deck[i].ranks!=null && rankData.deck[i].ranks.Length > index) {
                playerDeckList.Add(rankData.deck[i].ranks[index].partner_deck);
            }
        }
        
        return playerDeckList.ToArray();
    }
    /// <summary>
    /// An existing FRIEND entry becomes FRIEND_FOLLOW, and any other existing entry becomes FOLLOW.
    /// A missing user is added as FOLLOW by copying into a new, longer array. With a null list
    /// nothing is recorded.
    /// </summary>
    public void SetForrowUser (int userid) {
        if(rankData.friend_state_list!=null){
			proto.FriendStateInfo state=System.Linq.Enumerable.FirstOrDefault(rankData.friend_state_list,(info)=>(info.userid == userid)) as proto.FriendStateInfo;
			if(state!=null){
        		if(state.friend_state == (int)FRIEND_STATE.FRIEND){
    	    		state.friend_state =(int)FRIEND_STATE.FRIEND_FOLLOW;
    	    	}else{
				    state.friend_state =(int)FRIEND_STATE.FOLLOW;
				}
	    	}else{
	    		proto.FriendStateInfo newForrow=new proto.FriendStateInfo();
	    		newForrow.userid=userid;
	    		newForrow.friend_state=(int)FRIEND_STATE.FOLLOW;
				List< proto.FriendStateInfo > newList=new List<proto.FriendStateInfo>(rankData.friend_state_list);
				newList.Add(newForrow);
				rankData.friend_state_list=newList.ToArray();
	    	}
	    }
	}

    // 開いている順位ランキングのデッキ情報のインデックスを返す
    // 0 ソロデッキの場合
    // 1 以降 アーサータイプに対応したデッキ情報
    public int GetSelectDeckIndex() {
        if(isSolo) {
            return 0;
        }

        // Job values start at 1, as the button loop assumes, so a job value of 2 selects deck
        // index 1.
        return (int)selectJobType - 1;
    }

    public void OnOpenAndSetData() {
        TeamBtMgr mgr = TSingleton<TeamBtMgr>.Instance;
        if(mgr==null){
             return;
        }
        proto.TeamBattleBossGroupInfo groupInfo = mgr.mbossGrpInfo;
        proto.TeamBattleBossInfo bossInfo = mgr.mbossInfo;
        if(groupInfo == null || bossInfo == null)
            return;

        isSolo = bossInfo.is_only_my_deck == 0 ? false : true;

        typeButtonSetObj.gameObject.SetActive(!isSolo);

        // The enemy icon comes from the boss whose group id matches; if more than one matches, the
        // last one wins.
        foreach(TeamBtBossData data in mgr.mbossList) {
            if(data.BossGroupInfo.boss_groupid == groupInfo.boss_groupid) {
                enemyTypeSprite.spriteName = data.IconName;
            }
        }

        // ボス名、難易度の表示
        enemyName.text = groupInfo.name;
        enemyDifficulty.text = bossInfo.difficulty;

        // Every open starts again on MERCENARY before the list is filled.
        UpdateArthurTypeButton(JOB_TYPE.MERCENARY);

        rankData = TSingleton<TeamBtMgr>.Instance.mdailyClear;
        OnSetListData();
        
        // scaleObj is turned off before Open.
        if(! isOpen){
            scaleObj.SetActive(false);
             Open();
         }
    }

    protected override bool DoInitialize() {
        base.gameObject.SetActive(false);

        return true;
    }

    protected void OnSetListData() {
        if(rankData == null) {
            return;
        }

        // The count is cleared first so that switching to a type with missing data leaves an empty
        // list instead of old rows.
        rankingList.setItemCount(0);

        if(rankData==null)return ;
        if(rankData.deck==null)return ;
        if(rankData.deck[GetSelectDeckIndex()]==null)return;
        if(rankData.deck[GetSelectDeckIndex()].ranks==null)return;
        
        rankingList.setItemCount(rankData.deck[GetSelectDeckIndex()].ranks.Length);
        // Scrolls back to the first row after a refill.
        rankingList.setItemIndex(0, false);
    }

    protected void UpdateArthurTypeButton(JOB_TYPE jobType) {
        selectJobType = jobType;
        for(int i = 1; i < 5; i++) {
            // The last two characters of each button sprite name are replaced: "01" for the
            // selected job value and "00" for the rest. Selecting value 3 marks
            // typeButtonSprite[2].
            string tmpSpriteName = typeButtonSprite[i-1].spriteName.Substring(0, typeButtonSprite[i-1].spriteName.Length - 2);
            typeButtonSprite[i-1].spriteName = tmpSpriteName + string.Format("{0:d2}", (int)selectJobType == i ? 1 : 0);
        }
    }

    #region ADButton
    void OnClickClose() {
        Close();
    }

    void OnClickMercenary() {
        UpdateArthurTypeButton(JOB_TYPE.MERCENARY);
        OnSetListData();
    }

    void OnClickMillionaire() {
        UpdateArthurTypeButton(JOB_TYPE.MILLIONAIRE);
        OnSetListData();
    }

    void OnClickThief() {
        UpdateArthurTypeButton(JOB_TYPE.THIEF);
        OnSetListData();
    }

    void OnClickSinger() {
        UpdateArthurTypeButton(JOB_TYPE.SINGER);
        OnSetListData();
    }
    #endregion // ADButton
}
