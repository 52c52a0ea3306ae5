/*
 * Shows the stage manager's product_time in a label and refreshes it whenever StageMgr raises its
 * update-time event; Initialize subscribes and OnDestroy unsubscribes. Tapping the info button
 * opens the stage quest's info_url in the web view while this panel is open.
 */
using UnityEngine;
using proto;

public class StageSlInfo : UI_InOutObject
{
    [SerializeField] UILabel m_info_label;

    protected override void OnDestroy() {
        if (StageMgr.Instance != null) {
            StageMgr.Instance._notify_update_time -= OnNotifyUpdateTime;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Subscribes to StageMgr's update-time event; call it once, since each call adds another
    /// handler and OnDestroy removes only one.
    /// </summary>
    public void Initialize(){
        StageMgr.instance._notify_update_time += OnNotifyUpdateTime;
    }
    
    public void OpneAndSetData()
    {
        if(isOpened){
            return ;
        }

        SetData();
        this.Open();
    }

    public void SetData()
    {
        // The object is activated while the label is set and then returned to its earlier active
        // state, so a hidden panel stays hidden.
        bool show = gameObject.activeSelf;
        gameObject.SetActive(true);
        
        m_info_label.text = StageMgr.Instance.product_time;

        gameObject.SetActive(show);
    }

    private void OnNotifyUpdateTime()
    {
        SetData();
    }

    void OnClickInfo()
    {
        if(!isOpened){
            return ;
        }

        // Nothing opens unless the panel is open, stage data and its stage_quest exist, and the
        // URL is not empty.
        if(StageMgr.Instance.data == null ){
            return ;
        }

        if(StageMgr.Instance.data.stage_quest == null ){
            return ;
        }

        string url = StageMgr.Instance.data.stage_quest.info_url;
        if(0 < url.Length){
            WebMgr.Instance.openWeb(url, true);
        }
    }
}
