/*
 * Shows a card's limit-break count as a row of pip sprites, one per possible break, drawn filled
 * or empty, and recentres the row for the card's maximum. SetCardLimitBreak stores the current and
 * maximum counts. onUpdate then runs Setup if it has not yet succeeded, swaps the sprite names and
 * shifts the transform relative to the position that Setup captured once.
 */
using UnityEngine;

namespace ui.common
{
	public class LimitBreakSprite : INSMonoBehaviour
	{
		[SerializeField] protected UISprite TargetSprite;
		[SerializeField] protected UISprite[] sprite_num;
		[SerializeField] protected float max_width;
		[SerializeField] protected float space_width;
		protected Vector3 m_pos;
		private int m_now_count;
		private int m_max_count;
		private bool m_setup;
		[SerializeField] protected LimitBreakSprite.ALIGN_FLAG align_flag = LimitBreakSprite.ALIGN_FLAG.CENTER;
		[SerializeField] protected string enable_sprite_name = string.Empty;
		[SerializeField] protected string disable_sprite_name = string.Empty;

		public UISprite Target
		{
			get { return TargetSprite; }
			set
			{
				if (value == Target)
					return;
				TargetSprite = value;
				// Setup records the position only the first time it succeeds, so assigning a new
				// target later keeps the original base position.
				Setup();
			}
		}

		private void Awake()
		{
			Setup();
		}

		/// <summary>
		/// 参照をセット
		/// </summary>
		public void Setup()
		{
			if (m_setup)
				return;
			if (!TargetSprite)
				return;
			// Captured once so adjustPos always offsets from the original placement; repeated
			// updates do not add up their shifts.
			m_pos = base.transform.localPosition;
			m_setup = true;
		}

		/// <summary>
		/// カード用のリミットブレイク表示
		/// </summary>
		/// <param name="card_data_id">基データID</param>
		/// <param name="evolution_num">進化段階</param>
		/// <param name="count">リミットブレイク回数</param>
		public void SetCardLimitBreak(int card_data_id, int evolution_num, int count)
		{
			m_now_count = count;
			m_max_count = CardUtility.getMaxLimitBreak(card_data_id);
			bool active = m_max_count > 0;
			// A card with no possible limit breaks hides the whole row and skips the sprite
			// update.
			gameObject.SetActive(active);
			if (!active)
				return;
			onUpdate();
		}

		/// <summary>
		/// 状態更新
		/// </summary>
		private void onUpdate()
		{
			if (!m_setup)
			{
				Setup();
				if (!m_setup)
					return;
			}
			updateSprite();
			adjustPos();
		}

		/// <summary>
		/// 表示の状態更新
		/// </summary>
		private void updateSprite()
		{
			for (int i = 0; i < sprite_num.Length; i++)
			{
				bool active = m_max_count > i;
				sprite_num[i].gameObject.SetActive(active);
				if (!active)
					continue;
				// Example: maximum 3 and count 1 show pip 0 with the enabled name, pips 1 and 2
				// with the disabled name, and hide the rest.
				sprite_num[i].spriteName = i < m_now_count ? enable_sprite_name : disable_sprite_name;
			}
		}

		/// <summary>
		/// 表示の位置調整
		/// </summary>
		private void adjustPos()
		{
			if (align_flag == LimitBreakSprite.ALIGN_FLAG.CENTER)
			{
				int center_pos = (int)max_width / 2 - (int)TargetSprite.transform.localScale.x / 2;
				// The casts truncate: max_width 200 and scale x 30 give center_pos 100 - 15 = 85;
				// with space_width 20 and 5 pips, new_x = 85 - 10 * 4 = 45.
				float new_x = center_pos - space_width / 2f * (m_max_count - 1);
				transform.localPosition = new Vector3(m_pos.x + new_x, m_pos.y, m_pos.z);
			}
		}

		public enum ALIGN_FLAG
		{
			LEFT,
			CENTER,
		}
	}
}
