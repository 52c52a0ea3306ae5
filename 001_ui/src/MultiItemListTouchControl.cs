/*
 * Turns one list item's collider into press, release, click and long-press input for a
 * MultiItemList. initialize must run first: it stores the list, the item's index and two
 * callbacks, and adds three UIButtonMessage components that send messages back to this object. The
 * press and release messages are switched on and off in turn. A press notifies the list and arms
 * the release, and the release notifies the list and re-arms the press. Update fires the
 * long-press callback after 0.3 of press time, and a click reaches its callback only if no scroll
 * or long press cancelled the pending press before release.
 */
using UnityEngine;
using System;

/// <summary>
/// 複数リスト操作
/// </summary>
public class MultiItemListTouchControl : INSMonoBehaviour
{
    //====================================
    // serialize変数
    //====================================

    /// <summary>
    /// タッチ制御用ボックスコライダー
    /// </summary>
    [SerializeField] private BoxCollider m_box_collider;

    //====================================
    // private変数
    //====================================

    /// <summary>
    /// リスト
    /// </summary>
    private MultiItemList list;

    /// <summary>
    /// プレスイベント登録
    /// </summary>
    private UIButtonMessage  btn_msg_press;

    /// <summary>
    /// リリースイベント登録
    /// </summary>
    private UIButtonMessage btn_msg_release;

    /// <summary>
    /// クリックイベント登録
    /// </summary>
    private UIButtonMessage btn_msg_click;

    /// <summary>
    /// 配列内の自己のインデックス
    /// </summary>
    private int idx;

    /// <summary>
    /// プレス判定
    /// </summary>
    private bool is_press;

    /// <summary>
    /// クリック判定
    /// </summary>
    private bool is_click;

    /// <summary>
    /// クリック時コールバック
    /// </summary>
    private Action<int> click_callback;

    /// <summary>
    /// 長押し時コールバック
    /// </summary>
    private Action<int> long_press_callback;

    //====================================
    // mono
    //====================================

    /// <summary>
    /// 早すぎる長押しの処理を回避する為にUpdateで判定を取る
    /// </summary>
	protected void Update ()
    {
        //---------------------
        // 長押し判定
        //---------------------

        if (is_press && long_press_callback != null)
        {
            // Press time is read from the shared InputMgr each frame instead of being counted
            // here, and compared against 0.3.
            if (TSingleton<InputMgr>.instance.getPressTime() >= 0.3f)
            {
                // 長押したよ
                long_press_callback(idx);

                // Clearing is_press makes the callback fire once per press. It also makes the
                // following release leave is_click false, so no click follows a long press.
                is_press = false;
            }
        }
	}

    /// <summary>
    /// 初期化実行
    /// </summary>
    /// <param name="a_listp">リストオブジェクト</param>
    /// <param name="a_idx">配列内の自己のインデックス</param>
    /// <param name="a_func">クリック時コールバック</param>
    /// <param name="a_long_press_func">長押し時コールバック</param>
    public void initialize( MultiItemList a_listp, int a_idx, Action<int> a_func, Action<int> a_long_press_func )
    {
        list = a_listp;
        idx = a_idx;
        click_callback = a_func;
        long_press_callback = a_long_press_func;

        // Components are added on every call to initialize; nothing here removes earlier ones.
        btn_msg_press = gameObject.AddComponent< UIButtonMessage >();
        if( btn_msg_press != null )
        {
            btn_msg_press.target = gameObject;
            btn_msg_press.trigger = UIButtonMessage.Trigger.OnPress;
            // These names are sent as messages to this game object, so they must match the handler
            // method names below.
            btn_msg_press.functionName = "onPressTControl";
        }

        btn_msg_release = gameObject.AddComponent< UIButtonMessage >();
        if( btn_msg_release != null )
        {
            btn_msg_release.target = gameObject;
            btn_msg_release.trigger = UIButtonMessage.Trigger.OnRelease;
            btn_msg_release.functionName = "onReleaseTControl";
        }

        btn_msg_click = gameObject.AddComponent< UIButtonMessage >();
        if( btn_msg_click != null )
        {
            btn_msg_click.target = gameObject;
            btn_msg_click.trigger = UIButtonMessage.Trigger.OnClick;
            btn_msg_click.functionName = "onClickTControl";
        }

        // 初期化時に選択可能にする
        setEnablePress( true );
        // Release starts off and is armed only by a press on this item, so a release without that
        // press is not forwarded to the list.
        setEnableRelease( false );
    }

    /// <summary>
    /// タッチ有効判定設定
    /// </summary>
    /// <param name="a_set">タッチ有効判定</param>
    public void setTouchActive( bool a_set )
    {
        // m_box_collider comes from the inspector. This toggles touch for the item without
        // changing which messages are enabled.
        m_box_collider.enabled = a_set;
    }

    /// <summary>
    /// 押しのイベント登録
    /// </summary>
    /// <param name="a_flg">登録フラグ</param>
    private void setEnablePress( bool a_flg )
    {
        if( btn_msg_press != null )
        {
            btn_msg_press.enabled = a_flg;
        }
    }

    /// <summary>
    /// 離しのイベント登録
    /// </summary>
    /// <param name="a_flg">登録フラグ</param>
    private void setEnableRelease( bool a_flg )
    {
        if( btn_msg_release != null )
        {
            btn_msg_release.enabled = a_flg;
        }
    }

    /// <summary>
    /// スクロールによる通知
    /// </summary>
    public void notifyScroll()
    {
        // 押しのイベントを再登録する
        setEnablePress( true );
        // Both messages are enabled after a scroll, so the pending release can still reach
        // onReleaseTControl and the next press is accepted.
        setEnableRelease( true );

        // Dropping is_press cancels both the pending long press and the click that release would
        // have allowed, since the touch became a drag.
        is_press = false;
    }

    /// <summary>
    /// クリック時のコールバック
    /// </summary>
    protected void onClickTControl()
    {
        // is_click was set by the last release and is false when a scroll or long press cancelled
        // the press.
        if( !is_click )
        {
            return;
        }

        if( click_callback != null )
        {
            click_callback( idx );
        }
    }

    /// <summary>
    /// 押し時のコールバック
    /// </summary>
    protected void onPressTControl()
    {
        // Before initialize the list is null. The press is then ignored and the press message
        // stays enabled.
        if( list == null )
        {
            return;
        }

        // Tells the list that an item is held, so it keeps following the drag.
        list.onPressListItem();

        setEnablePress( false );
        // Swapping the enabled messages makes this handler run once per touch and arms the
        // matching release.
        setEnableRelease( true );

        is_press = true;
    }

    /// <summary>
    /// 離し時のコールバック
    /// </summary>
    protected void onReleaseTControl()
    {
        if( list != null )
        {
            list.onReleaseListItem();
        }

        setEnablePress( true );
        setEnableRelease( false );

        // onClickTControl reads is_click, so it sees this press's outcome only if the release
        // message is handled before the click.
        is_click = is_press;
        is_press = false;
    }
}
