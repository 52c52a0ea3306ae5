/*
 * Holds a result command and its child commands as a script variable. Every stored command is a
 * fresh copy made by cloneResultCmd, so changing the source objects afterwards does not change the
 * variable. Scripts read it through getValue with the names cmd, argsN and childN, and it is valid
 * only while a head command is present.
 */
using System;
using System.Collections.Generic;

using battle;

public class ScriptorVariableResultCmd : ScriptorVariableBase
{
	protected ResultCmd		m_res_cmd = null;															//! 自身のリザルトコマンド
	protected List<ResultCmd> m_res_cmd_child_list = new List<ResultCmd>();


	/// <summary>
	/// A null cmd leaves the variable invalid, so every getValue lookup returns null.
	/// </summary>
	public ScriptorVariableResultCmd(ResultCmd cmd)
	{
		m_res_cmd = null;
		m_res_cmd_child_list.Clear();

		if(cmd == null) return;
		m_res_cmd = cloneResultCmd(cmd);
	}

	/// <summary>
	/// Children are added only when cmd is non-null, and null entries are skipped by
	/// addResultCmdChild.
	/// </summary>
	public ScriptorVariableResultCmd(ResultCmd cmd, List<ResultCmd> cmd_list)
	{
		m_res_cmd = null;
		m_res_cmd_child_list.Clear();

		if(cmd == null) return;
		m_res_cmd = cloneResultCmd(cmd);

		for(int i=0; i<cmd_list.Count; i++) {
			addResultCmdChild(cmd_list[i]);
		}
	}
	/// <summary>
	/// The head comes from 先頭, and the children come from res_cmd_list starting at its second
	/// entry.
	/// </summary>
	public ScriptorVariableResultCmd(ResultCmdGroup res_cmd_group)
	{
		m_res_cmd = null;
		m_res_cmd_child_list.Clear();

		if(res_cmd_group == null) return;
		m_res_cmd = cloneResultCmd(res_cmd_group.先頭);

		for(int i=1; i<res_cmd_group.res_cmd_list.Count; i++) {
			addResultCmdChild(res_cmd_group.res_cmd_list[i]);
		}
	}

	/// <summary>
	/// Copies another variable by cloning its head and each of its children again.
	/// </summary>
	public ScriptorVariableResultCmd(ScriptorVariableResultCmd b)
	{
		m_res_cmd = null;
		m_res_cmd_child_list.Clear();

		if(b == null || b.getResultCmd() == null) return;

		var res_child_list = b.getResultCmdChild();
		m_res_cmd = cloneResultCmd(b.getResultCmd());
		for(int i=0; i<res_child_list.Count; i++) {
			addResultCmdChild(res_child_list[i]);
		}
	}

	override public bool isValid()
	{
		return (m_res_cmd != null) && true;
	}

	override public TYPE getType()
	{
		return TYPE.RESULTCMD;
	}

	public ResultCmd getResultCmd()
	{
		return m_res_cmd;
	}
	public List<ResultCmd> getResultCmdChild()
	{
		return m_res_cmd_child_list;
	}

	/// <summary>
	/// Names are matched by prefix, and the numeric suffix selects an index. For example, "args2"
	/// returns args[2] as a long and "child0" wraps the first child in a new variable with no
	/// children. An index out of range gives null.
	/// </summary>
	override public ScriptorVariableBase getValue(string name)
	{
		if (name.CompareTo("cmd") == 0)
		{
			if (!isValid()) return null;
			return new ScriptorVariableInt((int)m_res_cmd.cmd);
		}
		if (string.Compare(name, 0, "args", 0, "args".Length) == 0)
		{
			if (!isValid()) return null;
			int no = Global.parseInt(name.Substring("args".Length, name.Length - "args".Length));
			if(no < 0) return null;
			if(no >= m_res_cmd.args.Length) return null;
			return new ScriptorVariableLong(m_res_cmd.args[no]);
		}
		if (string.Compare(name, 0, "child", 0, "child".Length) == 0)
		{
			if (!isValid()) return null;
			int no = Global.parseInt(name.Substring("child".Length, name.Length - "child".Length));
			if(no < 0) return null;
			if(no >= m_res_cmd_child_list.Count) return null;
			return new ScriptorVariableResultCmd(m_res_cmd_child_list[no]);
		}

		return base.getValue(name);
	}

	public void addResultCmdChild(ResultCmd res_cmd)
	{
		if(res_cmd == null) return;

		m_res_cmd_child_list.Add(cloneResultCmd(res_cmd));
	}

	/// <summary>
	/// The args array is copied element by element, so the clone shares no array with its source.
	/// </summary>
	private ResultCmd cloneResultCmd(ResultCmd res_cmd)
	{
		ResultCmd res_cmd_tmp = new ResultCmd();
		res_cmd_tmp.cmd = res_cmd.cmd;
		res_cmd_tmp.args = new long[res_cmd.args.Length];
		for(int i=0; i<res_cmd.args.Length; i++) {
			res_cmd_tmp.args[i] = res_cmd.args[i];
		}
		return res_cmd_tmp;
	}
}
