/*
 * Binds a script variable to an NGUI UILabel so story scripts can create a label with a loaded
 * font and set its text directly, from the string table or from a format string. Scripts can also
 * limit its line width and line count. setGameObject looks up the UILabel and isValid requires it,
 * so most commands fail until a label is bound. getValue adds line-count and scaled-width queries.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptorVariableLabel : ScriptorVariableGameObject
{
	private UILabel m_lbl;

	public ScriptorVariableLabel(GameObject obj = null, bool independence = false)
		: base()
	{
		setGameObject(obj);
		m_independence = independence;
	}

	/// <summary>
	/// Prefix for the font asset path in Create.
	/// </summary>
	static readonly string FONT_DIRECTORY_PATH = "03_UI_Assets/Font/";

	public override bool isValid()
	{
		return base.isValid() && m_lbl != null;
	}

	public override TYPE getType()
	{
		return TYPE.LABEL;
	}

	public override void setGameObject(GameObject obj)
	{
		m_lbl = null;

		if(obj != null) {
			m_lbl = obj.GetComponent<UILabel>();
		}

		base.setGameObject(obj);
	}

	public bool setText(string text)
	{
		if(!isValid()) {
			return false;
		}

		m_lbl.text = text;

		return true;
	}

	public override ScriptorVariableBase getValue(string name)
	{
		if(name.CompareTo("line_count")==0)
		{
			if(!isValid()){
				return null;
			}

			// Counts the newline-separated pieces of the processed text: "a\nb" gives 2, and empty
			// text gives 1.
			string text = m_lbl.processedText;
			string[] lines = text.Split(new char[]{'\n'});

			return new ScriptorVariableInt(lines!=null ? lines.Length : 0);
		}
		else if(name.CompareTo("text_width")==0)
		{
			// Unlike line_count, an unbound label reports 0 instead of null.
			if(!isValid()){
				return new ScriptorVariableFloat(0.0f);
			}

			Vector3 size = m_lbl.localSize;
			Vector3 scale = m_lbl.transform.localScale;

			// Width scaled by the label's own scale: a localSize.x of 200 at scale 0.5 gives 100.
			return new ScriptorVariableFloat(size.x * scale.x);
		}

		return base.getValue(name);
	}

	public override bool execCommand(ScriptorBase sb, string cmd)
	{
		if(cmd.CompareTo("Create")==0)
		{
			ScriptorVariableString fontName = sb.popScriptValue<ScriptorVariableString>();

			if(fontName == null) {
				return false;
			}

			// The font loads asynchronously and Create returns true at once. The callback builds a
			// new GameObject with a UILabel and binds it so that m_lbl is set. Only then is the
			// font assigned from the loaded object's UIFont.
			create2DObject(fontName.getString(), FONT_DIRECTORY_PATH + fontName.getString(), delegate(GameObject obj) {
				onCreateObject();

				if(obj == null) {
					return ;
				}

				var new_obj = new GameObject();
				new_obj.AddComponent<UILabel>();

				setGameObject(new_obj);
				m_independence = true;

				m_lbl.font = obj.GetComponent<UIFont>();
			}, AssetBundleDef.RESOURCE_TYPE.Font);

			return true;
		}
		else if(cmd.CompareTo("Set")==0)
		{
			if(!isValid()) {
				return false;
			}


			// Any value type is accepted and set as text through getString.
			ScriptorVariableBase text = sb.popScriptValue();

			if(text == null) {
				return false;
			}

			return setText(text.getString());
			
		}else if(cmd.CompareTo("Table")==0)
		{
			if(!isValid()) {
				return false;
			}
			
			ScriptorVariableNumber data_id = sb.popScriptValue<ScriptorVariableNumber>();
			
			ScriptorVariableNumber chara_id = sb.popScriptValue<ScriptorVariableNumber>();

			ScriptorVariableNumber tag = sb.popScriptValue<ScriptorVariableNumber>();
			
			if(data_id == null || chara_id == null || tag == null){
				return false;
			}

			List<object> param_list = new List<object>();

			// Every remaining value is popped until popScriptValue returns null. Integers are
			// passed as long, floating values as double and anything else as its string, so
			// numeric format specifiers apply.
			while(true) {
				ScriptorVariableBase param = sb.popScriptValue();
				
				if(param == null) {
					break;
				}

				if(param.getType()==TYPE.INT || param.getType()==TYPE.LONG) {
					param_list.Add(((ScriptorVariableNumber)param).getLong());
				}else if(param.getType()==TYPE.FLOAT || param.getType()==TYPE.DOUBLE) {
					param_list.Add(((ScriptorVariableNumber)param).getDouble());
				}else {
					param_list.Add(param.getString());
				}
			}

			return setText(StrTable.format(data_id.getInt(), chara_id.getInt(), tag.getInt(), param_list.ToArray()));
			
		}else if(cmd.CompareTo("Fmt")==0)
		{
			if(!isValid()) {
				return false;
			}
			
			ScriptorVariableString fmt = sb.popScriptValue<ScriptorVariableString>();
			
			if(fmt == null){
				return false;
			}

			List<object> param_list = new List<object>();
			
			while(true) {
				ScriptorVariableBase param = sb.popScriptValue();
				
				if(param == null) {
					break;
				}
				
				if(param.getType()==TYPE.INT || param.getType()==TYPE.LONG) {
					param_list.Add(((ScriptorVariableNumber)param).getLong());
				}else if(param.getType()==TYPE.FLOAT || param.getType()==TYPE.DOUBLE) {
					param_list.Add(((ScriptorVariableNumber)param).getDouble());
				}else {
					param_list.Add(param.getString());
				}
			}
			
			// string.Format throws FormatException if the format names an index past the collected
			// values, e.g. "{2}" with two values.
			return setText(string.Format(fmt.getString(), param_list.ToArray()));
		}
		else if(cmd.CompareTo("SetLineWidth")==0)
		{
			if(!isValid()) {
				return false;
			}

			ScriptorVariableInt pWidth = sb.popScriptValue<ScriptorVariableInt>();

			if(pWidth == null) {
				return false;
			}

			m_lbl.maxLineWidth = pWidth.getInt();

			return true;
		}else if(cmd.CompareTo("SetMaxLineCount")==0)
		{
			if(!isValid()) {
				return false;
			}

			ScriptorVariableInt pCount = sb.popScriptValue<ScriptorVariableInt>();

			if(pCount == null) {
				return false;
			}

			m_lbl.maxLineCount = pCount.getInt();

			return true;
		}

		return base.execCommand(sb, cmd);
	}
}
