/*
 * Drives the fame result step: it stores the team battle result, fills and opens the fame bonus
 * window, and shows a note when auto fusion or auto loveup was used. While the window's effects
 * run, a screen press skips ahead to the next new-reward reveal.
 */
using UnityEngine;

namespace ui.result
{
	public class FameResultSet : TMonoBehaviourSingleton<FameResultSet>
	{
		[SerializeField]
		private FameBonusWindow bonusWindow;

		[SerializeField]
		private AutoFusionInfoLabel autoFusionInfoLabel;


		private ResultMgr.TeamBattleResultData m_res_data;


		public bool initialize(ResultMgr.TeamBattleResultData resData)
		{
			m_res_data = resData;
			return true;
		}


		public void open()
		{
			// Rewards are set before Open so that the panels are already filled when the open
			// animation ends and the effect starts.
			bonusWindow.SetRewards(m_res_data.kind, m_res_data.fame, m_res_data.friend.members);
			bonusWindow.Open();

			// When both were used, the two string-table lines are joined by a newline; when only
			// one was used, just its line is shown.
			if (m_res_data.fame.HasUsedAutoFusion() || m_res_data.fame.HasUsedAutoLoveup())
			{
				autoFusionInfoLabel.Open();
				if (m_res_data.fame.HasUsedAutoFusion() && m_res_data.fame.HasUsedAutoLoveup())
				{
					autoFusionInfoLabel.SetText(StrTable.getString(StrTable.MAIN_ID.RESULT, 120, 0) + "\n" + StrTable.getString(StrTable.MAIN_ID.RESULT, 120, 1));
					return;
				}
				if (m_res_data.fame.HasUsedAutoFusion())
				{
					autoFusionInfoLabel.SetText(StrTable.getString(StrTable.MAIN_ID.RESULT, 120, 0));
					return;
				}
				if (m_res_data.fame.HasUsedAutoLoveup())
				{
					autoFusionInfoLabel.SetText(StrTable.getString(StrTable.MAIN_ID.RESULT, 120, 1));
				}
			}
		}


		public void close()
		{
			autoFusionInfoLabel.Close();
			bonusWindow.Close();
		}


		public bool isInitialized()
		{
			return bonusWindow.IsInitialized();
		}


		public bool isExistsBonus()
		{
			if (m_res_data.fame.rewards == null)
			{
				return false;
			}
			return true;
		}


		public bool isDirectionEnd()
		{
			// A closed window also counts as finished, so the caller is not left waiting.
			return bonusWindow.isDirectionEnd() || !bonusWindow.isOpen;
		}


		private void Update()
		{
			if (!bonusWindow.isOpen)
			{
				return;
			}
			if (bonusWindow.isDirectionEnd())
			{
				return;
			}
			if (!TSingleton<InputMgr>.instance.isPush())
			{
				return;
			}
			// A press while no reveal animation is playing skips past slots up to the next
			// unrevealed new reward.
			if (TSingleton<InputMgr>.instance.isPush() && !bonusWindow.IsNewPlayingNewEffect())
			{
				bonusWindow.SkipNextNewCard();
			}
			else if (!bonusWindow.IsNewPlayingNewEffect() && TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.isCloseEnd() && !TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.isActive)
			{
				bonusWindow.ForceDirectionEnd();
			}
		}
	}
}
