/*
 * Shared driver for result screens. It loads a bonus window and a notice window asynchronously,
 * then runs a subclass state machine one frame at a time. A caller invokes initialize until it
 * succeeds, startAnim to set the first main step, and update every frame, while public handlers
 * change the sub step from outside. Main and sub step share one packed integer, and the unlock
 * notice handler chooses the next scene.
 */
using System;
using UnityEngine;

public class ResultFunctionBase
{
	protected bool m_initialized;

	/// <summary>
	/// The main step sits in bits 8 to 15 and the sub step in bits 0 to 7. For example, main 3 with
	/// sub 2 is 3*256+2 = 770. Zero means stopped.
	/// </summary>
	protected int m_step;

	protected ui.cmn.CmnWindowBonus m_bonus_wnd;

	protected ui.cmn.CmnInputWindow m_unlock_wnd;

	/// <summary>
	/// Index into the unlock info list, shared by the subclass unlock steps and OnUnlockGo.
	/// </summary>
	protected int m_unlock_index;

	protected bool m_explore_retry;

	/// <summary>
	/// Set by release, so windows that finish loading afterwards are destroyed instead of stored.
	/// </summary>
	private bool m_released;

	public ResultFunctionBase()
	{
		UIMgr.create2DAsync("Cmn_WindowBonus", Global.ANCHOR.C, Global.LAYER.N, new Action<GameObject>(delegate(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			if (this.m_released)
			{
				UnityEngine.Object.Destroy(obj);
				return;
			}
			this.m_bonus_wnd = obj.GetComponent<ui.cmn.CmnWindowBonus>();
		}), null);
		UIMgr.create2DAsync("Cmn_Window07", Global.ANCHOR.C, Global.LAYER.N, new Action<GameObject>(delegate(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			if (this.m_released)
			{
				UnityEngine.Object.Destroy(obj);
				return;
			}
			this.m_unlock_wnd = obj.GetComponent<ui.cmn.CmnInputWindow>();
		}), null);
	}

	public bool initialize()
	{
		if(m_initialized)
		{
			return true;
		}
		// Fails until both async windows have arrived, so subclass _initialize can rely on them;
		// initialize may be called again after any failure.
		if (m_bonus_wnd == null)
		{
			return false;
		}
		if (m_unlock_wnd == null)
		{
			return false;
		}
		if (!_initialize())
		{
			return false;
		}
		m_initialized = true;
		return true;
	}

	public virtual void release()
	{
		if (m_bonus_wnd != null)
		{
			UnityEngine.Object.Destroy(m_bonus_wnd.gameObject);
			m_bonus_wnd = null;
		}
		if (m_unlock_wnd != null)
		{
			UnityEngine.Object.Destroy(m_unlock_wnd.gameObject);
			m_unlock_wnd = null;
		}
		// Clearing m_step makes isRun false, so update stops calling _update.
		this.m_released = true;
		this.m_initialized = false;
		this.m_step = 0;
	}

	public bool run()
	{
		if(!this.m_initialized)
		{
			return false;
		}
		return this._run();
	}

	public void update()
	{
		if (!isRun())
		{
			return;
		}
		this._update();
	}

	public bool isRun()
	{
		return this.m_initialized && this.m_step != 0 && true;
	}

	/// <summary>
	/// Moves a waiting sub step forward by one, for example from 2 to 3.
	/// </summary>
	public virtual void onNext()
	{
		this.setSubStep(this.getSubStep() + 1);
	}

	public virtual void onRetry()
	{
		this.m_explore_retry = true;
	}

	public virtual void onReplay()
	{
		this.setSubStep(this.getSubStep() + 2);
	}

	public virtual void startAnim()
	{
	}

	protected void OnUnlockGo(string text)
	{
		ResultMgr.ResultData resultData = TSingleton<ResultMgr>.getInstance().res_data;
		if(resultData == null)
		{
			return;
		}
		// Reads the result again from ResultMgr and uses the current m_unlock_index, which is the
		// notice on screen during a subclass unlock step.
		ResultMgr.ResultData.UNLOCK.INFO info = resultData.unlock.info_list[this.m_unlock_index];
		switch (info.type)
		{
		case ResultMgr.ResultData.UNLOCK.TYPE.BATTLE:
		case ResultMgr.ResultData.UNLOCK.TYPE.TEAMBATTLE_STORY:
			// For battle kinds, start_rule chooses the start scene; any other rule falls back to
			// the result kind.
			this.setSubStep(1);
			switch (info.start_rule)
			{
			case TEAMBATTLE_START_RULE.MULTI_ONLY:
				TSingleton<scene.SimpleSceneMgr>.getInstance().setNextSceneID((int)scene.SCENE_ID.SCENE_TEAM_START_MAKE, info.id, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
				break;
			case TEAMBATTLE_START_RULE.SOLO_ONLY_MYDECK:
			case TEAMBATTLE_START_RULE.SOLO_ONLY:
				TSingleton<scene.SimpleSceneMgr>.getInstance().setNextSceneID((int)scene.SCENE_ID.SCENE_TEAM_START_ONE, info.id, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
				break;
			default:
				switch (resultData.kind)
				{
				case ResultMgr.RESULT_KIND.SOLOBATTLE:
				case ResultMgr.RESULT_KIND.SOLO_STORY_TEAMBATTLE:
					TSingleton<scene.SimpleSceneMgr>.getInstance().setNextSceneID((int)scene.SCENE_ID.SCENE_TEAM_START_ONE, info.id, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
					break;
				case ResultMgr.RESULT_KIND.TEAMBATTLE:
				case ResultMgr.RESULT_KIND.STORY_TEAMBATTLE:
					TSingleton<scene.SimpleSceneMgr>.getInstance().setNextSceneID((int)scene.SCENE_ID.SCENE_TEAM_START_MAKE, info.id, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
					break;
				}
				break;
			}
			break;
		case ResultMgr.ResultData.UNLOCK.TYPE.STORY:
			TSingleton<scene.SimpleSceneMgr>.getInstance().setNextSceneID((int)scene.SCENE_ID.SCENE_STORY_MENU, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
			break;
		}
	}

	protected virtual bool _initialize()
	{
		return false;
	}

	protected virtual bool _run()
	{
		return false;
	}

	protected virtual void _update()
	{
	}

	protected void setMainStep(int step)
	{
		// Shifting left by 8 also resets the sub step to 0. Main step values above 255 are lost by
		// the mask in getMainStep.
		this.m_step = step << 8;
		Dbg.LogWarning("main_step=" + step);
	}

	protected void setSubStep(int step)
	{
		// Keeps the current main step. Sub step values must stay below 256 or they spill into the
		// main step bits.
		this.m_step = (this.getMainStep() << 8) + step;
		Dbg.LogWarning("sub_step=" + step);
	}

	protected int getMainStep()
	{
		return (this.m_step & 65280) >> 8;
	}

	protected int getSubStep()
	{
		return this.m_step & 255;
	}
}
