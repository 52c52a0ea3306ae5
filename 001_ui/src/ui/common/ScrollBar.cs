using UnityEngine;

namespace ui.common
{
  public class ScrollBar : INSMonoBehaviour
  {
    public enum DIR
    {
      H,            // 水平方向にスクロールする.
      V,            // 垂直方向にスクロールする.
    }
    protected bool m_initialized = false;	// 初期化済みか.

    [SerializeField]
    protected Vector2 m_size;	// スクロールバーのサイズ.
    [SerializeField]
    protected DIR m_dir;	// スクロールの方向.

    [SerializeField]
    protected float m_min;	// 最小値.
    [SerializeField]
    protected float m_max;	// 最大値.
    [SerializeField]
    protected float m_page;	// １画面ぶんの値.

    // ここから特殊ギミック

    [SerializeField]
    protected UISprite m_scroll_base;	// スクロールベース.
    [SerializeField]
    protected UI_InOutObject m_popup;	// スクロールバーに付くポップアップ (無ければ null).

    // ここから制御用

    protected float m_val;	// 現在の値.
    protected Thumb m_thumb;	// サム.

    public delegate void notifyScrollBarEventFunc(ScrollBar p0);
    protected notifyScrollBarEventFunc m_func;	// 呼び出す関数.

    // ゲッター.

    public Vector2 size
    {
      get { return m_size; }
    }
    public Thumb thumb
    {
      get { return m_thumb; }
    }
    public UI_InOutObject popup
    {
      get { return m_popup; }
    }
    public float min
    {
      get { return m_min; }
    }
    public float max
    {
      get { return m_max; }
    }
    /// <summary>
    /// whole is length less one page: how far the view can move, e.g. 0 to 100 with page 20 gives
    /// 80.
    /// </summary>
    public float length
    {
      get { return (max - min); }
    }
    public float page
    {
      get { return m_page; }
    }
    public float whole
    {
      get { return (length - page); }
    }
    public float val
    {
      get { return m_val; }
    }
    public float per
    {
      // Fraction of the range before val, in 0 to 1; an empty range gives 0 so there is no
      // division by zero.
      get { return (length != 0f) ? (val - min) / length : 0f; }
    }

    // publicメソッド.

    void Start()
    {
      initialize();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public bool initialize()
    {
      if (m_initialized == true)
      {
        return true;
      }

      // Needs a Thumb among this object and its children; the range is set after it so the thumb
      // gets its first size and position.
      m_thumb = GetComponentInChildren<Thumb>();
      m_thumb.initialize(isDirH() ? Thumb.DIR.H : Thumb.DIR.V);
      m_thumb.setNotifyEventFunc(notifyThumbEventFunc);

      setRange(m_min, m_max, false);

      m_initialized = true;

      return true;
    }

    /// <summary>
    /// イベント通知先を設定.
    /// </summary>
    /// <param name="a"></param>
    public void setNotifyEventFunc(notifyScrollBarEventFunc a)
    {
      m_func = a;
    }

    /// <summary>
    /// サイズを設定.
    /// </summary>
    /// <param name="a"></param>
    public void setSize(Vector2 a)
    {
      m_size = a;
      if (m_size.x < 0) {
        m_size.x = 0f;
      }
      if (m_size.y < 0) {
        m_size.y = 0f;
      }

      calcThumb(false);
    }

    /// <summary>
    /// サイズを加算.
    /// </summary>
    /// <param name="a"></param>
    public void addSize(Vector2 a)
    {
      Vector2 size = m_size + a;
      setSize(size);

      // スロールベースのサイズも変更.
      if (m_scroll_base != null) {
        Vector3 scale = m_scroll_base.transform.localScale;
        scale.x += a.x;
        scale.y += a.y;
        m_scroll_base.transform.localScale = scale;
      }

    }

    /// <summary>
    /// 値の範囲を設定.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    public void setRange(float a, float b, bool c = false)
    {
      m_min = a;
      m_max = b;
      // A reversed range is collapsed to an empty one at min.
      if (m_min > m_max) {
        m_max = m_min;
      }

      setPage(m_page, c);
    }

    /// <summary>
    /// １画面に表示できる値の数を設定.
    /// </summary>
    /// <param name="page"></param>
    public void setPage(float page, bool c = false)
    {
      // The page can never exceed the range, so max - page never drops below min in setValue.
      m_page = Mathf.Clamp(page, 0f, length);

      if (m_thumb != null && m_thumb.isValid() == true) {
        m_thumb.calcSize(size, length, m_page);
      }

      setValue(m_val, c);
    }

    /// <summary>
    /// 現在の値を設定.
    /// </summary>
    /// <param name="a"></param>
    public void setValue(float a, bool c = false)
    {
      // The top of the clamp leaves a full page visible, e.g. max 100 and page 20 caps val at 80.
      m_val = Mathf.Clamp(a, m_min, m_max - m_page);

      calcThumb(c);
    }

    /// <summary>
    /// 有効状態か.
    /// </summary>
    /// <returns></returns>
    public bool isValid()
    {
      return m_initialized == true && m_thumb != null && m_thumb.isValid() == true && true;
    }

    /// <summary>
    /// H方向スクロールか.
    /// </summary>
    /// <returns></returns>
    public bool isDirH()
    {
      return m_dir == DIR.H && true;
    }

    /// <summary>
    /// V方向スクロールか.
    /// </summary>
    /// <returns></returns>
    public bool isDirV()
    {
      return m_dir == DIR.V && true;
    }

    // privateメソッド.

    /// <summary>
    /// サムの座標一サイズ反映.
    /// </summary>
    /// <param name="bl"></param>
    protected void calcThumb( bool c)
    {
      if (m_thumb == null || m_thumb.isValid() == false) {
        return;
      }
      
      m_thumb.setPos(size, per);
      // c decides whether listeners hear of the change; thumb drags always pass true.
      if( c && m_func != null)
      {
        m_func.Invoke(this);
      }
    }

    /// <summary>
    /// サム通知.
    /// </summary>
    /// <param name="p0"></param>
    public void notifyThumbEventFunc(Thumb p0)
    {
      if (isValid() == false) {
        return;
      }
      if (p0 != m_thumb) {
        return;
      }

      float per = 0f;
      if (isDirH() == true) {
        // The thumb position over the bar size is taken as a fraction of the whole length, and min
        // is added to it.
        per = m_thumb.getPos() / size.x;
      } else {
        per = m_thumb.getPos() / size.y;
      }
      setValue(m_min + length * per, true);
    }
  }
}
