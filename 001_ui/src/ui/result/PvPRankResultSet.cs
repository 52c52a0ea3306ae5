/*
 * Places the character image and the PvP rank panel, and runs the point count-up that follows a
 * match. initialize loads the rank panel from the result's before and after points, uiInOut moves
 * both parts in or out, startRankAnim lets the panel start stepping, and updateDirection advances
 * the count each frame until isDirectionEnd.
 */
using UnityEngine;

namespace ui.result
{
    public class PvPRankResultSet : TMonoBehaviourSingleton<PvPRankResultSet>
    {
        [SerializeField]
        private common.ArthurImage m_arthur_img;

        private UI_InOutObject m_arthur_img_inout;

        [SerializeField]
        private PvPRank m_pvp_rank;

        private ResultMgr.PvPResultData m_res_data;

        private DIRECTION m_direction;

        private const float RANK_UP_INTERVAL = 0.3f;

        private enum STEP
        {
            RANK,
            RANK_WAIT,
            END
        }

        private struct DIRECTION
        {
            public STEP step;

            public float rank_update_time;
        }

        /// <summary>
        /// b is passed to setRankPoint as the animate flag. When it is false, nothing is pending,
        /// so the first updateDirection call moves on to RANK_WAIT.
        /// </summary>
        public bool initialize(ResultMgr.PvPResultData a, bool b)
        {
            if (a == null)
            {
                return false;
            }

            m_res_data = a;
            m_arthur_img_inout = m_arthur_img.gameObject.AddComponent<UI_InOutObject>();
            m_arthur_img.initialize(80, 30, -1);
            setArthurImage(m_res_data.arthur.select_arthur_type, m_res_data.arthur.costume_id);
            m_pvp_rank.setRankPoint(m_res_data.pvp.bf_pvp_point, m_res_data.pvp.af_pvp_point, b);
            m_pvp_rank.setWin(a.pvp.is_win);
            initDirection();
            return true;
        }

        public void updateDirection()
        {
            switch (m_direction.step)
            {
                case STEP.RANK:
                    if (m_pvp_rank.isEnd())
                    {
                        m_direction.step = STEP.RANK_WAIT;
                    }
                    else if (!m_pvp_rank.isBusy())
                    {
                        // While the panel is not busy, one point is applied every 0.3 seconds. The
                        // timer starts at 0, so the first point is applied at once, and a change
                        // of 30 points takes about 8.7 seconds plus any rank-effect waits. Ticks
                        // before startRankAnim change nothing because the panel is still stopped.
                        if (0f < m_direction.rank_update_time)
                        {
                            m_direction.rank_update_time -= Time.deltaTime;
                        }
                        else
                        {
                            m_pvp_rank.update();
                            m_direction.rank_update_time = 0.3f;
                        }
                    }

                    break;
                case STEP.RANK_WAIT:
                    // Waits for the last rank effect or star animation after the count finishes.
                    if (!m_pvp_rank.isBusy())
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
                m_pvp_rank.Open();
            }
            else
            {
                m_arthur_img_inout.Close();
                m_pvp_rank.Close();
            }
        }

        public bool isAnimEnd()
        {
            if (!m_arthur_img_inout.isPlaying)
            {
                return !m_pvp_rank.isPlaying;
            }

            return false;
        }

        public bool isDirectionEnd()
        {
            return m_direction.step == STEP.END;
        }

        public void startRankAnim()
        {
            m_pvp_rank.startFx();
        }

        private void initDirection()
        {
            m_direction.step = STEP.RANK;
        }

        private void setArthurImage(ARTHUR_TYPE type, int id)
        {
            m_arthur_img.setType((int)type);
            m_arthur_img.setCostume(id);
        }
    }
}
