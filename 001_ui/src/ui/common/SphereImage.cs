/*
 * Shows a sphere icon and background from a SphrCsvData. The data can be given directly, by table
 * id, by the unique id of an owned sphere, or as a proto.SphrInfo. The unique-id and info paths
 * keep the SphrInfo and resolve its sphrid through the SphrContainer table, while the direct and
 * table-id setters drop any stored info. With data, updateImage loads the icon by pict_id and the
 * background through TextureMgr.loadSphereBGAsync. Without data it falls back to the IconImage
 * path, which clears both textures.
 */
namespace ui.common {
	public class SphereImage : IconAsyncImage {
		/// <summary>
		/// Size used when requesting the background. The icon name depends only on pict_id.
		/// </summary>
		protected int m_size;

		/// <summary>
		/// Owned sphere info, set only through the unique-id and info setters.
		/// </summary>
		protected proto.SphrInfo m_info = null;
		protected SphrCsvData m_data = null;

		// Use this for initialization
		public SphereImage() {
		}

		public proto.SphrInfo sphereInfo { get { return this.m_info; } }
		public SphrCsvData data { get { return this.m_data; } }

		//-----------------------------------------------------

		public virtual bool initialize(int size) {
			//--------------------------------
			// ファイルロード系の破棄処理
			//--------------------------------
			this.release();

			// Stored after release, which has already cleared the info and data.
			this.m_size = size;

			return true;
		}

		//-----------------------------------------------------

		public override void release() {
			this.m_info = null;
			this.m_data = null;
		}

		//-----------------------------------------------------

		public override bool isValid() {
			return this.m_data != null ? true : false;
		}

		//-----------------------------------------------------

		public void setData(SphrCsvData sphr_data) {
			this.m_info = null;
			this._setData(sphr_data);
		}

		public bool setDataFromID(int sphr_id) {
			this.m_info = null;
			return this._setDataFromID(sphr_id);
		}

		public bool setDataFromUniqID(long uniqid) {
			return this._setDataFromUniqID(uniqid);
		}

		public bool setDataFromSphrInfo(proto.SphrInfo info) {
			return this._setDataFromInfo(info);
		}

		//-----------------------------------------------------

		protected virtual void _setData(SphrCsvData data)
		{
			// The same table id returns without a reload. Null always passes and clears the
			// images.
			if(this.isValid() && data != null && data.id == this.m_data.id) {
				return;
			}

			this.m_data = data;

			this.setImage();
		}

		protected virtual bool _setDataFromID(int sphr_id) {
			//--------------------------------
			// 前回と同じカードなら処理を抜ける。
			//--------------------------------
			if(this.isValid() && sphr_id == this.m_data.id) {
				return true;
			}

			//--------------------------------
			// テーブルから取得する。
			//--------------------------------
			SphrCsvData data = TSingleton<SphrContainer>.instance.getData(sphr_id);
			if(data == null) {
				// For an unknown id, the data is cleared, which empties both images through the
				// base path, and false is returned.
				this._setData(null);
				return false;
			}

			//--------------------------------
			this._setData(data);

			//-----
			return true;
		}

		// APIで取得したデータを指定.
		protected virtual bool _setDataFromUniqID(long uniqid) {
			// The same owned sphere returns true without a lookup.
			if(this.m_info != null && uniqid == this.m_info.uniqid) {
				return true;
			}

			proto.SphrInfo target_sphere = TSingleton<CardMgr>.instance.GetSphereInfo(uniqid);
			// A null result from CardMgr ends with cleared data and a return of false.
			return this._setDataFromInfo(target_sphere);
		}

		protected virtual bool _setDataFromInfo(proto.SphrInfo info) {
			// Stored before the null check, so a null info also clears the stored info.
			this.m_info = info;

			if(this.m_info == null) {
				this._setData(null);
				return false;
			}
			// Two owned spheres with the same sphrid hit the table-id shortcut, so the image is
			// not reloaded.
			return this._setDataFromID(this.m_info.sphrid);
		}

		//-----------------------------------------------------

		override protected void updateImage() {
			// Unlike the base path, the background is loaded from the data and m_size through
			// loadSphereBGAsync and passed straight to onLoadBG.
			if(this.m_data != null) {
				string file_name = this.getLoadIconPath();
				this.m_is_load_end = false;

				if(this.m_img != null) {
					this.m_img.enabled = false;
				}

				if(this.m_bg_img != null) {
					this.m_bg_img.enabled = false;
				}

				// m_data is non-null here, so only an empty file name leads to the null callbacks
				// that clear both textures.
				if(this.isValid() && !string.IsNullOrEmpty(file_name)) {
					this.m_last_load_icon_path = file_name;
					TextureMgr.loadAsync(this.m_last_load_icon_path, this.onLoadIcon, this);

					if(!this.m_is_load_end) {
						this.setLoadingDisplay();
					}

					if(this.m_bg_img != null) {
						TextureMgr.loadSphereBGAsync(this.m_data, this.m_size, this.onLoadBG, this);
					}
				} else {
					this.onLoadIcon(null);
					this.onLoadBG(null);
				}
			} else {
				// With no data, isValid is false, so the base path clears both textures and fires
				// the load-end notification.
				base.updateImage();
			}
		}

		override protected string getLoadIconPath() {
			if(this.isValid()) {
				return TextureMgr.getSphereIconName(this.m_data.pict_id);
			}
			return string.Empty;
		}

		override protected string getLoadIconBGPath() {
			if(this.isValid()) {
				// The name is built from the sphere's type and rarity at a fixed size of 20.
				return TextureMgr.getSphereBaseIconName(this.m_data.type, (RARITY)this.m_data.rarity, 20);
			}
			return string.Empty;
		}
	}
}
