/*
 * Drives the party-selection screen for quest and PvP battles. For each ARTHUR_TYPE it builds a
 * list of the player's complete own decks and, optionally, partners' follow decks, and feeds these
 * lists to the member-slot and list child UIs. Open and Close fan out to the child widgets and
 * track m_is_open, which several handlers check before acting. The list shown for the selected
 * slot depends on the shared current DECK_TAG, which the toggle group switches. On Next, the slots
 * are copied into the participating-deck array, checked with DeckUtility, and passed to
 * next_callback; the battle-setup and matching windows load asynchronously on first use, are
 * reused after that, and are destroyed with this object.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using proto;

/// <summary>
/// Scene-wide singleton, so PartnerDataList.PartnerList and other callers reach the current deck
/// tag through TSceneBaseBehaviourSingleton&lt;TeamSlPl&gt;.Instance.
/// </summary>
public class TeamSlPl : TSceneBaseBehaviourSingleton<TeamSlPl>
{
    #region Delegate

    /*
	 * 　次の選択時コールバック
	 */
    public event System.Action<TeamSlPl.PartnerData[], TeamSlPl.NEXT> next_callback;

    /*
	 * 　戻る選択時コールバック
	 */
    public event System.Action return_callback;

    #endregion

    #region field

    //メンバー表示UI
    [SerializeField]
    private TeamSlPlMember m_member;

    //一覧UI
    [SerializeField]
    private TeamSlPlList m_list;

    //サイドボタンUI
    [SerializeField]
    private TeamSlPlSideBtn m_sidebtn;
    //戻るボタン
    [SerializeField]
    private TeamSlPlBackBtn m_backbtn;

    //ランクボタン
    [SerializeField]
    private TeamSlPlRank m_rank;

    //オートボタン
    [SerializeField]
    private ui.teamsl.TeamSlPlAutoBtn m_auto_btn;

    //オートボタンのウィンドウ
    [SerializeField]
    private ui.teamsl.TeamSlPlAutoBtnWindow m_auto_btn_window;

    //編成情報一覧切り替えボタン
    [SerializeField]
    private UI_InOut m_deck_tag;
    /// <summary>
    /// Toggle group whose selected index is cast straight to DECK_TAG in OnChangeDeckDispState, so
    /// toggle 0 shows follow decks and toggle 1 shows own decks.
    /// </summary>
    [SerializeField]
    private ui.common.ToggleGroup m_deck_change_toggle;

    //全体UIオープン状態等
    private bool m_is_open = false;

    //ルール説明共通ウィンドウ
    private ui.cmn.CmnWindow02 m_window;

    //バトル設定ウィンドウ
    private TeamSlStBattleSetup m_btl_setup;
    //マッチング待機ウィンドウ
    private ui.cmn.CmnWindow06 m_matching_window;

    //現在の編成表示
    private TeamSlPl.DECK_TAG m_now_deck_tag = TeamSlPl.DECK_TAG.FOLLOW_DECK;
    //最後に選択したメンバーの番号
    private int m_last_select_member_index = 0;
    /// <summary>
    /// One PartnerDataList per ARTHUR_TYPE, rebuilt from scratch by SetArthurPartnerInfo and
    /// SetArthurPartnerInfoMyDeckOnly; GetArthurPartnerList searches it linearly by type.
    /// </summary>
    private List<PartnerDataList> m_partners_list = new List<PartnerDataList>();
    /// <summary>
    /// List for the member slot currently selected, or null when no slot is selected or no list
    /// exists for its type; onMemberSelection sets it.
    /// </summary>
    private PartnerDataList m_partners = null;

    //編成情報一覧のリスト番号
    private int m_deck_view_list_idx = 0;

    //参戦デッキ情報
    private PartnerData[] m_participate_infos = null;
    #endregion

    #region Property

    /*
	 * メンバー表示UI
	 */
    public TeamSlPlMember getTeamSlPlMember
    {
        get { return this.m_member; }
    }

    /*
	 * 一覧UI
	 */
    public TeamSlPlList getTeamSlPlList
    {
        get { return this.m_list; }
    }

    /*
	 * 全パートナーリスト
	 */
    public List<PartnerDataList> get_partners_list
    {
        get { return this.m_partners_list; }
    }

    /*
	 * 今選択されているPartnerDataList
	 */
    public PartnerDataList get_partners
    {
        get { return this.m_partners; }
    }

    /*
	 * 参戦デッキ情報
	 */
    public PartnerData[] get_participate_infos
    {
        // Stays null until next() runs with a subscriber; after that it holds one entry per member
        // slot, including null entries for empty slots.
        get { return this.m_participate_infos;}
        private set { this.m_participate_infos = value; }
    }

    /*
	 * 参戦デッキ情報(形式変換後)
	 */
    public DeckInfo[] get_participate_deck_infos
    {
        // Keeps only the player's own decks (is_mydeck), so follow decks drop out; e.g. three
        // slots holding one own deck and two follow decks give an array of length 1. Returns null
        // before next() has filled the participating array.
        get {
            if (this.m_participate_infos == null) {
                return null;
            } else {
                List<DeckInfo> decks = new List<DeckInfo>();
                for (int i = 0; i < this.m_participate_infos.Length; i++) {
                    PartnerData data = this.m_participate_infos[i];
                    if (data.is_mydeck){
                        decks.Add(data.deck);
                    }
                }
                return decks.ToArray();
            }
        }
    }

    /*
	 * アーサーの操作モード
	 */
    public battle.ARTHUR_OPERATE_MODE get_arthur_operate_mode
    {
        // The operate mode lives on the auto button, which onChangeOperateMode updates when the
        // auto window reports a choice.
        get { return this.m_auto_btn.operate_mode; }
    }

    /*
	 * 編成表示ラベル
	 */
    public TeamSlPl.DECK_TAG get_now_deck_tag
    {
        get { return this.m_now_deck_tag; }
    }
    #endregion

    #region Utility

    /*
	 * 画面のモード設定
	 */
    public void setMode(MODE a_mode)
    {
        // Only the side buttons, rank and auto button react to the mode; the member and list UIs
        // are not told.
        this.m_sidebtn.setMode(a_mode);
        this.m_rank.setMode(a_mode);
        this.m_auto_btn.setMode(a_mode);
    }

    /*
	 * スケジュールのボタン状態を更新する
	 */
    public void updateSchedule()
    {
        if (TSingleton<PvPMgr>.Instance == null ||
            TSingleton<PvPMgr>.Instance.pvpShowData == null) {
            return;
        }
    }

    /*
	 * 指定したアーサーPartnerデータリストの取得
	 * 存在しない場合はnullを返す
	 */
    public PartnerDataList GetArthurPartnerList(ARTHUR_TYPE a_type)
    {
        // Returns the first list of the given type; the Set methods add one list per type, so a
        // match is unique in practice.
        foreach (var data in this.m_partners_list) {
            if (data.type == a_type) {
                return data;
            }
        }
        return null;
    }

    //参戦デッキ情報をマイデッキのみのものに切り替える
    public void SetArthurPartnerInfoMyDeckOnly()
    {
        CardMgr card_mgr = TSingleton<CardMgr>.Instance;
        // Both the partner lists and the member slots are cleared together, so slot indices never
        // point into a discarded list.
        this.m_partners_list.Clear();
        this.m_member.Clear();

        // Builds one list per ARTHUR_TYPE starting at MERCENARY while the numeric type stays below
        // 5, so it does not depend on any ArthurPartnerInfo from the server.
        for (ARTHUR_TYPE i = ARTHUR_TYPE.MERCENARY; (int)i < 5; i++) {
            PartnerDataList data = new PartnerDataList();
            data.type = i;
            // My decks keep the order of card_mgr.cardshow_data.decks here; they are not sorted by idx.
            for (int j = 0, max = card_mgr.cardshow_data.decks.Length; j < max; ++j) {
                DeckInfo deck = card_mgr.cardshow_data.decks[j];

                if (deck.arthur_type == (int)i) {
                    // デッキに未設定のカードがなければ使用可能とする。
                    bool bit = true;
                    // A card id of 0 marks an empty slot; one empty slot is enough to drop the
                    // whole deck from the list.
                    foreach (long card in deck.card_uniqid) {
                        if (card == 0) {
                            bit = false;
                            break;
                        }
                    }
                    
                    if (bit) {
                        PartnerData datas = new PartnerData();
                        datas.SetDeckData(deck);
                        data.my_decks.Add(datas);
                    }
                }
            }
            this.m_partners_list.Add(data);
        }
    }

    /*
	 * 参戦デッキ情報から設定情報を取得する
	 */
    public void setArthurPartnerInfo(PartnerDeckInfo a_info)
    {
        var info = a_info;
        // Nothing to update when no lists have been built yet.
        if (this.m_partners_list == null || this.m_partners_list.Count < 0) {
            return;
        }

        var v = this.m_partners_list.Find(a => a.type == (ARTHUR_TYPE)info.arthur_type);
        if (v == null || v.follow_decks == null) {
            return;
        }

        // Matches on userid alone, inside the list already picked by arthur_type; the index found
        // is a position in follow_decks.
        int i = v.follow_decks.FindIndex((partner_data) => {return info.userid == partner_data.partner.userid;});
        if (i < 0 || v.follow_decks.Count <= i) {
            return;
        }
        var data = v.follow_decks[i];
        if (data == null) {
            return;
        }

        // Updates the stored PartnerData in place, so every list or slot holding this same object
        // sees the new values.
        data.SetDataFromPartnerDeckInfo(info);

        //現在の人を參考にしていたらチーム編成も更新する
        TeamSlPlInfo memberInfo = this.m_member.GetMemberInfo((ARTHUR_TYPE)info.arthur_type);
        // The slot is refreshed only when it points at the same follow_decks index that was just
        // updated; other slots of this type keep their data.
        if(memberInfo != null && memberInfo.info_idx == i){
            this.m_member.SetMemberInfo((ARTHUR_TYPE)info.arthur_type, data, i);
        }

    }

    /*
	 * 参戦デッキ情報から設定情報を取得する
	 */
    public void SetArthurPartnerInfo(ref ArthurPartnerInfo[] a_info, bool my_deck_only)
    {
        CardMgr card_mgr = TSingleton<CardMgr>.Instance;
        this.m_partners_list.Clear();
        this.m_member.Clear();

        // Produces one PartnerDataList for each entry of a_info, in the order given, so the types
        // present depend on the server data.
        foreach (ArthurPartnerInfo arthur in a_info) {
            PartnerDataList partners = new PartnerDataList();
            partners.type = (ARTHUR_TYPE)arthur.arthur_type;
            // With my_deck_only set, follow_decks stays empty; Open then treats this as having no
            // partner data and starts on the MY_DECK tag.
            if (!my_deck_only) {
                foreach (PartnerInfo info in arthur.partners) {
                    PartnerData datas = new PartnerData();
                    datas.SetPartnerData(info);
                    partners.follow_decks.Add(datas);
                }
            }

            DeckInfo[] deck_arr = Array.FindAll(card_mgr.cardshow_data.decks, (a) => { return a.arthur_type == arthur.arthur_type; });
            // Sorts own decks by ascending idx (a.idx - b.idx), unlike
            // SetArthurPartnerInfoMyDeckOnly, which keeps the source order.
            Array.Sort(deck_arr, (a,b) => { return a.idx - b.idx; });
            List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> burst_armed_flg_list = GameMgr.Instance.IsBurstArthurChecks();

            for (int j = 0, max = deck_arr.Length; j < max; ++j) {
                DeckInfo deck = deck_arr[j];
                if (deck.arthur_type == arthur.arthur_type){
                    bool bit = true;
                    foreach (long card in deck.card_uniqid) {
                        if (card == 0) {
                            bit = false;
                            break;
                        }
                    }

                    //現在バーストが有効かどうかチェック。バーストが有効でバディなしならスケジュール編成に表示しない
                    if(burst_armed_flg_list[deck.arthur_type - 1].Item2 == true && deck.buddy_uniqid[0] == 0){
                        bit = false;
                    }

                    if (bit) {
                        PartnerData datas = new PartnerData();
                        datas.SetDeckData(deck);
                        partners.my_decks.Add(datas);
                    }
                }
            }
            this.m_partners_list.Add(partners);
        }
    }

    /*
	 * 開く（初期化）
	 */
    public void Open(bool animation = true)
    {
        // Puts up an input wall while the screen opens; the back button's open callback clears it.
        TSingleton<ScreenEffectMgr>.Instance.wall();

        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.getMenuTitle.SetTitle(menu.Title.BattleSelectParty, true);
        this.m_rank.Open();
        this.m_member.Open();
        this.m_list.Open();
        this.m_sidebtn.Open();
        this.m_auto_btn.Open();
        
        this.m_backbtn.Open(() => {
            TSingleton<ScreenEffectMgr>.Instance.clearWall();
        });

        this.m_deck_tag.ChangeInOut(UI_InOut.ANIMATION.In);

        // FindIndex returns -1 when no list has any follow deck; e.g. after a my_deck_only build
        // every follow_decks is empty, so the tag becomes MY_DECK, otherwise FOLLOW_DECK.
        bool need_player_data = m_partners_list.FindIndex(f => f.follow_decks != null && f.follow_decks.Count > 0) < 0;
        this.m_now_deck_tag = need_player_data ? DECK_TAG.MY_DECK : DECK_TAG.FOLLOW_DECK;

        PartnerData data = new PartnerData();

        // The player's own deck (select_deck_info) is always shown as the player slot, separate from the
        // partner slots.
        data.SetDeckData(TSingleton<CardMgr>.Instance.select_deck_info);
        this.m_member.SetPlayerArthur(data);

        // Restores the cursor to the slot chosen last, which onReturn resets to 0.
        this.m_member.MoveCursorMember(this.m_last_select_member_index, animation);

        PvPMgr pvp_mgr = TSingleton<PvPMgr>.Instance;
        // Rank is shown only when PvP data is loaded; otherwise the rank widget keeps whatever it
        // showed before.
        if (pvp_mgr != null && pvp_mgr.pvpShowData != null) {
            this.m_rank.setRank(pvp_mgr.pvpShowData.pvp_point);
        }

        if (this.m_partners != null) {
            // Resets the deck-view index only when a list was already selected before this Open.
            this.m_deck_view_list_idx = 0;
        }

        // Set last, so handlers that check m_is_open act only after every child has been opened.
        this.m_is_open = true;
    }

    /*
	 *  閉じる
	 */
    public void Close()
    {
        // Guards against closing twice; the matching and battle-setup windows are closed here as
        // well.
        if (!m_is_open) {
            return;
        }

        this.m_rank.Close();
        this.m_member.Close();
        this.m_list.Close();
        this.m_sidebtn.Close();
        this.m_auto_btn.Close();
        // The auto window is closed here although Open does not open it, because onClickAutoBtn
        // may have left it open.
        this.m_auto_btn_window.Close();
        this.m_backbtn.Close();
        this.m_deck_tag.ChangeInOut(UI_InOut.ANIMATION.Out);
        if (this.m_btl_setup != null) {
            this.m_btl_setup.Close();
        }
        this.closeMatchingWindow();

        this.m_is_open = false;
    }

    #endregion

    #region callback

    /// <summary>
    /// Destroys only the windows created at runtime by this class; the serialized children belong
    /// to the scene.
    /// </summary>
    protected override void OnDestroy()
    {
        if (this.m_window != null) {
            GameObject.Destroy(this.m_window.gameObject);
            this.m_window = null;
        }

        if (this.m_btl_setup != null) {
            GameObject.Destroy(this.m_btl_setup.gameObject);
            this.m_btl_setup = null;
        }

        if (this.m_matching_window != null) {
            GameObject.Destroy(this.m_matching_window.gameObject);
            this.m_matching_window = null;
        }

        base.OnDestroy();
    }

    /*
	 * ポストスタート時
	 */
    override protected System.Collections.IEnumerator PostStart()
    {
        // The background texture is loaded only when the current scene is not the stage-start
        // scene.
        if (TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID != (int)scene.SCENE_ID.SCENE_STAGE_START){
            TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", "Bg_TeamSlPl00/Bg_TeamSlPl00", this);
        }

        // instanceNoCreate checks for the container without creating it, so initialize runs only
        // the first time.
        if (TSingleton<PvPRankContainer>.instanceNoCreate == null) {
            TSingleton<PvPRankContainer>.instance.initialize(null);
        }
        // Subscribes the deck-tag toggle and the auto-button events here, once per object, so Open
        // can run many times without adding duplicate handlers.
        this.m_deck_change_toggle.OnGroupStateChangeFunc += this.OnChangeDeckDispState;

        // オートボタンのコールバック関数を設定。
        this.m_auto_btn.m_on_click_callback += this.onClickAutoBtn;
        this.m_auto_btn_window.m_on_change_operate_callback += this.onChangeOperateMode;
        this.m_auto_btn_window.m_on_close_callback += this.onCloseAutoBtnWindow;

        // 最初はウィンドウを非アクティブ状態にしておく
        this.m_auto_btn_window.gameObject.SetActive(false);

        yield return null;
    }

    void OnChangeDeckDispState(ui.common.ToggleBase sender, int index)
    {
        // The group also reports toggles leaving the selected state; only the newly selected one
        // changes the tag.
        if (sender.selectedState != ui.common.ToggleState.Selected) {
            return;
        }
        this.m_now_deck_tag = (DECK_TAG)index;
        if (this.m_partners != null) {
            // Rebuilds the list from the same PartnerDataList, whose PartnerList now returns the
            // other collection, and moves the selection to row 0.
            this.m_list.ArthurSelectionChange(this.m_partners.PartnerList.Count, 0);
            this.m_list.Open();
        }
    }

    /*
	 * メンバー選択時
	 */
    public void onMemberSelection(TeamSlPlInfo a_info)
    {
        // Clears the selection and empties the list first, so a null info or a type without a list
        // leaves an empty list.
        this.m_partners = null;
        this.m_list.ArthurSelectionChange(0, -1);
        //選択するユーザーがいなかったら終了
        if (a_info == null) {
            return;
        }

        //パートナー一覧を取得
        this.m_partners = this.GetArthurPartnerList(a_info.arthur_type);
        if (this.m_partners == null) {
            return;
        }

        //一覧を更新
        this.m_list.ArthurSelectionChange(this.m_partners.PartnerList.Count, a_info.info_idx);
        this.m_list.Open();

        //リストから抜けるときの表示用に記録
        this.m_last_select_member_index = a_info.idx;
    }

    /*
	 * メンバー決定時
	 */
    public void onMembersDecision(int a_index)
    {
        // PartnerList is read under the current tag, so a_index refers to my_decks or follow_decks
        // depending on which tag is shown.
        if (!m_is_open) {
            return;
        }

        PartnerData partner = this.get_partners.PartnerList[a_index];
        this.m_member.SetSelectMemberInfo(partner, a_index);
    }

    /// <summary>
    /// Always indexes my_decks, whatever the current tag.
    /// </summary>
    public void onMyDeckMembersDecision(ARTHUR_TYPE a_type, int a_index)
    {
        var deck_list = this.GetArthurPartnerList(a_type);
        this.m_member.SetMemberInfo(a_type, deck_list.my_decks[a_index], a_index);
    }

    /*
	 * 参戦メンバーの変更通知
	 */
    public void onMembersDecision(PartnerDeckInfo a_info)
    {
        var info = a_info;
        // Both arthur_type and userid must match. The index found is the index into follow_decks,
        // the partners' list, whatever the current tag.
        int i = this.get_partners.follow_decks.FindIndex((partner_data) => {
            return partner_data.partner.arthur_type == info.arthur_type && partner_data.partner.userid == info.userid; });
        if (i != -1) {
            this.m_member.SetSelectMemberInfo(this.get_partners.follow_decks[i], i);
        }
    }

    /*
	 * マッチング開始時
	 */
    public void notifyMatchingClick()
    {
        // Does nothing outside the PvP NPC flow, where PvPStNPC is absent.
        if (null == TPvPStSingleton<PvPStNPC>.Instance) {
            return;
        }

        // Copies the info of each member slot in slot order; empty slots pass null.
        PartnerData[] current = new PartnerData[this.getTeamSlPlMember.member_num];
        for (int i = 0, max = this.getTeamSlPlMember.member_num; i < max; ++i) {
            current[i] = this.getTeamSlPlMember.GetMemberInfo(i).info;
        }
        TPvPStSingleton<PvPStNPC>.Instance.notifyMatchingClick(current);
    }

    /*
	 * 次へ時
	 */
    public void onNext(TeamSlPl.NEXT a_type)
    {
        //選択していないメンバーがいた場合は確認のウィンドウを出す
        if (!this.getTeamSlPlMember.MemberSelectionExitConfirmation()) {
            this.confirmationWindowOpen(a_type);
            return;
        }
        this.next(a_type);
    }

    private void next(TeamSlPl.NEXT a_type)
    {
        // Without a subscriber nothing is recorded or checked.
        if (this.next_callback != null) {
            //一応全メンバーの情報を記録しておきます
            this.m_participate_infos = new PartnerData[this.getTeamSlPlMember.member_num];
            for (int i = 0, max = this.getTeamSlPlMember.member_num; i < max; ++i) {
                this.m_participate_infos[i] = this.getTeamSlPlMember.GetMemberInfo(i).info;
            }
            List<DeckInfo> decks = new List<DeckInfo>();
            // The battle-start check covers the selected own decks plus the player's select_deck_info,
            // and ignores follow decks.
            decks.AddRange(get_participate_deck_infos);
            decks.Add(TSingleton<CardMgr>.Instance.select_deck_info);

            // If the decks fail the start check, m_participate_infos keeps the new snapshot but
            // next_callback is not invoked.
            if (DeckUtility.IsCanBattleStart(decks.ToArray()) == false)
                return;

            //変更通知
            this.next_callback(this.m_participate_infos, a_type);
        }
    }

    // おすすめ編成
    public void onRecommended()
    {
        this.m_member.Recommended();
    }

    /*
	 * 表示切り替え時
	 */
    public void onDisplaySwitch()
    {
        this.m_list.DisplaySwitch();
    }

    /*
	 * 戻るボタンを押した時
	 */
    public void onReturn()
    {
        // Resets the remembered cursor so the next Open starts on the first slot.
        this.m_last_select_member_index = 0;
        if (this.return_callback != null) { 
            this.return_callback();
        }
    }

    /// <summary>
    /// The button and its window take turns on screen: the button hides while the window is open,
    /// and both onChangeOperateMode and onCloseAutoBtnWindow show it again.
    /// </summary>
    private void onClickAutoBtn()
    {
        this.m_auto_btn.Hide();
        this.m_auto_btn_window.Open();
    }

    private void onChangeOperateMode(battle.ARTHUR_OPERATE_MODE a_mode)
    {
        this.m_auto_btn.setArthurOperateMode(a_mode);
        this.m_auto_btn.Show();
    }

    private void onCloseAutoBtnWindow()
    {
        this.m_auto_btn.Show();
    }

    private void confirmationWindowOpen(TeamSlPl.NEXT a_type)
    {
        // Copies the argument into a local that the dialog's confirm lambda captures and uses
        // later.
        TeamSlPl.NEXT next_type = a_type;

        TSingleton<DialogMgr>.Instance.openTwoBtnDialog(
            StrTable.getString(global::StrTable.MAIN_ID.COMMON, 0, 13),
            StrTable.convTag(StrTable.getString(global::StrTable.MAIN_ID.TEAM_BATTLE, 20, 2)),
            StrTable.getString(global::StrTable.MAIN_ID.COMMON, 0, 0),
            StrTable.getString(global::StrTable.MAIN_ID.COMMON, 0, 10),
            () => {

                // Confirming auto-fills the slots; if any slot is still null after that, an error
                // dialog is shown and next() is not reached.
                this.getTeamSlPlMember.Recommended();
                for (int i = 0; i < this.getTeamSlPlMember.member_num; ++i) {
                    if (this.getTeamSlPlMember.GetMemberInfo(i).info == null){
                        TSingleton<DialogMgr>.Instance.openOneBtnDialog(
                            StrTable.getString(global::StrTable.MAIN_ID.COMMON, 0, 30),
                            StrTable.getString(global::StrTable.MAIN_ID.TEAM_BATTLE, 21, 16),
                            StrTable.getString(global::StrTable.MAIN_ID.COMMON, 0, 12)
                        );

                        return;
                    }
                }
                this.next(next_type);
            }, null, null, null, true);
    }

    /// <summary>
    /// 対戦設定画面を開く
    /// </summary>
    public void openMatchingSettings()
    {
        // The window is created once and reused; later calls only reopen it.
        if(this.m_btl_setup != null) {
            this.m_btl_setup.Open();
            return;
        }
        // createWall blocks input while the prefab loads; the load callback clears it first,
        // before any early return, so a failed load does not leave the wall up.
        TSingleton<ScreenEffectMgr>.Instance.createWall();
        UIMgr.create2DAsync(
            "TeamSlSt_BattleSetup",
            Global.ANCHOR.C,
            Global.LAYER.N,
            (obj) => {
                TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
                if (obj == null) {
                    return;
                }

                // Keeps an instance that is already assigned and takes the component only when the
                // field is still null.
                if (this.m_btl_setup == null) {
                    this.m_btl_setup = obj.GetComponent<TeamSlStBattleSetup>();
                }
                if (this.m_btl_setup == null) {
                    return;
                }
                this.m_btl_setup.Open();
            },
            this
        );
    }

    public void openMatchingWindow(System.Action cb)
    {
        // On reuse only the body text is reset; the center-button handler is the one added at
        // first creation, and this call's cb is not attached.
        if (this.m_matching_window != null) {
            this.m_matching_window.SetBodyText(StrTable.getString(240, 0, 21));
            this.m_matching_window.Open();
            return;
        }
        TSingleton<ScreenEffectMgr>.Instance.createWall();
        UIMgr.create2DAsync(
            "Cmn_Window06",
            Global.ANCHOR.C,
            Global.LAYER.N,
            (obj) => {
                TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
                if (obj == null) {
                    return;
                }

                this.m_matching_window = obj.GetComponent<ui.cmn.CmnWindow06>();
                if (this.m_matching_window == null) {
                    return;
                }
                // The center button calls the cb captured when the window was first created.
                this.m_matching_window.onCenterButtonFunc += () => {
                    if (cb != null) {
                        cb();
                    }
                };
                this.m_matching_window.SetTitleText(StrTable.getString(240, 0, 20));
                this.m_matching_window.SetBodyText(StrTable.getString(240, 0, 21));
                this.m_matching_window.SetCenterButtonText(StrTable.getString(100, 0, 11));
                // Auto-close is turned on for the window when it is first created.
                this.m_matching_window.SetAutoClose(true);
                this.m_matching_window.Open();
            },
            this
        );
    }

    public void closeMatchingWindow()
    {
        // Closes only when the window exists and reports itself open.
        if (this.isOpenMatchingWindow() == false) {
            return;
        }
        m_matching_window.Close();
    }

    public void updateMatchingProgress(string message)
    {
        // Progress text is dropped while the window has not been created yet.
        if (this.m_matching_window == null) {
            return;
        }
        m_matching_window.SetBodyText(message);
    }

    public bool isOpenMatchingWindow ()
    {
        return (this.m_matching_window != null && this.m_matching_window.isOpen);
    }

    public void openMyDeckView(MODE mode, int deck_list_index, int deck_index)
    {
        if (!m_is_open) {
            return;
        }

        // The list index is recorded before the mode check, so it changes even for modes the
        // switch ignores.
        m_deck_view_list_idx = deck_list_index;

        switch (mode) {
        // Only QUEST mode is handled; the first scene singleton found, in this order, opens the
        // own-deck view.
        case MODE.QUEST:
            if (TSceneBaseBehaviourSingleton<TeamStOne>.Instance != null) {
                TSceneBaseBehaviourSingleton<TeamStOne>.Instance.OpenDeckMyDeckView(deck_index, deck_list_index);
            } else if (TPvPStSingleton<PvPStNPC>.Instance != null) {
                TPvPStSingleton<PvPStNPC>.Instance.OpenDeckMyDeckView(deck_index, deck_list_index);
            } else if (TSceneBaseBehaviourSingleton<TowerQuestEntry>.Instance != null) {
                TSceneBaseBehaviourSingleton<TowerQuestEntry>.Instance.OpenDeckMyDeckView(deck_index, deck_list_index);
            } else if (TSceneBaseBehaviourSingleton<StageSt>.Instance != null) {
                TSceneBaseBehaviourSingleton<StageSt>.Instance.OpenDeckMyDeckView(deck_index, deck_list_index);
            }
            break;
        }
    }

    public void openDeckView(MODE mode, int deck_index, int user_id, int deck_list_index)
    {
        if (!m_is_open) {
            return;
        }

        m_deck_view_list_idx = deck_list_index;

        switch (mode) {
        case MODE.QUEST:
            // Unlike openMyDeckView these are separate ifs, so if both TeamStOne and StageSt
            // exist, both open a view.
            if (TSceneBaseBehaviourSingleton<TeamStOne>.Instance != null) {
                TSceneBaseBehaviourSingleton<TeamStOne>.Instance.OpenDeckView(deck_index, user_id);
            }
            if (TSceneBaseBehaviourSingleton<StageSt>.Instance != null) {
                TSceneBaseBehaviourSingleton<StageSt>.Instance.OpenDeckView(deck_index, user_id);
            }
            break;
        }
    }

    #endregion

    /// <summary>
    /// Holds either a partner's follow deck (partner set, is_mydeck false) or one of the player's
    /// own decks (deck set, is_mydeck true), plus the display values and the select_info that
    /// identifies it.
    /// </summary>
    public class PartnerData
    {
        //パートナー情報
        public PartnerInfo partner;
        //デッキ情報
        public DeckInfo deck = null;
        public proto.CardInfo leader_card;

        //表示用データ
        public string name;
        public int costume_id;
        public sbyte deck_rank;
        public sbyte job_type;
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
        public bool is_mydeck;
        public int[] attr_nums = null;
        public int[] kind_nums = null;

        /// <summary>
        /// Identifies the deck by user id, arthur type and deck index; both setters fill it.
        /// </summary>
        public PartnerDeckSelectInfo select_info = new PartnerDeckSelectInfo();

        /*
		 * パートナー情報の設定
		 */
        public void SetPartnerData(PartnerInfo a_param)
        {
            // A null partner leaves the object unchanged.
            if (a_param == null) {
                return;
            }
            this.partner = a_param;
            this.select_info.userid = this.partner.userid;
            this.select_info.arthur_type = this.partner.arthur_type;
            // For a partner, the deck index comes from rental_idx.
            this.select_info.deck_idx = a_param.rental_idx;
            this.is_mydeck = false;
        }

        /*
		 * デッキ情報の設定
		 */
        public void SetDeckData(DeckInfo a_deck)
        {
            UserInfo user_info = GameMgr.Instance.User;
            // Needs both a deck and a logged-in user; if either is missing, the object stays
            // unchanged.
            if (a_deck == null) {
                return;
            }
            if (user_info == null) {
                return;
            }

            this.deck = a_deck;
            this.select_info.arthur_type = deck.arthur_type;
            this.select_info.deck_idx = deck.idx;
            this.select_info.userid = user_info.userid;
            this.is_mydeck = true;
            CardMgr card_mgr = TSingleton<CardMgr>.Instance;
            int[] deck_param = DeckUtility.GetDeckParam(this.deck);

            // The display name uses idx + 1, so deck idx 0 is shown as number 1.
            this.name = String.Format(
                 StrTable.getString(StrTable.MAIN_ID.DECK, 200, 1),
                 (deck.idx + 1)
                );
            // Avatars are indexed by arthur_type - 1, e.g. type 1 uses avatars[0].
            this.costume_id = card_mgr.cardshow_data.avatars[deck.arthur_type - 1].costumeid;
            this.deck_rank = deck.deck_rank;
            this.job_type = deck.job_type;
            // GetDeckParam returns hp, atk, int and mnd at positions 0 to 3 in that order.
            this.hp = deck_param[0];
            this.atkp = deck_param[1];
            this.intp = deck_param[2];
            this.mndp = deck_param[3];

            // The leader is the card whose unique id sits at leader_card_idx in the deck.
            this.leader_card = card_mgr.GetCardInfoFromUniqID(deck.card_uniqid[deck.leader_card_idx]);

            attr_nums = DeckUtility.getAttrNums(a_deck);
            // A leading 0 is prepended, so attribute counts start at index 1, the same layout that
            // the shift in SetDataFromPartnerDeckInfo produces.
            attr_nums = new int[] {
                0
            }.Concat(attr_nums).ToArray();
            kind_nums = DeckUtility.getSkillKindNums(a_deck);
        }

        /// <summary>
        /// PartnerDeckInfoから情報を再設定する
        /// </summary>
        public void SetDataFromPartnerDeckInfo(PartnerDeckInfo a_info)
        {
            //情報を上書き
            this.partner.userid = a_info.userid;
            // Requires partner to be set already, as SetPartnerData does for follow decks; the
            // fields are overwritten on that existing object.
            this.partner.hp = a_info.hp;
            this.partner.atkp = a_info.atkp;
            this.partner.intp = a_info.intp;
            this.partner.mndp = a_info.mndp;
            this.partner.play_log_turn = a_info.play_log_turn;
            this.partner.deck_name = a_info.name;
            this.partner.deck_rank = a_info.deck_rank;
            // The leader is taken from a_info.deck at leader_card_idx.
            this.partner.leader_card = a_info.deck[a_info.leader_card_idx];
            this.partner.job_type = a_info.job_type;
            this.partner.rental_idx = a_info.rental_idx;
            if (this.partner.attr_nums != null && this.partner.attr_nums.Length > 0) {
                // The existing count arrays are zeroed in place and keep their length, which also
                // bounds the recount below.
                Array.Clear(this.partner.attr_nums, 0, this.partner.attr_nums.Length);
            }
            if (this.partner.kind_nums != null && this.partner.kind_nums.Length > 0) {
                Array.Clear(this.partner.kind_nums, 0, this.partner.kind_nums.Length);
            }

            //色、スキル種数を再計算
            foreach (var card in a_info.deck) {
                CardCsvData data = TSingleton<CardDataContainer>.Instance.getCardCsvData(card.cardid);
                int attr_bit = (int)CardUtility.toAttrBit(data.GetAttr(false));
                // Shifting left by one moves attribute bit k to k+1, e.g. a bit-0 attribute counts
                // at attr_nums[1], so index 0 stays unused as in SetDeckData.
                attr_bit <<= 1;
                // Enum.GetValues lists values in ascending order; the loop stops at FIRE_ICE, so
                // FIRE_ICE and every value after it are not counted.
                foreach (ATTR i in Enum.GetValues(typeof(ATTR))) {
                    if (i == ATTR.FIRE_ICE) {
                        break;
                    }
                    if ((attr_bit & 1 << (int)i) != 0 && this.partner.attr_nums != null && (int)i < this.partner.attr_nums.Length) {
                        this.partner.attr_nums[(int)i]++;
                    }
                }
                SKILL_KIND skill_kind = data.GetSkillKind();
                // Skill kinds outside the array length are not counted.
                if (this.partner.kind_nums != null && (int)skill_kind < this.partner.kind_nums.Length) {
                    this.partner.kind_nums[(int)skill_kind]++;
                }
            }
            this.costume_id = a_info.avatar.costumeid;
            // Calls SetPartnerData again so select_info picks up the new userid and rental_idx.
            this.SetPartnerData(this.partner);
        }
    }

    /*
	 * PartnerDeck一覧
	 */
    public class PartnerDataList
    {
        public ARTHUR_TYPE type;
        public List<PartnerData> follow_decks = new List<PartnerData>();
        public List<PartnerData> my_decks = new List<PartnerData>();

        public List<PartnerData> PartnerList {
            // Reads the tag from the scene singleton, so the same list object returns my_decks or
            // follow_decks depending on the screen's current tag.
            get { return TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_now_deck_tag == DECK_TAG.MY_DECK ? my_decks : follow_decks; }
        }
    }

    /*
	 * 編成状況ウィンドウ表示出力モードタイプ
	 */
    public enum MODE
    {
        // クエスト編成で開閉
        QUEST,

        // PvP編成で開閉
        PVP,

        // ENUM END
        sizeof_MODE
    };

    /*
	 * シーン遷移時の種類
	 */
    public enum NEXT
    {
        /// <summary>
        /// Passed to next_callback so that the subscriber can choose which scene to go to next.
        /// </summary>
        QUEST = 0,
        PVP_RANK,
        PVP_FREE,
        PVP_OFFLINE,
    };
    /*
	 * 編成一覧の表示タグ
	 */
    public enum DECK_TAG
    {
        FOLLOW_DECK,
        MY_DECK,
        /// <summary>
        /// Count marker placed after the tag values, not a tag that can be shown.
        /// </summary>
        sizeof_DECK_TAG,
    };
};
