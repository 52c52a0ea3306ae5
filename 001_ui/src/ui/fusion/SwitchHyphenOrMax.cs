/*
 * Shows this object with exactly one of two child icons, the hyphen or the max icon. Both methods
 * also activate the object itself, so a hidden switcher becomes visible when either is called.
 */
using ui.common;
using UnityEngine;

namespace ui.fusion
{
    /// <summary>
    /// ハイフンか最大値アイコンか切り替えるクラス
    /// </summary>
    public class SwitchHyphenOrMax : INSMonoBehaviour
    {
        /// アイコン
        [SerializeField] private GameObject hyphenIcon;
        [SerializeField] private GameObject maxIcon;

        /// ハイフンを表示する
        public void ActiveHyphenIcon()
        {
            gameObject.SetActive(true);
            hyphenIcon.SetActive(true);
            maxIcon.SetActive(false);
        }

        /// 最大値を表示する
        public void ActiveMaxIcon()
        {
            gameObject.SetActive(true);
            hyphenIcon.SetActive(false);
            maxIcon.SetActive(true);
        }
    }
}
