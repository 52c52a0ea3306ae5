/*
 * Shows the clear or attack reward list of the selected stage's raid boss: OpenAndSetInfo stores
 * the chosen TYPE, fills the title, comment and required-point labels, and resizes the reward
 * list, whose rows read the type back through the type property. A long press on a reward in a row
 * calls OnOpenInfoWindow, which sends card, sphere and buddy rewards to their own info screens and
 * other rewards to a gacha item window created on first use. NotifyBack lets any of those screens
 * take the back key before this window closes. DoDestroy removes the item window along with this
 * one.
 */
using System;
using proto;
using UnityEngine;

// stage号のinfo
public class StageInfoRewardWindow : ui.cmn.CmnWindowBase
{
    public enum TYPE
    {
        CLEAR,
        ATTACK,
    }
    
    /// <summary>
    /// Set only by OpenAndSetInfo; list rows read it to choose which reward array to show.
    /// </summary>
    public TYPE type
    {
        get;
        private set;
    }

    [SerializeField] private GameObject m_scale_obj; //スケーリング
    [SerializeField] private UILabel m_title_label; //タイトル文字
    [SerializeField] private UILabel m_comment_label; //説明文字
    [SerializeField] private UILabel m_required_pt_label; //交換ポイント
    
    [SerializeField] private ui.decksl.DeckList m_reward_list;
    public ui.decksl.DeckList reward_list
    {
        get { return this.m_reward_list; }
    }

    // ガチャ抽選結果アイテム詳細
    private GachaLineupItemInfoWindow m_item_info_window;

    //レイド報酬ウィンドウを開いて指定した情報を開く
    public void OpenAndSetInfo(TYPE type)
    {
        this.gameObject.SetActive(true);
        this.m_scale_obj.SetActive(true);
        
        // The type is stored before the list is rebuilt, since each row reads it during
        // updateItems.
        StageQuestRaidBoss raid_info = StageMgr.Instance.select_stage.raid_boss;
        int required_pt = 0;
        int item_count = 0;
        this.type = type;
        if(this.type == TYPE.CLEAR) {
            // The first entry's need_point is shown as the required points; if the array is null
            // both values stay 0 and the list is left empty.
            if(raid_info.clear_reward != null) {
                required_pt = raid_info.clear_reward[0].need_point;
                item_count = raid_info.clear_reward.Length;
            }
        } else {
            if(raid_info.attack_reward != null) {
                required_pt = raid_info.attack_reward[0].need_point;
                item_count = raid_info.attack_reward.Length;
            }
        }
        // Clear uses string ids 0, 1 and 2 under section 30, attack uses 10, 11 and 12; the third
        // takes the required points as its argument.
        this.m_title_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 30, (type == TYPE.CLEAR ? 0 : 10));
        this.m_comment_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 30, (type == TYPE.CLEAR ? 1 : 11));
        this.m_required_pt_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 30, (type == TYPE.CLEAR ? 2 : 12), required_pt);

        //報酬一覧
        this.m_reward_list.setItemIndex(0, false);
        this.m_reward_list.setItemCount(item_count);
        this.m_reward_list.updateItems();
        
        // The scale object is active only while the labels and list are filled and is switched off
        // again before Open.
        this.m_scale_obj.SetActive(false);
        this.Open();
        return;
    }
    
    //対象の情報ウインドウを開く
    public void OnOpenInfoWindow(RewardInfo reward_info)
    {
        if( reward_info == null ){
            return ;
        }

        switch((REWARD_TYPE)reward_info.type){
        case REWARD_TYPE.CARD_STACK:
        case REWARD_TYPE.CARD:
            // Each dedicated screen is used only if its singleton exists; when it does not, the
            // long press has no effect.
            if(TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I != null){
                TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.set(reward_info, false);
                TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.NONE,
                                                                           false,
                                                                           true,
                                                                           0,
                                                                           ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK,
                                                                           ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
            }
            break;
        case REWARD_TYPE.SPHR:
            if(TSceneBaseBehaviourSingleton<SphrInfoScene>.I != null) {
                TSceneBaseBehaviourSingleton<SphrInfoScene>.I.Open(reward_info, false, false);
            }
            break;
        case REWARD_TYPE.BUDDY:
            if(TSceneBaseBehaviourSingleton<BuddyInfoScene>.I != null) {
                TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.Open(reward_info, false, false);
            }
            break;
        default:
            //閲覧ウィンドウ開く・・・開いてない場合は生成もする
            if(this.m_item_info_window == null) {
                // The wall is put up during the async load and cleared first in the callback,
                // whether or not the load produced an object.
                ScreenEffectMgr.Instance.wall();
                UIMgr.create2DAsync("Gacha_WindowInfo", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject go) {
                    ScreenEffectMgr.Instance.clearWall();
                    if(go == null) { return; }
                    this.m_item_info_window = go.GetComponent<GachaLineupItemInfoWindow>();
                    // A loaded object without the expected component is destroyed and the field
                    // stays null, so the next long press tries to load again.
                    if(this.m_item_info_window == null) {
                        UnityEngine.Object.Destroy(go);
                        return;
                    }
                    this.m_item_info_window.Initialize();
                    this.m_item_info_window.open(reward_info, null);
                }, this);
            } else {
                // An existing item window is reopened with the new reward without reloading.
                this.m_item_info_window.open(reward_info, null);       
            }
            break;
        }
        return;
    }

    //ウィンドウが破棄される時
    protected override void DoDestroy()
    {
        //開かれている閲覧ウィンドウ破棄
        if(this.m_item_info_window != null) {
            // This destroys the window's GameObject along with its component. The field is cleared so
            // NotifyBack stops checking it.
            UnityEngine.Object.Destroy(this.m_item_info_window.gameObject);
            this.m_item_info_window = null;
        }
        base.DoDestroy();
    }

    //戻るキーが押された時
    protected override bool NotifyBack(){

        // Open sub-screens are checked in order card info, sphere info, item window; the first
        // open one takes the back key and true stops this window from closing.
        if(TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I != null && TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.isOpen()) {
            TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.notifyBack();
            return true;
        }

        if(TSceneBaseBehaviourSingleton<SphrInfoScene>.I != null && TSceneBaseBehaviourSingleton<SphrInfoScene>.I.isOpen == true) {
            TSceneBaseBehaviourSingleton<SphrInfoScene>.I.notifyBack();
            return true;
        }

        // An open item window takes the back key here without being told to close.
        if(this.m_item_info_window != null && this.m_item_info_window.isOpen == true) {
            return true;
        }

        return base.NotifyBack();
    }

    //閉じる
    void OnClickClose()
    {
        this.Close();
        return;
    }
}
