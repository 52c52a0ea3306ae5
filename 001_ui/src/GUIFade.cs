/*
 * Draws a full-screen rectangle of one colour with OnGUI and fades that colour from its current
 * value to a target over a set time. SetEndColor and SetEndAlpha start a fade from the colour
 * currently shown. Update interpolates linearly each frame and calls the end callback once when
 * the time is up. Nothing is drawn while alpha is zero. A one-pixel texture made in Awake holds
 * the colour and is destroyed along with the component.
 */
using System;
using UnityEngine;

/// <summary>
///  画面フェードクラス
/// </summary>
public class GUIFade : INSMonoBehaviour
{
    /// <summary>
    /// 色テクスチャー
    /// </summary>
    private Texture2D texture;
    /// <summary>
    /// 開始色
    /// </summary>
    private Color m_startColor;
    /// <summary>
    /// 終了色
    /// </summary>
    private Color m_endColor;
    /// <summary>
    /// 現在の色
    /// </summary>
    private Color m_currentColor;
    /// <summary>
    /// フェードにかかる時間
    /// </summary>
    private float m_fadeTime;
    /// <summary>
    /// フェードの時間経過
    /// </summary>
    private float m_currentTime;
    /// <summary>
    /// 終了時のコールバック
    /// </summary>
    private System.Action end_callback;

    /// <summary>
    /// 現在の色
    /// </summary>
    public Color CurrentColor
    {
        get
        {
            return m_currentColor;
        }
    }

    /// <summary>
    /// フェードの進捗具合
    /// </summary>
    protected float GetFadeRate
    {
        get
        {
            // A fade time of zero or less counts as already finished, which avoids dividing by
            // zero.
            if (m_fadeTime <= 0f)
            {
                return 1f;
            }

            if (m_currentTime > m_fadeTime)
            {
                return 1f;
            }

            // For example, 0.25 seconds into a 1-second fade gives 0.25.
            return m_currentTime / m_fadeTime;
        }
    }

    /// <summary>
    /// 直接色を設定する
    /// </summary>
    /// <param name="color">フェードさせる色</param>
    public void SetColor(Color color)
    {
        // This does not stop a running fade. The value only sticks once start equals end, the time
        // is used up and no callback is pending.
        m_currentColor = color;
    }

    /// <summary>
    /// 目的の色を設定する
    /// </summary>
    /// <param name="color">フェードさせる色</param>
    /// <param name="sec">フェード時間</param>
    public void SetEndColor(Color color, float sec, System.Action callback)
    {
        // The fade starts from the colour currently shown, so a fade begun midway continues from
        // there. Any earlier callback is replaced without being called.
        m_startColor = m_currentColor;
        m_endColor = color;
        m_fadeTime = sec;
        m_currentTime = 0;
        end_callback = callback;
    }


    /// <summary>
    /// 目的のα値を設定する
    /// </summary>
    /// <param name="alpha"></param>
    /// <param name="sec"></param>
    public void SetEndAlpha(float alpha, float sec, System.Action callback)
    {
        // Keeps the current RGB and changes only alpha. Starting from clear, a target alpha of 1
        // fades to opaque black.
        Color endColor = m_currentColor;
        endColor.a = alpha;
        SetEndColor(endColor, sec, callback);
    }

    /// <summary>
    /// 色テクスチャーを生成する
    /// </summary>
    public void Awake()
    {
        texture = new Texture2D(1, 1);
        m_startColor = Color.clear;
        m_endColor = Color.clear;
        m_currentColor = Color.clear;
        m_fadeTime = 0f;
        m_currentTime = 0f;
        end_callback = null;
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    private void Update()
    {
        // Runs until the time is up, the callback has fired and start equals end. Once all three
        // hold, Update does nothing.
        if (m_currentTime < m_fadeTime || null != end_callback || m_startColor != m_endColor)
        {
            m_currentTime += Time.deltaTime;

            if (m_currentTime >= m_fadeTime)
            {
                m_currentTime = m_fadeTime;
                // Setting start to end makes the interpolation below land exactly on the end
                // colour and lets the idle test above pass next frame.
                m_startColor = m_endColor;

                if ( null != end_callback )
                {
                    // Cleared before the call, so a new fade set up inside the callback keeps its
                    // own callback.
                    System.Action callback = end_callback;
                    end_callback = null;
                    callback ();
                }
            }

            Color sub = m_endColor - m_startColor;
            // For example, a fade from clear to black at rate 0.5 gives black with alpha 0.5.
            m_currentColor = m_startColor + (sub * GetFadeRate);
        }
    }

    /// <summary>
    /// 画面書き込み.
    /// </summary>
    private void OnGUI()
    {
        if (null != texture)
        {
            if (m_currentColor.a > 0f)
            {
                // The pixel is written and uploaded on each GUI event, so colour changes show on
                // the next draw.
                texture.SetPixel(0, 0, m_currentColor);
                texture.Apply();
                GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), texture);
            }
        }
    }

    protected override void OnDestroy()
    {
        Destroy(texture);
        base.OnDestroy();
    }
} // end class
