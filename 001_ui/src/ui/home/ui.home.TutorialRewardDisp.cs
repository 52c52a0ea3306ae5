/*
 * Shows what a finished tutorial grants. Awake starts four async icon loads (item, card, sphere,
 * buddy) and disables each icon's colliders. Only when the last of the four arrives does it set
 * hasIcon and raise OnLoadedIconCallback; all four panels start hidden. SetRewardInfo fills the
 * icons, shows the panel for the reward type and builds its text. It then adds a line for any
 * feature the tutorial unlocks, reusing the reward panel's label or, when there is none, opening
 * the character or menu panel. OnDestroy removes the loaded icons.
 */
using proto;
using System;
using System.Text;
using UnityEngine;

namespace ui.home
{
    public class TutorialRewardDisp : INSMonoBehaviour
    {
        [SerializeField] private GameObject arthurObject;
        [SerializeField] private UITexture arthurTexture;
        [SerializeField] private UILabel arthurRewardLabel;
        [SerializeField] private GameObject itemObject;
        [SerializeField] private Transform itemLink;
        [SerializeField] private UILabel itemRewardLabel;
        [SerializeField] private GameObject cardObject;
        [SerializeField] private Transform cardLink;
        [SerializeField] private UILabel cardRewardLabel;
        [SerializeField] private GameObject menuObject;
        [SerializeField] private UILabel menuRewardLabel;

        /// <summary>
        /// Filled by the async loads in Awake; any may still be null if SetRewardInfo runs before
        /// OnLoadedIconCallback fires.
        /// </summary>
        private ui.common.ItemIcon10_00 itemIcon = null;
        private ui.common.CardIcon20_00 cardIcon = null;
        private ui.common.Sphere20_00 sphrIcon = null;
        private ui.common.BuddyIcon20_00 buddyIcon = null;

        /// <summary>
        /// Starts with an empty delegate so it can be invoked without a null check.
        /// </summary>
        public event Action OnLoadedIconCallback = delegate { };
        private bool has = false;
        /// <summary>
        /// True once all four icons exist; stays false if any load fails or lacks the expected
        /// component.
        /// </summary>
        public bool hasIcon
        {
            get { return has; }
            private set { has = value; }
        }

        /// <summary>
        /// Destroys the icon objects created in Awake and clears the references.
        /// </summary>
        protected override void OnDestroy()
        {
            if (itemIcon != null)
            {
                GameObject.Destroy(itemIcon.gameObject);
                itemIcon = null;
            }

            if (cardIcon != null)
            {
                GameObject.Destroy(cardIcon.gameObject);
                cardIcon = null;
            }

            if (buddyIcon != null)
            {
                GameObject.Destroy(buddyIcon.gameObject);
                buddyIcon = null;
            }

            if (sphrIcon != null)
            {
                GameObject.Destroy(sphrIcon.gameObject);
                sphrIcon = null;
            }

            base.OnDestroy();
        }


        private void Awake()
        {
            // Set before the loads start, so hasIcon cannot read true until all four callbacks
            // have run.
            hasIcon = false;

            // The four loads may finish in any order, so each callback repeats the all-four check,
            // and the one that completes the set fires the event.
            UIMgr.create2DAsync("Item/Item10_00", itemLink, delegate (GameObject a)
            {
                if (a == null)
                {
                    return;
                }

                itemIcon = a.GetComponent<ui.common.ItemIcon10_00>();
                if (itemIcon != null)
                {
                    // Colliders are turned off so the icons only display and do not take clicks.
                    var cols = itemIcon.gameObject.GetComponentsInChildren<Collider>();
                    foreach (var c in cols)
                    {
                        c.enabled = false;
                    }

                    if (itemIcon != null && cardIcon != null && sphrIcon != null && buddyIcon != null)
                    {
                        hasIcon = true;
                        OnLoadedIconCallback();
                    }
                }
            }, this);

            UIMgr.create2DAsync("Card/Card20_00", cardLink, delegate (GameObject a)
            {
                if (a == null)
                {
                    return;
                }
                cardIcon = a.GetComponent<ui.common.CardIcon20_00>();
                if (cardIcon != null)
                {
                    var cols = cardIcon.gameObject.GetComponentsInChildren<Collider>();
                    foreach (var c in cols)
                    {
                        c.enabled = false;
                    }

                    if (itemIcon != null && cardIcon != null && sphrIcon != null && buddyIcon != null)
                    {
                        hasIcon = true;
                        OnLoadedIconCallback();
                    }
                }
            }, this);

            // Sphere and buddy icons share cardLink with the card icon.
            UIMgr.create2DAsync("Sphere/Sphere20_00", cardLink, delegate (GameObject aa)
            {
                if (aa == null)
                {
                    return;
                }
                sphrIcon = aa.GetComponent<ui.common.Sphere20_00>();
                if (sphrIcon != null)
                {
                    var cols = sphrIcon.gameObject.GetComponentsInChildren<Collider>();
                    foreach (var c in cols)
                    {
                        c.enabled = false;
                    }

                    if (itemIcon != null && cardIcon != null && sphrIcon != null && buddyIcon != null)
                    {
                        hasIcon = true;
                        OnLoadedIconCallback();
                    }
                }
            }, this);

            UIMgr.create2DAsync("Buddy/Buddy20_00", cardLink, delegate (GameObject aa)
            {
                if (aa == null)
                {
                    return;
                }
                buddyIcon = aa.GetComponent<ui.common.BuddyIcon20_00>();
                if (buddyIcon != null)
                {
                    var cols = buddyIcon.gameObject.GetComponentsInChildren<Collider>();
                    foreach (var c in cols)
                    {
                        c.enabled = false;
                    }

                    if (itemIcon != null && cardIcon != null && sphrIcon != null && buddyIcon != null)
                    {
                        hasIcon = true;
                        OnLoadedIconCallback();
                    }
                }
            }, this);

            // All panels stay hidden until SetRewardInfo picks one.
            arthurObject.SetActive(false);
            itemObject.SetActive(false);
            cardObject.SetActive(false);
            menuObject.SetActive(false);
        }

        /// <summary>
        /// reward_label ends as the label of whichever panel was opened first, and comment collects
        /// its text. A null reward_info skips straight to the feature check.
        /// </summary>
        public void SetRewardInfo(RewardInfo reward_info, long tutorial_id)
        {
            UILabel reward_label = null;
            var comment = new StringBuilder();
            if (reward_info != null)
            {
                // Fills all four icons from the reward before the switch reads names back from
                // them.
                RewardDispSetter.SetRewardDisp(reward_info, itemIcon, cardIcon, sphrIcon, buddyIcon, true, false);
                // The wire type is a number, cast to REWARD_TYPE to choose the panel.
                var type = (REWARD_TYPE)reward_info.type;
                switch (type)
                {
                    case REWARD_TYPE.CARD:
                    case REWARD_TYPE.CARD_STACK:
                    {
                        cardObject.SetActive(true);
                        // Card names end with a line break while sphere and buddy names do not, so
                        // a feature line after those follows on the same line.
                        comment.AppendLine(cardIcon.Data.name);
                        reward_label = cardRewardLabel;
                    }
                        break;

                    case REWARD_TYPE.SPHR:
                    {
                        // Sphere and buddy rewards reuse the card panel and its label.
                        cardObject.SetActive(true);
                        comment.Append(sphrIcon.data.name);
                        reward_label = cardRewardLabel;
                    }
                        break;

                    case REWARD_TYPE.BUDDY:
                    {
                        cardObject.SetActive(true);
                        comment.Append(buddyIcon.buddyCsvData.name);
                        reward_label = cardRewardLabel;
                    }
                        break;

                    case REWARD_TYPE.ITEM:
                    {
                        itemObject.SetActive(true);
                        comment.Append(itemIcon.data.name);
                        // Name, amount and unit are appended with no separators: a name, then 5,
                        // then the unit string.
                        comment.Append(reward_info.num);
                        comment.AppendLine(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 4));
                        reward_label = itemRewardLabel;
                    }
                        break;

                    // Gold and FP show only the amount and a unit string on the item panel, with
                    // no name.
                    case REWARD_TYPE.GOLD:
                    {
                        itemObject.SetActive(true);
                        comment.Append(reward_info.num);
                        comment.AppendLine(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 2));
                    }
                        reward_label = itemRewardLabel;
                        break;

                    case REWARD_TYPE.FP:
                    {
                        itemObject.SetActive(true);
                        comment.Append(reward_info.num);
                        comment.AppendLine(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 3));
                    }
                        reward_label = itemRewardLabel;
                        break;
                    // Coins use a fixed tutorial prefix in place of a name, then amount and unit.
                    case REWARD_TYPE.COIN:
                    {
                        itemObject.SetActive(true);
                        comment.Append(StrTable.getString(StrTable.MAIN_ID.TUTORIAL, 100, 0));
                        comment.Append(reward_info.num);
                        comment.AppendLine(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 4));
                    }
                        reward_label = itemRewardLabel;
                        break;

                    // Other types open no panel and leave reward_label null, so text is shown only
                    // if a feature line supplies a panel.
                    default:
                        break;
                }
            }

            // item1 says whether the tutorial unlocks a feature, and item2 says which one.
            var tp = QuestUtility.GetFeatureType(tutorial_id);
            if (tp.item1)
            {
                switch (tp.item2)
                {
                    case FEATURE_TYPE.ARTHUR_MERCENARY:
                    case FEATURE_TYPE.ARTHUR_MILLIONAIRE:
                    case FEATURE_TYPE.ARTHUR_THIEF:
                    case FEATURE_TYPE.ARTHUR_SINGER:
                    {
                        // A reward panel already chosen keeps its label and the unlock text is
                        // appended to it; only without one does the character panel open.
                        if (reward_label == null)
                        {
                            arthurObject.SetActive(true);
                            reward_label = arthurRewardLabel;
                        }
                        // The portrait loads even when the character panel stays hidden behind a
                        // reward panel.
                        SetArthurTexture(tp.item2);
                        // The feature type value doubles as the string index for its unlock
                        // message.
                        comment.AppendLine(StrTable.getString(StrTable.MAIN_ID.TUTORIAL, 1, (int)tp.item2));
                    }
                        break;

                    case FEATURE_TYPE.HOME_BANNER:
                    case FEATURE_TYPE.HOME_NOTICE:
                    case FEATURE_TYPE.HOME_PRESENT:
                    case FEATURE_TYPE.HOME_OPTION:

                    case FEATURE_TYPE.STORY_MAIN:
                    case FEATURE_TYPE.STORY_SUB:
                    case FEATURE_TYPE.STORY_COLLECTION:

                    case FEATURE_TYPE.EXPLORE:

                    case FEATURE_TYPE.TEAMBATTLE_SOLO:
                    case FEATURE_TYPE.TEAMBATTLE_MULTI:
                    case FEATURE_TYPE.TEAMBATTLE_EVENT:

                    case FEATURE_TYPE.CARD_DECK:
                    case FEATURE_TYPE.CARD_FUSION:
                    case FEATURE_TYPE.CARD_EVOLUTION:
                    case FEATURE_TYPE.CARD_SELL:

                    case FEATURE_TYPE.GACHA_FRIEND:
                    case FEATURE_TYPE.GACHA_BUY:

                    case FEATURE_TYPE.FRIEND_PROFILE:
                    case FEATURE_TYPE.FRIEND_FRIEND:
                    case FEATURE_TYPE.FRIEND_SEARCH:

                    case FEATURE_TYPE.ITEM:
                    {
                        // Menu unlocks follow the same rule, falling back to the menu panel.
                        if (reward_label == null)
                        {
                            menuObject.SetActive(true);
                            reward_label = menuRewardLabel;
                        }
                        comment.AppendLine(StrTable.getString(StrTable.MAIN_ID.TUTORIAL, 1, (int)tp.item2));
                    }
                        break;
                    default:
                        // 機能解放なしでも有り得るので
                        break;
                }
            }

            // Null when neither a reward nor a listed feature chose a panel; the built text is
            // then dropped.
            if (reward_label != null)
            {
                reward_label.text = comment.ToString();
            }
        }

        /// <summary>
        /// Maps the four character features to numbers 1 to 4 and loads that character's large icon
        /// into arthurTexture asynchronously.
        /// </summary>
        private void SetArthurTexture(FEATURE_TYPE tp)
        {
            // -1 marks any other feature, for which nothing is loaded.
            int arthurNo = -1;
            switch (tp)
            {
                case FEATURE_TYPE.ARTHUR_MERCENARY:
                {
                    arthurNo = 1;
                }
                break;

                case FEATURE_TYPE.ARTHUR_MILLIONAIRE:
                {
                    arthurNo = 2;
                }
                break;

                case FEATURE_TYPE.ARTHUR_THIEF:
                {
                    arthurNo = 3;
                }
                break;
                case FEATURE_TYPE.ARTHUR_SINGER:
                {
                    arthurNo = 4;
                }
                break;

            }
            if (arthurNo != -1)
            {
                // The texture is assigned whenever the load completes, which may be after
                // SetRewardInfo returns.
                TextureMgr.loadCharIconAsync(81, IDTableCharacter.INDEXES.ICON_L, arthurNo, TextureMgr.TEXTURE_TYPE.HENSHIN01, -1, delegate (Texture2D tex)
                {
                    arthurTexture.mainTexture = tex;
                }, this);
            }
        }
    }
}
