/*
 * An information belt that hides itself on initialize and fills its label from the string table
 * with a fixed value of 100. inout plays its In or Out clip only when the requested state differs
 * from the last one.
 */
using UnityEngine;

namespace ui.battle
{
    public class ContinueWaitInfo : INSMonoBehaviour
    {
        [SerializeField] private UILabel m_info_lbl = null;

        private static readonly string IN_ANIM_NAME = "TeamRm_InfoBelt_In_00";
        private static readonly string OUT_ANIM_NAME = "TeamRm_InfoBelt_Out_00";

        private bool m_is_in = false;

        public bool initialize()
        {
            m_is_in = false;

            this.gameObject.SetActive(false);

            m_info_lbl.text = StrTable.format(
                StrTable.MAIN_ID.BATTLE, 10,
                100          //ダブルアップ確率(現時点で仕様は１００を表示する)
            );

            return true;
        }

        public void inout(bool is_in)
        {
            // Asking again for the current state does nothing, so the clip is not restarted.
            if (is_in == m_is_in)
            {
                return;
            }

            //再生
            m_is_in = is_in;

            // The object is activated before either clip plays because initialize hid it. After
            // Out it is left active.
            this.gameObject.SetActive(true);
            if (m_is_in)
            {
                GetComponent<Animation>().Stop();
                GetComponent<Animation>().Play(IN_ANIM_NAME);
            }
            else
            {
                GetComponent<Animation>().Stop();
                GetComponent<Animation>().Play(OUT_ANIM_NAME);
            }
        }
    }
}
