using UnityEngine;

/// <summary>
/// 指定したコンポーネントの transform をいじる関数郡
/// </summary>
public class RotateTween : INSMonoBehaviour
{
    // inspector parameters
    [SerializeField] private TweenBase  m_tween;    // ベースデータ
    [SerializeField] private Vector3    m_from;     // 開始位置
    [SerializeField] private Vector3    m_to;       // 終了位置
    [SerializeField] private AnimationCurve m_animCurve = new AnimationCurve();

    // member variables

    // transform
    private Transform       m_trans;                // transform
    private Vector3         m_diff;                 // 位置の差分（少し計算高速化）

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        m_tween.setSwapFromToFunc( swapFromTo );
        m_trans = transform;
        m_diff  = m_to - m_from;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        m_tween.update( Time.deltaTime );
        float per = m_tween.getPer();
        if( m_animCurve.keys.Length > 1 )
        {
            per = m_animCurve.Evaluate( per );
        }
        // Absolute rotation with no base offset. Each component is interpolated separately, so
        // From 0 to To (0,360,0) makes one full turn.
        m_trans.localRotation = Quaternion.Euler( m_from + m_diff * per );
    }

    /// <summary>
    /// from と to を入れ替える関数
    /// </summary>
    private void swapFromTo()
    {
        Vector3 swap = m_from;
        m_from = m_to;
        m_to   = swap;
        m_diff = m_to - m_from;
    }
}
