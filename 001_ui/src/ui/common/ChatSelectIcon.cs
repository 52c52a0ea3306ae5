/*
 * Extends ChatImage for the stamp picker. Besides the icon it shows a title label and base sprite
 * for stamps without a picture, and a sound icon for stamps that play sound. The sound icon
 * texture is requested once in Awake and stays hidden until _setData finds a sound stamp. Start
 * runs initialize, which sets the size to 10 and releases the stored stamp.
 */
namespace ui.common {
	public class ChatSelectIcon : ChatImage {
		[UnityEngine.SerializeField]
		private UISprite m_base_sprite = null;
		[UnityEngine.SerializeField]
		private UILabel m_title_name_label = null;
		[UnityEngine.SerializeField]
		private UITexture m_sound_icon_tex = null;
		[UnityEngine.SerializeField]
		private WidgetChildColorChange m_color_change = null;

		[UnityEngine.SerializeField]
		private UnityEngine.Color m_enable_color = UnityEngine.Color.white;
		[UnityEngine.SerializeField]
		private UnityEngine.Color m_disable_color = UnityEngine.Color.gray;

		//-----------------------------------------------------
		/// <summary>
		/// 破棄時
		/// </summary>
		protected override void OnDestroy() {
			// Cleared before base teardown, so the Awake texture callback finds null if it arrives
			// late and does nothing.
			this.m_sound_icon_tex = null;

			base.OnDestroy();
		}

		/// <summary>
		/// 初期化時
		/// </summary>
		protected void Awake() {
			// Hidden until _setData decides. The texture is filled in whenever its load finishes,
			// regardless of which stamp is current.
			this.m_sound_icon_tex.enabled = false;
			TextureMgr.loadAsync(TextureMgr.getChatCmnName("chat_cmn_SoundIcon"), (tex)=>{
				if(this.m_sound_icon_tex != null) {
					this.m_sound_icon_tex.texture = tex;
				}
			}, this);
		}

		/// <summary>
		/// 開始時
		/// </summary>
		protected void Start() {
			this.initialize();
		}

		//-----
		public override bool initialize() {
			this.m_size = 10;

			return base.initialize();
		}

		//-----------------------------------------------------

		protected override void _setData(StampCsvData data)
		{
			// The base call comes first and skips only the icon reload for an unchanged stamp id.
			// The label, sprite and sound icon below are refreshed on every call.
			base._setData(data);

			// pict_id 0 shows the converted name with the base sprite. Null data, or data with a
			// picture, clears the label and hides the sprite.
			if(data != null && data.pict_id == 0) {
				// 画像がない場合はサウンド選択に入っているので文字列で出す
				this.m_title_name_label.text = StrTable.convTag(data.name);
				this.m_base_sprite.enabled = true;
			} else {
				this.m_title_name_label.text = string.Empty;
				this.m_base_sprite.enabled = false;
			}

			// The sound icon is shown only for non-null data whose isPlaySound returns true.
			this.m_sound_icon_tex.enabled = data != null && data.isPlaySound();
		}

		//-----------------------------------------------------
		public void setColor(bool isEnable) {
			this.m_color_change.color = isEnable ? this.m_enable_color : this.m_disable_color;
			this.m_color_change.updateWidgetList(true);
		}
	}
}
