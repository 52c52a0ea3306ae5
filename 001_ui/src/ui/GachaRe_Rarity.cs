/*
 * Shows the rarity icon of a pulled card or buddy and spawns a rarity effect for higher grades.
 * set picks one of two icon sprites, with LEGEND using the second, and builds the sprite name from
 * the rarity value and limit count. playFX loads an effect asynchronously, and a request counter
 * lets deleteFX discard effects that finish loading after being cancelled.
 */
using UnityEngine;

namespace ui {
namespace gacha {

// new gacha 演出時のレアリティ
public class GachaRe_Rarity : TMonoBehaviourSingleton<GachaRe_Rarity>
{
	[SerializeField]
	private UISprite[] m_icons = new UISprite[2];
	private RARITY m_rarity;
	private int m_limit_count;
	private Animation m_anim;
	private AnimationState m_anim_state;
	private GameObject m_fx;
	/// <summary>
	/// Bumped by every deleteFX; an async load keeps its effect only while the counter still
	/// matches the value taken at request time.
	/// </summary>
	private int m_fx_req;

	private static readonly string ICON_NAME_FMT = "Rarity_{0:d2}";
	private static readonly string LIMIT_ICON_NAME_FMT = "Rarity_{0:d2}_{1:d2}";
	private static readonly string ANIM_IN_NAME = "GachaRe_Rarity_In_00";
	private static readonly string ANIM_OUT_NAME = "GachaRe_Rarity_Out_00";
	private static readonly string[] ICON_FX_NAMES = new string[]
	{
		"ef_Cmn_RarerityRare{0:d2}",
		"ef_Cmn_RareritySuper{0:d2}",
		"ef_Cmn_RarerityUltra{0:d2}",
		"ef_Cmn_RarerityMillion{0:d2}",
		"ef_Cmn_RarerityMMillion{0:d2}",
		"ef_Cmn_RarerityLegend{0:d2}"
	};

	protected override void Awake()
	{
		base.Awake();
		m_anim = GetComponent<Animation>();
	}

	public void clear()
	{
		for (int i = 0; i < m_icons.Length; i++)
		{
			m_icons[i].enabled = false;
		}
		m_rarity = RARITY.NULL;
		m_limit_count = 0;
		m_anim_state = null;
		deleteFX();
	}

	public void set(RARITY rarity, int limit_count)
	{
		clear();
		UISprite icon = null;
		m_rarity = rarity;
		m_limit_count = limit_count;
		switch (m_rarity)
		{
		case RARITY.NORMAL:
		case RARITY.HIGHNORMAL:
		case RARITY.RARE:
		case RARITY.SUPERRARE:
		case RARITY.ULTRARARE:
		case RARITY.MILLIONRARE:
		case RARITY.EXRARE:
			icon = m_icons[0];
			break;
		case RARITY.LEGEND:
			icon = m_icons[1];
			break;
		// Any other value, NULL included, logs an error and leaves every icon hidden; results that
		// are neither card nor buddy end here.
		default:
			Dbg.LogError("GachaRe_Rarity::set: err! rarity=" + m_rarity + " limit_count=" + m_limit_count);
			return;
		}
		icon.enabled = true;
		// With no limit count the short name is used, so a rarity value of 5 gives Rarity_05, and
		// a limit count of 2 gives Rarity_05_02.
		if (m_limit_count <= 0)
		{
			icon.spriteName = string.Format(ICON_NAME_FMT, (int)m_rarity);
		}
		else
		{
			icon.spriteName = string.Format(LIMIT_ICON_NAME_FMT, (int)m_rarity, m_limit_count);
		}
	}

	public void set(GachaResult.ResultData result)
	{
		if (result.isCard())
		{
			set((RARITY)result.card_csv.rarity, result.card_csv.limit_count);
		}
		else if (result.isBuddy())
		{
			set((RARITY)result.buddy_csv.rarity, result.buddy_csv.limit_count);
		}
		else
		{
			set(RARITY.NULL, 0);
		}
	}

	public void inout(bool is_in, bool is_force = false)
	{
		string animName = (!is_in) ? ANIM_OUT_NAME : ANIM_IN_NAME;
		m_anim.Stop();
		m_anim.Play(animName);
		m_anim_state = m_anim[animName];
		if (is_force)
		{
			m_anim_state.time = m_anim_state.length;
		}
	}

	public void playFX()
	{
		deleteFX();
		// Only values above 2 get an effect, and the table starts at 3: a rarity value of 3 takes
		// the first name and 8 takes the sixth.
		if (2 < (int)m_rarity)
		{
			string pathName = ICON_FX_NAMES[(int)m_rarity - 3];
			EffectMgr instance = TSingleton<EffectMgr>.instance;
			int req = m_fx_req;
			instance.create2DAsync(string.Format(pathName, m_limit_count), Global.ANCHOR.T, Global.LAYER.N_FX, 0f, delegate(GameObject go)
			{
				if (req != m_fx_req)
				{
					Object.Destroy(go);
					return;
				}
				m_fx = go;
			});
		}
	}

	public void deleteFX()
	{
		m_fx_req++;
		Object.Destroy(m_fx);
		m_fx = null;
	}

	public bool isAnim()
	{
		return m_anim.isPlaying && true;
	}
}
}
}
