/*
 * Shows the grade sprite for one score-tier picker entry and reports centering to the owner
 * window. The grade is 8 - m_index, matching the window's reversed tier order.
 */
using UnityEngine;
using ui.common;

public class TeamSlStPetitRaidRewardWindowScoreListItem : DynamicPickerItem {
    [SerializeField]
    TeamSlStPetitRaidRewardWindow m_owner_window;

    [SerializeField]
    UISprite m_score_rank_sprite;           //!< 評価文字スプライト

    protected override bool updateItem()
    {
        if (m_owner_window == null) 
        {
            return false;
        }

        if (m_owner_window.rewardData == null)
        {
            return false;
        }

        const int RANK_INVALID = 0;
        int sprite_idx = RANK_INVALID;
        // The index is reversed, cast to the grade enum and mapped to a fixed two-digit sprite
        // number, so SSS gives "Deck_Rank_14".
        switch ((TEAMBATTLE_GRADE_REWARD)(8-m_index))
        {
            case TEAMBATTLE_GRADE_REWARD.SSS:
                sprite_idx = 14;
                break;

            case TEAMBATTLE_GRADE_REWARD.SS:
                sprite_idx = 13;
                break;

            case TEAMBATTLE_GRADE_REWARD.S:
                sprite_idx = 12;
                break;

            case TEAMBATTLE_GRADE_REWARD.A:
                sprite_idx = 10;
                break;

            case TEAMBATTLE_GRADE_REWARD.B:
                sprite_idx = 8;
                break;

            case TEAMBATTLE_GRADE_REWARD.C:
                sprite_idx = 6;
                break;

            case TEAMBATTLE_GRADE_REWARD.D:
                sprite_idx = 4;
                break;

            case TEAMBATTLE_GRADE_REWARD.E:
                sprite_idx = 2;
                break;

            case TEAMBATTLE_GRADE_REWARD.F:
                sprite_idx = 0;
                break;

            // Any unlisted grade keeps 0, the same sprite as F.
            default:

                break;
        }

        m_score_rank_sprite.spriteName = string.Format("Deck_Rank_{0:D2}", sprite_idx);

        return true;
    }
    

    /// <summary>
    /// アイテム選択時
    /// </summary>
    public override void notifySelect(bool is_center)
    {
        if (is_center)
        {
            // Passes the raw picker index; the window applies the same 8 - index reversal.
            m_owner_window.OnSelectScoreRank(this.m_index);
        }
    }
}
