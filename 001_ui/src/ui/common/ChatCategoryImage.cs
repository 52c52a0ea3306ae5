/*
 * Shows a chat stamp category tab. setData chooses which icon IconImage loads through
 * getLoadIconPath. setSelected switches the base sprite and the child tint between the serialized
 * selected and unselected values. Both setters return early when the value is unchanged, so
 * repeated calls cost nothing.
 */
namespace ui.common {
	public class ChatCategoryImage : IconAsyncImage {

		[UnityEngine.SerializeField]
		private UISprite m_base_sprite = null;
		[UnityEngine.SerializeField]
		private WidgetChildColorChange m_color_change = null;

		[UnityEngine.SerializeField]
		private string m_selectedSpriteName;
		[UnityEngine.SerializeField]
		private string m_unSelectedSpriteName;
		[UnityEngine.SerializeField]
		private string m_historyImageName;
		[UnityEngine.SerializeField]
		private string m_favoriteImageName;

		[UnityEngine.SerializeField]
		private UnityEngine.Color m_selectedColor = UnityEngine.Color.white;
		[UnityEngine.SerializeField]
		private UnityEngine.Color m_unSelectedColor = UnityEngine.Color.white;

		/// <summary>
		/// Starts at -2 so that the first setData call, whether with -1, 0 or a positive id, is
		/// never skipped as unchanged.
		/// </summary>
		private int m_category_id = -2;
		/// <summary>
		/// Starts true, so a first setSelected(true) returns early and the sprite and color stay as
		/// set in the scene.
		/// </summary>
		private bool is_select = true;

		//----------------------------------------

		private static readonly string IMAGE_CHAT_CATEGORY_PATH = 
				"05_Image_Assets/chat/category/";

		//-----------------------------------------------------

		// データセット
		public void setData(int categoryId) {
			if(this.m_category_id == categoryId) {
				return;
			}

			this.m_category_id = categoryId;

			this.setImage();
		}

		//-----------
		// 選択状態か
		public void setSelected(bool isSelect) {
			if(this.is_select == isSelect) {
				return;
			}
			this.is_select = isSelect;
			this.m_base_sprite.spriteName = isSelect ? this.m_selectedSpriteName : this.m_unSelectedSpriteName;
			this.m_color_change.color = isSelect ? this.m_selectedColor : this.m_unSelectedColor;
			this.m_color_change.updateWidgetList(false);
		}

		override protected string getLoadIconPath() {

			// -1 and 0 use the serialized history and favorite image names under the local
			// category folder. Any other id asks TextureMgr for the stamp category icon name, and
			// that includes the unset -2.
			switch(this.m_category_id) {
			case -1:
				return ChatCategoryImage.IMAGE_CHAT_CATEGORY_PATH + this.m_historyImageName;
			case 0:
				return ChatCategoryImage.IMAGE_CHAT_CATEGORY_PATH + this.m_favoriteImageName;
			default:
				return TextureMgr.getChatStampCategoryIconName(this.m_category_id);
			}

		}
	}
}
