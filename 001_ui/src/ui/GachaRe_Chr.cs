/*
 * Shows the card image for the current gacha result, slides it in or out with one of two clips,
 * and plays the card's greeting voice. A caller passes a result to set, which either loads the
 * card icon or clears the image, then drives inout and may scrub the clip with setAnimCurrentTime.
 * clear also stops any voice, so a greeting never outlives its card.
 */
using UnityEngine;

namespace ui {
namespace gacha {

// new gacha 演出時のキャラ
public class GachaRe_Chr : TMonoBehaviourSingleton<GachaRe_Chr>
{
	[SerializeField]
	private UITexture m_img;
	private Animation m_anim;
	private AnimationState m_anim_state;

	private static readonly string ANIM_IN_NAME = "GachaRe_Chr_In_00";
	private static readonly string ANIM_OUT_NAME = "GachaRe_Chr_Out_00";

	protected override void Awake()
	{
		base.Awake();
		m_anim = GetComponent<Animation>();
	}

	public void clear()
	{
		m_img.mainTexture = null;
		m_anim_state = null;
		m_card_csvdata = null;
		m_img.gameObject.SetActive(false);
		stopVoice();
	}

	public void setVisible(bool is_visible)
	{
		gameObject.SetActive(is_visible);
	}

	public void set(CardCsvData csv)
	{
		clear();
		if (csv == null)
		{
			return;
		}
		m_img.gameObject.SetActive(true);
		m_card_csvdata = csv;
		// The texture arrives later through the callback, so the image object is active but empty
		// until then.
		TextureMgr.loadCardIconAsync(m_card_csvdata, 10, false, delegate(Texture2D tex)
		{
			m_img.mainTexture = tex;
		}, this);
	}

	/// <summary>
	/// In single play every card result is shown; in multi play only results flagged new are, so a
	/// repeated card there leaves the image cleared.
	/// </summary>
	public void set(GachaResult.ResultData result)
	{
		bool showChara = false;
		if (global::gacha.GachaDefs.isGachaPlaySingle())
		{
			showChara = true;
		}
		if (global::gacha.GachaDefs.isGachaPlayMulti() && result.is_new)
		{
			showChara = true;
		}
		if (result.isCard() && showChara)
		{
			set(result.card_csv);
		}
		else
		{
			clear();
		}
	}

	public void inout(bool is_in, bool is_force = false)
	{
		if (!base.gameObject.activeSelf)
		{
			setVisible(true);
		}
		string animName = (!is_in) ? ANIM_OUT_NAME : ANIM_IN_NAME;
		m_anim.Stop();
		m_anim.Play(animName);
		m_anim_state = m_anim[animName];
		// Forcing sets the time to the clip length, so the clip jumps straight to its last frame.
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

	public void playVoice()
	{
		// Any earlier voice is released first, so repeated calls never stack greetings.
		stopVoice();
		if (m_card_csvdata != null)
		{
			m_voice = Sound.onShotVoice(m_card_csvdata.GetVoiceID(CardCsvData.VOICE_TYPE.GREETING), 1f);
		}
	}

	public void stopVoice()
	{
		if (m_voice != null)
		{
			m_voice.release();
		}
		m_voice = null;
	}

	public bool isAnim()
	{
		return m_anim.isPlaying || false;
	}

	private CardCsvData m_card_csvdata;
	private SoundData2D m_voice;
}
}
}
