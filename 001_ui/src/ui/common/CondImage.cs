/*
 * Shows a condition as a UISprite named by a base name followed by the condition number in three
 * digits, while condition 0 hides the sprite. The base name is taken once, on the first update,
 * from the sprite name set in the scene minus its last three characters.
 */
namespace ui.common {
	//-----------------------------------------------------
	// -矢印
	// 右上       左上       左下        右下
	// 001 	    031 	   061 	       091
	// 011 	    041 	   071 	       101
	// 021 	    051 	   081 	       111

	public class CondImage : INSMonoBehaviour {

		//--------------------------------
		[UnityEngine.SerializeField]
		protected UISprite m_img = null;

		protected uint m_cond = 0;
		protected string m_img_base_name = string.Empty;

		// Use this for initialization
		public CondImage() {
		}

		public uint cond { get { return this.m_cond; } }

		//-----------------------------------------------------

		public void setImage(uint cond) {
			this.m_cond = cond;
			this.updateImage();
		}

		public bool isShow() {
			return (this.m_cond > 0) ? true : false; 
		}

		protected virtual void updateImage() {
			if(this.m_img == null) {
				return;
			}

			if(string.IsNullOrEmpty(this.m_img_base_name)) {
				// The scene sprite name needs at least three characters. For example, a name
				// ending in "001" leaves everything before those digits as the base.
				this.m_img_base_name = this.m_img.spriteName.Substring(0, this.m_img.spriteName.Length-3);
			}

			if(this.isShow()) {
				this.m_img.enabled = true;
				// For example, cond 31 appends "031". Values above 999 append more than three
				// digits.
				this.m_img.spriteName = string.Format("{0}{1:d3}", this.m_img_base_name, this.m_cond);
			} else {
				this.m_img.enabled = false;
			}
		}
	}
}
