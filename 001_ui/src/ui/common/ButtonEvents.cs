/*
 * Turns button messages into reactions set in the inspector. Start adds one UIButtonMessage for
 * each of six triggers: click, mouse over, mouse out, press, release and double click. Each one
 * calls the matching on method of this object by name, and that method passes its EventData to
 * onEvent. onEvent plays a sound, creates a 2D effect at this transform and sends a message to
 * each listed target, in that order. Subclasses override the on methods or onEvent to add
 * behavior.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.common
{
    public class ButtonEvents : INSMonoBehaviour
    {
        #region ⑨ローカルクラス定義
        //-------------------------------------------------------------
        // EventData
        //
        [System.Serializable]
        public class EventData
        {
            /// <summary>
            /// One message to send: func_name is called by name on target, with this button's
            /// GameObject as the argument.
            /// </summary>
            [System.Serializable]
            public class Notify
            {
                public GameObject target = null;
                public string func_name = string.Empty;
            }

            public int se_id = -1;
            public float se_vol = 1.0f;
            public string fx_name = string.Empty;
            public List<Notify> notify_list = new List<Notify>();
        }
        #endregion

        #region ⑩メンバ変数定義
        public EventData click_evt;
        public EventData mouseover_evt;
        public EventData mouseout_evt;
        public EventData press_evt;
        public EventData release_evt;
        public EventData doubleclick_evt;
        #endregion


        #region ④ 派生関数定義
        //------------------------------
        // 初期化関数。
        //
        protected virtual void Start()
        {
            // The messages call methods on this object by name, so overrides in subclasses receive
            // them. The function names must stay equal to the method names below.
            UIButtonMessage evt = null;

            // クリック通知用イベント。
            evt = this.gameObject.AddComponent<UIButtonMessage>();
            evt.target = this.gameObject;
            evt.trigger = UIButtonMessage.Trigger.OnClick;
            evt.functionName = "onClick";

            // マウスオーバー通知用イベント。
            evt = this.gameObject.AddComponent<UIButtonMessage>();
            evt.target = this.gameObject;
            evt.trigger = UIButtonMessage.Trigger.OnMouseOver;
            evt.functionName = "onMouseOver";

            // マウスアウト通知用イベント。
            evt = this.gameObject.AddComponent<UIButtonMessage>();
            evt.target = this.gameObject;
            evt.trigger = UIButtonMessage.Trigger.OnMouseOut;
            evt.functionName = "onMouseOut";

            // プレス通知用イベント。
            evt = this.gameObject.AddComponent<UIButtonMessage>();
            evt.target = this.gameObject;
            evt.trigger = UIButtonMessage.Trigger.OnPress;
            evt.functionName = "onPress";

            // リリース通知用イベント。
            evt = this.gameObject.AddComponent<UIButtonMessage>();
            evt.target = this.gameObject;
            evt.trigger = UIButtonMessage.Trigger.OnRelease;
            evt.functionName = "onRelease";

            // ダブルクリック通知用イベント。
            evt = this.gameObject.AddComponent<UIButtonMessage>();
            evt.target = this.gameObject;
            evt.trigger = UIButtonMessage.Trigger.OnDoubleClick;
            evt.functionName = "onDoubleClick";
        }
        #endregion

        #region ④ 通知関数定義
        //-------------------------------------------------------------
        // クリックした際の通知用。
        //
        public virtual void onClick()
        {
            onEvent(ref click_evt);
        }

        //-------------------------------------------------------------
        // マウスオーバーした際の通知用。
        //
        public virtual void onMouseOver()
        {
            onEvent(ref mouseover_evt);
        }

        //-------------------------------------------------------------
        // マウスアウトした際の通知用。
        //
        public virtual void onMouseOut()
        {
            onEvent(ref mouseout_evt);
        }

        //-------------------------------------------------------------
        // プレスした際の通知用。
        //
        public virtual void onPress()
        {
            onEvent(ref press_evt);
        }

        //-------------------------------------------------------------
        // リリースした際の通知用。
        //
        public virtual void onRelease()
        {
            onEvent(ref release_evt);
        }

        //-------------------------------------------------------------
        // ダブルクリックした際の通知用。
        //
        public virtual void onDoubleClick()
        {
            onEvent(ref doubleclick_evt);
        }
        #endregion


        #region ⑬プライベート関数定義
        //--------------------------------
        // イベントをハンドルする関数。
        //
        protected virtual void onEvent(ref EventData evt)
        {
            // SEを再生。
            if (evt.se_id != -1)
            {
                // The sound plays at the event's own volume.
                Sound.onShotSE(evt.se_id, evt.se_vol);
            }

            // エフェクト作成。
            if (!string.IsNullOrEmpty(evt.fx_name))
            {
                // The effect is created asynchronously as a child of this transform.
                TSingleton<EffectMgr>.getInstance().create2DAsync(evt.fx_name, this.gameObject.transform, 0);
            }

            // 外部に通知を投げる。
            for (int i = 0; i < evt.notify_list.Count; i++)
            {
                // Targets are notified in list order.
                EventData.Notify notify_data = evt.notify_list[i];

                notifyEvent(ref notify_data);
            }
        }

        //-------------------------------------
        // 外部に通知を飛ばす関数。
        //
        protected virtual void notifyEvent(ref EventData.Notify notify_data)
        {
            // Entries with no function name or no target are skipped. DontRequireReceiver lets a
            // target without that method ignore the message without an error.
            if (string.IsNullOrEmpty(notify_data.func_name))
            {
                return;
            }

            if (notify_data.target == null)
            {
                return;
            }

            notify_data.target.SendMessage(notify_data.func_name, this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
        #endregion
    }
}
