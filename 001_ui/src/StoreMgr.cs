/*
 * Runs Google Play in-app purchasing by coordinating three sources: store plugin events,
 * game-server requests with their on… reply handlers, and per-frame polling in Update.
 * Initialization runs in order: the store's billing check, then the server product list with its
 * monthly spending limit, then a store inventory query that builds item_list and collects
 * purchases the store still holds. A bought item moves through queues: store success adds it to
 * m_comp_goo_purchase_list, a server grant moves it to m_consume_data_list, and a store consume
 * ends with purchase_callback. Two bitmask fields record which server and store requests are in
 * flight. While any communication bit is set, a screen wall is shown and Update and Purchase hold
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Prime31;

/// <summary>
/// Store results reach this component only through handlers attached in OnEnable, so a disabled
/// instance misses them. The queues, flags and callbacks in the fields at the end are shared by
/// every public method and every handler.
/// </summary>
public class StoreMgr : INSMonoBehaviour
{
	//公開鍵を設定してください ここから
    private const string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	//ここまで

    void Start()
    {
        // Lets a scene change abort an open age-registration window. OnDestroy removes the same
        // handler so the scene manager does not keep calling a destroyed component.
        scene.SimpleSceneMgr.Instance.rendition_s_start_callback += onChangeScene;
    }

    protected override void OnDestroy()
    {
        // Detaches from the scene manager before the base teardown, mirroring Start.
        scene.SimpleSceneMgr.Instance.rendition_s_start_callback -= onChangeScene;
        base.OnDestroy();
    }

	//-------------------------------------------------------
    void OnApplicationPause(bool pauseStatus)
	{
        // Pausing counts as losing the server session. Resuming reconnects and may rerun
        // Initialize when a setup request was cut off.
        Dbg.Log("StoreMgr.OnApplicationPause: pauseStatus[" + pauseStatus + "]");

        if (pauseStatus)
        {
            SessionOut();
        }
        else
        {
            SessionStart();
        }
	}

	//-------------------------------------------------------
    void Update()
    {
		// Update is the polling loop that advances queued purchases. Nothing advances before
		// Initialize has started or while the session is out.
		if (!m_init)
		{
			return;
		}

		if (!m_sv_connect)
		{
			return;
		}

        if (get_iap)
        {
            // The branch order sets the priority. Items the server already granted are consumed on
            // the store first. Next, a store-confirmed purchase is sent for a grant. Only when
            // both queues are empty is the bulk restore of inventory-time purchases sent. Each
            // branch also needs CanProcess, so at most one step starts per frame, and only when no
            // request is in flight.
            if (is_consume_item)
            {
                if (CanProcess())
                {
                    GooglePlayPurchaseProductComplete();
                }
            }
            else if (is_comp_item)
            {
                if (CanProcess())
                {
                    GooglePlayPurchaseProductCompleteSend();
                }
            }
            else
            {
                // Purchases the store still held at inventory time are sent to the server together
                // in one restore request.
                if (0 < m_unresolved_purchases_list.Count)
                {
                    if (CanProcess())
                    {
                        GooglePlayPurchaseProductRestoreSend();
                    }
                }
            }
        }
    }

	//-------------------------------------------------------
    void OnEnable()
    {
       	// Listen to all events
       	GoogleIABManager.billingSupportedEvent			+= billingSupportedEvent;
       	// Each handler added here has a matching removal in OnDisable; a missing pair would leave
       	// the static event holding this instance.
       	GoogleIABManager.billingNotSupportedEvent		+= billingNotSupportedEvent;
       	GoogleIABManager.queryInventorySucceededEvent	+= queryInventorySucceededEvent;
       	GoogleIABManager.queryInventoryFailedEvent		+= queryInventoryFailedEvent;
       	GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
       	GoogleIABManager.purchaseSucceededEvent			+= purchaseSucceededEvent;
       	GoogleIABManager.purchaseFailedEvent			+= purchaseFailedEvent;
       	GoogleIABManager.consumePurchaseSucceededEvent	+= consumePurchaseSucceededEvent;
       	GoogleIABManager.consumePurchaseFailedEvent		+= consumePurchaseFailedEvent;
    }

	//-------------------------------------------------------
    void OnDisable()
    {
       	// Remove all event handlers
       	GoogleIABManager.billingSupportedEvent			-= billingSupportedEvent;
       	GoogleIABManager.billingNotSupportedEvent		-= billingNotSupportedEvent;
       	GoogleIABManager.queryInventorySucceededEvent	-= queryInventorySucceededEvent;
       	GoogleIABManager.queryInventoryFailedEvent		-= queryInventoryFailedEvent;
       	GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
       	GoogleIABManager.purchaseSucceededEvent			-= purchaseSucceededEvent;
       	GoogleIABManager.purchaseFailedEvent			-= purchaseFailedEvent;
       	GoogleIABManager.consumePurchaseSucceededEvent	-= consumePurchaseSucceededEvent;
       	GoogleIABManager.consumePurchaseFailedEvent		-= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// A scene change releases an unfinished age-registration executor without running its
    /// completion or cancel callbacks.
    /// </summary>
    void onChangeScene()
    {
        // 設定中断する
        if (m_age_win != null)
        {
            m_age_win.Release();
            m_age_win = null;
        }
    }

	//=========================================================
	// Public
	//=========================================================

	//-------------------------------------------------------
	public event System.Action<ErrorStatus, int, string>	error_callback;
	/// <summary>
	/// product_list_callback fires at the end of queryInventorySucceededEvent, after item_list has
	/// been rebuilt and the pending queues reset.
	/// </summary>
	public event System.Action								product_list_callback;	// 製品リスト取得完了コールバック
	/// <summary>
	/// purchase_callback fires once per successful store consumption. It carries the matching
	/// ItemData (null when the product id is not in item_list), the server grant data and the
	/// purchased flag.
	/// </summary>
	public event System.Action<PurchaseItemData>			purchase_callback;
	/// <summary>
	/// purchase_cancelled_callback is raised only for store error code -1005 and receives the raw
	/// error text; every other purchase failure goes to error_callback.
	/// </summary>
	public event System.Action<string>						purchase_cancelled_callback;
	/// <summary>
	/// monthry_purchase_callback fires on every SetMonthryPurchase call, so after each
	/// product-list, grant and restore reply that carries data.
	/// </summary>
	public event System.Action								monthry_purchase_callback;
	/// <summary>
	/// True while any server request inside GameSV.Communication is pending; the AgeLimit bit alone
	/// does not count.
	/// </summary>
	public bool get_conn { get { return IsGameSvFlags(GameSV.Communication); } }
	/// <summary>
	/// True while the store is initializing, querying, purchasing or consuming. AcquiredProduct is
	/// outside Store.Communication, so a loaded product list does not count as busy.
	/// </summary>
	public bool get_store_conn { get { return IsStoreFlags(Store.Communication); } }
	public bool get_item_get { get { return IsStoreFlags(Store.AcquiredProduct); } }
	/// <summary>
	/// Constant true, so the get_iap gate in Update never blocks.
	/// </summary>
	public bool get_iap { get { return true; } }	// 課金システム使用可能フラグ
	/// <summary>
	/// Right after a consume starts, m_consume_process is set to this value. When it is false,
	/// CanProcess and Purchase stay blocked until NextConsumeProcess is called.
	/// </summary>
	public bool goo_complete_process_flow
	{
		get { return m_auto_consume_process; }		// 自動消費フラグ取得
		set { m_auto_consume_process = value; }		// 自動消費フラグ設定
	}
	/// <summary>
	/// Store-confirmed purchases still waiting to be granted by the server.
	/// </summary>
	public bool is_comp_item { get { return 0 < m_comp_goo_purchase_list.Count; } }	// 消費待ち GooglePlay課金製品データありフラグ
	/// <summary>
	/// Server-granted purchases still waiting to be consumed on the store.
	/// </summary>
	public bool is_consume_item { get { return 0 < m_consume_data_list.Count; } }	// 消費待ち課金製品データありフラグ
	public List<StoreMgr.ItemData> item_list { get { return m_item_list; } }		// 課金アイテム情報

	//-------------------------------------------------------
	public bool is_age_setteing_complete	// 年齢設定完了しているか
	{
		get
		{
			// Settled only when limit info exists and max_currency is not negative. For example,
			// max_currency -1 reads as not set, while 0 or 5000 read as set.
			if (m_monthry_purchase == null)
			{
				return false;
			}
			if (m_monthry_purchase.max_currency < 0)
			{
				return false;
			}
			return true;
		}
	}
	public proto.MonthryPurchaseInfo age_setting_info		// 月間課金制限情報
	{
		get
		{
			return m_monthry_purchase;
		}
	}

	//-------------------------------------------------------
	public int current_point_limit_amount	// 現在のポイント購入金額
	{
		get
		{
			// Falls back to 0 before the first product-list reply. With 0, Purchase's check
			// against BonusPoint fails for any BonusPoint of 0 or more.
			return (m_goo_show_data != null) ? m_goo_show_data.limit_currency : 0;
		}
	}

	//-------------------------------------------------------
	// 年齢情報取得送信
	public bool AgeSettingInformationAcquisitionSend(System.Action callback_func)
	{
		// Only fetches when no limit info exists yet. It returns false without calling
		// callback_func when info is already present.
		if (m_monthry_purchase != null)
		{
			return false;
		}
		m_age_limit_callback = callback_func;

		// 年齢設定のために取得処理を行う
        SetGameSvFlags(GameSV.AgeLimit, GameSV.AgeLimit);
        // The AgeLimit bit tells onGooglePlayPurchaseProductShow that this request was for limit
        // info only, so that reply skips the store inventory query.
        GooglePlayPurchaseProductShowSend();

		return true;
	}

	//-------------------------------------------------------
	// 月間課金制限情報を設定する
	public void SetMonthryPurchase(proto.MonthryPurchaseInfo info)
	{
		// Stores the info before running callbacks, so they see the new values. The age-limit
		// callback is one-shot and cleared after it runs; the public event fires every time.
		m_monthry_purchase = info;

		if (m_age_limit_callback != null)
		{
			m_age_limit_callback();		// コールバックの呼び出し
			m_age_limit_callback = null;
		}

        // コールバックの実行
        if (monthry_purchase_callback != null)
        {
            monthry_purchase_callback();
        }
	}

	//-------------------------------------------------------
	public void OpenAgeRegisterWindow(System.Action complete_callback, System.Action cancel_callback)
	{
		// 年齢設定を行うエグゼキュータを作成する
		if (m_age_win == null)
		{
            // The executor is created once and reused by later calls until completion or a scene
            // change releases it.
            m_age_win = new ui.cmn.AgeRegisterExecutor();

            // コールバックの登録
            m_age_win.OnCompleteAgeRegisterFunc += new System.Action(this.OnCompleteAgeRegisterFunc);
            m_age_win.OnCancelAgeRegisterFunc += new System.Action(this.OnCancelAgeRegisterFunc);

            // 初期化
            m_age_win.Initialize();
        }

        // 年齢設定エグゼキュータを実行する
        if (m_age_win != null)
        {
            // Each call replaces the pending callbacks, so only the most recent caller's callbacks
            // run.
            m_age_win_complete = complete_callback;
            m_age_win_cancel = cancel_callback;

			// 年齢設定開始
			m_age_win.ExecAgeRegisterProcess();
		}
	}

	//-------------------------------------------------------
	void OnCompleteAgeRegisterFunc()
	{
		// Completion releases the executor and clears the completion callback, so the next
		// OpenAgeRegisterWindow builds a new one.
		Dbg.Log("StoreMgr.OnCompleteAgeRegisterFunc: 年齢設定完了");
		
		// 処理の終了
		if (m_age_win != null)
		{
			m_age_win.Release();
		}
		m_age_win = null;

		// コールバックの実行
		if (m_age_win_complete != null)
		{
			m_age_win_complete();
		}
		m_age_win_complete = null;
	}

	//-------------------------------------------------------
	void OnCancelAgeRegisterFunc()
	{
		// Cancelling keeps the executor alive for reuse and leaves m_age_win_complete in place;
		// only the cancel callback is cleared.
		Dbg.Log("StoreMgr.OnCancelAgeRegisterFunc: 年齢設定中断");

		// コールバックの実行
		if (m_age_win_cancel != null)
		{
			m_age_win_cancel();
		}
		
		m_age_win_cancel = null;
	}

	//-------------------------------------------------------
	public bool IsMonthryPurchase(int price)
	{
		// Without limit info the answer is false. For example, max 5000, now 4000 and price 1200
		// give 5200 > 5000, so false; price 1000 gives exactly 5000, so true.
		if (m_monthry_purchase == null)
		{
			return false;
		}
		if (m_monthry_purchase.max_currency < 0)
		{
			// 制限なし
			return true;
		}
		if (m_monthry_purchase.max_currency == 0)
		{
			// 設定なし
			return true;
		}

		return ((m_monthry_purchase.now_currency + price) <= m_monthry_purchase.max_currency);
	}

	//-------------------------------------------------------
	public bool IsMonthryPurchaseItem(int item_idx)
	{
		// An index at or past the end, or a null entry, gives false. Otherwise the server price of
		// that item is checked.
		if (item_list.Count <= item_idx)
		{
			return false;
		}
		if (item_list[item_idx] == null)
		{
			return false;
		}
		
		return IsMonthryPurchase(item_list[item_idx].price);
	}

	//-------------------------------------------------------
	public InitStatus Initialize()
	{
		// Returns quickly while an earlier setup is still running. Otherwise it clears
		// AcquiredProduct, needs age settings, and starts the store billing check; the product
		// list then arrives through events.
		Dbg.Log("Initialize: ");

		// 初期化
		if (m_init && !get_item_get)
		{
            // m_init set with no product list yet means a previous Initialize is still in
            // progress; the status reports which side it is waiting on.
            if (get_conn)
            {
                Dbg.Log("Initialize: " + InitStatus.GameSVCommunication.ToString());
                return InitStatus.GameSVCommunication;
            }
            else if (get_store_conn)
            {
                Dbg.Log("Initialize: " + InitStatus.StoreCommunication.ToString());
                return InitStatus.StoreCommunication;
            }
            else
            {
                Dbg.Log("Initialize: " + InitStatus.Failure_Unknown.ToString());
                return InitStatus.Failure_Unknown;
            }
        }

        // ステータス初期化
        SetStoreFlags(Store.None, Store.AcquiredProduct);

		// 月額制限情報取得が終わっていない
		if (!is_age_setteing_complete)
		{
			// Limit info must be fetched first with AgeSettingInformationAcquisitionSend.
			// AcquiredProduct has already been cleared, so Purchase will report
			// Failure_NoProductList.
			Dbg.Log("Initialize: " + InitStatus.Failure_NotSetAge.ToString());
			return InitStatus.Failure_NotSetAge;
		}

        // This Initialize bit makes get_store_conn true and shows the wall. It stays set until
        // billingSupportedEvent or billingNotSupportedEvent clears it.
        SetStoreFlags(Store.Initialize, Store.Initialize);

		// Asynchronous; the result arrives as billingSupportedEvent or billingNotSupportedEvent.
		GoogleIAB.init(publicKey);
		
		m_init = true;

		Dbg.Log("Initialize: " + InitStatus.ProductListAwaited.ToString());
		
		// m_init is already true here, though the product list is still loading;
		// product_list_callback marks when it is ready.
		return InitStatus.ProductListAwaited;
	}

	//-------------------------------------------------------
	public void Purchase(int item_idx, System.Action<PurchaseStatus> complete_callback)
	{
		// 処理終了を呼ぶ為のラッパー
		m_complete_func = (d) => {};
		// The empty starting lambda lets the checks below invoke m_complete_func when
		// complete_callback is null. Each check reports one status and returns, so the first
		// failing check decides the result.
		m_complete_func += complete_callback;

		Dbg.Log(string.Format("Purchase: item_idx[{0:D}]", item_idx));

        // 初期化してない
		if (!m_init)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_Uninitialized.ToString() + " [!init]");
			m_complete_func(PurchaseStatus.Failure_Uninitialized);
			return;
		}

		// セッションが切れている
		if (!m_sv_connect)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_SessionOut.ToString() + " [!sv_connect]");
			m_complete_func(PurchaseStatus.Failure_SessionOut);
			return;
		}

		// 再解決の必要な支払いが発生している
		if (0 < m_unresolved_purchases_list.Count)
		{
			// Inventory-time purchases must be restored on the server before any new purchase
			// begins.
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_Unresolved.ToString() + " [0 < unresolved_purchases_list.Count]");
			m_complete_func(PurchaseStatus.Failure_Unresolved);
			return;
		}

		// 消費待ち
		if (is_comp_item)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_CompleteWaiting.ToString() + " [is_comp_item]");
			m_complete_func(PurchaseStatus.Failure_CompleteWaiting);
			return;
		}
		if (is_consume_item)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_ConsumeWaiting.ToString() + " [is_consume_item]");
			m_complete_func(PurchaseStatus.Failure_ConsumeWaiting);
			return;
		}
		// False while a consume started with automatic completion off is still unacknowledged
		// through NextConsumeProcess.
		if (!m_consume_process)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_ConsumeWaiting.ToString() + " [!m_consume_process]");
			m_complete_func(PurchaseStatus.Failure_ConsumeWaiting);
			return;
		}

		// 通信中
		if (get_conn)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_GameSVCommunication.ToString() + " [is_gamesv_busy]");
			m_complete_func(PurchaseStatus.Failure_GameSVCommunication);
			return;
		}
		if (get_store_conn)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_StoreCommunication.ToString() + " [is_store_busy]");
			m_complete_func(PurchaseStatus.Failure_StoreCommunication);
			return;
		}

		// 製品リストが取得出来てない
		if (!get_item_get)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_NoProductList.ToString() + " [!is_acquired_product_list]");
			m_complete_func(PurchaseStatus.Failure_NoProductList);
			return;
		}

		// 商品がない
		if (m_item_list.Count <= 0)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_NoItem.ToString() + " [item_list.Count <= 0]");
			m_complete_func(PurchaseStatus.Failure_NoItem);
			return;
		}

		// 商品がない
		if (m_item_list.Count <= item_idx)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_NoItem.ToString() + " [item_list.Count <= item_idx]");
			m_complete_func(PurchaseStatus.Failure_NoItem);
			return;
		}

		// 商品がない
		if (m_item_list[item_idx] == null)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_NoItem.ToString() + " [item_list[item_idx] == null]");
			m_complete_func(PurchaseStatus.Failure_NoItem);
			return;
		}
		// 商品がない
		if (m_item_list[item_idx].info == null)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_NoItem.ToString() + " [item_list[item_idx].info == null]");
			m_complete_func(PurchaseStatus.Failure_NoItem);
			return;
		}

		// 月間課金制限発動
		if (m_monthry_purchase == null)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_CreditLimit.ToString() + " [monthry_purchase == null]");
			m_complete_func(PurchaseStatus.Failure_CreditLimit);
			return;
		}
		// A max_currency of 0 skips the limit. A negative value is rejected as not configured.
		if (m_monthry_purchase.max_currency != 0)	// 0:制限なし
		{
			if (m_monthry_purchase.max_currency < 0)
			{
				Dbg.Log("Purchase: " + PurchaseStatus.Failure_CreditLimit.ToString() + " [monthry_purchase.max_currency < 0]");
				m_complete_func(PurchaseStatus.Failure_NotCreditLimitSetting);
				return;
			}
			// For example, max 3000, now 2500 and price 600: 3000 < 3100, so the purchase fails
			// with Failure_CreditLimit.
			if (m_monthry_purchase.max_currency < (m_monthry_purchase.now_currency + m_item_list[item_idx].price))
			{
				string log = string.Format("[monthry_purchase.max_currency({0:d}) <= monthry_purchase.now_currency({1:d}) + item_list[item_idx].price({2:d})]",
					age_setting_info.max_currency, age_setting_info.now_currency, m_item_list[item_idx].price);
				Dbg.Log("Purchase: " + PurchaseStatus.Failure_CreditLimit.ToString() + log);
				m_complete_func(PurchaseStatus.Failure_CreditLimit);
				return;
			}
		}

		if (GameMgr.Instance != null)
		{
			// Fails when the limit from the product-list reply is at most BonusPoint. For example,
			// limit 10000 with BonusPoint 10000 fails.
			if (current_point_limit_amount <= GameMgr.Instance.BonusPoint)
			{
				m_complete_func(PurchaseStatus.Failure_PointLimit);
				return;
			}
		}

		// 選択した商品
		m_selected_item_idx = item_idx;

		// The bonus state is recorded now so onPurchaseCheck can compare it with the server's
		// answer before the store purchase begins.
		m_is_prev_bonus = GameMgr.Instance.IsBonusPeriod;

		// サーバに購入確認
		PurchaseCheckSend();
	}

	/// <summary>
	/// Marks the session as lost and decides whether the next SessionStart must rerun Initialize.
	/// </summary>
	public void SessionOut()
	{
		Dbg.Log("Store SessionOut: ");

		// 通信に失敗したら初期化からやり直すためのフラグを立てる
		if (is_age_setteing_complete)
		{
            // Re-initialization is needed only when the server product-list request or the store
            // init or inventory query was cut off; other interrupted steps are handled
            // differently.
            m_re_init = IsGameSvFlags(GameSV.AppStoreShow | GameSV.GooglePlayShow) ||
                        IsStoreFlags(Store.Initialize | Store.RequestProduct);
        }

		m_sv_connect = false;
        // Clears every server in-flight bit except AgeLimit. A reply that never arrives would
        // otherwise block CanProcess forever.
        SetGameSvFlags(GameSV.None, GameSV.Communication);

        // 買ったものを解消する処理を強制終了
        NextConsumeProcess();
    }

	/// <summary>
	/// Runs when a paused app resumes. It does nothing if the session was never marked lost.
	/// </summary>
	public void SessionStart()
	{
		Dbg.Log("Store SessionStart: sv_connect[" + m_sv_connect + "]");

		if (m_sv_connect)
		{
			return;
		}

		// The connection flag follows the login state; when not logged in, Update and Purchase
		// stay blocked.
		m_sv_connect = TSingleton<LoginMgr>.instance.is_login;

		// 再初期化
		if (m_re_init)
		{
			Dbg.Log("Store SessionStart: 初期化を行います");

			// m_init is cleared first so Initialize does not return early with a busy status.
			m_init = false;
			Initialize();
		}
		// 製品リストを要求をする
		else
		{
			if (get_store_conn)
			{
                // Clears all store in-flight bits, including Initialize, RequestPurchase and
                // WaitFinish, then reissues the inventory query.
                SetStoreFlags(Store.None, Store.Communication);
                GooglePlayPurchaseProductSend();
            }
        }

		m_re_init = false;
	}

	//-------------------------------------------------------
	public void NextConsumeProcess()
	{
        // Reopens the consume pipeline. It is needed after a consume started with
        // goo_complete_process_flow false, and it runs after any consume failure and on session
        // loss.
        Dbg.Log("NextConsumeProcess: 次の購入消化へ");

        // 消化完了処理
        m_consume_process = true;
	}

	//-------------------------------------------------------
	public bool IsGameSvFlags(GameSV flags)		// GameSVとの通信中フラグ
	{
		// True if any bit of the mask is set. For example, AppStoreShow | GooglePlayShow matches
		// when either one is pending.
		return ((m_gamesv_flags & (uint)flags) != 0);
	}

	//-------------------------------------------------------
	public bool IsStoreFlags(Store flags)
	{
		return ((m_store_flags & (uint)flags) != 0);
	}

	//-------------------------------------------------------
	// 処理を続けていいか
	public bool CanProcess()
	{
		// 初期化してない
		if (!get_item_get)
		{
			// Update's gate: product list loaded, no server or store request in flight, and the
			// consume pipeline open.
			return false;
		}
		// 通信中
		if (get_conn)
		{
			return false;
		}
		if (get_store_conn)
		{
			return false;
		}
	
		// 消費処理中
        if (!m_consume_process)
        {
            return false;
        }

		return true;
	}

	//-------------------------------------------------------
	public void CanProcessLog()
	{
		// These entry points only log a notice and change no state.
		Dbg.Log("CanProcessLog: デバッグ機能がオフになっています");
	}

	public void CanPurchaseLog(int budget = 0)
	{
		Dbg.Log("CanPurchaseLog: デバッグ機能がオフになっています");
	}

	public void SetCompletionProcess(bool state)
	{
		Dbg.Log("SetCompletionProcess: デバッグ機能がオフになっています");
	}


	//-------------------------------------------------------
	public void ConsumeProduct()
	{
		Dbg.Log("ConsumeProduct: 消費出来ていないプロダクトを強制消費します");

		Dbg.Log("ConsumeProduct: デバッグ機能がオフになっています");
	}

	//-------------------------------------------------------
	void SetGameSvFlags(GameSV in_flags, GameSV ci_flags)
	{
		// ci_flags picks which bits change and in_flags gives their new values. For example,
		// SetStoreFlags(AcquiredProduct, RequestProduct | AcquiredProduct) clears RequestProduct
		// and sets AcquiredProduct. Every change also refreshes the wall.
		in_flags &= ci_flags;
		m_gamesv_flags &= ~(uint)ci_flags;
		m_gamesv_flags |= (uint)in_flags;
		SetStoreWall();
	}

    //-------------------------------------------------------
    void SetStoreFlags(Store in_flags, Store ci_flags)
    {
        in_flags &= ci_flags;
        m_store_flags &= ~(uint)ci_flags;
        m_store_flags |= (uint)in_flags;
        SetStoreWall();
    }

    //-------------------------------------------------------
    void SetStoreWall(bool forecibly = false)
	{
		// Shows the input-blocking wall while any server or store communication is pending (or
		// when forced) and clears it otherwise. It does nothing if the effect manager does not
		// exist.
		if (ScreenEffectMgr.Instance == null)
		{
			return;
		}

		if (!get_conn && !get_store_conn && !forecibly)
		{
			ScreenEffectMgr.Instance.clearStoreWall();
			return;
		}

		ScreenEffectMgr.Instance.storeWall();
	}

	//-------------------------------------------------------
	StoreMgr.ItemData GetItemData(string product_id)
	{
		// Linear search through item_list that returns the first item whose id matches, or null
		// when none does.
		foreach (StoreMgr.ItemData item_data in m_item_list)
		{
            if (item_data.id.CompareTo(product_id) == 0)
            {
                return item_data;
            }
		}
		return null;
	}


    //-------------------------------------------------------
    //-------------------------------------------------------
    string convAndroidItemName(string title)
    {
        // 表示文字列（商品名）
        // 末尾に括弧付きの名称が付くので、(or （色々なパターンがあるので
        // その辺りで切りそろえる
        char[] splitChar = { '(', '（' };
        // Cuts the title at the first ASCII or full-width opening parenthesis. For example, "Gem
        // Pack (My Game)" becomes "Gem Pack " with the trailing space kept; a title without one is
        // returned unchanged.
        int pos = title.IndexOfAny(splitChar);
        if (pos != -1)
        {
            string ret = title.Substring(0, pos);
            Dbg.Log(string.Format("[{0}]から[{1}]に変換", title, ret));

            return ret;
        }

        return title;
    }

    //=========================================================
    // AppStore
    //=========================================================

    //-------------------------------------------------------
    /// <summary>
    /// AppStore課金製品リスト取得通知
    /// </summary>
    public void onAppStorePurchaseProductShow(proto.AppStorePurchaseProductShowReceiveData recv_data, proto.CommonReceiveData com_data)
	{
    }

    //-------------------------------------------------------
    /// <summary>
    /// AppStore課金製品購入による商品付与通知
    /// </summary>
    public void onAppStorePurchaseProductComplete(proto.AppStorePurchaseProductCompleteReceiveData recv_data, proto.CommonReceiveData com_data)
    {
    }

    //=========================================================
    // GooglePlay
    //=========================================================

    //-------------------------------------------------------
    // GooglePlay課金製品一覧取得送信
    void GooglePlayPurchaseProductShowSend()
    {
        // The GooglePlayShow bit keeps get_conn true until onGooglePlayPurchaseProductShow clears
        // it.
        Dbg.Log("GooglePlayPurchaseProductShowSend: GooglePlay課金製品一覧取得送信");

        // フラグを立てる
        SetGameSvFlags(StoreMgr.GameSV.GooglePlayShow, StoreMgr.GameSV.GooglePlayShow);

        // 送信
        proto.GooglePlayPurchaseProductShowSendData send_data = new proto.GooglePlayPurchaseProductShowSendData();
        proto_cl.ProtoMgr.instance.GooglePlayPurchaseProductShowSend(send_data);
    }

    //-------------------------------------------------------
    /// <summary>
    /// GooglePlay課金製品一覧取得通知
    /// </summary>
    public void onGooglePlayPurchaseProductShow(proto.GooglePlayPurchaseProductShowReceiveData recv_data, proto.CommonReceiveData com_data)
    {
        Dbg.Log("onGooglePlayPurchaseProductShow: GooglePlay課金製品一覧取得通知");

        // Reads AgeLimit before clearing it, because it decides below whether this reply was only
        // a limit lookup.
        bool is_age_callback = IsGameSvFlags(GameSV.AgeLimit);

        // フラグを折る
        SetGameSvFlags(GameSV.None, GameSV.GooglePlayShow | GameSV.AgeLimit);

        // 課金情報を上書き
        m_goo_show_data = recv_data;

		// Limit and bonus data are applied before res_code is checked, so callers learn the limits
		// even when the reply fails.
		SetMonthryPurchase(recv_data.monthry_purchase);
		GameMgr.Instance.setPurchaseBonusInfo(recv_data.bonus);

        // Goes on to the store inventory query only when res_code is 0, a non-empty product array
        // exists, limits are set and this was not a limit-only lookup. Those two early returns end
        // the flow without an error.
        if (com_data.res_code == 0)
        {
			// 製品リスト取得
			if (m_goo_show_data != null)
			{
				if (m_goo_show_data.products != null)
				{
	                if (0 < m_goo_show_data.products.Length)
	                {
	                    if (!is_age_setteing_complete)
	                    {
							return;
						}
						if (is_age_callback)
						{
							return;
						}

	                    GooglePlayPurchaseProductSend();

						return;
					}
				}
			}
        }

		// エラー終了
		m_init = false;
		// Clearing m_init stops Update, and Purchase reports Failure_Uninitialized until
		// Initialize runs again.
		if (error_callback != null)
		{
			string msg = ((com_data.res_str != null) ? com_data.res_str : string.Empty);
			error_callback(StoreMgr.ErrorStatus.ProductListFailed_GameSV, com_data.res_code, msg);
		}
    }

    //-------------------------------------------------------
    // GooglePlayに製品リストの要求をする関数群
    bool GooglePlayPurchaseProductSend()
    {
        // Returns false when no server product list exists or it is empty; purchaseFailedEvent
        // uses that result to decide on reporting an error.
        if (m_goo_show_data == null)
        {
            return false;
        }
        if (m_goo_show_data.products.Length <= 0)
		{
			return false;
		}

        // The store is queried only for ids the server listed, in the server's order.
        int num = m_goo_show_data.products.Length;
        string[] product_id_list = new string[num];
        for (int i = 0; i < num; ++i)
        {
            proto.PurchaseProductInfo info = m_goo_show_data.products[i];
            product_id_list[i] = info.productid;
        }

        // ログ
        string log = string.Empty;
        log += "GooglePlayPurchaseProductSend :\n";
        log += "[\n";
        foreach (var product_id in product_id_list)
        {
            log += string.Format("    productid: {0}\n", product_id);
        }
        log += "]\n";
        Dbg.Log(log);


        // フラグを立てる
        SetStoreFlags(Store.RequestProduct, Store.RequestProduct);

        // GooglePlayに製品リストの要求をする
        GoogleIAB.queryInventory(product_id_list);

        // 成功
        return true;
    }

    //-------------------------------------------------------
    // GooglePlay課金製品購入による商品付与送信
    void GooglePlayPurchaseProductCompleteSend()
    {
        Dbg.Log("GooglePlay課金製品購入による商品付与送信");

        // 消費待ちアイテムがない
        if (m_comp_goo_purchase_list.Count <= 0)
        {
            return;
        }


        // 決済が完了したデータ
        GooglePurchase purchase = m_comp_goo_purchase_list[0];

        // フラグを立てる
        SetGameSvFlags(GameSV.GooglePlayComplete, GameSV.GooglePlayComplete);


        // データ作成
        StoreMgr.ItemData item_data = GetItemData(purchase.productId);
        // The head purchase stays queued until the reply arrives; the GooglePlayComplete bit makes
        // CanProcess false so it is not sent twice. The price is 0 when the product id is not in
        // item_list.
        proto.GooglePlayPurchaseProductCompleteSendData send_data = new proto.GooglePlayPurchaseProductCompleteSendData();
        send_data.bill.signature = purchase.signature;
        send_data.bill.receipt = purchase.originalJson;
        send_data.price = ((item_data != null) ? item_data.price : 0);
        Dbg.Log(string.Format("GooglePlay課金製品購入による商品付与送信情報\n{0}\ndata.price[{1:D}]", ((item_data != null) ? item_data.ToString() : "no data"), send_data.price));

        // 付与送信
        proto_cl.ProtoMgr.instance.GooglePlayPurchaseProductCompleteSend(send_data);
    }

    //-------------------------------------------------------
    /// <summary>
    /// GooglePlay課金製品購入による商品付与通知
    /// </summary>
    public void onGooglePlayPurchaseProductComplete(proto.GooglePlayPurchaseProductCompleteReceiveData recv_data, proto.CommonReceiveData com_data)
    {
        // Handles the server's reply to the grant request for the head of
        // m_comp_goo_purchase_list.
        Dbg.Log("GooglePlay課金製品購入による商品付与通知");

        // The bit is cleared first, so Update can continue after either outcome.
        SetGameSvFlags(GameSV.None, GameSV.GooglePlayComplete);

        // 消費待ちアイテムがない
        if (m_comp_goo_purchase_list.Count <= 0)
        {
            return;
        }

        // 成功
        if ((com_data.res_code == 0) || (com_data.res_code == -4001))
        {
            // Both 0 and -4001 move the purchase to the consume queue; the purchased flag records
            // which of the two arrived.
            if (recv_data != null)
            {
				SetMonthryPurchase(recv_data.monthry_purchase);
				GameMgr.Instance.setPurchaseBonusInfo(recv_data.bonus);

				// 消費データへ
				ConsumeItemData data = new ConsumeItemData();
				data.data = recv_data;
				data.purchase = m_comp_goo_purchase_list[0];
				data.purchased = (com_data.res_code == -4001);		// フラグを立てる

                // 消化待ちリストへ
                m_consume_data_list.Add(data);
                // Removing the head only after the consume entry is queued keeps the purchase in
                // exactly one queue.
                m_comp_goo_purchase_list.RemoveAt(0);
                return;
            }
        }
        // エラー
        if (error_callback != null)
        {
            string msg = ((com_data.res_str != null) ? com_data.res_str : string.Empty);
            error_callback(StoreMgr.ErrorStatus.PurchaseFailed_GameSV, com_data.res_code, msg);
        }

        // On failure the head is dropped after the error is reported, so this purchase is not sent
        // for a grant again.
        m_comp_goo_purchase_list.RemoveAt(0);
    }

    //-------------------------------------------------------
    // GooglePlay課金製品リストアによる商品付与送信
    void GooglePlayPurchaseProductRestoreSend()
    {
        // Sends every unresolved purchase in one request, with bill and price arrays in the list's
        // order.
        Dbg.Log("GooglePlay課金製品リストアによる商品付与送信");


        // 新規課金製品数
        int num = m_unresolved_purchases_list.Count;
        if (num <= 0)
        {
            return;
        }

        // フラグを立てる
        SetGameSvFlags(GameSV.GooglePlayRestore, GameSV.GooglePlayRestore);

        // データ作成
        proto.GooglePlayPurchaseProductRestoreSendData send_data = new proto.GooglePlayPurchaseProductRestoreSendData();
        // Both arrays are parallel to m_unresolved_purchases_list, and the reply's per-item arrays
        // are read with the same index.
        send_data.bill = new proto.GooglePlayPurchaseBillInfo[num];
        send_data.price = new int[num];

        // サーバへ送信するデータを作る
        for (int i = 0; i < num; ++i)
        {
            GooglePurchase purchase = m_unresolved_purchases_list[i];
            StoreMgr.ItemData item_data = GetItemData(purchase.productId);

            // 商品情報を追加
            send_data.bill[i] = new proto.GooglePlayPurchaseBillInfo();
            send_data.bill[i].signature = purchase.signature;
            send_data.bill[i].receipt = purchase.originalJson;
            send_data.price[i] = ((item_data != null) ? item_data.price : 0);
            Dbg.Log(string.Format("GooglePlay課金製品購入による商品付与送信情報\n{0}\ndata.price[{1:D}]", ((item_data != null) ? item_data.ToString() : "no data"), send_data.price[i]));
        }
        // 付与送信
        proto_cl.ProtoMgr.instance.GooglePlayPurchaseProductRestoreSend(send_data);
    }

    //-------------------------------------------------------
    // GooglePlay課金製品リストアによる商品付与受信
    public void onGooglePlayPurchaseProductRestore(proto.GooglePlayPurchaseProductRestoreReceiveData recv_data, proto.CommonReceiveData com_data)
    {
        Dbg.Log("GooglePlay課金製品リストアによる商品付与受信");

        // フラグを下げる
        SetGameSvFlags(GameSV.None, GameSV.GooglePlayRestore);

        // Holds the first failing per-item code and its text; it stays 0 when every item succeeds.
        int result_error_code = 0;
        string result_error_str = null;

        // A failing top-level code only gets a log line here; the success check below decides what
        // happens next.
        if (com_data.res_code != 0)
        {
            Dbg.Log(string.Format("Err:res_code({0:d})", com_data.res_code));
        }

        // 成功
        if ((com_data.res_code == 0) || (com_data.res_code == -4001))
        {
            if (recv_data != null)
            {
				SetMonthryPurchase(recv_data.monthry_purchase);

                // 未解決だったプロダクトを全て消費(消費が終わり次第、次が処理されリストは空になっていく)
                Dbg.Log(string.Format("未解決だったプロダクトを全て消費開始: プロダクト数({0:D})", m_unresolved_purchases_list.Count));
                int cnt = 0;
                // Each pass removes the head, so index i and the list head both point at the same
                // original purchase. For example, with three purchases and codes [0, 5, -4001],
                // the first and third are queued for consumption and 5 is kept as the first error.
                for (int i = 0; 0 < m_unresolved_purchases_list.Count; ++i)
                {
                    switch (recv_data.res_code[i])
                    {
                        case -4001:
                        case 0:
                            {
                                // 消費データへ
                                ConsumeItemData data = new ConsumeItemData();

                                proto.GooglePlayPurchaseProductCompleteReceiveData data_recv = new proto.GooglePlayPurchaseProductCompleteReceiveData();
                                data_recv.coin = recv_data.coin;
                                data_recv.coin_free = recv_data.coin_free;
                                data_recv.token = new string[1] { recv_data.token[i] };
                                data.data = data_recv;
                                data.purchase = m_unresolved_purchases_list[0];
                                data.purchased = (recv_data.res_code[i] == -4001);		// フラグを立てる

                                // 消化待ちリストへ
                                m_consume_data_list.Add(data);
                                ++cnt;
                                break;
                            }
                        default:
                            {
                                // エラーも記憶しておく 最初のエラー
                                if (result_error_code == 0)
                                {
                                    result_error_code = (int)recv_data.res_code[i];
                                    result_error_str = recv_data.res_str[i];
                                }
                                break;
                            }
                    }
                    // The purchase is removed whether it succeeded or failed, so the unresolved
                    // list is always empty after the loop.
                    m_unresolved_purchases_list.RemoveAt(0);
                }
                Dbg.Log(string.Format("未解決だったプロダクトを全て消費終了: 消費予約追加数({0:D})", cnt));

                // エラーがなければ終了
                if (result_error_code == 0)
                {
                    // Without a per-item error, no error callback runs and Update starts consuming
                    // the queued entries.
                    return;
                }
            }
            else
            {
                Dbg.Log("商品情報がない…");
            }
        }

        // エラー
        if (error_callback != null)
        {
            // When the top-level code failed, the code reported here is still the initial 0
            // because no per-item code was read.
            error_callback(StoreMgr.ErrorStatus.PurchaseRestoreFailed_GameSV, result_error_code, ((result_error_str != null) ? result_error_str : string.Empty));
        }
    }

    //-------------------------------------------------------
    // GooglePlayで課金を解決する
    void GooglePlayPurchaseProductComplete()
    {
        // Consumes the head of the consume queue on the store. The entry stays queued until a
        // consume event removes it.
        Dbg.Log("GooglePlay課金製品の消費");

        // フラグを立てる
        SetStoreFlags(Store.WaitFinish, Store.WaitFinish);

        // 消費すべきアイテムがない
        if (m_consume_data_list.Count <= 0)
        {
            return;
        }

        // 消費開始
        GoogleIAB.consumeProduct(m_consume_data_list[0].purchase.productId);

        // 完了フラグを立てる
        m_consume_process = goo_complete_process_flow;	// 自動消費フラグがきているか
    }

    //-------------------------------------------------------
    // サポートされている課金手段か判定する関数からのコールバック
    void billingSupportedEvent()
    {
        // Billing works, so the next step asks the server for the product list and monthly limits.
        Dbg.Log("billingSupportedEvent");

		// フラグを下げる
        SetStoreFlags(Store.None, Store.Initialize);

        // GooglePlay製品一覧取得
        GooglePlayPurchaseProductShowSend();
    }

    //-------------------------------------------------------
    // サポートされている課金手段か判定するのに失敗した時のコールバック
    void billingNotSupportedEvent(string error)
    {
        // Setup stops here: m_init is cleared and error_callback gets code 0 with the store's
        // text.
        Dbg.Log("billingNotSupportedEvent: " + error);

        // フラグを下げる
        SetStoreFlags(Store.None, Store.Initialize);

        m_init = false;

        if (error_callback != null)
        {
            error_callback(StoreMgr.ErrorStatus.BillingNotSupported, 0, error);
        }
    }

    //-------------------------------------------------------
    // 製品リスト取得成功時のコールバック
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        // The store reports owned purchases and SKU details for the queried ids.
        Dbg.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        Utils.logObject(purchases);
        Utils.logObject(skus);

        // フラグを下げる
        SetStoreFlags(Store.AcquiredProduct, Store.RequestProduct | Store.AcquiredProduct);

        // 製品一覧初期化
        m_item_list.Clear();

        // 入手可能なオブジェクトから課金できそうな情報を作る
        if (m_goo_show_data != null)
        {
            // Builds one ItemData per server product that has a matching SKU, in server order.
            // Products without a SKU are left out, so item indices can differ from the server
            // array.
            foreach (proto.PurchaseProductInfo item_data in m_goo_show_data.products)
            {
                foreach (GoogleSkuInfo product_data in skus)
                {
                    // 同じプロダクトを見つけた
                    if (item_data.productid.CompareTo(product_data.productId) == 0)
                    {
                        StoreMgr.ItemData data = new StoreMgr.ItemData();
                        data.title = convAndroidItemName(product_data.title);
                        // The numeric price comes from the server data; the store's price string
                        // is kept only as formattedPrice for display.
                        data.price = item_data.price;				// 課金額 クライアントにはGoogle Play Android Developerで入力した金額が全角なので獲得したデータを使うと
                        // 半角になるので設定されているプロダクトデータを使う
                        data.formattedPrice = product_data.price;
                        data.id = product_data.productId;
                        data.info = item_data;
                        data.currencyCode = string.Empty;
                        Dbg.Log(string.Format("AddItem:{0}", data.ToString_()));
                        m_item_list.Add(data);
                        break;
                    }
                }
            }
        }

        // 初期化
        m_comp_goo_purchase_list.Clear();
        m_consume_data_list.Clear();

        // Owned purchases returned by the store become the restore set that Update sends to the
        // server; both other queues are reset just before.
        m_unresolved_purchases_list = purchases;

        // コールバックの呼び出し
        if (product_list_callback != null)
        {
            product_list_callback();
        }
    }

    //-------------------------------------------------------
    // 製品リスト取得失敗時のコールバック
    void queryInventoryFailedEvent(string error)
    {
        Dbg.Log("queryInventoryFailedEvent: " + error);

        // フラグを下げる
        SetStoreFlags(Store.None, Store.RequestProduct);

        // Clearing m_init stops Update until Initialize runs again.
        m_init = false;

        if (error_callback != null)
        {
            error_callback(StoreMgr.ErrorStatus.ProductListFailed_Store, 0, error);
        }
    }

    //-------------------------------------------------------
    // 決済開始時のコールバック
    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Dbg.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }

    //-------------------------------------------------------
    // 決済成功時のコールバック
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        // The confirmed purchase waits in the grant queue until Update sends it to the server.
        Dbg.Log("purchaseSucceededEvent: " + purchase);

        // フラグを下げる
        SetStoreFlags(Store.None, Store.RequestPurchase);

        // 決済完了待ちへ
        m_comp_goo_purchase_list.Add(purchase);
    }

    //-------------------------------------------------------
    // 決済失敗時のコールバック
    void purchaseFailedEvent(string error, int response_code)
    {
        Dbg.Log("purchaseFailedEvent: " + error);

        // フラグを下げる
        SetStoreFlags(Store.None, Store.RequestPurchase);

        // エラー
        // response_codeが正しく取得出来ないのでerrorから取得する
        string key = "response: ";
        // The numeric code is read from the error text, not from response_code. For example, text
        // with "response: 7:..." yields 7. Without the key, idx stays -1 and the default branch
        // runs.
        int idx = error.IndexOf(key);
        if (idx != -1)
        {
            int err_start_idx = idx + key.Length;
            if (err_start_idx < error.Length)
            {
                string s = error.Substring(err_start_idx, error.Length - err_start_idx);
                idx = s.IndexOf(":");
                if (idx != -1)
                {
                    string err_code = s.Substring(0, idx);
                    idx = Int32.Parse(err_code);
                    Dbg.Log("err_code: " + idx);
                }
            }
        }
        // -1005 counts as a user cancel; 6 and 7 trigger a new inventory query so owned purchases
        // can be restored. Any other code becomes PurchaseFailed_Store.
        switch (idx)
        {
            case -1005:	// ユーザがキャンセルしたときは軽い処理
                {
                    if (purchase_cancelled_callback != null)
                    {
                        purchase_cancelled_callback(error);
                    }
                    break;
                }
            case 6:	// すでに消費されていない商品の課金をしようとしているとき
            case 7:	// すでに所有されている商品の課金をしようとしているとき
                {
                    // An error is reported only when the inventory query could not be started.
                    bool send = GooglePlayPurchaseProductSend();
                    if (error_callback != null)
                    {
                        if (!send)
                        {
                            error_callback(StoreMgr.ErrorStatus.PurchaseFailed_Store, idx, error);
                        }
                    }
                    break;
                }
            default:
                {
                    if (error_callback != null)
                    {
                        error_callback(StoreMgr.ErrorStatus.PurchaseFailed_Store, idx, error);
                    }
                    break;
                }
        }
    }

    //-------------------------------------------------------
    // 消費成功時のコールバック
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Dbg.Log("consumePurchaseSucceededEvent: " + purchase);

        // フラグを下げる
        SetStoreFlags(Store.None, Store.WaitFinish);

        // The item is looked up before the entry is removed so the callback and revenue tracking
        // can still use it.
        bool is_item = (0 < m_consume_data_list.Count);


        // アイテム情報を記憶してから消費リストから外す
        StoreMgr.ItemData item = ((is_item) ? GetItemData(m_consume_data_list[0].purchase.productId) : null);


        // コールバックの呼び出し
        if (purchase_callback != null)
        {
            StoreMgr.PurchaseItemData data = new StoreMgr.PurchaseItemData();
            data.item = item;
            // The server grant data and purchased flag come from the head of the consume queue.
            data.data_android = m_consume_data_list[0].data;
            data.purchased = m_consume_data_list[0].purchased;
            purchase_callback(data);
        }

        if(item != null)
        {
            // 購入完了をログに出力
            Dbg.Log(string.Format("購入完了:{0}", item.ToString_()));

            // Revenue is tracked only for items found in item_list, using the server price as
            // text.
            advertise.sdk.Advertise.TrackRevenue(item.id, item.price.ToString(), item.currencyCode);
        }

        // 消費完了したのでリストから外す
        if (is_item)
        {
            // Removing the head lets Update consume the next entry once CanProcess allows it.
            m_consume_data_list.RemoveAt(0);
        }
    }

    //-------------------------------------------------------
    // 消費失敗時のコールバック
    void consumePurchaseFailedEvent(string error)
    {
        // A failed consume reopens the pipeline, reports the error and drops the head, so this
        // entry is not retried.
        Dbg.Log("consumePurchaseFailedEvent: " + error);

        // フラグを下げる
        SetStoreFlags(Store.None, Store.WaitFinish);

        // 消化できなかったので、次を消化していく
        NextConsumeProcess();

        if (error_callback != null)
        {
            error_callback(StoreMgr.ErrorStatus.ConsumePurchaseFailed_Store, 0, error);
        }

        // 消費失敗したのでリストから外す
        m_consume_data_list.RemoveAt(0);
    }

	//=========================================================
	// 購入確認
	//=========================================================

	//-------------------------------------------------------
	// 購入確認
	void	PurchaseCheckSend()
	{
		// An empty request. onPurchaseCheck takes its reply and either continues the purchase or
		// cancels it.
		proto.PurchaseCheckSendData send_data = new proto.PurchaseCheckSendData();

		proto_cl.ProtoMgr.instance.PurchaseCheckSend(send_data);
	}

	//-------------------------------------------------------
	/// <summary>
	/// 購入確認のプロトコル受信時の処理
	/// </summary>
	public void onPurchaseCheck(proto.PurchaseCheckReceiveData recv_data, proto.CommonReceiveData com_data)
	{
		// A negative code shows the standard error dialog and ends the purchase with
		// Failure_Unknown.
		if (com_data.res_code < 0)
		{
			DialogMgr.Instance.openErrorDialogDefault(ref com_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			m_complete_func(PurchaseStatus.Failure_Unknown);
			return;
		}

		GameMgr.Instance.setPurchaseBonusInfo(recv_data.bonus);

		// 以前ボーナス中だったのにサーバ側で購入できない状態になった
		if (m_is_prev_bonus && recv_data.is_bonus == 0)
		{
            // The bonus period ended between Purchase and this reply. The one-button dialog ends
            // in OnBuyCancel.
            DialogMgr.Instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30),
                    StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.SHOP, 80, 10)),
                    StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2),
                    OnBuyCancel,
                    null,
                    null,
                    null,
                    Global.LAYER.N_NUM
                    );
            return;
        }

		// 通常時に購入を試みたら、ボーナス中だった
		if (!m_is_prev_bonus && (recv_data.is_bonus != 0))
		{
			// A bonus period started meanwhile; the user chooses between OnBuyContinue and
			// OnBuyCancel.
			DialogMgr.Instance.openTwoBtnDialog(
				StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13),
				StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.SHOP, 80, 11)),
				StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
				StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
				OnBuyContinue,
				OnBuyCancel,
				null,
				null,
				true,
				Global.LAYER.N_NUM
				);
			return;
		}

		// When the bonus state is unchanged, the store purchase starts right away.
		OnBuyContinue();
	}

	//-------------------------------------------------------
	void	OnBuyContinue()
	{
        // RequestPurchase keeps the wall up until purchaseSucceededEvent or purchaseFailedEvent
        // clears it.
        SetStoreFlags(Store.RequestPurchase, Store.RequestPurchase);
        GoogleIAB.purchaseProduct(m_item_list[m_selected_item_idx].id, "__developerPayload");

		Dbg.Log("Purchase: " + PurchaseStatus.Success.ToString());
		// Success here means the store purchase was requested; the actual result arrives later
		// through store events.
		m_complete_func(PurchaseStatus.Success);
		m_complete_func = null;
	}

	//-------------------------------------------------------
	void	OnBuyCancel()
	{
		// Reports the cancel and drops the stored callback.
		m_complete_func(PurchaseStatus.Failure_Cancel);
		m_complete_func = null;
	}

	//=========================================================
	// クラス、構造体、複合体型、他etc...
	//=========================================================

	//-------------------------------------------------------
	public class ItemData
	{
        /// <summary>
        /// One purchasable product: title and formattedPrice come from the store SKU, while price,
        /// id and info come from the server list.
        /// </summary>
        public string		title;				// 製品の表示名称
		public int			price;              // 価格
		public string		formattedPrice;     // 表示用文字列
		public string		id;					// 課金製品ID
        public string		currencyCode;       // 通貨コード(USD,JPY)
        public proto.PurchaseProductInfo info;

        //-------------------------------------------------------
        public string ToString_()
        {
            string log = string.Empty;
            log += "ItemData{\n";
            log += string.Format("    title[{0}]\n", ((title != null) ? title : "no data"));
            log += string.Format("    price[{0}]\n", price.ToString());
            log += string.Format("    formattedPrice[{0}]\n", (formattedPrice != null) ? formattedPrice : "no data");
            log += string.Format("    id[{0}]\n", (id != null) ? id : "no data");
            log += string.Format("    currencyCode[{0}]\n", (currencyCode != null) ? currencyCode : "no data");
            log += "}\n";
            return log;
        }
    };

	//-------------------------------------------------------
	// 課金完了情報
	public class PurchaseItemData
	{
		/// <summary>
		/// Payload of purchase_callback; data_android holds the server grant reply.
		/// </summary>
		public StoreMgr.ItemData							item = null;
		public proto.AppStorePurchaseProductCompleteReceiveData data_ios = null;
        public proto.GooglePlayPurchaseProductCompleteReceiveData data_android = null;
        public bool purchased = false;
	}

	//-------------------------------------------------------
	private class ConsumeItemData
	{
        /// <summary>
        /// Pairs a server grant reply with the store purchase to consume; purchased is true when
        /// the grant code was -4001.
        /// </summary>
        public proto.GooglePlayPurchaseProductCompleteReceiveData data = null;
        public GooglePurchase purchase = null;
        public bool purchased = false;
    }

    //-------------------------------------------------------
    // エラーコード
    public enum ErrorStatus
    {
        /// <summary>
        /// Set of errors passed as the first argument of error_callback.
        /// </summary>
        BillingNotSupported,				// Unity InAppBillingが対応していない
        ProductListFailed_GameSV,			// GameSVの製品リスト取得失敗
        ProductListFailed_Store,			// Storeの製品リスト取得失敗
        PurchaseFailed_Store,				// Storeの購入失敗
        PurchaseFailed_GameSV,				// GameSVの購入失敗
        PurchaseRestoreFailed_GameSV,		// GameSVの購入情報回復に失敗
        ConsumePurchaseFailed_Store,		// Storeの購入消化に失敗
    };

	//-------------------------------------------------------
	// 初期化結果
	public enum InitStatus
	{
		/// <summary>
		/// Values returned by Initialize.
		/// </summary>
		ProductListAwaited,					// プロダクトリストを取得する必要がある
		AcquiredProductList,				// 商品リストを取得済み
		GameSVCommunication,				// GameSVと通信中
		StoreCommunication,					// Storeと通信中
		Failure_Unknown,					// 初期化できなかった不明な理由
		Failure_UnsupportedPlatform,		// このプラットフォームには対応していない
		Failure_NotSetAge,					// 年齢設定をしていない
	};

	//-------------------------------------------------------
	public enum PurchaseStatus
	{
		/// <summary>
		/// Values passed to Purchase's complete callback.
		/// </summary>
		Success,							// プロトコルが正常に送信成功した
		Failure_Unknown,					// プロトコルが正常に送信出来なかった
		Failure_Uninitialized,				// 初期化されていない
		Failure_SessionOut,					// セッションが切断されている
		Failure_FunctionalRestriction,		// 課金システムが使えない
		Failure_Unresolved,					// 再解決の必要な支払いがまだ行なわれている
		Failure_CompleteWaiting,			// 消費待ちデータあり
		Failure_ConsumeWaiting,				// 消化待ちデータあり
		Failure_GameSVCommunication,		// GameSVと通信中
		Failure_StoreCommunication,			// Storeと通信中
		Failure_NoProductList,				// まだ製品リストが入手出来ていない
		Failure_NoItem,						// アイテムデータがない
		Failure_NotCreditLimitSetting,		// 月間課金上限が設定されていない
		Failure_CreditLimit,				// クレジットの支払い額が上限に達している
		Failure_PointLimit,					// ポイントの支払い額が上限に達している
		Failure_Cancel,						// ユーザーが購入をキャンセルした
	};

    //-------------------------------------------------------
    public enum Store
    {
		/// <summary>
		/// Bits of m_store_flags. The Communication mask covers every bit except AcquiredProduct.
		/// </summary>
		None				= 0,
        Initialize			= (1 << 0),	// 初期化中
        RequestProduct		= (1 << 1),	// 商品リスト要求中
        AcquiredProduct		= (1 << 2),	// 商品リスト取得済み
        RequestPurchase		= (1 << 3),	// 購入リクエスト中
        WaitFinish			= (1 << 4),	// 処理終了待ち
        Communication		= (Initialize | RequestProduct | RequestPurchase | WaitFinish),	// 通信中
    };

	//-------------------------------------------------------
	public enum GameSV	// GameSVに対するステータス
	{
		None				= 0,

        // 製品リスト取得
        AppStoreShow            = (1 << 0),
        AppStoreComplete        = (1 << 1),
        GooglePlayShow          = (1 << 2),

        // 消費処理
        GooglePlayComplete      = (1 << 3),
        GooglePlayRestore       = (1 << 4),

        /// <summary>
        /// Not part of the Communication mask; it only marks why GooglePlayShow was sent.
        /// </summary>
        AgeLimit					= (1 << 10),	// 年齢制限をかけるために行なっている

        // 通信中
        Communication = (AppStoreShow | AppStoreComplete | GooglePlayShow | GooglePlayComplete | GooglePlayRestore)
    };


	//=========================================================
	// 変数
	//=========================================================

	//-------------------------------------------------------
    private bool				m_init = false;                                           // 初期化に成功した
    /// <summary>
    /// Set by SessionOut and used and cleared by SessionStart.
    /// </summary>
    private bool				m_re_init = false;                                        // 初期化ステートへ
    private bool				m_consume_process = true;                                 // 消費処理フラグ
    private bool				m_auto_consume_process = true;                            // 自動消費処理フラグ
    /// <summary>
    /// Starts true, so a fresh instance can process before any SessionOut or SessionStart has run.
    /// </summary>
    private bool				m_sv_connect = true;                                      // サーバ接続フラグ

    /// <summary>
    /// Both flag fields are changed only through SetGameSvFlags and SetStoreFlags, which keep the
    /// wall in step.
    /// </summary>
    private uint				m_gamesv_flags = (uint)GameSV.None;                       // ゲームサーバとの通信フラグ
    private uint				m_store_flags = (uint)Store.None;                         // ストアとの通信フラグ

    //-------------------------------------------------------
    // Productリスト
    private List<StoreMgr.ItemData>				m_item_list = new List<StoreMgr.ItemData>();

    //-------------------------------------------------------
    // 消費化アイテム一時保存
    private List<StoreMgr.ConsumeItemData>		m_consume_data_list = new List<StoreMgr.ConsumeItemData>();

    // 解決していない支払い
    private List<GooglePurchase>				m_unresolved_purchases_list = new List<GooglePurchase>();

    // Google課金中アイテム一時保存
    private List<GooglePurchase>				m_comp_goo_purchase_list = new List<GooglePurchase>();

	//-------------------------------------------------------
	// 月額制限情報
	private proto.MonthryPurchaseInfo	m_monthry_purchase = null;

	//-------------------------------------------------------
	// 年齢設定ウインドウ制御
	ui.cmn.AgeRegisterExecutor	m_age_win = null;

	//-------------------------------------------------------
	System.Action		m_age_win_complete = null;		// 年齢設定ウインドウ終了時のコールバック
	System.Action		m_age_win_cancel = null;		// 年齢設定ウインドウ中止時のコールバック
	System.Action		m_age_limit_callback = null;	// 年齢設定情報取得処理の終了コールバック

	//-------------------------------------------------------
	// GameSVから取れた情報
	proto.GooglePlayPurchaseProductShowReceiveData m_goo_show_data = null;

	//-------------------------------------------------------
	// 購入時のコールバック
	System.Action<PurchaseStatus>	m_complete_func = null;
	/// <summary>
	/// Index into item_list chosen by Purchase and read by OnBuyContinue. A rebuilt item list in
	/// between can change which product it points at.
	/// </summary>
	int								m_selected_item_idx = 0;		// 選択したアイテム
	bool							m_is_prev_bonus = false;		// 以前はポイント活動中だったか
}
