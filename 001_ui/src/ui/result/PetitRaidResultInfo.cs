/*
 * Plays the petit-raid result presentation. It fills in damage, bonus, score, high score and rank
 * from a team-battle result, then reveals the rank and opens the drop rewards one by one.
 * Initialize must run first and leaves the step at INITIALIZE; StartDirection moves to SCORE_RANK,
 * and the owner calls UpdateDirection every frame until IsEndDirection reports END. m_main_step,
 * m_sub_step and the m_direction_rest_time countdown are changed both by the per-frame flow and by
 * asynchronous effect callbacks. New card rewards go to the NewCardAnimSet and then to the card
 * info window, and the drop step waits while either is showing.
 */
using UnityEngine;

namespace ui.result
{
    public class PetitRaidResultInfo : UI_InOutObject
    {
        [SerializeField]
        private UILabel m_damage_label;

        [SerializeField]
        private UILabel m_bonus_label;

        [SerializeField]
        private UILabel m_score_label;

        [SerializeField]
        private UILabel m_high_score_label;

        [SerializeField]
        private GameObject m_new_record_obj;

        [SerializeField]
        private UISprite m_score_rank_sprite;

        [SerializeField]
        private Transform m_score_rank_link;

        [SerializeField]
        private common.DynamicList m_dropitem_list;

        private NewCardAnimSet m_newcardanim_set;

        private ResultMgr.TeamBattleResultData m_res_data;

        /// <summary>
        /// Index of the next drop reward to open; every reward below it is marked open.
        /// </summary>
        private int m_dropitem_open_idx;

        /// <summary>
        /// Index of the most recently opened reward, or -1 before any. IsOpenDropItemNew and the
        /// card callbacks read the reward at this index.
        /// </summary>
        private int m_dropitem_open_last_idx;

        private STEP m_main_step;

        /// <summary>
        /// Phase within the main step; SetStep resets it to 0.
        /// </summary>
        private int m_sub_step;

        /// <summary>
        /// Set when a skip has fast-forwarded to a new item, and cleared when that item's card
        /// animation starts. While it is set, further skip presses in the drop step are ignored.
        /// </summary>
        private bool m_is_skip;

        /// <summary>
        /// Seconds left in the current hold: first the rank effect's hold, then the one-second gap
        /// between drop openings.
        /// </summary>
        private float m_direction_rest_time;

        private const float NAMBER_INTERVAL = 0.5f;

        private const float SCORE_A_INTERVAL = 0.18f;

        private const float SCORE_S_INTERVAL = 0.5f;

        private const float SCORE_SS_INTERVAL = 0.5f;

        private const float SCORE_SSS_INTERVAL = 1.17f;

        private const float OPEN_DROP_INTERVAL = 1f;

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void Initialize(ResultMgr.TeamBattleResultData a, NewCardAnimSet b)
        {
            m_res_data = a;
            m_newcardanim_set = b;
            int rankSpriteNo = 0;
            // Maps the grade to a sprite number; for example, S gives "Deck_Rank_12" on the next
            // line. A grade not listed keeps 0. The sprite stays hidden until the rank reveal.
            switch ((TEAMBATTLE_GRADE_REWARD)m_res_data.battle_score_info.info.grade)
            {
                case TEAMBATTLE_GRADE_REWARD.SSS:
                    rankSpriteNo = 14;
                    break;
                case TEAMBATTLE_GRADE_REWARD.SS:
                    rankSpriteNo = 13;
                    break;
                case TEAMBATTLE_GRADE_REWARD.S:
                    rankSpriteNo = 12;
                    break;
                case TEAMBATTLE_GRADE_REWARD.A:
                    rankSpriteNo = 10;
                    break;
                case TEAMBATTLE_GRADE_REWARD.B:
                    rankSpriteNo = 8;
                    break;
                case TEAMBATTLE_GRADE_REWARD.C:
                    rankSpriteNo = 6;
                    break;
                case TEAMBATTLE_GRADE_REWARD.D:
                    rankSpriteNo = 4;
                    break;
                case TEAMBATTLE_GRADE_REWARD.E:
                    rankSpriteNo = 2;
                    break;
                case TEAMBATTLE_GRADE_REWARD.F:
                    rankSpriteNo = 0;
                    break;
            }
            m_score_rank_sprite.spriteName = $"Deck_Rank_{rankSpriteNo:D2}";
            m_score_rank_sprite.enabled = false;
            m_damage_label.text = $"{m_res_data.battle_score_info.info.damage:#,0}";
            // Rate is a percentage in which 100 means no bonus: 150 shows "+50％", and 100 or less
            // shows "-".
            if (m_res_data.battle_score_info.info.rate <= 100)
            {
                m_bonus_label.text = "-";
            }
            else
            {
                m_bonus_label.text = $"+{m_res_data.battle_score_info.info.rate - 100}％";
            }

            // Score is the damage scaled by the rate percentage. For example, damage 12000 at rate
            // 150 gives 18000, shown as "＋18,000".
            double score = (double)m_res_data.battle_score_info.info.damage *
                      (double)m_res_data.battle_score_info.info.rate / 100.0;
            m_score_label.text = $"＋{score:#,0}";

            // Shows the larger of the stored high score and this score. The new-record marker
            // appears only when this score is strictly higher, so an equal score is not a new
            // record.
            m_high_score_label.text = $"{((m_res_data.battle_score_info.info.high_score < score) ? score : (double)m_res_data.battle_score_info.info.high_score):#,0}";

            m_new_record_obj.SetActive(m_res_data.battle_score_info.info.high_score < score);
            m_dropitem_list.setItemCount(a.drop.rewards.Length);
            // Before any drop opens, the last index is -1, which IsOpenDropItemNew treats as no
            // item.
            m_dropitem_open_idx = 0;
            m_dropitem_open_last_idx = -1;
            m_dropitem_list.setItemIndex(0, false);
            SetStep(STEP.INITIALIZE);
        }

        /// <summary>
        /// Advances the presentation by one frame. In SCORE_RANK, sub-step 0 starts the grade's
        /// effect, sub-step 1 waits for it to load asynchronously and sub-step 2 counts down its
        /// hold. In DROP, items open one per second unless the new-card animation or the card info
        /// window is up. A press on any frame also calls SkipDirection after the step logic has
        /// run.
        /// </summary>
        public void UpdateDirection()
        {
            switch (m_main_step)
            {
                case STEP.SCORE_RANK:
                    switch (m_sub_step)
                    {
                        case 0:
                            {
                                string empty = string.Empty;
                                // Only SSS, SS, S and A have a rank effect, with hold times equal
                                // to the SCORE_* constants. Lower grades reveal the sprite and go
                                // straight to DROP.
                                switch ((TEAMBATTLE_GRADE_REWARD)m_res_data.battle_score_info.info.grade)
                                {
                                    case TEAMBATTLE_GRADE_REWARD.SSS:
                                        empty = "ef_Cmn_RankSSS00";
                                        m_direction_rest_time = 1.17f;
                                        break;
                                    case TEAMBATTLE_GRADE_REWARD.SS:
                                        empty = "ef_Cmn_RankSS00";
                                        m_direction_rest_time = 0.5f;
                                        break;
                                    case TEAMBATTLE_GRADE_REWARD.S:
                                        empty = "ef_Cmn_RankS00";
                                        m_direction_rest_time = 0.5f;
                                        break;
                                    case TEAMBATTLE_GRADE_REWARD.A:
                                        empty = "ef_Cmn_RankA00";
                                        m_direction_rest_time = 0.18f;
                                        break;
                                    default:
                                        m_score_rank_sprite.enabled = true;
                                        SetStep(STEP.DROP);
                                        return;
                                }

                                // Set before the load is requested, so later frames wait in
                                // sub-step 1 instead of requesting the effect again.
                                m_sub_step = 1;
                                TSingleton<EffectMgr>.Instance.create2D(empty, m_score_rank_link, 0f,
                                    delegate(GameObject a)
                                    {
                                        // If a skip has already moved past SCORE_RANK, the late
                                        // effect is destroyed. A failed load reveals the rank at
                                        // once instead of waiting.
                                        if (m_main_step != STEP.SCORE_RANK)
                                        {
                                            Object.Destroy(a);
                                            a = null;
                                        }
                                        else if (a == null)
                                        {
                                            m_score_rank_sprite.enabled = true;
                                            SetStep(STEP.DROP);
                                        }
                                        else
                                        {
                                            m_sub_step = 2;
                                        }
                                    });
                                break;
                            }
                        case 1:
                            break;
                        case 2:
                            // The hold ends at zero or below, so DROP starts with a non-positive
                            // rest time and opens its first item on the next frame.
                            m_direction_rest_time -= Time.deltaTime;
                            if (m_direction_rest_time <= 0f)
                            {
                                m_score_rank_sprite.enabled = true;
                                SetStep(STEP.DROP);
                            }

                            break;
                    }

                    break;
                case STEP.DROP:
                    // Nothing advances while the new-card animation plays or while the card info
                    // window has not finished closing.
                    if (!m_newcardanim_set.isPlay() && !IsOpenDropItemInfo())
                    {
                        if (m_direction_rest_time <= 0f)
                        {
                            // Opens the next item and starts a one-second hold; when no items
                            // remain, the direction ends.
                            if (OpenDropItem(false))
                            {
                                m_direction_rest_time = 1f;
                            }
                            else
                            {
                                SetStep(STEP.END);
                            }
                        }
                        else
                        {
                            m_direction_rest_time -= Time.deltaTime;
                            // When a hold ends on a newly gained card or card stack, its new-card
                            // animation plays. Other reward types and items that are not new fall
                            // through, and the next frame opens the next item.
                            if (m_direction_rest_time <= 0f && IsOpenDropItemNew())
                            {
                                proto.ResultRewardInfo resultRewardInfo =
                                    m_res_data.drop.rewards[m_dropitem_open_last_idx];
                                switch ((REWARD_TYPE)resultRewardInfo.reward.type)
                                {
                                    case REWARD_TYPE.CARD:
                                    case REWARD_TYPE.CARD_STACK:
                                        {
                                            // Uses the first unique id, or 0 when the reward has
                                            // none.
                                            long uniqid = ((resultRewardInfo.uniqid != null)
                                                ? resultRewardInfo.uniqid[0]
                                                : 0);
                                            m_newcardanim_set.setInfo(
                                                CardUtility.GetCardInfoFromID(uniqid,
                                                    resultRewardInfo.reward.reward_typeid));
                                            m_newcardanim_set.play(cbOpenNewCardInfo);
                                            m_is_skip = false;
                                            break;
                                        }
                                }
                            }
                        }
                    }

                    break;
            }

            if (TSingleton<InputMgr>.Instance.isPush())
            {
                SkipDirection();
            }
        }

        public void StartDirection()
        {
            SetStep(STEP.SCORE_RANK);
        }

        /// <summary>
        /// In SCORE_RANK, shows all score labels and the rank at once and jumps to DROP; the effect
        /// callback then sees the changed step and destroys its effect. In DROP, it fast-forwards
        /// through items that are not new, but only when nothing is showing, no skip is pending and
        /// the last opened item is not new. A skip therefore stops short of a new card.
        /// </summary>
        public void SkipDirection()
        {
            switch (m_main_step)
            {
                case STEP.SCORE_RANK:
                    m_damage_label.enabled = true;
                    m_bonus_label.enabled = true;
                    m_score_label.enabled = true;
                    m_score_rank_sprite.enabled = true;
                    SetStep(STEP.DROP);
                    break;
                case STEP.DROP:
                    if (!m_newcardanim_set.isPlay() && !IsOpenDropItemInfo() && !m_is_skip && !IsOpenDropItemNew())
                    {
                        OpenNewDropItem();
                    }

                    break;
            }
        }

        public bool IsEndDirection()
        {
            return m_main_step == STEP.END;
        }

        /// <summary>
        /// Called when the new-card animation finishes. Opens the card info window for the same
        /// reward with an OK button, registers cbCloseNewCardInfo for its close, and lifts the
        /// screen wall while the window is up.
        /// </summary>
        private void cbOpenNewCardInfo()
        {
            if (!IsOpenDropItemInfo())
            {
                proto.ResultRewardInfo resultRewardInfo = m_res_data.drop.rewards[m_dropitem_open_last_idx];
                long uniqid = ((resultRewardInfo.uniqid != null) ? resultRewardInfo.uniqid[0] : 0);
                TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.close_end_cb = cbCloseNewCardInfo;
                TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.set(
                    CardUtility.GetCardInfoFromID(uniqid, resultRewardInfo.reward.reward_typeid));
                TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.open(
                    ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.OK, true);
                TSingleton<ScreenEffectMgr>.Instance.clearWall();
            }
        }

        /// <summary>
        /// Runs when the card info window closes: hides the animation and puts the wall back.
        /// </summary>
        private void cbCloseNewCardInfo()
        {
            m_newcardanim_set.hide();
            TSingleton<ScreenEffectMgr>.Instance.wall();
        }

        /// <summary>
        /// Also zeroes the sub-step, so each step starts from its first phase.
        /// </summary>
        private void SetStep(STEP a)
        {
            m_main_step = a;
            m_sub_step = 0;
        }

        /// <summary>
        /// Plays the score effect at a. When it loads, the method enters a 0.5-second hold in
        /// sub-step 2 of step b. A failed load moves straight to step c, and an effect that arrives
        /// after the step has changed is destroyed.
        /// </summary>
        private void PlayPointEffect(Transform a, STEP b, STEP c)
        {
            STEP main_step = b;
            STEP next_step = c;
            TSingleton<EffectMgr>.Instance.create2D("ef_Cmn_RaidScore00", a, 0f,
                delegate(GameObject fx)
                {
                    if (m_main_step != main_step)
                    {
                        Object.Destroy(fx);
                        fx = null;
                    }
                    else if (fx == null)
                    {
                        SetStep(next_step);
                    }
                    else
                    {
                        m_sub_step = 2;
                        m_direction_rest_time = 0.5f;
                    }
                });
        }

        /// <summary>
        /// Fast-forward used by skip. Starting after the last opened item, it marks each item that
        /// is not new as open, advances the open index with it, and stops at the first new item.
        /// For example, with items 0 to 4, open index 1 and item 3 new, items 1 and 2 are opened,
        /// and the method returns true with the last index at 3 and rest time 0. The next frame
        /// then opens item 3 normally and its card animation follows. With no new item left, every
        /// item is opened and the step becomes END.
        /// </summary>
        private bool OpenNewDropItem()
        {
            m_main_step = STEP.DROP;
            for (int i = m_dropitem_open_last_idx + 1; i < m_res_data.drop.rewards.Length; i++)
            {
                if (m_res_data.drop.is_news[i])
                {
                    m_dropitem_open_last_idx = i;
                    m_dropitem_list.updateItems();
                    m_dropitem_list.setItemIndex(m_dropitem_open_idx);
                    m_direction_rest_time = 0f;
                    m_is_skip = true;
                    return true;
                }

                m_res_data.drop.is_opens[i] = true;
                m_dropitem_open_idx++;
                m_dropitem_open_last_idx = m_dropitem_open_idx;
            }

            m_dropitem_list.updateItems();
            m_dropitem_list.setItemIndex(m_res_data.drop.rewards.Length - 1, false);
            m_direction_rest_time = 0f;
            m_main_step = STEP.END;
            return false;
        }

        /// <summary>
        /// With a false, opens the single next item and scrolls to it. With a true, opens every
        /// remaining item, scrolls to the end and clamps the last index to 0 when there are no
        /// rewards. Returns false without changes once all items are open.
        /// </summary>
        private bool OpenDropItem(bool a)
        {
            if (IsOpenDropItemEnd())
            {
                return false;
            }

            if (!a)
            {
                m_dropitem_open_last_idx = m_dropitem_open_idx;
                m_res_data.drop.is_opens[m_dropitem_open_idx] = true;
                m_dropitem_list.updateItems();
                m_dropitem_list.setItemIndex(m_dropitem_open_idx);
                m_dropitem_open_idx++;
            }
            else
            {
                m_dropitem_open_last_idx = m_res_data.drop.rewards.Length - 1;
                if (m_dropitem_open_last_idx < 0)
                {
                    m_dropitem_open_last_idx = 0;
                }

                for (int i = m_dropitem_open_idx; i < m_res_data.drop.rewards.Length; i++)
                {
                    m_res_data.drop.is_opens[i] = true;
                }

                m_dropitem_list.updateItems();
                m_dropitem_list.setItemIndex(m_res_data.drop.rewards.Length - 1, false);
                m_dropitem_open_idx = m_res_data.drop.rewards.Length;
            }

            return true;
        }

        private bool IsOpenDropItemEnd()
        {
            return m_dropitem_open_idx >= m_res_data.drop.rewards.Length;
        }

        /// <summary>
        /// False when no item has been opened yet or the index is past the end; otherwise returns
        /// whether the last opened reward is marked new.
        /// </summary>
        private bool IsOpenDropItemNew()
        {
            if (m_dropitem_open_last_idx < 0 || m_dropitem_open_last_idx >= m_res_data.drop.rewards.Length)
            {
                return false;
            }

            return m_res_data.drop.is_news[m_dropitem_open_last_idx];
        }

        /// <summary>
        /// True until the card info window reports that its close has ended, including while it is
        /// closing.
        /// </summary>
        private bool IsOpenDropItemInfo()
        {
            return !TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.isCloseEnd();
        }

        /// <summary>
        /// Initialize sets INITIALIZE, and UpdateDirection does nothing in that step; DROP leads to
        /// END.
        /// </summary>
        public enum STEP
        {
            INITIALIZE,
            SCORE_RANK,
            DROP,
            END
        }
    }
}
