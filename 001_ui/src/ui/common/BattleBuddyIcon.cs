/*
 * Battle-screen buddy icon that fills itself from the current battle's member data and draws the
 * loaded texture through a TextureCutOff. setDataForBattle walks member type, buddy type, member
 * data, its arthur, the hands-data buddy slot and the deck's buddy battle data. Only when every
 * step is present and the info load leaves skill data does it return early; otherwise it clears
 * the data through _setData(null) and calls updateImage. _setData pairs the base buddy data with
 * the passive skill looked up from it, and _onLoadIcon applies only the texture that matches the
 * last requested icon path.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// バトル用バディで使用するアイコン.
/// </summary>
namespace ui.common
{
	/// <summary>
	/// バトル用カードで使用するアイコン.
	/// </summary>
	public class BattleBuddyIcon : BuddyImage {
		[SerializeField]
		private TextureCutOff m_tex_cutoff = null;
		
		/// <summary>
		/// Recorded as soon as the buddy slot is found, before the battle data and skill checks, so
		/// it keeps that value even when those later steps fail.
		/// </summary>
		private BATTLE5_BUDDY_TYPE	m_buddy_type;
			
		private SkillCsvData m_skill_data = null;		// バトルスキルデータ.
		public SkillCsvData skillData {
			get {return m_skill_data;}
		}
		private void Awake() {
			initialize(20);
		}
			
		/// <summary>
		/// データ解放.
		/// </summary>
		public override void release() {
			// Drops the info, buddy data and skill data references; nothing here touches the
			// loaded image.
			m_info = null;
			m_data = null;
			m_skill_data = null;
		}
		public void setDataForBattle( BATTLE5_MEMBER_TYPE member_type, BATTLE5_BUDDY_TYPE buddy_type ) {
			// メンバータイプはゆるい判定なので問題なし.
			if(member_type == BATTLE5_MEMBER_TYPE.NONE) {
				
			}else{
				if( buddy_type == BATTLE5_BUDDY_TYPE.NONE ) {
				}else{
					global::battle.MemberData member_data = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData( member_type );
					if(member_data == null) {
					}else{
						if(member_data.arthur == null) {
						}else{ 
							// バディスロットの取得.								
							global::battle.HandsData.BuddySlot slot_data = member_data.arthur.hands_data.getBuddySlot(buddy_type);
							if(slot_data == null) {
							}else{
								m_buddy_type = buddy_type;							
										
								global::battle.DeckData.BuddyBattleData buddy_battle_data = member_data.arthur.deck_data.getBuddyBattleData(buddy_type);
								if(buddy_battle_data == null) {	// 相性カードは通常カードデータは持ってない.
								}else{
										
									// バディ情報設定.
									if(!setDataFromBuddyInfo( buddy_battle_data.info )) {
									}else{
										if(skillData == null) {
										}else{
											// The success path skips the clearing and the
											// updateImage call below.
											return;
										}
									}
								}
							}
						}
					}
				}
			}
			// データ設定失敗.
			_setData(null);
			
			updateImage();
					
			return;
		}
			
		protected override bool _setDataFromID( int buddy_id ) {
			BuddyCsvData data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData( buddy_id );
			if(data == null) {
				_setData(null);
				return false;
			}
			_setData(data);
			return true;
		}
		/// <summary>
		/// Unlike the base, a null clears only m_data and m_skill_data.
		/// </summary>
		protected override void _setData(BuddyCsvData buddy_data) {
			if(buddy_data == null) {
				m_data = null;
				m_skill_data = null;
				return;
			}
			
			// 基本データ設定.
			base._setData(buddy_data);
			
			// バトル専用データ設定.
			m_skill_data = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData( m_data.GetPassiveSkillID() );
			WidgetChildColorChange colorChanger = GetComponent<WidgetChildColorChange>();
			if(colorChanger != null) {
				colorChanger.updateWidgetList(false, false);
			}
		}
		
		protected override void _onLoadIcon(Texture2D tex) {
			if(tex == null) {
				// ロード失敗.
				TextureCutOff tex_cutoff = m_tex_cutoff;
				if(tex_cutoff != null) {
					tex_cutoff.SetTexture(tex);
				}
				return;
			}
			// A load that finishes after a newer request is ignored: the texture name must equal
			// the file part of m_last_load_icon_path, e.g. the path "a/b/x" gives "x".
			if( tex.name == Path.GetFileName(m_last_load_icon_path) ) {
				TextureCutOff tex_cutoff = m_tex_cutoff;
				if(tex_cutoff != null) {
					tex_cutoff.enabled = true;
					m_img.enabled = true;
					// 同じものだったら設定しない.
					if(tex_cutoff.MainTexture == null || tex.name != tex_cutoff.MainTexture.name) {
						tex_cutoff.SetTexture(tex);	
					}
				}
			}
		}
		
	}
}
