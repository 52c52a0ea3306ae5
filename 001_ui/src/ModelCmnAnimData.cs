/*
 * Serialized motion tables for one model, indexed by ANIMATION_TYPE: motion numbers, motion names
 * and event motion names, plus a load path used to build motion asset paths. Lookups return -1 or
 * null for a type at or past sizeof_ANIMATION_TYPE, or one beyond the array length.
 */
using UnityEngine;

public class ModelCmnAnimData : MonoBehaviour
{
	public enum ANIMATION_TYPE
	{
		stand = 0,
		run,
		dash,
		brake,
		start_run,
		wait,
		free,
		step_in,
		step_back,
		damage1,
		damage2,
		damage3,
		damage4,
		down,
		down_loop,
		death,
		death_loop,
		revival,
		win,
		win_loop,
		charge,
		trance_entry,
		trance_break,
		trance_effect,

		sizeof_ANIMATION_TYPE,
		none,
	}

	[SerializeField]
	private int m_damage_anim_num = 0;
	[SerializeField]
	private int[] m_mot_idx;
	[SerializeField]
	private string[] m_mot;
	[SerializeField]
	private string[] m_ev;
	[SerializeField]
	private string m_load_path = string.Empty;

	public int DamageAnimNum => this.m_damage_anim_num;

	/// <summary>
	/// Reads a four-digit number that starts at index 4, or at index 7 when index 6 is "_". For
	/// example, "mot_0123" gives 123 and "mot_01_0005" gives 5. Names shorter than eight characters
	/// throw. A non-numeric part is logged, and TryParse leaves 0 as the returned value.
	/// </summary>
	public int GetMotionNum(string motion_name)
	{
		string mot_num1 = motion_name.Substring(4, 3);
		string mot_num2 = motion_name.Substring(4, 4);

		int proc = 9999;

		if (mot_num1[2] == '_')
		{
			mot_num2 = motion_name.Substring(7, 4);
		}

		if(!int.TryParse(mot_num2, out proc))
		{
			Debug.LogError("ModelCmnAnimData.GetMotionNum() : Invalid motion name - " + motion_name);
		}

		return proc;
	}

	public int GetMotionNum(ANIMATION_TYPE type)
	{
		if (ANIMATION_TYPE.sizeof_ANIMATION_TYPE <= type) { return -1; }
		if (this.m_mot_idx.Length <= (int)type) { return -1; }

		return this.m_mot_idx[(int)type];
	}

	public string GetMotionName(ANIMATION_TYPE type)
	{
		if (ANIMATION_TYPE.sizeof_ANIMATION_TYPE <= type) { return null; }
		if (this.m_mot.Length <= (int)type) { return null; }

		return this.m_mot[(int)type];
	}

	public string GetEventMotionName(ANIMATION_TYPE type)
	{
		if (ANIMATION_TYPE.sizeof_ANIMATION_TYPE <= type) { return null; }
		if (this.m_ev.Length <= (int)type) { return null; }

		return this.m_ev[(int)type];
	}

	public string GetMotionPath(string motion_name)
	{
		// For example, load path "a/" and name "run" give "a/run.anim"; no separator is inserted
		// between the parts.
		return this.m_load_path + motion_name + ".anim";
	}

	public string GetMotionPath(ANIMATION_TYPE type)
	{
		return this.GetMotionPath(this.GetMotionName(type));
	}
}
