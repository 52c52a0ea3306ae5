/*
 * Shows one entry of the team-battle selection picker, which is a story or a boss depending on the
 * parent list's flag for its index, and finds the matching record by id in the manager's current
 * boss group. updateItem fills labels, badges, rule icons and the lock state from that record,
 * then SetBaseSprite picks the background variant. Click, select and scroll handlers call
 * SetBaseSprite again, so the highlight follows the manager's selected id. For bosses, Update
 * refreshes the countdown text each frame and reruns updateItem once the unlock time runs out. The
 * isLock flag set during updateItem blocks click actions.
 */
using System;
using UnityEngine;
using ui.common;
using proto;

/// <summary>
/// ショートストーリー用アイテム
/// </summary>
public class TeamSlStMItemPickerItem : DynamicPickerItem
{
    /// <summary>
    /// ルールのタイプ
    /// </summary>
    public enum RULE_TYPE
    {
        /// <summary>
        /// These values index rouleObj and defaultPos in this order, and sizeof_RULE_TYPE gives
        /// their count of three.
        /// </summary>
        MY_DECK,
        TURN,
        CONTINUE,

        sizeof_RULE_TYPE
    }

    [SerializeField] protected UISprite m_new_sprite;                   //!< !< NEWスプライト
    [SerializeField] protected UISprite m_base_sprite;                  //!< !< ベーススプライト
    [SerializeField] protected UISprite m_story_base_sprite;            //!< !< ベーススプライト(ストーリーの方ですけどね)
    [SerializeField] protected UISprite m_clear_sprite;                 //!< !< クリア済みスプライト
    [SerializeField] protected UILabel m_use_bp_label;                  //!< !< BP消費量テキスト
    [SerializeField] protected UILabel m_difficlty_label;               //!< !< 難易度テキスト
    [SerializeField] protected UISprite m_lock_sprite;                  //!< !< ロックスプライト
    [SerializeField] protected UISprite m_unopened_sprite;              //!< !< 未開放スプライト
    [SerializeField] protected GameObject m_remaining_time_obj;         //!< !< 残り時間のオブジェクト
    [SerializeField] protected UILabel m_remaining_time_label;          //!< !< 残り時間テキスト
    [SerializeField] protected GameObject m_boss_obj;                   //!< !< ボス表示オブジェクト
    [SerializeField] TeamSlStMItemList m_parent_list;                   //!< !< 親リスト

    [SerializeField]
    TeamSlStChallengeProgressIcon m_challengeProgressIcon;

    /// <summary>
    /// Must hold exactly three entries: Awake copies their positions into defaultPos, which has
    /// three slots, and UpdateBossInfo addresses indices 0 to 2 directly.
    /// </summary>
    [SerializeField]
    GameObject[] rouleObj;              //!< ルールオブジェクトの配列 0:自分のデッキのみ、1:ターン制限, 2:コンティニュー無し
    [SerializeField]
    UILabel turnLabel;                  //!< 無制限ターン下の横の数字
    [SerializeField]
    GameObject btnLockInfoBtn;          //!< ヒミツキを押すためのボタン

    /// <summary>
    /// Recomputed from the current m_index in each updateItem; while true, Update and
    /// SetRemainingTimeText do no countdown work, and onEdit uses it to pick the record type.
    /// </summary>
    private bool m_is_story;            //!< 探検かどうか
    /// <summary>
    /// Set by SetLockInfo during updateItem; while true, notifyClick still plays the sound but
    /// neither opens the story dialog nor notifies the scene.
    /// </summary>
    private bool isLock;                //!< ロックされているかどうか

    /// <summary>
    /// The digit last written into the base sprite name; -1 means none, which forces the next
    /// SetBaseSprite call to rename. The story and boss sprites share this one cache.
    /// </summary>
    private int m_base_sprite_idx = -1; //!< 現在のベーススプライトの配列インデックス

    private Vector3[] defaultPos = new Vector3[(int)RULE_TYPE.sizeof_RULE_TYPE];    //!< ルール表示オブジェクトの初期位置


    /// <summary>
    /// アウェイク
    /// </summary>
    protected override void Awake()
    {
        m_unopened_sprite.gameObject.SetActive(false);

        //for Rule
        for (int i = 0; i < rouleObj.Length; i++)
        {
            // Records each rule icon's placed position once, so UpdateBossInfo can reuse these
            // positions as layout slots when packing the visible icons.
            defaultPos[i] = rouleObj[i].transform.localPosition;
        }

        base.Awake();
    }

    /// <summary>
    /// アップデート
    /// </summary>
    protected void Update()
    {
        TeamBattleBossGroupInfo _groupInfo = TeamBtMgr.GetInstance().mbossGrpInfo;

        //ボスならアンロックになるまで表示を更新し続ける
        if (!m_is_story)
        {
            // Only bosses get this lookup, because stories have no countdown.
            TeamBattleBossInfo _bossInfo = Array.Find(_groupInfo.bosses, a => m_parent_list.GetID(m_index) == a.bossid);

            //まだアンロック条件がないなら更新処理はスキップ
            if (!_bossInfo.IsExistLockCondition()) return;

            //0:00で更新
            if ((int)_bossInfo.GetRemainingTimeSpan().TotalSeconds <= 0)
            {
                // Rebuilds the whole item so the lock sprite, countdown object and lock button
                // match the new state; this repeats every frame while a lock condition exists and
                // the remaining time stays at or below zero.
                updateItem();
            }
        }

        // Called for stories too, but that method only acts on bosses.
        SetRemainingTimeText();
    }

    /// <summary>
    /// タッチされたとき
    /// </summary>
    /// <param name="a_flag"></param>
    public override void notifyClick(bool a_flag)
    {
        if (a_flag)
        {
            // The sound plays before the lock check, so locked entries still give click feedback.
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
            
            if (m_parent_list.IsStory(m_index))
            {
                if (isLock) return;
                SelectStory();
            }
            else
            {
				if(isLock) return;
                // Passing true marks a click; notifySelect passes false for the same boss id.
                TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance().NotifySelectMiddleItemFromBossID(m_parent_list.GetID(m_index), true);
            }

            // ベーススプライトを設定する
            SetBaseSprite();
        }

        // Runs for both flag values, after this item's own handling.
        base.notifyClick(a_flag);
    }

    /// <summary>
    /// 選ばれているかどうか
    /// </summary>
    /// <param name="a_flag"></param>
    public override void notifySelect(bool a_flag)
    {
        if (a_flag)
        {
            if (m_parent_list.IsStory(m_index))
            {
                // Selecting a story only records its id in the manager; the confirmation dialog
                // comes from notifyClick.
                TeamBtMgr.GetInstance().SetStorySelectStoryID(m_parent_list.GetID(m_index));
            }
            else
            {
                TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance().NotifySelectMiddleItemFromBossID(m_parent_list.GetID(m_index), false);
            }
        
            // ベーススプライトを設定する
            SetBaseSprite();
        }
    }

    /// <summary>
    /// スクロールされたとき
    /// </summary>
    public override void notifyScroll()
    {
        base.notifyScroll();

        // ベーススプライトを設定する
        SetBaseSprite();
    }

    /// <summary>
    /// アイテムの値を更新する
    /// </summary>
    /// <returns></returns>
    protected override bool updateItem()
    {
        TeamBattleBossGroupInfo _groupInfo = TeamBtMgr.GetInstance().mbossGrpInfo;
        m_is_story = m_parent_list.IsStory(m_index);

        if (m_is_story)
        {
            // Array.Find returns null when no story has this id; SetLockInfo treats null as
            // unlocked.
            StoryTeamBattleInfo _storyInfo = Array.Find(_groupInfo.stories, a => m_parent_list.GetID(m_index) == a.story_teambattleid);
            UpdateStoryInfo(_storyInfo);
            SetLockInfo(_storyInfo);
        }
        else
        {
            TeamBattleBossInfo _bossInfo = Array.Find(_groupInfo.bosses, a => m_parent_list.GetID(m_index) == a.bossid);
            UpdateBossInfo(_bossInfo);
            SetLockInfo(_bossInfo);
        }

        // Clearing the cache forces SetBaseSprite below to rewrite the name. This matters when the
        // item switches between the story and boss sprites, which share the cache.
        m_base_sprite_idx = -1;
        m_base_sprite.gameObject.SetActive(!m_is_story);
        m_story_base_sprite.gameObject.SetActive(m_is_story);
        m_boss_obj.SetActive(!m_is_story);
        
        SetBaseSprite();
        return base.updateItem();
    }

    /// <summary>
    /// ボスの更新
    /// </summary>
    /// <param name="a_bossInfo"></param>
    protected void UpdateBossInfo(TeamBattleBossInfo a_bossInfo)
    {
        // The NEW badge stays hidden for a locked boss (is_lock 1), even when its state is NEW.
        m_new_sprite.enabled = (a_bossInfo.state == (int)TEAMBATTLE_BOSS_STATE.NEW && a_bossInfo.is_lock != 1);                    //NEW表示
        m_clear_sprite.enabled = (a_bossInfo.state == (int)TEAMBATTLE_BOSS_STATE.CLEAR);        //クリア済み表示
        // Solo play shows bp_use; every other mode shows bp_use_half.
        m_use_bp_label.text = ((TeamBtMgr.GetInstance().mplayMode == TeamBtMgr.PLAY_MODE.SOLO) ? a_bossInfo.bp_use : a_bossInfo.bp_use_half).ToString();

        m_difficlty_label.text = a_bossInfo.difficulty;

        // With a lock condition, the lock sprite and the countdown exclude each other: a locked
        // boss shows the lock, an unlocked one shows the countdown. Without a lock condition, both
        // are hidden.
        if (a_bossInfo.IsExistLockCondition())
        {
            bool is_active = a_bossInfo.IsLock();
            m_lock_sprite.enabled = is_active;                         //ロックスプライト
            m_remaining_time_obj.SetActive(!is_active);
        }
        else
        {
            m_lock_sprite.enabled = false;
            m_remaining_time_obj.SetActive(false);
        }

        //チャレンジアイコン
        bool isShowChallenge = a_bossInfo.challenge != null;
        // The icon is hidden for locked bosses, but it is still updated with the first challenge
        // entry whenever a challenge array exists.
        m_challengeProgressIcon.gameObject.SetActive(isShowChallenge && a_bossInfo.is_lock != 1);
        if (isShowChallenge) m_challengeProgressIcon.updateIcon(a_bossInfo.challenge[0]);

        // One icon per rule in effect: own deck only when is_only_my_deck is nonzero, turn limit
        // when end_turn is nonzero, and no continue when is_continue is 0.
        rouleObj[0].SetActive(a_bossInfo.is_only_my_deck != 0);
        turnLabel.text = a_bossInfo.end_turn.ToString();
        rouleObj[1].SetActive(a_bossInfo.end_turn != 0);
        rouleObj[2].SetActive(a_bossInfo.is_continue == 0);

        //オブジェクトの位置をずらす
        int j = 0;
        // Packs the visible icons into the leading slots. Example: with icons 0 and 2 active and
        // icon 1 hidden, icon 0 goes to defaultPos[0] and icon 2 to defaultPos[1]. Hidden icons
        // keep their old position.
        for (int i = 0; i < rouleObj.Length; i++ )
        {
            if (rouleObj[i].activeSelf) rouleObj[i].transform.localPosition = defaultPos[j++];
        }
    }

    /// <summary>
    /// ストーリーの更新
    /// </summary>
    /// <param name="a_storyInfo"></param>
    protected void UpdateStoryInfo(StoryTeamBattleInfo a_storyInfo)
    {
        // The DEFAULT bit drives the NEW badge, which stays hidden when locked; the CLEARED bit
        // drives the clear badge.
        m_new_sprite.enabled = (Global.bit_and(a_storyInfo.state_flag, (int)StoryTeamBattleStateBit.DEFAULT) && a_storyInfo.is_lock != 1);
        m_clear_sprite.enabled = Global.bit_and(a_storyInfo.state_flag, (int)StoryTeamBattleStateBit.CLEARED);

        // Stories reuse the difficulty label for their title and hide the countdown, the lock
        // sprite and every rule icon.
        m_difficlty_label.text = a_storyInfo.title;
        m_remaining_time_obj.SetActive(false);
        m_lock_sprite.enabled = false;

        for (int i = 0; i < rouleObj.Length; i++ ) rouleObj[i].SetActive(false);
    }

    /// <summary>
    /// ストーリーを選んだ時の処理
    /// </summary>
    protected void SelectStory()
    {
        // Captured before the dialog opens, so the confirm callback looks up the story by the id
        // from the click instead of reading m_index later.
        int select_id = m_parent_list.GetID(m_index);
        
        // Only the first callback is supplied; the remaining callback arguments are null.
        DialogMgr.GetInstance().openTwoBtnDialog(
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13),
            StrTable.getString(StrTable.MAIN_ID.STORY, 30, 0),
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
            delegate () {
                // Creates and initializes StoryMgr when no instance exists yet, before GetInstance
                // is used below.
                if (StoryMgr.instanceNoCreate == null) StoryMgr.instance.initialize();
                
                //チームバトルの成功通信に送る情報を作成
                TeamBattleBossGroupInfo _groupInfo = TeamBtMgr.GetInstance().mbossGrpInfo;
                StoryTeamBattleInfo _storyInfo = Array.Find(_groupInfo.stories, a => select_id == a.story_teambattleid);

                TeamBattleSceneTransitionInfo _transitionInfo = new TeamBattleSceneTransitionInfo();
                // Each flag is an sbyte of 1 or 0: is_owner when creating a room, is_solo in solo
                // play, and neither in any other mode.
                _transitionInfo.is_owner = (TeamBtMgr.GetInstance().mplayMode == TeamBtMgr.PLAY_MODE.ROOM_CREATE) ? (sbyte)1 : (sbyte)0;
                _transitionInfo.is_solo = (TeamBtMgr.GetInstance().mplayMode == TeamBtMgr.PLAY_MODE.SOLO) ? (sbyte)1 : (sbyte)0;
                // The story's id goes into the bossid field.
                _transitionInfo.bossid = _storyInfo.story_teambattleid;
                StoryMgr.GetInstance().TeamBattleTransitionInfo = _transitionInfo;
                StoryMgr.GetInstance().StoryId = _storyInfo.talkid;
                // Sent last, after the transition info and talk id are stored on StoryMgr.
                StoryMgr.GetInstance().StoryTeamBattleStartSend(_storyInfo.story_teambattleid);
            },
			null, null, null, true, Global.LAYER.N);
    }

    /// <summary>
    /// ベーススプライトを設定する
    /// </summary>
    protected void SetBaseSprite()
    {
        int idx;

        //チームバトルグループの情報を取得
        TeamBattleBossGroupInfo _groupInfo = TeamBtMgr.GetInstance().mbossGrpInfo;

        // The index is 0 normally and 1 when this id is the manager's selected story or boss; 2,
        // for a locked entry, overrides both.
        if (m_parent_list.IsStory(m_index))
        {
            //選んでるものは1
            if (TeamBtMgr.GetInstance().mstoryIdNow == m_parent_list.GetID(m_index)) idx = 1;
            else idx = 0;

            //ロックされているものは2（優先度が一番上）
            StoryTeamBattleInfo _storyInfo = Array.Find(_groupInfo.stories, a => m_parent_list.GetID(m_index) == a.story_teambattleid);
            // When no record matches, idx stays at 0 or 1.
            if (_storyInfo != null && _storyInfo.is_lock == 1) idx = 2;

            // Renames only when idx differs from the cache, which avoids rebuilding the string on
            // every scroll.
            if (m_base_sprite_idx != idx)
            {
                // スプライトの名前を取得
                string sprite_name = m_story_base_sprite.spriteName;

                // スプライトの名前を変更
                m_story_base_sprite.spriteName = string.Format("{0}{1:D1}", sprite_name.Substring(0, sprite_name.Length - 1), idx);

                // m_base_sprite_idxを動かしておく
                m_base_sprite_idx = idx;
            }
        }
        else
        {
            //選んでるものは1
            if (TeamBtMgr.GetInstance().mbossIdSelect == m_parent_list.GetID(m_index)) idx = 1;
            else idx = 0;

            //ロックされているものは2（優先度が一番上）
            TeamBattleBossInfo _bossInfo = Array.Find(_groupInfo.bosses, a => m_parent_list.GetID(m_index) == a.bossid);
            // Same lock override as the story branch, checked against the manager's selected boss
            // id.
            if (_bossInfo != null && _bossInfo.is_lock == 1) idx = 2;

            if (m_base_sprite_idx != idx)
            {
                // スプライトの名前を取得
                string sprite_name = m_base_sprite.spriteName;

                // スプライトの名前を変更
                m_base_sprite.spriteName = string.Format("{0}{1:D1}", sprite_name.Substring(0, sprite_name.Length - 1), idx);

                // m_base_sprite_idxを動かしておく
                m_base_sprite_idx = idx;
            }
        }
    }

    /// <summary>
    /// 残り時間のテキストを設定する（UPDATEで呼ばれる）
    /// </summary>
    protected void SetRemainingTimeText()
    {
        TeamBattleBossGroupInfo _groupInfo = TeamBtMgr.GetInstance().mbossGrpInfo;

        if (!m_is_story)
        {
            TeamBattleBossInfo _bossInfo = Array.Find(_groupInfo.bosses, a => m_parent_list.GetID(m_index) == a.bossid);

            //ロックされているなら早期リターン
            if (_bossInfo.IsLock()) return;

            // Shows truncated whole units. Example: 90 seconds gives TotalMinutes 1.5, shown as 1
            // with the minute string; 45 seconds is shown as 45 with the seconds string. Zero or
            // negative times take the seconds branch.
            TimeSpan _remainingTime = _bossInfo.GetRemainingTimeSpan();

            //１分以上なら分、未満なら秒で表示
            if (_remainingTime.TotalMinutes >= 1)
            {   
                m_remaining_time_label.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 35, (int)_remainingTime.TotalMinutes);
            }
            else
            {
                m_remaining_time_label.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 36, (int)_remainingTime.TotalSeconds);
            }
        }
    }

    /// <summary>
    /// ステージ情報押した時の処理
    /// </summary>
    protected void OnClickStageInfo()
    {
        // Moves the parent list to this item, then opens the window with the manager's current
        // boss and group info.
        m_parent_list.setItemIndex(m_index);
        TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance().OpenStageInfoWindow(TeamBtMgr.GetInstance().mbossInfo, TeamBtMgr.GetInstance().mbossGrpInfo, null);
    }

    /// <summary>
    /// ロックボタンの切り替え
    /// </summary>
    /// <param name="a_storyInfo"></param>
    private void SetLockInfo(StoryTeamBattleInfo a_storyInfo)
    {
        // Only is_lock equal to 1 counts as locked, and a null record counts as unlocked.
        if (a_storyInfo != null && a_storyInfo.is_lock == 1)
        {
            isLock = true;
            btnLockInfoBtn.gameObject.SetActive(true);
        }
        else
        {
            isLock = false;
            btnLockInfoBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same rule for boss records.
    /// </summary>
    private void SetLockInfo(TeamBattleBossInfo a_bossInfo)
    {
        if (a_bossInfo != null && a_bossInfo.is_lock == 1)
        {
            isLock = true;
            btnLockInfoBtn.gameObject.SetActive(true);
        }
        else
        {
            isLock = false;
            btnLockInfoBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ロック時に編集ボタンを押したら
    /// </summary>
    public void onEdit()
    {
        // Picks the record type from m_is_story as set by the last updateItem; SetLockInfoWindow
        // receives the matched record, or null when no id matches.
        if (m_is_story)
        {
            TeamBattleBossGroupInfo _groupIndo = TeamBtMgr.GetInstance().mbossGrpInfo;
            StoryTeamBattleInfo _storyInfo = Array.Find(_groupIndo.stories, p => m_parent_list.GetID(m_index) == p.story_teambattleid);
            TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance().SetLockInfoWindow(_storyInfo);
        }
        else
        {
            TeamBattleBossGroupInfo _groupIndo = TeamBtMgr.GetInstance().mbossGrpInfo;
            TeamBattleBossInfo _bossInfo = Array.Find(_groupIndo.bosses, p => m_parent_list.GetID(m_index) == p.bossid);
            TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance().SetLockInfoWindow(_bossInfo);
        }
    }
}
