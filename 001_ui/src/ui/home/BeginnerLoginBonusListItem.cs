/*
 * List item that shows one day of a multi-day login bonus. It reads the shared bonus data through
 * the static GetBeginnerInfoFunc event, which the owning window subscribes to, and it refreshes
 * whenever it is updated or enabled. Without a subscriber or data, it leaves its widgets as they
 * are.
 */
using UnityEngine;

namespace ui.home
{
	public class BeginnerLoginBonusListItem : ui.common.DynamicListItem
	{
		[SerializeField] private UILabel dayLabel;
		
		[SerializeField] private Animation getIconAnimation;
		[SerializeField] private GameObject getIconDispObject;

		[SerializeField] private common.RewardIcon rewardIcon;
		
		public static event System.Func<BeginnerLoginBonusWindow.MultiBonusInfo> GetBeginnerInfoFunc;
		
		// >> Unity
		protected override void Awake()
		{
			base.Awake();
			
			getIconAnimation.gameObject.SetActive( false );
		}
		
		// アイテム更新.
		protected override bool updateItem()
		{
			if( GetBeginnerInfoFunc == null )
			{
				return true;
			}
			
			// With several subscribers, invoking this Func event returns only the last
			// subscriber's result.
			var bonusInfo = GetBeginnerInfoFunc();
			
			if( bonusInfo == null )
			{
				return true;
			}
			
			var reward = bonusInfo.view_rewards[itemIndex];
			
			dayLabel.text = StrTable.format( 
				StrTable.MAIN_ID.HOME, 10, 0, reward.day_num );
			
			// Days before the current day show the got mark. Only the current day shows the
			// looping animation, and it is started only when not already playing, so refreshes
			// don't restart it.
			var isAlreadyGet = reward.day_num < bonusInfo.day_num;
			
			getIconDispObject.SetActive( isAlreadyGet );
			
			if( reward.day_num == bonusInfo.day_num )
			{
				getIconAnimation.gameObject.SetActive( true );
				
				if( false == getIconAnimation.isPlaying )
				{
					getIconAnimation.Play("Home_Get_Loop_00");
				}
			}
			else
			{
				getIconAnimation.gameObject.SetActive( false );
			}
			
			rewardIcon.setReward( reward.reward, enable_reward_num: true );
			
			return true;
		}
		
		public void PlayGetAnimation()
		{
			getIconAnimation.gameObject.SetActive( true );
			
			getIconAnimation.Play("Home_Get_In_00");
			getIconAnimation.PlayQueued("Home_Get_Loop_00");
		}
		
		private void OnEnable()
		{
			updateItem();
		}
		
		
		// << Unity
	}
}
