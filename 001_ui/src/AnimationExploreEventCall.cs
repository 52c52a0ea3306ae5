/*
 * Forwards an animation event to the explore stage's EventChangeAnimation through its static
 * Instance, and does nothing when no instance exists.
 */
using UnityEngine;

/// <summary>
/// アニメーションキーで探索部屋演出と連動するスクリプト.
/// </summary>
public class AnimationExploreEventCall : INSMonoBehaviour
{
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public AnimationExploreEventCall()
    {
    }
    
    /// <summary>
    /// アニメーション切り替え.
    /// </summary>
    public void ExploreChangeAnimation()
    {
        if (null != Explore.Explore_StageAction.Instance)
        {
            Explore.Explore_StageAction.Instance.EventChangeAnimation();
        }
    }
}
