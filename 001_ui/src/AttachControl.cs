/*
 * Holds up to ten attached objects for one model, one slot per weaponNN member, and parents each
 * object to a named node of the model's node list. AddAttach picks the slot from the object's
 * name, reparents the object through SetAttach, and then sets its visibility through ChangeActive.
 * ChangeActive and ChangeAnimation later find the same slot again from a name. A ModelDraw must
 * exist among this object's children, or no attachment can be placed.
 */
using UnityEngine;

public class AttachControl : MonoBehaviour
{
	public enum ATTACH_TYPE
	{
		weapon00 = 0,
		weapon01,
		weapon02,
		weapon03,
		weapon04,
		weapon05,
		weapon06,
		weapon07,
		weapon08,
		weapon09,

		none,
	}

	/// <summary>
	/// There is one entry per weaponNN member, so none works both as the array length and as the
	/// "no slot" marker.
	/// </summary>
	private GameObject[] m_attachList = new GameObject[(int)ATTACH_TYPE.none];

	/// <summary>
	/// Returns false for a null object, or when no ModelDraw node list is found; in that case the
	/// object is destroyed. Visibility is applied last, after the object sits under its node.
	/// </summary>
	public bool AddAttach(string node_name, GameObject obj, bool is_active = true)
	{
		if (obj == null) { return false; }

		ATTACH_TYPE type = ConvertName2Type(obj.name);
		if (type == ATTACH_TYPE.none) { return false; }
		this.m_attachList[(int)type] = obj;

		if (!this.SetAttach(ref obj, node_name))
		{
			GameObject.Destroy(obj);
			return false;
		}

		this.ChangeActive(obj.name, is_active);

		return true;
	}

	/// <summary>
	/// Only clears the slot; the GameObject itself stays alive and stays parented.
	/// </summary>
	public void ReleaseAttach(ATTACH_TYPE type)
	{
		if (type < ATTACH_TYPE.none) { this.m_attachList[(int)type] = null; }
	}

	public GameObject GetAttach(ATTACH_TYPE type)
	{
		if (this.m_attachList != null && type < ATTACH_TYPE.none) { return this.m_attachList[(int)type]; }
		return null;
	}

	public bool ChangeActive(string name, bool is_active)
	{
		ATTACH_TYPE type = ConvertName2Type(name);
		if (type == ATTACH_TYPE.none) { return false; }
		GameObject attach = this.GetAttach(type);

		if (attach != null)
		{
			// The Animation is stopped only when an active object is being hidden; showing it, or
			// hiding an already hidden one, leaves the Animation alone.
			if ((is_active != attach.activeSelf) && (attach.GetComponent<Animation>() != null) && !is_active)
			{
				attach.GetComponent<Animation>().Stop();
			}
			attach.SetActive(is_active);
		}
		return true;
	}

	public bool ChangeAnimation(string name, string anim_name)
	{
		if (string.IsNullOrEmpty(anim_name)) { return false; }
		ATTACH_TYPE type = ConvertName2Type(name);
		if (type == ATTACH_TYPE.none) { return false; }
		GameObject attach = this.GetAttach(type);

		if (attach != null && attach.GetComponent<Animation>() != null && attach.GetComponent<Animation>().GetClip(anim_name) != null)
		{
			attach.GetComponent<Animation>().Play(anim_name);
		}

		return true;
	}

	/// <summary>
	/// Assigning transform.parent keeps the world transform, so local scale is saved first and
	/// restored afterwards. Position and rotation are reset so the object sits exactly on the node.
	/// An unknown node name falls back to this object's transform.
	/// </summary>
	private bool SetAttach(ref GameObject obj, string node_name)
	{
		ModelDraw draw = this.transform.GetComponentInChildren<ModelDraw>();
		var node_list = (draw) ? draw.model_nodelist : null;
		if (node_list == null) { return false; }

		Transform node = node_list.GetNodeTransform(node_name);
		if (node == null) { node = this.transform; }

		Vector3 scl = obj.transform.localScale;
		obj.transform.parent = node;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = scl;

		return true;
	}

	/// <summary>
	/// Returns the first member, checked from weapon00 upward, whose name occurs anywhere in the
	/// given name; for example, "sword_weapon03" gives weapon03. An empty name, or one that
	/// contains no member name, falls back to weapon00 rather than none.
	/// </summary>
	private ATTACH_TYPE ConvertName2Type(string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			for (int i = 0; i < (int)ATTACH_TYPE.none; ++i)
			{
				ATTACH_TYPE type = (ATTACH_TYPE)i;
				if (name.Contains(type.ToString()))
				{
					return type;
				}
			}
		}

		return ATTACH_TYPE.weapon00;
	}
}
