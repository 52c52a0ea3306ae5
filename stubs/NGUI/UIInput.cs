// Stand-in for the UI kit's text input (NGUI UIInput); keeps the typed value (cut to maxChars) and shows it on its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
	}

	public UILabel label;
	public int maxChars = 0;
	public string defaultText = "";
	/// <summary>Key under which the value is kept between runs; empty for none.</summary>
	public string savedAs = "";
	public KeyboardType type = KeyboardType.Default;

	string mValue = "";
	bool mSelected = false;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (maxChars > 0 && value.Length > maxChars) value = value.Substring(0, maxChars);
			mValue = value;
			if (label != null) label.text = value;
		}
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	/// <summary>Whether the input has the keyboard focus.</summary>
	public bool selected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	public bool isSelected
	{
		get { return selected; }
		set { selected = value; }
	}

	// Without a label set, the input shows its text on the label among its children.
	void Awake() { if (label == null) label = GetComponentInChildren<UILabel>(); }

	void OnClick()
	{
		if (enabled) selected = true;
	}
}
