/*
 * Extension that builds a "CV:<voicer>" label for a lineup entry with exactly one card, card-stack
 * or buddy reward. It returns null when the reward array is missing or does not hold exactly one
 * item. It returns an empty string when the data is missing, the voicer is empty or "-", or the
 * type is any other.
 */
using UnityEngine;

internal static class TradeShopLineupInfo2Ex
{
    public static string GetCV(this proto.TradeShopLineupInfo2 self)
    {
        if (self.reward == null)
        {
            return null;
        }

        if (self.reward.Length != 1)
        {
            return null;
        }

        var cv = string.Empty;
        var reward = self.reward[0];
        switch ((REWARD_TYPE)reward.type)
        {
            case REWARD_TYPE.CARD:
            case REWARD_TYPE.CARD_STACK:
                {
                    var card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(reward.reward_typeid);
                    if (card_data == null)
                    {
                        break;
                    }

                    if (string.IsNullOrEmpty(card_data.voicer))
                    {
                        break;
                    }

                    // "-" is treated the same as having no voicer.
                    if (card_data.voicer == "-")
                    {
                        break;
                    }

                    cv = card_data.voicer;
                }
                break;

            case REWARD_TYPE.BUDDY:
                {
                    var buddy_data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(reward.reward_typeid);
                    if (buddy_data == null)
                    {
                        break;
                    }

                    if (string.IsNullOrEmpty(buddy_data.voicer))
                    {
                        break;
                    }

                    if (buddy_data.voicer == "-")
                    {
                        break;
                    }

                    cv = buddy_data.voicer;
                }
                break;
        }

        // Example: a voicer of "A" yields "CV:A".
        return !string.IsNullOrEmpty(cv) ? string.Format("CV:{0}", cv) : string.Empty;
    }

}
