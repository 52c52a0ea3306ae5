/*
 * Drives one story row in the sub-story list, reading StoryMgr's SubShowData through the character
 * and section indices chosen earlier. Awake caches the matching section once, and each row's
 * m_index then selects a story inside it. updateItem sets the title, lock, battle, clear and new
 * states, then the reward display through SetReward, then the background through PanelSelect.
 * Selecting or clicking a row writes m_index into StoryMgr.SubStoryIndex, which PanelSelect reads
 * for the highlight. onEdit opens a one-button dialog with the story's unlock text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストーリーリスト用アイテムのアイテム
/// </summary>
public class StSubSl_SubListItem : ui.common.DynamicPickerItem
{
    // プロパティ *各項目表示用UIオブジェクト
    public UISprite		base_BtBase;			// Bボタンの背景
    public UILabel		label_LabelStName;		// ストーリー名ラベル
    public UILabel		label_LabelText;		// テキストラベル
    public UISprite     btn_Base;               // 通常ボタン
    public GameObject   btn_LockInfoBtn = null; // 開放条件表示ボタン
    public GameObject   New_icon;               // New情報アイコン
    public GameObject   Clear_icon;             // クリア情報アイコン
    public GameObject   bonusMark;              // 報酬獲得率UPを通常マーク
    public GameObject   bonusGet;               // 報酬獲得率UPを獲得したマーク
    [SerializeField]
    protected GameObject  bonus;                // 報酬獲得率UPを含んだ親オブジェクト
    [SerializeField]
    protected ui.common.RewardIcon reward_icon; // 報酬アイコン
    [SerializeField]
    protected UISprite    item_base_img;        // 報酬枠

    // ポロパティ *大元のリストで保持した情報
    private GameObject          LockInfoWindow = null;                  // ロック（未開放）アイテムの情報を表示するウインドウ
    private proto.StorySubSectionInfo  stSubSectionInfo;                    // 一つ上の情報が入ったインスタンス
    private proto.RewardInfo    m_reward_info;
    private List<string>        panelList = new List<string>();         // 画像差し替え用文字列リスト

    // ↓ ここから共通処理 *必要に応じて書き換える

    protected override void Awake()
    {
        // 処理は親へ丸投げ
        base.Awake();
        
        //------------------------------
        // 詳細情報&ボタンの取得
        //------------------------------
        StoryMgr	instance	= TSingleton<StoryMgr>.Instance;
        if( instance != null )
        {
            var mainIndex       = instance.SubCharaIndex;
            var sectionIndex    = instance.SubSectionIndex;
            var recvData        = instance.SubShowData;
            // An out-of-range character index yields null instead of throwing, and a null
            // character leaves stSubSectionInfo null; e.g. with 2 characters and SubCharaIndex 2,
            // no section is cached.
            proto.StorySubCharaInfo charaInfo = (mainIndex < recvData.characters.Length) ? recvData.characters[mainIndex] : null;
            stSubSectionInfo    = null;
            if(charaInfo != null)   stSubSectionInfo = (sectionIndex < charaInfo.sections.Length) ? charaInfo.sections[sectionIndex] : null;
        }

        // 切り替えようの配列に格納する
        panelList.Add( "ListBase04_00" );
        panelList.Add( "ListBase04_01" );
        panelList.Add( "ListBase04_02" );
        panelList.Add( "StSubSl_Mode00" );
        panelList.Add( "StSubSl_Mode01" );

        // とりあえず非表示に
        label_LabelText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 破棄時の処理
    /// </summary>
    protected override void OnDestroy()
    {
        // 未開放情報ウィンドウの削除
        if(LockInfoWindow != null) {
            GameObject.Destroy(LockInfoWindow);
            LockInfoWindow = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// 選択を取った時の選択状態の切り替え
    /// </summary>
    /// <param name="isSelect"></param>
    public override void notifySelect(bool isSelect)
    {
        base.notifySelect(isSelect);
        if (isSelect)
        {
            StoryMgr instance = TSingleton<StoryMgr>.Instance;
            // Only gaining selection writes SubStoryIndex; PanelSelect then compares each row
            // against it.
            instance.SubStoryIndex = m_index;
        }

        PanelSelect();
    }

    /// <summary>
    /// クリックされた時の処理
    /// </summary>
    public override void notifyClick(bool isClick)
    {
        base.notifyClick(isClick);

        // 選択されている時の処理
        if (isClick)
        {
            // 保持しているシーン番号の切り替え
            StoryMgr instance = TSingleton<StoryMgr>.Instance;
            instance.SubStoryIndex = m_index;
        }

        PanelSelect();
    }

    /// <summary>
    /// 選択アイテムの変更チェック処理
    /// </summary>
    protected override bool updateItem()
    {
        // 表示としてデフォルトの情報を入れておく
        bonusMark.SetActive(true);
        // Resetting first means each branch below only turns on what applies; e.g. a locked story
        // ends with bonusMark on and the other three off.
        bonusGet.SetActive(false);
        New_icon.SetActive(false);
        Clear_icon.SetActive(false);

        //----------
        // 変数宣言
        //----------
        // 各項目の位置からIdの割り出し（リスト内の要素位置のずれフォロー）
        var baseNum     = m_index;

        // 画像や位置、動きの変更および設定
        proto.StorySubInfo  subStInfo   = stSubSectionInfo.stories[baseNum];
        proto.RewardInfo    reward_info = subStInfo.feature_reward;
        SetLabelStName(subStInfo.title);
        // ロック状態
        if(subStInfo.IsLock())
        {
            // A locked story hides the mode background and shows the lock info button instead.
            base_BtBase.gameObject.SetActive(false);
            btn_LockInfoBtn.gameObject.SetActive(true);
        }
        else
        {
            // 開放済みなら以前と同じ処理で表示
            base_BtBase.gameObject.SetActive(true);
            // バトル情報があるか
            if(subStInfo.HasBattle())
            {
                // panelList[4] marks a story that has a battle and panelList[3] one without.
                base_BtBase.spriteName = panelList[4];
            }
            else
            {
                base_BtBase.spriteName = panelList[3];
            }
            btn_LockInfoBtn.gameObject.SetActive(false);

            // バトルクリア済みかどうか
            if (subStInfo.IsClear())
            {
                // Cleared is checked before new, so a story that is both shows only the clear
                // icon.
                this.Clear_icon.SetActive(true);
                this.bonusMark.SetActive(false);
                if(reward_info != null && 19 > reward_info.type) bonusGet.SetActive(true);
            }
            else if (subStInfo.IsNew())
            {
                // 新規ならNewアイコンを表示
                this.New_icon.SetActive(true);
            }
        }

        // 報酬情報の受け取り
        SetReward();

        // 画像の反転など
        PanelSelect();
        return true;
    }

    /// <summary>
    /// 報酬情報設定
    /// </summary>
    private void SetReward()
    {
        // A story without feature_reward hides the bonus group and the frame.
        this.m_reward_info = stSubSectionInfo.stories[m_index].feature_reward;
        if (this.m_reward_info == null)
        {
            this.bonus.SetActive(false);
            this.item_base_img.gameObject.SetActive(false);
            return;
        }
        // The icon is filled for every story that has a reward, whatever its type; the switch
        // below only decides whether the bonus group and the frame show.
        this.reward_icon.setReward(this.m_reward_info, false, false);

        // Types 6 and 13 show the bonus group without the frame, 8 and 10 show both, and any other
        // type hides both; e.g. type 10 turns on bonus and item_base_img.
        switch (this.m_reward_info.type)
        {
            case 6:
            case 13:
                this.bonus.SetActive(true);
                this.item_base_img.gameObject.SetActive(false);
                break;

            case 8:
            case 10:
                this.bonus.SetActive(true);
                this.item_base_img.gameObject.SetActive(true);
                break;

            default:
                this.bonus.SetActive(false);
                this.item_base_img.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
	/// パネル切り替え用メソッド
	/// </summary>
	private void PanelSelect()
    {
        // 大元のシーンスクリプトのインスタンスを参照する
        var instance    = TSingleton<StoryMgr>.Instance;
        // PanelSelect also runs from notifySelect and notifyClick, so it re-reads the story itself
        // instead of relying on state set in updateItem.
        var baseNum     = m_index;

        // 画像や位置、動きの変更および設定
        proto.StorySubInfo  subStInfo   = stSubSectionInfo.stories[baseNum];

        // 解除済みのチェック
        if (subStInfo.IsLock())
        {
            // 解除前の場合のパターン
            btn_Base.spriteName     = this.panelList[2];
        }
        else
        {
            // 解除後の場合のパターン
            // 選択状態のチェック
            if (m_index == instance.SubStoryIndex)
            {
                // Compared with the index the last select or click wrote; e.g. SubStoryIndex 2
                // highlights only row 2 among unlocked rows.
                btn_Base.spriteName = this.panelList[1];    // クリックされている時
            }
            else
            {
                btn_Base.spriteName = this.panelList[0];    // クリックされていない時
            }
        }
    }
    // ⇒ ここまで共通処理

    // ↓ ここから共通外処理 *必要に応じて書き換える(自作メソッドはここ)

    /// <summary>
    /// ストーリー名の変更
    /// </summary>
    /// <param name="text">変更後のテキスト</param>
    private void SetLabelStName( string text )
    {
        // The name label is switched back on every time a title is set.
        this.label_LabelStName.gameObject.SetActive(true);

        label_LabelStName.text = text;
    }

    /// <summary>
    /// 警告ウィンドウの起動
    /// </summary>
    public void onEdit()
    {
        // 未開放情報ウィンドウの表示
        SetLockInfoWindow();
    }
    /// <summary>
    /// Builds the dialog from the current row's unlock_text after tag conversion, with the title
    /// and button text taken from fixed string table entries.
    /// </summary>
    private void SetLockInfoWindow()
    {
        // 表示するメッセージを作成
        string mes      = StrTable.convTag( stSubSectionInfo.stories[m_index].unlock_text );
        string title    = StrTable.getString( StrTable.MAIN_ID.STORY, 10, 20 );
        string str      = StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 12 );
        TSingleton<DialogMgr>.Instance.openOneBtnDialog(title, mes, str);
    }

    // ⇒ ここまで共通外処理(自作メソッド)

}
