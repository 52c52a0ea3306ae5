/*
 * Shows an enemy either as a Live2D image drawn by a separately loaded EnemyImageRenderer object,
 * or as a plain icon texture. Both results go into the MeshRenderer material's "_Texture".
 * _setData picks the path. An enemy with a Live2D file name gets the renderer prefab through
 * CreateRenderer and then setLive2D. Any other enemy has an existing renderer destroyed and the
 * icon loaded by size. updateImage hides the mesh and shows it again from the load callback, and
 * lets the animation controller play idle only when no renderer exists. release, which OnDestroy
 * calls, destroys the renderer object.
 */
using UnityEngine;

namespace ui.common {
	public class EnemyImage : INSMonoBehaviour {
		//--------------------------------
		[SerializeField]
		protected MeshRenderer	m_img = null;

		[SerializeField]
		protected AnimationController animCtrl;

		/// <summary>
		/// Size passed to TextureMgr.loadEnemyIconAsync. It is set by initialize or setImage.
		/// </summary>
		protected int m_size;
		protected EnemyCsvData m_data = null;

		private GameObject rendererObj;
		private EnemyImageRenderer rendererImpl;

		/// <summary>
		/// Live2D file name and setting name handed to the renderer. initialize clears them, and
		/// only setLive2D fills them.
		/// </summary>
		private string live2d_path = string.Empty;
		private string live2d_size = string.Empty;

		// Use this for initialization
		public EnemyImage()
		{
		}

		public EnemyCsvData data { get { return this.m_data; } }
		public MeshRenderer imgMesh { get { return this.m_img; } }

		//-----------------------------------------------------

		public bool initialize(int image_size) {
			this.m_data = null;
			this.m_size = image_size;

			this.live2d_path = string.Empty;
			this.live2d_size = string.Empty;

			return true;
		}

		//-----------------------------------------------------

		public void release() {
			this.m_data = null;

			this.DestroyRenderer();
		}

		//-----------------------------------------------------

		public bool isValid() {
			return (this.m_data != null) ? true : false;
		}

		//-----------------------------------------------------

		public virtual void setData(EnemyCsvData data) {
			this._setData(data);
		}

		public virtual bool setDataFromID(int enemy_id) {
			return this._setDataFromID(enemy_id);
		}

		//-----------------------------------------------------

		public void setImage(int image_size) {
			this.m_size = image_size;
			this.updateImage();
		}


		/// <summary>
		/// Live2Dの画像りソース設定
		/// </summary>
		/// <param name="live2d_fname">Live2Dファイル名</param>
		/// <param name="live2d_size">取得設定名</param>
		public void setLive2D(string live2d_fname, string live2d_size)
		{
			this.live2d_path = live2d_fname;
			this.live2d_size = live2d_size;
			this.updateImage();
		}


		/// <summary>
		/// 画像描画用のObjを作成
		/// </summary>
		public void CreateRenderer(System.Action callback)
		{
			// The loaded prefab path becomes "03_UI_Assets/Battle/EnemyImageRenderer".
			string resource_path = "Battle/EnemyImageRenderer";
			resource_path = "03_UI_Assets/" + resource_path;

			// Only one renderer is created; a second call while one exists runs the callback at
			// once.
			if(this.rendererObj == null) {
				FileLoader fileLoader = ServiceLocator<FileLoader>.instance;
				System.Action<string, UnityEngine.Object> load_callback = null;

				load_callback = (fileName, resObj) => {
					// If the loaded asset is not a GameObject, rendererImpl is not set, yet the
					// callback still runs. updateImage then takes the icon path.
					this.rendererObj = Object.Instantiate(resObj) as GameObject;
					if(this.rendererObj != null) {
						this.rendererImpl = this.rendererObj.GetComponent<EnemyImageRenderer>();
					}

					if(callback != null) {
						callback();
					}
				};

				fileLoader.loadAsync(resource_path, load_callback, this);
			} else if(callback != null) {
				callback();
			}
		}

		/// <summary>
		/// 描画用のObjを破棄
		/// </summary>
		public virtual void DestroyRenderer()
		{
			if(this.rendererImpl != null) {
				this.rendererImpl = null;
			}

			if(this.rendererObj != null) {
				// Fields are nulled right away, so later calls behave as if no renderer exists,
				// even before Unity finishes destroying the object.
				UnityEngine.Object.Destroy(this.rendererObj);
				this.rendererObj = null;
			}
		}

		public virtual void ResetRenderer()
		{
			if(this.rendererImpl != null) {
				this.rendererImpl.Reset();
			}
		}

		public virtual void SetRendererActive(bool value)
		{
			if(this.rendererImpl != null) {
				this.rendererImpl.SetActive(value);
			}
		}

		//-----------------------------------------------------

		protected virtual void _setData(EnemyCsvData data)
		{
			// Captured for the renderer callback. That callback runs after the asynchronous load
			// and reads the Live2D name and size from this data.
			EnemyCsvData save_data = data;
			// The same enemy id returns without a reload. Null always passes: it clears m_data but
			// leaves the current image and renderer untouched.
			if(this.isValid() && data != null && data.id == this.m_data.id){
				return;
			}

			this.m_data = data;
			if(data == null) {
				return;
			}

			// A non-empty live2d_fname waits for the renderer before updating the image. The size
			// is passed as a string setting name, for example size 3 becomes "3".
			if(this.m_data.live2d_fname.Length > 0 ) {
				this.CreateRenderer(()=>{
					this.setLive2D(save_data.live2d_fname, save_data.size.ToString());
				});
				return;
			} else {
				// A renderer left by an earlier Live2D enemy is dropped, so the icon is drawn.
				this.DestroyRenderer();
				this.setImage(this.m_size);
			}
		}

		protected virtual bool _setDataFromID(int enemy_id) {
			//--------------------------------
			// 前回と同じカードなら処理を抜ける。
			//--------------------------------
			if(this.isValid() && enemy_id == this.m_data.id) {
				return true;
			}

			//--------------------------------
			// テーブルから取得する。
			//--------------------------------
			EnemyDataContainer container = TSingleton<EnemyDataContainer>.instance;
			EnemyCsvData data = container.getEnemyCsvData(enemy_id);
			if(data == null) {
				// For an unknown id, m_data is cleared, the current image is left as it is, and
				// false is returned.
				this._setData(data);
				return false;
			}

			this._setData(data);

			//-----
			return true;
		}

		//-----------------------------------------------------

		//画像の更新
		protected virtual void updateImage() {
			// Hidden until the texture arrives in one of the callbacks below.
			this.m_img.enabled = false;
			if(this.rendererImpl != null){
				// When a renderer exists, it renders the stored Live2D path and setting. The
				// finished texture is read back from the renderer once it reports ready.
				this.rendererImpl.SetupImage(this.live2d_path, this.live2d_size, ()=>{
					this.m_img.enabled = true;
					this.m_img.material.SetTexture("_Texture", this.rendererImpl.GetImageTexture());
				});
			} else {
				// Without a renderer, the icon for m_data at m_size is loaded. m_data may still be
				// null if setImage runs before any data is set.
				TextureMgr.loadEnemyIconAsync(this.m_data, this.m_size, (res_tex)=> {
					this.m_img.enabled = true;
					this.m_img.material.SetTexture("_Texture", res_tex);
				}, this);
			}

			if(this.animCtrl != null) {
				// Idle animation plays only for the plain icon path.
				this.animCtrl.isIdlePlay = ( this.rendererImpl == null );
			}
		}

		/// <summary>
		/// 破棄時
		/// </summary>
		protected override void OnDestroy() {
			// release clears the data and destroys the renderer before the base teardown.
			this.release();
			base.OnDestroy();
		}
	}
}
