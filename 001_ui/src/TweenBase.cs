using System;

/// <summary>
/// ベース基盤. 他Tween機能クラスから使われる
/// </summary>
[System.Serializable]
public class TweenBase
{
    /// <summary>
    /// 再生方法.
    /// </summary>
    public enum PLAY_MODE
    {
        PLAY_ONCE,      // 一度だけ再生
        PLAY_LOOP,      // ループ再生
        PLAY_PINGPONG,  // 往復しながらループ再生
    }

    /// <summary>
    /// 補間方法. 今のところ直線のみ
    /// </summary>
    public enum INTERPOLATE_MODE
    {
        INTERPOLATE_LINER,
    }
    
    public delegate void SwapFromToFunc();  // from と to を入れ替える delegate

    public float                tween_time;         // 完了にかかる時間
    public PLAY_MODE            play_mode;          // 再生方法
    public INTERPOLATE_MODE     interpolate_mode;   // 補間方法
    public bool                 is_pause;           // 一時停止しているかどうか. true: 停止中, false: 再生中
    public float                tween_delay;        // 開始までの待ち時間

    protected float             m_delay_time;       // 開始待ちの経過時間

    protected float             m_current_time;     // 開始してから現在の経過時間
    protected SwapFromToFunc    m_swapfromto_func;  // from to 変更用
    
    /// <summary>
    /// 経過時間の設定. モード毎に値補正を行ってくれる
    /// pingpong の場合は from to 入れ替えを行ってから補正してくれる
    /// </summary>
    public float current_time
    {
        set
        {
            // A non-positive tween_time pins the time to tween_time.
            if( tween_time > 0.0f )
            {
                m_current_time = value;
            }
            else
            {
                m_current_time = tween_time;
            }

            // Strict comparison, so a time exactly equal to tween_time stays and gives progress 1.
            while( m_current_time > tween_time )
            {
                if( isLoop() == true )
                {
                    // Example: tween_time 2 and time 2.5 wrap to 0.5, giving progress 0.25. A step
                    // large enough to wrap twice also swaps twice in pingpong mode.
                    m_current_time -= tween_time;
                    if( isPingPong() && m_swapfromto_func != null )
                    {
                        m_swapfromto_func();
                    }
                }
                else
                {
                    // Play-once mode clamps at the end.
                    m_current_time = tween_time;
                }
            }
        }
        get
        {
            return m_current_time;
        }
    }

    /// <summary>
    /// 更新処理. 経過時間の更新を行う
    /// </summary>
    public void update( float delta_time )
    {
        // A tween with no duration never advances.
        if( isValid() == false )
        {
            return;
        }
        if( is_pause == true )
        {
            return;
        }
        // The tween starts only once tween_delay has passed.
        if( m_delay_time < tween_delay )
        {
            m_delay_time += delta_time;
            return;
        }
        current_time += delta_time;
    }

    /// <summary>
    /// from と to の入れ替えを行うデリゲートのセッター
    /// </summary>
    public void setSwapFromToFunc( SwapFromToFunc func )
    {
        m_swapfromto_func = func;
    }

    /// <summary>
    /// 経過時間の割合を取る関数
    /// </summary>
    public float getPer()
    {
        if( tween_time > 0.0f )
        {
            // Progress stays within 0..1 after the setter's correction.
            return current_time / tween_time;
        }
        else
        {
            return 0.0f;
        }
    }

    /// <summary>
    /// 有効かどうか判定する関数
    /// </summary>
    public bool isValid()
    {
        return tween_time > 0.0f;
    }

    /// <summary>
    /// 終了しているかどうか判定する関数
    /// </summary>
    public bool isEnd()
    {
        // Looping modes never report an end.
        return !isLoop() && current_time >= tween_time;
    }

    /// <summary>
    /// ポーズ中かどうか判定する関数
    /// </summary>
    public bool isPause()
    {
        return is_pause && true;
    }

    /// <summary>
    /// ループかどうか判定する関数
    /// </summary>
    public bool isLoop()
    {
        return ( play_mode == PLAY_MODE.PLAY_LOOP ||
                 play_mode == PLAY_MODE.PLAY_PINGPONG );
    }

    /// <summary>
    /// pingpong かどうか判定する関数
    /// </summary>
    public bool isPingPong()
    {
        return ( play_mode == PLAY_MODE.PLAY_PINGPONG );
    }
}
