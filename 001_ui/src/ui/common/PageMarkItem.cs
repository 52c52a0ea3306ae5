/*
 * A single page mark that shows enableSpriteName or disableSpriteName on its sprite according to
 * IsMarkEnabled, and reports the fixed size PageMark uses for spacing.
 */
using UnityEngine;

namespace ui.common
{
	public class PageMarkItem : INSMonoBehaviour
	{
		[SerializeField]
		private UISprite targetSprite = null;

		[SerializeField]
		private string enableSpriteName = null;

		[SerializeField]
		private string disableSpriteName = null;

		[SerializeField]
		private Vector2 itemSize = new Vector2();

		public bool IsMarkEnabled
		{
			get
			{
				return markEnabled_;
			}

			set
			{
				markEnabled_ = value;
				ChangeDisplay();
			}
		}

		/// <summary>
		/// Starts true, but the sprite only updates when IsMarkEnabled is set.
		/// </summary>
		private bool markEnabled_ = true;

		public Vector2 GetItemSize()
		{
			return itemSize;
		}

		protected void ChangeDisplay()
		{
			if (IsMarkEnabled)
			{
				targetSprite.spriteName = enableSpriteName;
			}
			else
			{
				targetSprite.spriteName = disableSpriteName;
			}
		}
	}
}
