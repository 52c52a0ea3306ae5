/*
 * Shows a cut-in picture and voice taken from a play response, with in, out and loop clips. set
 * keeps only the first cut-in entry and loads its picture by id. When the response has none,
 * m_info stays null, isValid is false, and playAnim and playVoice do nothing. Callers can scrub
 * the running clip with setAnimCurrentTime or addAnimCurrentTime and poll isAnim and isPlayVoice.
 */
using UnityEngine;

namespace ui {
namespace gacha {

// new gacha 演出時のカットイン
public class GachaRe_CutIn : TMonoBehaviourSingleton<GachaRe_CutIn>
{
	public enum ANIM_TYPE
	{
		IN,
		OUT,
		LOOP
	}

	[SerializeField]
	private UITexture m_img;
	private Animation m_anim;
	private AnimationState m_anim_state;
	private proto.GachaCutinInfo m_info;
	private SoundData2D m_voice;

	/// <summary>
	/// The picture id fills the placeholder, so a pictid of 3 gives a path ending in Gacha_Cutin3.
	/// </summary>
	private static readonly string CUTIN_IMG_PATH = "05_Image_Assets/Gacha/Cutin/Gacha_Cutin{0}";
	private static readonly string ANIM_IN_NAME = "GachaRe_Img_In_00";
	private static readonly string ANIM_OUT_NAME = "GachaRe_Img_Out_00";
	private static readonly string ANIM_LOOP_NAME = "GachaRe_Img_Loop_00";

	protected override void Awake()
	{
		base.Awake();
		m_anim = GetComponent<Animation>();
	}

	public bool isValid()
	{
		return m_info != null && true;
	}

	public void clear()
	{
		m_img.mainTexture = null;
		m_anim_state = null;
		m_info = null;
		stopVoice();
	}

	public void setVisible(bool is_visible)
	{
		gameObject.SetActive(is_visible);
	}

	public void set(proto.GachaPlay2ReceiveData data)
	{
		clear();
		if (data.cutin == null)
		{
			return;
		}
		if (data.cutin.Length <= 0)
		{
			return;
		}
		// Only the first entry is used; any further cut-ins in the array are ignored.
		m_info = data.cutin[0];
		if (m_info == null)
		{
			return;
		}
		TextureMgr.loadAsync(string.Format(CUTIN_IMG_PATH, m_info.pictid), delegate(Texture2D tex)
		{
			m_img.mainTexture = tex;
		}, this);
	}

	public void playAnim(ANIM_TYPE type)
	{
		if (!isValid())
		{
			return;
		}
		if (!base.gameObject.activeSelf)
		{
			setVisible(true);
		}
		string animName = string.Empty;
		switch (type)
		{
		case ANIM_TYPE.IN:
			animName = ANIM_IN_NAME;
			break;
		case ANIM_TYPE.OUT:
			animName = ANIM_OUT_NAME;
			break;
		case ANIM_TYPE.LOOP:
			animName = ANIM_LOOP_NAME;
			break;
		}
		// Guards against a type outside the three cases, which leaves the name empty.
		if (string.IsNullOrEmpty(animName))
		{
			return;
		}
		m_anim.Stop();
		m_anim.Play(animName);
		m_anim_state = m_anim[animName];
	}

	public void setAnimCurrentTime(float t)
	{
		if (m_anim_state == null)
		{
			return;
		}
		m_anim_state.time = t;
	}

	public void addAnimCurrentTime(float d)
	{
		if (m_anim_state == null)
		{
			return;
		}
		// Adds to the current time, so a state at 1.2 with d of 0.5 moves to 1.7.
		setAnimCurrentTime(m_anim_state.time + d);
	}

	public void playVoice()
	{
		stopVoice();
		if (!isValid())
		{
			return;
		}
		m_voice = Sound.onShotVoice(m_info.voiceid, 1f);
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

	public bool isPlayVoice()
	{
		return m_voice != null && !m_voice.isEnd() && true;
	}
}
}
}
