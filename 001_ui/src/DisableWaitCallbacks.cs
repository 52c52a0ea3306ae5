using System;

/// <summary>
/// Wait handling with deferral switched off: callbacks offered to Add are dropped unrun, and CanAdd
/// is always false so callers run them directly.
/// </summary>
public class DisableWaitCallbacks : WaitCallbacksBase
{
	public override void BeginWait()
	{
		// Do nothing
	}

	public override void EndWait()
	{
		// Do nothing
	}

	public override bool CanAdd()
	{
		return false;
	}

	public override void Add(Action callback)
	{
		// Do nothing. Specifically, don't call the function.
	}

	public override bool CanExecuteAll()
	{
		return true;
	}

	public override void ExecuteAll()
	{
		// Do nothing
	}
}
