/*
 * Shows a sphere icon with a name label and an "×n" count, using the ItemImage picture handling
 * that Awake sets to size 1, version 0.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// スフィアアイコン[ItemIcon10_10]を管理するスクリプトです。
	/// </summary>
	public class ItemIcon10_10 : ItemImage
	{
		[SerializeField]UILabel m_name_label = null;
		[SerializeField]AdjustSpriteOnLabelSize adjustSpriter = null;

		//----------------------------------------------------------------
		/**
		 * @brief 個数
		 */
		//----------------------------------------------------------------
		protected int m_num = -1;
		public int num { get { return m_num; } }

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			initialize(1, 0);
		}

		/// <summary>
		/// 枚数テキストを設定
		/// </summary>
		public override void setNum(int _num)
		{
			setNumVisible(true);

			// The raw argument is compared before negative values are clamped to 0, and the text
			// for 3 reads "×3".
			if (_num == m_num)
			{
				return;
			}

			m_num = _num;

			if (m_num < 0)
			{
				m_num = 0;
			}

			adjustSpriter.numberText = string.Format("×{0:D}", m_num);
		}

		/// <summary>
		/// テキスト表示フラグを設定
		/// </summary>
		public override void setNumVisible(bool _is_view)
		{
			adjustSpriter.gameObject.SetActive(_is_view);
		}

		/// <summary>
		/// 名称をセット
		/// </summary>
		public void setName(string _text)
		{
			m_name_label.text = _text;
		}
	}
}
