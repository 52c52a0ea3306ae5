/*
 * Plays one clip of the GameObject's legacy Animation component and runs a one-shot callback when
 * playback ends. Awake resolves the clip name from m_name through Initialize; until that succeeds,
 * the other members do nothing or return null or false. Update polls each frame and fires the
 * stored callback once nothing is playing, while StopAnimation can fire it at once.
 */
using UnityEngine;
using System;

public class UI_Animation : INSMonoBehaviour {

	// 識別用の文字列.
	public string m_name;

	// Animation名.
	protected string m_anim_name;
	// コールバック.
	protected Action m_end_callback;


	// コンストラクタ.
	public UI_Animation()
	{
	}

	// Animationを取得.
	public AnimationState animation_state
	{
		get
		{
			// 入力の確認.
			if (GetComponent<Animation>() == null) { return null; }
			if (string.IsNullOrEmpty(m_anim_name)) { return null; }
			// GetClip returns a UnityEngine.Object, so comparing it with false uses Unity's
			// implicit bool conversion and rejects a missing or destroyed clip.
			if (GetComponent<Animation>().GetClip(m_anim_name) == false) { return null; }

			return (GetComponent<Animation>()[m_anim_name]);
		}
	}


	// Awake.
	virtual protected void Awake()
	{
		Initialize(m_name);
	}
	// Start.
	virtual protected void Start()
	{
	}
	// Update.
	virtual protected void Update()
	{
		// アニメーションが終了していれば、コールバックの実行.
		if (m_end_callback != null)
		{
			if ((GetComponent<Animation>() == null) || (GetComponent<Animation>().isPlaying == false))
			{
				// The field is cleared before the call, so a callback that calls PlayAnimation
				// with a new callback keeps that new one instead of having it wiped.
				Action temp_cb = m_end_callback;
				m_end_callback = null;
				temp_cb();
			}
		}
	}


	// 初期化.
	public bool Initialize(string anim_name)
	{
		// Animation名の決定.
		if (GetComponent<Animation>() != null && !string.IsNullOrEmpty(anim_name))
		{
			foreach (AnimationState AS in GetComponent<Animation>())
			{
				// 見つかった.
				if (AS.name.Contains(anim_name))
				{
					// Matching is by substring and the first state wins, so an anim_name of "Open"
					// would also pick a state named "WinOpen".
					m_anim_name = AS.name;
					return (true);
				}
			}
		}

		return (false);
	}

	// アニメーション開始(ついでにコールバック指定).
	public bool PlayAnimation(Action end_callback = null, float aTime = -1.0f)
	{
		// 入力の確認.
		if (GetComponent<Animation>() == null) { return (false); }
		if (string.IsNullOrEmpty(m_anim_name)) { return (false); }
		if (GetComponent<Animation>().GetClip(m_anim_name) == false) { return (false); }

		// 時間が指定されているなら、先に設定する.
		if (0.0f < aTime)
		{
			// A start time past the end is clamped, e.g. a 2.0 s clip with aTime 5.0 starts at
			// 2.0; the default -1 leaves the time unchanged.
			if (GetComponent<Animation>()[m_anim_name].length <= aTime)
			{
				aTime = GetComponent<Animation>()[m_anim_name].length;
			}

			GetComponent<Animation>()[m_anim_name].time = aTime;
		}

		GetComponent<Animation>().Play(m_anim_name);
		// アニメーションを開始するなら、表示しておく.
		gameObject.SetActive(true);

		m_end_callback = end_callback;

		return (true);
	}

	// アニメーション終了.
	public void StopAnimation(bool doCallback = true)
	{
		// 入力の確認.
		if (GetComponent<Animation>() == null) { return; }
		if (string.IsNullOrEmpty(m_anim_name)) { return; }

		GetComponent<Animation>().Stop(m_anim_name);
		if (doCallback && m_end_callback != null)
		{
			// 実行したらナルを入れてしまう.
			Action temp_cb = m_end_callback;
			m_end_callback = null;
			temp_cb();
		}
	}

	// 再生中かどうか.
	public bool IsPlaying()
	{
		// 入力の確認.
		if (GetComponent<Animation>() == null) { return (false); }
		if (string.IsNullOrEmpty(m_anim_name)) { return (false); }

		return (GetComponent<Animation>().IsPlaying(m_anim_name));
	}
}
