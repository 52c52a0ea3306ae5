/*
 * Fills a skill info panel with the passive skill of each buddy in a member's deck, one item per
 * skill, stacked top to bottom. Items come from a template that is cloned on first use. clear
 * hides all items and shrinks the background back to its base height. For each buddy with skill
 * data, _set fills the next free item and _setExplan places it under the previous one and grows
 * the background by the item's height. m_index is the next free item and must be reset by clear
 * before items are filled again.
 */
using battle;
using UnityEngine;

namespace ui.battle
{
	public class BurstBuffSkillInfoPanel : SkillInfoPanelBase
	{
		//===========================================================
		// 
		// MonoBehaviourBased variable.
		// 
		//===========================================================
		// タイトルラベル.
		[SerializeField]
		private UILabel m_title_lbl = null;

		// アイテム.
		[SerializeField]
		private BurstBuffSkillInfoPanelItem m_item = null;





		//===========================================================
		// 
		// Non-MonoBehaviourBased variable.
		// 
		//===========================================================
		private int m_index = 0;

		// アイテム.
		private BurstBuffSkillInfoPanelItem[] m_items = new BurstBuffSkillInfoPanelItem[Const.DECK_BUDDY_MAX];





		protected override void Awake()
		{
			base.Awake();

			// The title is set once in Awake and is not reset by clear.
			m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 20, 0);

			m_index = 0;
		}

		//===========================================================
		/// <summary>
		/// クリアを行う.
		/// </summary>
		//===========================================================
		public override void clear()
		{
			// 背景をアイテム一個分の高さにする.
			m_bg.transform.localScale = new Vector3(m_bg.transform.localScale.x, m_bg_base_h, m_bg.transform.localScale.z);

			// Items are created on the first clear, so the array is filled before the loop hides
			// them.
			createItems();
			for (int i = 0; i < m_items.Length; ++i)
			{
				m_items[i].gameObject.SetActive(false);
			}

			m_index = 0;
		}

		//===========================================================
		/// <summary>
		/// 設定を行う.
		/// </summary>
		//===========================================================
		public void set(BATTLE5_MEMBER_TYPE membertype)
		{
			//--------------------
			// パラメータ取得.
			//--------------------
			var memberdata = TSingleton<BattleParamMgr>.Instance.getMemberData(membertype);
			if (memberdata == null) { return; }
			if (memberdata.arthur == null) { return; }

			//--------------------
			// 設定.
			//--------------------
			clear();

			// Buddy types are walked in order from BUDDY1 up to Const.DECK_BUDDY_MAX entries, so
			// items keep deck order.
			for (int i = 0; i < Const.DECK_BUDDY_MAX; ++i)
			{
				var data = memberdata.arthur.deck_data.getBuddyBattleData(BATTLE5_BUDDY_TYPE.BUDDY1 + i);
				// Skips a missing buddy and goes on to list the later ones.
				if (data == null) { continue; }
				// The member's background growth is measured after this loop; for example, base 40
				// plus two 30-high items gives a scale of 100 and a revise y of 30, half the
				// growth.
				_set(ref data);
			}

			// 上下スライド分の補正.
			m_revise_pos = new Vector3(0.0f, (m_bg.transform.localScale.y - m_bg_base_h) * 0.5f);
		}

		//===========================================================
		/// <summary>
		/// アイテムを作成する.
		/// </summary>
		//===========================================================
		protected void createItems()
		{
			// 作成済みなら.
			if (m_items[0] != null) { return; }

			// A non-null first entry marks the items as created; the template itself is item 0 and
			// the others are clones.
			m_items[0] = m_item;
			for (int i = 1; i < m_items.Length; ++i)
			{
				// アイテムを生成し、情報パネルに登録する.
				BurstBuffSkillInfoPanelItem item = Object.Instantiate(m_item);
				GameObject objTmp = item.gameObject;
				// Clones take the template's parent, local position and rotation; _setExplan moves
				// each one below its predecessor later.
				GameObjectMgr.setTransform(ref objTmp, m_item.transform.localPosition, m_item.transform.localRotation, m_item.transform.parent);
				m_items[i] = item;
			}
		}

		//===========================================================
		/// <summary>
		/// 説明文を設定する.
		/// </summary>
		//===========================================================
		protected override void _setExplan(string explan)
		{
			// カレントアイテム.
			BurstBuffSkillInfoPanelItem currentitem = m_items[m_index];
			// 直前のアイテム.
			BurstBuffSkillInfoPanelItem previtem = ((m_index) > 0) ? m_items[m_index - 1] : null;

			// 位置を直前のアイテムの下にあわせる.
			if (previtem != null)
			{
				// Each item is placed one height below the one before; item 0 keeps its template
				// position.
				currentitem.transform.localPosition = new Vector3(currentitem.transform.localPosition.x, previtem.transform.localPosition.y - previtem.BaseHeightWithLiconeOffset, currentitem.transform.localPosition.z);
			}

			// 項目アイテムに説明文を挿入する.
			currentitem.setExplan(explan, m_skillexplan_lbl_line_h, m_skillexplan_lbl_line_subcount);

			// 背景を広げる.
			m_bg.transform.localScale = new Vector3(m_bg.transform.localScale.x, m_bg.transform.localScale.y + currentitem.BaseHeightWithLiconeOffset, m_bg.transform.localScale.z);
		}

		//===========================================================
		/// <summary>
		/// 設定を行う.
		/// </summary>
		//===========================================================
		private void _set(ref DeckData.BuddyBattleData buddydata)
		{
			// スキルCSVデータを取得する.
			var skillcsvdata = _getSkillCsvData(buddydata.data.passive_skill.skill_base.skillid);

			// なかった場合は終了.
			if (skillcsvdata == null) { return; }

			// 項目を取得する.
			BurstBuffSkillInfoPanelItem item = m_items[m_index];

			// 項目をアクティブに設定する.
			item.set(buddydata.csvdata, m_index);

			// 説明文を設定する.
			_setExplan(skillcsvdata, ref buddydata.data.passive_skill);

			// A skill without CSV data returns early, before this point, so it uses no item and
			// m_index does not advance; m_index is increased only after the explanation is set, so
			// _setExplan(string) still works on this item.
			item.gameObject.SetActive(true);

			// 進行.
			++m_index;
		}
	}
}
