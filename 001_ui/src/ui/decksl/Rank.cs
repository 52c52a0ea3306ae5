/*
 * Shows a rank by rewriting the last two characters of the rank sprite's name with a two-digit
 * number, or hides both sprites when the rank is out of range.
 */
using UnityEngine;

namespace ui.decksl
{	
	//! ランク設定用.
	public class Rank : INSMonoBehaviour
	{
		[SerializeField] UISprite m_rank = null;
		[SerializeField] UISprite m_rank_back = null;

		//! ランク設定
		// <param name="rank">設定するランク</param>
		public void SetRank(int rank)
		{
			// ランク正常.
			if (0 <= rank && rank < 14)
			{
				// Ranks 0 to 13 show both sprites; any other value falls through to the block that
				// hides them.
				if (m_rank_back != null)
				{
					m_rank_back.gameObject.SetActive(true);
				}

				if (m_rank != null)
				{
					m_rank.gameObject.SetActive(true);

					// 最後の2文字削って指定した数を入れる.
					string spriteName = m_rank.spriteName;
					// Example: rank 7 turns a name ending in "12" into the same prefix ending in
					// "07".
					m_rank.spriteName = string.Format("{0}{1:D2}", spriteName.Substring(0, spriteName.Length - 2), rank);
				}
				return;
			}

			// ランク外: 非表示.
			{
				if (m_rank_back != null)
				{
					m_rank_back.gameObject.SetActive(false);
				}

				if (m_rank != null)
				{
					m_rank.gameObject.SetActive(false);
				}
			}
		}
	}
}
