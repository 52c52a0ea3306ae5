/*
 * Icon for a picture id at a given size, loaded through IconImage. By default it uses a card icon
 * name; the three-argument setImage with is_buddy true switches to a buddy icon name. Size and
 * picture id are serialized, so they can be preset in the scene.
 */
using UnityEngine;

namespace ui.common {
	public class PictImage : IconAsyncImage {
		[SerializeField]
		protected int	m_size;
		[SerializeField]
		protected int	m_pict_id	= 0;

		protected bool	m_is_buddy	= false;

		// Use this for initialization
		public PictImage() {
		}

		//-----------------------------------------------------

		public void setImage(int pict_id) {
			// Keeps the previously stored size and buddy flag.
			this.m_pict_id = pict_id;
			this.setImage();
		}
		public void setImage(int pict_id, int size, bool is_buddy = false) {
			// is_buddy defaults to false, so calling this overload without it switches back to
			// card icons.
			this.m_is_buddy = is_buddy;
			this.m_size = size;
			this.setImage(pict_id);
		}

		override protected string getLoadIconPath() {
			if(this.m_is_buddy) {
				return TextureMgr.getBuddyIconName(this.m_pict_id, this.m_size);
			}
			return TextureMgr.getCardIconPictIDName(this.m_pict_id, this.m_size);
		}

		//-----------------------------------------------------

		public static string getLoadIconPath(int pict_id, int size) {
			// Static helper that always returns the card icon name and never the buddy name.
			return TextureMgr.getCardIconPictIDName(pict_id, size);
		}
	}
}
