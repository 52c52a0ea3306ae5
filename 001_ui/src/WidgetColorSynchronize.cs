/*
 * Copies one UIWidget's colour onto another every frame, skipping the frame when either reference
 * is unset or destroyed, which Unity's null check detects.
 */
using UnityEngine;

public class WidgetColorSynchronize : INSMonoBehaviour
{
    [SerializeField] private UIWidget m_sync_source;   // 情報元
    [SerializeField] private UIWidget m_sync_target;   // 反映先
    
    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if ( m_sync_source == null) {
            return;
        }
        if ( m_sync_target == null) {
            return;
        }
        m_sync_target.color = m_sync_source.color;
    }
}
