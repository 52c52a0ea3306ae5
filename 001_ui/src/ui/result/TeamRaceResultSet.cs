/*
 * A singleton that sets up and drives the team race result display. initialize attaches a
 * UI_InOutObject to the ArthurImage, sets its depth values, type and costume, and passes the
 * result data to TeamRaceResultInfo. It must run before uiInOut or isAnimEnd, because those use
 * the component it adds. uiInOut opens or closes the image and the info panel together, and
 * isAnimEnd reports when neither is still animating. updateDirection is a two-step machine that
 * reaches END on its first call, and isDirectionEnd reports that.
 */
using UnityEngine;

namespace ui.result
{
    /// <summary>
    /// チームレース結果セット.
    /// </summary>
    public class TeamRaceResultSet : TMonoBehaviourSingleton<TeamRaceResultSet>
    {
        //------------------------------------------------------------------------------
        // serialize variables.
        //------------------------------------------------------------------------------
        #region
        [SerializeField]
        private ui.common.ArthurImage m_arthur_img = null;

        [SerializeField]
        private TeamRaceResultInfo m_result_info = null;

        #endregion

        //------------------------------------------------------------------------------
        // private variables
        //------------------------------------------------------------------------------ 
        private UI_InOutObject          m_arthur_img_inout;
        private STEP                    m_step = STEP.IN;


        //------------------------------------------------------------------------------
        // public methods.
        //------------------------------------------------------------------------------  
        /// <summary>
        /// 初期化
        /// </summary>
        public bool initialize(ResultMgr.TeamRaceResultData result_data)
        {
            const int SELECT_IMG_DEPTH = 80;
            const int IN_OUT_MIN_DEPTH = 30;
            const int BARNO = -1;

            // Null data returns false before anything is attached or shown.
            if (result_data == null)
            {
                return false;
            }

            // アーサーイメージ.
            m_arthur_img_inout = m_arthur_img.gameObject.AddComponent<UI_InOutObject>();
            m_arthur_img.initialize(SELECT_IMG_DEPTH, IN_OUT_MIN_DEPTH, BARNO);
            // アーサーイメージ更新.
            setArthurImage(result_data.arthur.select_arthur_type, result_data.arthur.costume_id);

            // 結果
            m_result_info.initialize(result_data);

            return true;
        }

        /// <summary>
        /// 演出更新.
        /// </summary>
        public void updateDirection()
        {
            switch (m_step)
            {
                case STEP.IN:
                {
                    // A single call moves straight to END, with no work in between.
                    m_step = STEP.END;
                } break;
                case STEP.END:
                    break;
            }
        }

        /// <summary>
        /// In/Out.
        /// </summary>
        public void uiInOut(bool is_in)
        {
            // An Animation component must be present on the image, and it is stopped before
            // switching.
            m_arthur_img.GetComponent<Animation>().Stop();

            if (is_in)
            {
                m_arthur_img_inout.Open();
                m_result_info.Open();
            }
            else
            {
                m_arthur_img_inout.Close();
                m_result_info.Close();
            }
        }

        /// <summary>
        /// イン完了判定.
        /// </summary>
        public bool isAnimEnd()
        {
            // True only when both the image and the info panel have finished their in/out
            // animation.
            return (!m_arthur_img_inout.isPlaying && !m_result_info.isPlaying);
        }

        /// <summary>
        /// 演出完了判定.
        /// </summary>
        public bool isDirectionEnd()
        {
            return (m_step == STEP.END);
        }

        /// <summary>
        /// アーサーイメージ設定.
        /// </summary>
        private void setArthurImage(ARTHUR_TYPE arthur_type, int costume_id)
        {
            m_arthur_img.setType((int)arthur_type);
            m_arthur_img.setCostume(costume_id);
        }

        //------------------------------------------------------------------------------
        // private classe.
        //------------------------------------------------------------------------------ 
        /// <summary>
        /// 演出ステップ.
        /// </summary>
        private enum STEP
        {
            IN = 0 ,
            END,
        }
    }
}
