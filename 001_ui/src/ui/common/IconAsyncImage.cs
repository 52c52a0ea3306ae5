/*
 * Adds a loading indicator to IconImage. When a load starts, setLoadingDisplay activates the
 * serialized link transform and, once only, creates a "Loading_Load02" object under it.
 * postLoadIcon deactivates the link when the icon callback completes. The created object is kept
 * for reuse and destroyed together with this component.
 */
using UnityEngine;

namespace ui.common {
	public class IconAsyncImage : IconImage {

		// Use this for initialization
		public IconAsyncImage() {
		}
		[SerializeField]
		protected Transform m_loading_obj_link = null;
		protected GameObject m_loading_obj = null;

		protected override void OnDestroy() {
			if(this.m_loading_obj != null) {
				UnityEngine.Object.Destroy(this.m_loading_obj);
				this.m_loading_obj = null;
			}

			base.OnDestroy();
		}

		//-----------------------------------------------------

		protected override void setLoadingDisplay() {
			base.setLoadingDisplay();

			if(this.m_loading_obj_link != null) {
				this.m_loading_obj_link.gameObject.SetActive(true);
				if(this.m_loading_obj == null) {
					// If two creations overlap, the first result is kept and any later one is
					// destroyed, so at most one loading object stays under the link.
					UIMgr.create2DAsync("Loading_Load02", this.m_loading_obj_link, (obj) => {
						if(this.m_loading_obj != null){
							UnityEngine.Object.Destroy(obj);
						}else{
							this.m_loading_obj = obj;
						}
					}, this);
				}
			}
		}

		//-----------------------------------------------------

		protected override void postLoadIcon() {
			if(this.m_loading_obj_link != null) {
				// Only the link is deactivated. m_loading_obj stays as its child for the next
				// load.
				this.m_loading_obj_link.gameObject.SetActive(false);
			}
		}
	}
}
