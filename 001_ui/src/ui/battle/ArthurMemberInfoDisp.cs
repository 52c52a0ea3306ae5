/*
 * Display components for a room member: a base class whose SetInfo does nothing, an entry variant
 * that loads a loading animation, and an in-battle variant that fills in rank, fame, leader card,
 * icons and honor. Both subclasses load their prefab asynchronously through UIMgr.create2DAsync,
 * keep the first loaded component and destroy any later duplicate.
 */
using UnityEngine;
using System;

namespace ui.battle
{
	//================================================================================
	//ArthurMemberInfo表示クラス
	public class ArthurMemberInfoDisp : INSMonoBehaviour
	{
		/// <summary>
		/// 実際のデータをセットしていく
		/// </summary>
		public virtual void SetInfo(RoomMemberInfo member_info)
		{
		}
	}



	//================================================================================
	//ArthurMemberInfo表示(待機)クラス
	public class ArthurMemberInfoDispEntry : ArthurMemberInfoDisp
	{
		/// <summary>
		/// Parent under which the loading prefab is created.
		/// </summary>
		[SerializeField] private Transform m_link_loading;

		private Loading_Load02 m_loading_obj;

		/// <summary>
		/// Null until the async load has assigned m_loading_obj.
		/// </summary>
		public AnimationState animation
		{
			get { return (this.m_loading_obj != null) ? this.m_loading_obj.animationState : null; }
		}

		/// <summary>
		/// 破棄処理
		/// </summary>
		protected override void OnDestroy()
		{
			if(m_loading_obj != null)
			{
				GameObject.Destroy(m_loading_obj);
				m_loading_obj = null;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// 実際のデータをセットしていく
		/// </summary>
		public override void SetInfo(RoomMemberInfo member_info)
		{
			base.SetInfo(member_info);

			// Each SetInfo made before the load completes starts its own load; the callback keeps
			// the first result and destroys the rest.
			if (this.m_loading_obj == null)
			{
				UIMgr.create2DAsync("Loading_Load02", this.m_link_loading,
				(loading_obj) => {
					if (loading_obj == null)
						return;

					if (this.m_loading_obj != null)
					{
						GameObject.Destroy(loading_obj);
					}
					else
					{
						this.m_loading_obj = loading_obj.gameObject.GetComponent<Loading_Load02>();
					}
				}, this);
			}
		}
	}


	//================================================================================
	//ArthurMemberInfo表示(参戦中)クラス
	public class ArthurMemberInfoDispIn : ArthurMemberInfoDisp
	{
		//================================================================================
		//SerializeField
		[Serializable]
		private struct HONOR_GROUP
		{
			public GameObject	obj;
			public UILabel		lbl;
		}
		[SerializeField] private UISprite		m_deck_rank_sprite;
		[SerializeField] private UILabel		m_fame_label;
		[SerializeField] private Transform		m_link_card;
		[SerializeField] private GameObject		m_first_matching_icon;
		[SerializeField] private GameObject		m_rookie_icon;
		[SerializeField] private HONOR_GROUP	m_honor_grp;

		//================================================================================
		//Member
		private ui.common.CardIcon20_00 m_card_icon;
		private int m_card_id;
		private int m_card_lv;
			
		/// <summary>
		/// 実際のデータをセットしていく
		/// </summary>
		public override void SetInfo(RoomMemberInfo member_info)
		{
			base.SetInfo(member_info);

			//ランク
			string name = this.m_deck_rank_sprite.spriteName;
			// Replaces the sprite's two-digit suffix with deck_rank, e.g. "rank05" with deck_rank
			// 3 becomes "rank03".
			this.m_deck_rank_sprite.spriteName = string.Format("{0}{1:D2}", name.Substring(0, name.Length - 2), (int)member_info.deck_rank);

			//名声値
			this.m_fame_label.text = member_info.leader_fame.ToString();
			// Kept in fields so that OnSetupCardIcon, when run from the async callback, applies
			// the values from the latest SetInfo.
			m_card_id = member_info.leader_cardid;
			m_card_lv = member_info.leader_lv;

			//カードアイコン
			if (this.m_card_icon == null)
			{
				UIMgr.create2DAsync("Card/Card20_00", this.m_link_card, 
				(card_obj) => {
					if (card_obj == null)
					{
						return;
					}

					if(this.m_card_icon != null)
					{
						GameObject.Destroy(card_obj);
					}
					else
					{
						// Turns off the card's BoxCollider and switches it to level view, then
						// applies the stored id and level.
						card_obj.GetComponent<BoxCollider>().enabled = false;
						this.m_card_icon = card_obj.GetComponent<ui.common.CardIcon20_00>();
						m_card_icon.viewMode = ui.common.CardIcon20_00.ViewMode.Level;
						OnSetupCardIcon();
					}
					
				}, this);
			}
			else
			{
				OnSetupCardIcon();
			}

			// The first-matching icon shows only when there is no BattlesvMgr or its area_id is 0;
			// otherwise it stays hidden.
			if (TSingleton<BattlesvMgr>.I == null || TSingleton<BattlesvMgr>.I.area_id == 0)
			{
				m_first_matching_icon.SetActive(member_info.is_first_matching);
			}
			else
			{
				m_first_matching_icon.SetActive(false);
			}

			m_rookie_icon.SetActive(member_info.is_rookie);

			setHonor(member_info);
		}

		private void	OnSetupCardIcon()
		{
			this.m_card_icon.setDataFromID(this.m_card_id);
			this.m_card_icon.setLevel(this.m_card_lv);
		}

		private void	setHonor(RoomMemberInfo member_info)
		{
			// A null or empty honor name hides the whole honor group.
			string honor_name = honor.HonorDefs.getHonorDeckName(member_info.deck_honorids);
			if(string.IsNullOrEmpty(honor_name))
			{
				m_honor_grp.obj.SetActive(false);
			}
			else
			{
				m_honor_grp.obj.SetActive(true);
				m_honor_grp.lbl.text = honor_name;
			}
		}
	}
}
