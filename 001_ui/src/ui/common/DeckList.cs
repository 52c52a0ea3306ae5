/*
 * A card list that forwards press and release to every item, and on a flick release adds a
 * simulated coasting distance to the scroll target.
 */
using UnityEngine;

//カードアプリのカードデッキ用リスト
namespace ui.common
{
    //カードリスト
    public class DeckList : CardClCardList
    {

        /// <summary>
        /// 押下
        /// </summary>
        public override void onPress()
        {
            m_is_press = true;
            for (int i = 0; i < m_items.Length; i++) {
                m_items[i].notifyPress(true);
            }
        }

        /// <summary>
        /// リリース
        /// </summary>
        public override void onRelease()
        {
            // A release without a recorded press is ignored, and items are not notified.
            if (!m_is_press) {
                return;
            }
            // 離すときにスワイプしていたらスクロールする
            m_is_press = false;
            if (TSingleton<InputMgr>.Instance.isFlick(0)) {
                // 指を話したときのスクロールスピードのシミュレーション
                var speed = TSingleton<InputMgr>.Instance.getMove(0);
                var scroll = Vector3.zero;
                // The flick speed is added each step and scaled by DECAY_SCALE while its squared
                // length is above 1. For example, a speed of length 4 with a scale of 0.5 adds 4,
                // 2 and 1, for a total of 7.
                while (speed != Vector3.zero) {
                    scroll += speed;
                    if (speed.sqrMagnitude > 1.0f) {
                        speed *= DECAY_SCALE;
                    } else {
                        speed = Vector3.zero;
                    }

                }
                // The target is the current position plus the summed distance.
                setTarget(getScrollPos() + scroll, true);
            }
            for (int i = 0; i < m_items.Length; i++) {
                // Items are notified after the scroll target is set, and also when there was no
                // flick.
                m_items[i].notifyRelease(true);
            }
        }
    }
}
