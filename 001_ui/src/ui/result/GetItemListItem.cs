/*
 * One entry in the result screen's list of dropped items. updateItem reads the drop reward at this
 * item's index from the result manager's data. An opened reward shows its icon and open animation;
 * an unopened one shows a cover chosen by reward type and rarity.
 */
using UnityEngine;
using proto;

namespace ui.result
{
	public class GetItemListItem : ui.common.DynamicListItem
	{
		private const string OPEN_ANIM_NAME = "Result_GetBonus_Disp_00";


		[SerializeField]
		protected GameObject m_anim_obj;

		[SerializeField]
		protected ui.common.RewardIcon m_reward_icon;

		[SerializeField]
		protected UISprite m_cover_img;

		[SerializeField]
		protected UISprite m_base_img;


		/// <summary>
		/// Returns false when there is no result data, no drop data, or the index falls outside the
		/// reward array.
		/// </summary>
		protected override bool updateItem()
		{
			ResultMgr.ResultData resultData = TSingleton<ResultMgr>.instance.res_data;
			if (resultData == null)
			{
				return false;
			}
			if (resultData.drop == null)
			{
				return false;
			}
			if (m_index < 0 || m_index >= resultData.drop.rewards.Length)
			{
				return false;
			}
			ResultRewardInfo resultRewardInfo = resultData.drop.rewards[m_index];
			if (resultData.drop.is_opens[m_index])
			{
				m_reward_icon.setReward(resultRewardInfo, true, false);
				// The open animation starts only once, not again on each refresh while it is still
				// playing.
				if (!m_anim_obj.GetComponent<Animation>().isPlaying)
				{
					playOpenAnimation();
				}
			}
			else
			{
				m_anim_obj.SetActive(true);
				// Resets every animation state to its start and stops the animation before the
				// cover is shown.
				if (m_anim_obj.GetComponent<Animation>().isPlaying)
				{
					Animation anim = m_anim_obj.GetComponent<Animation>();
					foreach (AnimationState animState in anim)
					{
						animState.time = 0f;
					}
					m_anim_obj.GetComponent<Animation>().Stop();
				}
				switch ((REWARD_TYPE)resultRewardInfo.reward.type)
				{
				case REWARD_TYPE.CARD:
				case REWARD_TYPE.CARD_STACK:
				{
					CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(resultRewardInfo.reward.reward_typeid);
					// A missing card record falls back to rarity 1. The cover name embeds the
					// rarity rank as two digits; for example, a rank value of 2 gives
					// "Result_CoverCard_02".
					int rarity = ((cardCsvData == null) ? 1 : cardCsvData.rarity);
					CARD_RARITYRANK rarityRank = CardMgr.convRarity2RarityRank((RARITY)rarity);
					m_cover_img.spriteName = $"Result_CoverCard_{(int)rarityRank:d2}";
					m_base_img.spriteName = "Result_CardBase";
					break;
				}
				case REWARD_TYPE.SPHR:
				{
					SphrCsvData data = TSingleton<SphrContainer>.instance.getData(resultRewardInfo.reward.reward_typeid);
					int rarity = ((data != null) ? data.rarity : 1);
					CARD_RARITYRANK rarityRank = CardMgr.convRarity2RarityRank((RARITY)rarity);
					m_cover_img.spriteName = $"Result_CoverCard_{(int)rarityRank:d2}";
					m_base_img.spriteName = "Result_CardBase";
					break;
				}
				case REWARD_TYPE.BUDDY:
					// Buddies always use the rank-3 cover, "Result_CoverCard_03". Reward types not
					// listed in this switch leave both sprites unchanged.
					m_cover_img.spriteName = $"Result_CoverCard_{3:d2}";
					m_base_img.spriteName = "Result_CardBase";
					break;
				case REWARD_TYPE.COMPLETE_ITEM:
				case REWARD_TYPE.ITEM:
					m_cover_img.spriteName = "Result_CoverItem";
					m_base_img.spriteName = "Result_ItemBase";
					break;
				}
			}
			return true;
		}


		/// <summary>
		/// Spawns the open effect, then jumps every playing animation state to its end, so the item
		/// shows its opened pose at once while the effect plays.
		/// </summary>
		private void playOpenAnimation()
		{
			m_anim_obj.GetComponent<Animation>().Play(OPEN_ANIM_NAME);
			TSingleton<EffectMgr>.instance.create2DAsync("ef_Exp_ResultItem", transform, 0f, null);
			m_anim_obj.SetActive(true);
			Animation anim = m_anim_obj.GetComponent<Animation>();
			anim.Play(OPEN_ANIM_NAME);
			foreach (AnimationState animState in anim)
			{
				if (anim.IsPlaying(animState.name))
				{
					animState.time = animState.length;
				}
			}
		}
	}
}
