/*
 * Drives one item icon's count label and its convert-to-material overlay, on top of the ItemImage
 * picture handling. Awake resets the picture to size 1, version 0 and hides both the overlay and
 * the count. Callers then use setNumType, setNum and the setChangeToMat methods. setNum caches the
 * last value in m_num, so the label text is rebuilt only when the number changes.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
    /// アイテムアイコン[Item10_00]を管理するスクリプトです.
	/// </summary>
	public class ItemIcon10_00 : ItemImage
	{
		/// <summary>
		/// 枚数表記タイプ
		/// </summary>
		public enum NUM_TYPE
		{
			COMMON,
			LABEL,
		}

		[SerializeField] AdjustSpriteOnLabelSize adjustSpriter = null;
		[SerializeField] UISprite m_change_to_mat_icon = null;
		[SerializeField] GameObject m_change_to_mat_num_obj = null;
		[SerializeField] UILabel m_change_to_mat_num_lbl = null;
		[SerializeField] WidgetChildColorChange m_color_change = null;
		[SerializeField] UnityEngine.Color m_enable_color = UnityEngine.Color.white;
		[SerializeField] UnityEngine.Color m_disable_color = UnityEngine.Color.gray;

		/// <summary>
		/// Starts at -1 so that the first setNum(0) is not skipped as a repeat.
		/// </summary>
		protected int m_num = -1;
		public int num{ get{ return m_num; } }

		protected NUM_TYPE m_num_type;

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			initialize(1, 0);
			setChangeToMatIconVisible(false);
			setNumVisible(false);
		}

		/// <summary>
		/// 枚数テキストを設定
		/// </summary>
		public override void setNum(int _num)
		{
			setNumVisible(true);

			// The repeat check compares the raw argument before clamping, so setNum(-5) stores 0
			// and a later setNum(0) returns here; a new setNumType shows only when a different
			// number arrives.
			if (_num == m_num)
			{
				return;
			}

			m_num = _num;

			if (m_num < 0)
			{
				m_num = 0;
			}
			if (adjustSpriter == null)
			{
				return;
			}
			switch (m_num_type)
			{
				case NUM_TYPE.COMMON:
					adjustSpriter.numberText = StrTable.format(100, 10, 0, m_num);
					break;
				case NUM_TYPE.LABEL:
					adjustSpriter.numberText = m_num.ToString();
					break;
			}
		}

		/// <summary>
		/// テキスト表示フラグを設定
		/// </summary>
		public override void setNumVisible(bool _is_view)
		{
			if (adjustSpriter == null)
			{
				return;
			}
			adjustSpriter.gameObject.SetActive(_is_view);
		}

		/// <summary>
		/// 枚数表記タイプを設定する.
		/// </summary>
		public void setNumType(NUM_TYPE _num_type)
		{
			m_num_type = _num_type;
		}

		public void setChangeToMatIconVisible(bool visible)
		{
			if (m_change_to_mat_icon != null)
			{
				m_change_to_mat_icon.gameObject.SetActive(visible);
			}
			if(m_change_to_mat_num_obj != null)
			{
				// Toggling the overlay always hides the count object, so setChangeToMatNumVisible
				// or setChangeToMatNum must be called after this method to show it.
				m_change_to_mat_num_obj.gameObject.SetActive(false);
			}
			if(m_color_change != null)
			{
				// While the overlay shows, the children are tinted with m_disable_color; hiding
				// the overlay restores m_enable_color.
				if(visible)
				{
					m_color_change.color = m_disable_color;
				}
				else
				{
					m_color_change.color = m_enable_color;
				}
			}
		}

		public void setChangeToMatNumVisible(bool visible)
		{
			if(m_change_to_mat_num_obj != null)
			{
				m_change_to_mat_num_obj.gameObject.SetActive(visible);
			}
		}

		public void setChangeToMatNum(int _num)
		{
			if(m_change_to_mat_num_obj != null)
			{
				// The count object shows only for values above one (1 hides it, 2 shows it), but
				// the label text is updated either way.
				m_change_to_mat_num_obj.gameObject.SetActive(_num > 1);
			}
			if(m_change_to_mat_num_lbl != null)
			{
				m_change_to_mat_num_lbl.text = _num.ToString();
			}
		}
	}
}
