/*
 * Shows one team member's fame-bonus panel on the result screen: the leader card, name, face and
 * bonus fame, and below them a row of reward slots. Initialize starts asynchronous loads for the
 * nested ArthurObject and every RewardObject, and counts their callbacks down to zero.
 * SetBonusInfo must wait until IsInitialized is true, because ArthurObject.setInfo uses the card
 * icon that those loads create. PlayEffect then runs a coroutine that animates each reward slot in
 * turn. For newly obtained rewards of certain types it also plays a reveal animation and waits for
 * an info window to close. ForceEndEffect and SkipNextNewCard let the owning window cut this
 * sequence short.
 */
using System.Collections;
using UnityEngine;
using proto;

namespace ui.result
{
	public class FameBonusSingleDisp : INSMonoBehaviour
	{

		#region define

		[System.Serializable]
		public class ArthurObject
		{
			[SerializeField]
			UILabel nameLabel;

			[SerializeField]
			UISprite faceSprite;

			[SerializeField]
			Transform leaderCardLink;

			[SerializeField]
			UISprite npcIconSprite;

			[SerializeField]
			UISprite rookieSprite;

			[SerializeField]
			GameObject bonusFameRoot;

			[SerializeField]
			common.NumberTipSpriteLong bonusFameNum;


			ui.common.CardIcon20_00 leaderCardIcon;


			public void hideFace()
			{
				faceSprite.gameObject.SetActive(false);
			}


			/// <summary>
			/// Instantiates the card prefab under leaderCardLink, disables every
			/// WidgetChildColorChange inside it and keeps it hidden until setInfo. The callback
			/// runs once in both outcomes, including a failed load that yields null, so the
			/// caller's countdown always completes.
			/// </summary>
			public void initialize(System.Action callback)
			{
				System.Action end_callback = callback;
				UIMgr.create2DAsync("Card/Card20_00", this.leaderCardLink, delegate (GameObject obj)
				{
					if (obj == null)
					{
						end_callback();
					}
					else
					{
						leaderCardIcon = obj.GetComponent<ui.common.CardIcon20_00>();
						foreach (WidgetChildColorChange widgetChildColorChange in obj.GetComponentsInChildren<WidgetChildColorChange>())
						{
							widgetChildColorChange.enabled = false;
						}
						obj.SetActive(false);
						end_callback();
					}
				}, this);
			}


			public void release()
			{
				if (leaderCardIcon != null)
				{
					UnityEngine.Object.Destroy(leaderCardIcon);
					leaderCardIcon = null;
				}
				// Removes the callbacks the FileLoader holds for this object, which is the same
				// owner passed to create2DAsync in initialize.
				FileLoader fileLoader = ServiceLocator<FileLoader>.instance;
				if (fileLoader != null)
				{
					fileLoader.removeCallback(this);
				}
			}


			public void setInfo(ResultMgr.RESULT_KIND resultKind, FameBonusWindow.FameBonusInfo info)
			{
				// An NPC shows a string-table name chosen by its arthur type, except in solo
				// battles, where playerName is shown for everyone.
				if (!info.is_npc || resultKind == ResultMgr.RESULT_KIND.SOLOBATTLE)
				{
					nameLabel.text = info.playerName;
				}
				else
				{
					nameLabel.text = StrTable.getString(StrTable.MAIN_ID.ARTHUR, 0, (int)info.arthurType);
				}
				leaderCardIcon.gameObject.SetActive(true);
				leaderCardIcon.setDataFromID(info.leaderCardId);
				leaderCardIcon.setFame(info.leaderCardFame);
				leaderCardIcon.viewMode = ui.common.CardIcon20_00.ViewMode.Fame;
				// The bonus row appears only for a positive bonus; zero or a negative value hides
				// it.
				if (0 < info.bonusFameNum)
				{
					bonusFameRoot.SetActive(true);
					bonusFameNum.num = info.bonusFameNum;
				}
				else
				{
					bonusFameRoot.SetActive(false);
				}
				npcIconSprite.gameObject.SetActive(info.is_npc);
				rookieSprite.gameObject.SetActive(info.is_rookie);
				faceSprite.gameObject.SetActive(true);
				// The face sprite name embeds the arthur type as two digits; for example, a type
				// value of 3 gives "Result_FameFace03_00".
				faceSprite.spriteName = $"Result_FameFace{(int)info.arthurType:d2}_00";
			}
		}

		[System.Serializable]
		public class RewardObject
		{
			[SerializeField]
			GameObject gameObj;

			[SerializeField]
			Transform iconRoot;

			[SerializeField]
			Transform cardLink;

			[SerializeField]
			Transform itemLink;

			[SerializeField]
			UISprite itemSlotSprite;

			[SerializeField]
			UISprite typeSprite;

			[SerializeField]
			Animation animation;

			[SerializeField]
			common.RewardIcon rewardIcon;


			ResultRewardInfo reward_info;
			/// <summary>
			/// Set once the effect coroutine or SkipNextNewCard has handled this slot, so a new
			/// reward is revealed at most once.
			/// </summary>
			bool isNewChecked;


			public ResultRewardInfo RewardInfo
			{
				get
				{
					return reward_info;
				}
			}


			public bool IsNewChecked
			{
				get
				{
					return isNewChecked;
				}
				set
				{
					isNewChecked = value;
				}
			}


			public void initialize(System.Action callback)
			{
				rewardIcon.initialize(callback);
			}


			public void release()
			{
			}


			public void initRewardDisplay(FameBonusWindow.FameBonusInfo info, int index)
			{
				if (!isValid())
				{
					return;
				}
				reward_info = null;
				// A slot past the end of the member's reward list becomes an empty frame. Slot 0
				// stays visible so the row is never blank; later slots are hidden.
				if (info.fame_reward_infos.Length <= index)
				{
					itemSlotSprite.spriteName = "Result_FameBonusBase2_00";
					animation.gameObject.SetActive(false);
					rewardIcon.gameObject.SetActive(false);
					if (0 < index)
					{
						gameObj.SetActive(false);
					}
				}
				else
				{
					reward_info = info.fame_reward_infos[index].result_reward;
					rewardIcon.setReward(reward_info, true, false);
					rewardIcon.setNew(!(reward_info.is_new == 0));
					EX_TEAMBATTLE_REWARD_TYPE ex_TEAMBATTLE_REWARD_TYPE = (EX_TEAMBATTLE_REWARD_TYPE)info.fame_reward_infos[index].ex_teambattle_reward_type;
					// Only type values 1 to 5 get a badge. The badge keeps its current sprite name
					// minus the last two characters and appends the type as two digits, so a name
					// ending in "_00" with type 4 ends in "_04".
					if (0 < (int)ex_TEAMBATTLE_REWARD_TYPE && (int)ex_TEAMBATTLE_REWARD_TYPE < 6)
					{
						typeSprite.enabled = true;
						string spriteName = typeSprite.spriteName;
						typeSprite.spriteName = $"{spriteName.Substring(0, spriteName.Length - 2)}{(int)ex_TEAMBATTLE_REWARD_TYPE:D2}";
					}
					else
					{
						typeSprite.enabled = false;
					}
				}
			}


			/// <summary>
			/// Used when the member has no reward list. A non-NPC member gets the highlighted base
			/// with its animation enabled on slot 0, or on every slot once getTotalFame reaches
			/// Const.CARD_FAME_MAX. Otherwise only slot 0 stays visible, with a plain base.
			/// </summary>
			public void initNoRewardDisplay(FameBonusWindow.FameBonusInfo info, int index)
			{
				if (!isValid())
				{
					return;
				}
				reward_info = null;
				if (info.is_npc)
				{
					itemSlotSprite.spriteName = "Result_FameBonusBase2_00";
					animation.gameObject.SetActive(false);
					if (0 < index)
					{
						gameObj.SetActive(false);
					}
				}
				else if (index == 0 || info.getTotalFame() >= Const.CARD_FAME_MAX)
				{
					itemSlotSprite.spriteName = "Result_FameBonusBase2_01";
					animation.gameObject.SetActive(true);
				}
				else
				{
					itemSlotSprite.spriteName = "Result_FameBonusBase2_00";
					animation.gameObject.SetActive(false);
					gameObj.SetActive(false);
				}
				rewardIcon.gameObject.SetActive(false);
				typeSprite.enabled = false;
			}


			/// <summary>
			/// Returns false and starts nothing when the slot is invalid or its animation object
			/// was turned off during setup; the coroutine then moves on without waiting. Otherwise
			/// it plays the animation and spawns the effect under iconRoot.
			/// </summary>
			public bool playAnimation()
			{
				if (!isValid())
				{
					return false;
				}
				if (!animation.gameObject.activeSelf)
				{
					return false;
				}
				animation.Play();
				iconRoot.gameObject.SetActive(true);
				TSingleton<EffectMgr>.instance.create2DAsync("ef_Cmn_Meisei00", iconRoot, 0f, null);
				return true;
			}


			public bool isPlayAnimation()
			{
				if (!isValid())
				{
					return false;
				}
				return animation.isPlaying;
			}


			/// <summary>
			/// Acts only once the animation has stopped: it then hides the animation object and
			/// shows iconRoot. A slot that is still playing is left alone.
			/// </summary>
			public void endAnimation()
			{
				if (!isValid())
				{
					return;
				}
				if (!isPlayAnimation())
				{
					animation.gameObject.SetActive(false);
					iconRoot.gameObject.SetActive(true);
				}
			}


			/// <summary>
			/// Checks that both serialized references are assigned; the display and animation
			/// methods return early when this is false.
			/// </summary>
			public bool isValid()
			{
				return animation != null && iconRoot != null && true;
			}
		}


		#endregion

		[SerializeField]
		private ArthurObject arhurObject;

		[SerializeField]
		private RewardObject[] rewardObjects;

		[SerializeField]
		private GameObject npcFilter;

		[SerializeField]
		private NewCardAnimSet newCardAnimSet;

		[SerializeField]
		private NewBuddyAnimSet newBuddyAnimSet;


		private FameBonusWindow.FameBonusInfo fameBonusInfo;
		private bool isLoadEnd;
		/// <summary>
		/// Handle to the running PlayEffectCoroutine, kept so ForceEndEffect can stop it; it is
		/// null when no coroutine is running.
		/// </summary>
		private IEnumerator effectCoroutine;
		private bool isPlayingEffect;
		/// <summary>
		/// True from the start of a reveal animation until its completion callback
		/// cbOpenNewCardInfo runs. Both the coroutine and the window's input handling poll it.
		/// </summary>
		private bool isPlayingNewEffect;


		public bool IsPlayingEffect
		{
			get
			{
				return isPlayingEffect;
			}
			private set
			{
				isPlayingEffect = value;
			}
		}


		public bool IsPlayingNewEffect
		{
			get
			{
				return isPlayingNewEffect;
			}
			private set
			{
				isPlayingNewEffect = value;
			}
		}


		private void Awake()
		{
			// The face stays hidden until setInfo turns it on.
			arhurObject.hideFace();
			IsPlayingNewEffect = false;
		}


		protected override void OnDestroy()
		{
			arhurObject.release();
			foreach (RewardObject rewardObject in rewardObjects)
			{
				rewardObject.release();
			}
			base.OnDestroy();
		}


		public bool Initialize()
		{
			// One pending load for the member panel plus one per reward slot, all sharing this
			// captured counter. With three slots the count starts at 4, and isLoadEnd turns true
			// on the fourth callback, in whatever order the callbacks arrive.
			int count = 1 + rewardObjects.Length;
			isLoadEnd = false;
			arhurObject.initialize(delegate
			{
				count--;
				isLoadEnd = (count == 0);
			});
			foreach (RewardObject rewardObject in rewardObjects)
			{
				rewardObject.initialize(delegate
				{
					count--;
					isLoadEnd = (count == 0);
				});
			}
			return true;
		}


		public bool IsInitialized()
		{
			return isLoadEnd;
		}


		public void SetBonusInfo(ResultMgr.RESULT_KIND resultKind, FameBonusWindow.FameBonusInfo info)
		{
			fameBonusInfo = info;
			// The NPC filter appears only for an NPC with no rewards; having a reward list always
			// removes it.
			bool active = fameBonusInfo.is_npc;
			if (fameBonusInfo.fame_reward_infos != null)
			{
				active = false;
			}
			npcFilter.SetActive(active);
			arhurObject.setInfo(resultKind, info);
			if (fameBonusInfo.fame_reward_infos != null)
			{
				InitRewardDisplay();
			}
			else
			{
				InitNoRewardDisplay();
			}
		}


		private void InitRewardDisplay()
		{
			for (int i = 0; i < rewardObjects.Length; i++)
			{
				rewardObjects[i].initRewardDisplay(fameBonusInfo, i);
			}
		}


		private void InitNoRewardDisplay()
		{
			for (int i = 0; i < rewardObjects.Length; i++)
			{
				rewardObjects[i].initNoRewardDisplay(fameBonusInfo, i);
			}
		}


		public void PlayEffect()
		{
			// IsPlayingEffect stays true until the coroutine finishes or ForceEndEffect runs; the
			// window polls it before moving to the next panel.
			IsPlayingEffect = true;
			effectCoroutine = PlayEffectCoroutine();
			StartCoroutine(effectCoroutine);
		}


		private IEnumerator PlayEffectCoroutine()
		{
			bool isWaitCardInfo;
			foreach (RewardObject reward in rewardObjects)
			{
				if (!reward.playAnimation())
				{
					continue;
				}
				while (reward.isPlayAnimation())
				{
					yield return null;
				}
				// A slot already handled by SkipNextNewCard or by an earlier pass is not revealed
				// again.
				if (reward.IsNewChecked)
				{
					continue;
				}
				reward.IsNewChecked = true;
				ResultRewardInfo reward_info = reward.RewardInfo;
				if (reward_info == null)
				{
					continue;
				}
				isWaitCardInfo = false;
				// New rewards of type 6 or 13 get the card reveal and type 18 gets the buddy
				// reveal; any other reward gets only its slot animation.
				if (reward_info.is_new != 0)
				{
					if (reward_info.reward.type == 6 || reward_info.reward.type == 13)
					{
						isWaitCardInfo = true;
						// Uses the first unique id, or 0 when the reward carries none.
						long uid = (reward_info.uniqid == null) ? 0L : reward_info.uniqid[0];
						// The screen wall goes up for the reveal and is cleared only after
						// cbOpenNewCardInfo ends the wait below.
						TSingleton<ScreenEffectMgr>.instance.wall();
						newCardAnimSet.setInfo(CardUtility.GetCardInfoFromID(uid, reward_info.reward.reward_typeid, 0));
						newCardAnimSet.setHonor(TSingleton<HonorMgr>.instance.GetHonorNewHonorIDs(reward_info, true));
						newCardAnimSet.play(cbOpenNewCardInfo);
						IsPlayingNewEffect = true;
						while (IsPlayingNewEffect)
						{
							yield return null;
						}
						TSingleton<ScreenEffectMgr>.instance.clearWall();
						// The close callback is assigned before open, so closing the card info
						// window clears isWaitCardInfo and releases the wait at the end of the
						// loop.
						TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.close_end_cb = delegate
						{
							isWaitCardInfo = false;
							newCardAnimSet.hide();
						};
						TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.set(CardUtility.GetCardInfoFromID(uid, reward_info.reward.reward_typeid, 0), false, ARTHUR_TYPE.NULL, JOB_TYPE.NULL);
						TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.OK, true, true, 1, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.NONE, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
					}
				}
				if (reward_info.is_new != 0 && reward_info.reward.type == 18)
				{
					isWaitCardInfo = true;
					long uid = (reward_info.uniqid == null) ? 0L : reward_info.uniqid[0];
					TSingleton<ScreenEffectMgr>.instance.wall();
					newBuddyAnimSet.setInfo(reward_info.reward.reward_typeid);
					newBuddyAnimSet.setHonor(TSingleton<HonorMgr>.instance.GetHonorNewHonorIDs(reward_info, true));
					newBuddyAnimSet.play(cbOpenNewCardInfo);
					IsPlayingNewEffect = true;
					while (IsPlayingNewEffect)
					{
						yield return null;
					}
					TSingleton<ScreenEffectMgr>.instance.clearWall();
					// Follows the same order as the card reveal, but opens the buddy info scene;
					// its onClose callback clears itself after it fires.
					TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.onClose = delegate
					{
						isWaitCardInfo = false;
						newBuddyAnimSet.hide();
						TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.onClose = null;
					};
					TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.Open(reward_info.reward);
					TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.SetDecideBtnType(ui.buddyinfo.BuddyInfoDecideBtn.MODE.OK);
				}
				// Holds this slot until the info window or scene has closed. isWaitCardInfo stays
				// false when no reveal was started, so the loop moves straight on.
				while (isWaitCardInfo)
				{
					yield return null;
				}
			}
			IsPlayingEffect = false;
			effectCoroutine = null;
		}


		/// <summary>
		/// Passed to the reveal animation sets as their completion callback; clearing the flag ends
		/// the coroutine's wait loop.
		/// </summary>
		public void cbOpenNewCardInfo()
		{
			IsPlayingNewEffect = false;
		}


		/// <summary>
		/// Stops the coroutine wherever it is waiting. It then finishes every slot whose animation
		/// has already stopped; slots still animating keep running.
		/// </summary>
		public void ForceEndEffect()
		{
			IsPlayingEffect = false;
			if (effectCoroutine != null)
			{
				StopCoroutine(effectCoroutine);
			}
			effectCoroutine = null;
			foreach (RewardObject rewardObject in rewardObjects)
			{
				rewardObject.endAnimation();
			}
		}


		/// <summary>
		/// Walks the slots in order, marking each one checked and finishing its animation, until it
		/// reaches a new reward that is not yet checked. That slot is left untouched and true is
		/// returned so the caller stops there. If no such slot exists, every slot ends up marked
		/// and the method returns false.
		/// </summary>
		public bool SkipNextNewCard()
		{
			foreach (RewardObject rewardObject in rewardObjects)
			{
				if (rewardObject.RewardInfo != null && rewardObject.RewardInfo.is_new != 0 && !rewardObject.IsNewChecked)
				{
					return true;
				}
				rewardObject.IsNewChecked = true;
				rewardObject.endAnimation();
			}
			return false;
		}
	}
}
