/*
 * Large buddy icon whose lower area switches by CardIcon20_00.ViewMode between a level number with
 * its frame, skill icons, or nothing. _setData fills the limit gauge and skill icons, then
 * _Invisible hides what the current mode does not use and updateIconDisp shows what it does, using
 * the held BuddyInfo. The icon and background stay hidden while the base class loads the texture,
 * and the TextureCutOff shows it only once the matching texture arrives. Further setters toggle
 * selection, leader, deck-select, New, owned, not-owned, index and equip-type markers; several of
 * them share one sprite and so override each other.
 */
using UnityEngine;
using System.IO;

namespace ui.common {
	/// <summary>
	/// カード20_00アイコン.
	/// </summary>
	public class BuddyIcon20_00 : BuddyImage {
		/// <summary>
		/// Bit flags starting at bit 1 (values 2, 4, 8, 16); bit 0 is not used. They combine, e.g.
		/// Mercenary | Thief = 10.
		/// </summary>
		public enum EquipArthurTypeMask
		{
			Mercenary = (1 << 1),	// 傭兵.
			Millionaire = (1 << 2),	// 富豪.
			Thief = (1 << 3),		// 盗賊.
			Singer = (1 << 4),		// 歌姫.
		};
		
		[SerializeField]
		private UISprite selectIcon;						// 選択状態表示用アイコン.
		[SerializeField]
		private UISprite leftTopIcon;						// 左上アイコン.
		[SerializeField]
		private UnityEngine.Animation leftTopAnimation;		// 左上アニメーション.
		[SerializeField]
		private GameObject countIcon;						// 番号アイコン.
		[SerializeField]
		private UILabel countLabel;							// 番号ラベル.
		[SerializeField]
		private UnityEngine.Animation deckEquipInfoAnim;	// 右上アニメーション.
		[SerializeField]
		private UISprite deckEquipMercenarySprite;			// 傭兵スプライト.
		[SerializeField]
		private UISprite deckEquipMillionaireSprite;		// 富豪スプライト.
		[SerializeField]
		private UISprite deckEquipThiefSprite;				// 盗賊スプライト
		[SerializeField]
		private UISprite deckEquipSingerSprite;				// 歌姫スプライト.
		[SerializeField]
		private UISprite getIcon;							// 取得済みアイコン.
		[SerializeField]
		private UISprite bottomIcon;						// 下アイコン.
		[SerializeField]
		private NumberTipSpriteLong lvLabel;				// レベルラベル.
		[SerializeField]
		private ui.buddyinfo.BuddyInfoOverPower limit;
		[SerializeField]
		private UISprite lockIcon;							// ロックアイコン.
		[SerializeField]
		private GameObject skillIcons;						// スキルアイコン.
		[SerializeField]
		private BurstSkillImage[] skillIconImages;			// スキルアイコン画像.
		
		[SerializeField]						
		private GameObject notHaveIcon;		// 未所持アイコン.、
		[SerializeField]
		private WidgetChildColorChange colorChange;			// カラーフィルターの為のコンポーネント.
		[SerializeField]
		private TextureCutOff texCutOff;						// カットオフシェーダのテクスチャ.
		[SerializeField]
		private Color enable = Color.white;	// フィルターなしの際の色.
		[SerializeField] 
		private Color filter = Color.gray;	// フィルターありの際の色.
		
		/// <summary>
		/// Read every frame by Update to keep the New loop animation running or stopped.
		/// </summary>
		private bool isNew;
		
			// 表示モード.
		private CardIcon20_00.ViewMode	m_view_mode = CardIcon20_00.ViewMode.None;
		public CardIcon20_00.ViewMode	viewMode {
			get { return m_view_mode;}
			set {
				// Assigning the current mode does nothing; a real change re-runs the display for
				// the held info and reapplies the child colors.
				if(m_view_mode == value) return;
				m_view_mode = value;
				updateIconDisp(m_info);
				OnEnable();
			}
		}
		
		protected void Update() {
			// Restarts the loop whenever it has stopped while New is on and the object is active;
			// when New is off, a playing animation is stopped.
			if( isNew == true && leftTopAnimation.isPlaying == false && this.gameObject.activeSelf == true ) {
				leftTopAnimation.Play("Card20_New_Loop_00");
			}else if(isNew == false && leftTopAnimation.isPlaying == true ) {
				leftTopAnimation.Stop();
			}
		}
		
		private void Awake () {
			initialize(20);
			viewMode = m_view_mode;
			
			// ロックアイコン.
			lockIcon.gameObject.SetActive(false);
			
			// 選択番号アイコン.
			countIcon.SetActive(false);
			
			// Like the other color setters, this ends in OnEnable, so colorChange must be
			// assigned.
			setNotHaveIconVisible (false);
		}
			
			/// <summary>
			/// データ読み込み処理　前準備
			/// </summary>
		protected override void setLoadingDisplay() {
			
			// バディアイコン画像オフ.
			m_img.gameObject.SetActive( false );
			// Both the icon and its background stay hidden until postLoadIcon turns them back on.
			m_bg_img.gameObject.SetActive(false);
			
			base.setLoadingDisplay();
		}
		/// <summary>
		/// データ読み込み処理　読み込み完了後
		/// </summary>
		protected override void postLoadIcon() {
			base.postLoadIcon();
			
			// バディアイコン画像オン
			m_img.gameObject.SetActive( true );
			m_bg_img.gameObject.SetActive(true);
			
			// 子供の色まで含めて通常状態に戻す.
			OnEnable();
		}
			
		
		protected override void _setData(BuddyCsvData buddy_data) {
			if(buddy_data == null) {
				base._setData(null);
				
				return;
			}
			
			base._setData(buddy_data);
			
			// リミットブレイクゲージ設定.
			limit.SetLimitGauge( buddy_data, "Buddy20_LimitGauge_{0:d2}");
			
			// スキル設定.
			BuddyCsvData.SKILL[] skills = TSingleton<BuddyDataContainer>.Instance.GetSkills(buddy_data);
			// Indexes skillIconImages by skill position, so the array needs at least as many
			// entries as GetSkills returns; null entries are skipped.
			for(int i = 0; i < skills.Length; i++) {
				if(skillIconImages[i] != null) {
					skillIconImages[i].setImage( skills[i].genre );
					// A skill id of 0 still sets the genre image but shows it disabled.
					if(skills[i].skillid == 0) {
						skillIconImages[i].enableImage = false;
					}else{
						skillIconImages[i].enableImage = true;
					}
				}
			}
			
			// Hides the parts the current mode does not use before updateIconDisp shows the ones
			// it does; with a null info, Level and Abiruty modes show nothing new.
			_Invisible();
			updateIconDisp(m_info);
			
			// 子供の色も含め、色設定を反映させる.
			OnEnable();
		}
		
		protected override bool _setDataFromID( int buddy_id ) {
			// When this id is already shown, the data is re-applied only if an info is attached,
			// so the level display follows a changed BuddyInfo.
			if(isValid() && buddy_id == m_data.id) {
				if(m_info != null) {
					_setData(m_data);
				}
				return true;
			}
			BuddyCsvData data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData( buddy_id );
			if(data == null) {
				_setData(null);
				return false;
			}
			_setData(data);
			return true;
		}
		protected override bool _setDataFromUniqID( long uniq_id ) {
			if(m_info != null && uniq_id == m_info.uniqid) {
				return _setDataFromBuddyInfo(m_info);
			}
			proto.BuddyInfo info = TSingleton<CardMgr>.Instance.GetBuddyInfo(uniq_id);
			return _setDataFromBuddyInfo(info);
		}
		protected override bool _setDataFromBuddyInfo( proto.BuddyInfo buddy_info ) {
			bool ret = false;
			// With the same nonzero uniqid as the held info, this returns true without reloading;
			// the lock icon is still refreshed below.
			if(buddy_info != null && m_info != null &&
				buddy_info.uniqid != 0 && buddy_info.uniqid == m_info.uniqid
			) {
				ret = true;
			}else{
				m_info = buddy_info;
				if(m_info == null) {
					_setData(null);
					ret = false;
				}else{
					ret = _setDataFromID(m_info.buddyid);
				}
			}
			// ロック設定.
			SetVisibleLockIcon(m_info != null && m_info.is_lock != 0);
			return ret;
		}
		
		protected override void updateImage() {
			// 今はカットオフを見ないようにして直接再生しているが、
			// そのうち変わるかもしれないので、見えなくする.
			if(texCutOff != null) {
				// Hidden here; _onLoadIcon turns it back on when the matching texture arrives.
				texCutOff.enabled = false;
			}
			base.updateImage();
		}
		
		protected override void _onLoadIcon(Texture2D tex) {
			if(tex == null) {
				// ロード失敗.
				if(texCutOff != null && m_img != null ) {
					texCutOff.enabled = false;
					m_img.enabled = false;
					texCutOff.SetTexture(null);	
				}
				return;
			}
			// Textures from earlier requests are dropped: the name must equal the file name of the
			// last requested path.
			if( tex.name == Path.GetFileName(m_last_load_icon_path) ) {
				if(texCutOff != null && m_img != null) {
					texCutOff.enabled = true;
					m_img.enabled = true;
					// 同じものだったら設定しない.
					if(texCutOff.MainTexture == null || tex.name != texCutOff.MainTexture.name) {
						texCutOff.SetTexture(tex);	
					}	
				}
			}
		}
		
		/// <summary>
		/// フィルターのオンオフ設定.
		/// </summary>
		/// <param name="in_flag">If set to <c>true</c> in_flag.</param>
		public void setFilterColor(bool in_flag) {
			if (in_flag) {
				colorChange.color = filter;
			} else {
				colorChange.color = enable;
			}
			OnEnable();
		}
		
		void OnEnable() {
			// 子供の色を設定する.
			colorChange.updateWidgetList(true, false);
		}
		/// <summary>
		/// 表示するアイコンを更新.
		/// </summary>
		/// <param name="buddy_info">Buddy info.</param>
		private void updateIconDisp( proto.BuddyInfo buddy_info ) {
			// Burst and None fall to the default case, which hides the level label, the bottom
			// frame and the skill icons.
			switch(viewMode) {
				// レベル表記
				case CardIcon20_00.ViewMode.Level:		{ LevelVisible(buddy_info); }break;
				// 能力値表記
				case CardIcon20_00.ViewMode.Abiruty:	{ AbirutyVisible(buddy_info); }break;
				default: { _Invisible();}break;
			}
		}
		
		/// <summary>
		/// レベル表記時の表示設定
		/// </summary>
		/// <param name="buddy_info">Buddy info.</param>
		private void LevelVisible( proto.BuddyInfo buddy_info ) {
			// Without both an info and CSV data, the current display is left as it is.
			if(buddy_info == null || m_data == null) {
				return;
			}
			
			// 表示物整理.
			_Invisible();
			
			// 表示再設定.
			bottomIcon.gameObject.SetActive (  true );
			// Below the maximum the level number is shown; at or above it only the other frame
			// appears. With lv_max 50, lv 49 shows 49 and lv 50 shows no number.
			if(buddy_info.lv < m_data.lv_max) {							// オーバーしていない状態.
				bottomIcon.spriteName = "Card20_Bottom_01_01";				// 背景枠.
				lvLabel.gameObject.SetActive(true);					// レベルラベル.
				lvLabel.number = buddy_info.lv;							// レベル.		
			}else{														// オーバーしている状態.
				bottomIcon.spriteName = "Card20_Bottom_01_02";				// 背景枠.
				lvLabel.gameObject.SetActive(false);					// レベルラベル.
			}
		}
		
		/// <summary>
		/// 能力値表記設定.
		/// </summary>
		/// <param name="buddy_info">Buddy info.</param>
		private void AbirutyVisible( proto.BuddyInfo buddy_info ) {
			if(buddy_info == null || m_data == null) {
				return;
			}
			
			// 表示物整理.
			_Invisible();
			
			// 表示再設定.
			skillIcons.SetActive (  true );
		}

		
		public void SetVisibleLockIcon( bool flag ) {
			lockIcon.gameObject.SetActive (flag);
		}
			
		public void setGetIconVisible( bool in_flag ) {
			if(getIcon != null) {
				getIcon.gameObject.SetActive (in_flag);
			}
		}
		
		public void setNotHaveIconVisible( bool in_flag ) {
			if(notHaveIcon != null) {
				notHaveIcon.SetActive (in_flag);
			}
			setFilterColor (in_flag);
		}
		
		public void setVisibleSelect( bool in_flag ) {
			// setVisibleSelect and setLeaderIconVisible share selectIcon, so the last call decides
			// both its sprite and its visibility.
			selectIcon.spriteName = "Card20_Select_01";
			selectIcon.gameObject.SetActive (in_flag);
		}
		
		public void setLeaderIconVisible( bool in_flag ) {
			selectIcon.spriteName = "Card20_Select_02";
			selectIcon.gameObject.SetActive (in_flag);
		}
			
		public void setDeckSelectIconVisible( bool in_flag ) {
			// Shares leftTopIcon with the New marker; stopping the animation here does not clear
			// isNew, so Update restarts the loop while isNew is true.
			leftTopIcon.gameObject.SetActive (in_flag);
			leftTopAnimation.gameObject.SetActive( in_flag );
			if(in_flag) {
				leftTopIcon.spriteName = "Card20_LeftTop_02";
				leftTopAnimation.Stop();
			}
		}
		public void setNewIconVisible( bool in_flag ) {
			leftTopIcon.gameObject.SetActive (in_flag);
			leftTopAnimation.gameObject.SetActive( in_flag );
			// Only this setter changes isNew, which Update uses to start or stop the loop.
			isNew = in_flag;
			if (in_flag) {
				leftTopIcon.spriteName = "Card20_LeftTop_01";
			}
		}
		
		/// <summary>
		/// 番号を表示する
		/// </summary>
		/// <param name="index">何番目のボタンか.no_select(-1).で非選択</param>
		public void setVisibleIndex ( int index ) {
			// Any value of -1 or lower hides the number; 0 and up shows it one-based, e.g. index 0
			// shows "1".
			if (index <= -1) {
				countIcon.SetActive (  false );
			}
			else {
				countIcon.SetActive (  true );
				countLabel.text = (index + 1).ToString();
				// The number is hidden again if selectIcon is active at the time of this call.
				if(selectIcon.gameObject.activeSelf) {
					countIcon.gameObject.SetActive(false);
				}
			}
		}
		
		
		/// <summary>
		/// タイプマスク設定.
		/// </summary>
		/// <param name="type_mask">Type mask.</param>
		/// <param name="is_eve">If set to <c>true</c> is eve.</param>
		public void setEquipArthurTypeMask( EquipArthurTypeMask type_mask, bool is_eve ) {
			// Any set flag makes the value positive. For example, Singer | Millionaire = 20 plays
			// the in or show animation and shows just those two sprites.
			if(0 < type_mask) {	
				deckEquipInfoAnim.gameObject.SetActive(true);
				if(is_eve) {
					deckEquipInfoAnim.Play("Card20_ExSkill_In_00");	
				}
				else{
					deckEquipInfoAnim.Play("Card20_ExSkill_Show_00");
				}
				deckEquipMercenarySprite.gameObject.SetActive( 0 != (type_mask & EquipArthurTypeMask.Mercenary)  );
				deckEquipMillionaireSprite.gameObject.SetActive( 0 != (type_mask & EquipArthurTypeMask.Millionaire)  );
				deckEquipThiefSprite.gameObject.SetActive( 0 != (type_mask & EquipArthurTypeMask.Thief)  );
				deckEquipSingerSprite.gameObject.SetActive ( 0 != (type_mask & EquipArthurTypeMask.Singer)  );
			}else{
				// With no flags, is_eve plays the out animation and leaves the object active;
				// otherwise the object is hidden at once.
				if(is_eve) {
					deckEquipInfoAnim.Play("Card20_ExSkill_Out_00");
				}else{
					deckEquipInfoAnim.gameObject.SetActive(false);
				}
			}
			
		}
		
		/// <summary>
		/// 非表示物体の整理.
		/// </summary>
		private void _Invisible() {
			// Hides only what the current mode does not use: Level hides the skill icons, Abiruty
			// hides the level label and bottom frame, and every other mode hides all three.
			switch(m_view_mode) {
			case CardIcon20_00.ViewMode.Level:	{ skillIcons.SetActive (  false ); }break;
			case CardIcon20_00.ViewMode.Abiruty:	{
					lvLabel.gameObject.SetActive(false);
					bottomIcon.gameObject.SetActive (  false );
				}break;
			case CardIcon20_00.ViewMode.Burst:		{
					lvLabel.gameObject.SetActive(false);
					bottomIcon.gameObject.SetActive (  false );
					skillIcons.SetActive (  false );
				}break;
			default: {
					lvLabel.gameObject.SetActive(false);
					bottomIcon.gameObject.SetActive (  false );
					skillIcons.SetActive (  false );
				}break;
			}
		}
	}
};
