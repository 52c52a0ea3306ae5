/*
 * Keeps a background sprite's width equal to the label's printed text width plus a fixed padding.
 * The padding is measured once in Awake from the text already in the label. Text set before Awake
 * is held in a callback and applied when Awake finishes.
 */
using UnityEngine;
using System;

namespace ui.common
{
  /// <summary>
  /// 必要なパラメータをセット
  /// </summary>
  public class NumberSetting : INSMonoBehaviour
  {

    [SerializeField]
    private UILabel labelNumber;

    [SerializeField]
    private UISprite spriteBg;

    /// <summary>
    /// E.g. a sprite scale of 100 with initial text 60 wide gives 40; later text 90 wide makes the
    /// sprite 130.
    /// </summary>
    private float widthBaseSprite;

    private bool isInitialize = false;
    private Action callbackInitialize;

    void Awake()
    {
      float labelWidth = GetLabelWidth(labelNumber.text);

      widthBaseSprite = spriteBg.transform.localScale.x - labelWidth;

      // テキスト情報のリセット
      labelNumber.text = string.Empty;
      isInitialize = true;
      if(callbackInitialize != null)
      {
        callbackInitialize.Invoke();
      }
      callbackInitialize = null;
    }

    public float GetLabelWidth(string label)
    {
      float LabelScaleX = Math.Abs(labelNumber.cachedTransform.localScale.x);
      // テキスト自体のサイズを調べる
      Vector2 printedSize = labelNumber.bitmapFont.CalculatePrintedSize(label, labelNumber.fontSize, labelNumber.supportEncoding) * LabelScaleX;
      // Widthを調節
     return printedSize.x;
    }

    /// <summary>
    /// Labelテキストを即時反映
    /// </summary>
    /// <param name="text"></param>
    public void SetLabelDirect(string text)
    {
      string label = text;

      if (isInitialize == false)
      {
        // Only the latest text is kept, because each call replaces the callback.
        callbackInitialize = ()=>
        {
          SetLabelDirect(label);
        };
        return;
      }

      // テキストの設定
      labelNumber.text = label;
      // The sprite stays hidden for empty text or when the computed width is not positive.
      spriteBg.enabled = false;

      // テキストサイズが０の場合は背景送りしない
      if (label.Length <= 0)
      {
        return;
      }

      var  spriteWidth = GetLabelWidth(label) + widthBaseSprite;

      // Widthを調節
      if (0 < spriteWidth)
      {
        var localScale = spriteBg.transform.localScale;
        localScale.x = spriteWidth;
        spriteBg.transform.localScale = localScale;
        spriteBg.enabled = true;
      }
    }
  }
}
