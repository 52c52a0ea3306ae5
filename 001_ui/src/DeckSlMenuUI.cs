/*
 * Holds the deck menu's UI parts: it plays the menu's in and out animations and remembers at close
 * whether the global status menu was open.
 */
using System;
using UnityEngine;
using proto;
using ui.card;
using ui.common;
using static Battle;

/// <summary>
/// 編成メニュー「UIパーツクラス」
/// </summary>
[Serializable]
public class DeckSlMenuUI {

	[SerializeField]            //メニューに付いているアニメーション
	private Animation menuAnimation;

	[SerializeField]
	public MultiImageChangeButton viewChangeButton;   //属性と職業の切り替えボタン

	private bool openMenuFlag;  //閉じる前にメニューが開いていたかのフラグ

	/// <summary>
	/// メニュー開く処理
	/// </summary>
	public void OpenMenuUI()
	{
		menuAnimation.Play( "Cmn_Std_In03_00" );

		if ( openMenuFlag && !TSceneBaseBehaviourSingleton<menu.Menu>.instance.getMenuStatus.isOpen )
			TSceneBaseBehaviourSingleton<menu.Menu>.instance.OpenStatus();
	}

	/// <summary>
	/// メニューを閉じる処理
	/// </summary>
	public void CloseMenuUI()
	{
		menuAnimation.Play( "Cmn_Std_Out03_00" );
		// Recorded only here, so before the first close the flag is false and OpenMenuUI does not
		// reopen the status menu.
		openMenuFlag = TSceneBaseBehaviourSingleton<menu.Menu>.instance.getMenuStatus.isOpen;
	}

}
