/*
 * Shows the deck-restriction text and grows a base object's y scale to fit the number of text
 * lines, reporting position plus scale for layout.
 */
using System;
using UnityEngine;
using proto;

public class TeamSlStJoinInfo : UI_InOutObject
{
    [SerializeField] GameObject m_base;
    [SerializeField] UILabel m_conditionsLabel;

    //デフォルトの縦幅
    float defBaseHeight;
    //メインのラベルがデフォルトで取れる（サイズ指定している）縦幅
    //高さ調整に使用する
    float defLabelHeight;

    [SerializeField]
    //1行の行サイズ
    //行に合わせて高さ調整する為に使用する
    float m_lineHeight;

    /// <summary>
    /// メインのベースの縦幅がデフォルトの場合に表示できる最小行数
    /// </summary>
    [SerializeField] int m_minLine;

    protected override void Awake()
    {
        base.Awake();
        defBaseHeight = m_base.transform.localScale.y;
        // The label height the base fits without stretching: a line height of 20 and 3 minimum
        // lines give 60.
        defLabelHeight = m_lineHeight * m_minLine;
    }

    public void OnUpdate()
    {
        if (!isOpen) return;

        var manager = TSingleton<TeamBtMgr>.instance;

        if (manager == null) return;

        int questID = TSingleton<TeamBtMgr>.instance.mbossIdSelect;
        var limitInfo = TSingleton<TeamBtMgr>.instance.getDeckLimitInfo(questID);

        if (limitInfo == null) return;

        setText(limitInfo.text);

    }

    private void setText(string text)
    {
        m_conditionsLabel.text = text;

        var lineText = m_conditionsLabel.text.Split('\n');
        int lineCount = lineText.Length;
        float labelHeight = lineCount * m_lineHeight;

        Vector3 baseScale = m_base.transform.localScale;

        //ラベルの高さとデフォルトの高さを比較し、デフォルトのほうが小さい場合ベースのサイズを大きくする
        float diff = Mathf.Max(0, labelHeight - defLabelHeight);
        // Only lines beyond the minimum grow the base. With the 60 above, 5 lines give 100, so the
        // y scale becomes the default plus 40; 3 or fewer lines keep the default.
        baseScale.y = defBaseHeight + diff;

        m_base.transform.localScale = baseScale;
    }

    public override void Open(System.Action onComplete = null)
    {
        // A repeat Open while already open returns without calling base.Open, so onComplete is not
        // invoked in that case.
        if (isOpen) return;
        base.Open(onComplete);
    }

    public float getHeight()
    {
        // The sum of the base's local y position and its y scale, which TeamSlStInfoController
        // uses to place the event buttons above this panel.
        return m_base.transform.localPosition.y + m_base.transform.localScale.y;
    }
}
