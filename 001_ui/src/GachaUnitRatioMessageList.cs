/*
 * Lays out a message label with a column of buttons under it inside a clipped area of the gacha
 * odds screen. Callers clear it, set the text, add buttons cloned from a hidden template, then
 * call updateMessageItem. That call places the buttons below the message's lines, resizes the clip
 * item to cover them, and hands the origin to setTarget.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using System;

/// <summary>
/// ガチャピック排出率でのインナー用のリストメッセージ
/// </summary>
public class GachaUnitRatioMessageList : CtrlClip
{
    /// <summary>
    /// 文字列の配置を行うクリップアイテム
    /// </summary>
    [SerializeField]
    CtrlClipItem m_clip_item;
    /// <summary>
    /// 説明文
    /// </summary>
    [SerializeField]
    UILabel m_message_lbl;
    /// <summary>
    /// Height of one message line; it is multiplied by the label's line count to find where the
    /// buttons start.
    /// </summary>
    [SerializeField]
    int m_line_h;
    /// <summary>
    /// スイッチに使われるベース
    /// </summary>
    [SerializeField]
    GachaUnitRatioMessageBtn m_base_btn;
    /// <summary>
    /// ボタンの高さ
    /// </summary>
    [SerializeField]
    int m_button_h;
    /// <summary>
    /// ボタンの位置調整
    /// </summary>
    [SerializeField]
    int m_btn_top_offset;
    /// <summary>
    /// ボタンの間隔
    /// </summary>
    [SerializeField]
    int m_offset_y;

    /// <summary>
    /// ボタンリスト
    /// </summary>
    private List<GachaUnitRatioMessageBtn> m_btn_list = new List<GachaUnitRatioMessageBtn>();

    /// <summary>
    /// ボタンの一番上の場所
    /// </summary>
    private Vector3 button_base_pos;
    

    protected override void Awake()
    {
        base.Awake();
        // The template stays hidden; only its clones are shown.
        m_base_btn.gameObject.SetActive(false);
    }

    /// <summary>
    /// メッセージを削除する
    /// </summary>
    public void clearMessage()
    {
        for (int i = 0; i < m_btn_list.Count; ++i)
        {
            GameObject.Destroy(m_btn_list[i].gameObject);
        }
        // Destroy takes effect at the end of the frame, but clearing the list now keeps calcLength
        // from placing the buttons being removed.
        m_btn_list.Clear();
        m_message_lbl.text = string.Empty;
    }

    /// <summary>
    /// メッセージを変更する
    /// </summary>
    /// <param name="message">説明文</param>
    public void setMessage(string message)
    {
        m_message_lbl.text = message;
    }

    /// <summary>
    /// メッセージリストの中身を更新する
    /// </summary>
    public void updateMessageItem()
    {
        calcLength();
        setTarget(new Vector3(0.0f, 0.0f, 0.0f), true, false);
    }

    /// <summary>
    /// ボタンを追加する
    /// </summary>
    /// <param name="name">ボタン名</param>
    /// <param name="callback">押された時の通知</param>
    public void addButton(string name, System.Action<int> callback)
    {
        GameObject obj = GameObject.Instantiate(m_base_btn.gameObject);
        GameObjectMgr.setTransform(ref obj, m_clip_item.transform, true, true);
        // Activating the clone before setBtnName lets its Awake record the label scale first.
        obj.SetActive(true);
        GachaUnitRatioMessageBtn com = obj.gameObject.GetComponent<GachaUnitRatioMessageBtn>();
        // Indices follow insertion order (0, 1, 2 …) and start again at 0 after clearMessage.
        com.index = m_btn_list.Count;
        com.setBtnName(name);
        com.click_callback += callback;
        m_btn_list.Add(com);
    }
    
    protected override void calcLength()
    {
        /// メッセージの高さから初期パラメータを計算する
        string[] lines = m_message_lbl.processedText.Split('\n');
        // With m_line_h 30 and a three-line message, message_h is 90.
        float message_h = m_line_h * lines.Length;

        float pos = m_message_lbl.transform.localPosition.y - (message_h) - m_btn_top_offset;/// ベース座標=メッセージラベルの下から始める
        float btn_pos_x = m_base_btn.transform.localPosition.x;/// ボタンのx軸はベースから変更しない

        /// ボタンの位置を設定する
        for (int i = 0; i < m_btn_list.Count; ++i)
        {
            m_btn_list[i].transform.localPosition = new Vector3(btn_pos_x, pos, -5.0f);
            // With the label at y 0, a top offset of 10 and that 90, the first button sits at
            // -100; with button height 40 and spacing 10, the next sits at -150.
            pos -= (m_offset_y + m_button_h);
        }

        /// 表示領域情報を更新
        Vector3 size = m_clip_item.size;
        // After two buttons in that example pos is -200, so the clip height becomes 200; with no
        // buttons it would be 100.
        size.y = Math.Abs(pos);
        m_clip_item.size = size;
        
        /// 親の処理を呼ぶ
        base.calcLength();
    }
}
