/*
 * Message window with a character portrait built from a body texture and an optional face texture.
 * setTalkData pulls the character, face and text from a talk record and calls setChr. The setChr
 * callback sets the message only after the portrait is ready. setChr remembers the last character
 * and face ids so it can skip or narrow reloads. m_is_chr_loading, exposed through isWait, tells
 * callers to wait while textures load.
 */
using System;
using UnityEngine;

namespace ui
{
    namespace cmn
    {
				public class CmnWindowNavi : ui.common.MessageWindowBase
				{
						[SerializeField]
						protected GameObject m_chr_obj = null;
						[SerializeField]
						protected UITexture m_chr_img = null;
						[SerializeField]
						protected UITexture m_face_img = null;

						protected bool m_is_chr_loading = false;

						protected int m_chr_id = -1;
						/// <summary>
						/// The initial -1 and -2 cannot match a shown id pair, since a shown chr_id
						/// is at least 0, so the first visible setChr always loads.
						/// </summary>
						protected int m_face_id = -2;

						public bool isChrLoading
						{
								get{
										return m_is_chr_loading && true;
								}
						}

						public void setTalkData(NPCEventMgr.TalkCsvData talk_data)
						{
								if(talk_data == null){
										return;
								}
								switch(talk_data.type){
								case NPCEventMgr.EVENT_TYPE.STORYBATTLE:
										// STORYBATTLE records hold the character id, face id and
										// message in param_list slots 0 to 2; other event types
										// are ignored.
										setChr((int)talk_data.param_list[0],  (int)talk_data.param_list[1], () => {
												setMsg((string)talk_data.param_list[2]);
										});
										break;
								default:
										break;
								}
						}

						public void setTalkData(tutorial.TutorialTextCsvData.TalkCsvData talk_data)
						{
								if(talk_data == null){
										return;
								}
								setChr(talk_data.chr_id, talk_data.face_id, () => {
										setMsg(talk_data.msg);
								});
						}

						public void setChr(int chr_id, int face_id, System.Action cb)
						{
								// A negative chr_id hides the portrait and calls back at once, but
								// leaves the remembered ids unchanged.
								bool is_view_chr = chr_id >= 0;
								m_chr_obj.SetActive(is_view_chr);
								if(is_view_chr)
								{
										// Same character and face: nothing is loaded and the
										// callback runs synchronously.
										if(chr_id == m_chr_id && face_id == m_face_id){
												m_is_chr_loading = false;
												if(cb != null){
														cb();
												}
												return;
										}
										bool is_char_refresh = false;
										if(chr_id == m_chr_id){
												is_char_refresh = true;
										}
										m_is_chr_loading = true;
										m_chr_id = chr_id;
										m_face_id = face_id;
										// New character: the body loads first, then the face if
										// the face id is positive; both textures are assigned
										// together in the inner callback so they appear at once.
										if(!is_char_refresh){
												TextureMgr.loadCharIconAsync(TextureMgr.ResourceIconSize.KNOB_L, TextureMgr.ResourceImageCategory.NONE, m_chr_id, 0, 0, (Texture2D chr_texture) => {
														if(m_face_id > 0){
																TextureMgr.loadCharIconAsync(TextureMgr.ResourceIconSize.KNOB_L, TextureMgr.ResourceImageCategory.NONE, m_chr_id, 0, m_face_id, (Texture2D face_texture) => {
																		m_chr_img.mainTexture = chr_texture;
																		m_face_img.mainTexture = face_texture;
																		m_chr_img.enabled= true;
																		m_face_img.enabled = true;
																		m_is_chr_loading = false;
																		if(cb != null){
																				cb();
																		}
																}, (MonoBehaviour)this);
														}else{
																m_chr_img.mainTexture = chr_texture;
																m_chr_img.enabled = true;
																m_face_img.enabled = false;
																m_is_chr_loading = false;
																if(cb != null){
																		cb();
																}
														}
												}, (MonoBehaviour)this);
										}else{
												// Same character, new face: only the face texture is
												// reloaded; a face id of 0 or less hides the face.
												if(m_face_id > 0){
														TextureMgr.loadCharIconAsync(TextureMgr.ResourceIconSize.KNOB_L, TextureMgr.ResourceImageCategory.NONE, m_chr_id, 0, m_face_id, (Texture2D face_texture) => {
																m_face_img.mainTexture = face_texture;
																m_face_img.enabled = true;
																m_is_chr_loading = false;
																if(cb != null){
																		cb();
																}
														}, (MonoBehaviour)this);
												}else{
														m_face_img.enabled = false;
														m_is_chr_loading = false;
														if(cb != null){
																cb();
														}
												}
										}
								} else {
										m_is_chr_loading = false;
										if(cb != null){
												cb();
										}
								}
						}

						public override bool isWait()
						{
								// The window keeps waiting while either the base window or a
								// portrait load is busy.
								return (base.isWait() || isChrLoading) && true;
						}

						protected override string getOpenAnimName()
						{
								return("Cmn_NaviWin_In_00");
						}
						protected override string getCloseAnimName()
						{
								return("Cmn_NaviWin_Out_00");
						}

						protected override void _init()
						{
								base._init();
								// Set after base._init so this value is the one left in place.
								m_is_autoclose = false;
						}
				}
		}
}
