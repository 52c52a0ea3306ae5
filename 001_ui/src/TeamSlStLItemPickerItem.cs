/*
 * Renders one entry of the boss list picker from TeamBtMgr.mbossList at this item's index,
 * handling normal and schedule entries separately. updateItem fills icons, name, lock and time for
 * either kind, then the bonus icons. SetBaseSprite derives the frame sprite from the stage type
 * and the entry's time-over or selected state, and it skips reassignment when the cached indices
 * match. Clicks and scroll reselections are reported to the TeamSlSt scene and to the owning list.
 * The manager's boss data update callback refreshes the remaining time while the item exists.
 */
using System;
using UnityEngine;

public class TeamSlStLItemPickerItem : ui.common.DynamicPickerItem
{
    [SerializeField]
    private TeamSlStLItemList m_admin;
    [SerializeField]
    private UISprite m_new_sprite;
    [SerializeField]
    private UISprite m_base_sprite;
    [SerializeField]
    private UIAtlas[] m_base_sprite_atlases;
    [SerializeField]
    private UISprite m_clear_sprite;
    [SerializeField]
    private UISprite m_stage_type_icon_sprite;
    [SerializeField]
    private UISprite m_arthur_limit_sprite;
    [SerializeField]
    private UILabel m_name_label;
    [SerializeField]
    private UILabel m_time_label;
    [SerializeField]
    private UISprite m_lock_sprite;
    [SerializeField]
    private GameObject m_reserved_icon;
    [SerializeField]
    private UILabel m_recommend_label;
    [SerializeField]
    private GameObject m_tutorial;

    UISprite[] m_tutorialSprites;

    /// <summary>
    /// Collected on first use from all UISprite children of the tutorial object, then cached.
    /// </summary>
    private UISprite[] TutorialSprites
    {
        get
        {
           if( m_tutorialSprites == null) m_tutorialSprites = m_tutorial.GetComponentsInChildren<UISprite>();
           return m_tutorialSprites;
        }
    }

    [SerializeField]
    private UISprite[] m_bonusIcons;

    [SerializeField]
    private UISprite[] decoration;

    /// <summary>
    /// Cache of the last applied frame state and stage type index. Computed values are 0 or
    /// greater, so -1 forces the next SetBaseSprite to reassign the sprite.
    /// </summary>
    private int m_base_sprite_idx = -1;
    private int m_base_sprite_type_idx = -1;

    protected void Start()
    {
        if (TSingleton<TeamBtMgr>.instance != null )
        {
            // Paired with the removal in OnDestroy, so the manager does not keep calling a
            // destroyed item.
            TSingleton<TeamBtMgr>.instance.me_boss_data_update_callback += SetRemainingTimeMsg;
        }
        if (m_recommend_label != null )
        {
            m_recommend_label.text = string.Empty;
        }
        if (m_arthur_limit_sprite)
        {
            m_arthur_limit_sprite.gameObject.SetActive(false);
        }
       }

    protected override void OnDestroy()
    {
        if (TSingleton<TeamBtMgr>.instance != null )
        {
            TSingleton<TeamBtMgr>.instance.me_boss_data_update_callback -= SetRemainingTimeMsg;
        }
        base.OnDestroy();
    }

    //アイテムのクリック通知
    public override void notifyClick(bool isClick)
    {
        if ( isClick)
        {
            var data = TSingleton<TeamBtMgr>.instance.mbossList[m_index];

            //予定の場合は詳細を開かない
            bool isDetail = data.DataType != TeamBtBossData.DATA_TYPE.SCHEDULE;

            if (isDetail)
            {
                Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
            }

            TSceneBaseBehaviourSingleton<TeamSlSt>.instance.NotifySelectLargeItem(m_index, isDetail);
            if (m_admin != null) { m_admin.NotifySelectItem(this); }
            // Runs after the scene has been notified, so the frame reflects whatever selection the
            // manager holds at that point.
            SetBaseSprite();
        }
        base.notifyClick(isClick);
    }

    public override void notifyScroll()
    {
        base.notifyScroll();

        // セレクト済みのアイテムをスクロールで選び直したケース
        if (isSelectItem())
        {
            //詳細は開かずに選び直した通知
            TSceneBaseBehaviourSingleton<TeamSlSt>.instance.NotifySelectLargeItem(m_index, false);
            if (m_admin != null) { m_admin.NotifySelectItem(this); }
        }
        // 画面外へ流れていたのなら更新する
        m_base_sprite_idx = -1;
        m_base_sprite_type_idx = -1;
        // Clearing both cached indices first makes SetBaseSprite reassign the atlas and sprite
        // even when the computed state is unchanged.
        SetBaseSprite();
    }

    //アイテムの更新
    protected override bool updateItem()
    {
        var manager = TSingleton<TeamBtMgr>.instance;
        if (manager == null) return false;

        // An index beyond the current list returns false without touching the widgets or calling
        // base.updateItem.
        if (manager.mbossList.Count <= m_index) return false;

        TeamBtBossData data;
        data = TSingleton<TeamBtMgr>.instance.mbossList[m_index];

        switch (data.DataType)
        {
            case TeamBtBossData.DATA_TYPE.NORMAL:
                updateNormalItem();
                break;
            case TeamBtBossData.DATA_TYPE.SCHEDULE:
                updateScheduleItem();
                break;
        }


        var infos = data.GetBonusInfos();

        // Icon i shows bonus i with suffix value plus one, so a bonus whose enum value is 0 uses
        // suffix 1. Surplus icons, and all icons on schedule entries, are disabled.
        for (int i = 0; i < m_bonusIcons.Length; i++)
        {
            if (i < infos.Length && data.DataType == TeamBtBossData.DATA_TYPE.NORMAL)
            {
                m_bonusIcons[i].enabled = true;
                m_bonusIcons[i].ChangeSuffix((int)infos[i] + 1);
            }
            else m_bonusIcons[i].enabled = false;
        }

        return base.updateItem();
    }

    private void updateNormalItem()
    {
        TeamBtBossData data = TSingleton<TeamBtMgr>.instance.mbossList[m_index];

        //newアイコン表示判定
        m_new_sprite.enabled = data.IsPlayable;

        //クリア済み判定
        m_clear_sprite.enabled = data.IsDefeated;

        //タイプアイコン
        m_stage_type_icon_sprite.spriteName = data.IconName;

        // 表示名設定
        m_name_label.text = data.BossGroupInfo.name;

        // ロックならロック表示
        m_lock_sprite.enabled = data.IsLock;

        // The reserved icon appears only on schedule entries, driven by IsPush.
        m_reserved_icon.SetActive(false);

        // 開催期間表示
        SetRemainingTimeMsg();

        SetQuestGuide(data);
    }

    private void updateScheduleItem()
    {
        TeamBtBossData data = TSingleton<TeamBtMgr>.instance.mbossList[m_index];

        //newアイコン非表示
        m_new_sprite.enabled = false;


        //クリア済み非表示
        m_clear_sprite.enabled = false;

        //stageタイプ
        m_stage_type_icon_sprite.spriteName = data.IconName;

        // 表示名設定
        m_name_label.text = data.BossGroupInfo.name;

        // ロック表示なし
        m_lock_sprite.enabled = false;

        m_reserved_icon.SetActive(data.IsPush);

        // Schedule entries always rebuild the frame here; normal entries reach SetBaseSprite
        // through SetRemainingTimeMsg with the cache intact.
        m_base_sprite_idx = -1;
        m_base_sprite_type_idx = -1;
        SetBaseSprite();
        SetBeginingTimeMsg();
        SetQuestGuide(data);
    }

    protected virtual void Update()
    {
        // ロック状態を定期的に確認する
        if (TSingleton<TeamBtMgr>.instance == null) { return; }

        // Runs every frame. The lock state is polled and applied only when it differs from the
        // sprite, and a change in bonus info rebuilds the whole item.
        TeamBtBossData data = TSingleton<TeamBtMgr>.instance.mbossList[m_index];


        // 状態に違いがあれば再度ロックの表示設定をする
        data.UpdateLockInfo();
        if (m_lock_sprite.enabled != data.IsLock)
        {
            m_lock_sprite.enabled = data.IsLock;
        }

        if (data.UpdateBonusInfo())
        {
            updateItem();
        }
    }

    protected void SetBaseSprite()
    {
        if (TSingleton<TeamBtMgr>.instance == null) { return; }
        if (TSingleton<TeamBtMgr>.instance.mbossList.Count <= m_index) { return; }
        TeamBtBossData data = TSingleton<TeamBtMgr>.instance.mbossList[m_index];
        int atlas_idx = 0;
        int base_type_idx = 0;
        int base_sprite_idx = 0;
        // Stage types not listed keep atlas 0 and type index 0; only DECK_LIMIT uses the second
        // atlas.
        switch ((STAGE_TYPE)data.BossGroupInfo.stage_type)
        {
            case STAGE_TYPE.STAGE_QUEST:
            case STAGE_TYPE.MAIN_STAGE_QUEST:
                atlas_idx = 0;
                base_type_idx = 1;
                break;
            case STAGE_TYPE.ROOKIE:
                atlas_idx = 0;
                base_type_idx = 2;
                break;
            case STAGE_TYPE.SCORE:
            case STAGE_TYPE.MAIN_SCORE:
                atlas_idx = 0;
                base_type_idx = 3;
                break;
            case STAGE_TYPE.DECK_LIMIT:
                atlas_idx = 1;
                base_type_idx = 4;
                break;
        }

        switch ((STAGE_TYPE)data.BossGroupInfo.stage_type)
        {
            // BURST_ARTHUR alone enables the two decoration sprites and every other type disables
            // them, so the array needs at least two entries.
            case STAGE_TYPE.BURST_ARTHUR:

                decoration[0].enabled = true;
                decoration[1].enabled = true;

                break;

            default:

                decoration[0].enabled = false;
                decoration[1].enabled = false;

                break;
        }

        // セレクト中
        if (data.Limit != null && data.Limit.IsTimeOver)
        {
            // A timed-out entry takes state 2 even when it is the selected one. The selected index
            // takes 1, and every other entry stays at 0.
            base_sprite_idx = 2;
        }
        // 選ばれた
        else if (TSingleton<TeamBtMgr>.instance.mbossGrpSelect == m_index)
        {
            base_sprite_idx = 1;
        }
        // セレクト前
        // 通常

        // idxが違うなら変更する
        if (m_base_sprite_idx != base_sprite_idx || m_base_sprite_type_idx != base_type_idx)
        {
            string target = m_base_sprite.spriteName;
            // m_base_sprite_idxと同じ値でもAtlasの参照が外れている可能性があるので更新する
            m_base_sprite.atlas = m_base_sprite_atlases[atlas_idx];
            // Drops the last six characters of the current name and appends a two-digit type and
            // state. A name ending in _01_00 with type 4 and state 2 becomes the same prefix plus
            // _04_02, so the current name must end in such a six-character suffix.
            m_base_sprite.spriteName = string.Format("{0}_{1:D2}_{2:D2}", target.Substring(0, target.Length - 6), base_type_idx, base_sprite_idx);
            m_base_sprite_idx = base_sprite_idx;
            m_base_sprite_type_idx = base_type_idx;
        }
    }

    protected void SetRemainingTimeMsg()
    {
        if (m_index < TSingleton<TeamBtMgr>.instance.mbossList.Count)
        {
            TeamBtBossData data = TSingleton<TeamBtMgr>.instance.mbossList[m_index];
            // The time label is hidden when the limit is not valid, and the frame is refreshed
            // either way.
            m_time_label.enabled = data.Limit.IsValid;
            if (m_time_label.enabled)
            {
                m_time_label.text = data.Limit.LimitText;
            }

            SetBaseSprite();
        }
    }

    private void SetQuestGuide(TeamBtBossData data)
    {
        bool isGuide = false;
        switch((STAGE_TYPE)data.BossGroupInfo.stage_type)
        {
            case STAGE_TYPE.MAIN_EVENT:
            case STAGE_TYPE.MAIN_STAGE_QUEST:
            case STAGE_TYPE.MAIN_SCORE:
                isGuide = true;
                break;
            default:
                isGuide = false;
                break;
        }

        // Guides appear only on normal entries of the three MAIN stage types, and only while this
        // item's quest guide flag is set.
        if (data.DataType == TeamBtBossData.DATA_TYPE.SCHEDULE) isGuide = false;

        if (!TSingleton<QuestGuideMgr>.instance.HasFlag(QuestGuide.Flags.TeamSlStLItemPickerItem)) isGuide = false;

        // Every child sprite of the tutorial object follows the same flag.
        if (TutorialSprites != null) foreach (var sprite in TutorialSprites) sprite.enabled = isGuide;
    }

    protected void SetBeginingTimeMsg()
    {
        if (m_index < TSingleton<TeamBtMgr>.instance.mbossList.Count)
        {
            TeamBtBossData data = TSingleton<TeamBtMgr>.instance.mbossList[m_index];
            //リスト開始時間表示
            m_time_label.text = data.ScheduleDate.ToString("開始日時 MM/dd HH:mm");

            // Unlike SetRemainingTimeMsg, this does not enable or disable the label; it keeps
            // whatever state it had.
            SetBaseSprite();
        }
    }
}
