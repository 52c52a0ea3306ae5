/*
 * Back button for character select: plays the cancel sound, then calls OnBack on the scene's
 * IntroSlPl singleton.
 */
using UnityEngine;

#region CLASS

/// <summary>
/// キャラ選択：戻るボタン
/// </summary>
public class IntroSlPlBackBtn : UI_InOutObject
{
	void OnClick()
	{
		Sound.onShotSE(Sound.SE_ID.BUTTON_CANCEL00, Sound.DEFAULT_SE_VOL);

		IntroSlPl	i_sl_pl	= TSceneBaseBehaviourSingleton<IntroSlPl>.Instance;

		i_sl_pl.OnBack();
	}
}

#endregion // CLASS
