/*
 * Shows a navigator icon texture for a NaviCsvData at a stored size. setData and setDataFromID
 * store the record and reload through updateImage, which hides the texture and then shows whatever
 * TextureMgr.loadAsyncNaviIcon returns. If the NaviDataContainer is not ready, setDataFromID first
 * initializes it and sets the data from that callback.
 */
namespace ui.common {
	public class NaviImage : INSMonoBehaviour {
		//--------------------------------
		[UnityEngine.SerializeField]
		protected UITexture m_img = null;

		protected int m_size;
		protected NaviCsvData m_data = null;

		public NaviCsvData data { get { return this.m_data; } }

		//-----------------------------------------------------

		public bool initialize(int image_size) {
			this.m_data = null;
			this.m_size = image_size;

			return true;
		}

		//-----

		public bool isValid() {
			return this.m_data != null ? true : false;
		}

		//-----------------------------------------------------

		public void setData(NaviCsvData data) {
			this._setData(data);
		}

		//-----------------------------------------------------

		public bool setDataFromID(int navi_id) {
			return this._setDataFromID(navi_id);
		}

		//-----------------------------------------------------

		public void setImage(int image_size) {
			this.m_size = image_size;
			this.updateImage();
		}


		//-----------------------------------------------------

		protected virtual void _setData(NaviCsvData data)
		{
			// The same id as the current data needs no reload. Null always passes, clearing the
			// data and requesting the icon with a null record.
			if(this.isValid() && data != null && data.id == this.m_data.id) {
				return;
			}

			this.m_data = data;

			this.setImage(this.m_size);
		}

		protected virtual bool _setDataFromID(int navi_id) {
			//--------------------------------
			// 前回と同じカードなら処理を抜ける。
			//--------------------------------
			if(this.isValid() && navi_id == this.m_data.id) {
				return true;
			}

			//--------------------------------
			// テーブルから取得する。
			//--------------------------------
			NaviDataContainer navi_container = TSingleton<NaviDataContainer>.instance;
			// When the container is not ready, the lookup is deferred to the initialize callback.
			// The method returns true before the record is known, even if the id later turns out
			// to be unknown.
			if(navi_container == null || !navi_container.initialized) {
				TSingleton<NaviDataContainer>.instance.initialize((is_setup)=>{
					// navi_id is captured and looked up again once initialize reports back; the
					// is_setup flag is not checked.
					this._setData(TSingleton<NaviDataContainer>.instance.getNaviCsvData(navi_id));
				});
			} else {
				NaviCsvData data = TSingleton<NaviDataContainer>.instance.getNaviCsvData(navi_id);
				// For an unknown id, the data is cleared and false is returned.
				if(data == null) {
					this._setData(data);
					return false;
				}

				//--------------------------------
				this._setData(data);
			}

			//-----
			return true;
		}

		protected virtual void updateImage() {
			this.m_img.enabled = false;

			TextureMgr.loadAsyncNaviIcon(this.m_data, this.m_size, (res_tex)=>{
				// The image is shown on every callback, including one that delivers a null
				// texture.
				this.m_img.enabled = true;
				this.m_img.texture = res_tex;
			}, this);
		}
	}
}
