/*
 * Serializes battle web requests through the shared proto_cl.ProtoMgr singleton. A command added
 * while ProtoMgr still has a response callback set is queued; otherwise it is sent at once. When a
 * command's response is handled, OnFinishCommand sends the next queued command or, with the queue
 * empty, fires the finish-all callback once. A recoverable error reported for a team, story or PvP
 * request drops every queued command and the finish-all callback, then fires the recoverable error
 * handler once.
 */
using System;
using System.Collections.Generic;

namespace battle 
{
	public class WebCommandQueue {
		/// <summary>
		/// Debug switch: when true, the next team, story or PvP response is treated as a
		/// recoverable error and the flag resets.
		/// </summary>
		public static bool testRecoverableErrorNextResponseForDebug = false;
		public enum ProtocolType {
			Parameter,
			TeamSolo,
			Story,
			PvPSolo
		}
		public delegate void RecoverableErrorCalback();
		/// <summary>
		/// Only one finish-all callback is kept; it is cleared before being invoked and also
		/// cleared on a recoverable error.
		/// </summary>
		private Action finishAllCallback;
		private RecoverableErrorCalback recoverableErrorCallback;
		/// <summary>
		/// Commands waiting for the current request's response, sent in FIFO order.
		/// </summary>
		private Queue<Command> waitCommand = new Queue<Command>();

		/// <summary>
		/// Write-only from outside. The handler is one-shot: OnRecoverableError clears it before
		/// calling it, so it must be set again for later errors.
		/// </summary>
		public RecoverableErrorCalback RecoverableErrorHandler {
			private get { return recoverableErrorCallback; }
			set { recoverableErrorCallback = (value); }
		}

		public void AddBattleAPICommand(ProtocolType type, string command, global::System.Action<string> responseCallback) {
			AddCommand(new BattleAPICommand(type, command, responseCallback));
		}

		private void AddCommand(Command cmd) {
			if(cmd == null){
				return;
			}
			if(IsWaitingCommand()) {
				EnqueueCommand(cmd);
			} else {
				ExecuteCommand(cmd);
			}
		}

		/// <summary>
		/// Runs the callback at once when nothing is pending; otherwise stores it, replacing any
		/// earlier one, until the queue drains.
		/// </summary>
		public void SetCallbackFinishAll(Action callback) {
			if(IsWaitingCommand()) {
				finishAllCallback = callback;
			} else {
				if(callback != null) callback();
			}
		}

		/// <summary>
		/// Busy is judged from ProtoMgr's shared responseCallback, so a pending request sent by any
		/// other code also makes new commands queue.
		/// </summary>
		private bool IsWaitingCommand() {
			return proto_cl.ProtoMgr.instance.responseCallback != null;
		}

		private void ExecuteCommand(Command cmd) {
			cmd.Execute(OnFinishCommand, OnRecoverableError);
		}

		/// <summary>
		/// Chained from each command's callbackAfter, so the queue advances only after the previous
		/// response has been handled.
		/// </summary>
		private void OnFinishCommand() {
			if(waitCommand.Count > 0) {
				Command nextCommand = waitCommand.Dequeue();
				ExecuteCommand(nextCommand);
			} else if(finishAllCallback != null) {
				Action callback = finishAllCallback;
				finishAllCallback = null;
				callback();
			}
		}

		/// <summary>
		/// The failed command never calls callbackAfter, so nothing would advance the queue;
		/// clearing it leaves the queue empty for new commands.
		/// </summary>
		private void OnRecoverableError() {
			waitCommand.Clear();
			finishAllCallback = null;
			if(recoverableErrorCallback != null) {
				RecoverableErrorCalback callback = recoverableErrorCallback;
				recoverableErrorCallback = null;
				callback();
			}
		}

		private void EnqueueCommand(Command command) {
			waitCommand.Enqueue(command);
		}

		private abstract class Command {
			public abstract void Execute(System.Action callbackAfter, RecoverableErrorCalback recoverableErrorCb);
		}

		private class BattleAPICommand : Command {
			private ProtocolType type;
			private string command;
			private System.Action<string> callback;
			public BattleAPICommand(ProtocolType type, string command, global::System.Action<string> callback) {
				this.type = type;
				this.command = command;
				this.callback = callback;
			}

			/// <summary>
			/// Story sends the same request as TeamSolo. Parameter requests get no error callback
			/// and always proceed to callbackAfter.
			/// </summary>
			public override void Execute(System.Action callbackAfter, RecoverableErrorCalback recoverableErrorCb) {
				switch (type) {
					case ProtocolType.Parameter:
					SendParameter(callbackAfter); break;
					case ProtocolType.TeamSolo:case ProtocolType.Story:
					SendTeamSolo(callbackAfter, recoverableErrorCb); break;
					case ProtocolType.PvPSolo:
					SendPvPSolo(callbackAfter, recoverableErrorCb);break;
				}
			}
			
			/// <summary>
			/// Turns on ProtoMgr retry for this request. A null response is logged but still passed
			/// to the command's callback, and the second response argument is ignored.
			/// </summary>
			private void SendParameter(System.Action callbackAfter) {
				var data = new proto.LibbattleParamSendData();
				data.cmd = this.command;
				proto_cl.ProtoMgr.instance.EnableRetry();
				proto_cl.ProtoMgr.instance.responseCallback = (string arg1, bool arg2) => {
					if(arg1 == null) { Dbg.LogError("Invalid response."); }
					if(callback != null) callback(arg1);
					if(callbackAfter != null) callbackAfter();
				};
				proto_cl.ProtoMgr.instance.LibbattleParamSend(data);
			}

			/// <summary>
			/// Holds the battle direction's end wait until OnReceiveBattle releases it, and gives
			/// ProtoMgr a way to rebuild this request marked as a retry.
			/// </summary>
			private void SendTeamSolo(System.Action callbackAfter, RecoverableErrorCalback recoverableErrorCb){
				LockBattleDirectionWait();
				var data = new proto.LibbattleTeamBattleSendData();
				data.cmd = this.command;
				proto_cl.ProtoMgr.instance.getRetryData = () => GetRetryData(data);
				proto_cl.ProtoMgr.instance.responseCallback = (string arg1, bool arg2) => {
					OnReceiveBattle (arg1, arg2, callbackAfter, recoverableErrorCb);
				};
				proto_cl.ProtoMgr.instance.LibbattleTeamBattleSend(data);
			}

			private void SendPvPSolo(System.Action callbackAfter, RecoverableErrorCalback recoverableErrorCb){
				LockBattleDirectionWait();
				var data = new proto.LibbattlePvpSendData();
				data.cmd = this.command;
				proto_cl.ProtoMgr.instance.getRetryData = () => GetRetryData(data);
				proto_cl.ProtoMgr.instance.responseCallback = (string arg1, bool arg2) => {
					OnReceiveBattle (arg1, arg2, callbackAfter, recoverableErrorCb);
				};
				proto_cl.ProtoMgr.instance.LibbattlePvpSend(data);
			}

			/// <summary>
			/// On a recoverable error the command's own callback and callbackAfter are skipped and
			/// only the error callback runs.
			/// </summary>
			private void OnReceiveBattle(string arg1, bool hasRecoverableError, System.Action callbackAfter, RecoverableErrorCalback recoverableErrorCb) {
				if(arg1 == null) { Dbg.LogError("Invalid response."); }
				UnockBattleDirectionWait();
				var hrErr = hasRecoverableError;
				if(WebCommandQueue.testRecoverableErrorNextResponseForDebug) {
					hrErr = true;
					WebCommandQueue.testRecoverableErrorNextResponseForDebug = false;
				}
				UnityEngine.Debug.Log(
					string.Format(
						"[OnReceiveBattle] hasRecoverableError({0})", hrErr
					)
				);
				if(hrErr){
					if(recoverableErrorCb != null) recoverableErrorCb();
				} else {
					if(callback != null) callback(arg1);
					if(callbackAfter != null) callbackAfter();
				}
			}

			/// <summary>
			/// Serializes the request with is_retry set to 1 through a hook that captures the
			/// payload instead of sending it, then restores the old is_retry so the data object is
			/// left as it was.
			/// </summary>
			private string GetRetryData(proto.LibbattleTeamBattleSendData data) {
				var hook = new RetryDataFook();
				var tmp = data.is_retry;
				data.is_retry = 1;
				hook.LibbattleTeamBattleSend(data);
				data.is_retry = tmp;
				return hook.retryData;
			}
			private string GetRetryData(proto.LibbattlePvpSendData data) {
				var hook = new RetryDataFook();
				var tmp = data.is_retry;
				data.is_retry = 1;
				hook.LibbattlePvpSend(data);
				data.is_retry = tmp;
				return hook.retryData;
			}

			/// <summary>
			/// Lock and unlock both do nothing when no battle direction exists.
			/// </summary>
			private void LockBattleDirectionWait() {
				if(BattleDirectionMgr.I == null || BattleDirectionMgr.I.direction == null) return;
				BattleDirectionMgr.I.direction.BeginWaitEndCallback();
			}
			private void UnockBattleDirectionWait() {
				if(BattleDirectionMgr.I == null || BattleDirectionMgr.I.direction == null) return;
				BattleDirectionMgr.I.direction.EndWaitEndCallback();
			}

			private class RetryDataFook : proto.ProtoGen {
				string _retryData;
				public string retryData {
					get { return _retryData; }
					set { _retryData = value; }
				}
				/// <summary>
				/// Records the payload and returns 0 without sending it.
				/// </summary>
				protected override int SendCall(string send, global::proto.PROTO_METHOD_DEF method, ProtoRecvFunc func) {
					retryData = send;
					return 0;
				}
			}
		}
	}
}
