/*
 * A hint button on the battle screen. It switches its background sprite between the normal and
 * buddy versions, can turn its input collider on and off, and raises m_event_cb when clicked.
 */
using System;
using UnityEngine;

namespace ui.battle
{
    //バトル画面上にあるヒントボタン
    public class BattleHintBtn : INSMonoBehaviour
    {
		//背景がバディのときに、切り替えるのに使用
        [SerializeField] private UISprite m_normal_base = null;
        [SerializeField] private UISprite m_buddy_base = null;

        BoxCollider m_collider = null;

        /// <summary>
        /// Starting with an empty handler lets onClick call it without a null check. OnDestroy sets
        /// it to null.
        /// </summary>
        public event Action m_event_cb = () => { };

        protected virtual void Awake()
        {
            // Only the first BoxCollider among the children is kept; if there is none,
            // enableCollider does nothing.
            m_collider = this.gameObject.GetComponentInChildren<BoxCollider>();
        }

        protected override void OnDestroy()
        {
            m_event_cb = null;
            if (m_collider != null)
            {
                // Only the collider component is destroyed, not its GameObject.
                Destroy(m_collider);
                m_collider = null;
            }

            base.OnDestroy();
        }

        public void showUI(bool is_show)
        {
            gameObject.SetActive(is_show);
        }

        public void enableCollider(bool is_enable)
        {
            if (m_collider == null)
            {
                return;
            }

            m_collider.enabled = is_enable;
        }

        public void SetBuddy(bool is_buddy)
        {
            m_normal_base.enabled = !is_buddy;
            m_buddy_base.enabled = is_buddy;
        }

        //クリック吋
        public void onClick()
        {
            //流す処理あれば
            m_event_cb();
        }
    }
}
