/*
 * Lights a row of gauge sprites for a companion's limit count by formatting each sprite's name
 * from spriteName. A sprite below the count gets lit 1, and the rest get 0. The @set overloads
 * format with two arguments, 1 and lit, while SetLimitGauge passes lit only, so spriteName must
 * match the overload used. Null data hides the object.
 */
using UnityEngine;

namespace ui.buddyinfo
{
	public class BuddyInfoOverPower : INSMonoBehaviour
	{
		[SerializeField]
		private	UISprite[] overPowersprites;

		/// <summary>
		/// Does nothing while the object is inactive. Example: a count of 2 with four sprites
		/// lights the first two. The loop stops at the first null slot, leaving later sprites as
		/// they were.
		/// </summary>
		public	void	@set(int count, string spriteName)
		{
			if (!base.gameObject.activeSelf) {
				return;
			}
			for (int i = 0; i < this.overPowersprites.Length; i++) {
				UISprite uISprite = this.overPowersprites[i];
				if (uISprite == null) { 
					return;
				}
				int lit = (i >= count)?0:1;
				uISprite.spriteName = string.Format(spriteName, 1, lit);
			}
		}
		public	void	@set(proto.BuddyInfo info, string spriteName)
		{
			if (info != null) { 
				BuddyCsvData buddyCsvData = TSingleton<BuddyDataContainer>.ins.getBuddyCsvData(info.buddyid);
				if (buddyCsvData != null)
				{
					this.@set(buddyCsvData, spriteName);
					return;
				}
			}

			base.gameObject.SetActive(false);
		}

		public	void	@set(BuddyCsvData csv, string sprite)
		{
			if (csv != null) { 
				this.@set(csv.limit_count, sprite);
			} else	{
				base.gameObject.SetActive(false);
			}
		}

		public	void	SetLimitGauge(BuddyCsvData csv, string spriteName)
		{
			if (csv != null) {
				this.SetLimitGauge(csv.limit_count, spriteName);
				return;
			}
			base.gameObject.SetActive(false);
		}

		public	void	SetLimitGauge(int count, string spriteName)
		{
			if (!base.gameObject.activeSelf) {
				return;
			}
			for (int i = 0; i < this.overPowersprites.Length; i++) {
				UISprite uISprite = this.overPowersprites[i];
				if (uISprite == null) {
					return;
				}
				int lit = (i >= count)?0:1;
				uISprite.spriteName = string.Format(spriteName, lit);
			}
		}
	}
}
