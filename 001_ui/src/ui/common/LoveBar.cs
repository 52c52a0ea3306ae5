/*
 * Animates a gauge value from a start to an end percentage over time and draws it on the base bar
 * each frame. A count-up sound effect is held while the animation runs. The sound is one instance
 * shared across all LoveBar objects through a static reference count. It is released when the last
 * playing bar stops or is destroyed.
 */
namespace ui.common
{
  /// <summary>
  /// LoveBarDraw.
  /// </summary>
  public class LoveBar : LerpBar
  {
    /// <summary>
    /// Seconds per one-percent step in 1% gauge mode, or the whole duration otherwise.
    /// </summary>
    private const float TIME_COUNTUP = 0.5f; // ハートが増える時間.

    private SoundData2D m_countup_se_data;
    private static SoundData2D ms_countup_se_data = null;
    private static int ms_countup_se_cnt = 0;

    /// <summary>
    /// Update
    /// </summary>
    protected override void Update()
    {
      if (m_lerp.isEnd() == false)
      {
        playCountUpSE(true);
        m_lerp.update(UnityEngine.Time.deltaTime);
        _setLovePer((float)m_lerp.getValue());
      }
      else
      {
        playCountUpSE(false);
      }

      calcBar();
    }
    protected override void OnDestroy()
    {
      playCountUpSE(false);
      
      base.OnDestroy();
    }
    /// <summary>
    /// ハートの%を設定.
    /// </summary>
    /// <param name="a"></param>
    public void setLovePer(float a)
    {
      // Start and end are equal with zero time, so the value jumps without animation.
      m_lerp.init(a, a, 0f, 0f, Lerp.MODE.ONCE);
      _setLovePer(a);
    }

    /// <summary>
    /// ハートの%データを変化させて増える表示をする.
    /// </summary>
    /// <param name="bef_per">変化前</param>
    /// <param name="aft_per">変化後</param>
    public void setCountUp(float bef_per, float aft_per)
    {
      float time = 0f;

      if (bef_per != aft_per)
      {
        // In 1% mode each whole percent crossed takes TIME_COUNTUP, and a fractional end adds one
        // more step. E.g. 10 to 12.5 gives 2 steps plus 1, so 1.5 seconds; 10.2 to 10.8 gives 0
        // steps and falls back to 0.5 seconds.
        if (is1PerGauge() == true)
        {
          // 1%ずつ上がるように計算.

          int per = (int)aft_per - (int)bef_per;

          if (per <= 0)
          {
            time = TIME_COUNTUP;
          }
          else
          {
            if (aft_per != (int)aft_per)
            {
              per++;
            }

            time = TIME_COUNTUP * per;
          }
        }
        else
        {
          time = TIME_COUNTUP;
        }
      }

      m_lerp.init(bef_per, aft_per, time, 0f, Lerp.MODE.ONCE);
      _setLovePer(bef_per);
    }

    /// <summary>
    /// 演出をスキップするか
    /// </summary>
    public void skip()
    {
      m_lerp.update(m_lerp.t);
      _setLovePer((float)m_lerp.getValue());
    }

    /// <summary>
    /// カウントアップ中か
    /// </summary>
    public bool isCountUp()
    {
      return m_lerp.isEnd() == false || false;
    }

    //! ゲージ量を設定.
    private void _setLovePer(float a)
    {
      // With m_max at 1, the bar shows only the fraction within the current percent, e.g. 42.7
      // draws 0.7; 100 or more draws it full.
      if (is1PerGauge() == true)
      {
        if (a < 100f)
        {
          a -= (int)a;
        }
        else
        {
          a = (float)m_max;
        }
      }

      setValue(a);
    }
    private bool is1PerGauge()
    {
      return m_max == 1d && true;
    }

    //! CountUp中の効果音再生/停止.
    private void playCountUpSE(bool is_play)
    {
      // A bar joins the shared sound once and adds to the count; stopping removes it, and the last
      // bar out releases the sound.
      if (is_play == true)
      {
        if (m_countup_se_data == null)
        {
          if (ms_countup_se_data == null)
          {
            ms_countup_se_data = Sound.onShotSE(Sound.SE_ID.LOVE_GAUGE_COUNTUP, 1f);
          }

          m_countup_se_data = ms_countup_se_data;
          ms_countup_se_cnt++;
        }
      }
      else
      {
        if (m_countup_se_data != null)
        {
          m_countup_se_data = null;
          ms_countup_se_cnt--;

          if (ms_countup_se_cnt <= 0)
          {
            ms_countup_se_data.release();
            ms_countup_se_data = null;
            ms_countup_se_cnt = 0;
          }
        }
      }
    }
  }
}
