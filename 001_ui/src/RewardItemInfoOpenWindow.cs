/*
 * Opens the detail view that fits a reward, using either the info held by the serialized
 * RewardIcon or one passed in. Cards go to the card info window, SPHR and BUDDY go to their info
 * scenes, and every other type goes to a gacha lineup item window. That item window is loaded on
 * first use with UIMgr.create2DAsync and cached in itemInfoWindow, so later calls reopen the same
 * instance.
 */
using UnityEngine;

public class RewardItemInfoOpenWindow : INSMonoBehaviour
{
    [SerializeField]
    ui.common.RewardIcon rewardIcons;


    GachaLineupItemInfoWindow itemInfoWindow;

    UIHoldButtonMessage uiHoldButton;

    void Start()
    {
        this.uiHoldButton = this.GetComponent<UIHoldButtonMessage>();
        // Requires a UIHoldButtonMessage on the same GameObject, and sets a 0.3 hold time on it.
        this.uiHoldButton.holdtime = 0.3f;
    }

    public void OpenInfoAsync()
    {
        proto.RewardInfo rewardInfo = rewardIcons.rewardInfo;
        OnOpenInfoWindow(rewardInfo);
    }

    public void OnOpenInfoWindow(proto.RewardInfo info)
    {
        proto.RewardInfo rewardInfo = info;
        if (rewardInfo == null)
        {
            return;
        }
        switch ((REWARD_TYPE)rewardInfo.type)
        {
            case REWARD_TYPE.CARD_STACK:
            case REWARD_TYPE.CARD:
                TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.set(rewardInfo, true);
                TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE, false, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
                return;
            case REWARD_TYPE.SPHR:
                TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.Open(rewardInfo, false, true);
                return;
            case REWARD_TYPE.BUDDY:
                TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.Open(rewardInfo, false, true);
                break;
            default:
                if (itemInfoWindow == null)
                {
                    // The screen wall goes up before the asynchronous load and is cleared first
                    // thing in the callback, whatever the load's outcome.
                    TSingleton<ScreenEffectMgr>.Instance.wall();
                    UIMgr.create2DAsync("Gacha_WindowInfo", Global.ANCHOR.C, Global.LAYER.FX2, delegate (GameObject go)
                        {
							TSingleton<ScreenEffectMgr>.Instance.clearWall();
                            if (go == null)
                            {
                                return;
                            }
                            this.itemInfoWindow = go.GetComponent<GachaLineupItemInfoWindow>();
                            // If the loaded object lacks the expected component, it is destroyed
                            // and the field stays null, so the next call loads it again.
                            if (this.itemInfoWindow == null)
                            {
                                Object.Destroy(go);
                                return;
                            }
                            this.itemInfoWindow.Initialize();
                            this.itemInfoWindow.open(rewardInfo, null);
                        }, this);
                    return;
                }
                this.itemInfoWindow.open(rewardInfo, null);
                break;
        }
    }
}
