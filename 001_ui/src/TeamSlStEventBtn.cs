/*
 * Drives one event button from a command string. setEventData classifies the command through
 * CommandExecutor and hides the button when the type is NONE; otherwise it labels the button from
 * the string table and stores the command. On click, trade, mission and gacha commands are first
 * checked against bits of the notification info's unlock_feature_flag, and a locked feature shows
 * an error dialog instead. Otherwise the command runs, and for every type but WEB, push is called
 * with the current scene id and the boss group id.
 */
using UnityEngine;

public class TeamSlStEventBtn : INSMonoBehaviour
{
    [SerializeField] UILabel lbl;

    private enum EventType
    {
        WEB,      //ブラウザ表示
        TRADE,    //交換
        MISSION,  //ミッション
        GACHA,    //ガチャ
    }

    /// <summary>
    /// Starts as TRADE and is replaced only by setBtnLabel, so its value matters only once a
    /// command has been accepted.
    /// </summary>
    private EventType eventType = EventType.TRADE;
    private string command_data = string.Empty;

    /// <summary>
    /// The getter reads activeInHierarchy, not activeSelf, so it can report false right after being
    /// set true when a parent object is inactive.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    public Vector3 LocalPosition { get { return gameObject.transform.localPosition; } set { gameObject.transform.localPosition = value; } }

    public void setEventData(string command )
    {
        var type = CommandExecutor.GetCommandType(command);
        IsActive = type != CommandExecutor.TYPE.NONE;

        // IsActive is read back through activeInHierarchy here, so a valid command under an
        // inactive parent leaves both the label and the stored command unchanged.
        if(IsActive == true )
        {
            switch (type)
            {
                case CommandExecutor.TYPE.WEB: setBtnLabel(EventType.WEB); break;
                case CommandExecutor.TYPE.TRADE: setBtnLabel(EventType.TRADE); break;
                case CommandExecutor.TYPE.MISSION: setBtnLabel(EventType.MISSION); break;
                case CommandExecutor.TYPE.GACHA: setBtnLabel(EventType.GACHA); break;
            }

            command_data = command;
        }
    }

    private void setBtnLabel(EventType type)
    {
        eventType = type;
        // The enum's ordinal picks the string (WEB 0, TRADE 1, MISSION 2, GACHA 3), so the enum
        // order must match the TEAM_BATTLE entries under id 100.
        lbl.text = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 100, (int)type );
    }

    private void onClickEvent()
    {
        if (command_data == string.Empty) return;

        switch (eventType )
        {
	        //交換がアンロックされていない場合はチュートリアルメッセージを表示する
            case EventType.TRADE:
                if ((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 33554432L) == 0)
                {
                    tutorialErrorDialog();
                    return;
                }
                break;
            //ミッションがアンロックされていない場合はチュートリアルメッセージを表示する
            case EventType.MISSION:
                if ((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 134217728L) == 0)
                {
                    tutorialErrorDialog();
                    return;
                }
                break;
            //ガチャがアンロックされていない場合はチュートリアルメッセージを表示する
            case EventType.GACHA:
                if ((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 1048576L) == 0)
                {
                    tutorialErrorDialog();
                    return;
                }
                break;
        }

        CommandExecutor.ExecCommand(command_data, false);

        if(eventType != EventType.WEB )
        {
            var smgr = TSingleton<scene.SimpleSceneMgr>.instance;
            var sceneID = smgr.nowSceneID;
            var boss_id = TSingleton<TeamBtMgr>.instance.mbossGrpInfo.boss_groupid;
            smgr.push(sceneID, boss_id, 1L, null );
        }
    }
    //機能が未解放で遊べないことを通知するエラーダイアログを開く。
    private void tutorialErrorDialog()
    {
        string messageText = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
        TSingleton<DialogMgr>.instance.openErrorDialogDefault(messageText, DialogMgr.ERROR_DIALOG_CB.CLOSE);
    }
}
