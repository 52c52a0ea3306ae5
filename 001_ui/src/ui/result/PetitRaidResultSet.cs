/*
 * Puts the character image and the petit-raid result panel on screen together and sequences their
 * presentation. The owner calls initialize with the result, uses uiInOut to bring the parts in,
 * then calls updateDirection each frame until isDirectionEnd. The DIRECTION state waits for both
 * in-animations to finish, starts the panel's presentation, and forwards per-frame updates until
 * the panel reports its end.
 */
using UnityEngine;

namespace ui.result
{
    public class PetitRaidResultSet : TMonoBehaviourSingleton<PetitRaidResultSet>
    {
        [SerializeField]
        private common.ArthurImage m_arthur_img;

        /// <summary>
        /// Created in initialize by adding an in/out component to the image's object; uiInOut opens
        /// it and isAnimEnd polls it.
        /// </summary>
        private UI_InOutObject m_arthur_img_inout;

        [SerializeField]
        private PetitRaidResultInfo m_petit_raid_result_info;

        [SerializeField]
        private NewCardAnimSet m_newcardanim_set;

        private ResultMgr.TeamBattleResultData m_res_data;

        private DIRECTION m_direction;

        private enum STEP
        {
            INITIALIZE,
            OPEN_WAIT,
            DIRECTION,
            END
        }

        private struct DIRECTION
        {
            public STEP step;
        }

        public bool initialize(ResultMgr.TeamBattleResultData a)
        {
            // A null result returns false and leaves the set unprepared. On success, the direction
            // starts in OPEN_WAIT.
            if (a == null)
            {
                return false;
            }

            m_res_data = a;
            m_arthur_img_inout = m_arthur_img.gameObject.AddComponent<UI_InOutObject>();
            m_arthur_img.initialize(80, 30, (int)ui.common.ArthurImage.FACE.NORMAL01);
            setArthurImage(m_res_data.arthur.select_arthur_type, m_res_data.arthur.costume_id);
            m_petit_raid_result_info.Initialize(a, m_newcardanim_set);
            initDirection();
            return true;
        }

        public void updateDirection()
        {
            switch (m_direction.step)
            {
                // Stays here until both in-animations end, so the panel's presentation starts only
                // once both parts are in place.
                case STEP.OPEN_WAIT:
                    if (isAnimEnd())
                    {
                        m_petit_raid_result_info.StartDirection();
                        m_direction.step = STEP.DIRECTION;
                    }
                    break;
                case STEP.DIRECTION:
                    m_petit_raid_result_info.UpdateDirection();
                    if (m_petit_raid_result_info.IsEndDirection())
                    {
                        m_direction.step = STEP.END;
                    }
                    break;
            }
        }

        public void uiInOut(bool a)
        {
            m_arthur_img.GetComponent<Animation>().Stop();
            if (a)
            {
                m_arthur_img_inout.Open();
                m_petit_raid_result_info.Open();
            }
            else
            {
                m_petit_raid_result_info.Close();
            }
        }

        public bool isAnimEnd()
        {
            // True only when neither the image nor the panel is animating.
            if (!m_arthur_img_inout.isPlaying)
            {
                return !m_petit_raid_result_info.isPlaying;
            }

            return false;
        }

        public bool isDirectionEnd()
        {
            return m_direction.step == STEP.END;
        }

        private void initDirection()
        {
            m_direction.step = STEP.OPEN_WAIT;
        }

        private void setArthurImage(ARTHUR_TYPE type, int id)
        {
            m_arthur_img.setType((int)type);
            m_arthur_img.setCostume(id);
        }
    }
}
