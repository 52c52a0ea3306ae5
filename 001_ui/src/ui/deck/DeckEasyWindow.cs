/*
 * Deck shortcut window offering three recommend auto-edits, for main, support and sphere decks,
 * and a deck copy command. Each recommend handler closes this window first. It then opens the
 * auto-edit window for its deck kind on Deck when the current scene is SCENE_DECK, and on DeckSl
 * in any other scene. The copy command always goes to Deck. DoInitialize sets only the labels that
 * are assigned.
 */
using System;

using UnityEngine;

using ui.cmn;

namespace ui.deck
{
	/// <summary>
	/// 簡便デ`キ安定_ウィンドウ
	/// </summary>
	public class DeckEasyWindow : CmnWindowBase
	{
		/// <summary>
		/// Serializable so each group's button and labels can be assigned in the inspector.
		/// </summary>
		[Serializable]
		private struct BUTTON_GROUP
		{
			public GameObject	btn;
			public UILabel	name_lbl;
			public UILabel	explan_lbl;
		}
		[SerializeField] private BUTTON_GROUP	m_recommend_btngrp;
		[SerializeField] private BUTTON_GROUP	m_deckcopy_btngrp;

		//--------------------------------------------------------------------------
		// method.
		//--------------------------------------------------------------------------
		//////////////////////////////////////////////////////////////////////
		// event function
		//////////////////////////////////////////////////////////////////////
		// 氅U刀啻氅Uりぃ氅Ug扭饩W供.
		private void onClickCancel()
		{
			Close();
		}
		// r点でのに化は一切ないので.Close()を呼んでウィンドウを]じる丹蓼摔Utopにし.
		// その後に化更t浃护皮い.

		// 推荐配置メイン更Tをする
		private void onClickRecommendMain()
		{
			// This window closes before the auto-edit window opens, so it does not stay on top of
			// it.
			Close();

			// Any scene other than SCENE_DECK falls through to DeckSl, so those scenes must
			// provide a DeckSl instance.
			scene.SCENE_ID nsid = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID;
			switch (nsid)
			{
				case scene.SCENE_ID.SCENE_DECK:
					// 再描画
					TSceneBaseBehaviourSingleton<Deck>.instance.OpenDeckAutoEditWindow(DeckUtility.DECK_KIND.MAIN );
					break;
				default:
					// 再描画
					TSceneBaseBehaviourSingleton<DeckSl>.instance.OpenDeckAutoEditWindow(DeckUtility.DECK_KIND.MAIN );
					break;
			}
		}
		// 推荐配置サポ`ト更Tをする
		private void onClickRecommendSupport()
		{
			Close();

			scene.SCENE_ID nsid = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID;
			switch (nsid)
			{
				case scene.SCENE_ID.SCENE_DECK:
					// 再描画T螭longように
					TSceneBaseBehaviourSingleton<Deck>.instance.OpenDeckAutoEditWindow(DeckUtility.DECK_KIND.SUPPORT);
					break;
				default:
					// 再描画T螭longように
					TSceneBaseBehaviourSingleton<DeckSl>.instance.OpenDeckAutoEditWindow(DeckUtility.DECK_KIND.SUPPORT);
					break;
			}
		}
		// 推荐配置スフィ`ア更Tをする
		private void onClickRecommendSphere()
		{
			Close();

			scene.SCENE_ID nsid = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID;
			switch (nsid)
			{
				case scene.SCENE_ID.SCENE_DECK:
					// 再描画
					TSceneBaseBehaviourSingleton<Deck>.instance.OpenDeckAutoEditWindow(DeckUtility.DECK_KIND.SPHERE);
					break;
				default:
					// 再描画
					TSceneBaseBehaviourSingleton<DeckSl>.instance.OpenDeckAutoEditWindow(DeckUtility.DECK_KIND.SPHERE);
					break;
			}
		}
		// デ`キコ`ピ`コマンド
		private void onClickDeckCopy()
		{
			Close();
			// Unlike the recommend handlers, this always uses Deck, whatever scene is current.
			TSceneBaseBehaviourSingleton<Deck>.instance.OnStartCopySelect();
		}

		// ------------------------------------------------------------------------------
		// origin CmnBoxUI
		// ------------------------------------------------------------------------------
		protected override bool DoInitialize ()
		{
			// The recommend group's name label is never set here, and unassigned labels are
			// skipped.
			if( m_recommend_btngrp.explan_lbl != null )
			{
				m_recommend_btngrp.explan_lbl.text = StrTable.getString( StrTable.MAIN_ID.DECK , 12 , 0 );
			}
			if( m_deckcopy_btngrp.explan_lbl != null )
			{
				m_deckcopy_btngrp.explan_lbl.text = StrTable.getString( StrTable.MAIN_ID.DECK , 12 , 2 );
			}
			if( m_deckcopy_btngrp.name_lbl != null )
			{
				m_deckcopy_btngrp.name_lbl.text = StrTable.getString( StrTable.MAIN_ID.DECK , 12 , 3 );
			}

			return( true );
		}
	}
}
