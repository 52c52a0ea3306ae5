/*
 * Runs a line-based command script: the text is split on spaces into a CSV grid, and update walks
 * it one line at a time, reading the command at column m_indent_count and handing it to
 * execCommand. execCommand tries function commands first, then variable declarations, then
 * commands on a named variable. Each command returns SUCCESS to keep going in the same pass,
 * SUSPENSION to stop until a later update, NONE when nothing recognised it, or a negative error.
 * Control flow (IF/ELSE, While, Jump, Insert) moves the same cursor and indent counter, while
 * Wait, Cache and asynchronous loads hold update back through state checked at its top. Call
 * setScript or loadCSV first, then start, then update every frame; end rewinds the cursor and
 * fires the end callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



/*---------------------------------------*/
//	基底スクリプター.
/*---------------------------------------*/
public class ScriptorBase
{
	/// <summary>
	/// Column separator for every setData, addData and insertData call, so each space-separated
	/// token of a line becomes one parameter column.
	/// </summary>
	private static readonly char SEPARATOR_CHAR = ' ';

	/// <summary>
	/// Receives the scriptor and whether a CSV loaded; onLoadCSV calls it once and then clears it,
	/// and loadCSV calls it with false straight away when it refuses a request.
	/// </summary>
	public delegate	void		LoadEndFunc(ScriptorBase self, bool success);									//! <読込完了コールバック関数.
	public delegate	void		EndFunc(ScriptorBase self);														//! <終了コールバック関数.
	/// <summary>
	/// Invoked by callSignalFunc when a script's Signal command, or host code, names or indexes a
	/// registered signal.
	/// </summary>
	public delegate	void		SignalFunc(ScriptorBase self);													//! <signal発行時のコールバック関数.

	/// <summary>
	/// Name-to-callback pair; AddSignalFunc keeps names unique within m_signal_list.
	/// </summary>
	public struct				SignalItem																		//! <シグナル情報.
	{
		public	string			name;																			//!< シグナル名.
		public	SignalFunc		func;																			//!< コールバック関数.
	};																											//!
	/// <summary>
	/// Name-to-variable pair; setValue keeps names unique, and removeValue and clearValueList
	/// release the value before dropping the entry.
	/// </summary>
	public struct				ValueItem																		//! <変数情報.
	{
		public	string			name;																			//!< 変数名.
		public	ScriptorVariableBase	val;																		//!< 値.
	};																											//!
	/// <summary>
	/// Bit values kept in m_flags: PLAY gates update, PAUSE makes it return early, and SKIP makes
	/// isWait report false and lets SUSPENSION results fall through.
	/// </summary>
	public enum					FLAG																			//! <フラグ.
	{
		PLAY				= 0x00000001,																		//!< スクリプトを再生状態.
		PAUSE				= 0x00000002,																		//!< スクリプトを停止状態.
		AUTODESTROY			= 0x00000004,																		//!< スクリプトの終わりで自身を破棄.
		SKIP				= 0x00000008,																		//!< スキップ中.
	};																											//!
	/// <summary>
	/// Command return codes; any negative value is an error. NONE means no handler recognised the
	/// command, and update logs it like an error and moves on.
	/// </summary>
	protected enum				RES																				//! <実行結果.
	{
		NONE				= 0,																				//!< なにもなし.
		SUCCESS				= 1,																				//!< 実行成功.
		SUSPENSION			= 2,																				//!< 一時停止.
	};																											//!

	/// <summary>
	/// Set to Time.realtimeSinceStartup by start.
	/// </summary>
	protected float				m_last_time;																	//!< 最後更新時間.

	protected string			m_name				= string.Empty;												//!< 名前.
	protected CSV				m_script			= new CSV();												//!< スクリプト.

	/// <summary>
	/// Named variables in insertion order; setValue appends, so replacing a name moves it to the
	/// end, which changes the numbering seen by getValue(int) and getValue&lt;T&gt;(int).
	/// </summary>
	protected List<ValueItem>	m_value_list		= new List<ValueItem>();									//!< 登録変数リスト.

	/// <summary>
	/// Set by end and cleared by start and clear; while it is true, update does nothing and end
	/// returns early.
	/// </summary>
	protected bool				m_is_end;																		//!< 終わっているか.
	protected bool				m_is_destroy;																	//!< 破棄か.
	protected uint				m_flags;																		//!< フラグ.

	/// <summary>
	/// Signals in registration order; a numeric Signal command indexes this list directly.
	/// </summary>
	protected List<SignalItem>	m_signal_list		= new List<SignalItem>();									//!< シグナルリスト.

	/// <summary>
	/// Values a Wait command is blocked on; update drops each one once it is valid and no longer
	/// reports isWait.
	/// </summary>
	protected List<ScriptorVariableBase>	m_wait_list			= new List<ScriptorVariableBase>();					//!< 待ち.
	/// <summary>
	/// Remaining time from a numeric Wait, reduced by each update's fdelta until it reaches zero or
	/// below.
	/// </summary>
	protected float				m_wait_time;																	//!< 待ち時間.

	/// <summary>
	/// Set by the Cache command and cleared by update once the FileLoader reports it is no longer
	/// loading.
	/// </summary>
	protected bool				m_wait_cache;																	//!< キャッシュ待ち.

	/// <summary>
	/// File names queued for loading: the head is requested and each load result removes it; while
	/// the queue is non-empty, update returns immediately.
	/// </summary>
	protected List<string>		m_wait_async_load_list = new List<string>();								//!< 非同期読込待ちリスト.

	protected LoadEndFunc		m_load_end_func;																//!< 読込終了コールバック.
	protected EndFunc			m_end_func;																		//!< 終了コールバック.

	/// <summary>
	/// Pending object creations counted by addWaitAsync and subWaitAsync; any positive value stops
	/// update before it runs commands.
	/// </summary>
	protected int				m_wait_async_count;																//!< 非同期待ちカウンタ.
	/// <summary>
	/// Column at which the command of the current line is read; '{' raises it and '}' lowers it, so
	/// lines inside a block are expected to begin with that many empty columns.
	/// </summary>
	protected int				m_indent_count;																	//!< インデント.
	/// <summary>
	/// Number of While loops entered and not yet closed by their brace; update only searches back
	/// for a While when this is positive.
	/// </summary>
	protected int				m_lerp_count;																	//!< ループカウント.




	// ========================================
	// property
	// ----------------------------------------
	public string				m_cs_name			{ get { return m_name;					} }		//!< [取得] 名前.
	public CSV					m_cs_script			{ get { return m_script;				} }		//!< [取得] スクリプト.

	public List<ValueItem>		m_cs_value_list		{ get { return m_value_list;			} }		//!< [取得] 変数リスト.

	// ========================================
	// public
	// ----------------------------------------
	/*---------------------------------------*/
	//! 解放.
	/*---------------------------------------*/
	public void			release()
	{
		// Same as clear, which also releases every registered variable.
		clear();
	}

	/*---------------------------------------*/
	//! 初期化.
	/*---------------------------------------*/
	public virtual void	clear()
	{
		// Fetched before the reset so that callbacks registered with this scriptor as owner in
		// loadAsync can be removed below.
		FileLoader			file_loader	= ServiceLocator<FileLoader>.GetService();

		m_name	= string.Empty;		

		m_script.clear();

		// Releases each variable before dropping it, rather than just emptying the list.
		this.clearValueList();

		m_is_end		= false;
		m_is_destroy	= false;
		m_flags			= 0;
		m_load_end_func	= null;
		m_end_func		= null;

		m_signal_list.Clear();

		m_wait_list.Clear();
		m_wait_time		= 0.0f;

		m_wait_cache	= false;

		m_wait_async_load_list.Clear();

		// The loader may be missing from the ServiceLocator, in which case there is nothing to
		// unregister.
		if(file_loader != null)
		{
			file_loader.removeCallback(this);
		}

		m_wait_async_count	= 0;
	}

	/*---------------------------------------*/
	//! 変数リストの初期化.
	/*---------------------------------------*/
	public void			clearValueList()
	{
		// Always removes index 0, so the list shrinks until it is empty; each value is released
		// before removal.
		while(m_value_list.Count > 0)
		{
			m_value_list[0].val.release();
			m_value_list.RemoveAt(0);
		}
	}

	/*---------------------------------------*/
	//! 名前.
	/*---------------------------------------*/
	public void			setName(string name)
	{
		m_name	= name;
	}

	/*---------------------------------------*/
	//! スクリプト.
	/*---------------------------------------*/
	public bool			setScript(string script)
	{
		// Replaces the whole script; the result of CSV.setData is passed back unchanged.
		if(m_script.setData(script, SEPARATOR_CHAR) == false)
		{
			return false;
		}
		return	true;
	}

	/*---------------------------------------*/
	//! スクリプト追加.
	/*---------------------------------------*/
	public bool			addScript(string script)
	{
		// Appends to the existing script rather than replacing it.
		if(m_script.addData(script, SEPARATOR_CHAR) == false)
		{
			return false;
		}
		return	true;
	}

	/*---------------------------------------*/
	//! CSV読込.
	/*---------------------------------------*/
	public bool			loadCSV(string name, LoadEndFunc loadend_func = null)
	{
		// An empty name, or a load already in progress, falls through to the failure path: the
		// callback gets false at once and nothing is queued.
		if( string.IsNullOrEmpty(name) )
		{
			
		}
		else if( this.isWaitAsyncLoad() == false )
		{
			// The callback is stored before the request, since the answer arrives through
			// onLoadCSV, which reads m_load_end_func.
			this.setLoadEndFunc(loadend_func);
			m_wait_async_load_list.Add(name);
			this.loadCSV();
			return	true;
		}

		if(loadend_func != null)
		{
			loadend_func(this, false);
		}
		return	false;
	}
	/*---------------------------------------*/
	//! CSV読込.
	/*---------------------------------------*/
	public bool			loadCSV(string[] name, LoadEndFunc loadend_func = null)
	{
		// The names are alternatives tried in order: onLoadCSV moves to the next one when a file
		// is missing or empty and stops at the first that has text. With {"a","b"}, a missing a
		// leads to b being requested, and if b loads, the callback gets true.
		if(name == null)
		{
			
		}
		else if(name.Length > 0  &&  this.isWaitAsyncLoad() == false)
		{
			this.setLoadEndFunc(loadend_func);
			m_wait_async_load_list.AddRange(name);
			this.loadCSV();
			return	true;
		}

		if(loadend_func != null)
		{
			loadend_func(this, false);
		}
		return	false;
	}

	/*---------------------------------------*/
	//! 開始.
	/*---------------------------------------*/
	public bool			start(bool immediate = false, EndFunc func = null)
	{
		// Calling start while already playing only replaces the end callback; the cursor and waits
		// are left as they are.
		if( this.isPlay() )
		{
			this.setEndFunc(func);
			return	true;
		}

		Dbg.LogScript(m_cs_name, "script start! immediate=" + immediate + " is_valid=" + this.isValid() + " real_time=" + Time.realtimeSinceStartup);

		// The cursor is not moved here; end is what rewinds it with resetPos, so a start after end
		// runs from the first line.
		m_is_end	= false;

		Global.setFlags(ref m_flags, (int)FLAG.PLAY,(int)FLAG.PLAY);

		this.setEndFunc(func);

		m_last_time	= Time.realtimeSinceStartup;
		m_wait_list.Clear();
		m_wait_time	= 0.0f;
		// The indent restarts at column 0, matching a run from the first line.
		m_indent_count	= 0;

		// immediate runs one pass now with zero elapsed time, so commands up to the first
		// suspension take effect within this call instead of on the next update.
		if(immediate == true)
		{
			this.update(0.0f);
		}

		return	true;
	}
	/*---------------------------------------*/
	//! 終了.
	/*---------------------------------------*/
	public void			end()
	{
		// The guard makes end idempotent, so the end callback fires once per run, including when
		// the End command calls end from inside update.
		if( this.isEnd() )
		{
			return;
		}

		Dbg.LogScript(m_cs_name, "script end! real_time=" + Time.realtimeSinceStartup);

		m_is_end	= true;

		Global.setFlags(ref m_flags, 0,(int)FLAG.PLAY);

		m_wait_list.Clear();
		m_wait_time	= 0.0f;
		m_indent_count	= 0;

		// Rewinding here leaves the script ready for another start; update sees isEnd right after
		// End and returns without advancing past the first line.
		m_script.resetPos();

		// The callback runs after the flags, waits, indent and cursor have been reset.
		if(m_end_func != null)
		{
			m_end_func(this);
		}
	}
	/*---------------------------------------*/
	//! 破棄.
	/*---------------------------------------*/
	public void			destroy(bool flag)
	{
		// Only records the flag; update stops running commands while it is set, and nothing here
		// frees the scriptor.
		m_is_destroy	= flag;
	}

	/*---------------------------------------*/
	//! 更新.
	/*---------------------------------------*/
	public virtual void	update(float fdelta)
	{
		// The checks run in a fixed order, and an outstanding CSV or Insert load comes first, so
		// nothing runs while the script text may still change.
		if( isWaitAsyncLoad() )
		{
			return;
		}

		if( this.isValid() == false )
		{
			return;
		}
		if( this.isEnd() )
		{
			return;
		}
		if( this.isDestroy() )
		{
			return;
		}
		if( this.isPlay() == false )
		{
			return;
		}
		if( this.isPause() )
		{
			return;
		}

		// Object creations and variables still loading hold the whole update, including variable
		// updates and the wait timer.
		if(isWaitAsync())
		{
			return;
		}

		FileLoader			file_loader	= ServiceLocator<FileLoader>.GetService();

		//　変数の更新
		for(int i=0;i<m_value_list.Count;){
			if(m_value_list[i].val.isValid() == false){
				m_value_list[i].val.release();
				m_value_list.RemoveAt(i);
			}else{
				m_value_list[i].val.update(fdelta);
				i++;
			}
		}

		//　待ちの更新.
		for(int i=0;i<m_wait_list.Count;){
			if(m_wait_list[i].isValid()  &&  m_wait_list[i].isWait() == false){
				m_wait_list.RemoveAt(i);
			}else{
				i++;
			}
		}
		// The timer counts down by fdelta: Wait 1.5 with fdelta 0.5 leaves 1.0 and 0.5 on the next
		// two updates, which hold, and 0.0 on the third, which runs on.
		if(m_wait_time > 0.0f){
			m_wait_time	-= fdelta;
		}
		// The cache wait ends on the first update that finds the loader idle.
		if( m_wait_cache  &&  file_loader.isLoading() == false)
	 	{
			m_wait_cache	= false;
		}

		// isWait is virtual, so subclasses can add their own conditions; skip mode makes it report
		// false.
		if( this.isWait() )
		{
			return;
		}

		// Set when a command suspends, so a suspension on the last line ends the script only on a
		// later update, after its wait has cleared.
		bool				is_indent	= false;

		// Runs lines back to back within one update until a command suspends, the script ends or
		// the lines run out.
		while(m_script.isLineEnd() == false){
			bool	result	= true;
			// Blank lines and lines with a '#' column are passed over without reading a command;
			// result stays true, so the cursor still advances.
			if(this.isIgnoreLine() == false){
				this.m_script.setParamPos(m_indent_count);
				string	cmd_name	= this.m_script.popString(string.Empty);
				if( string.IsNullOrEmpty(cmd_name) == false )
				{
					// Labels beginning with '[' are only targets for Jump and do nothing when
					// reached.
					if(cmd_name[0] != '[' && cmd_name.CompareTo("{") != 0 && cmd_name.CompareTo("}") != 0)
					{
						// Commands such as IF, While, Jump and Insert move the cursor themselves;
						// the nextLine at the bottom of the loop then steps on from wherever they
						// left it.
						int	exec_res	= this.execCommand(cmd_name);
						// Once the script has ended, the rewound cursor is left on the first line.
						if( this.isEnd() )
						{
							return;
						}
						// A command that started an asynchronous load is treated as a suspension,
						// so the next line waits for it.
						if(exec_res == (int)RES.SUCCESS && isWaitAsync()){
							exec_res	= (int)RES.SUSPENSION;
						}
						if(exec_res == (int)RES.SUCCESS)
						{
						}else if(exec_res == (int)RES.SUSPENSION)
						{
							// In skip mode a suspension is ignored and execution carries on in the
							// same pass.
							if(isSkip() == false)
							{
								is_indent	= true;
								// The cursor is moved past the suspending line before leaving, so
								// the next update starts on the following line instead of
								// repeating the command.
								this.m_script.nextLine();
								break;
							}
						}else
						{
							// Reached for negative codes and also for NONE (0), an unrecognised
							// command; the line is logged and execution continues with the next
							// line.
							Dbg.LogScript(m_cs_name, "Scriptor::update : error! code="+exec_res+" line="+this.m_script.line_pos+" cmd="+cmd_name
														  +" param=" + (this.m_script.param_pos-1)+ " indent_count=" + m_indent_count, true);
						}
					}else if(cmd_name.CompareTo("{") == 0)
					{
						// An opening brace raises the indent, so the block's lines are read one
						// column further in.
						this.m_indent_count++;
					}else if(cmd_name.CompareTo("}") == 0)
					{
						if(m_indent_count > 0)
						{
							this.m_indent_count--;

							if(m_lerp_count > 0)
							{
								int	temp_line	= this.m_script.line_pos;
								int	temp		= m_indent_count + 1;
								do{
									this.m_script.setPos(this.m_script.line_pos-1, m_indent_count);
									if("{".CompareTo(this.m_script.getString(string.Empty)) == 0)
									{
										if(this.m_script.line_pos > 0)
										{
											this.m_script.setPos(this.m_script.line_pos-1, m_indent_count);
											if("While".CompareTo(this.m_script.getString(string.Empty)) == 0)
											{
												m_lerp_count--;
												result	= false;
											}else{
												// Not a loop: the cursor goes back to the
												// closing-brace line, so the usual nextLine
												// continues after it.
												this.m_script.setPos(temp_line, temp);
											}
										}
										break;
									}
								}while(this.m_script.line_pos > 0);
							}
						}
					}
				}
			}
			// result is false only when looping back to a While, so that line is not stepped over.
			if(result)
			{
				this.m_script.nextLine();
			}
		}

		// Only a pass that ran off the end without suspending ends the script here; end also fires
		// the end callback.
		if(is_indent == false)
		{
			if(this.m_script.isLineEnd() == true){
				this.end();
			}
		}
	}

	/*---------------------------------------*/
	//! 一時停止. flag : true = 停止 , false = 再生.
	/*---------------------------------------*/
	public void			pause(bool flag)
	{
		// Pausing only sets the flag; update returns early while it is set, so the cursor and
		// timers stay as they were.
		if(flag == true){
			Global.setFlags(ref m_flags, (int)FLAG.PAUSE, (int)FLAG.PAUSE);
		}else{
			Global.setFlags(ref m_flags, 0, (int)FLAG.PAUSE);
		}
	}

	/*---------------------------------------*/
	//! 自動破棄設定.
	/*---------------------------------------*/
	public void autoDestroy(bool flag) {
		// Only records the AUTODESTROY bit that isAutoDestroy reports.
		if(flag == true){
			Global.setFlags(ref m_flags, (int)FLAG.AUTODESTROY, (int)FLAG.AUTODESTROY);
		}else{
			Global.setFlags(ref m_flags, 0, (int)FLAG.AUTODESTROY);
		}
	}

	/*---------------------------------------*/
	//! スキップ設定.
	/*---------------------------------------*/
	public void			skip(bool flag)
	{
		// Skip can only be turned on for a loaded, playing, unpaused script that has not ended;
		// turning it off works in any state.
		if(flag == true){
			if( this.isValid() == false )
			{
				return;
			}
			if( this.isEnd() )
			{
				return;
			}
			if( this.isPlay() == false )
			{
				return;
			}
			if( this.isPause() )
			{
				return;
			}
			Global.setFlags(ref m_flags, (int)FLAG.SKIP, (int)FLAG.SKIP);
		}else{
			Global.setFlags(ref m_flags, 0, (int)FLAG.SKIP);
		}
	}

	/*---------------------------------------*/
	//! 読み込み終了時の処理を設定する.
	/*---------------------------------------*/
	public void			setLoadEndFunc(LoadEndFunc func)
	{
		m_load_end_func	= func;
	}

	/*---------------------------------------*/
	//! 終了時の処理を設定する.
	/*---------------------------------------*/
	public void			setEndFunc(EndFunc func)
	{
		m_end_func	= func;
	}

	/*---------------------------------------*/
	//! シグナルを追加する.
	/*---------------------------------------*/
	public void			AddSignalFunc(string name, SignalFunc func)
	{
		// A name is registered once: the old entry is removed first and the new one appended at
		// the end, which shifts the indexes used by callSignalFunc(int).
		this.removeSignalFunc(name);

		SignalItem	item	= new SignalItem();

		item.name	= name;
		item.func	= func;

		m_signal_list.Add(item);
	}

	/*---------------------------------------*/
	//! シグナルを除外する.
	/*---------------------------------------*/
	public void			removeSignalFunc(string name)
	{
		// Stops at the first match; AddSignalFunc keeps names unique.
		for(int i=0;i<m_signal_list.Count;i++)
		{
			if(m_signal_list[i].name.CompareTo(name) == 0)
			{
				m_signal_list.RemoveAt(i);
				break;
			}
		}
	}

	/*---------------------------------------*/
	//! シグナルコールバック発行.
	/*---------------------------------------*/
	public bool			callSignalFunc(int id)
	{
		// id is the position in m_signal_list; an id at or past the end returns false, which the
		// Signal command turns into -1.
		if(id >= m_signal_list.Count)
		{
			return	false;
		}

		m_signal_list[id].func(this);

		return	true;
	}

	/*---------------------------------------*/
	//! シグナルコールバック発行.
	/*---------------------------------------*/
	public bool			callSignalFunc(string name)
	{
		// Names are compared exactly; a miss here is retried on the global scriptor.
		for(int i=0;i<m_signal_list.Count;i++)
		{
			if(m_signal_list[i].name.CompareTo(name) == 0)
			{
				m_signal_list[i].func(this);
				return	true;
			}
		}
			
		var factory	= TSingleton<ScriptorMgr>.instance;
		// The global scriptor does not forward to itself, so the lookup stops after one hop.
		if(factory.globalScriptor != this)
		{
			return	factory.globalScriptor.callSignalFunc(name);
		}

		return	false;
	}

	/*---------------------------------------*/
	//! 変数取得.
	/*---------------------------------------*/
	public ScriptorVariableBase	getValue(int num)
	{
		// Out-of-range indexes return null, which getValue<T>(int) uses as its end-of-list signal.
		if(num < 0){
			return	null;
		}
		if(num >= m_value_list.Count){
			return	null;
		}
		return	m_value_list[num].val;
	}
	/*---------------------------------------*/
	//! 変数取得.
	/*---------------------------------------*/
	public ScriptorVariableBase	getValue(string name)
	{
		// A dotted name such as a.b.c resolves a in this list after %...% substitution, then asks
		// each found value for the next segment; any miss leaves obj null.
		string[]	names	= name.Split('.');

		names[0]	= this.convValueName(names[0]);

		ScriptorVariableBase	obj		= null;

		//　自分の変数リストから検索.
		for(int i=0;i<m_value_list.Count;i++)
		{
			if(m_value_list[i].name.CompareTo(names[0]) == 0)
			{
				obj	= m_value_list[i].val;
				break;
			}
		}
		//　ドットの後に続く変数を取得する.
		for(int i=1;i<names.Length;i++)
		{
			if(obj == null){
				break;
			}
			obj	= obj.getValue(names[i]);
		}

		//　見つからなかったら親から取得.
		if(obj == null)
		{
			// The global scriptor gets the original, unconverted name and applies its own
			// substitution and dot lookup.
			var factory	= TSingleton<ScriptorMgr>.instance;
			if(factory.globalScriptor != this){
				obj	= factory.globalScriptor.getValue(name);
			}
		}

		//　見つからなかったらプログラム固有の値を取得
		if(obj == null)
		{
			// Built-in values come last, so a variable with the same name hides them.
			obj	= this.getProgramValue(name);
		}

		return	obj;
	}

	/*---------------------------------------*/
	//! 変数検索.
	/*---------------------------------------*/
	public List<ScriptorVariableBase>		getValues(string name)
	{
		// Matches by substring, not equality, so pos returns both pos and pos2; only this list is
		// searched, with no global fallback and no %...% substitution.
		List<ScriptorVariableBase>	list	= new List<ScriptorVariableBase>();

		//　自分の変数リストから検索.
		for(int i=0;i<m_value_list.Count;i++)
		{
			if(m_value_list[i].name.Contains(name))
			{
				list.Add(m_value_list[i].val);
			}
		}

		return	list;
	}

	/*---------------------------------------*/
	//! 変数取得.
	/*---------------------------------------*/
	public T					getValue<T>(int num) where T: ScriptorVariableBase
	{
		// Returns the num-th variable of type T in list order, counting from 0. With [Int a,
		// String b, Int c], getValue<ScriptorVariableInt>(1) skips a and b and returns c; it
		// returns null when the list runs out.
		var				index	= 0;
		var				find	= 0;
		while(true){
			var	obj	= this.getValue(index);
			if(obj == null)
				return	null as T;
			var	result	= obj as T;
			if(result != null){
				if(find >= num){
					return	result;
				}
				find++;
			}
			index++;
		}
	}
	/*---------------------------------------*/
	//! 変数取得.
	/*---------------------------------------*/
	public T					getValue<T>(string name) where T: ScriptorVariableBase
	{
		// A value of another type yields null through the as cast, the same as a missing name.
		var	obj	= this.getValue(name);
		if(obj == null)
			return	null as T;
		else
			return	obj as T;
	}

	/*---------------------------------------*/
	//! 変数検索.
	/*---------------------------------------*/
	public List<T>				getValues<T>(string name) where T: ScriptorVariableBase
	{
		// Keeps only the substring matches that are of type T.
		List<T>						list	= new List<T>();
		List<ScriptorVariableBase>	obj		= this.getValues(name);
		for(int i=0;i<obj.Count;i++)
		{
			var	value	= obj[i];
			var	result	= value as T;
			if(result != null)
			{
				list.Add(result);
			}
		}
		return	list;
	}

	/*---------------------------------------*/
	//! 変数設定.
	/*---------------------------------------*/
	public bool			setValue(string name, ScriptorVariableBase val)
	{
		//　名前から不正な記号を除外する.
		name	= this.convValueName(name);

		//　不正な名前？
		if( this.isValidValueName(name) == false )
		{
			return	false;
		}

		//　同じ名前の値は削除.
		if( this.isValidValue(name) == true )
		{
			// An existing value with the same name is released before the new one is added, so the
			// list holds at most one entry per name.
			this.removeValue(name);
		}

		//　変数リストに登録.
		ValueItem	item	= new ValueItem();
		// Stores the converted name, so obj%i% with i holding 3 is registered as obj3.
		item.name	= name;
		item.val	= val;
		m_value_list.Add(item);

		return	true;
	}
	/*---------------------------------------*/
	//! 変数削除.
	/*---------------------------------------*/
	public void			removeValue(string name)
	{
		//　変数リストから削除する.
		for(int i=0;i<m_value_list.Count;i++)
		{
			// Only the first exact match is removed; setValue keeps names unique.
			if(m_value_list[i].name.CompareTo(name) == 0)
			{
				m_value_list[i].val.release();

				m_value_list.RemoveAt(i);
				break;
			}
		}
	}

	/*---------------------------------------*/
	//! 変数の有無を調べる.
	/*---------------------------------------*/
	public bool			isValidValue(string name)
	{
		for(int i=0;i<m_value_list.Count;i++)
		{
			if(m_value_list[i].name.CompareTo(name) == 0)
			{
				return	true;
			}
		}
		return	false;
	}

	/*---------------------------------------*/
	//! 有効.
	/*---------------------------------------*/
	public bool			isValid()
	{
		// A scriptor counts as valid once its CSV holds a script.
		if( m_script.isValid()  == false )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! 終了.
	/*---------------------------------------*/
	public bool			isEnd()
	{
		if( m_is_end == false )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! 破棄.
	/*---------------------------------------*/
	public bool			isDestroy()
	{
		if( m_is_destroy == false )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! 再生中.
	/*---------------------------------------*/
	public bool			isPlay()
	{
		if( (m_flags & (int)FLAG.PLAY) == 0 )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! 一時停止中か問合せ.
	/*---------------------------------------*/
	public bool			isPause()
	{
		if( (m_flags & (int)FLAG.PAUSE) == 0 )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! 自動破棄か問合せ.
	/*---------------------------------------*/
	public bool			isAutoDestroy()
	{
		if( (m_flags & (int)FLAG.AUTODESTROY) == 0 )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! スキップ中か問合せ.
	/*---------------------------------------*/
	public bool			isSkip()
	{
		if( (m_flags & (int)FLAG.SKIP) == 0 )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! 待ちか問い合わせ.
	/*---------------------------------------*/
	public virtual bool isWait()
	{
		// Skip mode reports no wait even while timers, wait values or a cache wait are pending; it
		// does not clear them.
		if(isSkip()){
			return	false;
		}
		// Waiting ends only when the wait list is empty, the timer has run down and no cache wait
		// is pending.
		if( m_wait_list.Count == 0 &&  m_wait_time <= 0.0f &&  m_wait_cache == false )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! 非同期読込の待ちか問い合わせ.
	/*---------------------------------------*/
	public bool isWaitAsync()
	{
		// Any variable that is still loading counts, in addition to the counter raised by
		// addWaitAsync.
		for(int i=0;i<m_value_list.Count;i++){
			if(m_value_list[i].val.isWaitAsync() == true){
				return	true;
			}
		}

		if( m_wait_async_count <= 0 )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! 非同期ロードの待ち途中かどうか.
	/*---------------------------------------*/
	public bool		isWaitAsyncLoad()
	{
		// True while a CSV or Insert load is queued.
		if( m_wait_async_load_list.Count <= 0 )
		{
			return	false;
		}

		return	true;
	}

	/*---------------------------------------*/
	//! スクリプトから変数を機能.
	/*---------------------------------------*/
	public ScriptorVariableBase popScriptValue()
	{
		// Takes the next parameter and turns it into a value, trying in order: an existing
		// variable, a quoted string, a comma vector of 2 to 4 parts, then int, long, float and
		// double literals; when nothing fits, null is returned and logged.
		if( m_script.isParamEnd() )
		{
			return	null;
		}

		string		param_name	= m_script.popString(string.Empty);
		if(param_name.Length <= 0)
		{
			return	null;
		}

		// Variable lookup comes first, including dot paths, the global scriptor and program
		// values.
		ScriptorVariableBase	value	= this.getValue(param_name);
		if(value != null)
		{
			return	value;
		}
		// Quotes are stripped from both ends: "abc" becomes abc.
		if(param_name[0] == '"' && param_name[param_name.Length-1] == '"')
		{
			return	new ScriptorVariableString(param_name.Substring(1, param_name.Length-2));
		}
		// Each comma part is a float literal or the name of a number variable; 1,x,3 with x
		// holding 2 becomes Vector3(1, 2, 3). One unresolvable part fails the whole value.
		string[]	vec_names	= param_name.Split(',');
		if(2<=vec_names.Length && vec_names.Length <= 4)
		{
			float[]	vec_work	= new float[vec_names.Length];
			for(int i=0;i<vec_names.Length;i++)
			{
				if( float.TryParse(vec_names[i], out vec_work[i]) == false)
				{
					ScriptorVariableNumber	water	= getValue<ScriptorVariableNumber>(vec_names[i]);
					if(water == null)
					{
						Dbg.LogScript(m_cs_name, "popScriptValue : error! parse Vector ("+i+","+vec_names[i]+")", true);
						return	null;
					}
					vec_work[i]	= water.getFloat();
				}
			}
			switch(vec_names.Length)
			{
				case 2:
					return	new ScriptorVariableVector2(new Vector2(vec_work[0], vec_work[1]));
				case 3:
					return	new ScriptorVariableVector3(new Vector3(vec_work[0], vec_work[1], vec_work[2]));
				case 4:
					return	new ScriptorVariableVector4(new Vector4(vec_work[0], vec_work[1], vec_work[2], vec_work[3]));
				default:
					return	null;
			}	
		}else if(vec_names.Length > 4)
		{
			Dbg.LogScript(m_cs_name, "popScriptValue : error! un support Vector", true);
			return	null;
		}

		int		data_int;
		// Narrowest type first: 5 becomes Int, 3000000000 is too large for int and becomes Long,
		// and 1.5 becomes Float.
		if(int.TryParse(param_name, out data_int))
		{
			return	new ScriptorVariableInt(data_int);
		}

		long	data_long;
		if(long.TryParse(param_name, out data_long))
		{
			return	new ScriptorVariableLong(data_long);
		}

		float	data_float;
		if(float.TryParse(param_name, out data_float))
		{
			return	new ScriptorVariableFloat(data_float);
		}

		double	data_double;
		if(double.TryParse(param_name, out data_double))
		{
			return	new ScriptorVariableDouble(data_double);
		}

		Dbg.LogScript(m_cs_name, "popScriptValue : error! un support Variable val_name="+param_name, true);
		return	null;		
	}
	/*---------------------------------------*/
	//! スクリプトから変数を機能.
	/*---------------------------------------*/
	public T popScriptValue<T>() where T: ScriptorVariableBase
	{
		// The as cast returns null when the popped value is of another type.
		var	obj	= this.popScriptValue();
		if(obj == null){
			return	null;
		}
		return	obj as T;
	}


	/*---------------------------------------*/
	//! 指定位置へジャンプ..
	/*---------------------------------------*/
	public int				jump(string label)
	{
		return	this._jump(label);
	}

	/*---------------------------------------*/
	//! 非同期ロード待ちを追加.
	/*---------------------------------------*/
	public void addWaitAsync()
	{
		// update holds while this counter is positive; each call must be balanced by subWaitAsync.
		m_wait_async_count++;
	}

	/*---------------------------------------*/
	//! 非同期ロード待ちを破棄.
	/*---------------------------------------*/
	public void subWaitAsync()
	{
		m_wait_async_count--;
		// Clamped so an unmatched call cannot push the counter below zero.
		if(m_wait_async_count < 0){
			m_wait_async_count	= 0;
		}
	}

	/*---------------------------------------*/
	//! 非同期CSV読込結果.
	/*---------------------------------------*/
	public void		onLoadCSV(string fpath, UnityEngine.Object obj)
	{
		// Handles a load requested by loadCSV; the head of the queue is the file just answered.
		var		text	= obj as TextAsset;

		if(this.m_wait_async_load_list.Count > 0)
		{
			this.m_wait_async_load_list.RemoveAt(0);
		}

		// A missing or empty file moves on to the next queued name; only when none is left does
		// the callback get false.
		if(text == null || string.IsNullOrEmpty(text.text) )
		{
			if( this.isWaitAsyncLoad() )
			{
				this.loadCSV();
			}else		if(m_load_end_func != null)
			{
				m_load_end_func(this, false);
				m_load_end_func	= null;
			}
		}
		else
		{
			// The first file with text wins: the other alternatives are dropped and the script is
			// replaced.
			this.m_wait_async_load_list.Clear();

			m_script.setData(text.text, SEPARATOR_CHAR);

			// The callback is cleared after use, so it fires once per load request.
			if(m_load_end_func != null)
			{
				m_load_end_func(this, true);
				m_load_end_func	= null;
			}
		}
	}

	/// <summary>
	/// Same flow as onLoadCSV, but takes the text directly instead of a TextAsset.
	/// </summary>
	private void onLoadCSVDirect(string text_string){
		if(this.m_wait_async_load_list.Count > 0)
		{
			this.m_wait_async_load_list.RemoveAt(0);
		}

		if(string.IsNullOrEmpty(text_string))
		{
			if( this.isWaitAsyncLoad() )
			{
				this.loadCSV();
			}else if(m_load_end_func != null)
			{
				m_load_end_func(this, false);
				m_load_end_func	= null;
			}
		}else{
			this.m_wait_async_load_list.Clear();

			m_script.setData(text_string, SEPARATOR_CHAR);

			if(m_load_end_func != null)
			{
				m_load_end_func(this, true);
				m_load_end_func	= null;
			}
		}
	}

	/*---------------------------------------*/
	//! 非同期CSV挿入読込結果.
	/*---------------------------------------*/
	public void		onInsertLoadCSV(string fpath, UnityEngine.Object obj)
	{
		// Handles the file requested by the Insert command.
		var		text	= obj as TextAsset;

		if(this.m_wait_async_load_list.Count > 0)
		{
			this.m_wait_async_load_list.RemoveAt(0);
		}

		// A failed load inserts nothing; the queue entry is already gone, so update resumes after
		// the deleted Insert line.
		if(text == null)
		{
			return;
		}

		this.m_wait_async_load_list.Clear();
		// Inserts at the cursor line, passing the current indent, so the new lines are the next
		// ones update runs.
		m_script.insertData(m_script.line_pos, text.text, SEPARATOR_CHAR, m_indent_count);
	}

	/// <summary>
	/// Unlike onInsertLoadCSV, this does not test the text before inserting it.
	/// </summary>
	private void onInsertLoadCSVDirect(string text_string){
		if(this.m_wait_async_load_list.Count > 0)
		{
			this.m_wait_async_load_list.RemoveAt(0);
		}

		this.m_wait_async_load_list.Clear();
		m_script.insertData(m_script.line_pos, text_string, SEPARATOR_CHAR, m_indent_count);
	}


	/*---------------------------------------*/
	//! CSV読込.
	/*---------------------------------------*/
	protected bool		loadCSV(){
		// Nothing queued means nothing to request.
		if(m_wait_async_load_list.Count <= 0)
		{
			return	false;
		}
		
		FileLoader	file_loader	= ServiceLocator<FileLoader>.GetService();

		// Only the head is requested; onLoadCSV requests the next one if it fails. The scriptor is
		// passed as owner, matching the removeCallback(this) call in clear.
		return file_loader.loadAsync(m_wait_async_load_list[0], onLoadCSV, this);
	}

	/*---------------------------------------*/
	//! 行を無視するか.
	/*---------------------------------------*/
	protected bool					isIgnoreLine()
	{
		// A line is ignored when it has no columns, when all its columns are empty, or when any
		// non-empty column starts with '#'; Log x #note is ignored entirely. The parameter
		// position is restored on every path that reads columns.
		if(m_script.getParamCount() > 0)
		{
			int	param_pos	= m_script.param_pos;
			string	param_val;

			bool	blank_line	= true;
			for(int i=0;i<m_script.getParamCount();i++)
			{
				m_script.setParamPos(i);
				param_val	= m_script.getString(string.Empty);
				if( string.IsNullOrEmpty(param_val) == false )
				{
					blank_line	= false;
					break;
				}
			}

			if(blank_line == false)
			{
				for(int i=0;i<m_script.getParamCount();i++)
				{
					m_script.setParamPos(i);
					param_val	= m_script.getString(string.Empty);
					if( string.IsNullOrEmpty(param_val) == false && param_val[0] == '#')
					{
						m_script.setParamPos(param_pos);
						return	true;
					}
				}
				m_script.setParamPos(param_pos);
				return	false;
			}
			m_script.setParamPos(param_pos);
		}

		return	true;
	}

	public void	indentSkip(){
		// With the cursor on a '{', skips forward to the first later line whose column at the
		// current indent is '}' and leaves the cursor there, so the caller's nextLine steps past
		// the block; if the current column is not '{', nothing moves.
		if("{".CompareTo(this.m_script.getString(string.Empty)) == 0){
			do{
				this.m_script.nextLine();
				this.m_script.setParamPos(this.m_indent_count);
				if("}".CompareTo(this.m_script.getString(string.Empty)) == 0){
					break;
				}
			}while(this.m_script.isLineEnd() == false);
		}			
	}

	/*---------------------------------------*/
	//! 変数名検証.
	/*---------------------------------------*/
	protected bool						isValidValueName(string val_name)
	{
		// Rejects characters that have other meanings in scripts: quotes mark string literals, '.'
		// separates dot paths, ',' builds vectors, '%' marks substitution, and brackets mark
		// labels.
		if(val_name.IndexOf('"') >= 0)
		{
			return	false;
		}
		if(val_name.IndexOf('.') >= 0)
		{
			return	false;
		}
		if(val_name.IndexOf(',') >= 0)
		{
			return	false;
		}
		if(val_name.IndexOf('%') >= 0)
		{
			return	false;
		}
		if(val_name.IndexOf('[') >= 0)
		{
			return	false;
		}
		if(val_name.IndexOf(']') >= 0)
		{
			return	false;
		}
		return	true;
	}

	protected string					convValueName(string source)
	{
		// Replaces each %name% with that variable's string, so with idx holding 2, item%idx%
		// becomes item2. A lone '%' or an unknown name stops the scan, and the rest is copied as
		// written.
		string	output	= string.Empty;
		int		pos		= 0;
		while(pos < source.Length)
		{
			var	start	= source.IndexOf('%', pos);
			if(start < 0){
				break;
			}
			var	end		= source.IndexOf('%', start+1);
			if(end < 0){
				break;
			}

			var	replace_str	= source.Substring(start+1, end-1-start);

			var	value	= this.getValue(replace_str);
			if(value == null){
				break;
			}

			output	+= source.Substring(pos, start-pos);
			output	+= value.getString();
			pos		= end + 1;
		}

		// pos is still 0 only when nothing was replaced, so the source is returned as it was.
		if(pos <= 0){
			return	source;
		}

		output	+= source.Substring(pos);

		return	output;
	}


	/*---------------------------------------*/
	//! 値作成.
	/*---------------------------------------*/
	protected virtual bool createScriptValue(Type value_type)
	{
		// Declarations take the form <Type> name [init]: the new value gets default content, is
		// registered under the next parameter, and an optional following parameter is passed to
		// the value's own execCommand.
		if(m_script.isParamEnd())
		{
			return	false;
		}

		ScriptorVariableBase	value	= null;

		if(value_type == typeof(ScriptorVariableInt))
		{
			value	= new ScriptorVariableInt(0);
		}else if(value_type == typeof(ScriptorVariableLong))
		{
			value	= new ScriptorVariableLong(0);
		}else if(value_type == typeof(ScriptorVariableFloat))
		{
			value	= new ScriptorVariableFloat(0);
		}else if(value_type == typeof(ScriptorVariableDouble))
		{
			value	= new ScriptorVariableDouble(0);
		}else if(value_type == typeof(ScriptorVariableString))
		{
			value	= new ScriptorVariableString(string.Empty);
		}else if(value_type == typeof(ScriptorVariableVector2))
		{
			value	= new ScriptorVariableVector2();
		}else if(value_type == typeof(ScriptorVariableVector3))
		{
			value	= new ScriptorVariableVector3();
		}else if(value_type == typeof(ScriptorVariableVector4))
		{
			value	= new ScriptorVariableVector4();
		}else if(value_type == typeof(ScriptorVariableGameObject))
		{
			value	= new ScriptorVariableGameObject(null, false);
		}else if(value_type == typeof(ScriptorVariableModel))
		{
			value	= new ScriptorVariableModel(null, false);
		}else if(value_type == typeof(ScriptorVariableFx))
		{
			value	= new ScriptorVariableFx(null);
		}else if(value_type == typeof(ScriptorVariableImage))
		{
			value	= new ScriptorVariableImage(null, false);
		}else if(value_type == typeof(ScriptorVariableCharacterImage))
		{
			value	= new ScriptorVariableCharacterImage(null, false);
		}else if(value_type == typeof(ScriptorVariableLabel))
		{
			value	= new ScriptorVariableLabel(null, false);
		}else if(value_type == typeof(ScriptorVariableCounter))
		{
			value	= new ScriptorVariableCounter(null, false);
		}else if(value_type == typeof(ScriptorVariableWindow))
		{
			value	= new ScriptorVariableWindow(null, false);
		}

		// Types not listed above are not created and the declaration fails.
		if(value == null)
		{
			return	false;
		}

		// Registration happens before the initialiser runs, so a failing initialiser still leaves
		// the variable registered.
		if(this.setValue(m_script.popString(string.Empty), value) == false)
		{
			return	false;
		}
		if(m_script.isParamEnd() == false)
		{
			if(value.execCommand(this, m_script.popString(string.Empty)) == false)
			{
				return	false;
			}
		}

		return	true;
	}

	/*---------------------------------------*/
	//! プログラム固有の値を取得する.
	/*---------------------------------------*/
	protected virtual ScriptorVariableBase	getProgramValue(string name)
	{
		// Built-in read-only value, 1 while a fade exists on the FADE layer and 0 otherwise, so
		// scripts can test it with IF.
		if(name.CompareTo("IsExistFade") == 0)
		{
			var	mgr	= TSingleton<ScreenEffectMgr>.instance;
			return	new ScriptorVariableInt(mgr.isExistFade(Global.LAYER.FADE) ? 1 : 0);
		}

		return	null;
	}

	/*---------------------------------------*/
	//! IF用の条件計算.
	/*---------------------------------------*/
	protected bool					calcBool(out bool result, bool is_exist_mode)
	{
		// Outside exist mode, the first value either decides alone through getBool or is combined
		// with the following parameters; a null anywhere fails the whole test.
		result	= false;

		ScriptorVariableBase	calc_val1	= this.popScriptValue();

		if(is_exist_mode == false)
		{
			if(calc_val1 == null)
			{
				return	false;
			}

			if(m_script.isParamEnd())
			{
				result	= calc_val1.getBool();
				return	true;
			}
			// Each value.calcBool call returns the value to chain on, and the loop ends only when
			// those calls have used up the parameters.
			while(m_script.isParamEnd() == false){
				calc_val1		= calc_val1.calcBool(out result, this);
				if(calc_val1 == null){
					return	false;
				}
			}
			return	true;
		}
		// Exist mode never fails: result is true when the first parameter resolved to any value;
		// an unresolved name is still logged by popScriptValue.
		result		= calc_val1 != null;
		return	true;
	}

	/*---------------------------------------*/
	//! 関数コマンド実行.
	/*---------------------------------------*/
	protected virtual int	execFunctionCommand(string cmd)
	{
		// Any unresolvable parameter aborts with -1 before anything is logged.
		if(cmd.CompareTo("Log") == 0)
		{
			string		data_str	= "Log(" + m_script.line_pos + ") real_time=" + Time.realtimeSinceStartup + " :";
			while(m_script.isParamEnd() == false)
			{
				ScriptorVariableBase	val	= this.popScriptValue();
				if(val == null)
				{
					return	-1;
				}
				data_str	+= " " + val.getString();
			}

			Dbg.LogScript(m_cs_name, data_str);

			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Wait") == 0)
		{
			// A numeric parameter sets the timer in fdelta units; any other value is waited on
			// until it stops reporting isWait. With no parameter the timer is zeroed, yet
			// SUSPENSION still defers the next line to the next update.
			if(m_script.isParamEnd() == false)
			{
				ScriptorVariableBase	wait_val	= this.popScriptValue();
				if(wait_val == null)
				{
					return	-1;
				}

				if(	wait_val.getType() == ScriptorVariableBase.TYPE.INT ||
					wait_val.getType() == ScriptorVariableBase.TYPE.LONG ||
					wait_val.getType() == ScriptorVariableBase.TYPE.FLOAT ||
					wait_val.getType() == ScriptorVariableBase.TYPE.DOUBLE
					)
				{
					m_wait_time	= ((ScriptorVariableNumber)wait_val).getFloat();
				}else
				{
					m_wait_list.Add(wait_val);
				}
			}else{
				m_wait_time	= 0.0f;
			}

			return	(int)RES.SUSPENSION;
		}else if(cmd.CompareTo("Del") == 0)
		{
			// The name is used as written, without %...% substitution.
			if(m_script.isParamEnd() == true)
			{
				return	-1;
			}

			string	temp_name	= m_script.popString(string.Empty);

			this.removeValue(temp_name);

			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("End") == 0)
		{
			// end rewinds the cursor, and update sees isEnd right after and returns before moving
			// it.
			this.end();
			return	(int)RES.SUSPENSION;
		}else if(cmd.CompareTo("Signal") == 0)
		{
			ScriptorVariableBase	signal_val	= this.popScriptValue();
			if(signal_val == null)
			{
				return	-1;
			}
			// A number selects a signal by index and a string by name; success suspends, so the
			// next line waits for the next update, and failure returns -1.
			if(	signal_val.getType() == ScriptorVariableBase.TYPE.INT ||
				signal_val.getType() == ScriptorVariableBase.TYPE.LONG ||
				signal_val.getType() == ScriptorVariableBase.TYPE.FLOAT ||
				signal_val.getType() == ScriptorVariableBase.TYPE.DOUBLE
				)
			{
				if(this.callSignalFunc(((ScriptorVariableNumber)signal_val).getInt()) == true)
				{
					return	(int)RES.SUSPENSION;
				}
				return	-1;
			}else if(signal_val.getType() == ScriptorVariableBase.TYPE.STRING)
			{
				if(this.callSignalFunc(signal_val.getString()) == true)
				{
					return	(int)RES.SUSPENSION;
				}
				return	-1;
			}
			return	-1;
			
		}else if(cmd.CompareTo("Jump") == 0)
		{
			// The label includes its brackets: Jump [loop] matches a line whose first non-empty
			// column is [loop].
			return	this._jump(m_script.popString(string.Empty));
		}else if(cmd.CompareTo("IF") == 0)
		{
			// IF and IFN run on a true or false condition; the EXIST forms only test whether the
			// value resolves.
			return	this._if(true, false);
		}else if(cmd.CompareTo("IFN") == 0)
		{
			return	this._if(false, false);
		}else if(cmd.CompareTo("IFEXIST") == 0)
		{
			return	this._if(true, true);
		}else if(cmd.CompareTo("IFNEXIST") == 0)
		{
			return	this._if(false, true);
		}else if(cmd.CompareTo("ELSE") == 0 || cmd.CompareTo("ELSEIF") == 0 || cmd.CompareTo("ELSEIFN") == 0)
		{
			// When an ELSE-type line is reached through normal flow, as after a taken IF block,
			// the line after it is skipped, either as a braced block or as a single body line; an
			// ELSEIF condition is not evaluated here.
			m_script.nextLine();
			m_script.setParamPos(m_indent_count);
			this.indentSkip();
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("While") == 0)
		{
			return	this._while();
		}else if(cmd.CompareTo("Insert") == 0)
		{
			return	this._Insert();
		}else if(cmd.CompareTo("InvalidSkip") == 0)
		{
			// Takes a number and passes it as a bool to ScriptorMgr.setInvalidSkip.
			var	invalid_skip_val	= this.popScriptValue<ScriptorVariableNumber>();
			if( invalid_skip_val == null )
			{
				return	-1;
			}
			var scriptor_mgr = TSingleton<ScriptorMgr>.instance;
			scriptor_mgr.setInvalidSkip(invalid_skip_val.getBool());
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Cache") == 0)
		{
			// A second Cache while one is pending is ignored. The command returns SUCCESS, so the
			// rest of this pass still runs, and the hold starts on the next update.
			if(m_wait_cache == true)
			{
				return	(int)RES.SUCCESS;
			}
			this._cache();
			m_wait_cache	= true;
			return	(int)RES.SUCCESS;
		}

		return	(int)RES.NONE;
	}
	/*---------------------------------------*/
	//! 値コマンド実行.
	/*---------------------------------------*/
	protected virtual int	execValueCommand(string cmd)
	{
		// Each declaration keyword maps to one variable type, and Vector and Vector3 create the
		// same type.
		if(cmd.CompareTo("Int") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableInt)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Long") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableLong)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Float") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableFloat)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Double") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableDouble)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("String") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableString)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Vector2") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableVector2)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Vector") == 0 || cmd.CompareTo("Vector3") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableVector3)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Vector4") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableVector4)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("GameObject") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableGameObject)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Model") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableModel)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Fx") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableFx)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Image") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableImage)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("CharacterImage") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableCharacterImage)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Label") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableLabel)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Counter") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableCounter)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}else if(cmd.CompareTo("Window") == 0)
		{
			if(this.createScriptValue(typeof(ScriptorVariableWindow)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}

		return	(int)RES.NONE;
	}
	/*---------------------------------------*/
	//! コマンド実行.
	/*---------------------------------------*/
	protected	virtual int	execCommand(string cmd)
	{
		// Function commands take priority over declarations, which take priority over variable
		// names.
		int	res	= this.execFunctionCommand(cmd);
		if(res != (int)RES.NONE){
			return	res;
		}

		res	= this.execValueCommand(cmd);
		if(res != (int)RES.NONE){
			return	res;
		}

		// Otherwise the command word may name a variable, and the next parameter is passed to that
		// variable as its own sub-command.
		ScriptorVariableBase				val	= this.getValue(cmd);
		if(val != null)
		{
			if(val.execCommand(this, m_script.popString(string.Empty)) == false)
			{
				return	-1;
			}
			return	(int)RES.SUCCESS;
		}
		return	(int)RES.NONE;
	}

	/*---------------------------------------*/
	//! ジャンプ.
	/*---------------------------------------*/
	protected int	_jump(string label)
	{
		// Searches from the first line for a non-ignored line whose first non-empty column starts
		// with '[' and equals the label; only the first non-empty column of each line is checked.
		int		save_line	= m_script.line_pos;

		m_script.resetPos();

		while(m_script.isLineEnd() == false){
			if(this.isIgnoreLine() == false){
				for(int i=0;i<m_script.getParamCount();i++){
					m_script.setParamPos(i);
					string	label_name	= m_script.getString(string.Empty);
					if( string.IsNullOrEmpty(label_name) )
					{
						continue;
					}
					if(label_name[0] == '[' && label_name.CompareTo(label) == 0){
						// m_indent_count takes the parameter position reached at the label, and
						// the cursor stays on the label line, so update's nextLine continues right
						// after it.
						m_indent_count	= m_script.param_pos;
						return	(int)RES.SUCCESS;
					}
					break;
				}
			}
			m_script.nextLine();
		}

		// If no label matches, the cursor returns to the start of the line it was on and -1 is
		// returned.
		m_script.setPos(save_line, 0);

		return	-1;
	}

	/*---------------------------------------*/
	//! if定.
	/*---------------------------------------*/
	protected int	_if(bool is_true, bool is_exist_mode)
	{
		// Evaluates the rest of the current line, then looks at the next line at the current
		// indent: '{' opens a block, and an empty column means a single body line whose command
		// sits in the next column.
		bool		result;
		bool		calc_res	= this.calcBool(out result, is_exist_mode);

		m_script.nextLine();
		m_script.setParamPos(m_indent_count);

		if(calc_res == true && result == is_true)
		{
			// Single form: the empty column is popped and the following column runs at once as a
			// command, and its result becomes the IF's result.
			if(string.Empty.CompareTo(m_script.getString(string.Empty)) == 0){
				// single
				m_script.popString(string.Empty);

				return	this.execCommand(m_script.popString(string.Empty));
			}else if("{".CompareTo(m_script.getString(string.Empty)) == 0){
				m_indent_count++;
			}
		}else{
			// False branch: skips the block if there is one, then peeks at the following line for
			// ELSE, ELSEIF or ELSEIFN.
			indentSkip();

			int	temp_line	= m_script.line_pos;

			string		cmd_name	= string.Empty;

			m_script.nextLine();
			m_script.setParamPos(m_indent_count);
			cmd_name	= m_script.popString(string.Empty);
			if( cmd_name.CompareTo("ELSE") == 0 )
			{
				m_script.nextLine();
				m_script.setParamPos(m_indent_count);

				if(string.Empty.CompareTo(m_script.getString(string.Empty)) == 0){
					// single
					m_script.popString(string.Empty);

					return	this.execCommand(m_script.popString(string.Empty));
				}else if("{".CompareTo(m_script.getString(string.Empty)) == 0){
					m_indent_count++;
				}
			}else if(cmd_name.CompareTo("ELSEIF") == 0 )
			{
				// ELSEIF continues from that line's remaining parameters, so a chain recurses one
				// level per branch.
				return	this._if(true, false);
			}else if(cmd_name.CompareTo("ELSEIFN") == 0 )
			{
				return	this._if(false, false);
			}else
			{
				// No else branch: the cursor goes back to the last line of the skipped part, so
				// update's nextLine resumes after it.
				m_script.setPos(temp_line, m_indent_count);
			}
		}

		return	(int)RES.SUCCESS;
	}

	/*---------------------------------------*/
	//! while文.
	/*---------------------------------------*/
	protected int		_while()
	{
		bool		result;
		// Entering the loop counts it in m_lerp_count, which the matching '}' in update uses to
		// jump back to this line.
		bool		calc_res	= this.calcBool(out result, false);

		m_script.nextLine();
		m_script.setParamPos(m_indent_count);

		if(calc_res == true && result == true)
		{
			m_lerp_count++;
			if("{".CompareTo(m_script.getString(string.Empty)) == 0){
				m_indent_count++;
			}
		}else{
			// A false condition skips the block and does not count the loop.
			indentSkip();
		}

		return	(int)RES.SUCCESS;
	}

	/*---------------------------------------*/
	//! 挿入コマンド.
	/*---------------------------------------*/
	protected int	_Insert()
	{
		// Insert takes a quoted file name or a string variable; a value of any other type fails.
		var	label	= this.popScriptValue<ScriptorVariableString>();
		if(label == null)
		{
			return	-1;
		}

		// コマンド取る.
		m_script.deleteLine(m_script.line_pos);
		m_script.setPos(m_script.line_pos-1, 0);

		FileLoader			file_loader	= ServiceLocator<FileLoader>.GetService();

		m_wait_async_load_list.Add(label.getString());
		// Requests the queue head; update holds while the queue is non-empty, so nothing runs
		// until the text arrives.
		file_loader.loadAsync(m_wait_async_load_list[0], onInsertLoadCSV, this);

		return	(int)RES.SUSPENSION;
	}

	/*---------------------------------------*/
	//! キャッシュ.
	/*---------------------------------------*/
	protected virtual int	_cache(){
		// The default has nothing to cache; the Cache command does not use the return value.
		return	(int)RES.SUSPENSION;
	}

	/*---------------------------------------*/
	//! 2Dオブジェクト生成.
	/*---------------------------------------*/
	protected virtual void	create2DObject(string path_name, Transform parent, System.Action<GameObject> callback)
	{
		// Counts the creation before starting it, so update holds until onCreateObject lowers the
		// count.
		this.addWaitAsync();

		UIMgr.create2DAsync(path_name, parent, callback, this);
	}

	/*---------------------------------------*/
	//! 生成時の引数.
	/*---------------------------------------*/
	protected virtual void	onCreateObject()
	{
		// Balances the addWaitAsync made in create2DObject.
		this.subWaitAsync();
	}
}
