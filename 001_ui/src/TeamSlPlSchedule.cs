/*
 * Shows a countdown to the start or end of a session window, with a title, a remaining-time label
 * and a background whose width follows the text. initialize must run once first: it records sizing
 * values from the label's authored text, then calls setDateTime. setDateTime converts Unix seconds
 * to local time, decides whether the session is running, and starts the timer. Update calls
 * SetTimer whenever SVTime's current time reaches the stored next update time, until the countdown
 * ends. Each SetTimer pass updates the labels, resizes the background, and reports the session and
 * change flags through the registered callback.
 */
using System;
using UnityEngine;

public class TeamSlPlSchedule : INSMonoBehaviour
{
    [SerializeField]
    protected UISprite m_bg;
    [SerializeField]
    protected UILabel m_title_lbl;
    [SerializeField]
    protected UILabel m_schedule_lbl;
    // 開始時間
    // 修正当時4.7.4c以上はローカル時間対応しているので、そのまま使用
    protected DateTime m_start_date_time;
    // 終了時間
    protected DateTime m_end_date_time;
    // 次更新時間
    protected DateTime m_next_update_time;

    // 文字表示をやめてタイトルの背景のみスプライトを表示し始める時点の文字数の期日
    // サーバデータがない場合はこの文字数制限は反映されず4になるので、あらかじめ設定しておく
    protected int m_txt_low_limit_len;
    // 文字数なりに背景を伸ばそうとすると、かなり大きめの伸縮になってしまう。
    // その場合にいい感じに背景スプライトが表示できるよう調節する
    // 31.5 or 26.5 です。ここの値でしか変更を受け付けない
    protected float m_low_sprite_size;

    // セッション中かそうでないか(セッション待ちかそうでないか)
    protected bool m_is_session;
    // セッション開始・セッション終了をしたかどうか
    protected bool m_is_change;
    // 残りの時間計算が終わっているかいないか
    protected bool m_is_end;

    // 初期化したかどうか
    protected bool m_is_init;

    // 更新時に呼び出されるコールバック
    // bool 1:セッション中かどうか  bool 2:更新直後か否か
    protected event Action<bool, bool> notifyUpdateCB;

#region Localizeで変化する文言

    protected virtual String getUntilStartStr()
    {
        return StrTable.getString(240, 0, 1);
    }

    protected virtual String getUntilEndStr()
    {
        return StrTable.getString(240, 0, 2);
    }

#endregion

    /// <summary>
    /// The base returns false, so initialize leaves this object inactive unless a subclass
    /// overrides this.
    /// </summary>
    protected virtual Boolean isShow()
    {
        return false;
    }

    public virtual void initialize(int onlineid, int start_time, int end_time)
    {
        if (m_is_init)
        {
            return;
        }

        //現在時刻で初期化
        m_start_date_time = DateTime.Now;
        m_end_date_time = DateTime.Now;
        m_next_update_time = DateTime.Now;

        //ローカライズ対応前の表示と同じように表示するための計算
        if (!String.IsNullOrEmpty(m_schedule_lbl.text))
        {
            // Width per character is taken from the authored layout; for example, a background 120
            // wide with a 4-character label gives 30 per character.
            m_low_sprite_size = m_bg.transform.localScale.x/m_schedule_lbl.text.Length;
            m_txt_low_limit_len = m_schedule_lbl.text.Length;
        }
        else
        {
            m_low_sprite_size = 26.5f;
            m_txt_low_limit_len = 4;
        }

        m_is_init = true;

        // 値を適用してタイマー回し始める
        setDateTime(onlineid, start_time, end_time, true);

        gameObject.SetActive(isShow());
    }  // initialize 終了

    // 再設定
    public void setDateTime(int onlineid, int start_time, int end_time, bool bTimer)
    {
        if (!m_is_init)
        {
            return;
        }

        //ローカライズ対応で32bitUnix形式をDateTime型に変更
        m_start_date_time = Global.UnixTime.FromUnixTime(start_time).ToLocalTime();
        m_end_date_time = Global.UnixTime.FromUnixTime(end_time).ToLocalTime();

        //現在セッション中かどうか
        m_is_session = (onlineid != 0 && m_start_date_time <= TSingleton<SVTime>.instance.GetNow());

        //開始終了のタイマー表示切替に必要
        m_is_change = false;
        m_is_end = false;

        //提供された情報に応じて表示をセット
        DoSetDateTime();

        //タイマー開始フラグ
        if (bTimer)
        {
            // Even without this call, Update runs SetTimer once the stored next update time has
            // passed, because m_is_end was just cleared.
            SetTimer();
        }
    }  // setDateTime 終了

    protected virtual void DoSetDateTime()
    {
        // PvPManagerにも情報を送る
        PvPMgr mpm = TSingleton<PvPMgr>.instance;
        if (mpm != null)
        {
            mpm.pvpFlag = m_is_session;
        }
    }  // DoSetDateTime 終了

    // 更新時呼び出されるコールバックを設定
    public void setUpdateCB(Action<bool, bool> cb)
    {
        notifyUpdateCB = cb;
    }

    protected virtual void Update()
    {
        // Nothing runs before initialize, after the countdown has ended, or before the next update
        // time.
        if (!m_is_init || m_is_end || m_next_update_time > TSingleton<SVTime>.instance.GetNow())
        {
            return;
        }
        SetTimer();
    }  // Update 終了

    protected override void OnDestroy()
    {
        if (notifyUpdateCB != null)
        {
            notifyUpdateCB = null;
        }

        base.OnDestroy();
    }

    protected void SetTimer()
    {
        //残り時間計算時刻を格納する
        DateTime tar;

        //セッション中かいないかで残り時間計算時刻を変える
        if (m_is_session)
        {
            tar = m_end_date_time;
        }
        else
        {
            tar = m_start_date_time;
        }

        //日付が入っているときのみ処理をする
        bool isReset = (Global.UnixTime.ToUnixTime(tar) == 0);

        // 残りの時間が計算されている
        String ts = String.Empty;
        //残り時間計算
        if (TSingleton<SVTime>.instance.GetTimeLeft(tar, ref m_next_update_time, ref ts))
        {
            m_is_end = true;

            if (!isReset)
            {
                //セッションの状態を更新
                m_is_session = !m_is_session;
                // Ending a countdown flips between waiting and running, and marks the change so
                // the display stays hidden.
                m_is_change = true;
            }
        }

        //セッションの開始終了時間を表示中はいったんすべての表示をオフ
        m_bg.gameObject.SetActive(!m_is_change && !isReset);
        m_title_lbl.gameObject.SetActive(!m_is_change && !isReset);
        m_schedule_lbl.gameObject.SetActive(!m_is_change && !isReset);

        m_title_lbl.text = (m_is_session ? getUntilEndStr() : getUntilStartStr());
        if (m_is_end)
        {
            m_schedule_lbl.gameObject.SetActive(false);
        }
        else
        {
            m_schedule_lbl.text = String.Format(StrTable.getString(240, 0, 10), ts);
        }


        changeBgScale();

        if (notifyUpdateCB != null)
        {
            notifyUpdateCB(m_is_session, m_is_change);
        }
    }  // SetTimer 終了

    // タイトルバーの背景のつけかた
    protected void changeBgScale()
    {
        Vector3 scale = m_bg.transform.localScale;
        if (m_schedule_lbl.gameObject.activeInHierarchy == true)
        {
            // With the time label visible, width is the per-character size times its length.
            // Otherwise the title length is used, never less than m_txt_low_limit_len; for
            // example, 26.5 per character with limit 4 and a 3-character title gives 106.
            scale.x = m_low_sprite_size * m_schedule_lbl.text.Length;
        }
        else
        {
            int val = ((m_title_lbl.text.Length < m_txt_low_limit_len)
                ? m_txt_low_limit_len
                : m_title_lbl.text.Length);
            scale.x = m_low_sprite_size * val;
        }
        m_bg.transform.localScale = scale;
    }
}  // 終了
