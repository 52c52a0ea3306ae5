/*
 * A two-button dialog with a title, body text and an optional close button. create returns
 * WindowMgr data whose callback fills in the texts and subscribes the supplied actions to the
 * button events and to the base class's open and close animation events. That callback also hides
 * the close button, deactivates the clone and keeps it across scene loads. Each button handler
 * runs its subscribers first and closes the window only when auto-close was requested.
 */
using UnityEngine;

namespace ui.cmn
{
    public class CmnWindow02 : CmnWindowBase
    {
        [SerializeField]
        private UILabel m_titleText;
        [SerializeField]
        private UILabel m_bodyText;
        [SerializeField]
        private UILabel m_leftButtonText;
        [SerializeField]
        private UILabel m_rightButtonText;
        [SerializeField]
        private GameObject m_closeButton;

        private bool m_is_autoclose;
        private bool _closeBtnEnable;

        //パッチウィンドウを閉じる関数は独自に定義したいので、NotifyTypeBack周りでcloseが呼ばれないように。
        public bool notifyBackFlg = true;

        public event System.Action onLeftButtonFunc;
        public event System.Action onRightButtonFunc;
        public event System.Action onCloseButtonFunc;

        /// <summary>
        /// The setter keeps the close button's active state in step with the flag; when the button
        /// is null it only stores the value.
        /// </summary>
        public bool closeBtnEnable
        {
            get { return _closeBtnEnable; }
            set
            {
                _closeBtnEnable = value;
                if (m_closeButton != null)
                {
                    m_closeButton.SetActive(value);
                }
            }
        }

        /// <summary>
        /// layer defaults to Global.LAYER.N; is_autoclose decides whether every button, the close
        /// button included, closes the window after its handler.
        /// </summary>
        public static WindowMgr.CreateData create(string title, string text, string left_btn_text, string right_btn_text, System.Action left_btn_event, System.Action right_btn_event, System.Action open_event, System.Action close_event, bool is_autoclose, Global.LAYER layer = Global.LAYER.N)
        {
            WindowMgr.CreateData window_data = new WindowMgr.CreateData();
            window_data.uiPrefabName = "Cmn_Window02";
            window_data.kind = WindowMgr.KIND.NORMAL;
            window_data.layer = layer;

            window_data.createCb = (GameObject cloneObj) =>
            {
                if (cloneObj == null)
                {
                    return;
                }

                CmnWindow02 component = cloneObj.GetComponent<CmnWindow02>();

                component.SetTitleText(title);
                component.SetBodyText(text);
                component.SetLeftButtonText(left_btn_text);
                component.SetRightButtonText(right_btn_text);
                component.SetAutoClose(is_autoclose);
                // Null actions are skipped, so a button with no action raises nothing before the
                // auto-close check.
                if (left_btn_event != null)
                {
                    component.onLeftButtonFunc += left_btn_event;
                }
                if (right_btn_event != null)
                {
                    component.onRightButtonFunc += right_btn_event;
                }
                if (open_event != null)
                {
                    component.endedOpenAnimationFunc += open_event;
                }
                if (close_event != null)
                {
                    component.endedCloseAnimationFunc += close_event;
                }

                // The close button starts hidden; callers can show it later through
                // closeBtnEnable.
                component.closeBtnEnable = false;

                cloneObj.SetActive(false);

                GameObject.DontDestroyOnLoad(cloneObj);
            };

            return window_data;
        }

        public void SetTitleText(string text)
        {
            m_titleText.text = text;
        }

        public void SetBodyText(string text)
        {
            // Only the body goes through StrTable.convTag; the title and button labels are shown
            // as given.
            m_bodyText.text = StrTable.convTag(text);
        }

        public void SetLeftButtonText(string text)
        {
            m_leftButtonText.text = text;
        }

        public void SetRightButtonText(string text)
        {
            m_rightButtonText.text = text;
        }

        public void SetAutoClose(bool isAutoClose)
        {
            m_is_autoclose = isAutoClose;
        }

        /// <summary>
        /// Drops every subscriber of the three button events, including those added by create;
        /// auto-close still applies afterwards.
        /// </summary>
        public void ClearButtonFunc()
        {
            onLeftButtonFunc = null;
            onRightButtonFunc = null;
            onCloseButtonFunc = null;
        }

        private void OnLeftButton(GameObject go)
        {
            if (onLeftButtonFunc != null)
            {
                onLeftButtonFunc();
            }

            // With auto-close off, a subscriber has to close the window itself, or the window
            // stays open.
            if (m_is_autoclose)
            {
                Close();
            }
        }

        private void OnRightButton(GameObject go)
        {
            if (onRightButtonFunc != null)
            {
                onRightButtonFunc();
            }

            if (m_is_autoclose)
            {
                Close();
            }
        }

        /// <summary>
        /// Handles the close button the same way as the other two: its event first, then the
        /// auto-close check.
        /// </summary>
        private void OnCloseButton(GameObject go)
        {
            if (onCloseButtonFunc != null)
            {
                onCloseButtonFunc();
            }

            if (m_is_autoclose)
            {
                Close();
            }
        }
    }
}
