/*
 * Drives show and hide transitions on the GameObject's legacy Animation component, picking an "In"
 * clip and an "Out" clip by name. Awake fills m_animation_list, and ChangeInOut fires any pending
 * end callback, stores the new one and calls ChangeAnimation, which restarts playback and records
 * the state. An In transition activates the object at once, while an Out transition queues
 * HideObject in m_update_action for Update to run once nothing is playing. m_auto_visible turns
 * both visibility changes off.
 */
using UnityEngine;
using System;

public class UI_InOut : INSMonoBehaviour {

	// アニメーション状態.
	public enum ANIMATION {
		In = 0,
		Out,
		None,
	}


	// 終了時に実行する処理.
	protected Action m_update_action;
	// コールバック.
	protected Action m_end_callback;

	// アニメーション名.
	protected string[]		  m_animation_list = new string[(int)ANIMATION.None];
	// 自動でオプジェクトの表示/非表示を切り替える.
	protected bool			  m_auto_visible = true;
	// アニメーション状態.
	protected ANIMATION		  m_animation_stat = ANIMATION.None;

	
	// コンストラクタ.
	public UI_InOut()
	{
	}


	// アニメーション状態を取得.
	public ANIMATION animation_state
	{
		get { return m_animation_stat; }
	}
	public ANIMATION current_state { get { return m_animation_stat; } }


	// Awake.
	virtual protected void Awake()
	{
		// Animation名の決定.
		if (GetComponent<Animation>() != null)
		{
			for (ANIMATION anim = ANIMATION.In; anim < ANIMATION.None; anim++)
			{
				m_animation_list[(int)anim] = string.Empty;
				// The enum name is the search text and matching is by substring, so the first
				// state whose name contains "In" or "Out" is taken for that slot.
				foreach (AnimationState AS in GetComponent<Animation>())
				{
					// 見つかった.
					if (AS.name.Contains(anim.ToString()))
					{
						m_animation_list[(int)anim] = AS.name;
						break;
					}
				}
			}
		}
		m_update_action = null;
	}
	// Update.
	virtual protected void Update()
	{
		// アニメーションが終了していれば、指定のオブジェクト状態に戻す.
		if (m_update_action != null)
		{
			// isPlaying covers every clip on the component, not only the In/Out clip, so the
			// queued hide waits until all of them have stopped.
			if ((GetComponent<Animation>() == null) || (GetComponent<Animation>().isPlaying == false))
			{
				m_update_action();
				m_update_action = null;
			}
		}
		// アニメーションが終了していれば、コールバックの実行.
		if (m_end_callback != null)
		{
			if ((GetComponent<Animation>() == null) || (GetComponent<Animation>().isPlaying == false))
			{
				Action temp_cb = m_end_callback;
				m_end_callback = null;
				temp_cb();
			}
		}
	}


	// アニメーションの時間を取得.
	public float GetAnimTime(ANIMATION _Anim)
	{
		int Index = (int)_Anim;

		// 入力チェック.
		if (GetComponent<Animation>() == null) { return (0.0f); }
		if (m_animation_list[Index] == string.Empty) { return (0.0f); }

		AnimationClip AC = GetComponent<Animation>().GetClip(m_animation_list[Index]);
		float clip_length;
		if (AC != null)
		{
			clip_length = AC.length;
		}
		else
		{
			clip_length = 0.0f;
		}

		return (clip_length);
	}

	// 実行中かどうか.
	public bool IsPlaying()
	{
		if (GetComponent<Animation>() != null && GetComponent<Animation>().isPlaying == true)
		{
			return (true);
		}
		return (false);
	}

	// オブジェクト表示OnOffを切り替えるかどうか指定.
	public void SetAutoVisible(bool _Vis)
	{
		m_auto_visible = _Vis;
	}

	// 表示用のアニメーションを開始.
	public virtual bool ChangeInOut(ANIMATION _Anim, Action _Callback = null)
	{
		// コールバックの実行.
		if (m_end_callback != null)
		{
			// 実行したらナルを入れてしまう.
			Action temp_cb = m_end_callback;
			// A callback still pending from an earlier transition runs now, before it is replaced,
			// so interrupting a transition does not drop its callback.
			m_end_callback = null;
			temp_cb();
		}
		m_end_callback = _Callback;

		return (ChangeAnimation(_Anim));
	}

	// アニメーション変更.
	virtual protected bool ChangeAnimation(ANIMATION _Anim)
	{
		int Index = (int)_Anim;

		// 入力チェック.
		if (GetComponent<Animation>() == null) { return (false); }
		if (m_animation_list[Index] == string.Empty) { return (false); }
		if (GetComponent<Animation>().GetClip(m_animation_list[Index]) == null) { return (false); }

		// アニメーションを変更.
		GetComponent<Animation>().Stop();
		m_animation_stat = _Anim;
		GetComponent<Animation>().Play(m_animation_list[Index]);

		m_update_action = null;
		switch (_Anim)
		{
		case ANIMATION.In:
			ShowObject();
			break;
		case ANIMATION.Out:
			m_update_action = HideObject;
			break;
		}

		return (true);
	}

	// オブジェクト表示ON.
	protected void ShowObject()
	{
		if (!m_auto_visible)
		{
			return;
		}
		gameObject.SetActive(true);
	}
	// オブジェクト表示OFF.
	protected void HideObject()
	{
		if (!m_auto_visible)
		{
			return;
		}
		gameObject.SetActive(false);
	}
}

/// <summary>
/// UI_InOutobjectと同処理だけど、クリックされたら、呼び出し元に通知するように しました
/// </summary>
public class UI_InOutBtn:UI_InOutObject
{
    /// <summary>
    /// クリックされた時のコールバック
    /// </summary>
    public event Action click_callback;

    /// <summary>
    /// クリックされた時の処理
    /// </summary>
    void onClick()
    {
      if (click_callback!=null)
        {

        click_callback();
        }

    }
}
