/*
 * Switches between a free-entry enemy panel and a deck-restriction panel for the selected boss,
 * keeping the event button group above the restriction panel. Open picks the panel by whether
 * getDeckLimitInfo returns data and fills the event buttons from the boss group's button strings.
 * While open, Update re-evaluates only after the boss or story id changes from the last one
 * handled; it then refreshes the open panel and moves the button group. Close shuts all three
 * parts and stops Update.
 */
using UnityEngine;
using proto;

public class TeamSlStInfoController : INSMonoBehaviour
{
    //自由参加情報
    [SerializeField] TeamSlStEnInfo enemy_info;
    //デッキ制限情報
    [SerializeField] TeamSlStJoinInfo join_info;
    //ユーザーイベント
    [SerializeField] TeamSlStEventBtnGroup event_btn_group;

    [SerializeField] Transform event_btn_group_transform;

    [SerializeField] float event_btn_group_height;

    bool isOpen;

    Vector3 defTransformPosition;

    //前回の敵ID
    int enemyID = -1;

    void Awake()
    {
        defTransformPosition = event_btn_group_transform.localPosition;
    }

    void Update()
    {
        if (!isOpen) return;

        var manager = TSingleton<TeamBtMgr>.instance;

        if (manager == null) return;

        // Returns when either the selected boss id or the current story id equals the cached id,
        // so the panels are rebuilt only after a change.
        if (manager.mbossIdSelect == enemyID || manager.mstoryIdNow == enemyID ) return;

        //選択された敵のNPCのIDを取得する
        if (manager.mbossInfo != null) enemyID = manager.mbossIdSelect;
        //もし選択されていない場合確保された敵のNPCのIDを取得する
        else if (manager.mstoryInfo != null) enemyID = manager.mstoryIdNow;
        //それもなければ対戦相手が確保されていない状態なので何もしない
        else return;

        // The restriction lookup always uses mbossIdSelect, even when enemyID was taken from
        // mstoryIdNow.
        int questID = TSingleton<TeamBtMgr>.instance.mbossIdSelect;
        var limitInfo = TSingleton<TeamBtMgr>.instance.getDeckLimitInfo(questID);

        //デッキ制限の情報が取れない場合
        if(limitInfo == null )
        {
            if (!enemy_info.isOpen) enemy_info.Open();
            if (join_info.isOpen) join_info.Close();
        }
        else
        {
            if (!join_info.isOpen) join_info.Open();
            if (enemy_info.isOpen) enemy_info.Close();
        }

        if (enemy_info.isOpen) enemy_info.OnUpdate();
        if (join_info.isOpen) join_info.OnUpdate();

        adjustPosition();
    }

    /// <summary>
    /// デッキ制限情報の高さに合わせてイベントボタンの位置を調整します
    /// </summary>
    private void adjustPosition()
    {
        Vector3 move = defTransformPosition;

        if(join_info.isOpen)
        {
            float y = join_info.getHeight();

            // Puts the group centre half its height above the value getHeight reports for the
            // restriction panel. x and z keep their Awake values, and when that panel is closed y
            // returns to its default too.
            move.y = y + event_btn_group_height / 2;
        }

        event_btn_group_transform.localPosition = move;
    }

    public void Open()
    {
        enemyID = -1;
        isOpen = true;

        int questID = TSingleton<TeamBtMgr>.instance.mbossIdSelect;
        var limitInfo = TSingleton<TeamBtMgr>.instance.getDeckLimitInfo(questID);

        //デッキ制限の情報が取れない場合
        if (limitInfo == null)
        {
            if (!enemy_info.isOpen) enemy_info.Open();
        }
        else
        {
            if (!join_info.isOpen) join_info.Open();
        }


        string button1 = string.Empty;
        string button2 = string.Empty;

        // Only the first string of each array is used; a null array leaves an empty string for
        // that side.
        if (TSingleton<TeamBtMgr>.instance.mbossGrpInfo.button_str1 != null) button1 = TSingleton<TeamBtMgr>.instance.mbossGrpInfo.button_str1[0];
        if (TSingleton<TeamBtMgr>.instance.mbossGrpInfo.button_str2 != null) button2 = TSingleton<TeamBtMgr>.instance.mbossGrpInfo.button_str2[0];

        if(TSingleton<TeamBtMgr>.instance.mbossGrpInfo.button_str1 != null || TSingleton<TeamBtMgr>.instance.mbossGrpInfo.button_str2 != null )
        {
            // The group is opened only when at least one array exists. button_str1 feeds the left
            // button and button_str2 the right.
            if (!event_btn_group.isOpen) event_btn_group.Open();
            event_btn_group.setEvent(button1, button2);
        }
    }

    public void Close()
    {
        isOpen = false;
        if (enemy_info.isOpen) enemy_info.Close();
        if (join_info.isOpen) join_info.Close();
        if (event_btn_group.isOpen) event_btn_group.Close();
    }

}
