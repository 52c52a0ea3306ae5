/*
 * Fills one row of a gacha odds list from a lineup that every row shares through a static
 * property. updateItem reads the prize at the row's index and switches on its reward type. Card,
 * sphere and buddy prizes go to their own setters, and any other type clears the unit fields. Each
 * setter looks the prize up in its master data container, then calls the small set and enable
 * helpers that write the row's labels and sprites or switch them off. Every path ends by printing
 * the odds as a percentage with five decimals.
 */
using UnityEngine;
using proto;
using ui.common;

public class GachaUnitRatioListItem : DynamicListItem
{

    [SerializeField]
    private UISprite m_element_icon;
    [SerializeField]
    private UISprite m_job_icon;
    [SerializeField]
    private UILabel m_rarity_lbl;
    [SerializeField]
    private UILabel m_unit_name;
    [SerializeField]
    private UISprite m_get_icon;
    [SerializeField]
    private UILabel m_fame_lbl;
    [SerializeField]
    private GameObject m_fame_icon;
    [SerializeField]
    private UILabel m_love_lbl;
    [SerializeField]
    private UILabel m_ratio_lbl;

    /// <summary>
    /// Static, so a single assignment feeds every row instance; it must be set before rows update,
    /// or updateItem returns false.
    /// </summary>
    static private GachaLineupOddsInfo m_lineup_odds_info;
    static public GachaLineupOddsInfo lineup_odds_info
    {
        set { m_lineup_odds_info = value; }
        get { return m_lineup_odds_info; }
    }

	protected override bool updateItem()
	{
	    if (m_lineup_odds_info == null) return false;
	    // An index at or past the end of prize_list makes the row report failure instead of
	    // throwing.
	    if (m_lineup_odds_info.prize_list.Length <= index) return false;

	    GachaPrizeOddsInfo prize_odds_info = m_lineup_odds_info.prize_list[index];
        RewardInfo reward_info = prize_odds_info.prize;
        switch ((REWARD_TYPE)reward_info.type)
        {
            case REWARD_TYPE.CARD_STACK:// カード.
            case REWARD_TYPE.CARD:
                // Both card reward types share one setter, which takes the card id from
                // reward_typeid.
                setCardOddsInfo(prize_odds_info);
                break;

            case REWARD_TYPE.SPHR:      // スフィア.
                setSphrOddsInfo(prize_odds_info);
                break;

            case REWARD_TYPE.BUDDY:     // バディー
                setBuddyOddsInfo(prize_odds_info);
                break;

            // Items clear the row's unit fields and show only the odds.
            default:                    // アイテム.
                setUnitName(string.Empty);
                m_element_icon.spriteName = string.Empty;
                setJobIconEnable(false);
                m_rarity_lbl.text = string.Empty;
                setGetIcon(false);
                setFameEnable(false);
                setLoveEnable(false);
                setRatioValue(prize_odds_info.odds / 100000f);
                break;
        }
        return true;
    }

    private void setCardOddsInfo(GachaPrizeOddsInfo odds_info)
    {
        RewardInfo reward_info = odds_info.prize;
        CardCsvData csv = TSingleton<CardDataContainer>.Instance.getCardCsvData(reward_info.reward_typeid);
        // With no card data, none of the setters below run, so the row keeps whatever an earlier
        // update wrote into it.
        if (csv == null) return;

        setUnitName(csv.name);
        setCardEmblemIcon(csv.skill_id.normal_skillid);
        setJobIcon(csv.GetArthurType()); 
        setCardRarityLbl(csv.rarity);
        // The get icon is shown for every is_new value other than 1.
        setGetIcon(odds_info.is_new != 1);
        // Only cards show fame and love; the sphere, buddy and item paths hide both.
        setFameValue(reward_info.card_fame);
        setLoveValue(reward_info.card_love);
        setRatioValue(odds_info.odds / 100000f);
    }

    private void setSphrOddsInfo(GachaPrizeOddsInfo odds_info)
    {
        RewardInfo reward_info = odds_info.prize;
        SphrCsvData csv = TSingleton<SphrContainer>.Instance.getData(reward_info.reward_typeid);
        setUnitName(csv.name);
        setSphrEmblemIcon(csv.skill_id);
        // Sphere and buddy rows hide the job icon, fame and love, keeping only name, emblem,
        // rarity, get icon and odds.
        setJobIconEnable(false);
        setSphrRarityLbl(csv.rarity);
        setGetIcon(odds_info.is_new != 1);
        setFameEnable(false);
        setLoveEnable(false);
        setRatioValue(odds_info.odds / 100000f);
    }

    private void setBuddyOddsInfo(GachaPrizeOddsInfo odds_info)
    {
        RewardInfo reward_info = odds_info.prize;
        BuddyCsvData csv = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(reward_info.reward_typeid);

        setUnitName(csv.name);
        setBuddyEmblemIcon(csv);
        setJobIconEnable(false);
        setBuddyRarityLbl(csv.rarity);
        setGetIcon(odds_info.is_new != 1);
        setFameEnable(false);
        setLoveEnable(false);
        setRatioValue(odds_info.odds / 100000f);
    }

    private void setUnitName(string name)
    {
        m_unit_name.text = name;
    }

    private void setCardEmblemIcon(int skill_id)
    {
        // The card emblem comes from the attribute of the card's normal skill; a missing skill
        // leaves the previous sprite in place.
        SkillCsvData skill_csv = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(skill_id);
        if (skill_csv == null) return;
        m_element_icon.spriteName = TextureMgr.getEmblemIconName(skill_csv.attr, 20);
    }

    private void setSphrEmblemIcon(int skill_id)
    {
        // Same lookup as for cards, but the sprite name comes from the sphere-specific emblem
        // helper.
        SkillCsvData skill_csv = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(skill_id);
        if (skill_csv == null) return;
        m_element_icon.spriteName = TextureMgr.getSphrEmblemIconName(skill_csv.attr);
    }

    private void setBuddyEmblemIcon(BuddyCsvData csv)
    {
        if (csv == null) return;
        // Every buddy gets the same fixed emblem sprite; a null csv leaves the previous sprite.
        m_element_icon.spriteName = "Buddy_Emblem_01";
    }

    private void setJobIcon(ARTHUR_TYPE type)
    {
        // Enabling here lets the job icon show again on a row whose earlier update hid it.
        setJobIconEnable(true);
        m_job_icon.spriteName = TextureMgr.getSkillArthurIconName(type, 20);
    }

    private void setJobIconEnable(bool enable)
    {
        m_job_icon.enabled = enable;
    }

    private void setCardRarityLbl(int rarity)
    {
        // Rarity 0 is displayed as 1: rarity 0 and rarity 1 both pass 1, and rarity 4 passes 4.
        m_rarity_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 130, rarity == 0 ? 1 : rarity);
    }

    private void setSphrRarityLbl(int rarity)
    {
        // RARE maps to 2, MILLIONRARE to 3, and every other value, including unknown ones, to 1.
        switch ((RARITY)rarity)
        {
            case RARITY.RARE: // レア
                m_rarity_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 140, 2);
                break;
            case RARITY.MILLIONRARE:    // ミリオンレア
                m_rarity_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 140, 3);
                break;
            default: // 並
                m_rarity_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 140, 1);
                break;
        }
    }
    private void setBuddyRarityLbl(int rarity)
    {
        m_rarity_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 150, 1);
    }

    private void setGetIcon(bool visible)
    {
        // Toggles the whole GameObject, whereas the love label only disables its component.
        m_get_icon.gameObject.SetActive(visible);
    }

    private void setFameValue(int fame)
    {
        setFameEnable(true);
        m_fame_lbl.text = fame.ToString();
    }

    private void setFameEnable(bool enable)
    {
        m_fame_lbl.enabled = enable;
        m_fame_icon.SetActive(enable);
    }

    private void setLoveValue(int love)
    {
        setLoveEnable(true);
        // Love is shown with a percent sign, so 25 becomes "25%".
        m_love_lbl.text = love.ToString() + "%";
    }

    private void setLoveEnable(bool enable)
    {
        m_love_lbl.enabled = enable;
    }
    
    private void setRatioValue(float ratio)
    {
        // Callers pass odds divided by 100000; with the "f5" format, odds 12345 print as
        // "0.12345%" and odds 500 as "0.00500%".
        m_ratio_lbl.text = ratio.ToString("f5") + "%";
    }

}
