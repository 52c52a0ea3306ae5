/*
 * Forwards effect creation, effect deletion and face-change requests to the AnimationEventCall
 * given to setAnimationEventCall. Each forwarding method first checks that a target has been set
 * and that its enabled flag is true. If either check fails, a Create or ChangeFace call returns
 * false and a Delete call does nothing. The target has to be set before any call has an effect,
 * and the bridge keeps no other state.
 */
using UnityEngine;

/// <summary>
/// アニメーションキーでの呼び出し用ブリッジ.
/// </summary>
public class AnimationEventCallBridge : INSMonoBehaviour
{
    /// <summary>
    /// Target of every forwarded call. It stays null until setAnimationEventCall is called, and
    /// while it is null each method here returns at once.
    /// </summary>
    private AnimationEventCall m_animation_event_call = null;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public AnimationEventCallBridge()
    {
    }

    /// <summary>
    /// アニメーションイベントコール設定.
    /// </summary>
    public void setAnimationEventCall(AnimationEventCall animation_event)
    {
        // Replaces any earlier target. Passing null turns the bridge off again, because every
        // method checks for null first.
        m_animation_event_call = animation_event;
    }

    /// <summary>
    /// エフェクト削除.
    /// </summary>
    public void DeleteEffect(string file_name)
    {
        // The null check comes before the enabled check, so the enabled flag of an unset target is
        // never read.
        if (null == m_animation_event_call)
        {
            return;
        }
        // A request made while the target is disabled is dropped, not queued, so enabling the
        // target later does not replay it.
        if (false == m_animation_event_call.enabled)
        {
            return;
        }
        m_animation_event_call.DeleteEffect(file_name);
    }

    /// <summary>
    /// エフェクト生成.
    /// </summary>
    public bool CreateEffect(string file_name)
    {
        // Returning false here looks the same to the caller as the target itself reporting that
        // creation failed.
        if (null == m_animation_event_call)
        {
            return false;
        }
        if (false == m_animation_event_call.enabled)
        {
            return false;
        }
        // The value passed back is whatever the target's CreateEffect returns.
        return m_animation_event_call.CreateEffect(file_name);
    }

    /// <summary>
    /// 2Dエフェクト生成.
    /// </summary>
    public bool CreateEffect2D(string file_name)
    {
        if (null == m_animation_event_call)
        {
            return false;
        }
        if (false == m_animation_event_call.enabled)
        {
            return false;
        }
        return m_animation_event_call.CreateEffect2D(file_name);
    }

    /// <summary>
    /// ノードエフェクト生成.
    /// </summary>
    public bool CreateNodeEffect(string file_name)
    {
        if (null == m_animation_event_call)
        {
            return false;
        }
        if (false == m_animation_event_call.enabled)
        {
            return false;
        }
        return m_animation_event_call.CreateNodeEffect(file_name);
    }

    /// <summary>
    /// 追従エフェクト自動削除生成.
    /// </summary>
    public bool CreateFollowEffectAutoDel(string file_name)
    {
        if (null == m_animation_event_call)
        {
            return false;
        }
        if (false == m_animation_event_call.enabled)
        {
            return false;
        }
        return m_animation_event_call.CreateFollowEffectAutoDel(file_name);
    }

    /// <summary>
    /// 追従エフェクト生成.
    /// </summary>
    public bool CreateFollowEffect(string file_name)
    {
        if (null == m_animation_event_call)
        {
            return false;
        }
        if (false == m_animation_event_call.enabled)
        {
            return false;
        }
        return m_animation_event_call.CreateFollowEffect(file_name);
    }

    /// <summary>
    /// 追従エフェクト削除.
    /// </summary>
    public void DeleteFollowEffect(string file_name)
    {
        // Delete requests have no result, so the caller cannot tell whether a missing or disabled
        // target skipped them.
        if (null == m_animation_event_call)
        {
            return;
        }
        if (false == m_animation_event_call.enabled)
        {
            return;
        }
        m_animation_event_call.DeleteFollowEffect(file_name);
    }

    /// <summary>
    /// ループエフェクト生成.
    /// </summary>
    public bool CreateLoopEffect(string file_name)
    {
        if (null == m_animation_event_call)
        {
            return false;
        }
        if (false == m_animation_event_call.enabled)
        {
            return false;
        }
        return m_animation_event_call.CreateLoopEffect(file_name);
    }

    /// <summary>
    /// ノードループエフェクト生成.
    /// </summary>
    public bool CreateNodeLoopEffect(string file_name)
    {
        if (null == m_animation_event_call)
        {
            return false;
        }
        if (false == m_animation_event_call.enabled)
        {
            return false;
        }
        return m_animation_event_call.CreateNodeLoopEffect(file_name);
    }

    /// <summary>
    /// ループエフェクト削除.
    /// </summary>
    public void DeleteLoopEffect(string file_name)
    {
        if (null == m_animation_event_call)
        {
            return;
        }
        if (false == m_animation_event_call.enabled)
        {
            return;
        }
        m_animation_event_call.DeleteLoopEffect(file_name);
    }

    /// <summary>
    /// 表情変更.
    /// </summary>
    public bool ChangeFace(int face)
    {
        if (null == m_animation_event_call)
        {
            return false;
        }
        if (false == m_animation_event_call.enabled)
        {
            return false;
        }
        // The face number is passed through unchanged, with no range check here.
        return m_animation_event_call.ChangeFace(face);
    }
}
