/*
 * Shows a held skill's explanation in a skill info panel, from a given skill number and level or
 * from the hold stored for a member's card type, sphere slot and round. The lookup overload walks
 * member, arthur and territory hold. It then passes the hold's skill id and level to the direct
 * overload, which clears the panel and fills the explanation only if skill CSV data exists.
 */
using System;
using battle;

namespace ui.battle
{
    //	保持スキルに特化した情報表示
    public class HoldSkillInfoPanel : SkillInfoPanelBase
    {
        //	プレイヤー設定
        public void set(BATTLE5_CARD_TYPE a_card_type, Int32 a_skill_no, Int32 a_skill_lv)
        {
            // a_card_type is not used; only the skill number and level reach the display.
            _set(a_skill_no, a_skill_lv);
        }

        //	プレイヤー設定
        public void set(BATTLE5_MEMBER_TYPE a_member_type, BATTLE5_CARD_TYPE a_card_type, BATTLE5_SPHR_SLOT a_slot_type, Int32 a_round_no)
        {
            //	メンバー取得
            MemberData member = TSingleton<BattleParamMgr>.instance.getMemberData(a_member_type);
            // Each missing link returns without clearing, so the previous contents stay on screen.
            if (member == null)
            {
                return;
            }

            //	prayer取得
            if (member.arthur == null)
            {
                return;
            }

            TerritoryData.Hold hold = member.arthur.territory_data.getHold(a_card_type, a_slot_type, a_round_no);
            if (hold == null)
            {
                return;
            }

            //	情報表示指示
            this.set(hold.card_type, hold.skill_id, hold.skill_lv);
        }

        //	内部実装========================================================================
        protected void _set(Int32 a_skill_no, Int32 a_skill_lv)
        {
            clear();

            var csv_data = _getSkillCsvData(a_skill_no);
            if (csv_data != null)
            {
                _setExplan(csv_data, a_skill_lv);
            }
        }

        override protected SkillCsvData _getSkillCsvData(Int32 a_skill_no)
        {
            return TSingleton<SkillDataContainer>.instance.getSkillCsvData(a_skill_no);
        }
    }
}
