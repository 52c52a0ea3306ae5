/*
 * Resizes a background sprite horizontally to fit the text in a label, and hides the sprite when
 * the text is empty. Setting numberText stores the string and passes it to SetLabelDirect. That
 * method measures the label, adds padding taken from the sprite, clamps the result to
 * spriteBgMinWidth and writes it into the sprite's local scale x.
 */
using UnityEngine;

namespace ui.common
{
  /// <summary>
  /// 必要なパラメータをセット
  /// </summary>
  public class AdjustSpriteOnLabelSize : INSMonoBehaviour
  {

    [SerializeField]
    private UILabel labelNumber;
    [SerializeField]
    private UISprite spriteBg;
    [SerializeField]
    private float spriteBgMinWidth;
    private string numText = string.Empty;
    public string numberText
    {
      get
      {
        return numText;
      }
      set
      {
        numText = value;
        SetLabelDirect(value);
      }
    }

    /// <summary>
    /// Awake copies the stored text to the label without resizing the sprite, so a label with no
    /// value set here is cleared.
    /// </summary>
    private void Awake()
    {
      if(labelNumber == null)
      {
        return;
      }
      // テキスト情報のリセット
      labelNumber.text = numberText;
    }

    /// <summary>
    /// Positive while the sprite is narrower than the minimum width, negative once it is wider.
    /// </summary>
    public float GetDiffWidth()
    {
      return spriteBgMinWidth - spriteBg.transform.localScale.x;
    }

    
    /// <summary>
    /// Labelテキストを即時反映
    /// </summary>
    /// <param name="text"></param>
    public void SetLabelDirect(string text)
    {
      if (labelNumber == null)
        return;

      if (spriteBg == null)
        return;

      // テキスト情報のリセット
      labelNumber.alignment = 0;

      // The alignment is reset before this check, so an unchanged text still gets it; only the
      // resize is skipped.
      if (labelNumber.text == text)
        return;
      
      // テキストの設定
      labelNumber.text = text;

      // テキストサイズが０の場合は背景送りしない
      if (text.Length <= 0)
      {
        spriteBg.enabled = false;
        return;
      }

      spriteBg.enabled = true;

      // Labelの画像サイズを調べる
      float width = labelNumber.transform.localScale.x * labelNumber.localSize.x;

      // Sliced sprites get padding: the atlas border width (outer minus inner) for Top, Center and
      // Bottom pivots, otherwise twice the x gap between sprite and label. E.g. label width 80
      // with outer 40 and inner 20 gives 100, and a minimum of 120 raises it to 120.
      if (spriteBg.type == UISprite.Type.Sliced)
      {
        switch (spriteBg.pivot)
        {
        // Pivot系が左にあると上手く動作しないため下記で代用
        //  左パブの場合としない場合を共通化
        case UIWidget.Pivot.Top:
        case UIWidget.Pivot.Center:
        case UIWidget.Pivot.Bottom:
          UIAtlas.Sprite atlas = spriteBg.GetAtlasSprite();
          width += atlas.outer.size.x - atlas.inner.size.x;
          break;
        default:
          width += (spriteBg.transform.localPosition.x - labelNumber.transform.localPosition.x) * 2;
          break;
        }
      }

      Vector3 localScale = spriteBg.transform.localScale;
      // Widthを調節。
      if (0 < spriteBgMinWidth)
      {
        width = Mathf.Max(width, spriteBgMinWidth);
        labelNumber.MarkAsChanged();
      }

      localScale.x = width;
      spriteBg.transform.localScale = localScale;

    }



  }

}
