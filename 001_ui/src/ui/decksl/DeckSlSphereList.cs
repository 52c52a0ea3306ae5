/*
 * Shows the sphere in one deck slot: its name, its activation condition, a passive skill text cut
 * to m_max_line lines, and an asynchronously loaded Sphere20_00 icon. initialize sets the slot
 * index and touch control. setData fills the labels from SphrContainer CSV data and either
 * refreshes the icon or starts loading it; the load callback then applies the stored data. If no
 * CSV data is found, the labels are cleared and the icon is hidden.
 */
using System.Linq;
using System;
using UnityEngine;

namespace ui.decksl
{
    public class DeckSlSphereList : INSMonoBehaviour
    {
		[SerializeField] private
			global::ui.decksl.DeckSlSphereTouchControl

			m_touch_control	//!< アイコンに対するタッチ制御
		;

		[SerializeField] private
			UILabel

			m_name_label	//!< 名前
		;

		[SerializeField] private
			UILabel

			m_conditions_label	//!< 発動条件
		;

		[SerializeField] private
			UnityEngine.GameObject

			m_sphere_icon_link	//!< 球アイコンのリンク
		;

		[SerializeField] UILabel	m_passive_skill_label;
		/// <summary>
		/// The maximum number of rendered lines for the passive skill label before
		/// SetPassiveSkillLabel truncates it.
		/// </summary>
		[SerializeField] int	m_max_line = 3;

		private   int						m_sphere_idx;		//!< ディッキング番号
		private   global::ui.common.Sphere20_00	m_sphere_icon;		//!< 球インスタンス生成用
		/// <summary>
		/// True while an icon load is pending, so only one load starts; the load callback resets
		/// it.
		/// </summary>
		private   bool						m_is_create_icon;
		private   SphrCsvData				m_sphr_csv_data;
		private   proto.SphrInfo				m_sphr_info;
		private   global::ui.common.CardIcon20_00.ViewMode	m_view_mode;

        protected override void OnDestroy()
        {
			if (m_sphere_icon != null) 
			{
				UnityEngine.Object.Destroy(m_sphere_icon);
				m_sphere_icon = null;
			}
			
			base.OnDestroy();
        }

		public void initialize(
			DeckList deckList,
			int setIndex,
			Action<int> cb
			)
		{
			m_sphere_idx = setIndex;
			m_touch_control.initialize(deckList, setIndex, cb, null);
		}

		public void initialize(
			DeckList deckList,
			int setIndex,
			Action<int> cb,
			Action<int> lcb
			)
		{
			m_sphere_idx = setIndex;
			m_touch_control.initialize(deckList, setIndex, cb, lcb);
		}

		public void setData(
			proto.DeckInfo _getData,
			global::ui.common.CardIcon20_00.ViewMode	viewMode,
			bool	_isActive
			)
		{
			// Resets first, so a null deck or a null uniqid array gives sphere id 0.
			m_sphr_info 	= null;
			if (_getData != null) 
			{
				if (_getData.sphr_uniqid != null) 
				{
					m_sphr_info = TSingleton<CardMgr>.instance.GetSphereInfo(_getData.sphr_uniqid[m_sphere_idx]);
				}
			}
			int sphrId = m_sphr_info != null ? m_sphr_info.sphrid : 0;
			int lv     = m_sphr_info != null ? m_sphr_info.lv     : 0;
			m_view_mode = viewMode;

			m_sphr_csv_data = TSingleton<SphrContainer>.instance.getData(sphrId);
			if (m_sphr_csv_data != null) 
			{
				m_name_label.text = m_sphr_csv_data.name;
				m_conditions_label.text = m_sphr_csv_data.getPlayCondText(SphrCsvData.PLAY_CONDITION_TEXT_TYPE.NORMAL);

				// The passive skill label is optional; each use of it is null-checked.
				if (m_passive_skill_label != null)
				{
					SkillCsvData csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(m_sphr_csv_data.passive_skill_id);
					if (csv != null)
					{
						// The skill description is built for this sphere's level and then
						// truncated to fit.
						SetPassiveSkillLabel(TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(csv.explan, csv, lv));
					}
					else
					{// 該当無し
						m_passive_skill_label.text = StrTable.getString( StrTable.MAIN_ID.DECK, 23, 1);	// 設定なし
					}
				}
			}
			else
			{
				if (m_passive_skill_label != null)
					m_passive_skill_label.text = string.Empty;
				m_name_label.text = string.Empty;
				m_conditions_label.text = string.Empty;
			}

			// If the icon exists it is refreshed; otherwise the async load fills it later from the
			// fields set above.
			if (m_sphr_csv_data != null) 
			{
				if (m_sphere_icon != null) 
				{
					setSphereIcon();
				} 
				else 
				{
					createSphereIcon();
				}
			} 
			else 
			{
				if (m_sphere_icon != null) 
				{
					m_sphere_icon.gameObject.SetActive(false);
				}
			}

			m_touch_control.setTouchActive(_isActive);
		}

		/// <summary>
		/// Builds a SphrInfo from the id and level and applies it directly to a loaded icon,
		/// keeping the view mode it was given.
		/// </summary>
		public void setData(int sphrId, int level, global::ui.common.CardIcon20_00.ViewMode viewMode, bool _isActive)
		{
			m_view_mode = viewMode;
			
			m_sphr_csv_data = TSingleton<SphrContainer>.instance.getData(sphrId);

			if (m_sphr_csv_data != null)
			{
				if (m_passive_skill_label != null)
				{
					SkillCsvData csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(m_sphr_csv_data.passive_skill_id);
					if (csv != null)
					{
						SetPassiveSkillLabel(TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(csv.explan, csv, level));
					}
					else
					{// 該当無し
						m_passive_skill_label.text = StrTable.getString( StrTable.MAIN_ID.DECK, 23, 1);	// 設定なし
					}
				}

				m_sphr_info = new proto.SphrInfo();
				m_sphr_info.sphrid = sphrId;
				m_sphr_info.lv = level;

				m_name_label.text = m_sphr_csv_data.name;
				m_conditions_label.text = m_sphr_csv_data.getPlayCondText(SphrCsvData.PLAY_CONDITION_TEXT_TYPE.NORMAL);

				if (m_sphere_icon != null) {
					m_sphere_icon.gameObject.SetActive(true);
					m_sphere_icon.setDataFromSphrInfo(m_sphr_info);
					m_sphere_icon.viewMode = m_view_mode;
				} else {
					createSphereIcon();
				}
			} 
			else 
			{
				if (m_passive_skill_label != null)
					m_passive_skill_label.text = string.Empty;
				m_name_label.text = string.Empty;
				m_conditions_label.text = string.Empty;

				if (m_sphere_icon != null) 
				{
					m_sphere_icon.gameObject.SetActive(false);
				}
			}

			m_touch_control.setTouchActive(_isActive);
		}

		/// <summary>
		/// Passes the inverse of cf to the icon's setFilterColor; does nothing before the icon has
		/// loaded.
		/// </summary>
		public void setColorFilter(bool cf)
		{
			if (m_sphere_icon != null) 
			{
				m_sphere_icon.setFilterColor(!cf);
			}
		}

		public void UpdateSphereData()
		{
			setSphereIcon();
		}

		public void notifyScroll()
		{
			m_touch_control.notifyScroll();
		}

		/// <summary>
		/// Loads the sphere prefab under m_sphere_icon_link. A failed load clears the pending flag
		/// so a later call can retry, and a clone without Sphere20_00 is destroyed.
		/// </summary>
		private void createSphereIcon()
		{
			if(m_is_create_icon)
			{ 
				return;
			}
			m_is_create_icon = true;

			UIMgr.create2DAsync("Sphere/Sphere20_00", m_sphere_icon_link.transform, (cloneGo) => {
				m_is_create_icon = false;
				if (cloneGo == null)
				{
					return;
				}
				m_sphere_icon = cloneGo.GetComponent<global::ui.common.Sphere20_00>();
				if (m_sphere_icon == null)
				{
					UnityEngine.Object.Destroy(cloneGo);
					return;
				}
				m_sphere_icon.setEnableBoxCol(false);
				setSphereIcon();
			}, this);
		}

		/// <summary>
		/// The icon is visible if either m_sphr_info or CSV data is set. A nonzero uniqid takes
		/// precedence over the CSV data, and the stored view mode is then applied.
		/// </summary>
		private void setSphereIcon()
		{
			if (m_sphere_icon == null)
			{
				return;
			}
			m_sphere_icon.gameObject.SetActive( m_sphr_info != null || m_sphr_csv_data != null);
			
			if (m_sphere_icon.gameObject.activeSelf) {
				if (m_sphr_info != null && m_sphr_info.uniqid != 0) {
					m_sphere_icon.setDataFromUniqID(m_sphr_info.uniqid);
				} else if (m_sphr_csv_data != null) {
					m_sphere_icon.setData(m_sphr_csv_data);
				}
				m_sphere_icon.viewMode = m_view_mode;
			}
		}

		/// <summary>
		/// Counts rendered lines by the newline characters in linesText, the label's wrapped text.
		/// While the count exceeds m_max_line, it finds the text of the last rendered line in the
		/// source string and cuts the string from there, removing one line per pass.
		/// </summary>
		void SetPassiveSkillLabel(string label)
		{
			if (m_passive_skill_label == null)	return;
			m_passive_skill_label.text = label;

			// 改行数チェック
			int lineCount = m_passive_skill_label.linesText.Where(x => x == '\n').Count() + 1;
			bool hasCut = false;
			while (lineCount > m_max_line)
			{
				// Example: with linesText "ab\ncd\nef\ngh" and a maximum of 3, count points just
				// past the last newline, "gh" is found in label, and everything from it on is
				// removed.
				int count = m_passive_skill_label.linesText.LastIndexOf('\n') + 1;
				string remainString = m_passive_skill_label.linesText.Substring(count);
				int addIndex = label.LastIndexOf(remainString);
				label = label.Remove(addIndex);
				m_passive_skill_label.text = label;
				lineCount = m_passive_skill_label.linesText.Where(x => x == '\n').Count() + 1;
				hasCut = true;
			}
			if (hasCut)
			{
				// After a cut, appends a suffix string. While that pushes the text over the limit
				// again, it removes the second-to-last character each pass, so the suffix's last
				// character stays at the end.
				m_passive_skill_label.text += StrTable.getString(StrTable.MAIN_ID.DECK, 23, 0);
				lineCount = m_passive_skill_label.linesText.Where(x => x == '\n').Count() + 1;
				while (lineCount > m_max_line)
				{
					m_passive_skill_label.text = m_passive_skill_label.text.Remove(m_passive_skill_label.text.Length - 2, 1);
					lineCount = m_passive_skill_label.linesText.Where(x => x == '\n').Count() + 1;
				}
			}
		}
	}
}
