/*
 * Drives the battle hand panel. It owns the Hand components, plays the panel's in, out and loop
 * animations as the mode changes, and relays select, cancel, play and cost updates between the
 * hands, the player's hand data in BattleParamMgr, and the cost, enemy, panel and end-button
 * singletons. setMode records the new mode and flags an animation; for IN and OUT it also slides
 * the end button and raises the screen wall. Update waits until both animations stop, then removes
 * the wall and, after IN, plays the loop. While auto play is on, Update counts down m_wait_auto
 * after input starts, then ends input and plays cards automatically.
 */
namespace ui.battle
{
	using UnityEngine;

	public class HandSet : TMonoBehaviourSingleton<global::ui.battle.HandSet>
	{
		public enum MODE
		{
			NONE,
			SHOW,
			HIDE,
			IN,
			OUT
		}

		private const float WAIT_AUTO_SELECT = 1f;
		private static readonly string ANIM_IN = "Battle_CardSelPanel_In_00";
		private static readonly string ANIM_OUT = "Battle_CardSelPanel_Out_00";
		private static readonly string ANIM_LOOP = "Battle_CardSelPanel_Loop_00";

		[SerializeField]
		private Hand[] m_hand;

		private global::ui.battle.HandSet.MODE m_mode;

		private bool m_is_anim;

		/// <summary>
		/// Auto-play countdown in seconds, where a negative value means idle. notifyInputStart sets
		/// it to 1, and notifySelectAuto sets it to 0 so it fires on the next eligible frame.
		/// </summary>
		private float m_wait_auto = -1f;

		public Hand[] hand
		{
			get
			{
				return this.m_hand;
			}
		}

		public global::ui.battle.HandSet.MODE mode
		{
			get
			{
				return this.m_mode;
			}
		}

		protected void Update()
		{
			// While an animation is flagged, auto play is not checked, so the countdown only runs
			// after the IN animation has finished.
			if (this.m_is_anim)
			{
				if (this.isAnimEnd())
				{
					this.m_is_anim = false;
					global::ui.battle.HandSet.MODE mode = this.m_mode;
					switch (mode)
					{
					case global::ui.battle.HandSet.MODE.IN:
					case global::ui.battle.HandSet.MODE.OUT:
						// The wall is removed only for IN and OUT, because only those modes raise
						// it in setMode.
						TSingleton<ScreenEffectMgr>.instance.deleteWall();
						if (mode == global::ui.battle.HandSet.MODE.IN)
						{
							base.animation.Play(ANIM_LOOP);
						}
						break;
					}
				}
			}
			else if (TMonoBehaviourSingleton<AutoBtn>.instance.auto)
			{
				global::ui.battle.HandSet.MODE mode = this.m_mode;
				// Example: with the countdown at 1 and frames of 0.02 s, about 50 frames after the
				// IN animation ends the hand reports input end and auto card play. The countdown
				// then resets to -1, so it fires once.
				if (mode == global::ui.battle.HandSet.MODE.IN && this.m_wait_auto >= 0f)
				{
					this.m_wait_auto -= UnityEngine.Time.deltaTime;
					if (this.m_wait_auto <= 0f)
					{
						this.m_wait_auto = -1f;
						TSingleton<BattleDirectionMgr>.instance.notifyInputEnd();
						TSingleton<BattleDirectionMgr>.instance.notifyCardPlayAuto();
					}
				}
			}
		}

		protected override void OnDestroy()
		{
			this.release();
			global::ui.battle.HandSet.m_instance = null;
			base.OnDestroy();
		}

		public bool initialize()
		{
			this.release();
			// Hands are indexed up to BATTLE5_CARD_HAND_MAX rather than m_hand.Length, so the
			// serialized array must hold at least that many entries.
			for (int num = 0; num < Const.BATTLE5_CARD_HAND_MAX; num++)
			{
				this.m_hand[num].initialize(num);
			}
			this.initHands();
			// On first use m_mode is already NONE, so this returns at once. From any other mode it
			// only flags an animation, since NONE plays nothing.
			this.setMode(global::ui.battle.HandSet.MODE.NONE);
			this.setLockHand(true);
			return true;
		}

		public void release()
		{
			for (int num = 0; num < Const.BATTLE5_CARD_HAND_MAX; num++)
			{
				this.m_hand[num].release();
			}
		}

		public void initHand(int a_idx)
		{
			if (a_idx >= Const.BATTLE5_CARD_HAND_MAX)
			{
				return;
			}
			this.m_hand[a_idx].initHand();
		}

		public void initHands()
		{
			for (int num = 0; num < Const.BATTLE5_CARD_HAND_MAX; num++)
			{
				this.initHand(num);
			}
		}

		public void updateDrawHands()
		{
			for (int num = 0; num < Const.BATTLE5_CARD_HAND_MAX; num++)
			{
				this.m_hand[num].updateDraw();
			}
			this.updateCostOver();
			this.updateDecide();
		}

		public Hand getHandForCardType(BATTLE5_CARD_TYPE a_type)
		{
			for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; i++)
			{
				if (this.m_hand[i].cardType == a_type)
				{
					return this.m_hand[i];
				}
			}
			return null;
		}

		public Hand getDrawTarget()
		{
			for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; i++)
			{
				if (this.m_hand[i].isDraw)
				{
					return this.m_hand[i];
				}
			}
			return null;
		}

		public void setMode(global::ui.battle.HandSet.MODE a_mode)
		{
			// Repeating the current mode is ignored, so no animation restarts.
			if (a_mode == this.m_mode)
			{
				return;
			}
			global::ui.battle.HandSet.MODE mode = this.m_mode;
			// An IN or OUT transition that is still animating is cut short, so its wall is removed
			// here. Update only removes the wall for the mode that is current when the animation
			// ends.
			bool isAnim = this.m_is_anim;
			this.m_mode = a_mode;
			// The flag is set for every change, including changes that play nothing; Update clears
			// it on the first frame where nothing is playing.
			this.m_is_anim = true;
			switch (mode)
			{
			case global::ui.battle.HandSet.MODE.IN:
			case global::ui.battle.HandSet.MODE.OUT:
				if (isAnim)
				{
					TSingleton<ScreenEffectMgr>.instance.deleteWall();
				}
				break;
			}
			switch (this.m_mode)
			{
			case global::ui.battle.HandSet.MODE.SHOW:
				// SHOW plays the in animation only from NONE, HIDE or OUT. SHOW after IN plays
				// nothing, because the panel is already in.
				switch (mode)
				{
				case global::ui.battle.HandSet.MODE.NONE:
				case global::ui.battle.HandSet.MODE.HIDE:
				case global::ui.battle.HandSet.MODE.OUT:
					base.animation.Play(ANIM_IN);
					break;
				}
				break;
			case global::ui.battle.HandSet.MODE.HIDE:
				switch (mode)
				{
				case global::ui.battle.HandSet.MODE.SHOW:
				case global::ui.battle.HandSet.MODE.IN:
					base.animation.Play(ANIM_OUT);
					break;
				}
				break;
			// IN always slides the end button in and raises the wall, but plays the panel
			// animation only when coming from OUT.
			case global::ui.battle.HandSet.MODE.IN:
				if (mode == global::ui.battle.HandSet.MODE.OUT)
				{
					base.animation.Play(ANIM_IN);
				}
				TMonoBehaviourSingleton<EndBtn>.instance.inout(true);
				TSingleton<ScreenEffectMgr>.instance.wall();
				break;
			case global::ui.battle.HandSet.MODE.OUT:
				if (mode == global::ui.battle.HandSet.MODE.IN)
				{
					base.animation.Play(ANIM_OUT);
				}
				TMonoBehaviourSingleton<EndBtn>.instance.inout(false);
				TSingleton<ScreenEffectMgr>.instance.wall();
				break;
			}
		}

		public void showSkillInfo(bool a_flag, int a_idx)
		{
			if (a_idx >= this.hand.Length)
			{
				return;
			}
			Hand hand = this.m_hand[a_idx];
			hand.showSkillInfo(a_flag);
		}

		public bool isAnimEnd()
		{
			// Ends only when both this panel's animation and the end button's animation have
			// stopped, since IN and OUT also call EndBtn.inout.
			return !base.animation.isPlaying && !((Component)TMonoBehaviourSingleton<EndBtn>.instance).animation.isPlaying;
		}

		public void selectDecide(Hand a_hand)
		{
			global::battle.MemberData playerMemberData = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
            // A card picked earlier, as returned by getLastSelectHand, is cancelled before the new
            // card's cost is checked.
            global::battle.UserHandData.Hand up_hand = playerMemberData.user.hand_data.getLastSelectHand();
            if (up_hand != null)
            {
                selectCancel(getHandForCardType(up_hand.card_type));
            }
			// Example: a card costing 3, with 4 already in use and a capacity of 6, gives 7 > 6,
			// so the error sound plays and nothing is decided.
			if (a_hand.m_pardata.cost + playerMemberData.user.hand_data.getUseCost() <= playerMemberData.user.hand_data.cost)
			{
				a_hand.decide();
				TMonoBehaviourSingleton<EnemySet>.instance.notifySelectDecide(a_hand.m_pardata.card.target);
                TMonoBehaviourSingleton<ArthurPanelSet>.instance.notifySelectDecide(a_hand.m_pardata.card.target);
				TMonoBehaviourSingleton<CostSet>.instance.playCostUse();
			}
			else
			{
				Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR, 1f);
			}
		}

		public void selectCancel(Hand a_hand)
		{
			global::battle.MemberData playerMemberData = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
            global::battle.UserHandData.Hand up_hand = playerMemberData.user.hand_data.getHand(a_hand.cardType);
			// Whether the card was decided is read before cancel runs. Only a decided card
			// triggers the pass below, which cancels every selected hand not yet decided and
			// refreshes the cost and decide marks.
			bool flag = up_hand.isDecide();
			a_hand.cancel();
			TMonoBehaviourSingleton<EnemySet>.instance.notifySelectCancel();
            TMonoBehaviourSingleton<ArthurPanelSet>.instance.notifySelectCancel();
			if (flag)
			{
                global::battle.UserHandData.Hand[] array = playerMemberData.user.hand_data.getSelectHands();
				if (array != null)
				{
					for (int i = 0; i < array.Length; i++)
					{
                        global::battle.UserHandData.Hand up_selected_hand = array[i];
						if (!up_selected_hand.isDecide())
						{
							Hand hand = this.getHandForCardType(up_selected_hand.card_type);
							if (!(hand == null))
							{
								hand.cancel();
							}
						}
					}
				}
				this.updateCostOver();
				this.updateDecide();
				TMonoBehaviourSingleton<CostSet>.instance.updateUse();
				TMonoBehaviourSingleton<EndBtn>.instance.update();
			}
			TMonoBehaviourSingleton<CostSet>.instance.playCostUse();
		}

		public void notifyInputStart()
		{
			this.setMode(global::ui.battle.HandSet.MODE.IN);
			// Starts the one-second auto-play countdown that Update runs while auto is on.
			this.m_wait_auto = 1f;
			this.updateCostOver();
			this.updateDecide();
			TMonoBehaviourSingleton<EndBtn>.instance.update();
			// The hands unlock last, after the cost-over and decide marks reflect the current hand
			// data.
			this.setLockHand(false);
		}

		public void notifyInputEnd()
		{
			// Locking first means no card can be picked during the out animation.
			this.setLockHand(true);
			this.setMode(global::ui.battle.HandSet.MODE.OUT);
		}

		public void notifyCardPlayDirection()
		{
			global::battle.MemberData playerMemberData = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
            global::battle.UserHandData.Hand[] array = playerMemberData.user.hand_data.getSelectHands();
			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
				{
                    global::battle.UserHandData.Hand up_selected_hand = array[i];
					Hand hand = this.getHandForCardType(up_selected_hand.card_type);
					if (!(hand == null))
					{
						// Decided cards are played, and any other selected card is cancelled.
						if (up_selected_hand.isDecide())
						{
							hand.cardplay();
						}
						else
						{
							hand.cancel();
						}
					}
				}
			}
			TMonoBehaviourSingleton<CostSet>.instance.updateUse();
			TMonoBehaviourSingleton<CostSet>.instance.playCostUse();
		}

		public void notifyTargetDecide()
		{
			this.updateCostOver();
			this.updateDecide();
			TMonoBehaviourSingleton<CostSet>.instance.updateUse();
			TMonoBehaviourSingleton<CostSet>.instance.playCostUse();
			TMonoBehaviourSingleton<EndBtn>.instance.update();
		}

		public void notifyCardUpdate()
		{
			for (int i = 0; i < this.hand.Length; i++)
			{
				this.hand[i].updateHand();
			}
		}

		public void notifySelectAuto()
		{
			if (TMonoBehaviourSingleton<AutoBtn>.instance.auto)
			{
				// Zero makes the next eligible Update fire auto play, which requires mode IN and
				// no running animation.
				this.m_wait_auto = 0f;
			}
		}

		public void notifySelectEnd()
		{
			TSingleton<BattleDirectionMgr>.instance.notifyInputEnd();
			TSingleton<BattleDirectionMgr>.instance.notifyCardPlay();
		}

		public void notifyComeback()
		{
			for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; i++)
			{
				this.m_hand[i].clearHand();
			}
		}

		public void notifyBtlDbgCmd()
		{
			this.initHands();
		}

		private void updateCostOver()
		{
			for (int i = 0; i < this.hand.Length; i++)
			{
				this.hand[i].updateCostOver();
			}
		}

		private void updateDecide()
		{
			for (int i = 0; i < this.hand.Length; i++)
			{
				this.hand[i].updateDecide();
			}
		}

		private void setLockHand(bool a_flag)
		{
			// Unlike initialize and release, this loops over m_hand.Length.
			for (int i = 0; i < this.m_hand.Length; i++)
			{
				this.hand[i].setLock(a_flag);
			}
		}
	}
}
