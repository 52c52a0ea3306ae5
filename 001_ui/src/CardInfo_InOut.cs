/*
 * Plays a card info panel's In or Out animation and picks a numbered variant when one exists.
 * Awake caches the clip names that contain "_In". ChangeInOutWithIndex stores the number that the
 * ChangeAnimation override reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardInfo_InOut : UI_InOut
{
	int m_in_out_no; 
	private	List<string>	m_animation_id_list	= new List<string>();	// In用の識別IDをキャッシュするリスト

	protected override void Awake()
	{
		base.Awake();

		// In用アニメーションのidを保持しておく
		if (this.animation == null)
		{
			return;
		}

		// Only clip names containing "_In" are cached as numbered variants.
		foreach (AnimationState state in this.animation)
		{
			if (state.name.Contains("_" + UI_InOut.ANIMATION.In.ToString()))
			{
				m_animation_id_list.Add(state.name);
			}
		}
	}

	// INしていい時だけ呼び出す.
	public void ChangeInOutWithIndex(UI_InOut.ANIMATION _anim, int in_out_no = 0, Action _endCallback = null)
	{
		this.m_in_out_no = in_out_no;
		ChangeInOut(_anim, _endCallback);
	}

	// InかOutかなので必要な情報をここで設定する
	protected override bool ChangeAnimation(UI_InOut.ANIMATION _set)
	{
		// Fails unless the default clip for _set is named and registered, even when a numbered
		// variant will be played.
		if (this.animation == null)
		{
			return false;
		}

		// 再生アニメーションが設定されていない
		if (m_animation_list[(int)_set] == string.Empty)
		{
			return false;
		}

		// アニメーションが登録されていない(レイヤーが高いなどの問題)
		if (!this.animation.GetClip(m_animation_list[(int)_set]))
		{	
			return false;
		}

		// 接尾番号付きのアニメがあればそちらを再生する.
		string idName = string.Format("CardInfo_Fade_{0}_{1:d2}", _set.ToString(), m_in_out_no);
		// For In with number 3 the name is CardInfo_Fade_In_03. Out names never contain "_In", so
		// Out always plays the default clip.
		if (m_animation_id_list.Contains(idName))
		{
			this.animation.Play(idName);
		}
		else
		{
			this.animation.Play(m_animation_list[(int)_set]);
		}
		this.m_update_action = null;

		// _set（タイプ別）で表示とかの処理
		switch (_set)
		{
		case UI_InOut.ANIMATION.In:
			ShowObject();
			break;
		case UI_InOut.ANIMATION.Out:
			// nop;
			break;
		}
		return true;
	}

	public void ChangeHide()
	{
		HideObject();
	}
}
