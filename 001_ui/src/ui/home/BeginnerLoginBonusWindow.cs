/*
 * Window for a multi-day login bonus, either the beginner kind or a time-limited accumulating one.
 * Both server formats are converted to MultiBonusInfo, kept in bonusInfo and served to list items
 * through the static BeginnerLoginBonusListItem.GetBeginnerInfoFunc event, which SetLoginBonusInfo
 * subscribes to and DoDestroy unsubscribes from. The list shows the schedule and selects the
 * latest reached day, while the last reward, the days remaining and the comment are shown beside
 * it. SetLoginBonusInfo has to run before the open animation ends, because OnEndedOpenAnimation
 * reads bonusInfo.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ui.home
{
	using proto;
	
	public class BeginnerLoginBonusWindow : LoginBonusWindowBase
	{
		[SerializeField] private UISprite titleSprite;
		[SerializeField] private BeginnerLoginBonusList bonusList;
		[SerializeField] private HomePopupMessageWindow messageWindow;
		[SerializeField] private Animation lastRewardGetAnimation;
		[SerializeField] private UILabel remainingDayLabel;
		[SerializeField] private ui.common.RewardIcon rewardIcon;
		[SerializeField] private GameObject listLeftArrow;
		[SerializeField] private GameObject listRightArrow;
		
		public class MultiBonusInfo
		{
			public LoginRewardInfo[] view_rewards;
			public int day_num;
			public string comment;
		}
		
		// ボーナス情報.
		private MultiBonusInfo bonusInfo;
		
		private GameObject loginBonusEffect;
		
		/// <summary>
		/// Added to the selected reward index before it goes to the list; e.g. reward index 3
		/// becomes list index 2.
		/// </summary>
		private const int BonusListIndexOffset = ( 0 - 1 );
		
		private const int BonusListOpenIndexOffset = -2;
		
		// >> UIWindow
		public override string InAnimationName ()
		{
			return "Cmn_Scale_In_01";
		}

		public override string OutAnimationName ()
		{
			return "Cmn_Scale_Out_01";
		}

		// 初期化.
		protected override bool DoInitialize()
		{
			InitWait();
			
			// InitWait is paired with InitWaitEnd in the icon-load callback; only then is
			// isLoadedIcon set and the loaded-icon event fired, so IsValid turns true.
			this.rewardIcon.initialize( () => 
			{
				InitWaitEnd();
				
				this.isLoadedIcon = true;
				FireLoadedIconEvent();
			});
			
			this.lastRewardGetAnimation.gameObject.SetActive( false );
			
			endedOpenAnimationFunc += OnEndedOpenAnimation;
			
			endedCloseAnimationFunc += () =>
			{
				this.messageWindow.closeEnded();
			};
			
			return true;
		}
		
		// 破棄.
		protected override void DoDestroy()
		{
			GameObject.Destroy( this.loginBonusEffect );
			
			BeginnerLoginBonusListItem.GetBeginnerInfoFunc -= GetBonusInfo;
		}

		protected override void DoOpen()
		{
			// Subscribed on every open and removed in DoClose, so the login effect plays once
			// after each open animation.
			endedOpenAnimationFunc += PlayLoginBonusEffect;
			
			messageWindow.open();
			
			bonusList.updateItems();
		}

		protected override void DoClose()
		{
			GameObject.Destroy( this.loginBonusEffect );
			
			endedOpenAnimationFunc -= PlayLoginBonusEffect;
		}
		// << UIWindow
		
		private void OnCloseButton( GameObject obj )
		{
			Close();
		}

		/// <summary>
		/// Hides each arrow at its end of the list. When a hidden arrow should show again, both
		/// arrows restart together so their animations stay in step. The right-arrow check runs
		/// last, so it can re-hide an arrow that the left branch just enabled.
		/// </summary>
		void Update()
		{
			// リストの指示矢印の表示
			if( this.bonusList.item_index <= 0 )
			{
				this.listLeftArrow.SetActive( false );
			}
			else if( !this.listLeftArrow.activeSelf && this.bonusList.item_index > 0 )
			{
				PlaySwipeAnimation( this.listLeftArrow.GetComponent<Animation>(), this.listRightArrow.GetComponent<Animation>() );
			}
			
			if( this.bonusList.isScrollEnd() )
			{
				this.listRightArrow.SetActive( false );
			}
			else if( !this.listRightArrow.activeSelf && !this.bonusList.isScrollEnd() )
			{
				PlaySwipeAnimation( this.listLeftArrow.GetComponent<Animation>(), this.listRightArrow.GetComponent<Animation>() );
			}
		}
		
		private void PlaySwipeAnimation( Animation onAnim, Animation offAnim )
		{
			offAnim.Stop();
			offAnim.Play();
			offAnim.gameObject.SetActive( true );
			onAnim.Stop();
			onAnim.Play();
			onAnim.gameObject.SetActive( true );
		}
		
		private void OnEndedOpenAnimation()
		{
			// True when the player's day has reached the last reward's day, e.g. last day 7 and
			// day_num 7.
			var isLastRewardAlreadyGet = 
				bonusInfo.view_rewards[ bonusInfo.view_rewards.Length - 1].day_num <= bonusInfo.day_num;
			
			if( isLastRewardAlreadyGet )
			{
				this.lastRewardGetAnimation.gameObject.SetActive( true );
				
				this.lastRewardGetAnimation.Play("Home_Get_In_01");
				this.lastRewardGetAnimation.PlayQueued("Home_Get_Loop_00");
			}
			
			messageWindow.openEnded();
			
			messageWindow.setMsg( StrTable.convTag( bonusInfo.comment ) );
		}
		
		public void SetLoginBonusInfo(LoginBonusBeginnerInfo loginBonusInfo)
		{
			titleSprite.spriteName = "Home_FtTitle01";
			
			bonusInfo = ToMultiBonusInfo(loginBonusInfo);
			
			SetLoginBonusInfo(bonusInfo);
		}
		
		public override void SetLoginBonusInfo(LoginBonusAccumulateInfo loginBonusInfo)
		{
			titleSprite.spriteName = "Home_EvTitle01";
			
			bonusInfo = ToMultiBonusInfo(loginBonusInfo);
			
			SetLoginBonusInfo(bonusInfo);
		}
		
		private void SetLoginBonusInfo(MultiBonusInfo loginBonusInfo)
		{
			BeginnerLoginBonusListItem.GetBeginnerInfoFunc += GetBonusInfo;
			
			// The list gets one item fewer than there are rewards; the last reward is shown on
			// rewardIcon below.
			bonusList.setItemCount(
				loginBonusInfo.view_rewards.Length - 1, loginBonusInfo.view_rewards.Length - 1);
			
			var selected = 0;
			
			// Scans from the end for the last reward whose day is reached; e.g. days 1 to 7 with
			// day_num 3 select index 2. If no day is reached, index 0 stays selected.
			for( var i = loginBonusInfo.view_rewards.Length - 1; 0 <= i; --i )
			{
				var rw = loginBonusInfo.view_rewards[i];
				
				if( rw.day_num <= loginBonusInfo.day_num )
				{
					selected = i;
					
					break;
				}
			}
			
			bonusList.setItemIndex( selected + BonusListIndexOffset, false );
			
			bonusList.updateItems();
			
			// Days left until the final reward, e.g. last day 7 minus day_num 3 gives 4.
			remainingDayLabel.text = StrTable.format( StrTable.MAIN_ID.HOME, 10, 1,
			                                         loginBonusInfo.view_rewards[loginBonusInfo.view_rewards.Length - 1].day_num - loginBonusInfo.day_num);
			
			this.rewardIcon.setReward( loginBonusInfo.view_rewards[loginBonusInfo.view_rewards.Length - 1].reward, enable_reward_num: true );
		}

		// 初回ログインボーナスの情報を共通ボーナスのフォーマットに変換する
		private MultiBonusInfo ToMultiBonusInfo(LoginBonusBeginnerInfo lbi)
		{
			var viewInfos = new List<LoginRewardInfo>();
			
			for( var i = 0; i < lbi.reward.Length; ++i )
			{
				var ri = lbi.reward[i];

				// Beginner rewards carry no day, so each gets its 1-based position: reward[0]
				// becomes day 1.
				var bi = new LoginRewardInfo
				{
					reward = ri.reward,
					day_num = i + 1,
				};
				
				viewInfos.Add(bi);
			}
			
			return new MultiBonusInfo
			{
				view_rewards = viewInfos.ToArray(),
				day_num      = lbi.day_num,
				comment      = lbi.comment
			};
		}
		
		// 期間限定ログインボーナスの情報を共通ボーナスフォーマットに変換する
		private MultiBonusInfo ToMultiBonusInfo(LoginBonusAccumulateInfo lba)
		{
			return new MultiBonusInfo
			{
				view_rewards = lba.view_reward,
				day_num      = lba.day_num,
				comment      = lba.comment
			};
		}
		
		private void PlayLoginBonusEffect()
		{
			TSingleton<EffectMgr>.getInstance().create2DAsync( "ef_Cmn_LoginBonus01", Global.ANCHOR.C, Global.LAYER.FX2, 0, 
			                                                   rootObj => loginBonusEffect = rootObj);
		}
		
		private MultiBonusInfo GetBonusInfo()
		{
			return bonusInfo;
		}
	}
}
