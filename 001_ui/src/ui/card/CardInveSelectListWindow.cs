/*
 * Lets the user pick one entry from a list of strings and reports the chosen index when the window
 * closes. OpenWithTextsAndIndex stores the texts and the initial index and subscribes three
 * handlers to the static events of CardInveSimpleListItem. Through these, each row fetches its
 * text, asks whether it is selected and reports presses. DoClose unsubscribes the handlers and
 * calls me_close_callback with the current index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ui.card {
    public class CardInveSelectListWindow : ui.cmn.CmnWindowBase {
        [SerializeField]
        ui.common.DynamicList m_list;

        List<string> m_view_texts;
        int m_now_selected_index;

        //-----------------------------------------------.
        public event System.Action<int> me_close_callback;

        //-----------------------------------------------.
        protected override void DoClose()
        {
            CardInveSimpleListItem.m_update_callback -= GetString;
            CardInveSimpleListItem.m_select_callback -= OnSelectedListItem;
            CardInveSimpleListItem.m_is_select_item -= isSelectedListItem;

            if (me_close_callback != null)
                me_close_callback(m_now_selected_index);

            m_view_texts = null;
            base.DoClose();
        }

        public void OpenWithTextsAndIndex(string[] view_texts, int index)
        {
            m_view_texts = new List<string>(view_texts);
            m_now_selected_index = index;

            CardInveSimpleListItem.m_update_callback += GetString;
            CardInveSimpleListItem.m_select_callback += OnSelectedListItem;
            CardInveSimpleListItem.m_is_select_item += isSelectedListItem;
            Open();
        }

        //-----------------------------------------------.
        protected override void DoOpen()
        {
            StartCoroutine("setViewTextList");
        }

        IEnumerator setViewTextList()
        {
            // The list is filled only once its object is active in the hierarchy, checked once per
            // frame.
            while (!m_list.gameObject.activeInHierarchy) {
                yield return null;
            }

            m_list.setItemCount(m_view_texts.Count);
            m_list.updateItems();
            m_list.setItemIndex(m_now_selected_index, false);

            yield break;
        }

        //-----------------------------------------------.
        string GetString(int index)
        {
            // An empty string comes back when DoClose has cleared the texts or when the index is
            // past the end.
            if (m_view_texts == null)
                return string.Empty;
            if (index >= m_view_texts.Count)
                return string.Empty;
            return m_view_texts[index];
        }

        void OnSelectedListItem(int index, bool is_press)
        {
            // A release is ignored. A press selects the row and closes the window, so closing with
            // the button reports the index the window was opened with.
            if (is_press == false)
                return;

            m_now_selected_index = index;
            this.Close();
        }

        bool isSelectedListItem(int index)
        {
            if (m_now_selected_index == index)
                return true;
            return false;
        }

        void OnCloseButton()
        {
            Close();
        }
    }
}
