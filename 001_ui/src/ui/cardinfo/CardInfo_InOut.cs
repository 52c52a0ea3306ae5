/*
 * Plays the card info panel's In and Out animations and lets a caller pick a numbered variant of a
 * clip. Awake collects the name of every clip on the Animation component whose name contains
 * "_In". ChangeInOutWithIndex stores an index and then calls the base ChangeInOut. The
 * ChangeAnimation override plays the numbered clip when that name is in the collected list, and
 * the registered clip otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.cardinfo
{
    public class CardInfo_InOut : UI_InOut
    {
        // アニメーションインデックス
        private int m_animation_name_index = 0;
        // Inアニメーションのリスト
        private List<string> m_in_animation_name_list = new List<string>();


        protected override void Awake()
        {
            base.Awake();

            // An object without an Animation component keeps an empty list, and ChangeAnimation
            // returns false for it.
            if (this.GetComponent<Animation>() == null)
            {
                return;
            }
            // すべてのアニメーション
            foreach (AnimationState state in this.GetComponent<Animation>())
            {
                // Inアニメーションなら
                if (state.name.Contains("_" + ANIMATION.In.ToString()))
                {
                    // Inアニメーションのリストに入れる
                    m_in_animation_name_list.Add(state.name);
                }
            }
        }

        // アニメーションの切り替え
        public void ChangeInOutWithIndex(ANIMATION a, int animation_index = 0, System.Action start_func = null)
        {
            // The index is stored before ChangeInOut runs, so any ChangeAnimation call it triggers
            // builds the clip name from the new index.
            m_animation_name_index = animation_index;
            this.ChangeInOut(a, start_func);
        }

        // 非表示に変更
        public void ChangeHide()
        {
            this.HideObject();
        }

        // アニメーションの切り替え
        protected override bool ChangeAnimation(ANIMATION a)
        {
            // アニメーションがなかったら
            if ( this.GetComponent<Animation>() == null )
            {
                return false; 
            }

            // アニメーションが未登録だったら
            if (string.IsNullOrEmpty(m_animation_list[(int)a]))
            {
                return false;
            }

            // アニメーションがなかったら
            if (this.GetComponent<Animation>().GetClip(m_animation_list[(int)a]) == null)
            {
                return false;
            }

            // Indexを使うアニメーションの名前
            string index_animation_name = string.Format( "CardInfo_Fade_{0}_{1:d2}", a.ToString(), m_animation_name_index );
            // Inアニメーションのリストにある
            if (m_in_animation_name_list.Contains(index_animation_name))
            {
                // Indexアニメーションセット
                this.GetComponent<Animation>().Play(index_animation_name);
            }
            else
            {
                this.GetComponent<Animation>().Play(m_animation_list[(int)a]);
            }
            m_update_action = null;

            // Only In changes visibility here; Out leaves the object as it is.
            if (a == ANIMATION.In)
            {
                // 表示する
                this.ShowObject();
            }
            else if (a == ANIMATION.Out)
            {
                // 表示しない
            }

            return true;
        }
    }
}
