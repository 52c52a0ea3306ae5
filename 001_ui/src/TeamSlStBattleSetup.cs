/*
 * Edits the room password setting used before team battle matching starts. RoomData stores the
 * setting in PlayerPrefs and is loaded once into a copy shared on GameMgr. The window edits its
 * own clone and writes it back only when matching is pressed, so closing or going back discards
 * edits. m_open_init decides whether the next DoInitialize or DoOpen refreshes the screen from the
 * shared copy. It is cleared after each refresh and set again on close, back and matching.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class TeamSlStBattleSetup : ui.cmn.CmnWindowBase
{
    /// <summary>
    /// Shortest password that OnSubmitPassword and SaveRoomSettings accept; with 1, only the empty
    /// string is rejected.
    /// </summary>
    private const int MIN_PASS_LEN = 1;

    #region プロパティ
    /// <summary>
    /// パスワード表示用スプライト
    /// </summary>
    [SerializeField]
    private UISprite m_password_checker_sprite;

    /// <summary>
    /// パスワード入力用ボックス
    /// </summary>
    [SerializeField]
    protected InputLabel m_password_input;

    /// <summary>
    /// OK Button Label
    /// </summary>
    [SerializeField]
    private UILabel m_ok_btn_label;

    /// <summary>
    /// 初回用フラグ
    /// </summary>
    private bool m_open_init = true;

    /// <summary>
    /// 部屋設定情報
    /// </summary>
    private RoomData m_room_data = new RoomData();
    #endregion

    #region 部屋設定情報用クラス
    /// <summary>
    /// 部屋設定情報用クラス
    /// </summary>
    public class RoomData
    {
        /// <summary>
        /// パスワード設定の有無
        /// </summary>
        public int is_password;

        /// <summary>
        /// パスワード
        /// </summary>
        public string password;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoomData()
        {
        }

        public void Load()
        {
            // is_password is used as stored. A non-empty password keeps only its digits, and is
            // emptied unless exactly Const.TEAMBATTLE_ROOM_PASSWORD_LEN digits remain. Example
            // with a length of 4: "12a34" becomes "1234" and is kept, while "12a3" becomes "123"
            // and is cleared.
            is_password = PlayerPrefs.GetInt("PvPRoomData_is_password", 0);
            password = PlayerPrefs.GetString("PvPRoomData_password", string.Empty);

            if (0 < password.Length)
            {
                Regex regex = new Regex("[^0-9]");
                password = regex.Replace(password, string.Empty);

                if (password.Length != Const.TEAMBATTLE_ROOM_PASSWORD_LEN)
                {
                    password = string.Empty;
                }
            }
        }

        public void Save()
        {
            PlayerPrefs.SetInt("PvPRoomData_is_password", is_password);
            PlayerPrefs.SetString("PvPRoomData_password", password);
        }

        public TeamSlStBattleSetup.RoomData Clone()
        {
            // Returns a separate object so the window's edits leave the GameMgr copy alone until
            // SaveRoomSettings replaces it.
            return new TeamSlStBattleSetup.RoomData { is_password = is_password, password = password };
        }
    }
    #endregion

    #region Unity標準メソッド
    /// <summary>
    /// 遷移開始処理継承メソッド
    /// </summary>
    /// <returns>初期化完了</returns>
    protected override bool DoInitialize()
    {
        m_password_input.maxChars = Const.PVP_ROOM_PASSWORD_MAX_LEN;
        m_password_input.me_submit += new Action<string>(OnSubmitPassword);

        // The shared data is created and loaded from PlayerPrefs only on first use; later windows
        // reuse whatever GameMgr already holds.
        if (null == TSingleton<GameMgr>.instance.TeamSlStBattleRmData)
        {
            TSingleton<GameMgr>.instance.TeamSlStBattleRmData = new RoomData();
            TSingleton<GameMgr>.instance.TeamSlStBattleRmData.Load();
        }
        
        m_open_init = true;
        SetupLastInput();
        
        return base.DoInitialize();
    }

    /// <summary>
    /// 遷移完了時処理
    /// </summary>
    protected override void DoOpen()
    {
        // Does nothing right after DoInitialize; it refreshes only after a close, back or matching
        // press has set m_open_init again.
        SetupLastInput();
    }

    /// <summary>
    /// 戻るボタン通知時処理
    /// </summary>
    protected override void DoNotifyBack()
    {
        // Back leaves edits unsaved, and the next refresh reloads them from GameMgr.
        m_open_init = true;
    }
    #endregion

    #region UI設定系
    /// <summary>
    /// 入力情報・ボタン配置設定
    /// </summary>
    private void SetupLastInput()
    {
        if (false == m_open_init)
        {
            return;
        }

        m_room_data = TSingleton<GameMgr>.instance.TeamSlStBattleRmData.Clone();
        // Inverted here because SwitchPassword inverts it again, so the stored value survives
        // while the sprite and input box are still redrawn. Example: stored 1 becomes 0 here, then
        // 1 in SwitchPassword, and the box is shown.
        m_room_data.is_password = ((0 == m_room_data.is_password) ? 1 : 0);
        m_password_input.Text = m_room_data.password;
        // true stops SwitchPassword from starting input during this refresh.
        SwitchPassword(true);
        m_open_init = false;
    }

    /// <summary>
    /// スプライト表示イメージ設定
    /// </summary>
    /// <param name="a_sprite">スプライト</param>
    /// <param name="a_flag">0or1</param>
    private void SetSpriteName(UISprite a_sprite, bool a_flag)
    {
        string temp = a_sprite.spriteName;
        // Replaces the name's last two characters with 00 or 01, so the sprite name must end in a
        // two-digit suffix. Example: a name ending in 01 ends in 00 when a_flag is false.
        a_sprite.spriteName = string.Format("{0}{1:D2}", temp.Substring(0, temp.Length - 2), (object)((!a_flag) ? 0 : 1));
    }
    #endregion

    #region 書き込み系

    /// <summary>
    /// Takes the text from the input box instead of the last submitted value, unless it is shorter
    /// than the submit accepts, then writes it to PlayerPrefs and shares a copy with GameMgr.
    /// </summary>
    private void SaveRoomSettings()
    {
        if (m_password_input.Text.Length >= MIN_PASS_LEN)
        {
            m_room_data.password = m_password_input.Text;
        }
        m_room_data.Save();
        TSingleton<GameMgr>.instance.TeamSlStBattleRmData = m_room_data.Clone();
    }
    #endregion

    #region コールバック
    /// <summary>
    /// Click時コールバック
    /// </summary>
    private void OnClickPassword()
    {
        SwitchPassword(false);
    }

    /// <summary>
    /// チェックボックス表示切替メソッド
    /// </summary>
    private void SwitchPassword(bool a_flag)
    {
        // Each call toggles the setting; callers that must keep the value invert it first, as
        // SetupLastInput does.
        m_room_data.is_password = ((0 == m_room_data.is_password) ? 1 : 0);
        bool isPassword = 1 == m_room_data.is_password;
        this.SetSpriteName(this.m_password_checker_sprite, isPassword);
        m_password_input.SetActive(isPassword);

        // 入力ボックス表示、かつ最大文字数に満たない場合、入力開始
        if (isPassword && m_password_input.Text.Length != m_password_input.maxChars && false == a_flag)
        {
            m_password_input.InputStart();
        }
    }

    /// <summary>
    /// 入力確定時Callback
    /// </summary>
    private void OnSubmitPassword(string obj)
    {
        // The error text gets the minimum and the box's maxChars, and closing the dialog restarts
        // input. Accepted text only goes into m_room_data and is saved when matching is pressed.
        if (obj.Length < MIN_PASS_LEN)
        {
            // エラーダイアログ表示
            TSingleton<DialogMgr>.instance.openErrorDialog(string.Format(StrTable.getString(StrTable.MAIN_ID.PVP, 0, 30), MIN_PASS_LEN, m_password_input.maxChars), delegate(GameObject a_go)
            {
                TSingleton<DialogMgr>.instance.onErrorDialogClose(a_go);
                m_password_input.InputStart();
            }, null);
        }
        else
        {
            m_room_data.password = obj;
        }
    }

    /// <summary>
    /// マッチング開始ボタンコールバック
    /// </summary>
    private void OnClickMatching()
    {
        // 設定保存
        SaveRoomSettings();
        // Setting m_open_init afterwards makes the next open rebuild the screen from the copy just
        // shared with GameMgr.
        Close();
        // 再生成
        m_open_init = true;

        if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null)
        {
            TSceneBaseBehaviourSingleton<TeamSlPl>.instance.notifyMatchingClick();
        }
    }

    /// <summary>
    /// 閉じるボタンコールバック
    /// </summary>
    private void OnClickClose()
    {
        // Closes without SaveRoomSettings, so the next open reloads the shared copy and drops
        // unsaved edits.
        Close();
        m_open_init = true;
    }
    #endregion
}
