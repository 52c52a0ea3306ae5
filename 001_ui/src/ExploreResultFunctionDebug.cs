/*
 * Runs the result screen after an explore run as a per-frame state machine built on
 * ResultFunctionBase. _initialize binds the stored result and prepares the clear info panel, the
 * bonus window and the arthur panel. startAnim enters START, and _update then dispatches on the
 * main step. Each step method moves through sub steps and polls the animation flags of shared
 * singleton panels. ARTHUR pauses at sub step 2 until onNext moves it on. The flow runs START,
 * BONUS, ARTHUR and UNLOCK, then ends in END or RETRY.
 */
using System;
using ui.result;
using UnityEngine;

public class ExploreResultFunctionDebug : ExploreResultFunction
{
	/// <summary>
	/// Numbered from 1 to line up with the literal main step values in _update. Main step 0 means
	/// not started, because isRun needs a non-zero step.
	/// </summary>
	private enum STEP
	{
		START = 1,
		BONUS,
		ARTHUR,
		UNLOCK,
		END,
		RETRY
	}

	private ResultMgr.ExploreResultData m_res_data;

	public ExploreResultFunctionDebug() : base()
	{
	}

	/// <summary>
	/// Returns false when ResultMgr holds no result, which leaves the function uninitialized so
	/// initialize can be called again.
	/// </summary>
	protected override bool _initialize()
	{
		ResultMgr.ResultData resultData = TSingleton<ResultMgr>.getInstance().res_data;
		if (resultData == null)
		{
			return false;
		}
		// The as cast yields null when the stored result is some other kind of result data.
		this.m_res_data = (resultData as ResultMgr.ExploreResultData);
		TMonoBehaviourSingleton<ClearInfoSet>.getInstance().initialize(this.m_res_data);
		this.m_bonus_wnd.Initialize();
		this.m_bonus_wnd.setReward(this.m_res_data);
		// Hidden here; stepBonus opens it only when isValid reports something to show.
		this.m_bonus_wnd.gameObject.SetActive(false);
		TMonoBehaviourSingleton<ArthurResultSet>.getInstance().initialize(this.m_res_data);
		if (TSceneBaseBehaviourSingleton<menu.Menu>.instance != null)
		{
			TSceneBaseBehaviourSingleton<menu.Menu>.instance.getMenuTitle.SetTitle(menu.Title.ExplorePreparation_Result, true);
		}
		return true;
	}

	protected override bool _run()
	{
		return true;
	}

	public override void startAnim()
	{
		base.startAnim();
		// A non-zero main step makes isRun true, so update starts calling _update from the next
		// frame.
		this.setMainStep(1);
	}

	protected override void _update()
	{
		switch (getMainStep())
		{
		case 1:
			stepStart();
			break;
		case 2:
			stepBonus();
			break;
		case 3:
			stepArthur();
			break;
		case 4:
			stepUnlock();
			break;
		case 5:
			stepEnd();
			break;
		case 6:
			stepRetry();
			break;
		}
	}

	private void stepStart()
	{
		switch (getSubStep())
		{
		case 0:
			TMonoBehaviourSingleton<ClearInfoSet>.getInstance().uiInOut(true);
			TMonoBehaviourSingleton<ArthurResultSet>.getInstance().uiInOut(true);
			setSubStep(1);
			break;
		case 1:
			// Only ArthurResultSet is polled; the end of the clear info panel's slide-in is not
			// awaited.
			if (TMonoBehaviourSingleton<ArthurResultSet>.getInstance().isAnimEnd())
			{
				setMainStep(2);
			}
			break;
		}
	}

	private void stepBonus()
	{
		switch (getSubStep())
		{
		case 0:
			// With nothing valid to show, BONUS is skipped and the flow goes straight to ARTHUR.
			if (this.m_bonus_wnd.isValid())
			{
				this.m_bonus_wnd.Open();
				setSubStep(1);
			}
			else
			{
				setMainStep(3);
			}
			break;
		case 1:
			// The window counts as done only when it reports closed and its GameObject is also
			// inactive.
			if (!this.m_bonus_wnd.isOpen && !this.m_bonus_wnd.gameObject.activeSelf)
			{
				setSubStep(2);
			}
			break;
		case 2:
			setMainStep(3);
			break;
		}
	}

	private void stepArthur()
	{
		switch (getSubStep())
		{
		case 0:
			// The wall stays up while the arthur direction plays; updateDirection runs each frame
			// until isDirectionEnd.
			TSingleton<ScreenEffectMgr>.getInstance().wall();
			setSubStep(1);
			break;
		case 1:
			if (TMonoBehaviourSingleton<ArthurResultSet>.getInstance().isDirectionEnd())
			{
				TSingleton<ScreenEffectMgr>.getInstance().clearWall();
				TMonoBehaviourSingleton<NextBtn>.getInstance().uiInOut(true);
				TMonoBehaviourSingleton<ExploreNextBtn>.getInstance().uiInOut(true);
				// The retry button appears only while the user has AP above zero, and case 3
				// checks the same condition before hiding it.
				if (0 < TSingleton<GameMgr>.getInstance().user_info.ap)
				{
					TMonoBehaviourSingleton<RetryBtn>.getInstance().ButtonType = RetryBtn.BtnType.Explore;
					TMonoBehaviourSingleton<RetryBtn>.getInstance().uiInOut(true);
				}
				// No case handles sub step 2, so the flow waits here until onNext adds one and
				// reaches case 3.
				setSubStep(2);
			}
			else
			{
				TMonoBehaviourSingleton<ArthurResultSet>.getInstance().updateDirection();
			}
			break;
		case 3:
			TSingleton<ScreenEffectMgr>.getInstance().wall();
			TMonoBehaviourSingleton<ClearInfoSet>.getInstance().uiInOut(false);
			TMonoBehaviourSingleton<ArthurResultSet>.getInstance().uiInOut(false);
			TMonoBehaviourSingleton<NextBtn>.getInstance().uiInOut(false);
			TMonoBehaviourSingleton<ExploreNextBtn>.getInstance().uiInOut(false);
			if (0 < TSingleton<GameMgr>.getInstance().user_info.ap)
			{
				TMonoBehaviourSingleton<RetryBtn>.getInstance().uiInOut(false);
			}
			setSubStep(4);
			break;
		case 4:
			if (TMonoBehaviourSingleton<ArthurResultSet>.getInstance().isAnimEnd())
			{
				setMainStep(4);
			}
			break;
		}
	}

	private void stepUnlock()
	{
		switch (getSubStep())
		{
		case 0:
			// m_unlock_index starts at 0 and counts the notices already shown. Once all are shown,
			// the flow ends in RETRY if onRetry set m_explore_retry, and in END otherwise.
			if (this.m_unlock_index >= this.m_res_data.unlock.info_list.Count)
			{
				if (this.m_explore_retry)
				{
					setMainStep(6);
				}
				else
				{
					setMainStep(5);
				}
			}
			else
			{
				setSubStep(1);
			}
			break;
		case 1:
			// Waits until the shared window has loaded and is inactive before filling it with the
			// notice at m_unlock_index.
			if (this.m_unlock_wnd != null && !this.m_unlock_wnd.gameObject.activeSelf)
			{
				ResultMgr.ResultData.UNLOCK.INFO info = this.m_res_data.unlock.info_list[this.m_unlock_index];
				switch (info.type)
				{
				// BATTLE and TEAMBATTLE_STORY use the same title entry; any other type keeps the
				// title the window last had.
				case ResultMgr.ResultData.UNLOCK.TYPE.BATTLE:
					this.m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 3, new object[0]));
					break;
				case ResultMgr.ResultData.UNLOCK.TYPE.STORY:
					this.m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 1, new object[0]));
					break;
				case ResultMgr.ResultData.UNLOCK.TYPE.TEAMBATTLE_STORY:
					this.m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 3, new object[0]));
					break;
				}
				this.m_unlock_wnd.SetBodyText(info.msg);
				this.m_unlock_wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.RESULT, 1, 0));
				// The handler is removed before it is added on each notice, so only one stays on
				// the shared window.
				this.m_unlock_wnd.OnCenterButtonFunc -= new Action<string>(this.OnUnlockGo);
				this.m_unlock_wnd.OnCenterButtonFunc += new Action<string>(this.OnUnlockGo);
				TSingleton<ScreenEffectMgr>.getInstance().clearWall();
				this.m_unlock_wnd.Open();
				setSubStep(2);
			}
			break;
		case 2:
			// After the window closes, the index advances and sub step 0 checks for another
			// notice. With two notices, for example, this loop runs twice before leaving.
			if (!this.m_unlock_wnd.isOpen)
			{
				this.m_unlock_index++;
				setSubStep(0);
			}
			break;
		}
	}

	private void stepEnd()
	{
	}

	private void stepRetry()
	{
	}
}
