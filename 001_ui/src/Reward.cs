/*
 * Builds display text for a proto.RewardInfo by switching on its REWARD_TYPE and reading the
 * matching CSV data container or string table entry. The two getName overloads work as a chain.
 * The label-aware overload takes the plain name and shortens it until its printed width fits the
 * UILabel's maxWidth. getDescription follows the same switch pattern but covers fewer types. A
 * null info, an unhandled type, a missing container or a missing row gives string.Empty.
 */
using System.Collections.Generic;

public sealed class Reward
{




    public static string getName(proto.RewardInfo _info, UILabel _target)
    {
        string text = getName(_info);
        // Absolute value, so a mirrored (negatively scaled) label still yields a positive width
        // for the comparison with maxWidth.
        float scaleX = UnityEngine.Mathf.Abs(_target.transform.localScale.x);
        UnityEngine.Vector2 printedSize = _target.cachedLabel.CalculatePrintedSize(text, _target.ambiguousWidth, _target.overflowMethod) * scaleX;
        // A maxWidth of 0 turns shortening off, so the name is returned whole however wide it
        // prints.
        if (printedSize.x  > _target.maxWidth && _target.maxWidth != 0)
        {
            // The fixed string-table entry is appended once, before the loop, so it stays at the
            // end while characters are stripped from in front of it.
            text += StrTable.getString(StrTable.MAIN_ID.DECK, 23, 0);
            do
            {
                // Removes the second-to-last character and keeps the final one in place. If the
                // appended entry is one character, name "ABCDE" plus "X" gives "ABCDEX", then
                // "ABCDX", then "ABCX", and so on until the measured width is at or under
                // maxWidth.
                text = text.Remove(text.Length - 2, 1);
                scaleX = UnityEngine.Mathf.Abs(_target.transform.localScale.x);
                printedSize = _target.cachedLabel.CalculatePrintedSize(text, _target.ambiguousWidth, _target.overflowMethod) * scaleX;
            }
            while (printedSize.x> _target.maxWidth);
        }
        return text;
    }


    public static string getName(proto.RewardInfo _info)
    {
        if (_info == null)
        {
            return string.Empty;
        }
        // Card and card-stack share one lookup. Data-backed types fall through to the final
        // string.Empty when their container singleton is absent or has no row for reward_typeid.
        switch ((REWARD_TYPE)_info.type)
        {
            case REWARD_TYPE.CARD:
            case REWARD_TYPE.CARD_STACK:
                if (TSingleton<CardDataContainer>.Instance != null)
                {
                    CardCsvData cardCsvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(_info.reward_typeid);
                    if (cardCsvData != null)
                    {
                        return cardCsvData.name;
                    }
                }
                break;
            case REWARD_TYPE.ITEM:
                if (TSingleton<ItemDataContainer>.Instance != null)
                {
                    ItemCsvData itemCsvData = TSingleton<ItemDataContainer>.Instance.getItemCsvData(_info.reward_typeid);
                    if (itemCsvData != null)
                    {
                        return itemCsvData.name;
                    }
                }
                break;
            case REWARD_TYPE.COIN:
                // Currency types have no per-id data. Each maps to COMMON entry 20 with sub-index
                // 0, 1 or 2, and reward_typeid is not read.
                return StrTable.getString(StrTable.MAIN_ID.COMMON, 20, 0);
            case REWARD_TYPE.FP:
                return StrTable.getString(StrTable.MAIN_ID.COMMON, 20, 1);
            case REWARD_TYPE.GOLD:
                return StrTable.getString(StrTable.MAIN_ID.COMMON, 20, 2);
            case REWARD_TYPE.NAVI_CHARACTER:
                if (TSingleton<NaviDataContainer>.Instance != null)
                {
                    NaviCsvData naviCsvData = TSingleton<NaviDataContainer>.Instance.getNaviCsvData(_info.reward_typeid);
                    if (naviCsvData != null)
                    {
                        return naviCsvData.name;
                    }
                }
                break;
            case REWARD_TYPE.COSTUME:
                if (TSingleton<CostumeContainer>.Instance != null)
                {
                    CostumeCsvData data = TSingleton<CostumeContainer>.Instance.getData(_info.reward_typeid);
                    if (data != null)
                    {
                        return data.name;
                    }
                }
                break;
            case REWARD_TYPE.SPHR:
                if (TSingleton<SphrContainer>.Instance != null)
                {
                    SphrCsvData sphrData = TSingleton<SphrContainer>.Instance.getData(_info.reward_typeid);
                    if (sphrData != null)
                    {
                        return sphrData.name;
                    }
                }
                break;
            case REWARD_TYPE.STAMP:
                if (TSingleton<StampContainer>.Instance != null)
                {
                    StampCsvData stampData = TSingleton<StampContainer>.Instance.getStampData(_info.reward_typeid);
                    if (stampData != null)
                    {
                        return stampData.name;
                    }
                }
                break;
            case REWARD_TYPE.HONOR:
                // HONOR hands the id to HonorMgr and returns its result as is, with no container
                // check in this method.
                return TSingleton<HonorMgr>.Instance.GetRewardHonorName(_info.reward_typeid);
            case REWARD_TYPE.BUDDY:
                if (TSingleton<BuddyDataContainer>.Instance != null)
                {
                    BuddyCsvData buddyCsvData = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(_info.reward_typeid);
                    if (buddyCsvData != null)
                    {
                        return buddyCsvData.name;
                    }
                }
                break;
        }
        // Reached by every type not listed above and by any data lookup that found nothing.
        return string.Empty;
    }


    /// <summary>
    /// CARD, CARD_STACK, NAVI_CHARACTER, COSTUME and BUDDY have no case here, so they return
    /// string.Empty. The fixed texts come from StrTable.format on COMMON entry 30 with sub-indexes
    /// 0 to 4.
    /// </summary>
    public static string getDescription(proto.RewardInfo _info)
    {
        if (_info == null)
        {
            return string.Empty;
        }
        switch ((REWARD_TYPE)_info.type)
        {
            case REWARD_TYPE.ITEM:
                if (TSingleton<ItemDataContainer>.Instance != null)
                {
                    ItemCsvData itemCsvData = TSingleton<ItemDataContainer>.Instance.getItemCsvData(_info.reward_typeid);
                    if (itemCsvData != null)
                    {
                        return itemCsvData.description;
                    }
                }
                break;
            case REWARD_TYPE.COIN:
                return StrTable.format(StrTable.MAIN_ID.COMMON, 30, 0);
            case REWARD_TYPE.FP:
                return StrTable.format(StrTable.MAIN_ID.COMMON, 30, 1);
            case REWARD_TYPE.GOLD:
                return StrTable.format(StrTable.MAIN_ID.COMMON, 30, 2);
            case REWARD_TYPE.STAMP:
                return StrTable.format(StrTable.MAIN_ID.COMMON, 30, 3);
            case REWARD_TYPE.SPHR:
                if (TSingleton<SphrContainer>.Instance != null)
                {
                    SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(_info.reward_typeid);
                    // Resolves in two steps: the sphere row first, then its skill_id to a player
                    // skill row. A missing sphere row short-circuits to null, so no skill lookup
                    // happens.
                    SkillCsvData skillCsvData = (data != null) ? TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(data.skill_id) : null;
                    if (skillCsvData != null && TSingleton<battle.BattlePluginMgr>.Instance != null)
                    {
                        // The battle plugin builds the text from the skill's explan field and row,
                        // with 1 passed as the third argument. Without a plugin manager the case
                        // falls through to string.Empty.
                        return TSingleton<battle.BattlePluginMgr>.Instance.GetSkillInfo2Explan(skillCsvData.explan, skillCsvData, 1);
                    }
                }
                break;
            case REWARD_TYPE.HONOR:
                return StrTable.format(StrTable.MAIN_ID.COMMON, 30, 4);
        }
        return string.Empty;
    }


}
