/*
 * Runs the event page scene. PostStart performs three waits in turn, each a busy flag cleared by a
 * callback and polled every frame: the event info request, the item cache fetch and the background
 * texture load. If the event info comes back null, the coroutine stops before any part is
 * initialised or opened. Otherwise every part is initialised and opened together. Back and return
 * both close all parts and request the home scene.
 */
using System.Collections;
using UnityEngine;
using scene;

public class EventPage : SceneBaseBehaviour
{
    [SerializeField]
    UITexture btTex;

    // ドット
    [SerializeField]
    EventPagePoint point;

    // ウェブボタン.
    [SerializeField]
    UI_InOutBtn webBtn;

    // テキスト関連(バナー・期間)
    [SerializeField]
    EventPageInfoText infoText;

    // 戻るボタン.
    [SerializeField]
    UI_InOutBtn backBtn;

    // バナー
    [SerializeField]
    EventPageBanner banner;
        
    // クエストボタン.
    [SerializeField]
    EventPageQuestBtn questBtn;

    [SerializeField]
    EventPageFunctionBtn functionBtn;

    // 事前読み込み.
    protected override IEnumerator PreStart()
    {
        // Subscribed in PreStart and unsubscribed in OnDestroy, so the handlers live exactly as
        // long as the scene.
        webBtn.click_callback += OnClickWebBtn;
        backBtn.click_callback += OnClickRetrunBtn;

        yield return null;
    }

    // 事後読み込み.
    protected override IEnumerator PostStart()
    {
        bool is_busy = false;

        // イベントページ情報取得通信.
        is_busy = true;
        // The callback only clears the flag; the result is read afterwards from EventShowData.
        TSingleton<EventPageMgr>.Instance.EventShowSend(() =>
        {
            is_busy = false;
        });

        // 通信待ち.
        while(is_busy)
        {
            yield return true;
        }

        // もしイベントが終了していたそのままリターン.
        if (TSingleton<EventPageMgr>.Instance.EventShowData == null)
        {
            yield break;
        }

        // アイテムキャッシュ取得.
        is_busy = true;
        // The handler is attached before GetItemDataSend so that a quick reply still clears the
        // flag.
        TSingleton<ItemCache>.Instance.OnGetItemFunc += (data)=>
        {
            is_busy = false;
        };
        TSingleton<ItemCache>.Instance.GetItemDataSend();

        // 通信待ち.
        while(is_busy)
        {
            yield return true;
        }

        // 背景テクスチャ読み込み.
        is_busy = true;
        var show_data = TSingleton<EventPageMgr>.Instance.EventShowData;
        // The texture name comes from the event id and background picture id of the data just
        // fetched.
        TextureMgr.loadAsync(TextureMgr.getEventPageBgTexName(show_data.eventid, show_data.bg_pictid), (tex) => {
            btTex.mainTexture = tex;
            is_busy = false;
        }, this);

        // 通信待ち.
        while(is_busy)
        {
            yield return true;
        }

        // いろんな初期化.
        point.Initialize();
        infoText.Initialize();
        banner.Initialize();
        questBtn.Initialize();
        functionBtn.Initialize();

        // ボタン開く.
        Open();

        yield return null;
    }

    // 通信切断.
    protected override void OnDestroy()
    {
        webBtn.click_callback -= OnClickWebBtn;
        backBtn.click_callback -= OnClickRetrunBtn;

        base.OnDestroy();
    }

    public override void notifyBeginScene()
    {
        // Refreshes the quest button and info text each time the scene begins, not only on first
        // load.
        questBtn.Initialize();
        infoText.Initialize();

        // if it is first time, Menu can be null.
        if (menu.Menu.Instance != null)
        {
            menu.Menu.Instance.getMenuTitle.SetTitle(menu.Title.EventPage);
        }

        base.notifyBeginScene();
    }

    /**
      * ボタン全部開く.
      */
    void Open()
    {
        // Each part is opened only if it is not already open, so calling Open twice does not
        // replay animations. Close mirrors this.
        if (!point.IsOpen)
        {
            point.Open();
        }

        if (!webBtn.IsOpen)
        {
            webBtn.Open();
        }

        if (!infoText.IsOpen)
        {
            infoText.Open();
        }

        if (!backBtn.IsOpen)
        {
            backBtn.Open();
        }

        if (!banner.IsOpen)
        {
            banner.Open();
        }

        if (!questBtn.IsOpen)
        {
            questBtn.Open();
        }

        if (!functionBtn.IsOpen)
        {
            functionBtn.Open();
        }
    }
    
    /**
     * 　ボタン全部閉じる.
     */
    void Close()
    {
        if (point.IsOpen)
        {
            point.Close();
        }

        if (webBtn.IsOpen)
        {
            webBtn.Close();
        }
        
        if (infoText.IsOpen)
        {
            infoText.Close();
        }

        if (backBtn.IsOpen)
        {
            backBtn.Close();
        }
        
        if (banner.IsOpen)
        {
            banner.Close();
        }

        if (questBtn.IsOpen)
        {
            questBtn.Close();
        }

        if (functionBtn.IsOpen)
        {
            functionBtn.Close();
        }
    }

    void GoToHome()
    {
        Close();
        // Closing first lets the parts play their out animation before the scene switches to home.
        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME);
    }

    public override void notifyBack()
    {
        GoToHome();
    }

    void OnClickRetrunBtn()
    {
        GoToHome();
    }

    void OnClickWebBtn()
    {
        // Does nothing until event info has been fetched; otherwise the event's info_url is run as
        // a command.
        if (TSingleton<EventPageMgr>.Instance == null) return;
        if (TSingleton<EventPageMgr>.Instance.EventShowData == null) return;
        CommandExecutor.ExecCommand(TSingleton<EventPageMgr>.Instance.EventShowData.info_url, true);
    }
}
