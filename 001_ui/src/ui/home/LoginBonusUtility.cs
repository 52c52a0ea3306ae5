/*
 * Shows one login bonus reward by choosing between the item icon and the card icon from the reward
 * type, and hides the other one. Cards are set from the reward ID alone, and items from their ID
 * with a count. Gold, FP and coin use fixed picture IDs with a count. A reward type without a case
 * leaves both icons untouched.
 */
using proto;
using UnityEngine;

namespace ui.home
{
    public static class LoginBonusUtility
    {
        /// <summary>
        /// Fixed picture IDs passed to setImageFromPictID for gold, FP and coin rewards.
        /// </summary>
        private static readonly int IVT_GOLD = 10030;
        private static readonly int IVT_STONE = 10020;
        private static readonly int IVT_COIN = 10050;

        public static void SetLoginBonusReward(RewardInfo info,
                                               ui.common.ItemIcon10_00 itemIcon,
                                               ui.common.CardIcon20_00 cardIcon)
        {
            switch ((REWARD_TYPE)info.type)
            {
                case REWARD_TYPE.CARD:
                    itemIcon.gameObject.SetActive(false);
                    cardIcon.gameObject.SetActive(true);
                    cardIcon.setDataFromID(info.reward_typeid);
                    break;
                case REWARD_TYPE.GOLD:
                    itemIcon.gameObject.SetActive(true);
                    cardIcon.gameObject.SetActive(false);
                    itemIcon.setImageFromPictID(IVT_GOLD);
                    itemIcon.setNum(info.num);
                    break;
                case REWARD_TYPE.ITEM:
                    itemIcon.gameObject.SetActive(true);
                    cardIcon.gameObject.SetActive(false);
                    itemIcon.setDataFromID(info.reward_typeid);
                    itemIcon.setNum(info.num);
                    break;
                case REWARD_TYPE.FP:
                    itemIcon.gameObject.SetActive(true);
                    cardIcon.gameObject.SetActive(false);
                    itemIcon.setImageFromPictID(IVT_STONE);
                    itemIcon.setNum(info.num);
                    break;
                case REWARD_TYPE.COIN:
                    itemIcon.gameObject.SetActive(true);
                    cardIcon.gameObject.SetActive(false);
                    itemIcon.setImageFromPictID(IVT_COIN);
                    itemIcon.setNum(info.num);
                    break;
                case REWARD_TYPE.NAVI_CHARACTER:
                    itemIcon.gameObject.SetActive(true);
                    cardIcon.gameObject.SetActive(false);
                    // The picture ID is 3 followed by the reward ID padded to four digits, so 25
                    // gives "30025" and thus 30025. An ID of five or more digits is kept whole, so
                    // 12345 gives 312345. No count is shown.
                    itemIcon.setImageFromPictID(int.Parse(string.Format("3{0:d4}", info.reward_typeid)));
                    itemIcon.setNumVisible(false);
                    break;
            }
        }
    }
}
