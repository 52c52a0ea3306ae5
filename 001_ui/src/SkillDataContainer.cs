/*
 * Loads skill and skill-role tables from CSV and turns them into SkillCsvData and SkillRoleCsvData
 * records on demand. During loading, the role-parameter rule file is parsed at once, while the
 * skill and role files are only split into per-id lists of row strings. The first getSkillCsvData
 * or getSkillRoleCsvData call for an id parses those rows, stores the result and drops the
 * strings. Rows sharing an id become numbered sets (extends or roles), and the first row also
 * fills the common columns. Role parsing reads the rule table to decode each parameter cell, while
 * enemy lookups check separately parsed extension tables before the shared ones.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// スキル情報
/// </summary>
public class SkillDataContainer : DataContainerBase<SkillDataContainer, int, SkillCsvData>
{
    /// <summary>
    /// Rule table keyed by SKILL_ROLE; it decides how each role parameter cell is decoded, so
    /// prevLoadCsvData requests it first.
    /// </summary>
    private static readonly string SKILL_ROLE_PARAM_RULE_DATA_CSV_FILE_PATH = "Container/skill/skill_role_param_rule.csv";

    /// <summary>
    /// Each group of four skill files and four role files is handled by one branch of loadCsvData,
    /// which compares the path against these constants.
    /// </summary>
    private static readonly string PLAYER_SKILL_DATA_CSV_FILE_PATH = "Container/skill/skill_player.csv";
    private static readonly string PLAYER_SKILL_ROLE_DATA_CSV_FILE_PATH = "Container/skill/skill_role_player.csv";

    private static readonly string SUPPORT_SKILL_DATA_CSV_FILE_PATH = "Container/skill/support_skill.csv";
    private static readonly string SUPPORT_SKILL_ROLE_DATA_CSV_FILE_PATH = "Container/skill/support_skill_role.csv";

    private static readonly string BURST_SKILL_DATA_CSV_FILE_PATH = "Container/skill/burst_skill.csv";
    private static readonly string BURST_SKILL_ROLE_DATA_CSV_FILE_PATH = "Container/skill/burst_skill_role.csv";

    private static readonly string ENEMY_SKILL_DATA_CSV_FILE_PATH = "Container/skill/skill_enemy.csv";
    private static readonly string ENEMY_SKILL_ROLE_DATA_CSV_FILE_PATH = "Container/skill/skill_role_enemy.csv";

    public SkillDataContainer()
    {
    }

    // ロールパラメータ設定ルールデータコンテナ
    private SortedList<SKILL_ROLE, SkillRoleParamRuleCsvData> m_roleparamrule_datacontainer = new SortedList<SKILL_ROLE, SkillRoleParamRuleCsvData>();

    // 通常スキルロールデータコンテナ
    private SortedList<int, SkillRoleCsvData> m_role_datacontainer = new SortedList<int, SkillRoleCsvData>();

    // 敵のスキル拡張データ
    private SortedList<int, SkillCsvData> extensionSkillCsvData = new SortedList<int, SkillCsvData>();
    /// <summary>
    /// Filled eagerly by SetExtensionSkillCsvRollData; getEnemySkillRoleCsvData consults it before
    /// m_role_datacontainer.
    /// </summary>
    private SortedList<int, SkillRoleCsvData> extensionSkillRoleCsvData = new SortedList<int, SkillRoleCsvData>();

    /// <summary>
    /// Pending skill rows: each id maps to the strings kept from every row bearing that id, across
    /// all four skill files, in load order. ParseSkillString consumes and removes an entry on the
    /// first lookup, so the rows for an id are parsed at most once.
    /// </summary>
    private Dictionary<int, List<string>> skillString = new Dictionary<int, List<string>>();
    /// <summary>
    /// Pending role rows, keyed by role id and filled and consumed the same way as skillString.
    /// </summary>
    private Dictionary<int, List<string>> roleString = new Dictionary<int, List<string>>();

    /// <summary>
    /// Drops pending strings as well as parsed records, so a lookup after clear cannot rebuild data
    /// from rows of an earlier load; base.clear runs last.
    /// </summary>
    public override void clear()
    {
        ClearExtentionSkillCsvData();
        m_roleparamrule_datacontainer.Clear();
        m_role_datacontainer.Clear();
        roleString.Clear();
        skillString.Clear();
        base.clear();
    }

    /// <summary>
    /// Parses any pending rows for the id into m_datacontainer before the lookup. Returns null when
    /// the id was never loaded, is zero or below, or was never added.
    /// </summary>
    public SkillCsvData getSkillCsvData(int skill_id)
    {
        ParseSkillString(skill_id);

        SkillCsvData cDat;
        if (m_datacontainer.TryGetValue(skill_id, out cDat))
        {
            return cDat;
        }
        return null;
    }

    /// <summary>
    /// Player ids share the one table used by all skill files, so this is the same lookup.
    /// </summary>
    public SkillCsvData getPlayerSkillCsvData(int skill_id)
    {
        return getSkillCsvData(skill_id);
    }

    /// <summary>
    /// Extension data wins over the shared table for the same id; with no extension loaded this
    /// behaves exactly like getSkillCsvData.
    /// </summary>
    public SkillCsvData getEnemySkillCsvData(int skill_id)
    {
        SkillCsvData data = getEnemySkillExtensionData(skill_id);
        return data != null ? data : getSkillCsvData(skill_id);
    }

    /// <summary>
    /// Rules are parsed in full during loading, so unlike the other getters there is nothing
    /// pending to parse; null when the role has no row.
    /// </summary>
    public SkillRoleParamRuleCsvData getSkillRoleParamRuleCsvData(SKILL_ROLE skill_role)
    {
        SkillRoleParamRuleCsvData cDat;
        if (m_roleparamrule_datacontainer.TryGetValue(skill_role, out cDat))
        {
            return cDat;
        }

        return null;
    }

    /// <summary>
    /// Like getSkillCsvData, it parses pending role rows first; that parsing depends on the rule
    /// table already being filled.
    /// </summary>
    public SkillRoleCsvData getSkillRoleCsvData(int role_id)
    {
        ParseRoleString(role_id);

        SkillRoleCsvData cDat;
        if (m_role_datacontainer.TryGetValue(role_id, out cDat))
        {
            return cDat;
        }

        return null;
    }

    public SkillRoleCsvData getPlayerSkillRoleCsvData(int role_id)
    {
        return getSkillRoleCsvData(role_id);
    }

    public SkillRoleCsvData getEnemySkillRoleCsvData(int role_id)
    {
        SkillRoleCsvData data = getEnemySkillRoleExtensionData(role_id);
        return data != null ? data : getSkillRoleCsvData(role_id);
    }

    /// <summary>
    /// Extension getters read only the extension tables, never the shared tables or the pending
    /// strings.
    /// </summary>
    public SkillCsvData getEnemySkillExtensionData(int skill_id)
    {
        SkillCsvData cDat;
        if (extensionSkillCsvData.TryGetValue(skill_id, out cDat))
        {
            return cDat;
        }

        return null;
    }
    public SkillRoleCsvData getEnemySkillRoleExtensionData(int role_id)
    {
        SkillRoleCsvData cDat;
        if (extensionSkillRoleCsvData.TryGetValue(role_id, out cDat))
        {
            return cDat;
        }

        return null;
    }

    /// <summary>
    /// Replaces the extension table rather than merging into it: the table is emptied, then the
    /// whole string is parsed at once, with onCsvParser reading the id from each row. Rows
    /// repeating an id add extra sets, as in the main table.
    /// </summary>
    public void SetExtensionSkillCsvData(string str)
    {
        extensionSkillCsvData.Clear();

        CSV.parser(str, (CSV csv) =>
        {
            onCsvParser(csv, extensionSkillCsvData);
        });
    }

    /// <summary>
    /// Same replacement rule for role extensions; ParseRole looks up the rule table for every row,
    /// so rules must already be loaded.
    /// </summary>
    public void SetExtensionSkillCsvRollData(string str)
    {
        extensionSkillRoleCsvData.Clear();

        CSV.parser(str, (CSV csv) =>
        {
            onRoleCsvParser(csv, extensionSkillRoleCsvData);
        });
    }

    /// <summary>
    /// Also called from clear, so both extension tables are emptied together.
    /// </summary>
    public void ClearExtentionSkillCsvData()
    {
        extensionSkillCsvData.Clear();
        extensionSkillRoleCsvData.Clear();
    }

    // CSVデータ読み込み.
    private void onCsvParser(CSV csv, IDictionary<int, SkillCsvData> data)
    {
        // Empty ids and ids starting with '#' mark blank or comment rows and are skipped without
        // reading further columns.
        string id_str = csv.popString();
        if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
        {
            onCsvParserWithId(csv, Global.parseInt(id_str), data);
        }
    }

    // CSVデータ読み込み.
    private void onCsvParserWithId(CSV csv, int skill_id, IDictionary<int, SkillCsvData> data)
    {
        // Ids of zero or below are ignored, so they never reach data and later lookups for them
        // return null.
        if( skill_id <= 0 )
        {
            // マジックナンバー
            return;
        }

        SkillCsvData cDat;
        // The first row for an id builds the record: the common columns, then set 0 of extends.
        // Later rows reuse this record.
        if (!data.TryGetValue(skill_id, out cDat))
        {
            cDat = new SkillCsvData();

            // 共通データ
            cDat.id = skill_id;
            cDat.set_cnt = 0;
            cDat.name = csv.popString();
            cDat.sub_name = csv.popString();
            cDat.explan = csv.popString();
            cDat.skill_info_param_no = csv.popInt(-1);
            // The base is not stored on the record itself; it is handed to ParseExtend and kept
            // per set as skill_value_role_no.
            int skill_info_param_base = csv.popInt(0);
            cDat.skill_info_param_multi_num = csv.popFloat(1.0f);
            cDat.skill_info_param_show_type = csv.popEnum<SKILL_INFO_PARAM_SHOW_TYPE>(SKILL_INFO_PARAM_SHOW_TYPE.NULL);
            cDat.voice_no = csv.popInt(0);
            cDat.type = csv.popEnum<SKILL_TYPE>(SKILL_TYPE.NORMAL);
            cDat.kind = csv.popEnum<SKILL_KIND>(SKILL_KIND.NULL);
            cDat.attr = csv.popEnum<ATTR>(ATTR.NULL);
            cDat.job_type = csv.popEnum<JOB_TYPE>(JOB_TYPE.NULL);
            cDat.physics_type = csv.popEnum<SKILL_PHYSICS_TYPE>(SKILL_PHYSICS_TYPE.PHYSICS);
            cDat.cost = csv.popInt(0);
            cDat.priority_pve = csv.popInt(0);
            cDat.priority_pvp = csv.popInt(0);
            cDat.rank_point = csv.popEnum<SKILL_RANK_POINT>(SKILL_RANK_POINT.RANK1);
            cDat.hate_rate = csv.popInt(0);
            cDat.target = csv.popEnum<SKILL_TARGET>(SKILL_TARGET.SELF);
            // Consumes a fixed number of columns whether or not the target uses a hand filter,
            // which keeps the following columns aligned.
            ParseTargetHandOrder(cDat, csv);
            cDat.timing = csv.popEnum<SKILL_EXEC_TIMING>(SKILL_EXEC_TIMING.NORMAL);
            cDat.hold.turn = csv.popInt(0);
            // The hold block reads its own single extend order ahead of the per-set orders.
            cDat.hold.extend_order = ParseExtendOrder(csv);

            // Set 0; from here on the column layout is the same one that later rows parse after
            // skipping their common columns.
            cDat.extends[cDat.set_cnt] = ParseExtend(csv, skill_info_param_base);

            data.Add(skill_id, cDat);
        }
        else
        {
            // Each further row for the id takes the next slot: with three rows for id 1001, the
            // sets land in extends[0], extends[1] and extends[2], and set_cnt ends at 2. An id can
            // have at most as many rows as extends has slots.
            cDat.set_cnt++;

            // Skips name, sub_name, explan and skill_info_param_no; of the leading columns only
            // skill_info_param_base is read per set.
            csv.skip(4);

            int skill_info_param_base = csv.popInt(0);
            // Skips every common column between the base and the set columns. These widths must
            // match what the first-row branch reads, or every field of the extra set shifts.
            csv.skip(25 + Const.SKILL_EXTEND_ORDER_PARAM_MAX);

            cDat.extends[cDat.set_cnt] = ParseExtend(csv, skill_info_param_base);
        }
    }

    // CSVデータ読み込み.
    private void onRoleCsvParser(CSV csv, IDictionary<int, SkillRoleCsvData> data)
    {
        // Same blank and '#' comment row rule as onCsvParser.
        string role_id_str = csv.popString();
        if (role_id_str.CompareTo(string.Empty) != 0 && role_id_str[0] != '#')
        {
            onRoleCsvParserWithId(csv, Global.parseInt(role_id_str), data);
        }
    }

    // CSVデータ読み込み.
    private void onRoleCsvParserWithId(CSV csv, int role_id, IDictionary<int, SkillRoleCsvData> data)
    {
        if (role_id <= 0)
        {
            // マジックナンバー
            return;
        }

        SkillRoleCsvData cDat;
        // The first row fills the presentation (direct) fields and roles[0]; later rows add
        // roles[1], roles[2] and so on.
        if (!data.TryGetValue(role_id, out cDat))
        {
            cDat = new SkillRoleCsvData();

            // 共通データ
            cDat.id = role_id;
            cDat.set_cnt = 0;
            cDat.direct.script2d_name = csv.popString();
            cDat.direct.cutin_script_name = csv.popString();
            cDat.direct.playlist_name = csv.popString();
            cDat.direct.effect_fx_name = csv.popString();
            cDat.direct.effect_fx_pos = csv.popEnum<BUFF_EFFECT_POS>(BUFF_EFFECT_POS.TARGET);
            cDat.direct.charge_playlist_name = csv.popString();
            cDat.direct.movie_name = csv.popString();

            cDat.roles[cDat.set_cnt] = ParseRole(csv);

            data.Add(role_id, cDat);
        }
        else
        {
            cDat.set_cnt++;

            // Skips exactly the seven direct columns read in the first-row branch.
            csv.skip(7);

            // ParseRole returns null when the row's role has no rule entry, which leaves that slot
            // null.
            cDat.roles[cDat.set_cnt] = ParseRole(csv);
        }
    }

    // CSVデータ読み込み.
    private void onRoleParamRuleCsvParser(CSV csv)
    {
        string id_str = csv.popString();
        if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
        {
            SkillRoleParamRuleCsvData cDat = new SkillRoleParamRuleCsvData();

            // The id column holds a SKILL_ROLE name, not a number; SortedList.Add throws if the
            // same role appears on two rows.
            SKILL_ROLE role_id = Global.parseEnum<SKILL_ROLE>(id_str);
            // PVP取得割合
            cDat.pvp_rate = csv.popInt();
            // 最大値を超える場合のデータ変動オン／オフ
            cDat.is_role_value_up_use = csv.popInt();
            // パラメータ
            {
                // Reads one decoding kind per role parameter position; blank cells become NULL,
                // which getRoleParam turns into 0.
                for (int i = 0; i < cDat.param.Length; ++i)
                {
                    cDat.param[i] = csv.popEnum<SKILL_ROLE_PARAM>(SKILL_ROLE_PARAM.NULL);
                }
            }

            m_roleparamrule_datacontainer.Add(role_id, cDat);
        }
    }

    // ロード処理開始.
    protected override void prevLoadCsvData()
    {
        // Each file request is passed the next one as its callback, so the files are requested in
        // this order: the rule file, the four role files, then the four skill files. The last
        // request passes null.
        this.prevLoadCsvData(SKILL_ROLE_PARAM_RULE_DATA_CSV_FILE_PATH, () =>
        {
            this.prevLoadCsvData(PLAYER_SKILL_ROLE_DATA_CSV_FILE_PATH, () =>
            {
                this.prevLoadCsvData(SUPPORT_SKILL_ROLE_DATA_CSV_FILE_PATH, () =>
                {
                    this.prevLoadCsvData(BURST_SKILL_ROLE_DATA_CSV_FILE_PATH, () =>
                    {
                        this.prevLoadCsvData(ENEMY_SKILL_ROLE_DATA_CSV_FILE_PATH, () =>
                        {
                            this.prevLoadCsvData(PLAYER_SKILL_DATA_CSV_FILE_PATH, () =>
                            {
                                this.prevLoadCsvData(SUPPORT_SKILL_DATA_CSV_FILE_PATH, () =>
                                {
                                    this.prevLoadCsvData(BURST_SKILL_DATA_CSV_FILE_PATH, () =>
                                    {
                                        this.prevLoadCsvData(ENEMY_SKILL_DATA_CSV_FILE_PATH, null);
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Keeps the id and appends the next string the bisect parser yields. ParseSkillString later
    /// feeds these strings to onCsvParserWithId, which starts at the name column, so each string
    /// must hold the columns after the id. Duplicate ids from one or several files collect in one
    /// list, in load order.
    /// </summary>
    private void onSkillBisect(CSV csv)
    {
        string id_str = csv.popString();
        if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
        {
            int skill_id = Global.parseInt(id_str);
            if (!skillString.ContainsKey(skill_id))
            {
                skillString.Add(skill_id, new List<string>());
            }
            skillString[skill_id].Add(csv.popString());
        }
    }

    /// <summary>
    /// Role counterpart of onSkillBisect; the role id keys roleString.
    /// </summary>
    private void onRoleBisect(CSV csv)
    {
        string id_str = csv.popString();
        if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
        {
            int skill_id = Global.parseInt(id_str);
            if (!roleString.ContainsKey(skill_id))
            {
                roleString.Add(skill_id, new List<string>());
            }
            roleString[skill_id].Add(csv.popString());
        }
    }

    /// <summary>
    /// Skill and role files are only split per id here, while the rule file is parsed in full at
    /// once. Returns false for any other path.
    /// </summary>
    protected override bool loadCsvData(string Data, string FILE_PATH)
    {
        bool is_load = false;
        if (FILE_PATH.CompareTo(PLAYER_SKILL_DATA_CSV_FILE_PATH) == 0 || FILE_PATH.CompareTo(SUPPORT_SKILL_DATA_CSV_FILE_PATH) == 0 || FILE_PATH.CompareTo(BURST_SKILL_DATA_CSV_FILE_PATH) == 0 || FILE_PATH.CompareTo(ENEMY_SKILL_DATA_CSV_FILE_PATH) == 0)
        {
            CSV.parserBisect(Data, onSkillBisect);
            is_load = true;
        }
        else if (FILE_PATH.CompareTo(PLAYER_SKILL_ROLE_DATA_CSV_FILE_PATH) == 0 || FILE_PATH.CompareTo(SUPPORT_SKILL_ROLE_DATA_CSV_FILE_PATH) == 0 || FILE_PATH.CompareTo(BURST_SKILL_ROLE_DATA_CSV_FILE_PATH) == 0 || FILE_PATH.CompareTo(ENEMY_SKILL_ROLE_DATA_CSV_FILE_PATH) == 0)
        {
            CSV.parserBisect(Data, onRoleBisect);
            is_load = true;
        }
        else if (FILE_PATH.CompareTo(SKILL_ROLE_PARAM_RULE_DATA_CSV_FILE_PATH) == 0)
        {
            CSV.parserFast(Data, onRoleParamRuleCsvParser);
            is_load = true;
        }

        return is_load;
    }

    /// <summary>
    /// Decodes one role parameter cell by the rule's kind for that position. Without a rule, or for
    /// NULL, it returns 0. VALUE gives -1 for ALL, the number for text and 0 for a blank. The BIT
    /// kinds give -1 for ALL and otherwise 1 &lt;&lt; the enum value, so a kind whose value is 3
    /// becomes 8. Blank cells for SKILL_KIND and ATTR, and kinds not listed, end at the final -1.
    /// </summary>
    private int getRoleParam(string param_str, SkillRoleParamRuleCsvData rule, int param_no)
    {
        if (rule == null)
            return 0;

        // param_no indexes the rule's param array, so role_params position i is decoded by the
        // rule's i-th kind.
        switch (rule.param[param_no])
        {
            case SKILL_ROLE_PARAM.NULL:
                {
                    return 0;
                }
            case SKILL_ROLE_PARAM.VALUE:
                {
                    if (param_str == "ALL")
                    {
                        return -1;
                    }
                    else if (!string.IsNullOrEmpty(param_str))
                    {
                        return Global.parseInt(param_str);
                    }
                    return 0;
                }
            case SKILL_ROLE_PARAM.SKILL_KIND:
                {
                    if (!string.IsNullOrEmpty(param_str))
                    {
                        return Global.parseEnum2Int<SKILL_KIND>(param_str);
                    }
                }
                break;
            case SKILL_ROLE_PARAM.SKILL_KIND_BIT:
                {
                    if (param_str == "ALL")
                    {
                        return -1;
                    }
                    // Like ATTR_BIT, an empty cell falls through to -1.
                    if (!string.IsNullOrEmpty(param_str))
                    {
                        int value = Global.parseEnum2Int<SKILL_KIND>(param_str);
                        return (1 << value);
                    }
                }
                break;
            case SKILL_ROLE_PARAM.ATTR:
                {
                    if (!string.IsNullOrEmpty(param_str))
                    {
                        return Global.parseEnum2Int<ATTR>(param_str);
                    }
                }
                break;
            case SKILL_ROLE_PARAM.ATTR_BIT:
                {
                    if (param_str == "ALL")
                    {
                        return -1;
                    }
                    if (!string.IsNullOrEmpty(param_str))
                    {
                        int value = Global.parseEnum2Int<ATTR>(param_str);
                        return (1 << value);
                    }
                }
                break;
            // These kinds parse the cell as their enum even when it is blank, so the result then
            // rests on Global.parseEnum2Int.
            case SKILL_ROLE_PARAM.SKILL_ROLE_BATTLE_PARAM:
                {
                    return Global.parseEnum2Int<SKILL_ROLE_BATTLE_PARAM>(param_str);
                }
            case SKILL_ROLE_PARAM.SKILL_PHYSICS_TYPE:
                {
                    return Global.parseEnum2Int<SKILL_PHYSICS_TYPE>(param_str);
                }
            case SKILL_ROLE_PARAM.SKILL_ROLE_KIND_DEBUFF:
                {
                    return Global.parseEnum2Int<SKILL_ROLE_KIND_DEBUFF>(param_str);
                }
            case SKILL_ROLE_PARAM.SKILL_ROLE_KIND_BUFF:
                {
                    return Global.parseEnum2Int<SKILL_ROLE_KIND_BUFF>(param_str);
                }
            case SKILL_ROLE_PARAM.DOT:
                {
                    return Global.parseEnum2Int<SKILL_ROLE_DOT>(param_str);
                }
            case SKILL_ROLE_PARAM.TRANCE_GAUGE_STATE:
                {
                    return Global.parseEnum2Int<ENEMY_TRANCE_GAUGE_STATE>(param_str);
                }
        }

        return -1;
    }

    /// <summary>
    /// Turns one extend-order parameter cell into a long. A blank cell is always 0. For the listed
    /// orders, chosen positions are read as enum names and converted to their integer values, and
    /// every other cell is parsed as a plain number. For example, SELF_DAMAGE with the cells
    /// PHYSICS, an attribute name and 5 gives the SKILL_PHYSICS_TYPE value, the ATTR value and 5.
    /// </summary>
    private long getExtendExecOrderParam(string param_str, SKILL_EXTEND_EXEC_ORDER order, int param_no)
    {
        if (string.IsNullOrEmpty(param_str))
            return 0;

        switch (order)
        {
            case SKILL_EXTEND_EXEC_ORDER.TARGET_ATTR:
            case SKILL_EXTEND_EXEC_ORDER.SELF_OTHER_PLAY_ATTR:
            case SKILL_EXTEND_EXEC_ORDER.SELF_ENCHANT_DAMAGE:
            case SKILL_EXTEND_EXEC_ORDER.SELF_CURSE:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_CURSE:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_CURSE:
            case SKILL_EXTEND_EXEC_ORDER.SELF_BLESS:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_BLESS:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_BLESS:
            case SKILL_EXTEND_EXEC_ORDER.FRIEND_PLAY_ATTR_NUM:
                // Only position 0 holds an attribute; later positions fall through to the numeric
                // parse at the end.
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<ATTR>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.TARGET_DEBUFF:
            case SKILL_EXTEND_EXEC_ORDER.SELF_DEBUFF:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_DEBUFF:
            case SKILL_EXTEND_EXEC_ORDER.ENEMY_SIDE_DEBUFF:
            case SKILL_EXTEND_EXEC_ORDER.SELF_DEBUFF_FROM_ENEMY:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<SKILL_ROLE_KIND_DEBUFF>(param_str);
                    case 1:
                        return Global.parseEnum2Int<SKILL_ROLE_KIND_DEBUFF>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_OTHER_PLAY_SKILL_KIND:
            case SKILL_EXTEND_EXEC_ORDER.FRIEND_PLAY_SKILL_KIND_NUM:
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<SKILL_KIND>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_OTHER_PLAY_RARITY:
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<RARITY>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_PLAYED_SKILL_KIND:
            case SKILL_EXTEND_EXEC_ORDER.FRIEND_PLAYED_SKILL_KIND:
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<SKILL_KIND>(param_str);
                }
                break;
            // Every position of TARGET_JOB_TYPE is read as a job type name.
            case SKILL_EXTEND_EXEC_ORDER.TARGET_JOB_TYPE:
                {
                    return Global.parseEnum2Int<JOB_TYPE>(param_str);
                }
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.ENEMY_SIDE_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.SELF_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.SELF_BUFF_FROM_FRIEND:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<SKILL_ROLE_KIND_BUFF>(param_str);
                    case 1:
                        return Global.parseEnum2Int<SKILL_ROLE_KIND_BUFF>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_MAIN_DECK_ATTR:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<ATTR>(param_str);
                    case 1:
                        return Global.parseEnum2Int<ATTR>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_MAIN_DECK_SKILL_KIND:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<SKILL_KIND>(param_str);
                    case 1:
                        return Global.parseEnum2Int<SKILL_KIND>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_DAMAGE:
            case SKILL_EXTEND_EXEC_ORDER.FRIEND_DAMAGE:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<SKILL_PHYSICS_TYPE>(param_str);
                    case 1:
                        return Global.parseEnum2Int<ATTR>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_TRANCE_GAUGE_STATE:
            case SKILL_EXTEND_EXEC_ORDER.ENEMY_TRANCE_GAUGE_STATE:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_TRANCE_GAUGE_STATE:
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<ENEMY_TRANCE_GAUGE_STATE>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.FRIEND_CRITICAL:
            case SKILL_EXTEND_EXEC_ORDER.SELF_CRITICAL:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_CRITICAL:
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<SKILL_PHYSICS_TYPE>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.ENEMY_DEAD_NOW_TURN:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE>(param_str);
                    default:
                        break;
                }
                break;
            // Buff and debuff exec and release orders read every position as a buff or debuff
            // kind.
            case SKILL_EXTEND_EXEC_ORDER.BUFF_EXEC:
            case SKILL_EXTEND_EXEC_ORDER.SELF_BUFF_RELEASE:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_BUFF_RELEASE:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_BUFF_RELEASE:
                return Global.parseEnum2Int<SKILL_ROLE_KIND_BUFF>(param_str);
            case SKILL_EXTEND_EXEC_ORDER.DEBUFF_EXEC:
            case SKILL_EXTEND_EXEC_ORDER.SELF_DEBUFF_RELEASE:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_DEBUFF_RELEASE:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_DEBUFF_RELEASE:
                return Global.parseEnum2Int<SKILL_ROLE_KIND_DEBUFF>(param_str);
            case SKILL_EXTEND_EXEC_ORDER.TARGET_EXEC_CURSE:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_EXEC_CURSE:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_EXEC_BLESS:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_EXEC_BLESS:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<ATTR>(param_str);
                    case 1:
                        return Global.parseEnum2Int<SKILL_KIND>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.USER_ATTACK:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<SKILL_EXTEND_ORDER_TARGET>(param_str);
                    case 1:
                        return Global.parseEnum2Int<ATTR>(param_str);
                    case 2:
                        return Global.parseEnum2Int<SKILL_PHYSICS_TYPE>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.USER_PARAM:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<SKILL_EXTEND_ORDER_TARGET>(param_str);
                    case 1:
                        return Global.parseEnum2Int<SKILL_ROLE_BATTLE_PARAM>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.USER_REGENERATE:
            case SKILL_EXTEND_EXEC_ORDER.USER_COVERING:
            case SKILL_EXTEND_EXEC_ORDER.USER_REFLECTION:
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<SKILL_EXTEND_ORDER_TARGET>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.USER_ENCHANT:
                switch (param_no)
                {
                    case 0:
                        return Global.parseEnum2Int<SKILL_EXTEND_ORDER_TARGET>(param_str);
                    case 1:
                        return Global.parseEnum2Int<ATTR>(param_str);
                    default:
                        break;
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.USER_ATTACK_NUM:
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<SKILL_EXTEND_ORDER_TARGET>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_PARAM_UP_VALUE:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_PARAM_UP_VALUE:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_PARAM_UP_VALUE:
                if (param_no == 0)
                {
                    return Global.parseEnum2Int<SKILL_ROLE_BATTLE_PARAM>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_BURST_GAUGE_STATE:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_BURST_GAUGE_STATE:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_BURST_GAUGE_STATE:
                if( param_no == 0 )
                {
                    return Global.parseEnum2Int<USER_BURST_GAUGE_STATE>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_BURST_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_BURST_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_BURST_BUFF:
                // Position 0 is numeric and every later position is a buff kind; both arms return,
                // so no break follows.
                switch (param_no)
                {
                    case 0:
                        {
                            return Global.parseLong(param_str);
                        }
                    default:
                        {
                            return Global.parseEnum2Int<SKILL_ROLE_KIND_BUFF>(param_str);
                        }
                }
            case SKILL_EXTEND_EXEC_ORDER.SELF_CARD_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.TARGET_CARD_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.USER_SIDE_CARD_BUFF:
            case SKILL_EXTEND_EXEC_ORDER.OWNER_CARD_CARD_BUFF:
                // Positions 0 to 3 are buff kinds; any further position falls through to the
                // numeric parse.
                switch (param_no)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        return Global.parseEnum2Int<SKILL_ROLE_KIND_BUFF>(param_str);
                }
                break;
            case SKILL_EXTEND_EXEC_ORDER.SELF_ARTHUR_TYPE:
                if(param_no == 0)
                {
                    return Global.parseEnum2Int<ARTHUR_TYPE>(param_str);
                }
                break;
        }

        // Default for every order and position not decoded above.
        return Global.parseLong(param_str);
    }

    /// <summary>
    /// Parses every pending row for the id into m_datacontainer, first row first, then removes the
    /// entry so a second lookup only reads the stored record. Does nothing when no rows are
    /// pending.
    /// </summary>
    private void ParseSkillString(int skill_id)
    {
        List<string> param;
        if (skillString.TryGetValue(skill_id, out param))
        {
            CSV.parser(param.ToArray(), (CSV csv) => {
                onCsvParserWithId(csv, skill_id, m_datacontainer);
            });
            skillString.Remove(skill_id);
        }
    }

    /// <summary>
    /// Role counterpart of ParseSkillString, filling m_role_datacontainer.
    /// </summary>
    private void ParseRoleString(int skill_id)
    {
        List<string> param;
        if (roleString.TryGetValue(skill_id, out param))
        {
            CSV.parser(param.ToArray(), (CSV csv) => {
                onRoleCsvParserWithId(csv, skill_id, m_role_datacontainer);
            });
            roleString.Remove(skill_id);
        }
    }

    /// <summary>
    /// Hand targets read a count, attribute, skill kind, cost range and
    /// BATTLE5_CARD_TARGET_PARAM_TAG_MAX group ids. Any other target skips the same number of
    /// columns and leaves group_ids null, so readers must check it.
    /// </summary>
    private void ParseTargetHandOrder(SkillCsvData data, CSV csv)
    {
        switch (data.target)
        {
            case SKILL_TARGET.HAND_SELECT:
            case SKILL_TARGET.HAND_ALL:
                data.target_hand_order.num = csv.popInt(0);
                data.target_hand_order.attr = csv.popEnum<ATTR>(ATTR.NULL);
                data.target_hand_order.skill_kind = csv.popEnum<SKILL_KIND>(SKILL_KIND.NULL);
                data.target_hand_order.cost_min = csv.popInt(0);
                data.target_hand_order.cost_max = csv.popInt(0);
                data.target_hand_order.group_ids = new int[(int)Const.BATTLE5_CARD_TARGET_PARAM_TAG_MAX];
                for (int i = 0; i < data.target_hand_order.group_ids.Length; ++i)
                {
                    data.target_hand_order.group_ids[i] = csv.popInt(0);
                }
                break;
            default:
                data.target_hand_order.group_ids = null;
                csv.skip(5 + Const.BATTLE5_CARD_TARGET_PARAM_TAG_MAX);
                break;
        }
    }

    /// <summary>
    /// One set: SKILL_EXTEND_ORDER_MAX extend orders, then priority and roleid; skill_value_role_no
    /// takes the base read from the row.
    /// </summary>
    private SkillCsvData.EXTEND ParseExtend(CSV csv, int skill_info_param_base)
    {
        SkillCsvData.EXTEND data = new SkillCsvData.EXTEND();
        data.skill_value_role_no = skill_info_param_base;
        for (int i = 0; i < Const.SKILL_EXTEND_ORDER_MAX; ++i)
        {
            data.extend_orders[i] = ParseExtendOrder(csv);
        }
        data.priority = csv.popInt(0);
        data.roleid = csv.popInt(0);
        return data;
    }

    /// <summary>
    /// Always consumes 1 + SKILL_EXTEND_ORDER_PARAM_MAX columns. A NONE order skips its parameter
    /// columns and takes EmptyExtendOrderParams instead of a new array; other orders decode each
    /// parameter by position through getExtendExecOrderParam.
    /// </summary>
    private SkillCsvData.EXTEND_ORDER ParseExtendOrder(CSV csv)
    {
        SkillCsvData.EXTEND_ORDER data = new SkillCsvData.EXTEND_ORDER();
        data.order = csv.popEnum<SKILL_EXTEND_EXEC_ORDER>(SKILL_EXTEND_EXEC_ORDER.NONE);
        if (data.order == SKILL_EXTEND_EXEC_ORDER.NONE)
        {
            data.order_params = SkillCsvData.EmptyExtendOrderParams;
            csv.skip(Const.SKILL_EXTEND_ORDER_PARAM_MAX);
        }
        else
        {
            data.order_params = new long[Const.SKILL_EXTEND_ORDER_PARAM_MAX];
            for (int i = 0; i < data.order_params.Length; ++i)
            {
                data.order_params[i] = getExtendExecOrderParam(csv.popString(), data.order, i);
            }
        }

        return data;
    }

    /// <summary>
    /// Builds one role set. When the role has no rule entry it returns null at once and reads no
    /// more columns of the row.
    /// </summary>
    private SkillRoleCsvData.ROLE ParseRole(CSV csv)
    {
        SKILL_ROLE role = csv.popEnum<SKILL_ROLE>(SKILL_ROLE.NULL);
        // Requires the rule table to be filled; any role parsed before the rule file loads comes
        // out null.
        SkillRoleParamRuleCsvData role_param_rule = getSkillRoleParamRuleCsvData(role);
        if (role_param_rule == null)
        {
            return null;
        }

        SkillRoleCsvData.ROLE data = new SkillRoleCsvData.ROLE() { role = role };
        data.role_target = csv.popEnum<SKILL_ROLE_TARGET>(SKILL_ROLE_TARGET.SELECT);
        data.target_rule.is_ignore_self = (csv.popInt() == 1) ? true : false;
        // Attribute flags: for i from 1 up to ATTR_BASE_MAX - 1, a positive column sets bit i, so
        // bit 0 is never set. Positive columns for i = 1 and i = 3 give attr_bit 2 | 8 = 10.
        for (int i = 1, i_max = Const.ATTR_BASE_MAX; i < i_max; ++i)
        {
            if (csv.popInt() > 0)
            {
                data.target_rule.attr_bit |= (1 << (int)i);
            }
        }
        // パラメータ
        {
            // The length of role_params sets how many cells are read; each cell is decoded by the
            // matching rule kind.
            for (int i = 0; i < data.role_params.Length; ++i)
            {
                data.role_params[i] = getRoleParam(csv.popString(), role_param_rule, i);
            }
        }
        // デッキの役割綴り扱いレート
        data.deck_combo_rate_per_card = csv.popInt();
        // 敵のヘイト上限
        data.hate_limit = csv.popInt(Const.HATE_LIMIT_MAX);
        // PVP取得割合
        data.pvp_rate = role_param_rule.pvp_rate;
        // 最大値を超える場合のデータ変動オン／オフ
        data.is_role_value_up_use = role_param_rule.is_role_value_up_use;
        // A blank hate limit column becomes HATE_LIMIT_MAX. pvp_rate and is_role_value_up_use are
        // copied from the rule rather than the row, so every set with the same role shares them.
        return data;
    }
}
