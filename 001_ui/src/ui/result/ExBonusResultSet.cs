/*
 * A singleton that shows the extra-bonus result: an image, the bonus display and an auto-fusion
 * notice. initialize only stores the team battle data, so it must run before open, which reads the
 * first host reward from that data. The bonus display is opened with PlayExBonusEffect as its
 * callback. That callback starts a coroutine that runs the display's effect and waits for it to
 * finish. Callers poll IsPlayEffectEnd to learn when it is done.
 */
using UnityEngine;
using System.Collections;
    
namespace ui.result {
    public class ExBonusResultSet : TMonoBehaviourSingleton<ExBonusResultSet> {
        [SerializeField]	private	UI_InOutObject		m_arthur_img;
        [SerializeField]	private	ExBonusDisp			m_ex_bonus_disp;
		[SerializeField]	private	AutoFusionInfoLabel	autoFusionInfoLabel;

		private ResultMgr.TeamBattleResultData	m_res_data;
        private IEnumerator						effectCoroutine;

		// 初期化
		public bool initialize(ResultMgr.TeamBattleResultData a_data)
		{
			this.m_res_data = a_data;
			return true;
		}
		
		// 表示
		public void open()
		{
			m_arthur_img.Open(null);
            // host_rewards needs at least one entry, or this indexing throws.
            m_ex_bonus_disp.setReward(this.m_res_data.ex_bonus.host_rewards[0].result_reward);
            m_ex_bonus_disp.Open(new System.Action(this.PlayExBonusEffect));
            // The notice opens only if auto fusion or auto loveup was used. With both, the two
            // lines of string 120 are joined by a newline; otherwise only the matching line is
            // shown.
            if (m_res_data.ex_bonus.HasUsedAutoFusion() ||
                m_res_data.ex_bonus.HasUsedAutoLoveup())
            {
                autoFusionInfoLabel.Open();
                if (m_res_data.ex_bonus.HasUsedAutoFusion() && m_res_data.ex_bonus.HasUsedAutoLoveup())
                {
                    autoFusionInfoLabel.SetText(
                        StrTable.getString(StrTable.MAIN_ID.RESULT, 120, 0) + "\n" +
                        StrTable.getString(StrTable.MAIN_ID.RESULT, 120, 1));
                }
                else if (m_res_data.ex_bonus.HasUsedAutoFusion())
                {
                    autoFusionInfoLabel.SetText(StrTable.getString(StrTable.MAIN_ID.RESULT, 120, 0));
                }
                else if (m_res_data.ex_bonus.HasUsedAutoLoveup())
                {
                    autoFusionInfoLabel.SetText(StrTable.getString(StrTable.MAIN_ID.RESULT, 120, 1));
                }
            }
        }
		
		// 非表示
		public void close()
		{
            autoFusionInfoLabel.Close();
			m_arthur_img.Close(null);
			m_ex_bonus_disp.Close(null);
        }

        public bool IsPlayEffectEnd()
        {
            return m_ex_bonus_disp.is_play_end;
        }

        private void PlayExBonusEffect()
        {
            effectCoroutine = this.PlayBonusEffectCoroutine();
            StartCoroutine( effectCoroutine );
        }

        private IEnumerator PlayBonusEffectCoroutine()
        {
            m_ex_bonus_disp.PlayEffect();
            while (!m_ex_bonus_disp.is_play_end)
            {
                yield return null;
            }
            // The stored coroutine is cleared once the display reports the end.
            effectCoroutine = null;
        }
    };
};
