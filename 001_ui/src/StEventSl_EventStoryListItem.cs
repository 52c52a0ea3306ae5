/*
 * Drives one row of the sub-story list for the event at StoryMgr.EventIndex, which is read once in
 * Awake and kept in stEventSectionInfo. updateItem shows the story title, a locked or open state,
 * a battle or story mode sprite, new/clear badges and a feature reward icon. PanelSelect picks the
 * row background, with locked rows always getting the locked base. Clicking or selecting a row
 * stores its position in StoryMgr.EventStoryIndex. onEdit opens a release window for event-locked
 * stories and an unlock-condition dialog otherwise.
 */
using System;
using UnityEngine;
using proto;
using ui.common;

/*  イベントストーリ選択画面リストItem　* 
 */
public class StEventSl_EventStoryListItem : DynamicPickerItem {
    [SerializeField] protected UISprite baseBtBase;
    [SerializeField] protected UILabel labelStName;
    [SerializeField] protected UILabel labelText;
    [SerializeField] protected UISprite btnBase;
    [SerializeField] protected GameObject btnLockInfoBtn;
    [SerializeField] protected GameObject newIcon;
    [SerializeField] protected GameObject clearIcon;
    [SerializeField] protected GameObject bonusIconMark;
    [SerializeField] protected GameObject bonusIconGet;
    [SerializeField] protected GameObject bonusIcon;
    [SerializeField] protected RewardIcon rewardIcon;
    [SerializeField] protected UISprite itemBaseImg;
    [SerializeField] protected DynamicPicker sEventList;
    
    GameObject LockInfoWindow;
    bool is_init = false;
    /// <summary>
    /// Sprite names by position: 0 normal row, 1 selected row, 2 locked row, 3 story-only mode, 4
    /// mode with a battle.
    /// </summary>
    private System.Collections.Generic.List<string> panelList = new System.Collections.Generic.List<string>();
    
	protected override void OnDestroy()
	{
        // Destroys the lock info window if this row holds one, and clears the reference before the
        // base teardown.
        if(LockInfoWindow != null)
        {
            UnityEngine.Object.Destroy(LockInfoWindow);
			LockInfoWindow = null;
        }
        
        base.OnDestroy();
	}
	
	/// <summary>
	/// The event section is taken once, when the row is first initialised, so a later change to
	/// EventIndex does not reach an existing row.
	/// </summary>
	proto.StoryEventInfo stEventSectionInfo;
    
    protected override void Awake() {
        if (is_init)
        {
            return;
        }
        base.Awake();
		StoryMgr mgr = TSingleton<StoryMgr>.Instance;
		// The bounds check leaves stEventSectionInfo null when EventIndex is past the end of the
		// event list.
		if(mgr != null && mgr.EventShowData != null && mgr.EventShowData.events != null && mgr.EventShowData.events.Length > mgr.EventIndex)
		{
			stEventSectionInfo = mgr.EventShowData.events[mgr.EventIndex];
		}
        panelList.Add("ListBase04_00");
        panelList.Add("ListBase04_01");
        panelList.Add("ListBase04_02");
        panelList.Add("StSubSl_Mode00");
        panelList.Add("StSubSl_Mode01");
        
        labelText.gameObject.SetActive(false);
        
        is_init = true;
    }
    
    public override void notifyClick(bool bSelect) {
        base.notifyClick(bSelect);
        if (bSelect) {
            StoryMgr mgr = TSingleton<StoryMgr>.Instance;
            mgr.EventStoryIndex = index;
        }
        PanelSelect();
    }
	
	/// <summary>
	/// Selection by picker movement updates EventStoryIndex just as a click does.
	/// </summary>
	public override void notifySelect(bool bSelect)
	{
		base.notifySelect(bSelect);
        if (bSelect) {
            StoryMgr mgr = TSingleton<StoryMgr>.Instance;
            mgr.EventStoryIndex = index;
        }
		PanelSelect();
	}
	
        protected override bool updateItem()
        {
            if( false == is_init ){
                Awake();
            }

            // Badges start hidden because the row is reused for other indexes and only one of them
            // is turned back on below.
            newIcon.SetActive(false);
            clearIcon.SetActive(false);

            proto.StorySubEventInfo item_info = stEventSectionInfo.stories[m_index];

            proto.RewardInfo feature_reward_info = item_info.sub.feature_reward;
            bonusIconMark.SetActive(feature_reward_info != null);
            bonusIconGet.SetActive(false);
            SetLabelStName(item_info.sub.title);

            // A story counts as locked if either the normal or the event lock applies; locked rows
            // hide the mode base and show the lock info button instead.
            if( StorySubInfoEx.IsLock(item_info.sub) || StorySubInfoEx.IsEventLock(item_info.sub) ) {
                baseBtBase.gameObject.SetActive(false);
                btnLockInfoBtn.gameObject.SetActive(true);
            } else {
                baseBtBase.gameObject.SetActive(true);
                if(StorySubInfoEx.HasBattle(item_info.sub)) {
                    baseBtBase.spriteName = panelList[4];
                } else {
                    baseBtBase.spriteName = panelList[3];
                }
                btnLockInfoBtn.gameObject.SetActive(false);
                // On a cleared story the pending-bonus mark gives way to the got-bonus mark, which
                // appears only when the reward's type is below REWARD_TYPE.MAX.
                if(StorySubInfoEx.IsClear(item_info.sub)){
                    clearIcon.SetActive(true);
                    bonusIconMark.SetActive(false);
                    bonusIconGet.SetActive(feature_reward_info != null && feature_reward_info.type < (int)REWARD_TYPE.MAX);
                }else if( StorySubInfoEx.IsNew( item_info.sub) ){
                    newIcon.SetActive(true);                
                }
            }
            
            SetReward(feature_reward_info);
            PanelSelect();
            return true;
        }

        protected void SetReward(proto.RewardInfo info)
        {
            // With no reward both icons are hidden and nothing else runs; with a reward the switch
            // below decides what is shown.
            bool vible = (info != null);
            bonusIcon.gameObject.SetActive(vible);
            itemBaseImg.gameObject.SetActive(vible);
            if( !vible ){
                return ;
            }
            rewardIcon.setReward(info, false, false);
            switch(info.type)
            {
                // Sphere and buddy rewards show the bonus icon without the item base; the two
                // expansion types show both; every other type hides both, while the reward icon is
                // still set.
                case (int)REWARD_TYPE.SPHR:
				case (int)REWARD_TYPE.BUDDY:
                    bonusIcon.SetActive(true);
                    itemBaseImg.gameObject.SetActive(false);
                    break;
                case (int)REWARD_TYPE.EXPANSION_TABLE:
                case (int)REWARD_TYPE.EXPANSION_CHARACTER:
                    bonusIcon.SetActive(true);
                    itemBaseImg.gameObject.SetActive(true);
                    break;
                default:
                    bonusIcon.SetActive(false);
                    itemBaseImg.gameObject.SetActive(false);
                    break;
            }
        }

        void PanelSelect(){
            proto.StorySubEventInfo item_info = stEventSectionInfo.stories[m_index];
            // The lock check comes first, so a locked row keeps the locked background even while
            // it is selected.
            if(StorySubInfoEx.IsLock(item_info.sub) || StorySubInfoEx.IsEventLock(item_info.sub) ) {
                btnBase.spriteName = panelList[2];
            } else if (m_index == sEventList.item_select_index) {//isSelected
                btnBase.spriteName = panelList[1];
            } else {
                btnBase.spriteName = panelList[0];
            }
        }

        void SetLabelStName(string str){
            labelStName.gameObject.SetActive(true);
            labelStName.text = str;
        }
	
	public void onEdit(){
        proto.StorySubEventInfo item_info = stEventSectionInfo.stories[m_index];
        
        
        // Event-locked stories open StoryMenu's release window; any other story, locked or not,
        // shows the unlock-condition dialog.
        if( StorySubInfoEx.IsEventLock(item_info.sub) ){

            TSceneBaseBehaviourSingleton<StoryMenu>.I.openStoryReleaseWindow(stEventSectionInfo.stories[m_index]);
        
}else {
            SetLockInfoWindow();
        }
    }

    //解放条件ウィンドウ表示
    private void SetLockInfoWindow()
    {
        // One-button dialog whose title and button text come from the string table, with the
        // story's unlock_text, after tag conversion, as the body.
        TSingleton<DialogMgr>.Instance.openOneBtnDialog(
				StrTable.getString(111, 10, 20),
				StrTable.convTag(stEventSectionInfo.stories[m_index].sub.unlock_text),
				StrTable.getString(100, 0, 12),
				null, null, null, null,
				Global.LAYER.N
			);
    }
}
