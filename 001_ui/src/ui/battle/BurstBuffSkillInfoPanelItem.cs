/*
 * Lays out one row of a buff-skill panel. Awake must run first to record the row's base height and
 * the icon and text positions. set loads the buddy icon asynchronously and shows it only once a
 * texture arrives. setExplan sets the description and, when the wrapped text has more than lineMax
 * lines, grows the row by the extra lines and shifts the icon and text down by half that amount
 * from their base positions.
 */
using System;
using UnityEngine;

namespace ui.battle
{
	/// <summary> 発動するバフスキルの情報 </summary>
	public class BurstBuffSkillInfoPanelItem : INSMonoBehaviour
	{
		[SerializeField] private GameObject m_line_obj;
		[SerializeField] private GameObject m_imgpos_obj;
		[SerializeField] private UITexture m_img;
		[SerializeField] private UILabel m_info_lbl;
		[SerializeField] private float m_base_h;
		private float m_h;

		// サイズ調整項目
		private Vector3 m_base_imgpos_pos;
		private Vector3 m_base_info_pos;

		/// <summary> 基準の高さ </summary>
		public float BaseHeight
		{
			get { return m_base_h; }
		}

		/// <summary> 現在の高さ </summary>
		public float BaseHeightWithLiconeOffset
		{
			// Current row height, equal to the base height until setExplan adds the overflow.
			get { return m_h; }
		}

		/// <summary> 最初に一回だけ呼ばれる </summary>
		private void Awake()
		{
			m_h = m_base_h;

			// サイズ調整項目
			m_base_imgpos_pos = m_imgpos_obj.transform.localPosition;
			m_base_info_pos = m_info_lbl.transform.localPosition;
		}

		/// <summary> 設定 </summary>
		public void @set(BuddyCsvData data, int index)
		{
			// Hidden until the async callback supplies a texture, so a load that yields no texture
			// leaves no icon showing.
			m_img.enabled = false;

			// アイコン非同期
			TextureMgr.loadBuddyIconAsync(data, 20, (idonTex) =>
			{
				m_img.mainTexture = idonTex;
				if (m_img.mainTexture != null)
				{
					m_img.enabled = true;
				}
			}, this);

			// 線の表示切り替え
			m_line_obj.SetActive(index > 0);
		}

		/// <summary> スキル説明を設定 </summary>
		public void setExplan(string explan, float lineHeight, int lineMax)
		{
			// テキストの設定
			m_info_lbl.text = explan;
			// processedText includes the label's wrapping, so a long single sentence can still
			// count as several lines.
			string[] lines = m_info_lbl.processedText.Split('\n');

			float height = lineHeight * lines.Length;

			// Example: lineHeight 20, 5 lines, lineMax 3 gives height 100 and an offset of 40.
			float ofsHeight = lines.Length > lineMax
				? height - lineHeight * lineMax
				: 0f;

			// Half the offset, 20 in the example, so the icon and text move down by half the added
			// height; positions start from the saved bases, so repeated calls do not accumulate.
			float sw = ofsHeight * 0.5f;

			// 基準の高さ
			m_h = (m_base_h + ofsHeight);

			// サイズ調整
			m_imgpos_obj.transform.localPosition = new Vector3(
				m_base_imgpos_pos.x,
				m_base_imgpos_pos.y + (-sw),
				m_base_imgpos_pos.z);

			m_info_lbl.transform.localPosition = new Vector3(
				m_base_info_pos.x,
				m_base_info_pos.y + (-sw),
				m_base_info_pos.z);
		}
	}
}
