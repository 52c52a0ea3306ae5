/*
 * Defers callbacks in two stages. While waiting, they collect in callbacks; EndWait moves them
 * into waitingCallbacks, and ExecuteAll runs and empties that list. Once a batch is pending, new
 * callbacks join it directly.
 */
using System;
using System.Collections.Generic;

public class WaitCallbacks : WaitCallbacksBase
{
	private List<Action> callbacks = new List<Action>();
	private List<Action> waitingCallbacks = new List<Action>();

	private bool isWaiting;
	private bool HasWaitingCallbacks => this.waitingCallbacks.Count > 0;

	public override void BeginWait()
	{
		this.isWaiting = true;
	}

	public override void EndWait()
	{
		this.isWaiting = false;

		if (this.callbacks.Count == 0) { return; }

		this.waitingCallbacks.AddRange(this.callbacks);
		this.callbacks.Clear();
	}

	public override bool CanAdd()
	{
		return this.isWaiting || this.HasWaitingCallbacks;
	}

	public override void Add(Action callback)
	{
		if (callback == null) { return; }
		((this.HasWaitingCallbacks) ? this.waitingCallbacks : this.callbacks).Add(callback);
	}

	public override bool CanExecuteAll()
	{
		return this.HasWaitingCallbacks;
	}

	public override void ExecuteAll()
	{
		// The list is copied and cleared before anything is invoked, so callbacks added while
		// these run go into callbacks and wait for the next EndWait.
		var cs = new List<Action>(this.waitingCallbacks);
		this.waitingCallbacks.Clear();
		foreach (var a in cs) { a(); }
	}
}
