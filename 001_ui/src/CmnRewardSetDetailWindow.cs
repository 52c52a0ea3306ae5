/*
 * Shows a list of reward entries and opens a detail view that matches the type of the chosen
 * entry. Before opening, the caller stores a reward array with SetLineupInteriorInfos. DoOpen
 * sizes the DynamicList from that array, and each list item reads its entry back through
 * GetLineupRewardInfo. OnOpenInfoWindow sends card rewards to the CardInfoWindow singleton and
 * SPHR and BUDDY rewards to their scenes. Every other type goes to an item info window that is
 * loaded once and kept until this window is destroyed, and NotifyBack hands the back press to an
 * open view first.
 */
using UnityEngine;

using ui;
using ui.cmn;
using ui.common;
using ui.cardinfo;

public class CmnRewardSetDetailWindow : CmnWindowBase
{
    [SerializeField] private UILabel m_title_label;
    [SerializeField] private DynamicList m_item_list;

    /// <summary>
    /// Held by reference from SetLineupInteriorInfos; it must be non-null before the window opens
    /// because DoOpen reads its Length.
    /// </summary>
    private proto.RewardInfo[] m_reward_infos;
    private GachaLineupItemInfoWindow m_item_info_window;

    public void SetTitleLabel(string title_str)
    {
        m_title_label.text = title_str;
    }

    public void SetLineupInteriorInfos(proto.RewardInfo[] reward_info)
    {
        m_reward_infos = reward_info;
    }

    public proto.RewardInfo GetLineupRewardInfo(int index)
    {
        // Returns null for a missing array or an index at or past the end, which both list items
        // and OnOpenInfoWindow treat as nothing to show.
        if (m_reward_infos == null)
        {
            return null;
        }

        if (index >= m_reward_infos.Length)
        {
            return null;
        }

        return m_reward_infos[index];
    }

    public void OnOpenInfoWindow(int id)
    {
        proto.RewardInfo reward_info = GetLineupRewardInfo(id);
        if (reward_info == null)
        {
            return;
        }

        switch((REWARD_TYPE)reward_info.type)
        {
            case REWARD_TYPE.CARD:
            case REWARD_TYPE.CARD_STACK:
            {
                if (TMonoBehaviourSingleton<CardInfoWindow>.Instance != null)
                {
                    TMonoBehaviourSingleton<CardInfoWindow>.Instance.set(reward_info, true);
                    TMonoBehaviourSingleton<CardInfoWindow>.Instance.open( CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE, false, true, 0, CardInfoWindow.BACKBTN_TYPE.BACK, CardInfoStatus.DISP_TYPE.NONE );
                }
                break;
            }
            case REWARD_TYPE.SPHR:
            {
                SphrInfoScene.Instance.Open(reward_info, false, false);
                break;
            }
            case REWARD_TYPE.BUDDY:
            {
                BuddyInfoScene.Instance.Open(reward_info, false, false);
                break;
            }
            default:
            {
                // The first reward that is not a card, SPHR or BUDDY loads the Gacha_WindowInfo
                // prefab asynchronously, and later calls reuse the cached window. The wall is
                // cleared in the callback before any check, so it comes down even when the load or
                // the component lookup fails. On failure the field stays null, so the next call
                // tries the load again.
                if (m_item_info_window == null)
                {
                    ScreenEffectMgr.instance.wall();

                    UIMgr.create2DAsync("Gacha_WindowInfo", Global.ANCHOR.C, Global.LAYER.N,
                        (GameObject cloneObj) =>
                        {
                            ScreenEffectMgr.instance.clearWall();

                            if (cloneObj == null)
                            {
                                return;
                            }

                            m_item_info_window = cloneObj.GetComponent<GachaLineupItemInfoWindow>();
                            if (m_item_info_window == null)
                            {
                                GameObject.Destroy(cloneObj);
                                return;
                            }
                            
                            m_item_info_window.Initialize();
                            // reward_info is the value captured when the load started, so the
                            // window opens on the entry that was pressed.
                            m_item_info_window.open(reward_info, null);
                            return;
                        }, this);
                }
                else
                {
                    m_item_info_window.open(reward_info, null);
                }
                break;
            }
        }
    }

    protected override void DoDestroy()
    {
        if (m_item_info_window != null)
        {
            // The lazily created info window is destroyed together with this window, and the field
            // is cleared so a stale reference is not kept.
            GameObject.Destroy(m_item_info_window.gameObject);
            m_item_info_window = null;
        }
        base.DoDestroy();
    }

    protected override void DoOpen()
    {
        m_item_list.setItemCount(m_reward_infos.Length, true);
        m_item_list.updateItems();
    }

    protected override bool NotifyBack()
    {
        if (TMonoBehaviourSingleton<CardInfoWindow>.Instance != null && TMonoBehaviourSingleton<CardInfoWindow>.Instance.isOpen())
        {
            TMonoBehaviourSingleton<CardInfoWindow>.Instance.notifyBack();
            return true;
        }

        if (SphrInfoScene.Instance != null && SphrInfoScene.Instance.isInitialized)
        {
            SphrInfoScene.Instance.notifyBack();
            return true;
        }

        // Returning true here stops the back press before base.NotifyBack while the item info
        // window is initialized.
        if (m_item_info_window != null && m_item_info_window.IsInitialized)
        {
            return true;
        }

        return base.NotifyBack();
    }

    private void OnCloseButton(GameObject go)
    {
        Close();
    }
}
