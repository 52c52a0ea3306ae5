/*
 * Runs an in-game item shop: it asks the game server for the tab lineups, checks a chosen item
 * against its sales end time, stock, the player's balance and its purchase limit, confirms the
 * count in a window, sends the buy request and shows the result. Each server request sets a bit in
 * m_gamesv_flags before it is sent, and the matching on... handler clears that bit, so
 * IsCommunication reports any pending request. The chosen lineup entry is held in
 * m_planning_purchase_item from confirmation until the completion window closes. The completion
 * text also reads the count saved when the buy request was sent. Crystal (coin) purchases go
 * through either the GALBELIA manager or StoreMgr, chosen by the galbelia setting, and StoreMgr
 * product-list failures are retried a bounded number of times. Windows are created asynchronously
 * on first use, cached in fields, and destroyed on scene change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopMgr : INSMonoBehaviour
{
    /// <summary>
    /// Holds constants as enum values; RetryProductListCount bounds how many times
    /// RetryInitializeStore re-runs InitializeStore before it gives up.
    /// </summary>
    private enum Common
    {
        RetryProductListCount = 3,              // ProductListの再取得回数
    }

    /// <summary>
    /// Bit flags stored in m_gamesv_flags, one bit per pending game-server request.
    /// </summary>
    public enum GameSV
    {
        ItemShopShow = 1 << 0,   // ItemShopShow
        ItemShopBuy = 1 << 1,   // ItemShopBuy
        /// <summary>
        /// Union of both bits, so testing it is true while either request is outstanding.
        /// </summary>
        Communication = (ItemShopShow | ItemShopBuy), // 通信中
    }

    /// <summary>
    /// Wraps one server lineup entry together with its end time converted to a local DateTime, so
    /// ItemShopBuy can compare it against server time.
    /// </summary>
    public class ItemShopData
    {
        public proto.ItemShopLineupInfo info;       // リストデータ
        public System.DateTime sales_period;        // 販売期間
        public bool is_sales_period;                // 販売期間があるかどうか

        /// <summary>
        /// A null argument returns early and leaves every field as it was. An appear_end of -1
        /// means the entry has no end time, so is_sales_period is false and sales_period keeps its
        /// default; any other value is read as a Unix time and converted to local time.
        /// </summary>
        public void Set(proto.ItemShopLineupInfo a_info)
        {
            if (a_info == null)
            {
                return;
            }

            this.info = a_info;

            this.is_sales_period = !(this.info.appear_end == -1);
            if (this.is_sales_period == true)
            {
                this.sales_period = Global.UnixTime.FromUnixTime((long)this.info.appear_end).ToLocalTime();
            }
        }
    }

    /// <summary>
    /// Raised after onItemShopShow has refreshed the tab lists and the user info, so subscribers
    /// can read GetItemShopDataList at that point.
    /// </summary>
    public event Action shop_list_callback = null; // アイテム取得リスト完了通知

    /// <summary>
    /// Raised when the store side is ready or has stopped trying: after a product list arrives,
    /// after a GALBELIA Show completes, or at once when StoreMgr initialization fails.
    /// </summary>
    public event Action store_list_callback = null; // ストアプロダクトリスト取得完了通知
    /// <summary>
    /// Raised only on a successful buy response, after the caches, the completion window request
    /// and the tab lists have been updated.
    /// </summary>
    public event Action item_buy_callback = null;   // アイテム購入完了通知

    /// <summary>
    /// A bit is set before each server request and cleared at the start of that request's response
    /// handler; see GameSV.
    /// </summary>
    private uint m_gamesv_flags = 0;                          // ゲームサーバーフラグ
    /// <summary>
    /// Fixed at five tabs, indexed by ITEM_SHOP_TAB_TYPE cast to int. Awake fills each slot with an
    /// empty list, and updateItemShopTabList refills the same list objects in place.
    /// </summary>
    private List<ItemShopData>[] m_item_shop_tab_list = new List<ItemShopData>[5];  // タブごとのアイテムリスト

    /// <summary>
    /// Counts product-list retries; onProductList resets it to zero, so a later failure gets the
    /// full retry budget again.
    /// </summary>
    private int m_retry_product_count = 0; // プロダクトリスト再取得回数

    /// <summary>
    /// Selects which tab ItemShopBuy(int) indexes, and decides whether the completion text adds the
    /// capacity line for EXTEND.
    /// </summary>
    private ITEM_SHOP_TAB_TYPE m_current_tab_type; // 現在のタブ

    private ui.cmn.CmnWindow02 m_shortage_window = null; // 不足ウィンドウ
    private ui.cmn.CmnBuyCheckWindow m_purchase_confirm_window = null; // 購入確認ウィンドウ
    private ui.cmn.CmnWindow06 m_purchase_item_window = null; // 購入アイテムウィンドウ
    /// <summary>
    /// Set when the confirm window is requested and read both when the buy is sent and when the
    /// completion text is built. It is cleared on cancel or when the completion window finishes
    /// closing.
    /// </summary>
    private proto.ItemShopLineupInfo m_planning_purchase_item = null; // 購入予定のアイテム.
    /// <summary>
    /// Popup id passed with the latest ItemShopBuy call; it is forwarded unchanged in the buy
    /// request.
    /// </summary>
    private int m_popupid;

    // ショップアイテムの購入個数
    private int m_item_set_buy_num;

    //========================================
    //変数アクセサ
    //========================================
    //通信中
    public bool IsCommunication {
        get { return this.IsGameSvFlags(GameSV.Communication); }
    }

    // 現在編集中のタブ
    public ITEM_SHOP_TAB_TYPE CurrentTabType
    {
        get
        {
            return this.m_current_tab_type;
        }

        set
        {
            this.m_current_tab_type = value;
        }
    }
    //----------------------------------------
    //   API
    //----------------------------------------
public List<ItemShopData> GetItemShopDataList(ITEM_SHOP_TAB_TYPE _tab_type)
{
    // Returns the live list for the tab, not a copy. Its contents are cleared and refilled
    // whenever a show or buy response arrives, so callers should re-read it after
    // shop_list_callback or item_buy_callback.
    return m_item_shop_tab_list[(int)_tab_type];
}

    //========================================
    //コールバック関数
    //========================================
    //----------------------------------------
    //   MonoBehaviour
    //----------------------------------------
    //Awake
    void Awake()
    {
        // Creates the per-tab lists before any response can arrive; updateItemShopTabList and
        // GetItemShopDataList assume every slot is non-null.
        for (int i = 0; i < 5; ++i)
        {
            this.m_item_shop_tab_list[i] = new List<ItemShopData>();
        }
    }

    //Start
    void Start()
    {
        // シーンが変わった時のコールバックを設定する.
        TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback += this.onChangeScene;  

        // The galbelia setting picks exactly one purchase backend. Start, InitializeStore,
        // PurchaseCrystal and onClosePurchaseCrystalWindow all branch on it in the same way.
        if (TSingleton<SettingsMgr>.instance.settings.galbelia)
        {
            // << GALBELIA

            // GALBELIA 購入完了時コールバック登録
            GALBELIAMgr inst = TMonoBehaviourSingleton<GALBELIAMgr>.instance;
            inst.me_purchase_callback += this.onPurchaseGALBELIA;

            // >> GALBELIA
        }
        else
        {
            // << GooglePlay/App Store

            var inst = ServiceLocator<StoreMgr>.instance;

            // ストアエラー発生時のコールバック
            inst.error_callback += this.onError;

            // ストアのプロダクトリストが取得出来た時コールバック
            inst.product_list_callback += this.onProductList;

            // ストアの購入時のコールバック
            inst.purchase_callback += this.onPurchase;

            // ストアの購入キャンセルのコールバック
            inst.purchase_cancelled_callback += this.onPurchaseCancel;

            // 購入リストア処理を行わない.
            inst.goo_complete_process_flow = false;

            // >> GooglePlay/App Store
        }
    }

    /// <summary>
    /// Registered in Start for scene changes. It removes this object's callbacks from FileLoader,
    /// then destroys any cached windows and nulls the fields, so the next Open call creates a fresh
    /// window instead of touching a destroyed one.
    /// </summary>
    private void onChangeScene()
    {
        var file_loader = ServiceLocator<FileLoader>.instance;
        if(file_loader != null)
        {
            file_loader.removeCallback(this);
        }

        if (this.m_purchase_confirm_window != null)
        {
            UnityEngine.GameObject.Destroy(this.m_purchase_confirm_window.gameObject);
            this.m_purchase_confirm_window = null;
        }

        if (this.m_purchase_item_window != null)
        {
            UnityEngine.GameObject.Destroy(this.m_purchase_item_window.gameObject);
            this.m_purchase_item_window = null;
        }

        if (this.m_shortage_window != null)
        {
            UnityEngine.GameObject.Destroy(this.m_shortage_window.gameObject);
            this.m_shortage_window = null;
        }
    }

    //========================================
    //処理関数
    //========================================
    //----------------------------------------
    //   アイテム一覧
    //----------------------------------------
    //初期化
    public void InitializeShop()
    {
        // Only sends the lineup request; the lists fill in when onItemShopShow runs and
        // shop_list_callback fires.
        this.ItemShopShowSend();
    }

    //----------------------------------------
    //   ストア送受信コード
    //----------------------------------------
    public void InitializeStore()
    {
        // Uses the same galbelia switch as Start, so the callbacks that continue this flow are the
        // ones Start subscribed.
        if (TSingleton<SettingsMgr>.instance.settings.galbelia)
        {
            // << GALBELIA
            
            // 初期化通信
            GALBELIAMgr inst = TMonoBehaviourSingleton<GALBELIAMgr>.instance;
            // The callback raises store_list_callback whatever the bool result is, so the caller's
            // flow continues either way.
            inst.Show((bool a) =>
            {
                if (this.store_list_callback != null)
                {
                    this.store_list_callback();
                }
            });

            // >> GALBELIA
        }
        else
        {
            // << GooglePlay/App Store

            // ストア初期化
            var inst_store = ServiceLocator<StoreMgr>.instance;
            // The three failure statuses raise store_list_callback at once. Any other status
            // returns without raising it, leaving onProductList or onError to continue the flow
            // later.
            switch (inst_store.Initialize())
            {
                case StoreMgr.InitStatus.Failure_Unknown:
                case StoreMgr.InitStatus.Failure_UnsupportedPlatform:
                case StoreMgr.InitStatus.Failure_NotSetAge:
                    {
                        // 失敗している場合は、次の処理に進める.
                        if (this.store_list_callback != null)
                        {
                            this.store_list_callback();
                        }
                        break;
                    }
            }

            // >> GooglePlay/App Store
        }
    }

    /// <summary>
    /// プロダクトリスト再取得リトライ.
    /// </summary>
    /// <returns>true : リトライ続行.</returns>
    private bool RetryInitializeStore()
    {
        // The post-increment compares the old count. With a limit of 3, counts 0, 1 and 2 retry;
        // the fourth failure finds 3, returns false and leaves the count at 4 until onProductList
        // resets it.
        if (this.m_retry_product_count++ < (int)Common.RetryProductListCount)
        {
            // リトライ実行
            this.InitializeStore();

            return true;
        }

        // 失敗確定.
        return false;
    }

    /// <summary>
    /// フラグ確認
    /// </summary>
    /// <returns>フラグが立っていればtrue、立っていなければfalse</returns>
    public bool IsGameSvFlags(GameSV p)
    {
        // True if any bit of p is set, so GameSV.Communication matches either pending request.
        return ((this.m_gamesv_flags & (uint)p) != 0);
    }

    /// <summary>
    /// アイテム一覧送信.
    /// </summary>
    private void ItemShopShowSend()
    {
        Dbg.Log("ItemShopShowSend: アイテムショップ一覧取得");

        // Set before sending so IsCommunication is already true while the request is in flight;
        // onItemShopShow clears it.
        this.m_gamesv_flags |= (uint)GameSV.ItemShopShow;

        proto.ItemShopShowSendData wk_param = new proto.ItemShopShowSendData();
        proto_cl.ProtoMgr.instance.ItemShopShowSend(wk_param);
    }

    /// <summary>
    /// アイテム一覧完了通知受信 応答フタ.
    /// </summary>
    /// <param name="_cbi_data"> 応答データ.</param>
    /// <param name="_data"> 受信データ.</param>
    public void onItemShopShow(proto.ItemShopShowReceiveData _cbi_data, proto.CommonReceiveData _data)
    {
        Dbg.Log("onItemShopShow: アイテムショップ一覧取得通知");

        // Cleared as the first step, so the pending state ends as soon as any response for this
        // request is handled.
        this.m_gamesv_flags &= ~(uint)GameSV.ItemShopShow;

        // アイテムリストの更新
        this.updateItemShopTabList(_cbi_data.tabs);

        // ユーザー情報更新
        TSingleton<GameMgr>.instance.setUserInfo(ref _cbi_data.user);

        if (this.shop_list_callback != null)
        {
            this.shop_list_callback();
        }
    }

    /// <summary>
    /// アイテムリスト更新.
    /// </summary>
    /// <param name="_tabs"> タブリスト.</param>
    private void updateItemShopTabList(proto.ItemShopTabInfo[] _tabs)
    {
        // A null tab array leaves every list untouched, so the previous lineup stays in place.
        if (_tabs == null)
        {
            return;
        }

        // Expects at least five tab entries in server order. Each list is cleared first, so a tab
        // whose lineup is null ends up empty rather than keeping its old items.
        for (int i = 0; i < 5; ++i)
        {
            List<ItemShopData> item_list = this.m_item_shop_tab_list[i];
            item_list.Clear();

            proto.ItemShopTabInfo tab_info = _tabs[i];

            if (tab_info.lineup == null)
            {
                continue;
            }

            foreach (proto.ItemShopLineupInfo info in tab_info.lineup)
            {
                ItemShopData data = new ItemShopData();
                data.Set(info);

                item_list.Add(data);
            }
        }
    }

    /// <summary>
    /// 指定のアイテムを購入.
    /// </summary>
    /// <param name="_index">アイテムリストのindex</param>
    public void ItemShopBuy(int _index)
    {
        // A current tab outside the five-slot array, or an index at or past the end of that tab's
        // list, makes the method return silently without any dialog.
        if ((int)this.m_current_tab_type >= this.m_item_shop_tab_list.Length)
        {
            return;
        }

        List<ItemShopData> shop_data_list = this.m_item_shop_tab_list[(int)this.m_current_tab_type];
        if (_index >= shop_data_list.Count)
        {
            return;
        }

        ItemShopData target = shop_data_list[_index];
        this.ItemShopBuy(target);
    }

    /// <summary>
    /// 指定のアイテムを購入.
    /// </summary>
    /// <param name="_item">アイテムデータ</param>
    public void ItemShopBuy(ItemShopData _item, int _popupid = 0)
    {
        // Stored before any check so that the value reaches ItemShopBuySend through the confirm
        // window's buy handler.
        this.m_popupid = _popupid;

        // 販売期間外
        if (_item.is_sales_period == true && _item.sales_period <= TSingleton<SVTime>.instance.GetNow())
        {
            // Reached when the item has an end time at or before the current time returned by
            // SVTime, which is used here instead of the device clock.
            string msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 40, 2);
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(msg);
            return;
        }

        // 在庫が0
        if (_item.info.stock_type != 0 && _item.info.stock_remain_num <= 0)
        {
            // A stock_type of 0 skips this check; any other type blocks the purchase once
            // stock_remain_num reaches zero.
            string msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 40, 3);
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(msg);
            return;
        }

        // 消費アイテムが足りているか確認
        PAY_TYPE pay_type = _item.info.pay_type;
        // For ITEM payment, pay_typeid selects which item's count is used; the other pay types
        // ignore it.
        int have_num = GetHaveNumFromPayType(pay_type, _item.info.pay_typeid);

        // 持っている値段より高い商品
        if (have_num < _item.info.price)
        {
            // Coin shortages open the shortage window, which offers a crystal purchase. Gold, FP
            // and item shortages show a one-button error naming the missing resource.
            switch (pay_type)
            {
                case PAY_TYPE.COIN:
                case PAY_TYPE.SECURE_COIN:
                    {
                        // クリスタル不足
                        this.OpenShortageWindow();
                        return;
                    }

                case PAY_TYPE.GOLD:
                case PAY_TYPE.FP:
                case PAY_TYPE.ITEM:
                    {
                        // アイテム不足
                        TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30), // エラー
                                                      this.GetShortageErrorTextFromPayType(pay_type, _item.info.pay_typeid), // エラーメッセージ
                                                      StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12), // 閉じる
                                                      null,
                                                      null,
                                                      null,
                                                      null,
                                                      Global.LAYER.N);

                        return;
                    }
            }
        }

        // ショップ商品が余っていないか.
        if (_item.info.buy_num_max <= 0)
        {
            // buy_num_max is the remaining purchase allowance for this lineup; zero or less means
            // the limit is used up.
            TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30), // エラー
                                          StrTable.getString(StrTable.MAIN_ID.SHOP, 0, 11), // 個数制限でもう購入できません
                                          StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12), // 閉じる
                                          null,
                                          null,
                                          null,
                                          null,
                                          Global.LAYER.N);

            return;
        }

        // 購入確認ウィンドウを開く.
        this.OpenPurchaseConfirmWindow(_item.info);
    }

    /// <summary>
    /// 指定のアイテムを購入.
    /// </summary>
    /// <param name="_item">アイテムデータ</param>
    public void ItemShopBuy(proto.ItemShopLineupInfo _item, int _popupid = 0)
    {
        // Wraps a raw lineup entry with is_sales_period false, so the sales-period check in the
        // overload it calls is skipped; sales_period stays at its default.
        ItemShopData item = new ItemShopData();
        item.info = _item;
        item.is_sales_period = false;

        this.ItemShopBuy(item, _popupid);
    }


    /// <summary>
    /// アイテム購入送信.
    /// </summary>
    private void ItemShopBuySend(int _lineupid, int _buy_num, int _popupid = 0)
    {
        // Marks the buy request as pending; onItemShopBuy clears it on both success and error.
        this.m_gamesv_flags |= (uint)GameSV.ItemShopBuy;

        proto.ItemShopBuySendData wk_param = new proto.ItemShopBuySendData();
        wk_param.item_shop_lineupid = _lineupid;
        // The chained assignment saves the count so that OnOpenPurchaseItemWindow can show it
        // after the response.
        wk_param.buy_num = this.m_item_set_buy_num = _buy_num;
        wk_param.popupid = _popupid;

        proto_cl.ProtoMgr.instance.ItemShopBuySend(wk_param);
    }

    /// <summary>
    /// アイテム購入応答 通知フタ.
    /// </summary>
    /// <param name="_cbi_data"> 受信データ.</param>
    /// <param name="_data"> 通信共通データ.</param>
    public void onItemShopBuy(proto.ItemShopBuyReceiveData _cbi_data, proto.CommonReceiveData _data)
    {
        // Cleared first so that an error response also releases IsCommunication.
        this.m_gamesv_flags &= ~(uint)GameSV.ItemShopBuy;

        // エラーがあれば、表示.
        if (_data.res_code != 0)
        {
            string error_msg = string.Empty;
            // Four specific codes get their own messages from the SHOP table, and every other
            // nonzero code gets the general one. The method returns after logging, so no cache or
            // list update happens on error.
            switch (_data.res_code)
            {
                case -1060:
                    {
                        error_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 1);
                        break;
                    }

                case -3600:
                    {
                        error_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 2);
                        break;
                    }

                case -3601:
                    {
                        error_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 3);
                        break;
                    }

                case -3602:
                    {
                        error_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 4);
                        break;
                    }
                default:
                    {
                        error_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 0);
                        break;
                    }
            }

            Dbg.Log("onItemShopBuy : code[" + _data.res_code + "]");

            // Skips the dialog when the looked-up string is empty.
            if (0 < error_msg.Length)
            {
                TSingleton<DialogMgr>.instance.openErrorDialogDefault(error_msg);
            }

            return;
        }

        // A null body on success also ends here, with no cache update and no item_buy_callback.
        if (_cbi_data == null)
        {
            return;
        }

        // ユーザー情報更新
        TSingleton<GameMgr>.instance.setUserInfo(ref _cbi_data.user);

        // アイテム情報の更新
        TSingleton<ItemCache>.instance.UpdateItemInfoCacheFromArray(_cbi_data.items);

        // 魔晶石の更新
        TSingleton<ItemCache>.instance.UpdateItemInfoCacheFromArray(_cbi_data.pay_item);

        // 購入完了ウィンドウ 
        this.OpenPurchaseItemWindow();

        // アイテムリストの更新
        this.updateItemShopTabList(_cbi_data.tabs);

        // Raised last, after user info, item caches and tab lists have been refreshed from the
        // response, so listeners see the new lineup and balances.
        if (this.item_buy_callback != null)
        {
            this.item_buy_callback();
        }
    }

    /// <summary>
    /// 魔晶石購入実行命令.
    /// </summary>
    /// <returns>true : メッセージ表示必要</returns>
    public bool PurchaseCrystal(int _index)
    {
        // Base failure text, captured by the store callback below, which either replaces it for
        // the point-limit case or appends the status to it.
        string msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 30, 10);

        // Returns true on every path. On the store path the outcome arrives later through the
        // status callback and onPurchase, not through this return value.
        if (TSingleton<SettingsMgr>.instance.settings.galbelia)
        {
            // << GALBELIA

            if (TMonoBehaviourSingleton<GALBELIAMgr>.instance.Purchase(_index))
            {
                return true;
            }

            // >> GALBELIA
        }
        else
        {
            // << GooglePlay/App Store

            var inst = ServiceLocator<StoreMgr>.instance;
            // With no StoreMgr instance, nothing is started and no dialog is shown.
            if (inst != null)
            {
                inst.Purchase(_index, (st) =>
                {
                    // Success, credit-limit and cancel statuses end without a dialog here. Point
                    // limit shows its own text, and any other status shows the base text followed
                    // by the status formatted into a second string.
                    switch (st)
                    {
                        case StoreMgr.PurchaseStatus.Success:
                            {
                                // 成功時はエラーダイアログは出さずに処理終了.
                                return;
                            }

                        case StoreMgr.PurchaseStatus.Failure_NotCreditLimitSetting:
                            {
                                // AppStore側のエラーダイアログが出る.
                                return;
                            }

                        case StoreMgr.PurchaseStatus.Failure_Cancel:
                            {
                                // ストア上で自身がキャンセルしたので、何もしない.
                                return;
                            }

                        case StoreMgr.PurchaseStatus.Failure_PointLimit:
                            {
                                // 購入制限エラーメッセージ
                                msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 30, 11);
                                break;
                            }

                        default:
                            {
                                msg += string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 30, 12), st);
                                break;
                            }
                    }

                    // 購入失敗を伝えるダイアログ表示.
                    TSingleton<DialogMgr>.instance.openErrorDialogDefault(msg);
                });
            }

            // >> GooglePlay/App Store
        }

        return true;
    }

    //----------------------------------------
    //   ストアコールバック
    //----------------------------------------
    /// <summary>
    /// ストアエラー発生時のコールバック.
    /// </summary>
    /// <param name="_err_state"> エラー状態.</param>
    /// <param name="_err_code"> エラーコード.</param>
    /// <param name="_err_str"> エラーメッセージ (仮対応).</param>
    private void onError(StoreMgr.ErrorStatus _err_state, int _err_code, string _err_str)
    {
        Dbg.Log(string.Format("onError: エラーコールバック err_code[{0:D}] err_str[{1}]", _err_code, _err_str));

        // Product-list failures from either the game server or the store retry through
        // RetryInitializeStore. Other listed failures show a dialog straight away, and statuses
        // not listed here are only logged.
        switch (_err_state)
        {
            // AppStore側が課金不可状態
            case StoreMgr.ErrorStatus.BillingNotSupported:
                {
                    // AppStore側のエラーで出力されているものなので、何もしない.
                    break;
                }

            // ゲームサーバーからのプロダクトリスト取得に失敗
            case StoreMgr.ErrorStatus.ProductListFailed_GameSV:
                {
                    if (this.RetryInitializeStore())
                    {
                        Dbg.Log("プロダクトリスト再取得実行");
                        break;
                    }

                    // Shown only after RetryInitializeStore returns false; store_list_callback is
                    // not raised on this path.
                    TSingleton<DialogMgr>.instance.openErrorDialogDefault(_err_str);
                    break;
                }

            // プロダクトリストがストアからの取得出来ないので、リトライする.
            case StoreMgr.ErrorStatus.ProductListFailed_Store:
                {
                    if (this.RetryInitializeStore())
                    {
                        Dbg.Log("プロダクトリスト再取得実行");
                        break;
                    }

                    TSingleton<DialogMgr>.instance.openErrorDialogDefault(_err_str);

                    break;
                }

            // 購入に失敗.
            case StoreMgr.ErrorStatus.PurchaseFailed_Store:
                {
                    // Store-side purchase failures use a fixed message from the string table
                    // instead of _err_str.
                    string err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 100, 1);
                    TSingleton<DialogMgr>.instance.openErrorDialogDefault(err_msg);
                    break;
                }

            // ゲームサーバーで失敗した時.
            case StoreMgr.ErrorStatus.PurchaseFailed_GameSV:
                {
                    TSingleton<DialogMgr>.instance.openErrorDialogDefault(_err_str);
                    break;
                }

            // ゲームサーバーで復元に失敗した時.
            case StoreMgr.ErrorStatus.PurchaseRestoreFailed_GameSV:
                {
                    TSingleton<DialogMgr>.instance.openErrorDialogDefault(_err_str);
                    break;
                }

            // ストアが購入・消費に失敗した時.
            case StoreMgr.ErrorStatus.ConsumePurchaseFailed_Store:
                {
                    TSingleton<DialogMgr>.instance.openErrorDialogDefault(_err_str);
                    break;
                }

        }
    }

    /// <summary>
    /// プロダクトリスト取得完了時にコールバック.
    /// </summary>
    private void onProductList()
    {
        Dbg.Log("onProductList: プロダクトリスト取得完了コールバック");

        this.m_retry_product_count = 0; // 再取得回数をゼロに戻しておく（取得完了しているので
        if (this.store_list_callback != null)
        {
            this.store_list_callback();
        }
    }

    /// <summary>
    /// 購入完了時のコールバック.
    /// </summary>
    /// <param name="_data"> 購入完了したデータ.</param>
    private void onPurchase(StoreMgr.PurchaseItemData _data)
    {
        Dbg.Log("onPurchase: 購入完了コールバック");

        // Coins are updated only for a fresh purchase; null data, or data already marked
        // purchased, goes straight to the window step. The iOS payload is checked before the
        // Android one.
        if (_data != null && !_data.purchased)
        {
            if (_data.data_ios != null)
            {
                TSingleton<GameMgr>.instance.setUserInfoCoin(_data.data_ios.coin, _data.data_ios.coin_free);
            }
            else if (_data.data_android != null)
            {
                TSingleton<GameMgr>.instance.setUserInfoCoin(_data.data_android.coin, _data.data_android.coin_free);
            }
        }

        // Always called, including with null data, so the store's consume step still runs even
        // when no completion dialog is shown.
        this.OpenPurchaseCrystalWindow(_data);
    }

    /// <summary>
    /// 購入キャンセル時のコールバック.
    /// </summary>
    /// <param name="Index"></param>
    private void onPurchaseCancel(string Index)
    {
        Dbg.Log("onPurchaseCancel: 購入キャンセルコールバック");
        // Shows a fixed cancel message; the Index argument is not used.
        string err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 100, 0);
        TSingleton<DialogMgr>.instance.openErrorDialogDefault(err_msg);
    }

    /// <summary>
    /// SQMKの購入完了時のコールバック.
    /// </summary>
    /// <param name="_cbi_data">購入商品データ.</param>
    private void onPurchaseGALBELIA(proto.GalbeliaPurchaseProductCompleteReceiveData _cbi_data)
    {
        // The GALBELIA path shows the completion dialog with no coin update here, and its close
        // handler has no consume step.
        this.OpenPurchaseCrystalWindow();
    }

    // UI_PREFAB化
    private void OnCreatePurchaseConfirmWindow(GameObject _obj)
    {
        if (_obj == null)
        {
            return;
        }

        // Hidden until OnOpenPurchaseConfirmWindow sets the item info and opens it.
        _obj.SetActive(false); // 開くまでは非表示
        this.m_purchase_confirm_window = _obj.GetComponent<ui.cmn.CmnBuyCheckWindow>();
        if (this.m_purchase_confirm_window == null)
        {
            return;
        }

        // Handlers are attached once, here. Later purchases reuse the cached window through
        // OpenPurchaseConfirmWindow, so the handlers are not subscribed twice.
        this.m_purchase_confirm_window.onBuyButtonFunc += this.onPurchaseConfirmWindowBuy;
        this.m_purchase_confirm_window.onCancelButtonFunc += this.onPurchaseConfirmWindowCancel;

        this.OnOpenPurchaseConfirmWindow();
    }

    private void OpenPurchaseConfirmWindow(proto.ItemShopLineupInfo _info)
    {
        // Stored before creation starts, because the asynchronous create callback reads it when
        // the window is ready.
        this.m_planning_purchase_item = _info;

        if (this.m_purchase_confirm_window == null)
        {
            UIMgr.create2DAsync("Cmn_WindowBuyChk02", Global.ANCHOR.C, Global.LAYER.N,
                        (GameObject obj)=>
            {
                this.OnCreatePurchaseConfirmWindow(obj);
            },
                this);
        }
        else
        {
            this.OnOpenPurchaseConfirmWindow();
        }
    }

    private void OnOpenPurchaseConfirmWindow()
    {
        // Returns without opening if the planned item was cleared, such as by a cancel, before the
        // window finished loading.
        if (this.m_planning_purchase_item == null)
        {
            return;
        }

        // 情報をセット
        this.m_purchase_confirm_window.SetBuyItemInfo(this.m_planning_purchase_item);
        this.m_purchase_confirm_window.Open();
    }

    /// <summary>
    /// The count chosen in the window becomes buy_num. m_planning_purchase_item is kept after
    /// sending because the completion window reads it.
    /// </summary>
    private void onPurchaseConfirmWindowBuy(int _buy_num)
    {
        // 購入実行
        this.ItemShopBuySend(this.m_planning_purchase_item.item_shop_lineupid, _buy_num, this.m_popupid);

        this.m_purchase_confirm_window.Close();
    }

    private void onPurchaseConfirmWindowCancel()
    {
        // Clearing the planned item here means a later OnOpenPurchaseConfirmWindow call returns
        // without opening stale data.
        this.m_purchase_confirm_window.Close();
        this.m_planning_purchase_item = null;
    }

    // UI_PREFAB化
    private void OnCreatePurchaseItemWindow(GameObject _obj)
    {
        if (_obj == null)
        {
            return;
        }

        this.m_purchase_item_window = _obj.GetComponent<ui.cmn.CmnWindow06>();
        if (this.m_purchase_item_window == null)
        {
            return;
        }

        this.m_purchase_item_window.onCenterButtonFunc += this.onPurchaseItemWindowButton;
        // The planned item is released only when the close animation ends, not when the button is
        // pressed.
        this.m_purchase_item_window.endedCloseAnimationFunc += this.onClosePurchaseItemWindow;

        // 情報をセット
        this.m_purchase_item_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 10));//交換が完了しました
        this.m_purchase_item_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));//閉じる

        this.OnOpenPurchaseItemWindow();
    }

    private void OpenPurchaseItemWindow()
    {
        if (this.m_purchase_item_window == null)
        {
            // Created once and cached; the create callback sets the fixed title and button text,
            // then opens the window.
            UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, this.OnCreatePurchaseItemWindow, this);
        }
        else
        {
            this.OnOpenPurchaseItemWindow();
        }
    }

    private void OnOpenPurchaseItemWindow()
    {
        // Runs after onItemShopBuy has already stored the new user info, so user_info below holds
        // post-purchase values.
        string body_text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 11),
                                         this.m_planning_purchase_item.lineup_name,
                                         this.m_item_set_buy_num);

        // For EXTEND purchases, a before-and-after line is appended using only the first interior
        // entry. The old value is rebuilt from the new one: with card_max 120 after buying 2 sets
        // of num 5, the line shows 110 and 120.
        if (this.m_current_tab_type == ITEM_SHOP_TAB_TYPE.EXTEND)
        {
            body_text += "\n\n";

            proto.UserInfo user_info = TSingleton<GameMgr>.instance.user_info;
            proto.ItemShopLineupInteriorInfo interior = this.m_planning_purchase_item.interiors[0];
            switch (interior.buy_type)
            {
                case ITEM_SHOP_BUY_TYPE.CARD_MAX_EXTEND:
                    {
                        body_text += string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 60, 3), 
                                                        user_info.card_max - interior.num * this.m_item_set_buy_num,
                                                        user_info.card_max);
                        break;
                    }

                case ITEM_SHOP_BUY_TYPE.CARD_CONTAINER_MAX_EXTEND:
                    {
                        body_text += string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 64, 3), 
                                                        user_info.card_container_max - interior.num * this.m_item_set_buy_num,
                                                        user_info.card_container_max);
                        break;
                    }
            }
        }

        this.m_purchase_item_window.SetBodyText(body_text);

        this.m_purchase_item_window.Open();
    }

    private void onPurchaseItemWindowButton()
    {
        this.m_purchase_item_window.Close();
    }

    private void onClosePurchaseItemWindow()
    {
        // Ends the purchase cycle; the next ItemShopBuy sets a new planned item.
        this.m_planning_purchase_item = null;
    }

    private void OpenPurchaseCrystalWindow(StoreMgr.PurchaseItemData _data)
    {
        // Null or already-purchased data skips the dialog and goes straight to the close step, so
        // StoreMgr's consume processing still moves on.
        if (_data == null || _data.purchased == true)
        {
            // 初回無料コインで送られてきた場合
            this.onClosePurchaseCrystalWindow();
            return;
        }

        this.OpenPurchaseCrystalWindow();
    }

    private void OpenPurchaseCrystalWindow()
    {
        // The close and destroy callbacks both lead to onClosePurchaseCrystalWindow; the button
        // callback does nothing itself.
        TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 0), // 魔晶石購入
                                      StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 3), // 魔晶石の購入が完了しました
                                      StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12), // 閉じる
                                      this.onPurchaseCrystalWindowButton,
                                      null,
                                      this.onClosePurchaseCrystalWindow,
                                      this.onDestroyPurchaseCrystalWindow,
                                      Global.LAYER.N);
    }

    private void onPurchaseCrystalWindowButton()
    {
    }

    private void onClosePurchaseCrystalWindow()
    {
        // On the StoreMgr path this calls NextConsumeProcess, if an instance exists; the GALBELIA
        // path does nothing.
        if (TSingleton<SettingsMgr>.instance.settings.galbelia)
        {
            // << GALBELIA

          // GALBELIA : 消費処理は無い.

            // >> GALBELIA
        }
        else
        {
            // << GooglePlay/App Store

            var inst = ServiceLocator<StoreMgr>.instance;
            if (inst != null)
            {
                inst.NextConsumeProcess();
            }

            // >> GooglePlay/App Store
        }
    }

    private void onDestroyPurchaseCrystalWindow()
    {
        this.onClosePurchaseCrystalWindow();
    }

    // UI_PREFAB化
    private void OnCreateShortageWindow(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // Unlike the other windows, the text and handler are set once at creation, and reopening
        // only calls Open. Only the left button gets a handler, and auto-close is turned on.
        this.m_shortage_window = obj.GetComponent<ui.cmn.CmnWindow02>();
        if (this.m_shortage_window == null)
        {
            return;
        }

        // 不足
        this.m_shortage_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 20));

        // 魔晶石が不足しています。
        this.m_shortage_window.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 21)));

        // 魔晶石を購入する（ストア）
        this.m_shortage_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 4));

        // いいえ
        this.m_shortage_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));

        this.m_shortage_window.SetAutoClose(true);

        // ボタン押下
        this.m_shortage_window.onLeftButtonFunc += this.onShortageWindowButton;

        // 表示
        this.m_shortage_window.Open();
    }

    /// <summary>
    /// 不足しているマテリアルウィンドウを開く.
    /// </summary>
    private void OpenShortageWindow()
    {
        if (this.m_shortage_window == null)
        {
            UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, this.OnCreateShortageWindow, this);
        }
        else
        {
            this.m_shortage_window.Open();
        }
    }

    /// <summary>
    /// 不足しているマテリアルウィンドウの「魔晶石作成」ボタンが押された事を伝える.
    /// </summary>
    private void onShortageWindowButton()
    {
        // Starts the shortage process through the ShortageCrystalExecutor singleton; this class
        // does not track its result.
        TSingleton<ui.cmn.ShortageCrystalExecutor>.instance.ExecShortageProcess();
    }

    //----------------------------------------
    //   ヘルパーメソッド
    //----------------------------------------
    /// <summary>
    /// PayTypeからRewardTypeに変換する.
    /// </summary>
    /// <param name="_pay_type"> 変換するタイプ.</param>
    /// <returns>変換したタイプ.</returns>
    public static REWARD_TYPE ToRewardType(PAY_TYPE _pay_type)
    {
        // Both coin pay types map to COIN, and any unlisted pay type falls back to ITEM.
        switch (_pay_type)
        {
            case PAY_TYPE.ITEM: return REWARD_TYPE.ITEM;
            case PAY_TYPE.GOLD: return REWARD_TYPE.GOLD;
            case PAY_TYPE.FP: return REWARD_TYPE.FP;
            case PAY_TYPE.COIN: return REWARD_TYPE.COIN;
            case PAY_TYPE.SECURE_COIN: return REWARD_TYPE.COIN;
            default: return REWARD_TYPE.ITEM;
        }
    }

    /// <summary>
    /// 支払いタイプごとの所持数.
    /// </summary>
    /// <param name="_pay_type"> 支払いタイプ</param>
    /// <param name="_csv_index">  識別番号.</param>
    /// <returns>持っている個数</returns>
    public static int GetHaveNumFromPayType(PAY_TYPE _pay_type, int _csv_index)
    {
        int have_num = 0;

        // Unlisted pay types yield 0, which makes any positive price unaffordable in ItemShopBuy.
        switch (_pay_type)
        {
            // コインの所持数をセット
            case PAY_TYPE.COIN:
                have_num = TSingleton<GameMgr>.instance.TotalCoin;
                break;

            // 有料分のみチェック
            case PAY_TYPE.SECURE_COIN:
                // SECURE_COIN counts only the coin field; COIN uses the total from TotalCoin.
                have_num = TSingleton<GameMgr>.instance.user_info.coin;
                break;

            // アイテムを持っている数字をセット
            case PAY_TYPE.ITEM:
                have_num = TSingleton<ItemCache>.instance.GetHaveItemNumFromID(_csv_index);
                break;

            // ゴールドを持っている数字をセット
            case PAY_TYPE.GOLD:
                have_num = TSingleton<GameMgr>.instance.user_info.gold;
                break;

            // フレンドポイントを持っている数字をセット
            case PAY_TYPE.FP:
                have_num = TSingleton<GameMgr>.instance.user_info.fp;
                break;
        }

        return have_num;
    }

    /// <summary>
    /// 所持しているアイテム数と必要な数から購入可能な商品の最大数を返す.
    /// </summary>
    /// <param name="_have">所持数</param>
    /// <param name="_price">必要な数</param>
    /// <param name="_buy_num_max">提供商品の残数</param>
    /// <returns>購入する商品の最大数量</returns>
    public static int GetBuyMaxNum(int _have, int _price, int _buy_num_max)
    {
        // Zero or negative holdings or price give 0, which also avoids dividing by zero. Otherwise
        // the result is integer division capped by the limit: holding 250 at price 100 gives 2,
        // and a limit of 1 turns that into 1.
        if (_have <= 0 || _price <= 0)
        {
            return 0;
        }

        int price = _have / _price;
        if (price > _buy_num_max)
        {
            return _buy_num_max;
        }

        return price;
    }

    /// <summary>
    /// アイテム不足エラー文章を取得する
    /// </summary>
    /// <param name="_pay_type"> 支払い方法.</param>
    /// <param name="_pay_typeid">  支払い方法が指定された場合は、そのID.</param>
    /// <returns>エラー文章</returns>
    private string GetShortageErrorTextFromPayType(PAY_TYPE _pay_type, int _pay_typeid)
    {
        // Gold, FP and item shortages share one format string with a different name filled in. An
        // item id missing from the CSV data, or any other pay type, gives an empty string.
        switch (_pay_type)
        {
            case PAY_TYPE.ITEM:
                {
                    ItemCsvData csv_data = TSingleton<ItemDataContainer>.instance.getItemCsvData(_pay_typeid);
                    if (csv_data != null)
                    {
                        return StrTable.format(StrTable.MAIN_ID.SHOP, 0, 12, csv_data.name);
                    }

                    break;
                }

            case PAY_TYPE.GOLD:
                {
                    return StrTable.format(StrTable.MAIN_ID.SHOP, 0, 12, StrTable.getString(StrTable.MAIN_ID.COMMON, 20, 2));
                }

            case PAY_TYPE.FP:
                {
                    return StrTable.format(StrTable.MAIN_ID.SHOP, 0, 12, StrTable.getString(StrTable.MAIN_ID.COMMON, 20, 1));
                }
        }

        return string.Empty;
    }
};
