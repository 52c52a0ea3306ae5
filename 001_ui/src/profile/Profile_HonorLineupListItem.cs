/*
 * One button in the detail window's title list, showing the title at itemIndex in the window's
 * current slot list. updateItem writes the title name and the new mark, using a string table entry
 * when the name is empty. A click stores the title as the pick for the current slot. Update polls
 * each frame and switches the button's sprite and label color to match whether this title is the
 * current pick.
 */
using UnityEngine;
using ui.common;

namespace profile
{
    public class Profile_HonorLineupListItem : DynamicListItem
    {
        [SerializeField] private UILabel btnLabel;
        [SerializeField] private UISprite btnBase;
        [SerializeField] private UISprite newSprite;
        [SerializeField] private Color onColor;
        [SerializeField] private Color offColor;
        private string baseSprite00 = "SortGroupSortBtn00";
        private string baseSprite01 = "SortGroupSortBtn01";

        /// <summary>
        /// アイテム更新
        /// </summary>
        protected override bool updateItem()
        {
            if (!IsValid())
            {
                return false;
            }

            // An index past the end of the current list draws nothing and reports false.
            if (Profile_DetailWindow.Instance.curretLists.Count <= itemIndex)
            {
                return false;
            }

            if (TSingleton<HonorMgr>.instance == null)
                return false;
            // An empty title name falls back to a string table entry.
            btnLabel.text = TSingleton<HonorMgr>.instance.GetHonorName(Profile_DetailWindow.Instance.curretLists[itemIndex].id) == string.Empty ?
               StrTable.format(StrTable.MAIN_ID.HONOR, 2, 1) : btnLabel.text = TSingleton<HonorMgr>.instance.GetHonorName(Profile_DetailWindow.Instance.curretLists[itemIndex].id);
            // The new mark follows the isNew flag set when the window built its lists.
            newSprite.gameObject.SetActive(Profile_DetailWindow.Instance.curretLists[itemIndex].isNew);
            return true;
        }


        /// <summary>
        /// 初期化確認
        /// </summary>
        protected bool IsValid()
        {
            if (Profile_DetailWindow.Instance == null)
            {
                return false;
            }

            if (btnBase == null)
            {
                return false;
            }

            if (btnLabel == null)
            {
                return false;
            }

            if (newSprite == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// クリック通知
        /// </summary>
        public override void notifyClick(bool click)
        {
            if (click == false)
            {
                return;
            }

            if (!IsValid())
            {
                return;
            }

            // Only the slot now shown changes; the highlight follows on the next Update.
            Profile_DetailWindow.Instance.SelectedHonor(Profile_DetailWindow.Instance.curretLists[itemIndex].id);

            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
        }
        private void Update()
        {
            if (!IsValid())
            {
                return;
            }

            if (Profile_DetailWindow.Instance.curretLists.Count <= itemIndex)
            {
                return;
            }

            if (Profile_DetailWindow.Instance.isSelectHonor(Profile_DetailWindow.Instance.curretLists[itemIndex].id))
            {
                // The sprite is checked first, so the sprite swap and color change happen only
                // when the selection state changes.
                if (btnBase.spriteName == baseSprite00)
                {
                    btnBase.spriteName = baseSprite01;
                    btnLabel.color = onColor;
                }
            }
            else
            {
                if (btnBase.spriteName == baseSprite01)
                {
                    btnBase.spriteName = baseSprite00;
                    btnLabel.color = offColor;
                }
            }
        }
    }
}
