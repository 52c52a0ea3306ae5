/*
 * Loads buddy card rows from a CSV into a table keyed by integer id and answers lookups over it:
 * by single id, by id array, by protocol buddy or card arrays, and by every card that shares a
 * same_cardid. prevLoadCsvData registers the file path, and rows then reach onCsvParser through
 * CSV.parserFast. ParseSkills reads a fixed block of burst skill columns for each row. GetSkill,
 * GetSkills, GetMissingLimit and GetMissingLimitCount all walk the same evo_id chain: when a
 * slot's skill id is 0, they follow later evolution cards to find that skill or to count how many
 * steps away it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BuddyDataContainer : DataContainerBase<BuddyDataContainer, int, BuddyCsvData>
{
    static readonly string BUDDY_CSV_FILE_PATH = "Container/buddy/buddy.csv";

    /// <summary>
    /// Returns null for an unknown id rather than throwing.
    /// </summary>
    public BuddyCsvData getBuddyCsvData(int _id)
    {
        if (m_datacontainer.ContainsKey(_id))
        {
            return m_datacontainer[_id];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// The result has one element per input id, in the same order, with null where an id is
    /// unknown; a null array gives an empty result.
    /// </summary>
    public BuddyCsvData[] getBuddyCsvDataArray(int[] _ids)
    {
        List<BuddyCsvData> result = new List<BuddyCsvData>();
        if (_ids != null)
        {
            for (int i = 0; i < _ids.Length; ++i)
            {
                result.Add(getBuddyCsvData(_ids[i]));
            }
        }
        return result.ToArray();
    }
    /// <summary>
    /// Null entries become id -1, which yields a null slot unless the table holds key -1, so the
    /// result length always equals the input length.
    /// </summary>
    public BuddyCsvData[] getBuddyCsvDataArray(proto.BuddyInfo[] _buddys)
    {
        List<int> ids = new List<int>();
        if (_buddys != null)
        {
            for (int i = 0; i < _buddys.Length; ++i)
            {
                ids.Add(_buddys[i] != null ? _buddys[i].buddyid : -1);
            }
        }
        return getBuddyCsvDataArray(ids.ToArray());
    }
    /// <summary>
    /// Works like the BuddyInfo overload but reads cardid.
    /// </summary>
    public BuddyCsvData[] getBuddyCsvDataArray(proto.PartnerCardInfo[] _cards)
    {
        List<int> ids = new List<int>();
        if (_cards != null)
        {
            for (int i = 0; i < _cards.Length; ++i)
            {
                ids.Add(_cards[i] != null ? _cards[i].cardid : -1);
            }
        }
        return getBuddyCsvDataArray(ids.ToArray());
    }
    //_idをSameをキーにして配列化
    public BuddyCsvData[] getBuddyCsvDataArray(int _id)
    {
        // Returns null when _id is unknown; otherwise the result includes the base card itself,
        // since it shares its own same_cardid.
        var base_card = getBuddyCsvData(_id);
        if (base_card == null)
        {
            return null;
        }

        return m_datacontainer.Where(pair => pair.Value.same_cardid == base_card.same_cardid).Select(pair => pair.Value).ToArray();
    }

    /// <summary>
    /// Every row whose skill block is blank holds this same array instance; GetSkills copies skills
    /// into a new array before returning them.
    /// </summary>
    static readonly BuddyCsvData.SKILL[] EmptySkills = new BuddyCsvData.SKILL[Const.BURST_SKILL_MAX];
    /// <summary>
    /// Width of the skill column block: six cells per slot, matching the six pops in ParseSkills'
    /// loop.
    /// </summary>
    static readonly int num = 6 * Const.BURST_SKILL_MAX;

    /// <summary>
    /// Each slot is read in the order skillid, call_skillid, release_lv, genre, gauge_cost,
    /// charge_turn, and blank cells take the given defaults.
    /// </summary>
    static BuddyCsvData.SKILL[] ParseSkills(CSV _csv)
    {
        // If the next 6 * BURST_SKILL_MAX cells are all blank, the whole 6 * BURST_SKILL_MAX column
        // block is skipped, so the columns after it stay aligned.
        if (CheckEmpty(_csv, num))
        {
            _csv.skip(num);
            return EmptySkills;
        }
        else
        {
            var skills = new BuddyCsvData.SKILL[Const.BURST_SKILL_MAX];
            for (int i = 0; i != skills.Length; ++i)
            {
                skills[i].skillid = _csv.popInt(0);
                skills[i].call_skillid = _csv.popInt(0);
                skills[i].release_lv = _csv.popInt(0);
                skills[i].genre = _csv.popEnum(BURST_SKILL_GENRE.NONE);
                skills[i].gauge_cost = _csv.popInt(0);
                skills[i].charge_turn = _csv.popInt(0);
            }
            return skills;
        }
    }
    static bool CheckEmpty(CSV _csv, int _length)
    {
        // Looks ahead from the current read position without consuming any cell; the end is
        // clamped to the row's cell count, so a row that ends early is checked only up to its last
        // cell and can still count as blank.
        _length = Math.Min(_csv.param_pos + _length, _csv.getParamCount());
        for (int i = _csv.param_pos; i < _length; ++i)
        {
            if (!string.IsNullOrEmpty(_csv.getParam(i))) return false;
        }
        return true;
    }
    /// <summary>
    /// Starts from a copy of the card's own skills, so the stored array is left unchanged, then
    /// fills each empty slot from the evolution chain the same way GetSkill does.
    /// </summary>
    public BuddyCsvData.SKILL[] GetSkills(BuddyCsvData _base_card)
    {
        var skills = new BuddyCsvData.SKILL[Const.BURST_SKILL_MAX];
        Array.Copy(_base_card.skill_id.skills, skills, Const.BURST_SKILL_MAX);

        for (var slot = 0; slot != _base_card.skill_id.skills.Length;  ++slot)
        {
            if (_base_card.evo_id != 0 && _base_card.skill_id.skills[slot].skillid == 0)
            {
                var evo_card = getBuddyCsvData(_base_card.evo_id);
                // The walk is bounded by BUDDY_EVOLUTION_COUNT_MAX - limit_count steps; if no card
                // in reach has the slot filled, the slot keeps the base card's empty entry.
                for (var limit_break = _base_card.limit_count; limit_break < Const.BUDDY_EVOLUTION_COUNT_MAX; ++limit_break)
                {
                    if (evo_card.evo_id != 0 && evo_card.skill_id.skills[slot].skillid == 0)
                    {
                        evo_card = getBuddyCsvData(evo_card.evo_id);
                    }
                    else
                    {
                        skills[slot] = evo_card.skill_id.skills[slot];
                    }
                }
            }
        }

        return skills;
    }

    public BuddyCsvData.SKILL GetSkill(BuddyCsvData _base_card, int _slot)
    {
        var skill = _base_card.skill_id.skills[_slot];

        if (_base_card.evo_id != 0 && _base_card.skill_id.skills[_slot].skillid == 0)
        {
            var evo_card = getBuddyCsvData(_base_card.evo_id);
            // Example: limit_count 0, base slot empty, evo card A also empty with evo_id B, and B
            // filled. The first pass moves to B, the second copies B's skill, and later passes
            // copy the same skill again, so B's skill is returned.
            for (var limit_break = _base_card.limit_count; limit_break < Const.BUDDY_EVOLUTION_COUNT_MAX; ++limit_break)
            {
                if (evo_card.evo_id != 0 && evo_card.skill_id.skills[_slot].skillid == 0)
                {
                    evo_card = getBuddyCsvData(evo_card.evo_id);
                }
                else
                {
                    skill = evo_card.skill_id.skills[_slot];
                }
            }
        }

        return skill;
    }

    public string GetMissingLimit(BuddyCsvData _base_card, int _slot)
    {
        // An empty string means the slot needs no evolution, either because there is no evo_id or
        // because the skill is already set.
        if( _base_card.evo_id == 0 || _base_card.skill_id.skills[ _slot ].skillid != 0 ) {
            return string.Empty;
        }
        
        // One mark, plus one per limit_count already reached, plus one per further evolution hop.
        // Example: with limit_count 1 and the first evo card holding the skill, "+" becomes "++"
        // and the second loop returns it at once.
        string mark_str = "+";
        for( int j = 0; j < _base_card.limit_count; j++ ) {
            mark_str += "+";
        }
        
        BuddyCsvData evo_card = this.getBuddyCsvData( _base_card.evo_id );
        for( int i = _base_card.limit_count; i < Const.BUDDY_EVOLUTION_COUNT_MAX; i++ ) {
            if( evo_card.evo_id != 0 && evo_card.skill_id.skills[ _slot ].skillid == 0 ) {
                evo_card = this.getBuddyCsvData( evo_card.evo_id );
                mark_str += "+";
                continue;
            }
            return mark_str;
        }
        // Reached when the chain stays empty for every remaining step; this fixed result does not
        // depend on the marks built so far.
        return "++++";
    }

    
    /// <summary>
    /// Returns the length that GetMissingLimit's string would have: 0 in the empty case, and 4 when
    /// the chain runs out.
    /// </summary>
    public int GetMissingLimitCount( BuddyCsvData _base_card, int _slot )
    {
        if( _base_card.evo_id == 0 || _base_card.skill_id.skills[ _slot ].skillid != 0 ) return 0;
        
        int ret = 1;
        for( int j = 0; j < _base_card.limit_count; j++ ) {
            ret++;
        }
        
        BuddyCsvData evo_card = this.getBuddyCsvData( _base_card.evo_id );
        for( int i = _base_card.limit_count; i < Const.BUDDY_EVOLUTION_COUNT_MAX; i++ ) {
            if( evo_card.evo_id != 0 && evo_card.skill_id.skills[ _slot ].skillid == 0 ) {
                evo_card = this.getBuddyCsvData( evo_card.evo_id );
                ret++;
                continue;
            }
            return ret;
        }
        return 4;
    }
    


    /** CSV読み込み前の処理 */
    protected override void prevLoadCsvData()
    {
        this.prevLoadCsvData(BuddyDataContainer.BUDDY_CSV_FILE_PATH, null);
        return;
    }

    /** CSVデータ読み込み */
    protected override bool loadCsvData(string _data, string _name)
    {
        // Rows are handed one at a time to onCsvParser, and the result is true even when no row is
        // read.
        CSV.parserFast(_data, onCsvParser, ',');
        return true;
    }
    protected void onCsvParser(CSV _csv)
    {
        string id_str = _csv.popString(string.Empty);
        // Blank first cells and ids starting with '#' are skipped as comment rows; the
        // short-circuit keeps id_str[0] from running on an empty string.
        if (id_str.CompareTo(string.Empty) == 0 || id_str[0] == '#')
        {
            return;
        }

        BuddyCsvData data = new BuddyCsvData();

        int id = Global.parseInt(id_str);
        data.id = id;
        // The column order below must match the CSV exactly, because each pop advances one cell
        // and ParseSkills consumes its whole block even when it is blank.
        data.same_cardid = _csv.popInt(0);
        data.name = _csv.popString(string.Empty);
        data.rarity = _csv.popEnum2Int<RARITY>(0);
        data.limit_count = _csv.popInt(0);
        data.lv_max = _csv.popInt(0);
        data.skill_id.passive_skillid = _csv.popInt(0);
        data.skill_id.skills = ParseSkills(_csv);
        data.pict_id.normal = _csv.popInt(0);
        data.exp_table_id = _csv.popInt(0);
        data.sell = _csv.popInt(0);
        data.evo_id = _csv.popInt(0);
        data.overlimit_item = _csv.popInt(0);
        data.overlimit_item_num = _csv.popInt(0);
        data.flavor_text = _csv.popString(string.Empty);
        data.author = _csv.popString(string.Empty);
        data.voicer = _csv.popString(string.Empty);
        
        // Reads one cell per element of voices, so the array's preset length decides how many
        // voice columns are read.
        for (int i = 0; i < data.voices.Length; i++)
        {
            data.voices[i] = _csv.popInt(0);
        }

        m_datacontainer.Add(id, data);

        return;
    }
}
