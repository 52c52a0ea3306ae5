/*
 * Shows a PvP rank number and star gauge, and animates the point change after a match one point at
 * a time. setRankPoint stores the start point and the pending change, startFx enables stepping,
 * and an owner calls update repeatedly, using isBusy and isEnd to know when to wait and when to
 * stop. When a step crosses into another rank, the change waits for the star animation, which
 * Update checks, and then plays a rank-up or rank-down effect. end applies any remaining change at
 * once.
 */
using UnityEngine;

namespace ui.result
{
    public class PvPRank : UI_InOutObject
    {
        [SerializeField]
        private common.NumberTipSpriteLong m_rank_num;

        [SerializeField]
        private PvP_RankStar m_rank_star;

        [SerializeField]
        private UISprite winLoseSprite;

        private static readonly string WIN_SPRITENAME = "Result_PvpFont08";
        private static readonly string LOSE_SPRITENAME = "Result_PvpFont09";

        private PvPRankCsvData m_rank_data;

        private int m_pvp_point;

        private int m_add_point;

        private rhyme.rymFX m_rakn_up_dwon_fx;

        /// <summary>
        /// Set when a step crossed a rank boundary. Update clears it once the star animation stops
        /// and then plays the rank effect.
        /// </summary>
        private bool m_is_star_wait;

        /// <summary>
        /// True from Awake until startFx; update does nothing while it is set.
        /// </summary>
        private bool m_stop;

        protected override void Awake()
        {
            base.Awake();
            m_stop = true;
        }

        protected override void OnDestroy()
        {
            if (m_rakn_up_dwon_fx != null)
            {
                Object.Destroy(m_rakn_up_dwon_fx);
                m_rakn_up_dwon_fx = null;
            }

            base.OnDestroy();
        }

        protected void Update()
        {
            if (m_is_star_wait)
            {
                m_is_star_wait = m_rank_star.isPlay();
                if (!m_is_star_wait)
                {
                    playRankEffect();
                }
            }
        }

        /// <summary>
        /// a is the point total before the match and b the total after. With c true, the display
        /// starts at a with b - a pending; for example, 980 and 1010 give 30 one-point steps.
        /// Otherwise it shows b with nothing pending.
        /// </summary>
        public void setRankPoint(int a, int b, bool c)
        {
            if (c)
            {
                m_pvp_point = a;
                m_add_point = b - a;
                m_rank_data = TSingleton<PvPRankContainer>.Instance.getRankDataByTotalPoint(a);
            }
            else
            {
                m_pvp_point = b;
                m_add_point = 0;
                m_rank_data = TSingleton<PvPRankContainer>.Instance.getRankDataByTotalPoint(b);
            }

            updateDisp(false);
        }

        public void setWin(bool a)
        {
            if (winLoseSprite == null)
            {
                return;
            }

            if (a)
            {
                winLoseSprite.spriteName = WIN_SPRITENAME;
            }
            else
            {
                winLoseSprite.spriteName = LOSE_SPRITENAME;
            }
        }

        public void startFx()
        {
            m_stop = false;
        }

        public void update()
        {
            if (m_stop || isEnd() || isBusy())
            {
                return;
            }

            if (m_rakn_up_dwon_fx != null)
            {
                Object.Destroy(m_rakn_up_dwon_fx);
                m_rakn_up_dwon_fx = null;
            }

            // Moves one point toward the target. A pending change that would take the total below
            // 0 stops at 0 and clears the rest.
            int step = ((0 < m_add_point) ? 1 : (-1));
            m_add_point -= step;
            m_pvp_point += step;
            if (m_pvp_point < 0)
            {
                m_pvp_point = 0;
                m_add_point = 0;
            }

            _update(true);
        }

        public void end()
        {
            if (!isEnd())
            {
                m_pvp_point += m_add_point;
                _update(false);
                m_add_point = 0;
            }
        }

        public bool isEnd()
        {
            return m_add_point == 0;
        }

        public bool isBusy()
        {
            bool result;
            if (m_rakn_up_dwon_fx != null)
            {
                result = !m_rakn_up_dwon_fx.IsEnd();
            }
            else
            {
                result = m_is_star_wait;
            }

            return result;
        }

        /// <summary>
        /// Compares the stored rank with the rank at the new total. On a change, the display is not
        /// updated here: it is either deferred through the star wait when animating or handled at
        /// once by playRankEffect.
        /// </summary>
        private void _update(bool a)
        {
            PvPRankCsvData rankDataByTotalPoint = TSingleton<PvPRankContainer>.Instance.getRankDataByTotalPoint(m_pvp_point);
            if (m_rank_data.rank != rankDataByTotalPoint.rank)
            {
                if (a)
                {
                    m_is_star_wait = true;
                }
                else
                {
                    playRankEffect();
                }
            }
            else
            {
                m_rank_data = rankDataByTotalPoint;
                updateDisp(a);
            }
        }

        private void updateDisp(bool a)
        {
            m_rank_num.updateNumber(m_rank_data.rank);
            StartCoroutine(m_rank_star.setPvPPoint(m_pvp_point, a));
        }

        /// <summary>
        /// A higher rank value at the new total selects the rank-up effect, otherwise rank-down.
        /// The effect loads asynchronously and is kept when it arrives, so isBusy then waits for it
        /// to end.
        /// </summary>
        private void playRankEffect()
        {
            PvPRankCsvData rankDataByTotalPoint = TSingleton<PvPRankContainer>.Instance.getRankDataByTotalPoint(m_pvp_point);
            if (m_rakn_up_dwon_fx != null)
            {
                Object.Destroy(m_rakn_up_dwon_fx);
                m_rakn_up_dwon_fx = null;
            }

            TSingleton<EffectMgr>.Instance.create2D((m_rank_data.rank < rankDataByTotalPoint.rank)
                    ? "ef_Cmn_RankUp"
                    : "ef_Cmn_RankDown", Global.ANCHOR.C, Global.LAYER.FX_TOP,
                0f, delegate(GameObject a)
                {
                    if (!(a == null))
                    {
                        m_rakn_up_dwon_fx = a.GetComponent<rhyme.rymFX>();
                    }
                });
            m_rank_data = rankDataByTotalPoint;
            updateDisp(false);
            m_is_star_wait = false;
        }
    }
}
