/*
 * Abstract toggle with Selected, Unselected and Disable states. Assigning selectedState stores the
 * state, raises OnStateChangedFunc and then lets the subclass redraw through ChangeDisplay.
 * SetSelectedFlagNotEvents redraws without the event. A click swaps Selected and Unselected,
 * leaves Disable as it is, and plays the configured sound in every case.
 */
using UnityEngine;
using System;

namespace ui.common
{
    /// <summary>
    /// 外部から使いたい場合はstateの取得、値の変更は基本プロパティから行う
    /// </summary>
    public abstract class ToggleBase : INSMonoBehaviour
    {
        #region 外部から受け取るコールバック関数
        /// <summary>
        /// ステートが変わったときに呼ばれる、
        /// </summary>
        public event Action<ToggleBase> OnStateChangedFunc;
        #endregion
         

        /// <summary>
        /// Backing field. Write through selectedState or SetSelectedFlagNotEvents so the display
        /// follows the change.
        /// </summary>
        protected ToggleState toggleState_;
        /// <summary>
        /// 現在のステートを取得する。
        /// 外部でセットする場合は、内部的に処理が行われるため値をこちらに代入するようにしてほしい。
        /// </summary>
        public ToggleState selectedState{
            get{
                return toggleState_;
            }

            // The event is raised even when the value does not change. Listeners run before
            // ChangeDisplay, so during the event the display still shows the old state.
            set{
                toggleState_ = value;

                // ステート変更通知
                if(OnStateChangedFunc != null){
                    OnStateChangedFunc(this);
                }

                ChangeDisplay(toggleState_);
            }
        }

        /// <summary>
        /// 各ステートに切り替え必要な情報を盛り込んで下さい
        /// </summary>
        /// <param name="state"></param>
        protected abstract void ChangeDisplay(ToggleState state);

        /// <summary>
        /// -1 means no sound.
        /// </summary>
        [SerializeField]
        private int stateChangeSEID = -1;
         
        /// <summary>
        /// ボタンをクリックしたら内部的に切り替え
        /// </summary>
        protected virtual void OnClick()
        {
            switch (selectedState)
            {
                case ToggleState.Selected:
                    selectedState = ToggleState.Unselected;
                    break;
                case ToggleState.Unselected:
                    selectedState = ToggleState.Selected;
                    break;
                case ToggleState.Disable:
                    break;
                default:
                    break;
            }

            // The sound plays on every click, including on a disabled toggle whose state did not
            // change.
            PlaySE();
        }

        /// <summary>
        /// イベント通知を飛ばさず値を変更する
        /// </summary>
        /// <param name="state"></param>
        public void SetSelectedFlagNotEvents(ToggleState state)
        {
            // An unchanged state returns early without redrawing.
            if (selectedState == state)
            {
                return;
            }

            toggleState_ = state;
            
            ChangeDisplay(state);
        }

        /// <summary>
        /// デフォルトのトグルはクリックしたらSE再生
        /// </summary>
        protected virtual void PlaySE()
        {
            if (stateChangeSEID != -1)
            {
                Sound.onShotSE(stateChangeSEID, seVolume);
            }
        }

        [SerializeField]
        private float seVolume = 1.0f;

    }
}
