/*
 * Shows the reward for one cleared challenge room. setReward looks the room up by index in the
 * challenge rewards, sets the star sprite from the room's idx, and passes the message, rewards and
 * present-box flag to the base window's _setReward. It returns false when the index is past the
 * end or the room has no reward array.
 */
using System ;
using System.Collections.Generic ;
using proto ;
using ui.common ;
using UnityEngine ;

namespace ui.cmn {
	/// CmnChallengeClearWindow
	public class CmnChallengeClearWindow : CmnWindowBonus {

		#region UI Object
		[SerializeField]
		private UISprite	m_challenge_number;
		#endregion

		#region define
		private static readonly string CHALLENGE_NUMBER_SPRITE_NAME_FMT = "Cmn_ChallengeStar_{0:d2}_00";
		#endregion

		public bool setReward(ResultMgr.ResultData data, int room_index)
		{
			ResultMgr.ResultData.CHALLENGE challenge_data = data.challenge;
			if (room_index >= challenge_data.rewards.Length)
			{
				return false;
			}
			ChallengeResultRewardInfo cleared_room = challenge_data.rewards[room_index];
			bool is_present_reward = (challenge_data.rewards[room_index].is_in_present_box > 0) ? true : false;
			
			string message = cleared_room.message;
			// The sprite number is idx + 1 padded to two digits; for example, idx 2 gives
			// Cmn_ChallengeStar_03_00. It is set before the reward check below, so it changes even
			// when false is returned.
			m_challenge_number.spriteName = string.Format(CHALLENGE_NUMBER_SPRITE_NAME_FMT, cleared_room.idx + 1);
            List<ResultRewardInfo> reward_list = new List<ResultRewardInfo>();
			if (cleared_room.reward == null)
			{
				return false;
			}
			reward_list.AddRange(cleared_room.reward);
			return base._setReward(message, reward_list.ToArray(), is_present_reward);
		}
	}
}
