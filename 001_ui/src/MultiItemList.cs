/*
 * Extends the dynamic list so that a press held on one of its items counts the same as a press on
 * the list itself. A second flag, m_is_item_press, is set and cleared through onPressListItem and
 * onReleaseListItem, and it keeps the target following the drag and the position pinned to it.
 * When neither flag is set, the list eases toward its target, snapping when is_snap is on. On
 * release, a flick throws the target forward by a decaying sum of the last move. Every press and
 * release is also forwarded to each item.
 */
using UnityEngine;
using System;

/// <summary>
/// 複数アイテムリスト.
/// </summary>
public class MultiItemList : ui.common.DynamicList
{
    //====================================
    // protected 変数
    //====================================

    protected bool m_is_item_press;								///< アイテム長押し

    //====================================
    // public メソッド
    //====================================

    /// <summary>
    /// 見たい方向を決定します.
    /// </summary>
    protected override void updateTarget()
    {
        // スクロールバーを直接ドラッグされてる時は処理を止める
        if( m_scrollbar != null && m_scrollbar.thumb != null )
        {
            // While the scrollbar thumb is held, the target is left alone so the thumb drag alone
            // moves the list.
            if( m_scrollbar.thumb.IsPress )
            {
                return;
            }
        }

        // スクロール範囲があるか調べる
        if( this.isScroll() )
        {
            // 押しているかどうか
            if( m_is_press || m_is_item_press )
            {
                // Either kind of press means a finger is on the list, so the target keeps tracking
                // the drag.
                updateTargetPress();
            }
            else
            {
                if( this.is_snap )
                {
                    // どれかの要素に合わせる
                    snapItem();
                }
                else
                {
                    // Without snapping, the current target is passed back through setTarget
                    // unchanged.
                    setTarget( m_target, true );
                }
            }
        }
    }

    /// <summary>
    /// スクロール実行.
    /// </summary>
    protected override void runScroll()
    {
        // While pressed, or while m_is_skip is set, the position jumps straight to the target
        // instead of easing.
        if( m_is_press || m_is_item_press || m_is_skip )
        {
            setScrollPos( m_target );
        }
        else
        {
            Vector3 diff = m_target - getScrollPos();
            diff *= MOVE_SCALE;
            // A zero m_speed_limit means no cap; otherwise the step is cut to that length. Squared
            // lengths are compared so no square root is needed.
            if( m_speed_limit != 0.0f && diff.sqrMagnitude > m_speed_limit * m_speed_limit)
            {
                // 距離の制限
                diff.Normalize();
                diff *= m_speed_limit;
            }
            // Once the step is one unit or shorter, the position lands exactly on the target and
            // the easing ends.
            if (diff.sqrMagnitude > 1.0f)
            {
                setScrollPos( getScrollPos() + diff );
            }
            else
            {
                setScrollPos( m_target );
            }
        }
    }

    /// <summary>
    /// 押している判定
    /// </summary>
    public override void onPress()
    {
        m_is_press = true;

        for( int i = 0; i < m_items.Length; ++i )
        {
            ( m_items[ i ] as ui.common.CtrlClipItem ).notifyPress( true );
        }
    }

    /// <summary>
    /// 離している判定
    /// </summary>
    public override void onRelease()
    {
        // Without a recorded press nothing happens, and the items are not told of any release.
        if( !m_is_press )
        {
            return;
        }

        m_is_press = false;
        if( TSingleton<InputMgr>.instance.isFlick() )
        {
            Vector3 move = TSingleton<InputMgr>.instance.getMove();
            Vector3 v = Vector3.zero;
            // The flick distance sums the move vector, shrinking it by DECAY_SCALE each time while
            // it is longer than one unit. Example: move 10 with DECAY_SCALE 0.5 adds 10, 5, 2.5,
            // 1.25 and 0.625, then stops, giving 19.375.
            while( move != Vector3.zero )
            {
                v += move;
                if( move.sqrMagnitude > 1.0f )
                {
                    move *= DECAY_SCALE;
                }
                else
                {
                    move = Vector3.zero;
                }
            }

            setTarget( getScrollPos() + v, true );
        }

        for( int i = 0; i < m_items.Length; ++i )
        {
            ( m_items[ i ] as ui.common.CtrlClipItem ).notifyRelease( true );
        }
    }

    public void onPressListItem()
    {
        // The flag is set before onPress so that updateTarget and runScroll already treat the list
        // as held.
        m_is_item_press = true;
        onPress();
    }

    public void onReleaseListItem()
    {
        // Cleared before onRelease; onRelease still requires m_is_press, which the matching
        // onPress set.
        m_is_item_press = false;
        onRelease();
    }
}
