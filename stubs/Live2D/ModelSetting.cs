// Stand-in for the Live2D sample's model settings reader (ModelSetting, ModelSettingJson): reads a .model.json with MiniJSON.
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads model settings from a .model.json parsed once with MiniJSON at construction, using an
/// empty dictionary when the asset is null or the text is not a JSON object. A missing key, a
/// missing group or an out-of-range index gives null, a count of 0 or a value of 0, while a
/// motion's fade times fall back to 1000 ms. Layout and camera copy each entry that is not null, a
/// string, an object or an array into the caller's dictionary as a float, and return false only
/// when that section is absent.
/// </summary>
public interface ModelSetting
{
	string getModelFile();
	string[] getTextureFiles();
	string getPhysicsFile();
	string getPoseFile();
	string[] getExpressionNames();
	string[] getExpressionFiles();
	bool getLayout(Dictionary<string, float> layout);
	bool getCameraSettings(Dictionary<string, float> camera);
	string getLipSyncSetting();
	int getInitParamNum();
	string getInitParamID(int n);
	float getInitParamValue(int n);
	int getInitPartsVisibleNum();
	string getInitPartsVisibleID(int n);
	float getInitPartsVisibleValue(int n);
	int getHitAreasNum();
	string getHitAreaID(int n);
	string getHitAreaName(int n);
	int getMotionNum(string group);
	string getMotionFile(string group, int n);
	string getMotionName(string group, int n);
	int getMotionFadeIn(string group, int n);
	int getMotionFadeOut(string group, int n);
	string getMotionMessage(string group, int n);
	string getMotionExpression(string group, int n);
	string getMotionJoint(string group, int n);
}

// Keys: "model", "textures", "physics", "pose", "expressions" [{name, file}], "layout" {..}, "camera" {..},
// "lip_sync", "init_param" / "init_parts_visible" [{id, value}], "hit_areas" [{name, id}],
// "motions" {group: [{file, name, fade_in, fade_out, message, expression, joint}]}.
public class ModelSettingJson : ModelSetting
{
	// Fade time used when a motion names none.
	private const int DEFAULT_FADE_MSEC = 1000;

	private readonly IDictionary m_json;

	public ModelSettingJson(UnityEngine.TextAsset json)
	{
		m_json = (MiniJSON.Json.Deserialize((json == null) ? null : json.text) as IDictionary) ?? new Dictionary<string, object>();
	}

	private static string str(IDictionary d, string key)
	{
		return (d == null || d[key] == null) ? null : d[key].ToString();
	}

	private IList list(string key)
	{
		return m_json[key] as IList;
	}

	private IDictionary item(string key, int n)
	{
		IList l = list(key);
		return (l == null || n < 0 || n >= l.Count) ? null : l[n] as IDictionary;
	}

	private IDictionary motion(string group, int n)
	{
		IDictionary motions = m_json["motions"] as IDictionary;
		IList l = (motions == null || group == null) ? null : motions[group] as IList;
		return (l == null || n < 0 || n >= l.Count) ? null : l[n] as IDictionary;
	}

	private static bool floats(IDictionary d, Dictionary<string, float> into)
	{
		if (d == null) return false;
		foreach (DictionaryEntry e in d)
		{
			if (e.Value != null && !(e.Value is string) && !(e.Value is IDictionary) && !(e.Value is IList)) into[e.Key.ToString()] = Convert.ToSingle(e.Value);
		}
		return true;
	}

	public string getModelFile() { return str(m_json, "model"); }
	public string getPhysicsFile() { return str(m_json, "physics"); }
	public string getPoseFile() { return str(m_json, "pose"); }
	public string getLipSyncSetting() { return str(m_json, "lip_sync"); }

	public string[] getTextureFiles()
	{
		IList l = list("textures");
		if (l == null) return null;
		string[] ret = new string[l.Count];
		for (int i = 0; i < l.Count; i++) ret[i] = (l[i] == null) ? null : l[i].ToString();
		return ret;
	}

	private string[] expressionField(string key)
	{
		IList l = list("expressions");
		if (l == null) return null;
		string[] ret = new string[l.Count];
		for (int i = 0; i < l.Count; i++) ret[i] = str(l[i] as IDictionary, key);
		return ret;
	}

	public string[] getExpressionNames() { return expressionField("name"); }
	public string[] getExpressionFiles() { return expressionField("file"); }

	public bool getLayout(Dictionary<string, float> layout) { return floats(m_json["layout"] as IDictionary, layout); }
	public bool getCameraSettings(Dictionary<string, float> camera) { return floats(m_json["camera"] as IDictionary, camera); }

	public int getInitParamNum() { IList l = list("init_param"); return (l == null) ? 0 : l.Count; }
	public string getInitParamID(int n) { return str(item("init_param", n), "id"); }
	public float getInitParamValue(int n) { IDictionary d = item("init_param", n); return (d == null || d["value"] == null) ? 0f : Convert.ToSingle(d["value"]); }

	public int getInitPartsVisibleNum() { IList l = list("init_parts_visible"); return (l == null) ? 0 : l.Count; }
	public string getInitPartsVisibleID(int n) { return str(item("init_parts_visible", n), "id"); }
	public float getInitPartsVisibleValue(int n) { IDictionary d = item("init_parts_visible", n); return (d == null || d["value"] == null) ? 0f : Convert.ToSingle(d["value"]); }

	public int getHitAreasNum() { IList l = list("hit_areas"); return (l == null) ? 0 : l.Count; }
	public string getHitAreaID(int n) { return str(item("hit_areas", n), "id"); }
	public string getHitAreaName(int n) { return str(item("hit_areas", n), "name"); }

	public int getMotionNum(string group)
	{
		IDictionary motions = m_json["motions"] as IDictionary;
		IList l = (motions == null || group == null) ? null : motions[group] as IList;
		return (l == null) ? 0 : l.Count;
	}

	public string getMotionFile(string group, int n) { return str(motion(group, n), "file"); }
	public string getMotionName(string group, int n) { return str(motion(group, n), "name"); }
	public string getMotionMessage(string group, int n) { return str(motion(group, n), "message"); }
	public string getMotionExpression(string group, int n) { return str(motion(group, n), "expression"); }
	public string getMotionJoint(string group, int n) { return str(motion(group, n), "joint"); }

	public int getMotionFadeIn(string group, int n)
	{
		IDictionary d = motion(group, n);
		return (d == null || d["fade_in"] == null) ? DEFAULT_FADE_MSEC : Convert.ToInt32(d["fade_in"]);
	}

	public int getMotionFadeOut(string group, int n)
	{
		IDictionary d = motion(group, n);
		return (d == null || d["fade_out"] == null) ? DEFAULT_FADE_MSEC : Convert.ToInt32(d["fade_out"]);
	}
}
