/*
 * Shows a pulled card's GACHA comment in a window and slides it in or out with one of two clips.
 * Non-card results clear instead, and clear hides the window and drops the animation state, so
 * setAnimCurrentTime does nothing until inout runs again.
 */
using UnityEngine;

namespace ui {
namespace gacha {

// new gacha 演出時のコメント
public class GachaRe_Comment : TMonoBehaviourSingleton<GachaRe_Comment>
{
	[SerializeField]
	private UILabel m_lbl;
	[SerializeField]
	private GameObject window_base;
	private Animation m_anim;
	private AnimationState m_anim_state;

	private static readonly string ANIM_IN_NAME = "GachaRe_Comment_In_00";
	private static readonly string ANIM_OUT_NAME = "GachaRe_Comment_Out_00";

	protected override void Awake()
	{
		base.Awake();
		m_anim = GetComponent<Animation>();
	}

	public void clear()
	{
		m_lbl.text = string.Empty;
		m_anim_state = null;
		window_base.SetActive(false);
	}

	public void set(string str)
	{
		clear();
		window_base.SetActive(true);
		m_lbl.text = str;
	}

	public void set(GachaResult.ResultData result)
	{
		if (result.isCard())
		{
			set(result.card_csv.GetComment(CardCsvData.COMMENT_TYPE.GACHA));
		}
		else
		{
			clear();
		}
	}

	public void inout(bool is_in, bool is_force = false)
	{
		string animName = (!is_in) ? ANIM_OUT_NAME : ANIM_IN_NAME;
		m_anim.Stop();
		m_anim.Play(animName);
		// Kept so setAnimCurrentTime scrubs the clip that was started last.
		m_anim_state = m_anim[animName];
		if (is_force)
		{
			m_anim_state.time = m_anim_state.length;
		}
	}

	public void setAnimCurrentTime(float t)
	{
		if (m_anim_state == null)
		{
			return;
		}
		m_anim_state.time = t;
	}

	public bool isAnim()
	{
		return m_anim.isPlaying || false;
	}
}
}
}
