/*
 * Draws a row of star sprites for card or sphere rarity: filled stars up to the current rarity,
 * placeholder stars up to the maximum, with the row recentred for the maximum. The setters store
 * current rarity, maximum and plus level, then call updateRarity. updateRarity runs Setup if it
 * has not yet succeeded, rebuilds the sprite names and shifts the transform from the position that
 * Setup captured once.
 */
using UnityEngine;

namespace ui.common
{
	public class RaritySprite : INSMonoBehaviour
	{
		[SerializeField] protected UISprite TargetSprite;
		[SerializeField] protected UISprite[] star_sprite_num;
		[SerializeField] protected float max_width;
		[SerializeField] protected float space_width;
		protected Vector3 m_pos;
		private int m_now_rarity;
		private int m_max_rarity;
		private bool m_setup;
		private int m_rarity_plus;
		[SerializeField] protected RaritySprite.ALIGN_FLAG align_flag = RaritySprite.ALIGN_FLAG.CENTER;

		public UISprite Target
		{
			get { return TargetSprite; }
			set
			{
				if (value == Target)
					return;
				TargetSprite = value;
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
			// Recorded only on the first successful Setup; later calls, including those from
			// assigning a new Target, keep this base position.
			m_pos = base.transform.localPosition;
			m_setup = true;
		}

		/// <summary>
		/// 汎用のレアリティ表示
		/// </summary>
		public void updateRarity()
		{
			if (!m_setup)
			{
				Setup();
				if (!m_setup)
					return;
			}
			updateRaritySprite();
			adjustPos();
		}

		/// <summary>
		/// カードのレアリティ表示
		/// </summary>
		/// <param name="evolution_num">進化段階</param>
		/// <param name="next_rarity">次の進化段階のレアリティ</param>
		/// <param name="rarity_plus">レアリティ＋</param>
		public void setCardRarity(int evolution_num, int next_rarity, int rarity_plus)
		{
			m_now_rarity = next_rarity;
			m_max_rarity = CardUtility.getEvolutionMaxRarity(evolution_num);
			if (m_max_rarity == 0)
			{
				m_now_rarity = next_rarity;
			}
			m_rarity_plus = rarity_plus;
			updateRarity();
		}

		/// <summary>
		/// アルカナスフィアのレアリティ表示
		/// </summary>
		public void setSphrRarity(int sphere_id, int rarity)
		{
			m_now_rarity = ConvertRarityNum((RARITY)rarity);
			// A sphere has no unreached rarity, so current and maximum are equal and no
			// placeholder stars appear.
			m_max_rarity = m_now_rarity;
			m_rarity_plus = 0;
			updateRarity();
		}

		/// <summary>
		/// 表示の状態更新
		/// </summary>
		private void updateRaritySprite()
		{
			// Drops the last two characters of the target's sprite name; each star gets this
			// prefix plus a two-digit suffix.
			string base_name = TargetSprite.spriteName.Substring(0, TargetSprite.spriteName.Length - 2);
			int name_num = 0;
			switch (m_rarity_plus)
			{
				case 0: name_num = 8; break;
				case 1: name_num = 9; break;
				case 2:
					// When bit value 8 of featureFlags is clear, plus level 2 uses the same suffix
					// as level 0.
					if ((TSingleton<GameMgr>.Instance.featureFlags & 8L) == 0L)
						name_num = 8;
					else
						name_num = 10;
					break;
			}
			for (int i = 0; i < star_sprite_num.Length; i++)
			{
				star_sprite_num[i].gameObject.SetActive(true);
				// Example: current 3, maximum 5 and plus 0 give stars 0 to 2 the suffix "08",
				// stars 3 and 4 the suffix "07", and hide the rest.
				if (i < m_now_rarity)
					star_sprite_num[i].spriteName = base_name + string.Format("{0:d2}", name_num);
				else if (m_now_rarity != m_max_rarity && m_max_rarity != 0 && i < m_max_rarity)
				{
					name_num = 7;
					star_sprite_num[i].spriteName = base_name + string.Format("{0:d2}", name_num);
				}
				else
					star_sprite_num[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 表示の位置調整
		/// </summary>
		private void adjustPos()
		{
			if (align_flag == RaritySprite.ALIGN_FLAG.CENTER)
			{
				int center_pos = (int)max_width / 2 - (int)TargetSprite.transform.localScale.x / 2;
				float new_x = center_pos - space_width / 2f * (m_max_rarity - 1);
				transform.localPosition = new Vector3(m_pos.x + new_x, m_pos.y, m_pos.z);
			}
		}

		private int ConvertRarityNum(RARITY rarity)
		{
			// Any rarity value not listed in the switch yields one star.
			int starCount = 1;
			switch (rarity)
			{
				case RARITY.NORMAL: starCount = 1; break;
				case RARITY.RARE: starCount = 2; break;
				case RARITY.MILLIONRARE: starCount = 3; break;
			}
			return starCount;
		}

		public enum ALIGN_FLAG
		{
			LEFT,
			CENTER,
		}
	}
}
