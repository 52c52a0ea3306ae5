/*
 * Tweens one of a Transform's local position, scale or Euler rotation from m_from to m_to, driven
 * by a TweenBase and optionally reshaped by an AnimationCurve. Start caches the transform and
 * precomputes the difference vector. When m_is_base_trans is set, Start also records the current
 * value of the target property, so the tween runs as an offset on top of it. Start registers
 * swapFromTo with the tween as well, which ping-pong playback uses to reverse direction.
 */
using UnityEngine;

/// <summary>
/// 指定したコンポーネントの transform をいじる関数郡
/// </summary>
public class ParamTween : INSMonoBehaviour
{
    // identifiers

    enum TARGET { LOCAL_POSITION, LOCAL_SCALE, LOCAL_ROTATION }

    // inspector parameters

    [SerializeField] private TARGET     m_target;   // 対象ターゲット
    [SerializeField] private TweenBase  m_tween;    // ベースデータ
    [SerializeField] private Vector3    m_from;     // 開始位置
    [SerializeField] private Vector3    m_to;       // 終了位置
    [SerializeField] private bool       m_is_base_trans;    // 指定したプロパティをベースにするかどうか
    [SerializeField] private AnimationCurve m_animCurve = new AnimationCurve();

    // member variables

    // transform
    private Transform       m_trans;                // transform
    /// <summary>
    /// This must be recomputed whenever m_from or m_to changes, as swapFromTo does.
    /// </summary>
    private Vector3         m_diff;                 // 位置の差分（少し計算高速化）
    private Vector3         m_base;                 // 元値
    
    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        m_tween.setSwapFromToFunc( swapFromTo );
        m_trans = transform;
        m_diff  = m_to - m_from;
        if( m_is_base_trans )
        {
            switch( m_target )
            {
            case TARGET.LOCAL_POSITION:
                m_base = m_trans.localPosition;
                break;
            case TARGET.LOCAL_SCALE:
                m_base = m_trans.localScale;
                break;
            case TARGET.LOCAL_ROTATION:
                // The rotation base is kept as Euler angles, added component-wise in Update and
                // converted back with Quaternion.Euler.
                m_base = m_trans.localRotation.eulerAngles;
                break;
            }
        }
        else
        {
            m_base = Vector3.zero;
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        m_tween.update( Time.deltaTime );
        float per = m_tween.getPer();
        // A curve with zero or one key, such as the default empty curve, is ignored and linear
        // progress is used.
        if( m_animCurve.keys.Length > 1 )
        {
            per = m_animCurve.Evaluate( per );
        }
        switch( m_target )
        {
        case TARGET.LOCAL_POSITION:
            // For example, base (0,0,0), from (0,0,0), to (10,0,0) and per 0.5 give x = 5. With
            // m_is_base_trans off, the base is zero and the values are absolute.
            m_trans.localPosition = m_base + m_from + m_diff * per;
            break;
        case TARGET.LOCAL_SCALE:
            m_trans.localScale = m_base + m_from + m_diff * per;
            break;
        case TARGET.LOCAL_ROTATION:
            m_trans.localRotation = Quaternion.Euler( m_base + m_from + m_diff * per );
            break;
        }
    }

    /// <summary>
    /// from と to を入れ替える関数
    /// </summary>
    private void swapFromTo()
    {
        Vector3 swap = m_from;
        m_from = m_to;
        m_to   = swap;
        // The difference is recomputed here, so the next Update interpolates from the old end back
        // towards the old start.
        m_diff = m_to - m_from;
    }
}
