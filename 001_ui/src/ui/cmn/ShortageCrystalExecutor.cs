/*
 * Runs the flow for buying crystals when the user is short: an external manager or an age check
 * first, then a buy window, an optional confirm window, and events for the caller. Initialize
 * requests three windows asynchronously; each Open method sets a pending flag if its window has
 * not loaded yet, and the load callback opens the window once ready. Choosing a product closes the
 * buy window, and its close-animation callback opens the confirm window through
 * openConfirmWindowFunc, which copies the chosen crystal info across. onBuyCrystalFunc and
 * onCancelBuyCrystalFunc report the outcome, and a scene change calls Release, which destroys the
 * windows and clears both events.
 */
using System;
using UnityEngine;

namespace ui.cmn
{
	/// <summary>
	/// クリスタルの購入確認処理をまとめたクラス.
	/// </summary>
	public class ShortageCrystalExecutor : TSingleton<ShortageCrystalExecutor>
	{
		/// <summary>
		/// クリスタルの情報.
		/// </summary>
		public class CrystalInfo
		{
			public string   name;                 // クリスタルの名称.
			public string   formattedPrice;       // 価格（表示用）.
			public int      productNum;           // 基本クリスタルの数.
			public int      freeProductNum;       // 無償クリスタルの数.
			public int      freeBonusProductNum;  // 新規購入のボーナスクリスタル.
			public int      price;                // 価格（実際の処理に使用する生の値）.
			public int      pictid;               // 表示に使用する画像のピクトID.

			/// <summary>
			/// Base plus free crystals, e.g. 100 + 10 = 110; freeTotalProductNum2 also adds the
			/// new-purchase bonus, so a bonus of 5 gives 115.
			/// </summary>
			public int freeTotalProductNum
			{
				get { return productNum + freeProductNum; }
			}

			public int freeTotalProductNum2
			{
				get { return productNum + freeProductNum + freeBonusProductNum; }
			}
		};

	        public event System.Action onCancelBuyCrystalFunc;  // クリスタルを購入しない場合に実行（コールバックを直接登録せずに、メインメニューを残しつつ購入中止できるように独自に定義）.
		public event System.Action onBuyCrystalFunc;        // クリスタルを購入する場合に実行（コールバックを直接登録せずに、メインメニューを残しつつ購入できるように独自に定義）.

		private bool         init;                   // 初期化されたかどうか.
		private CmnBuyCrystalWindow buyCrystalWindow;	// クリスタル購入ウインドウ.
		/// <summary>
		/// Pending-open flag, set when OpenBuyCrystalWindow runs before the window has loaded and
		/// consumed by the load callback; the confirm and detail flags work the same way for their
		/// windows.
		/// </summary>
		private bool buyCrystalWindowOpen;	// ウィンドウが開いているかどうか.
		private CmnBuyCrystalConfirmWindow buyCrystalConfirmWindow;	// クリスタル購入確認ウインドウ.
		private bool buyCrystalConfirmWindowOpen;	// 確認ウィンドウが開いているかどうか.
		private CmnCrystalDetailWindow crystalDetailWindow;		// クリスタル詳細ウインドウ.
		private bool crystalDetailWindowOpen;	// 詳細ウィンドウが開いているかどうか.
		private menu.Menu    mainMenuBtn;  // 戻る用のメニューボタン.
		/// <summary>
		/// Holds OpenConfirmWindow between the buy button and the end of the buy window's close
		/// animation; null means closing should open nothing.
		/// </summary>
		private System.Action     openConfirmWindowFunc;  // クリスタルの購入を確認するウインドウを開く.

		// 詳しい情報を表示するか.
		public bool   IsDetailed { get { return gll; } private set { gll = value; } }
		private bool  gll;

		public ShortageCrystalExecutor()
		{}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <returns>初期化が完了したかどうか.</returns>
		public bool Initialize()
		{
			// Later calls return at once, so the windows are requested and the scene callback
			// added only once until Release resets init.
			if (init) { return true; }
			// SQMK連携Modが有効になっているなら、SQMKのほうを有効にしてもらう.
			if (TSingleton<SettingsMgr>.Current.settings.galbelia && TMonoBehaviourSingleton<GALBELIAMgr>.instanceNoCreate == null)
			{
				// Creates the GALBELIA manager only when the setting is on and no instance exists yet,
				// so ExecShortageProcess can call Show on it.
				TMonoBehaviourSingleton<GALBELIAMgr>.instance.Initialize();
			}
			// 購入ウインドウを作成.
			SetupBuyCrystalWindow();
			// 購入確認ウインドウを作成.
			SetupBuyCrystalConfirmWindow();
			// 詳細ウインドウを作成.
			SetupCrystalDetailWindow();
			// シーンが切り替わったら、最初のタイミングで消して良い.
			TSingleton<scene.SimpleSceneMgr>.Instance.rendition_s_start_callback += OnChangeScene;

			// 初期化終了.
			init = true;

			return true;
		}

		/// <summary>
		/// 後始末.
		/// </summary>
		public void Release()
		{
			// 購入ウインドウを削除.
			if (buyCrystalWindow != null) {
				GameObject.Destroy(buyCrystalWindow.gameObject);
				buyCrystalWindow = null;
			}
			// 確認ウインドウを削除.
			if (buyCrystalConfirmWindow != null) {
				GameObject.Destroy(buyCrystalConfirmWindow.gameObject);
				buyCrystalConfirmWindow = null;
			}
			// 詳細ウインドウを削除.
			if (crystalDetailWindow != null) {
				GameObject.Destroy(crystalDetailWindow.gameObject);
				crystalDetailWindow = null;
			}
			// シーンのコールバックを削除
			if (init) {
				TSingleton<scene.SimpleSceneMgr>.Instance.rendition_s_start_callback -= OnChangeScene;
			}
			// コールバックを削除しておく.
			onCancelBuyCrystalFunc = null;
			onBuyCrystalFunc = null;
			// 初期化していない状態に戻す.
			init = false;
			// インスタンスを消しておく.
			TSingleton<ShortageCrystalExecutor>.delete();
		}
		/// <summary>
		/// シーン切り替え時のコールバック.
		/// </summary>
		private void OnChangeScene() { this.Release(); }

		/// <summary>
		/// クリスタル購入ウインドウを作成する.
		/// </summary>
		private void SetupBuyCrystalWindow()
		{
			UIMgr.create2DAsync("Cmn_WindowBuy01", Global.ANCHOR.C, Global.LAYER.N, go =>
			{
				if (go == null) { return; }
				buyCrystalWindow = go.GetComponent<CmnBuyCrystalWindow>();
				if (buyCrystalWindow != null)
				{
					buyCrystalWindow.Initialize();
					// ボタンのコールバックを設定する.
					buyCrystalWindow.onBuyButtonFunc += this.OnBuyCrystalButton;
					buyCrystalWindow.onCancelButtonFunc += this.OnCancelBuyCrystalWindow;
					buyCrystalWindow.endedCloseAnimationFunc += this.OnCloseBuyCrystalWindow;
				}

				// The loaded window starts hidden and is shown only through Open, either here for
				// a pending request or later through OpenBuyCrystalWindow.
				go.SetActive(false);

				if (buyCrystalWindowOpen)
				{
					buyCrystalWindowOpen = false;
					buyCrystalWindow.Open();
				}
			}, this);
		}

		/// <summary>
		/// クリスタル購入ウインドウを開く.
		/// </summary>
		public void OpenBuyCrystalWindow()
		{
			if (buyCrystalWindow == null)
			{
				buyCrystalWindowOpen = true;
			}
			else
			{
				buyCrystalWindow.Open();
			}
		}

		/// <summary>
		/// 詳細ウインドウを作成する.
		/// </summary>
		private void SetupCrystalDetailWindow()
		{
			UIMgr.create2DAsync("Cmn_WindowBuy03", Global.ANCHOR.C, Global.LAYER.N, a =>
			{
				if (a == null) { return; }
				crystalDetailWindow = a.GetComponent<CmnCrystalDetailWindow>();
				if (crystalDetailWindow != null)
				{
					crystalDetailWindow.Initialize();
				}

				a.SetActive(false);

				if (crystalDetailWindowOpen)
				{
					crystalDetailWindowOpen = false;
					crystalDetailWindow.Open();
				}
			}, this);
		}

		/// <summary>
		/// クリスタル詳細ウインドウを開く.
		/// </summary>
		/// <param name="_isDetailedDescription">詳しい説明を表示するかどうか.</param>
		public void OpenCrystalDetailWindow(bool _isDetailedDescription)
		{
			// The flag is stored before opening, so it is already set whether the window opens now
			// or after it has loaded.
			IsDetailed = _isDetailedDescription;
			if (crystalDetailWindow == null)
			{
				crystalDetailWindowOpen = true;
			}
			else
			{
				crystalDetailWindow.Open();
			}
		}

		/// <summary>
		/// 購入確認ウインドウを作成する.
		/// </summary>
		private void SetupBuyCrystalConfirmWindow()
		{
			UIMgr.create2DAsync("Cmn_WindowBuyChk01", Global.ANCHOR.C, Global.LAYER.N, a =>
			{
				if (a == null) { return; }
				buyCrystalConfirmWindow = a.GetComponent<CmnBuyCrystalConfirmWindow>();
				if (buyCrystalConfirmWindow != null)
				{
					buyCrystalConfirmWindow.Initialize();
					// ボタンのコールバックを設定する.
					buyCrystalConfirmWindow.onBuyButtonFunc += this.OnBuyButtonConfirmWindow;
					buyCrystalConfirmWindow.onCancelButtonFunc += this.OnCloseButtonConfirmWindow;
				}

				a.SetActive(false);

				if (buyCrystalConfirmWindowOpen)
				{
					buyCrystalConfirmWindowOpen = false;
					buyCrystalConfirmWindow.Open();
				}
			}, this);
		}

		/// <summary>
		/// クリスタル購入確認ウインドウを開く.
		/// </summary>
		private void OpenBuyCrystalConfirmWindow()
		{
			if (buyCrystalConfirmWindow == null)
			{
				buyCrystalConfirmWindowOpen = true;
			}
			else
			{
				buyCrystalConfirmWindow.Open();
			}
		}

		/// <summary>
		/// 設定と年齢の登録状況に応じて、クリスタル購入ウインドウを開くか、年齢確認を行うかを判断する.
		/// </summary>
		public void ExecShortageProcess()
		{
			if (!init) { Initialize(); }

			// SQMK連携Modが有効になっているなら、SQMKのほうを表示.
			if (TSingleton<SettingsMgr>.Current.settings.galbelia)
			{
				// With this setting on, the age check is skipped and the buy window opens only if
				// the external manager reports success.
				TMonoBehaviourSingleton<GALBELIAMgr>.Instance.Show((success) => { if (success) OpenBuyCrystalWindow(); });
			}
			else
			{
				// 年齢取得処理.
				StoreMgr store = ServiceLocator<StoreMgr>.Instance;
				// Three cases: age already registered opens the buy window; no age information yet
				// sends a request answered by OnAgeSetting; otherwise the age registration window
				// opens, and its cancel goes through OnCancelBuyCrystalWindow.
				if (store.is_age_setteing_complete)
				{
					// クリスタル購入ウインドウを開く.
					OpenBuyCrystalWindow();
				}
				else if (store.age_setting_info == null)
				{
					// 年齢設定情報を取得.
					if (!store.AgeSettingInformationAcquisitionSend(OnAgeSetting))
					{ 
						// 年齢の登録を求められない場合は、クリスタル購入画面へ.
						OpenBuyCrystalWindow();
					}
				}
				else
				{
					// 年齢確認ウインドウを開く.
					store.OpenAgeRegisterWindow(OnCompleteAge, OnCancelBuyCrystalWindow);
				}
			}

		}

		/// <summary>
		/// 年齢取得コールバック.
		/// </summary>
		private void OnAgeSetting()
		{
			StoreMgr store = ServiceLocator<StoreMgr>.Instance;
			// Runs after the age information request, repeating the same check as
			// ExecShortageProcess to choose between the buy window and age registration.
			if (store.is_age_setteing_complete)
			{
				// クリスタル購入ウインドウを開く.
				OpenBuyCrystalWindow();
			}
			else
			{
				// 年齢確認ウインドウを開く.
				store.OpenAgeRegisterWindow(OnCompleteAge, OnCancelBuyCrystalWindow);
			}
		}

		/// <summary>
		/// 年齢設定完了時.
		/// </summary>
		private void OnCompleteAge()
		{
			// クリスタル購入ウインドウを開く.
			OpenBuyCrystalWindow();
		}

		/// <summary>
		/// クリスタル購入ウインドウの、購入ボタンのコールバック.
		/// </summary>
		private void OnBuyCrystalButton()
		{
			// デバイス紐付けの場合、確認無しで購入処理を行う
			if (this.buyCrystalWindow.currentMode == CmnBuyCrystalWindow.Mode.DEVICE)
			{
				this.OnBuyCrystal();
			}
			else
			{
				// クリスタル購入確認ウインドウを開く.
				this.openConfirmWindowFunc = this.OpenConfirmWindow;
			}

			// The buy window always closes here; outside DEVICE mode, its close-animation callback
			// is what opens the confirm window.
			this.buyCrystalWindow.Close();
		}

		/// <summary>
		///  クリスタル購入ウインドウの、購入しないボタンのコールバック.
		/// </summary>
		private void OnCancelBuyCrystalWindow()
		{
			// Backing out without buying reopens the main menu buttons if a menu instance exists
			// in the scene.
			this.mainMenuBtn = TSceneBaseBehaviourSingleton<menu.Menu>.Instance;
			if (this.mainMenuBtn != null)
			{
				this.mainMenuBtn.OpenMenuBtn();
			}

			// クリスタル購入ウインドウに登録しているコールバックを削除しておく.
			this.openConfirmWindowFunc = null;

			this.buyCrystalWindow.Close();

			if (this.onCancelBuyCrystalFunc != null)
			{
				this.onCancelBuyCrystalFunc();
			}
		}

		/// <summary>
		/// クリスタル購入ウインドウを閉じた際のコールバック.
		/// </summary>
		private void OnCloseBuyCrystalWindow()
		{
			if (this.openConfirmWindowFunc != null)
			{
				this.openConfirmWindowFunc();
			}

			// Cleared after running, so a later close, such as one from cancel, opens nothing.
			this.openConfirmWindowFunc = null;
		}

		/// <summary>
		/// クリスタル購入確認ウインドウを開く.
		/// </summary>
		private void OpenConfirmWindow()
		{
			// クリスタル情報を取得する.
			buyCrystalConfirmWindow.CurrentInfo = buyCrystalWindow.PurchasedCrystalInfo;

			OpenBuyCrystalConfirmWindow();
		}

		/// <summary>
		/// クリスタル購入確認ウインドウの「はい」ボタンを押した際のコールバック.
		/// </summary>
		private void OnBuyButtonConfirmWindow()
		{
			OnBuyCrystal();
		}

		/// <summary>
		/// クリスタル購入確認ウインドウの「いいえ」ボタンを押した際のコールバック.
		/// </summary>
		private void OnCloseButtonConfirmWindow()
		{
			this.buyCrystalConfirmWindow.Close();

			if (this.onCancelBuyCrystalFunc != null)
			{
				this.onCancelBuyCrystalFunc();
			}

			// Declining in the confirm window reports a cancel and then returns the user to the
			// buy window to choose again.
			this.buyCrystalWindow.Open();
		}

		/// <summary>
		/// クリスタルを購入する処理.
		/// </summary>
		private void OnBuyCrystal()
		{
			// Both the DEVICE path and the confirm window's Yes button end here; what the purchase
			// does beyond closing is left to the onBuyCrystalFunc subscribers.
			this.buyCrystalConfirmWindow.Close();

			if (this.onBuyCrystalFunc != null)
			{
				this.onBuyCrystalFunc();
			}
		}
	}

}
