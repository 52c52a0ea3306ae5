/*
 * Shows the gacha's overall odds message and one button for each lineup. setMessage starts a
 * coroutine that waits for the message list to become active, then sets the title and text. The
 * text is the server message, or a fallback that names each lineup and its select_num. Pressing a
 * lineup button closes this window and opens a GachaUnitRatioWindow at that index. That window is
 * loaded the first time, then reused, and it reopens this window through its close_callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチャ排出率ウィンドウ.
/// </summary>
public class GachaUnitRatioWindow02 : ui.cmn.CmnWindowBase
{
	#region SerializeField
	[SerializeField] protected UILabel	m_window_title_lbl				= null;		//!< ウィンドウタイトル

	[SerializeField] GachaUnitRatioMessageList	message_list			= null;
	#endregion


	public event Action close_callback;

	protected override void DoNotifyBack() { OnCloseButton();}


	/// <summary>
	/// Cached after the first successful async load so later presses skip the load.
	/// </summary>
	GachaUnitRatioWindow unitRatioWindow;	//!< ガチャ排出率ウィンドウ

	public void setMessage()
	{
		StartCoroutine(OnSetMessage());
	}

	IEnumerator OnSetMessage(){
		while (!message_list.gameObject.activeInHierarchy) yield return true;
		

		GachaMgr gacha_mgr = ServiceLocator<GachaMgr>.instance;
		if(gacha_mgr==null) yield break;

		proto.GachaInfo gacha_info = gacha_mgr.SelectedGachaInfo;
		if(gacha_info==null) yield break;

		proto.GachaOddsShowReceiveData oddData = gacha_mgr.EpisodeGachaInfo;
		if(oddData==null) yield break;
		
		{
			// ウィンドウタイトルの文字列設定
			int stepup_count = gacha_info.stepup_count;
			string titleText = string.Empty;
			bool is_last_step = (gacha_info.is_last_step==1)?true:false;

			if(stepup_count>0){
				titleText = StrTable.format(StrTable.MAIN_ID.GACHA, 100, (is_last_step)?2:1, stepup_count);
			}
			titleText += StrTable.format(StrTable.MAIN_ID.GACHA, 100);
			m_window_title_lbl.text = titleText;
		}
	

		// Clearing first means repeated calls rebuild the list instead of appending to it.
		message_list.clearMessage();
		// 説明文言
		string msg = StrTable.convTag(oddData.odds_msg);
		// The fallback is the same as in GachaUnitRatioWindow, plus one line per lineup built from
		// its name and select_num.
		if(msg==null || msg.Length<=0)
		{
			string gacha_name = gacha_info.gacha_name;
			int stepup_count = gacha_info.stepup_count;
			bool is_last_step = (gacha_info.is_last_step==1)?true:false;

			msg = string.Empty;
			msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 0, gacha_name);
			for(int i=0;i < oddData.lineup_infos.Length;i++){
				string lineup_name = oddData.lineup_infos[i].lineup_name;
				int select_num = oddData.lineup_infos[i].select_num;
				msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 2, lineup_name, select_num);
			}
			if(stepup_count>0){
				msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, (is_last_step)?4:3, stepup_count);
				msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 5);
			}
			msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 1);
			msg += StrTable.format(StrTable.MAIN_ID.GACHA, 110, 6, gacha_name);

		}

		{
			message_list.setMessage( msg);
			for(int i=0;i<oddData.lineup_infos.Length;i++){ 
				// The int the message list passes back is forwarded unchanged as the lineup index
				// for the detail window.
				message_list.addButton( oddData.lineup_infos[i].lineup_name, ( int a)=>{ 
					//　ラインナップが押されたらラインナップごとの排出率ウィンドウを開く 
					onOpenRatioWindow( a);
				});
			}
		}

		message_list.updateMessageItem();
	}

	private void onOpenRatioWindow(int a)
	{
		int idx = a;
		Close();
		if ( unitRatioWindow == null) {
			// The wall is removed inside the load callback before any early return, so a failed
			// load still clears it.
			TSingleton<ScreenEffectMgr>.instance.createWall();
			UIMgr.create2DAsync( "Gacha_WindowPercentage03", Global.ANCHOR.C, Global.LAYER.N, delegate( GameObject asset) {
				TSingleton<ScreenEffectMgr>.instance.clearCreateWall();

				if ( asset == null) {
					return;
				}

				unitRatioWindow = asset.GetComponent< GachaUnitRatioWindow>();
				if ( unitRatioWindow == null) {
					// Without the component the asset is destroyed and the cache stays null, so
					// the next press tries the load again.
					Destroy( asset);
					return;
				}
				unitRatioWindow.open( idx);
				// GachaUnitRatioWindow clears close_callback after firing it, so adding Open here
				// on every press does not pile up handlers once the window has closed.
				unitRatioWindow.close_callback += Open;
			}, this);
		} else {
			unitRatioWindow.open( idx);
			unitRatioWindow.close_callback += Open;
		}
	}

	void OnCloseButton()
	{
		Close();
		
		if (close_callback != null)
		{
			close_callback();
			// Cleared after firing so a handler from an earlier caller does not run again on a
			// later close.
			close_callback = null;
		}
	}
}
