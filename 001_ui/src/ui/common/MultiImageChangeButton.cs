/*
 * Button that cycles a sprite through a list of names, one per state. Each click advances
 * selectedIndex. The setter wraps back to 0 after the last name, shows that sprite and raises
 * OnChangeImageFunc with the new index. SetSelectedIndexNotEvents changes the shown sprite without
 * raising the event.
 */
using UnityEngine;
using System;

namespace ui.common
{
    public class MultiImageChangeButton : INSMonoBehaviour
    {
        public event Action<int> OnChangeImageFunc;

        [SerializeField]
        protected UISprite targetSprite;

        [SerializeField]
        protected string[] spriteNames;

        protected int selectedIndex_;

        public int selectedIndex
        {
            get { return selectedIndex_; }
            set
            {
                selectedIndex_ = value;

                // Wraps only at the top: with three names, index 3 becomes 0.
                if (selectedIndex_ >= stateNum)
                {
                    selectedIndex_ = 0;
                }

                ChangeDisplay();

                if (OnChangeImageFunc != null)
                {
                    OnChangeImageFunc(selectedIndex);
                }
            }
        }

        protected int stateNum;


        protected void Awake()
        {
            // stateNum is fixed at Awake, so the wrap uses the number of names present at that
            // time.
            stateNum = spriteNames.Length;
        }

        /// <summary>
        /// クリックで内部的に切り替え
        /// </summary>
        protected virtual void OnClick()
        {
            ++selectedIndex;
        }

        public void SetSelectedIndexNotEvents(int sel_idx)
        {
            if (selectedIndex_ == sel_idx)
            {
                return;
            }

            selectedIndex_ = sel_idx;

            ChangeDisplay();
        }

        private void ChangeDisplay()
        {
            targetSprite.spriteName = spriteNames[selectedIndex];
        }
    }
}
