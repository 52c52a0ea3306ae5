/*
 * Runs the birth-date registration flow using two windows loaded asynchronously in Initialize: an
 * age input window and a confirmation window. ExecAgeRegisterProcess opens the input window, or
 * sets open_request so it opens as soon as its load finishes. Choosing a year and month stores
 * them and shows the confirmation. Cancelling the confirmation returns to input, and cancelling
 * input raises OnCancelAgeRegisterFunc. Confirming subscribes to a purchase-limit callback, on the
 * GALBELIA manager or the store manager depending on settings, and sends the birth date. The reply
 * closes the confirmation, unsubscribes and raises OnCompleteAgeRegisterFunc.
 */
using UnityEngine;

namespace ui
{
	namespace cmn
	{
		public class AgeRegisterExecutor
		{
			private CmnAgeInputWindow ageInputWindow;
			private CmnWindow02 confirmWindow;

			private int sendYear;
			private int sendMonth;
			private bool open_request = false;

			public event System.Action	OnCompleteAgeRegisterFunc;
			public event System.Action	OnCancelAgeRegisterFunc;

			public bool Initialize()
			{
				UIMgr.create2DAsync("Cmn_WindowAgeChk", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
					if(obj == null) return;
					ageInputWindow = obj.GetComponent<CmnAgeInputWindow>();
					if(ageInputWindow != null)
					{
						ageInputWindow.Initialize();
						ageInputWindow.OnRegisterFunc += OnDecisionAgeInput;
						ageInputWindow.OnCancelFunc += OnCancelAgeInput;
					}
					// Both windows load hidden and appear only through Open.
					obj.SetActive(false);
					// Replays an open that was requested before this window had loaded.
					if(open_request) {
						open_request = false;
						ageInputWindow.Open();
					}
				});

				UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
					if(obj == null) return;
					confirmWindow = obj.GetComponent<CmnWindow02>();
					if(confirmWindow != null)
					{
						confirmWindow.Initialize();
						confirmWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));
						confirmWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON,0,0));
						confirmWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON,0,10));
						confirmWindow.onLeftButtonFunc += OnDecisionConfirm;
						confirmWindow.onRightButtonFunc += OnCancelConfirm;
						// Back acts like cancel and returns to age input.
						confirmWindow.notifyBackFunc += OnCancelConfirm;
					}
					obj.SetActive(false);
				});

				// Returns true at once, while the windows may still be loading.
				return true;
			}
			/// <summary>
			/// Destroys both window objects, so ExecAgeRegisterProcess afterwards only records an
			/// open request.
			/// </summary>
			public void Release()
			{
				if(ageInputWindow != null)
				{
					MonoBehaviour.Destroy(ageInputWindow.gameObject);
					ageInputWindow = null;
				}
				if(confirmWindow != null)
				{
					MonoBehaviour.Destroy(confirmWindow.gameObject);
					confirmWindow = null;
				}
			}
			
			public void ExecAgeRegisterProcess()
			{
				if(ageInputWindow != null) {
					ageInputWindow.Open();
				}
				else {
					open_request = true;
				}
			}

			private void OnDecisionAgeInput(int year, int month)
			{
				//次操作入力
				sendYear = year;
				sendMonth = month;
				ageInputWindow.Close();
				// The confirmation text is built from the chosen year and month.
				confirmWindow.SetBodyText(StrTable.format(StrTable.MAIN_ID.SHOP, 50, 2, year, month));
				confirmWindow.Open();
			}
			
			private void OnCancelAgeInput()
			{
				//年齢登録キャンセル
				ageInputWindow.Close();

				if(OnCancelAgeRegisterFunc != null)
					OnCancelAgeRegisterFunc();

			}

			private void OnDecisionConfirm()
			{
				//年齢登録決定==送信
				proto.PurchaseLimitSetBirthDateSendData data = new proto.PurchaseLimitSetBirthDateSendData(){
					year=(short)sendYear,
					month=(sbyte)sendMonth,
				};
				// The handler is attached before sending, so the reply cannot arrive unobserved.
				// The same setting later chooses where to unsubscribe, so it has to stay unchanged
				// in between.
				if(TSingleton<SettingsMgr>.I.settings.galbelia)
					TMonoBehaviourSingleton<GALBELIAMgr>.I.me_monthry_purchase_callback += OnReceiveAgeRegister;
				else
					ServiceLocator<StoreMgr>.I.monthry_purchase_callback += OnReceiveAgeRegister;
				proto_cl.ProtoMgr.instance.PurchaseLimitSetBirthDateSend(data);
			}
			private void OnCancelConfirm()
			{
				//年齢登録キャンセル
				confirmWindow.Close();
				ageInputWindow.Open();
			}

			private void OnReceiveAgeRegister()
			{
				// The confirmation window may already be released, so it is closed only if
				// present.
				if(confirmWindow != null)
					confirmWindow.Close();
				if(TSingleton<SettingsMgr>.I.settings.galbelia)
					TMonoBehaviourSingleton<GALBELIAMgr>.I.me_monthry_purchase_callback -= OnReceiveAgeRegister;
				else
					ServiceLocator<StoreMgr>.I.monthry_purchase_callback -= OnReceiveAgeRegister;

				if(OnCompleteAgeRegisterFunc != null) OnCompleteAgeRegisterFunc();
			}


		}	//class

	}	//namespace cmn
}	//namespace ui
