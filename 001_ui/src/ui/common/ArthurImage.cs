/*
 * Shows a character face on a UITexture, loading it asynchronously through TextureMgr from stored
 * size, topic, pose and picture kind, plus either a character type or a costume picture id. Each
 * setter stores its own value and then calls setImage with the other stored values, so every
 * request uses the latest full combination. setImage first calls removeCallback(this) on the
 * FileLoader, when one exists, and only then starts the new load. A type of 0 hides the image, and
 * a nonzero costume picture id takes precedence over the type.
 */
using UnityEngine;

namespace ui.common {
	public class ArthurImage : INSMonoBehaviour {
		/// <summary>
		/// setFace passes these values as the pict_kind argument. They are not consecutive: the
		/// BATTLE values start at 97.
		/// </summary>
		public enum FACE {
			NORMAL01			= 11,
			NORMAL02			= 12,
			GOOD01				= 13,
			GOOD02				= 14,
			GOOD03				= 15,
			GOOD04				= 16,
			BAD01				= 17,
			BAD02				= 18,
			BAD03				= 19,
			AMAZED01			= 20,
			AMAZED02			= 21,
			OTHER01				= 22,
			OTHER02				= 23,
			OTHER03				= 24,
			OTHER04				= 25,
			AMAZED03			= 26,
			AMAZED04			= 27,
			OTHER05				= 28,
			BATTLE01			= 97,
			BATTLE02			= 98,
			BATTLE03			= 99,
		};

		//--------------------------------
		[SerializeField]
		protected UITexture	m_img = null;

		protected int		m_type			= 0;
		protected int		m_pose			= 0;
		protected int		m_size			= 0;
		protected int		m_topic			= 0;
		protected int		m_costume_pict_id = 0;
		/// <summary>
		/// Stays -1 until initialize or setImage stores a picture kind.
		/// </summary>
		protected int		m_pict_kind		= -1;

		// Use this for initialization
		public ArthurImage() {
		}

		public int type { get { return this.m_type; } }
		public UITexture image { get { return this.m_img; } }

		public int costume_pict_id { get { return this.m_costume_pict_id; } }
		// The costume last set (0 when none).
		protected int		m_costume_id = 0;
		public int costume_id { get { return this.m_costume_id; } }

		//-----------------------------------------------------

		public bool initialize(int size, int topic, int pict_kind) {
			// The type is reset to 0 and the pose to 0, so the setImage call below only hides the
			// image until setType supplies a nonzero type.
			this.m_type = 0;
			this.setImage(size, topic, 0, pict_kind);	// とりあえず、通常顔表示

			return true;
		}

		//-----------------------------------------------------
		// アーサータイプ変更
		public void setType(int type) {
			this.m_type = type;
			this.setImage(this.m_size, this.m_topic, this.m_pose, this.m_pict_kind);
		}

		// アーサー表示変更
		public void setImage(int size, int topic, int pose, int pict_kind) {
			FileLoader res = ServiceLocator<FileLoader>.instance;
			if(res != null) {
				res.removeCallback(this);
			}

			this.m_size = size;
			this.m_topic = topic;
			this.m_pose = pose;
			this.m_pict_kind = pict_kind;

			// Type 0 means no character is shown. The texture stays assigned but is hidden.
			if(this.m_type == 0) {
				this.m_img.enabled = false;
			} else {
				// A costume picture id, which only setCostume sets, is used instead of the
				// character type.
				if(this.m_costume_pict_id != 0) {
					TextureMgr.loadAvatarIconAsync(this.m_size, this.m_topic, this.m_costume_pict_id, this.m_pose, this.m_pict_kind, (res_tex)=>{
						// A null result leaves the image as it was, which means still hidden if it
						// was hidden before.
						if(res_tex == null) {
							return;
						}
						this.m_img.texture = res_tex;
						this.m_img.enabled = true;
					}, this);
				} else {
					TextureMgr.loadCharIconAsync(this.m_size, this.m_topic, this.m_type, this.m_pose, this.m_pict_kind, (res_tex)=>{
						if(res_tex == null) {
							return;
						}
						this.m_img.texture = res_tex;
						this.m_img.enabled = true;
					}, this);
				}
			}
		}

		public void setPose(int pose) {
			this.setImage(this.m_size, this.m_topic, pose, this.m_pict_kind);
		}

		public void setFace(FACE face) {
			this.setImage(this.m_size, this.m_topic, this.m_pose, (int)face);
		}

		/// <summary>
		/// Does nothing when the CostumeContainer singleton is missing. A known costume stores its
		/// id and pict_id and switches topic to 70. An unknown id clears both ids and sets topic
		/// 30, so setImage falls back to the character icon; for example, an id with no data gives
		/// 0, 0 and topic 30.
		/// </summary>
		public void setCostume(int costume_id) {
			if(TSingleton<CostumeContainer>.instance == null) {
				return;
			}
			CostumeCsvData costume_data = TSingleton<CostumeContainer>.instance.getData(costume_id);
			this.m_costume_id = costume_data != null ? costume_id : 0;
			this.m_costume_pict_id = costume_data != null ? costume_data.pict_id : 0;
			if(costume_data != null) {
				this.m_costume_pict_id = costume_data.pict_id;
				this.m_topic = 70;
			} else {
				this.m_costume_pict_id = 0;
				this.m_topic = 30;
			}
			this.setImage(this.m_size, this.m_topic, this.m_pose, this.m_pict_kind);
		}
	}
}
