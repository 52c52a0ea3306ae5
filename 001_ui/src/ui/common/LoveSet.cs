/*
 * Shows a percentage as text, or as a max icon at 100 or more, next to an optional LoveBar gauge.
 * Each frame, Update reads the gauge's current animated value and refreshes the text, so the
 * number follows the count-up animation. The text is either the truncated integer or a StrTable
 * format chosen through setStrSetting.
 */
using UnityEngine;

namespace ui.common
{
  /// <summary>
  /// ハート表示セット.
  /// </summary>
  public class LoveSet : INSMonoBehaviour
  {
    // ------------------------------------------------
    // private :

    [SerializeField]
    private UILabel m_loveper_lbl;
    [SerializeField]
    private GameObject m_loveper_unit;
    [SerializeField]
    private UISprite m_lovemax_icon;
    [SerializeField]
    private LoveBar m_love_gauge;

    /// <summary>
    /// Guards initialize so that Awake and outside callers run it only once.
    /// </summary>
    private bool m_initalized;

    /// <summary>
    /// Ids passed to StrTable.format when enable is true.
    /// </summary>
    private STR_SETTING m_str_setting;
    private struct STR_SETTING
    {
      public bool enable;	// 有効かどうか.

      public StrTable.MAIN_ID main_id;
      public int sub_id;
      public int str_id;
    }

    // ------------------------------------------------
    // public :

    /// <summary>
    /// 初期化
    /// </summary>
    public void initialize()
    {
      if (m_initalized == true)
      {
        return;
      }

      if (m_love_gauge != null)
      {
        m_love_gauge.initialize();
      }

      // Plain integer text is the default until setStrSetting turns on a format.
      m_str_setting.enable = false;

      m_initalized = true;
    }

    /// <summary>
    /// ゲージを更新.
    /// </summary>
    /// <param name="a"></param>
    public void setLovePer(float a)
    {
      // The text is set at once, and the gauge then jumps to the same value with no animation.
      _setLovePer(a);

      if (m_love_gauge != null)
      {
        m_love_gauge.setLovePer(a);
      }
    }

    /// <summary>
    /// ゲージ演出つきで更新.
    /// </summary>
    /// <param name="a"></param>
    public void setCountUp(float bef_per, float aft_per)
    {
      // Only the gauge is started here; Update carries the changing value into the text.
      if (m_love_gauge != null)
      {
        m_love_gauge.setCountUp(bef_per, aft_per);
      }
    }

    /// <summary>
    /// 表示文字列の設定.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="c"></param>
    public void setStrSetting(bool a, StrTable.MAIN_ID b, int c, int d)
    {
      m_str_setting.enable = a;
      m_str_setting.main_id = b;
      m_str_setting.sub_id = c;
      m_str_setting.str_id = d;
    }

    /// <summary>
    /// 演出をスキップするか
    /// </summary>
    public void skip()
    {
      if (m_love_gauge != null)
      {
        m_love_gauge.skip();
      }
    }

    /// <summary>
    /// 演出が終了しているか
    /// </summary>
    /// <returns></returns>
    public bool isAnimEnd()
    {
      if (m_love_gauge == null)
      {
        return true;
      }

      // Without a gauge there is no animation, so it counts as finished.
      return m_love_gauge.isCountUp() == false || false;
    }

    /// <summary>
    /// ゲージ取得.
    /// </summary>
    /// <returns></returns>
    public float getLovePer()
    {
      if (m_love_gauge != null)
      {
        // While a count-up runs, this is the current animated value, not the final target.
        return (float)m_love_gauge.lerp.getValue();
      }

      return 0f;
    }

    /// <summary>
    /// ハートの% 表示.
    /// </summary>
    /// <param name="a"></param>
    private void _setLovePer(float a)
    {
      // Values are truncated, e.g. 99.9 shows as 99; exactly 100 hides the text and unit and shows
      // the max icon.
      if (a < 100f)
      {
        m_loveper_lbl.text = (m_str_setting.enable == false) ? ((int)a).ToString() : StrTable.format(m_str_setting.main_id, m_str_setting.sub_id, m_str_setting.str_id, (int)a);
        m_loveper_lbl.gameObject.SetActive(true);

        if (m_loveper_unit != null)
        {
          m_loveper_unit.SetActive(true);
        }

        m_lovemax_icon.gameObject.SetActive(false);
      }
      else
      {
        m_loveper_lbl.gameObject.SetActive(false);

        if (m_loveper_unit != null)
        {
          m_loveper_unit.SetActive(false);
        }

        m_lovemax_icon.gameObject.SetActive(true);
      }
    }

    // ------------------------------------------------
    // Monobehaviour message.

    /// <summary>
    /// 初期化前
    /// </summary>
    private void Awake()
    {
      initialize();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
      if (m_love_gauge != null)
      {
        _setLovePer((float)m_love_gauge.lerp.getValue());
      }
    }
  }
}
