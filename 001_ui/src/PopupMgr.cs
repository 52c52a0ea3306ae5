/*
 * Queues popup entries pushed by the server and shows them one at a time. OnPopup adds entries
 * whose ids are neither queued nor showing. OpenPopUpWindow starts the chain by moving the head
 * into currentPopupInfo, and OnClose clears it and opens the next until the queue is empty and
 * busy turns false. Web-view popups go to WebMgr, whose close action sends the read notice and
 * advances; other types open their window through addOpenRequest. PopupExecSend reports the
 * current popup as handled, and OnPopupExec runs the stored callback only on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using popup;

/// <summary>
/// ポップアップ情報管理クラス
/// </summary>
public class PopupMgr : INSMonoBehaviour
{
    /// <summary>
    /// ポップUP表示中
    /// </summary>
    bool busy = false;
    /// <summary>
    /// True from the first popup shown until OnClose finds the queue empty.
    /// </summary>
    public bool covering { get { return busy; } }

    /// <summary>
    /// 開いているポップUP情報
    /// </summary>
    proto.PopupInfo current_popup_info;
    public proto.PopupInfo currentPopupInfo
    {
        get { return current_popup_info; }
        set { current_popup_info = value; }
    }

    /// <summary>
    /// ポップUP情報リスト
    /// </summary>
    List<proto.PopupInfo> popupinfoList = new List<proto.PopupInfo>();
    System.Action popupExecCallBack;
    /// <summary>
    /// Counts the queued entries plus the one showing. For example, 3 queued with one open gives 4,
    /// and 3 queued with none open gives 3.
    /// </summary>
    public int popupnum
    {
        get
        {
            if(popupinfoList == null) return 0;

            if(currentPopupInfo == null)
            {
                return popupinfoList.Count;
            }
            return popupinfoList.Count + 1;
        }
    }
    /// <summary>
    /// コンストラクタ(初期化処理)
    /// </summary>
    public bool initialize()
    {
        return true;
    }

    /// <summary>
    /// 開放処理
    /// </summary>
    public bool finalize()
    {
        Clear();
        return true;
    }

    /// <summary>
    /// 保留中のポップUPを表示
    /// </summary>
    public void OpenPopUpWindow()
    {
        _OpenPopupWindow();
    }

    /// <summary>
    /// ポップ情報クリア
    /// </summary>
    public void Clear()
    {
        popupinfoList.Clear();
    }

    /// <summary>
    /// ポップアップ情報取り出し処理
    /// </summary>
    private void _OpenPopupWindow()
    {
        // OnClose nulls currentPopupInfo before calling this, so on that path popupnum equals the
        // queue length.
        if(popupnum > 0)
        {
            Dbg.Log("OpenPopupWindow");
            busy = true;
            // Pop takes index 0, so popups appear in the order they were pushed.
            currentPopupInfo = Pop();
            OpenPopUpWindow(currentPopupInfo);
        }
        else
        {
            busy = false;
        }
    }

    /// <summary>
    /// ポップアップ受信イベント
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnPopup(proto.PopupReceiveData data,proto.CommonReceiveData recv_data)
    {
        Dbg.Log("OnPopup");
        // Only queues the entries; nothing is shown until OpenPopUpWindow or OnClose runs.
        if(data == null) return;

        Push(data.popup);
    }

    /// <summary>
    /// OK処理
    /// </summary>
    public void OnClose()
    {
        Dbg.Log("size:" + popupinfoList.Count.ToString());
        // Clears the web close action so a web popup's closure cannot advance the queue a second
        // time.
        if(TSingleton<WebMgr>.Instance.m_close_action != null)
        {
            TSingleton<WebMgr>.Instance.m_close_action = null;
        }

        currentPopupInfo = null;
        _OpenPopupWindow();
    }
    
    public void PopupExecSend(System.Action callback)
    {
        Dbg.Log("■ポップアップ既読通信送信");
        // With no popup showing, there is nothing to report, so the callback runs at once and no
        // request is sent.
        if(currentPopupInfo == null)
        {
            if(callback != null)callback();
            return;
        }

        // Only one callback is held; a second send before the reply arrives replaces the first.
        popupExecCallBack = callback;
        proto.PopupExecSendData sendData = new proto.PopupExecSendData();
        sendData.popupid = currentPopupInfo.popupid;
        sendData.is_system = currentPopupInfo.is_system;
        proto_cl.ProtoMgr.instance.PopupExecSend( sendData );
    }

    public void OnPopupExec(proto.PopupExecReceiveData data,proto.CommonReceiveData recv_data)
    {
        // On a server error the title-return error dialog opens, and the stored callback does not
        // run.
        if( recv_data.res_code != (int)SV_ERR.NONE )
        {
            DialogMgr.Instance.openErrorDialogDefault(ref recv_data,DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }
        
        if(popupExecCallBack != null)
        {
            popupExecCallBack();
        }
        popupExecCallBack = null;
    }

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="_info">Info.</param>
    private void OpenPopUpWindow( proto.PopupInfo info )
    {
        if(info == null)
        {
            return;
        }

        // Subscribes so that a scene change empties the queue. onBeforeSceneChange removes the
        // subscription again.
        if( scene.SimpleSceneMgr.Instance != null )
        {
            scene.SimpleSceneMgr.Instance.before_change_scene_callback += onBeforeSceneChange;
        }
        if (info.popup_type != (int)POPUP_TYPE.WEB_VIEW)
        {
            addOpenRequest(info, PopupModel.CreateUpdateDictionaly(info));
        }
        else
        {
            // Closing the web view sends the read notice without a callback and then advances to
            // the next popup.
            TSingleton<WebMgr>.Instance.m_close_action = () =>
            {
                PopupExecSend(null);
                OnClose();
            };
            TSingleton<WebMgr>.Instance.openWeb(info.destination, true);
            return;
        }
    }


    public void addOpenRequest(proto.PopupInfo info, Dictionary<string,string> param )
    {
        // Types not listed here, such as WEB_VIEW, open nothing.
        switch((POPUP_TYPE)info.popup_type)
        {
            case POPUP_TYPE.ITEM_SHOP:
                {
                    ui.SpecialItemShopWindow.Open(param);
                }break;
            case POPUP_TYPE.GACHA:
                {
                    ui.SpecialGachaWindow.Open(param);
                }break;
            case POPUP_TYPE.CRYSTAL_SHOP:
                {
                    ui.CrystalPurchaseWindow.Open(param);
                }break;
            case POPUP_TYPE.INFOMATION:
                {
                    ui.InformationWindow.Open(param);
                }break;
            case POPUP_TYPE.MISSION:
                {
                    ui.InduceMissionWindow.Open(param);
                }break;
            case POPUP_TYPE.QUEST:
                {
                    ui.InduceQuestWindow.Open(param);
                }break;
            case POPUP_TYPE.PRESENT:
                {
                    ui.PresentWindow.Open(param);
                }break;
        }
    }

    /// <summary>
    /// ポップアップ保留
    /// </summary>
    /// <param name="_popupinfo">Popupinfo.</param>
    private void Push(proto.PopupInfo[] _popupinfo)
    {
        if(_popupinfo == null)
        {
            return;
        }

        //表示中を除外
        foreach(var info in _popupinfo)
        {
            // Skips the entry already showing; the Find below then skips ids already queued, so
            // each id is queued once.
            if(currentPopupInfo != null)
            {
                if(currentPopupInfo.popupid == info.popupid)
                {
                    continue;
                }
            }

            if(popupinfoList.Find((data)=>{
                return data.popupid == info.popupid;
            }) == null)
            {
                popupinfoList.Add(info);
            }
        }

        Dbg.Log("size:" + popupinfoList.Count.ToString());
    }

    /// <summary>
    /// ポップアップ情報ソートがあるかどうか
    /// </summary>
    /// <returns><c>true</c>, if pop was ised, <c>false</c> otherwise.</returns>
    private bool IsPop()
    {
        return popupinfoList.Count > 0;
    }

    /// <summary>
    /// ポップアップ情報取り出す
    /// </summary>
    /// <returns>The pop.</returns>
    private proto.PopupInfo Pop()
    {
        // Returns null on an empty queue.
        if(popupinfoList.Count == 0)
        {
            return null;
        }
        proto.PopupInfo info = popupinfoList[0];
        popupinfoList.RemoveAt(0);

        return info;
    }

    private bool onBeforeSceneChange(int n, int v, long tick, scene.SimpleSceneMgr.RENDITION r)
    {
        // Empties only the queue; currentPopupInfo and busy are left as they are.
        Clear();

        if( scene.SimpleSceneMgr.Instance != null )
        {
            scene.SimpleSceneMgr.Instance.before_change_scene_callback -= onBeforeSceneChange;
        }
        return true;
    }
}
