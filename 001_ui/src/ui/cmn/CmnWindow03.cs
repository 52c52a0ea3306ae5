/*
 * A two-button dialog that always closes after either button. create copies its arguments into
 * locals that the creation callback captures. The callback sets the texts and subscribes each
 * button event with the caller's action first and a Close call second, so the action runs before
 * the window closes. DoInitialize points each button's UIButtonMessage at this object's handlers
 * and caches the labels inside the buttons.
 */
using System;
using UnityEngine;

using ui.common;

namespace ui.cmn
{
    public class CmnWindow03 : CmnWindowBase
    {
        [SerializeField] private GameObject leftButton;
        [SerializeField] private GameObject rightButton;
        [SerializeField] private UILabel titleText;
        [SerializeField] private LabelClip bodyText;

        /// <summary>
        /// Found at initialization rather than assigned in the inspector.
        /// </summary>
        private UILabel leftButtonText;
        private UILabel rightButtonText;

        public event Action onLeftButtonFunc;
        public event Action onRightButtonFunc;

        public static WindowMgr.CreateData create(string setTitle, string setText, string setLeftBtnText, string setRightBtnText, Action setLeftBtnEvent, Action setRightBtnEvent, Action setOpenEvent, Action setCloseEvent, Global.LAYER setLayer = Global.LAYER.N)
        {
            var title = setTitle;
            var text = setText;
            var left_btn_text = setLeftBtnText;
            var right_btn_text = setRightBtnText;
            var left_btn_event = setLeftBtnEvent;
            var right_btn_event = setRightBtnEvent;
            var open_event = setOpenEvent;
            var close_event = setCloseEvent;

            WindowMgr.CreateData window_data = new WindowMgr.CreateData();
            window_data.uiPrefabName = "Cmn_Window03";

            //setLayerは、表示順が一番上に持ってきてもらいたい時のみ指定。
            window_data.layer = setLayer;

            window_data.kind = WindowMgr.KIND.NORMAL;
            window_data.createCb = (GameObject cloneObj) =>
            {
                if (cloneObj == null)
                {
                    return;
                }

                CmnWindow03 component = cloneObj.GetComponent<CmnWindow03>();
                component.SetTitleText(title);
                component.SetBodyText(text);
                component.SetLeftButtonText(left_btn_text);
                component.SetRightButtonText(right_btn_text);

                if (left_btn_event != null)
                {
                    component.onLeftButtonFunc += left_btn_event;
                }
                // Added after the caller's action, so the button still closes the window when no
                // action was given.
                component.onLeftButtonFunc += () => { component.Close(); };

                if (right_btn_event != null)
                {
                    component.onRightButtonFunc += right_btn_event;
                }
                component.onRightButtonFunc += () => { component.Close(); };

                if (open_event != null)
                {
                    component.endedOpenAnimationFunc += open_event;
                }
                if (close_event != null)
                {
                    component.endedCloseAnimationFunc += close_event;
                }

                // The clone starts inactive and is excluded from scene unloads.
                cloneObj.SetActive(false);
                GameObject.DontDestroyOnLoad(cloneObj);
            };

            return window_data;
        }

        protected override bool DoInitialize()
        {
            // Cmn_ButtonBaseに切り替えた際にEventCallBackは足できなくなってしまったのでここでAdd
            UIButtonMessage UIButtonMessage = leftButton.GetComponent<UIButtonMessage>();
            // The button's UIButtonMessage sends OnLeftButton by name to this object, so renaming
            // the handler would leave the button without a receiver.
            UIButtonMessage.target = gameObject;
            UIButtonMessage.functionName = "OnLeftButton";

            // Cmn_ButtonBaseに切り替えた際にEventCallBackは足できなくなってしまったのでここでAdd
            UIButtonMessage = rightButton.GetComponent<UIButtonMessage>();
            UIButtonMessage.target = gameObject;
            UIButtonMessage.functionName = "OnRightButton";

            // SetLeftButtonText and SetRightButtonText write to these cached labels, so
            // DoInitialize must run before they are called. Each label is the first UILabel found
            // on that button or its children.
            leftButtonText = leftButton.GetComponentInChildren<UILabel>();
            rightButtonText = rightButton.GetComponentInChildren<UILabel>();
            return true;

        }

        public void SetTitleText(string setText)
        {
            titleText.text = setText;
        }

        public void SetBodyText(string setText)
        {
            // The body is a LabelClip, and only it passes through StrTable.convTag.
            bodyText.text = StrTable.convTag(setText);
        }

        public void SetLeftButtonText(string setText)
        {
            leftButtonText.text = setText;
        }

        public void SetRightButtonText(string setText)
        {
            rightButtonText.text = setText;
        }

        private void OnLeftButton(GameObject go)
        {
            // For windows made by create, this runs the caller's action and then the Close call
            // added there.
            if (onLeftButtonFunc != null)
            {
                onLeftButtonFunc();
            }
        }

        private void OnRightButton(GameObject go)
        {
            if (onRightButtonFunc != null)
            {
                onRightButtonFunc();
            }
        }
    }
}
