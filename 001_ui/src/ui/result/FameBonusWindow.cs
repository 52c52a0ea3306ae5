/*
 * Shows the fame-bonus window, with one FameBonusSingleDisp for each of four arthur types.
 * SetRewards builds a FameBonusInfo per type from the result data and the party members, using the
 * local player's data for the type no member matches, and hands them to the displays by position.
 * After the open animation ends, a coroutine plays each display's effect in order and sets
 * isEffectEnd when all are done. ForceDirectionEnd and SkipNextNewCard let the caller cut this
 * sequence short.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;

namespace ui.result
{
	public class FameBonusWindow : ui.cmn.CmnWindowBase
	{

		#region define

		/// <summary>
		/// Per-member data for one panel; fame_reward_infos is null, never an empty array, when the
		/// member has no rewards.
		/// </summary>
		public class FameBonusInfo
		{
			public string playerName;

			public ARTHUR_TYPE arthurType;
			public int leaderCardId;
			public int leaderCardFame;
			public int bonusFameNum;
			public ExResultRewardInfo[] fame_reward_infos;

			public bool is_npc;
			public bool is_rookie;


			/// <summary>
			/// For example, leader fame 40 plus bonus 15 gives 55, which the reward slots compare
			/// against Const.CARD_FAME_MAX.
			/// </summary>
			public int getTotalFame()
			{
				return leaderCardFame + bonusFameNum;
			}
		}

		#endregion

		[SerializeField]
		FameBonusSingleDisp[] fameBonusDisps;


		/// <summary>
		/// Filled by SetRewards in arthur-type order; entry i goes to fameBonusDisps[i].
		/// </summary>
		List<FameBonusInfo> bonusInfos = new List<FameBonusInfo>();
		bool isEffectEnd;
		IEnumerator effectCoroutine;


		public override string InAnimationName()
		{
			return "Cmn_Std_In02_00";
		}


		public override string OutAnimationName()
		{
			return "Cmn_Std_Out02_00";
		}


		public bool IsInitialized()
		{
			foreach (FameBonusSingleDisp fameBonusSingleDisp in fameBonusDisps)
			{
				if (!fameBonusSingleDisp.IsInitialized())
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// Each InitWait is paired with one InitWaitEnd inside its load callback, reached on both a
		/// failed (null) and a successful load. Loaded instances are destroyed at once, so the
		/// window keeps nothing from them. The displays' own loads are tracked separately through
		/// IsInitialized.
		/// </summary>
		protected override bool DoInitialize()
		{
			InitWait();
			UIMgr.create2DAsync("Card/Card20_00", null, delegate (GameObject obj)
			{
				if (obj == null)
				{
					InitWaitEnd();
				}
				else
				{
					UnityEngine.Object.Destroy(obj);
					InitWaitEnd();
				}
			}, this);
			InitWait();
			UIMgr.create2DAsync("Item/Item10_00", null, delegate (GameObject obj)
			{
				if (obj == null)
				{
					InitWaitEnd();
				}
				else
				{
					UnityEngine.Object.Destroy(obj);
					InitWaitEnd();
				}
			}, this);
			foreach (FameBonusSingleDisp fameBonusSingleDisp in fameBonusDisps)
			{
				fameBonusSingleDisp.Initialize();
			}
			isBackButtonAutoClose = false;
			return true;
		}


		protected override void DoOpen()
		{
			// The effect starts only after the open animation has ended; DoClose removes the
			// handler so that reopening doesn't subscribe it twice.
			endedOpenAnimationFunc += PlayBonusEffect;
		}


		protected override void DoClose()
		{
			endedOpenAnimationFunc -= PlayBonusEffect;
		}


		public void SetRewards(ResultMgr.RESULT_KIND resultKind, ResultMgr.TeamBattleResultData.FAME fame, FriendUserInfo[] members)
		{
			if (members == null)
			{
				return;
			}
			// This order decides which display shows which arthur type.
			ARTHUR_TYPE[] arthurTypes = new ARTHUR_TYPE[4]
			{
				ARTHUR_TYPE.MERCENARY,
				ARTHUR_TYPE.MILLIONAIRE,
				ARTHUR_TYPE.THIEF,
				ARTHUR_TYPE.SINGER
			};
			foreach (ARTHUR_TYPE arthur_type in arthurTypes)
			{
				FameBonusInfo fameBonusInfo = new FameBonusInfo();
				// A type with no matching member is filled from the local user and the selected
				// deck and leader card.
				FriendUserInfo friendUserInfo = members.FirstOrDefault((FriendUserInfo member) => member.arthur_type == (int)arthur_type);
				if (friendUserInfo == null)
				{
					UserInfo userInfo = TSingleton<GameMgr>.instance.user_info;
					fameBonusInfo.playerName = userInfo.name;
					CardMgr instance = TSingleton<CardMgr>.instance;
					fameBonusInfo.is_rookie = fame.is_rookie;
					fameBonusInfo.arthurType = (ARTHUR_TYPE)instance.select_deck_arthur_type;
					fameBonusInfo.leaderCardId = instance.select_leader_card_info.cardid;
					fameBonusInfo.leaderCardFame = instance.select_leader_card_info.fame;
				}
				else
				{
					fameBonusInfo.playerName = friendUserInfo.name;
					fameBonusInfo.arthurType = (ARTHUR_TYPE)friendUserInfo.arthur_type;
					fameBonusInfo.leaderCardId = friendUserInfo.leader_cardid;
					fameBonusInfo.leaderCardFame = friendUserInfo.leader_card_fame;
					fameBonusInfo.is_rookie = !(friendUserInfo.is_rookie_bonus == 0);
				}
				fameBonusInfo.bonusFameNum = fame.bonus_fame_num;
				fameBonusInfo.fame_reward_infos = null;
				if (fame.rewards != null)
				{
					// Keeps only this type's rewards; if none match, fame_reward_infos stays null.
					IEnumerable<ExResultRewardInfo> enumerable = fame.rewards.Where((ExResultRewardInfo e) => e.arthur_type == (int)arthur_type);
					if (enumerable.Count() > 0)
					{
						fameBonusInfo.fame_reward_infos = enumerable.ToArray();
					}
				}
				// npc_flags is indexed by the arthur type value minus one.
				fameBonusInfo.is_npc = fame.npc_flags[(int)arthur_type - 1];
				bonusInfos.Add(fameBonusInfo);
			}
			foreach ((FameBonusSingleDisp disp, int index) item in fameBonusDisps.Select((FameBonusSingleDisp s, int index) => (s, index)))
			{
				item.disp.SetBonusInfo(resultKind, bonusInfos[item.index]);
			}
			GetComponent<WidgetChildColorChange>().updateWidgetList(true, false);
		}


		public bool isDirectionEnd()
		{
			return isEffectEnd;
		}


		/// <summary>
		/// Stops at the first display that still has an unrevealed new reward, so each call
		/// advances by one reveal.
		/// </summary>
		public void SkipNextNewCard()
		{
			foreach (FameBonusSingleDisp fameBonusSingleDisp in fameBonusDisps)
			{
				if (fameBonusSingleDisp.SkipNextNewCard())
				{
					break;
				}
			}
		}


		public bool IsNewPlayingNewEffect()
		{
			foreach (FameBonusSingleDisp fameBonusSingleDisp in fameBonusDisps)
			{
				if (fameBonusSingleDisp.IsPlayingNewEffect)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Marks the direction as ended, stops this window's coroutine and makes every display stop
		/// its own.
		/// </summary>
		public void ForceDirectionEnd()
		{
			isEffectEnd = true;
			if (effectCoroutine != null)
			{
				StopCoroutine(effectCoroutine);
			}
			effectCoroutine = null;
			foreach (FameBonusSingleDisp fameBonusSingleDisp in fameBonusDisps)
			{
				fameBonusSingleDisp.ForceEndEffect();
			}
		}


		private void PlayBonusEffect()
		{
			effectCoroutine = PlayBonusEffectCoroutine();
			StartCoroutine(effectCoroutine);
		}


		/// <summary>
		/// Each display's effect runs to completion before the next one starts.
		/// </summary>
		private IEnumerator PlayBonusEffectCoroutine()
		{
			isEffectEnd = false;
			foreach (FameBonusSingleDisp disp in fameBonusDisps)
			{
				disp.PlayEffect();
				while (disp.IsPlayingEffect)
				{
					yield return null;
				}
			}
			isEffectEnd = true;
			effectCoroutine = null;
		}
	}
}
