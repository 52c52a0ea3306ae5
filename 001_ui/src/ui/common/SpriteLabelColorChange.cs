/*
 * Switches a sprite between two images and recolors a set of labels to match an enabled or
 * disabled state. Assigning state_ stores the value and applies it at once. Awake fills in the
 * labels from children when none are assigned, then starts in the enabled state.
 */
using UnityEngine;

namespace ui.common
{
  /// <summary>
  /// スプライトの点灯状況によってフォントカラーを変化させる
  /// </summary>
  public class SpriteLabelColorChange : INSMonoBehaviour
  {

    [SerializeField]
    // フォントカラーを編集するスプライト
    private UISprite targetSprite;

    [SerializeField]
    // 使用中の画像名
    private string enabledSpriteName;

    [SerializeField]
    // 未使用の画像名
    private string disabledSpriteName;

    [SerializeField]
    private UILabel[] targetLabels;

    [SerializeField]
    private Color enabledColor;

    [SerializeField]
    private Color disabledColor;

    /// <summary>
    /// When false, the labels' effect colors are left untouched.
    /// </summary>
    [SerializeField]
    private bool enableLabelEffect = false;

    [SerializeField]
    private Color enabledEffectColor;

    [SerializeField]
    private Color disabledEffectColor;

    private WidgetState widgetState_;
    /// <summary>
    /// Assigning the same state again still reapplies the sprite and the colors.
    /// </summary>
    public WidgetState state_{
      get
      {
        return widgetState_;
      }
      set
      {
        widgetState_ = value;
        ChangeDisplay(widgetState_);
      }
    }
    
    void Awake()
    {
      // GetComponentsInChildren also includes labels on this object itself and skips inactive
      // children.
      if(targetLabels == null || targetLabels.Length == 0)
      {
        targetLabels = GetComponentsInChildren<UILabel>();
      }
      state_ = WidgetState.Enabled;
    }

    /// <param name="state">状態</param>
    void ChangeDisplay(WidgetState state)
    {
      // Any state other than Enabled and Disabled leaves the display as it was.
      switch(state)
      {
      case WidgetState.Enabled:
        targetSprite.spriteName = enabledSpriteName;

        foreach (UILabel label in targetLabels)
        {
          label.color = enabledColor;

          if (enableLabelEffect)
          {
            label.effectColor = enabledEffectColor;
          }
        }
        break;

      case WidgetState.Disabled:
        targetSprite.spriteName = disabledSpriteName;
        foreach (UILabel label in targetLabels)
        {
          label.color = disabledColor;
          if (enableLabelEffect)
          {
            label.effectColor = disabledEffectColor;
          }
        }
        break;
      }

    }
  }
}
