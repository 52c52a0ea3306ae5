/*
 * Defines the shared base for login bonus windows and the single-reward window. The base exposes
 * IsValid, which is true once the window is initialised and its reward icon has loaded, and the
 * OnLoadedIconCallback event raised at that point. LoginBonusWindow takes daily, total or
 * accumulating bonus data and converts each into BonusCommonInfo. It shows the reward and day
 * count at once, and the comment and get animation after the open animation. Opening also spawns
 * two effects, which closing destroys.
 */
using UnityEngine;

namespace ui.home
{
	using System;

	using proto;

	public class LoginBonusWindowBase : ui.cmn.CmnWindowBase
	{
		/// <summary>
		/// Starts with an empty handler, so FireLoadedIconEvent can invoke it with no subscriber.
		/// </summary>
		public event System.Action OnLoadedIconCallback = () => { };
		
		public bool IsValid {
			get { return isInitialized && isLoadedIcon; }
		}
		
		protected bool isLoadedIcon;
		
		/// <summary>
		/// Does nothing here; LoginBonusWindow and BeginnerLoginBonusWindow override it to take
		/// accumulating bonus data.
		/// </summary>
		public virtual void SetLoginBonusInfo( LoginBonusAccumulateInfo loginBonusInfo ) {}
		
		protected void FireLoadedIconEvent()
		{
			OnLoadedIconCallback();
		}
	}

	public class LoginBonusWindow : LoginBonusWindowBase
	{
		[SerializeField] private UISprite titleSprite;
		[SerializeField] private HomePopupMessageWindow messageWindow;
		[SerializeField] private UISprite rewardBgSprite;
		[SerializeField] private Animation getIconAnimation;
		[SerializeField] private UILabel totalLoginLabel;

		[SerializeField] private ui.common.RewardIcon rewardIcon;
		
		[SerializeField] private Transform effectLink;
		
		private class BonusCommonInfo
		{
			public proto.RewardInfo reward_info;
			public int day_num;
			public string comment;
		}

		// ボーナス情報.
		private BonusCommonInfo bonusInfo;

		// リワード.
		private GameObject loginBonusEffect;

		private GameObject rewardGetEffect;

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

			// InitWaitEnd and the loaded flag wait for the reward icon, so IsValid stays false
			// until this callback runs.
			this.rewardIcon.initialize( () => 
		    {
				InitWaitEnd();
				
				this.isLoadedIcon = true;
				FireLoadedIconEvent();
			});

			this.getIconAnimation.gameObject.SetActive( false );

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
		}

		protected override void DoOpen()
		{
			// Added on each open and removed in DoClose, so the effects spawn once per open
			// animation.
			endedOpenAnimationFunc += PlayLoginBonusEffect;

			messageWindow.open();
		}

		protected override void DoClose()
		{
			GameObject.Destroy( this.loginBonusEffect );
			
			GameObject.Destroy( this.rewardGetEffect );
			
			endedOpenAnimationFunc -= PlayLoginBonusEffect;
		}
		
		/// <summary>
		/// A back request closes the window the same way as the close button.
		/// </summary>
		protected override void DoNotifyBack()
		{
			// 強制で閉じる.
			OnCloseButton( null );
		}
		// << UIWindow
		
		private void OnCloseButton( GameObject obj )
		{
			Close();
		}

		private void OnEndedOpenAnimation()
		{
			this.getIconAnimation.gameObject.SetActive( true );
			this.getIconAnimation.Play();
			
			messageWindow.openEnded();

			messageWindow.setMsg( StrTable.convTag( bonusInfo.comment ) );
		}
		
		public void SetLoginBonusInfo(proto.LoginBonusDailyInfo loginBonusInfo)
		{
			titleSprite.spriteName = "Home_SeTitle01";
			rewardBgSprite.spriteName = "Home_SeItemBase01";

			var commonInfo = new BonusCommonInfo()
			{
				reward_info = loginBonusInfo.reward.reward,
				day_num     = loginBonusInfo.day_num,
				comment     = loginBonusInfo.comment
			};
			
			// Kept so OnEndedOpenAnimation can show the comment later; it must be set before the
			// open animation ends.
			this.bonusInfo = commonInfo;
			
			SetLoginBonusCommonInfo(commonInfo);
		}

		public void SetLoginBonusInfo(proto.LoginBonusTotalInfo loginBonusInfo)
		{
			titleSprite.spriteName = "Home_SeTitle02";
			rewardBgSprite.spriteName = "Home_SeItemBase02";

			var commonInfo = new BonusCommonInfo()
			{
				reward_info = loginBonusInfo.reward.reward,
				day_num     = loginBonusInfo.day_num,
				comment     = loginBonusInfo.comment
			};
			
			this.bonusInfo = commonInfo;
			
			SetLoginBonusCommonInfo(commonInfo);
		}
		
		public override void SetLoginBonusInfo(proto.LoginBonusAccumulateInfo loginBonusInfo)
		{
			titleSprite.spriteName = "Home_EvTitle01";
			rewardBgSprite.spriteName = "Home_SeItemBase02";

			// Accumulating data carries its reward under get_reward, unlike the daily and total
			// kinds.
			var commonInfo = new BonusCommonInfo()
			{
				reward_info = loginBonusInfo.get_reward.reward,
				day_num     = loginBonusInfo.day_num,
				comment     = loginBonusInfo.comment
			};

			this.bonusInfo = commonInfo;
			
			SetLoginBonusCommonInfo(commonInfo);
		}
		
		private void SetLoginBonusCommonInfo(BonusCommonInfo commonInfo)
		{
			this.rewardIcon.setReward( commonInfo.reward_info, enable_reward_num: true );
			
			totalLoginLabel.text = StrTable.format(StrTable.MAIN_ID.HOME, 10, 2, commonInfo.day_num);
		}
		
		private void PlayLoginBonusEffect()
		{
			TSingleton<EffectMgr>.getInstance().create2DAsync( "ef_Cmn_LoginBonus01", 
			                                                   Global.ANCHOR.C, Global.LAYER.FX2, 0, 
			                                                   rootObj => loginBonusEffect = rootObj);
			
			// This effect is reparented to effectLink once loaded and kept in rewardGetEffect so
			// DoClose can destroy it.
			TSingleton<EffectMgr>.getInstance().create2DAsync( "ef_Exp_ResultItem", null, 0, 
			                                                  rootObj => 
			                                                  {
				GameObjectMgr.setTransform(ref rootObj, effectLink, true, true);
				rewardGetEffect = rootObj;
			});
		}
	}
}
