/*
 * Base class for asynchronously loaded icons with an optional background. Subclasses supply
 * getLoadIconPath and getLoadIconBGPath. updateImage hides both textures and requests them from
 * TextureMgr, and each one is shown when its callback confirms it belongs to the latest request.
 * The requested icon path is compared with the loaded texture's name, so results from older
 * requests are dropped. Subclasses hook in through isValid, release, setLoadingDisplay,
 * _onLoadIcon, _onLoadBG and postLoadIcon, and listeners can use notifyLoadStart and
 * notifyLoadEnd. Materials copied by independentMaterial are destroyed with this component.
 */
using UnityEngine;
using System.IO;

// NOTE: enableをFalseにするのはtrueに変更するタイミングで真っ白がで画像が表示される事に対する対策
namespace ui.common {
	public class IconImage : INSMonoBehaviour {
		[SerializeField]
		protected UITexture	m_img = null;
		[SerializeField]
		protected BoxCollider m_img_boxcol = null;

		[SerializeField]
		protected UITexture	m_bg_img = null;

		/// <summary>
		/// Set true by onLoadIcon. If TextureMgr runs the callback synchronously inside loadAsync,
		/// this is already true and the loading display is skipped.
		/// </summary>
		protected bool		m_is_load_end		= false;
		/// <summary>
		/// Emptied after a matching texture arrives, so a second callback for the same file no
		/// longer matches and is ignored.
		/// </summary>
		protected string	m_last_load_icon_path = string.Empty;
		// Background path requested last; results for other paths are dropped.
		private string		m_last_load_bg_path = string.Empty;

		// Material copies made by independentMaterial and owned by this icon.
		private Material	m_own_img_mat = null;
		private Material	m_own_bg_mat = null;

		// カード一覧の行ではインベントリのキャッシュを持つ
		public Utility.ObjectCache IconCache { get; set; }

		// ロード開始時
		public event System.Action notifyLoadStart = null;
		// ロード完了時
		public event System.Action notifyLoadEnd = null;

		// Use this for initialization
		public IconImage() {
		}

		//-----------------------------------------------------

		protected override void OnDestroy() {
			// release runs first so subclass data is dropped; then the owned material copies are
			// destroyed.
			this.release();

			if(this.m_own_img_mat != null) {
				Destroy(this.m_own_img_mat);
				this.m_own_img_mat = null;
			}
			if(this.m_own_bg_mat != null) {
				Destroy(this.m_own_bg_mat);
				this.m_own_bg_mat = null;
			}

			this.m_img = null;
			this.m_bg_img = null;

			base.OnDestroy();
		}

		//-----------------------------------------------------

		public virtual bool initialize() {
			//--------------------------------
			// ファイルロード系の破棄処理
			//--------------------------------
			this.release();

			return true;
		}

		//-----------------------------------------------------

		public virtual void release() {
		}

		//-----------------------------------------------------

		public virtual bool isValid() {
			return true;
		}

		//-----------------------------------------------------

		// 画像の更新
		public void setImage() {
			this.updateImage();
		}

		//Materialを変更可に
		public virtual void independentMaterial() {
			if( this.m_img != null ){
				Material prev_img_mat = this.m_own_img_mat;
				// Each call copies the widget's current material, which may be the previous copy,
				// switches to the new copy, and only then destroys the old one. This lets this
				// icon change material properties without affecting widgets that share the
				// original.
				this.m_own_img_mat = new Material(this.m_img.material);
				this.m_img.material = this.m_own_img_mat;
				if(prev_img_mat != null) {
					Destroy(prev_img_mat);
				}
			}

			if( this.m_bg_img != null ){
				Material prev_bg_mat = this.m_own_bg_mat;
				this.m_own_bg_mat = new Material(this.m_bg_img.material);
				this.m_bg_img.material = this.m_own_bg_mat;
				if(prev_bg_mat != null) {
					Destroy(prev_bg_mat);
				}
			}
		}
		
		//-----------------------------------------------------
		public void setEnableBoxCol(bool setstat) {
			if(this.m_img_boxcol == null) {
				return;
			}

			this.m_img_boxcol.enabled = setstat;
		}

		//-----------------------------------------------------

		// 画像の更新
		virtual protected void updateImage() {
			string file_name = this.getLoadIconPath();
			this.m_is_load_end = false;
			// Clearing both paths makes callbacks from any earlier request fail their path checks.
			this.m_last_load_icon_path = string.Empty;
			this.m_last_load_bg_path = string.Empty;

			// 一旦表示をOFF
			if(this.m_img != null) {
				this.m_img.enabled = false;
			}

			if(this.m_bg_img != null) {
				this.m_bg_img.enabled = false;
			}

			// An invalid icon or an empty path runs both callbacks with null. That clears the
			// textures and still fires notifyLoadEnd.
			if(this.isValid() == true && !string.IsNullOrEmpty(file_name) ) {
				// 現在表示している物のパス保存
				this.m_last_load_icon_path = file_name;

				TextureMgr.loadAsync(this.m_last_load_icon_path, this.onLoadIcon, this);
				if(this.m_is_load_end == false) {
					this.setLoadingDisplay();
				}

				// 背景のロード
				if(this.m_bg_img != null) {
					// The background is requested only together with a valid icon path. The
					// callback compares its captured bg_path with the latest one, so an older
					// background cannot replace a newer one.
					string bg_path = this.getLoadIconBGPath();
					if(!string.IsNullOrEmpty(bg_path)) {
						this.m_last_load_bg_path = bg_path;
						TextureMgr.loadAsync(bg_path, (res_tex) => {
							if(bg_path == this.m_last_load_bg_path) {
								this.onLoadBG(res_tex);
							}
						}, this);
					}
				}
			} else {
				this.onLoadIcon(null);
				this.onLoadBG(null);
			}
		}

		virtual protected string getLoadIconPath() {
			return string.Empty;
		}

		virtual protected string getLoadIconBGPath() {
			return string.Empty;
		}

		virtual protected void setLoadingDisplay() {
			if(this.m_img != null) {
				// Textures are cleared during loading so the previous icon is not shown.
				this.m_img.texture = null;
			}
			if(this.m_bg_img != null) {
				this.m_bg_img.texture = null;
			}

			if( this.notifyLoadStart != null ) {
				this.notifyLoadStart();
			}
		}

		virtual protected void _onLoadIcon(Texture2D res_tex) {
			if(res_tex == null) {
				//無かったとき
				if(this.m_img != null) {
					this.m_img.texture = res_tex;
				}
				return;
			}

			// The texture's name must equal the file-name part of the requested path; for example,
			// a request for "a/b/icon_7" expects the name "icon_7". The assignment is skipped when
			// the same texture is already set.
			if(res_tex.name == Path.GetFileName(this.m_last_load_icon_path)) {
				if(this.m_img != null) {
					this.m_img.enabled = true;
					if(this.m_img.texture == null || res_tex.name != this.m_img.texture.name) {
						this.m_img.texture = res_tex;
					}
				}
			}
		}

		//画像を読み込んだコールバック
		protected void onLoadIcon(Texture2D res_tex) {
			// A result for any path other than the latest request is ignored completely, with no
			// notification. A null result always counts as completion.
			if(res_tex != null && res_tex.name != Path.GetFileName(this.m_last_load_icon_path)) {
				return;
			}
			this.m_is_load_end = true;
			this._onLoadIcon(res_tex);
			this.postLoadIcon();

			if( this.notifyLoadEnd != null ) {
				this.notifyLoadEnd();
			}

			// Once a match arrives, the path is emptied, so a duplicate callback for the same file
			// fails the check above.
			if(res_tex != null && res_tex.name == Path.GetFileName(this.m_last_load_icon_path)) {
				this.m_last_load_icon_path = string.Empty;
			}
		}

		virtual protected void _onLoadBG(Texture2D res_tex) {
			if(res_tex == null) {
				//無かったとき
				this.m_bg_img.enabled = false;
				this.m_bg_img.texture = res_tex;
			} else {
				this.m_bg_img.enabled = true;
				if(this.m_bg_img.texture == null || res_tex.name != this.m_bg_img.texture.name) {
					this.m_bg_img.texture = res_tex;
				}
			}
		}

		// 背景画像を読み込んだコールバック
		protected void onLoadBG(Texture2D res_tex) {
			if(this.m_bg_img == null) {
				return;
			}
			this._onLoadBG(res_tex);
		}

		virtual protected void postLoadIcon() {
		}
	}
}
