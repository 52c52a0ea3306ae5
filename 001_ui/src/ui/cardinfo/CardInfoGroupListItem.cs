/*
 * Shows one row of a card's group list and lets the player jump to the card collection filtered by
 * that group. updateItem reads the card ID from the open CardInfoWindow, fetches that card's valid
 * groups and picks the one at this row's index. It then calls updateState, which decides whether a
 * jump is allowed and restyles the row to match. onClickJump acts on the group and jump flag those
 * two calls leave behind, so it does nothing until updateItem has succeeded for the row.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.cardinfo
{
	//-----------------------------------------------------------------------
	/** カード情報画面のグループリストアイテムクラス
	 */
	//-----------------------------------------------------------------------
	public class CardInfoGroupListItem : ui.common.DynamicListItem
	{
		/// <summary>
		/// Text and outline colours applied together to a label; an outline of Color.clear means
		/// the label is drawn with no outline effect.
		/// </summary>
		[System.Serializable]
		struct LABEL_COLOR
		{
			
			public Color body;
			public Color outline;

			public void set(UILabel lbl)
			{
				lbl.color = this.body;
				if (this.outline != Color.clear)
				{
					lbl.effectStyle = UILabel.Effect.Outline;
					lbl.effectColor = this.outline;
				}
				else
				{
					lbl.effectStyle = UILabel.Effect.None;
				}
			}
		}

		[SerializeField] private UISprite m_base_img = null;
		
		[SerializeField] private UILabel				    m_name_lbl							= null;

		[SerializeField] private LABEL_COLOR				m_on_lbl_color						= default(LABEL_COLOR);
		[SerializeField] private LABEL_COLOR				m_off_lbl_color						= default(LABEL_COLOR);

		private CardGroupCsvData							m_group_csvdata						= null;
		private bool m_is_jump = false;

		public void onClickJump()
		{
			// Both guards depend on updateItem and updateState having run; a row they left empty
			// or marked as unable to jump ignores clicks.
			if (m_group_csvdata == null) return;

			if (!m_is_jump) return;

			scene.SCENE_ID scene_id = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID;
			// In the collection scene the group filter is applied in place and the info window
			// closed; in any other scene a scene change is queued that carries the group id.
			if (scene_id == scene.SCENE_ID.SCENE_CARDCL)
			{
				CardCl list = TSceneBaseBehaviourSingleton<CardCl>.instance;
				{
					var id_list = new List<int>();
					id_list.Add(m_group_csvdata.id);
					list.applyGroupFilter(id_list);
				}
				TMonoBehaviourSingleton<CardInfoWindow>.instance.close();
			}
			else
			{
				TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_CARDCL, 2, m_group_csvdata.id, scene.SimpleSceneMgr.RENDITION.DEFAULT, false);
			}
		}

		//-------------------------------------------------------------
		/** カード情報担当アイテムを更新 */
		//-------------------------------------------------------------
		protected override bool updateItem()
		{
			// カードCSVテーブルから該当するカードの情報を取得.
			m_group_csvdata = null;

			if( TMonoBehaviourSingleton< CardInfoWindow>.instance == null)
			{
				return false;
			}

			CardCsvData card_csvdata = TSingleton< CardDataContainer>.instance.getCardCsvData( TMonoBehaviourSingleton< CardInfoWindow>.instance.cardID);

			if( card_csvdata == null)
			{
				return false;
			}

			CardGroupCsvData[] csv_datas = TSingleton< CardGroupDataContainer>.instance.getGroupCsvDatas( card_csvdata.profile.GetValidGroupIDs());
			
			// index indexes the card's valid groups; rows past the end are hidden.
			if( index >= csv_datas.Length)
			{
				return false;
			}

			m_group_csvdata = csv_datas[ index];

			// 名前
			this.m_name_lbl.text = m_group_csvdata.name;

			updateState();

			return true;
		}

		protected void updateState()
		{
			m_is_jump = false;
			scene.SCENE_ID scene_id = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID;
			// SCENE_CARDCL では常に遷移可能.
			if (scene_id == scene.SCENE_ID.SCENE_CARDCL)
			{
				m_is_jump = true;
			}
			// それ以外は使用可能かチェック.
			else
			{
				m_is_jump = TSingleton<CardClMgr>.instance.IsUseCardCollection(TMonoBehaviourSingleton<CardInfoWindow>.instance.cardID);
			}

			if (m_is_jump)
			{
				// Replaces the sprite name's last two characters with a two-digit state: a name
				// such as Btn00 becomes Btn01 when a jump is allowed, and Btn01 becomes Btn00 when
				// it is not.
				m_base_img.spriteName = string.Format("{0}{1:d2}", m_base_img.spriteName.Substring(0, m_base_img.spriteName.Length - 2), 1);
				m_on_lbl_color.set(m_name_lbl);
			}
			else
			{
				m_base_img.spriteName = string.Format("{0}{1:d2}", m_base_img.spriteName.Substring(0, m_base_img.spriteName.Length - 2), 0);
				m_off_lbl_color.set(m_name_lbl);
			}
		}

	} // class CardInfoGroupListItem
}; // namespace ui.cardinfo
