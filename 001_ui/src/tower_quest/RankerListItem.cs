/*
 * Row of the tower ranking list that shows one player's name, level, floor, score and rank, plus a
 * leader card icon. updateItem reads the entry at its index from TowerQuestMgr's ranking data once
 * the manager's m_loadCheck is set. SetData then styles the rank badge, SetMainData fills the
 * floor and score, and SetCard loads or refreshes the card icon. The icon is created once under
 * cardLink and destroyed along with the row.
 */
using System;
using ui.common;
using UnityEngine;
using UnityEngine.Serialization;

namespace tower_quest
{
	public class RankerListItem : ui.common.DynamicPickerItem
	{
		private bool active;

		[FormerlySerializedAs("name"), SerializeField]
		private UILabel username;

		[SerializeField]
		private UILabel lv;

		[SerializeField]
		private UILabel floorBoss;

		[SerializeField]
		private NumberTipSpriteLong floor;

		[SerializeField]
		private NumberTipSpriteLong score;

		[SerializeField]
		private NumberTipSpriteLong ranking;

		[SerializeField]
		private UISprite rankingOrd;

		[SerializeField]
		private GameObject cardLink;

		private CardIcon20_00 cardIcon;

		private bool cardLoading;

		private proto.TowerRankingUserInfo pendingCardData;

		[SerializeField]
		private UISprite playerHead;

		[SerializeField]
		private UISprite rankFrame;

		private Vector3 positionAdjustmentNum;

		private Vector3 positionAdjustmentFrame;

		private Vector3 positionAdjustmentOrd;

		/// <summary>
		/// Records the authored local positions of the rank number, frame and ordinal sprite so
		/// SetData can restore them on each update before it applies the rank-10 shift; without
		/// this, a reused row would keep the shift.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			this.positionAdjustmentNum = new Vector3(this.ranking.gameObject.transform.localPosition.x, this.ranking.gameObject.transform.localPosition.y, this.ranking.gameObject.transform.localPosition.z);
			this.positionAdjustmentFrame = new Vector3(this.rankFrame.gameObject.transform.localPosition.x, this.rankFrame.gameObject.transform.localPosition.y, this.rankFrame.gameObject.transform.localPosition.z);
			this.positionAdjustmentOrd = new Vector3(this.rankingOrd.gameObject.transform.localPosition.x, this.rankingOrd.gameObject.transform.localPosition.y, this.rankingOrd.gameObject.transform.localPosition.z);
		}

		protected override void OnDestroy()
		{
			if (this.cardIcon != null)
			{
				UnityEngine.Object.Destroy(this.cardIcon.gameObject);
				this.cardIcon = null;
			}
			base.OnDestroy();
		}

		protected override bool updateItem()
		{
			if (TSingleton<TowerQuestMgr>.Instance == null)
			{
				return false;
			}
			this.active = TSingleton<TowerQuestMgr>.Instance.m_loadCheck;
			if (!this.active)
			{
				return false;
			}
			// An index past the end of the ranking array gets a default entry, so the row is still
			// filled.
			proto.TowerRankingUserInfo data = new proto.TowerRankingUserInfo();
			if (TSingleton<TowerQuestMgr>.Instance.m_rankData.ranking.GetLength(0) > this.index)
			{
				data = TSingleton<TowerQuestMgr>.Instance.m_rankData.ranking[this.index];
			}
			this.SetData(data);
			this.SetMainData(data);
			this.SetCard(data);
			return true;
		}

		private void SetCard(proto.TowerRankingUserInfo data)
		{
			if (this.cardIcon == null)
			{
				// The icon is created asynchronously and once per item; a second update before it
				// arrives only replaces the data applied when it does.
				this.pendingCardData = data;
				if (this.cardLoading)
				{
					return;
				}
				this.cardLoading = true;
				UIMgr.create2DAsync("Card/Card20_00", this.cardLink.transform, delegate(GameObject card)
				{
					this.cardLoading = false;
					if (card == null)
					{
						return;
					}
					// The card's collider is disabled so the icon does not receive clicks inside
					// the row.
					card.GetComponent<BoxCollider>().enabled = false;
					this.cardIcon = card.GetComponent<CardIcon20_00>();
					if (this.cardIcon == null)
					{
						UnityEngine.Object.Destroy(card);
						return;
					}
					this.cardIcon.viewMode = CardIcon20_00.ViewMode.Level;
					// The latest data stored while loading is the one applied, and a leader card
					// id of -1 leaves the new icon without card data.
					if (this.pendingCardData.leader_cardid != -1)
					{
						this.OnSetCard(this.pendingCardData);
					}
				}, this);
			}
			else
			{
				this.OnSetCard(data);
			}
		}

		private void OnSetCard(proto.TowerRankingUserInfo data)
		{
			this.cardIcon.setDataFromID(data.leader_cardid);
			this.cardIcon.setLevel(data.leader_card_lv);
			this.cardIcon.setFame(data.leader_card_fame);
			this.cardIcon.setLoveIconValue(data.leader_card_love, data.leader_cardid);
			this.cardIcon.setLoveIconVisible(true);
		}

		/// <summary>
		/// Ranks 1 to 3 use sprites 00 to 02 (rank 2 gives "TowerQRank_Head_01"), and rank 4 and
		/// above use 03. Above rank 10 the frame switches to 04 and the ordinal is hidden.
		/// </summary>
		private void SetData(proto.TowerRankingUserInfo data)
		{
			this.username.text = data.name;
			this.ranking.number = data.rank_number;
			this.lv.text = data.lv.ToString();
			this.rankingOrd.gameObject.SetActive(true);
			this.ranking.gameObject.transform.localPosition = this.positionAdjustmentNum;
			this.rankFrame.gameObject.transform.localPosition = this.positionAdjustmentFrame;
			this.rankingOrd.gameObject.transform.localPosition = this.positionAdjustmentOrd;
			if (this.ranking.number < 4)
			{
				this.playerHead.spriteName = "TowerQRank_Head_0" + (this.ranking.number - 1).ToString();
				this.rankFrame.spriteName = "TowerQRank_Rank_0" + (this.ranking.number - 1).ToString();
				this.rankingOrd.spriteName = "TowerQRank_Ord_0" + (this.ranking.number - 1).ToString();
			}
			else
			{
				this.playerHead.spriteName = "TowerQRank_Head_03";
				this.rankFrame.spriteName = "TowerQRank_Rank_03";
				this.rankingOrd.spriteName = "TowerQRank_Ord_03";
			}
			if (this.ranking.number > 10)
			{
				this.rankFrame.spriteName = "TowerQRank_Rank_04";
				this.rankingOrd.gameObject.SetActive(false);
			}
			// Rank 10 shifts the number 18 units left and the frame and ordinal 18 units right,
			// starting from the positions restored above.
			if (this.ranking.number == 10)
			{
				this.ranking.gameObject.transform.localPosition = new Vector3(this.positionAdjustmentNum.x - 18f, this.positionAdjustmentNum.y, this.positionAdjustmentNum.z);
				this.rankFrame.gameObject.transform.localPosition = new Vector3(this.positionAdjustmentFrame.x + 18f, this.positionAdjustmentFrame.y, this.positionAdjustmentFrame.z);
				this.rankingOrd.gameObject.transform.localPosition = new Vector3(this.positionAdjustmentOrd.x + 18f, this.positionAdjustmentOrd.y, this.positionAdjustmentOrd.z);
			}
		}

		private void SetMainData(proto.TowerRankingUserInfo data)
		{
			this.floorBoss.text = data.rank_name;
			this.floor.number = data.floor;
			this.score.num_long = data.score;
		}
	}
}
