/*
 * Side buttons for the chosen character on the select screen. OnClickOK builds a confirm window on
 * first use and reuses it afterwards. Its left button closes it and confirms the choice on
 * IntroSlPl, while its right button only closes it. OnOpen fills the window's body with the
 * character's name and shows it. OnClickVoice plays a random voice line for the character, and
 * OnDestroy removes the window this button created.
 */
using ui.cmn;
using UnityEngine;

#region CLASSs

/// <summary>
/// キャラ選択：ボタン
/// </summary>
public class IntroSlPlSideBtn : UI_InOutObject
{
	#region VARIABLE

	ARTHUR_TYPE m_arthur_type;

	/// <summary>
	/// Created on the first OK click and kept for reuse; stays null until the async load yields a
	/// CmnWindow02.
	/// </summary>
	CmnWindow02 m_cmn_window02	= null;

	#endregion // VARIABLE


	#region UNITY_MONO

	protected override	void	OnDestroy()
	{
		base.OnDestroy();

		if(m_cmn_window02 != null)
		{
			Object.Destroy(m_cmn_window02.gameObject);

			m_cmn_window02	= null;
		}
	}

	#endregion // UNITY_MONO


	#region PUBLIC

	public void	SetArthur(ARTHUR_TYPE a_arthur_type)
	{
		m_arthur_type	= a_arthur_type;
	}

	#endregion // PUBLIC


	#region EVENT

	//決定ボタンの処理
	void OnClickOK()
	{
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, Sound.DEFAULT_SE_VOL);

		if(m_cmn_window02 == null)
		{
			// A wall covers input while the window loads; the callback clears it whether or not
			// the load succeeded.
			TSingleton<ScreenEffectMgr>.Instance.createWall();

			//過去にダウンロードしてあるならそこからインスタンス化する
			UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject a_obj)
			{
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

				if(a_obj == null)
				{
					return;
				}

				m_cmn_window02	= a_obj.GetComponent<CmnWindow02>();
				if(m_cmn_window02 == null)
				{
					Object.Destroy(a_obj);

					return;
				}

				m_cmn_window02.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));
				m_cmn_window02.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
				m_cmn_window02.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));

				m_cmn_window02.onLeftButtonFunc	+= () =>
				{
					m_cmn_window02.Close();

					IntroSlPl	i_sl_pl	= TSceneBaseBehaviourSingleton<IntroSlPl>.Instance;

					i_sl_pl.OnDecision();
				};
				m_cmn_window02.onRightButtonFunc	+= () =>
				{
					// 閉じるだけ
					m_cmn_window02.Close();
				};

				OnOpen();
			}, this);
		}
		else
		{
			OnOpen();
		}
	}

	void OnOpen()
	{
		m_cmn_window02.SetBodyText(StrTable.format(StrTable.MAIN_ID.INTRO, 40, 1, new object[] { StrTable.getString(StrTable.MAIN_ID.ARTHUR, Definitions.MAIN_STR_INDEX_ARTHUR_NAME, (int)m_arthur_type) }));

		m_cmn_window02.Open();
	}

	void OnClickVoice()
	{
		int	i_num	= UnityEngine.Random.Range(1, 7) * 10;	// 1 ～ 6の間で乱数

		// 対象ボイス
		int	i_voice_id	= 300000000 + i_num + (((int)m_arthur_type) * 10000);
		Sound.onShotVoice(i_voice_id, Sound.DEFAULT_VOICE_VOL);
	}

	#endregion // EVENT
}

#endregion // CLASS
