/*
 * Drives one button cloned into the odds message list, shrinking its label to fit and passing
 * input on to the owning list. Awake records the label's starting scale. It then attaches one
 * UIButtonMessage per input event, and each sends this object a message named after one of the
 * handlers here. Every handler relays its event to m_parent_list. onClick also raises
 * click_callback with the button's index and plays a decide sound.
 */
using System;
using UnityEngine;

/// <summary>
/// ガチャピック排出率でのインナー用のボタン
/// </summary>
public class GachaUnitRatioMessageBtn : INSMonoBehaviour
{
    /// <summary>
    /// ボタン情報
    /// </summary>
    [SerializeField]
    UILabel m_btn_name;
    /// <summary>
    /// ボタンオブジェクト
    /// </summary>
    [SerializeField]
    GameObject m_btn_obj;

    /// <summary>
    /// The owning list receives every forwarded event; each handler dereferences it directly, so it
    /// must be assigned for any input to work.
    /// </summary>
    [SerializeField]
    GachaUnitRatioMessageList m_parent_list = null;

    /// <summary>
    /// ラベルの初期サイズ
    /// </summary>
    private Vector3 defaultScale = new Vector3();

    /// <summary>
    /// ボタンが押された通知。最後に押されたボタンIndexが返る
    /// </summary>
    public event System.Action<int> click_callback;

    /// <summary>
    /// The button's position in the list's order, set by the list when the button is added and
    /// passed to click_callback.
    /// </summary>
    private int m_Index;
    public int index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }


    /// <summary>
    /// ボタン名を更新する
    /// </summary>
    /// <param name="name">ボタン名</param>
    public void setBtnName(string name)
    {
        m_btn_name.text = name;

        // Starting from defaultScale on each call stops repeated renames from compounding earlier
        // shrinks.
        Vector3 localScale = defaultScale;
        Vector2 size = m_btn_name.font.CalculatePrintedSize(name, m_btn_name.supportEncoding, m_btn_name.symbolStyle);

        // Only text wider than the default x scale shrinks, and width and height shrink by the
        // same factor; a default of (20, 20) with a printed width of 40 gives scale 0.5 and a
        // label scale of (10, 10).
        if (size.x > defaultScale.x)
        {
            float scale = defaultScale.x / size.x;
            if (scale <= 1.0f)
            {
                localScale.x = localScale.x * scale;
                localScale.y = localScale.y * scale;
            }
        }
        m_btn_name.transform.localScale = localScale;
    }

    void Awake()
    {
        // This must be captured before setBtnName runs; the list activates each clone before
        // naming it, and activation runs this Awake first.
        defaultScale = m_btn_name.transform.localScale;

        /// クリックコールバック
        UIButtonMessage bm_component = m_btn_obj.AddComponent<UIButtonMessage>();
        bm_component.target = this.gameObject;
        bm_component.trigger = UIButtonMessage.Trigger.OnClick;
        bm_component.functionName = "onClick";

        /// カーソル入った時コールバック
        bm_component = m_btn_obj.AddComponent<UIButtonMessage>();
        bm_component.target = this.gameObject;
        bm_component.trigger = UIButtonMessage.Trigger.OnMouseOver;
        bm_component.functionName = "onMouseOver";

        /// カーソル離れたコールバック
        bm_component = m_btn_obj.AddComponent<UIButtonMessage>();
        bm_component.target = this.gameObject;
        bm_component.trigger = UIButtonMessage.Trigger.OnMouseOut;
        bm_component.functionName = "onMouseOut";

        /// 押された時コールバック
        bm_component = m_btn_obj.AddComponent<UIButtonMessage>();
        bm_component.target = this.gameObject;
        bm_component.trigger = UIButtonMessage.Trigger.OnPress;
        bm_component.functionName = "onPress";

        /// 離された時コールバック
        bm_component = m_btn_obj.AddComponent<UIButtonMessage>();
        bm_component.target = this.gameObject;
        bm_component.trigger = UIButtonMessage.Trigger.OnRelease;
        bm_component.functionName = "onRelease";
        
        /// ダブルクリックされたコールバック
        bm_component = m_btn_obj.AddComponent<UIButtonMessage>();
        bm_component.target = this.gameObject;
        bm_component.trigger = UIButtonMessage.Trigger.OnDoubleClick;
        bm_component.functionName = "onDoubleClick";
    }

    /// <summary>
    /// The list is notified before subscribers, and the sound plays after both.
    /// </summary>
    void onClick()
    {
        m_parent_list.onClick();
        if (this.click_callback != null)
        {
            this.click_callback(m_Index);
        }
        Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.00f);
    }

    void onMouseOver()
    {
        m_parent_list.onMouseOver();
    }

    void onMouseOut()
    {
        m_parent_list.onMouseOut();
    }

    void onPress()
    {
        m_parent_list.onPress();
    }

    void onRelease()
    {
        m_parent_list.onRelease();
    }

    void onDoubleClick()
    {
        m_parent_list.onDoubleClick();
    }

}
