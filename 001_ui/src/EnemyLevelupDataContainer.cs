/*
 * Loads enemy level-up rows from a CSV into a table keyed by integer id and returns them by id. A
 * second table of extension rows can be replaced at run time, and it is checked before the main
 * table on every lookup. During loading, loadCsvData passes the text to CSV.parserBisect, whose
 * callback stores each id with a Lazy wrapper around the rest of its row.
 * ParserEnemyLevelupCsvData runs only when that row is first read. getEnemyTargetParam converts
 * each skill target parameter according to the skill's target type.
 */
using System;
using System.Ex;
using System.Collections.Generic;

/*==========================================================================*/
/*!
    エネミーレベルアップデータコンテナ
**/
public class EnemyLevelupDataContainer
: DataContainerBase<EnemyLevelupDataContainer, int, System.Ex.Lazy<EnemyLevelupCsvData>>
{
    private static readonly string ENEMY_LEVELUP_DATA_CSV_FILE_PATH = "Container/enemy/enemy_lvup.csv";

#region インタフェース

    /*----------------------------------------------------------------------*/
    /*!
        エネミーレベルアップデータ取得
    **/
    public EnemyLevelupCsvData getEnemyLevelupCsvData(int a_id)
    {
        // 拡張データを参照
        if (this.extensionEnemyLevelupCsvData.ContainsKey(a_id))
        {
            // An extension row hides a main-table row with the same id, so a temporary override
            // needs no change to the loaded table.
            return this.extensionEnemyLevelupCsvData[a_id];
        }

        if (this.m_datacontainer.ContainsKey(a_id))
        {
            // Reading Value runs the deferred parse on first access; a row that is never looked up
            // is never parsed.
            return this.m_datacontainer[a_id].Value;
        }
        // Ids found in neither table give null, so callers must check the result.
        return null;
    }

    /*----------------------------------------------------------------------*/
    /*!
        エネミーレベルアップ拡張データ設定
    **/
    public void SetExtensionEnemyLevelupCsvData(string a_data)
    {
        // 先にクリア

        ClearExtentionEnemyLevelupCsvData();

        // The clear above runs before this parse, so a string that fails to parse still leaves the
        // extension table empty rather than holding the previous rows.
        CSV csv = new CSV();
        if (false == csv.setData(a_data, ','))
        {
            Dbg.LogWarning("wrong EnemyLevelupCsvData from onTeamBattleSoloStart");
            return;
        }

        // Each row carries only an id and an HP bar count, and all other fields keep the defaults
        // of a new EnemyLevelupCsvData.
        while (false == csv.isLineEnd())
        {
            string s = csv.popString(string.Empty);
            // 空文字列，#から始まる行は読み飛ばす
            if ((s.CompareTo(string.Empty) == 0) ||
                (s[0] == '#'))
            {
                // 次の行へ
                csv.nextLine();
                // Empty rows and rows whose first field starts with '#' add nothing, but the
                // cursor still has to advance so the loop can end.
                continue;
            }

            EnemyLevelupCsvData ld = new EnemyLevelupCsvData();

            ld.id = Global.parseInt(s);
            ld.hp_bar_num = csv.popInt(0);
            // Skill levels are forced to 1 here, as in the full parser.
            ld.passive_skill.lv = 1;
            for (int i = 0; i < ld.call_skills.Length; i++)
            {
                ld.call_skills[i].lv = 1;
            }
            for (int s_i = 0; s_i < ld.skills.Length; s_i++)
            {
                // Every skill slot is set to SKILL.Empty, so an extension row carries no usable
                // skills. The SortedList.Add that follows throws if the same id appears twice in
                // one string.
                ld.skills[s_i] = EnemyLevelupCsvData.SKILL.Empty;
            }
            // 配列に格納する
            this.extensionEnemyLevelupCsvData.Add(ld.id, ld);

            // 次の行へ
            csv.nextLine();
        }

    }

    /*----------------------------------------------------------------------*/
    /*!
        エネミーレベルアップ拡張データクリア
    **/
    public void ClearExtentionEnemyLevelupCsvData()
    {
        this.extensionEnemyLevelupCsvData.Clear();
    }

    /// <summary>
    /// Filled only by SetExtensionEnemyLevelupCsvData and emptied by
    /// ClearExtentionEnemyLevelupCsvData. It is separate from m_datacontainer, so clearing it never
    /// touches the loaded CSV rows.
    /// </summary>
    protected SortedList<int, EnemyLevelupCsvData> extensionEnemyLevelupCsvData = new SortedList<int, EnemyLevelupCsvData>();

#endregion

#region 非公開メンバ

    /*----------------------------------------------------------------------*/
    /*!
        エネミーレベルアップ設定読み込み
        @param csv [in] データCSV
        @param id [in] データID
        @retval データアドレス
    **/
    protected EnemyLevelupCsvData ParserEnemyLevelupCsvData(CSV csv, int id)
    {
        // データ生成
        EnemyLevelupCsvData data = new EnemyLevelupCsvData();

        // The id comes from the caller, because the id column was already consumed by onCsvBisect
        // before this row text was stored.
        data.id = id;
        // HPバー
        data.hp_bar_num = csv.popInt(0);
        // 属性
        for (int i = 0; i < data.attr_rates.Length; ++i)
        {
            // Index 0 is never read from the CSV, so the row has one column fewer than
            // attr_rates.Length and slot 0 keeps its default.
            if (i == 0) continue;
            data.attr_rates[i] = csv.popInt(0);
        }
        // バッドステータス
        for (int i = 0; i < data.bad_statuss.Length; ++i)
        {
            if (i == 0) continue;
            // Indexes 0, 12, 13 and 14 are skipped. For instance, if the array were 16 long, only
            // indexes 1 to 11 and 15 would be read, which is 12 columns.
            if (i == 12) continue;
            if (i == 13) continue;
            if (i == 14) continue;
            data.bad_statuss[i] = csv.popInt(0);
        }
        // 持続ダメージ
        for (int i = 0; i < data.dot_cut_rates.Length; ++i)
        {
            if (i == 0) continue;
            // Indexes 0 and 6 are skipped, so the row holds dot_cut_rates.Length minus 2 columns
            // here.
            if (i == 6) continue;
            data.dot_cut_rates[i] = csv.popInt(0);
        }
        // 目覚め
        data.default_awake = csv.popInt(0);
        // 行動回数
        data.turn_action_num = csv.popInt(0);
        // アビリティ
        data.passive_skill.id = csv.popInt(0);
        // The CSV has no level column, so passive and call skills always get level 1.
        data.passive_skill.lv = 1;
        for (int i = 0; i < data.call_skills.Length; ++i)
        {
            data.call_skills[i].id = csv.popInt(0);
            data.call_skills[i].lv = 1;
        }
        // スキル
        //  ターゲットパラメータの数は固定(Const.ENEMY_TARGET_PARAM_MAX)
        for (int i = 0; i < data.skills.Length; ++i)
        {
            // スキル
            int id2 = csv.popInt(0);
            EnemyLevelupCsvData.SKILL skill;

            // An id of 0 or less, including a blank cell read with the default 0, marks an unused
            // skill slot.
            if(id2 > 0)
            {
                skill = new EnemyLevelupCsvData.SKILL();

                skill.id = id2;
                skill.lv = 1;
                // AI
                skill.ai_id = csv.popInt(0);
                // 優先度
                skill.priority = csv.popInt(0);
                // ターゲットタイプ
                skill.target.target_type = csv.popEnum<ENEMY_AI_TARGET>(ENEMY_AI_TARGET.NULL);
                // ターゲットパラメータ
                skill.target.target_param = new long[Const.ENEMY_TARGET_PARAM_MAX];
                for (int n = 0; n < skill.target.target_param.Length; ++n)
                {
                    // The column index n is passed along, because for some target types the first
                    // or second parameter holds an enum name rather than a number.
                    skill.target.target_param[n] = this.getEnemyTargetParam(skill.target.target_type, csv.popString(string.Empty), n);
                }

                // 消費行動数
                skill.consume_action_num = csv.popInt(0);
                // 最大実行回数
                skill.exec_max = csv.popInt(0);
                // 実行確立
                skill.exec_rate = csv.popInt(0);
                // 確率失敗時フラグ
                skill.is_rate_failed_add_flag = csv.popInt(0);
            }
            else
            {
                // Reading stops for an unused slot, but its columns must still be consumed so the
                // next skill's id lines up.
                skill = EnemyLevelupCsvData.SKILL.Empty;

                // 上記skillの数
                csv.skip(
                    3
                    + skill.target.target_param.Length
                    + 4
                );
            }

            data.skills[i] = skill;
        }

        return data;
    }

    private System.Ex.Lazy<EnemyLevelupCsvData> CreateLazyEnemyLevelupCsvData(int id, string dataStr)
    {
        // The row text and id are captured by the closure, and the CSV object is created inside
        // it, so no parsing work happens until Value is read.
        return new System.Ex.Lazy<EnemyLevelupCsvData>(() => { CSV csv = new CSV(); csv.setData(dataStr, ','); return ParserEnemyLevelupCsvData(csv, id); });
    }

    private void onCsvBisect(CSV newCsv)
    {
        // Called once per row by CSV.parserBisect. The first pop yields the id field, and the
        // second pop yields the text handed to a fresh CSV and split on ','.
        string s = newCsv.popString(string.Empty);

        if (s.CompareTo(string.Empty) != 0 && s[0] != '#')
        {
            int id = Global.parseInt(s);

            // Dictionary Add throws on a repeated id, so the level-up file must not repeat ids.
            this.m_datacontainer.Add(
                id,
                CreateLazyEnemyLevelupCsvData(id, newCsv.popString(string.Empty))
            );
        }
    }

    /*----------------------------------------------------------------------*/
    /*!
        エネミーレベルアップデータ初期化
    **/
    protected override void prevLoadCsvData()
    {
        // エネミーレベルアップデータ
        this.prevLoadCsvData(ENEMY_LEVELUP_DATA_CSV_FILE_PATH, null);
    }


    /// <summary>
    /// Any non-null string counts as success. Rows are not validated here, because their bodies are
    /// parsed only later, on first access.
    /// </summary>
    protected override bool loadCsvData(string a_string, string a_file_path)
    {
        if (null == a_string)
        {
            Dbg.LogWarning("not found enemy levelup csv data!! file_path=" + a_file_path);
            return false;
        }

        CSV.parserBisect(a_string, this.onCsvBisect, ',');

        return true;
    }

    /*----------------------------------------------------------------------*/
    /*!
    エネミーターゲットの値取得
    **/
    protected long getEnemyTargetParam(ENEMY_AI_TARGET a_type, string a_param, int a_index)
    {
        // An empty or missing cell is 0 for every target type, before the type is considered.
        if (string.IsNullOrEmpty(a_param))
        {
            return 0;
        }

        switch (a_type)
        {
            case ENEMY_AI_TARGET.NULL:                                       //!< ターゲット
            case ENEMY_AI_TARGET.RANDOM:
            case ENEMY_AI_TARGET.HATE1_OR_RANDOM:
            case ENEMY_AI_TARGET.RANDOM_EXCEPT_HATE1:
            case ENEMY_AI_TARGET.HATE1:
            case ENEMY_AI_TARGET.HATE2:
            case ENEMY_AI_TARGET.HATE3:
            case ENEMY_AI_TARGET.HATE4:
            case ENEMY_AI_TARGET.BULLY:
            case ENEMY_AI_TARGET.HIGH_MAX_HP_USER:
            case ENEMY_AI_TARGET.LOW_MAX_HP_USER:
            case ENEMY_AI_TARGET.HIGH_HP_USER:
            case ENEMY_AI_TARGET.LOW_HP_USER:
            case ENEMY_AI_TARGET.HIGH_ATK_USER:
            case ENEMY_AI_TARGET.LOW_ATK_USER:
            case ENEMY_AI_TARGET.HIGH_INT_USER:
            case ENEMY_AI_TARGET.LOW_INT_USER:
            case ENEMY_AI_TARGET.HIGH_MND_USER:
            case ENEMY_AI_TARGET.LOW_MND_USER:
            case ENEMY_AI_TARGET.HIGH_DEF_USER:
            case ENEMY_AI_TARGET.LOW_DEF_USER:
            case ENEMY_AI_TARGET.HIGH_MDEF_USER:
            case ENEMY_AI_TARGET.LOW_MDEF_USER:
            case ENEMY_AI_TARGET.ENEMY1:
            case ENEMY_AI_TARGET.ENEMY2:
            case ENEMY_AI_TARGET.ENEMY3:
            case ENEMY_AI_TARGET.ENEMY4:
            case ENEMY_AI_TARGET.HIGH_MAX_HP_ENEMY:
            case ENEMY_AI_TARGET.LOW_MAX_HP_ENEMY:
            case ENEMY_AI_TARGET.HIGH_HP_ENEMY:
            case ENEMY_AI_TARGET.LOW_HP_ENEMY:
            case ENEMY_AI_TARGET.HIGH_ATK_ENEMY:
            case ENEMY_AI_TARGET.LOW_ATK_ENEMY:
            case ENEMY_AI_TARGET.HIGH_INT_ENEMY:
            case ENEMY_AI_TARGET.LOW_INT_ENEMY:
            case ENEMY_AI_TARGET.HIGH_MND_ENEMY:
            case ENEMY_AI_TARGET.LOW_MND_ENEMY:
            case ENEMY_AI_TARGET.HIGH_DEF_ENEMY:
            case ENEMY_AI_TARGET.LOW_DEF_ENEMY:
            case ENEMY_AI_TARGET.HIGH_MDEF_ENEMY:
            case ENEMY_AI_TARGET.LOW_MDEF_ENEMY:
            case ENEMY_AI_TARGET.DEAD_ENEMY_RANDOM:
            case ENEMY_AI_TARGET.WEAKNESS_USER:
            case ENEMY_AI_TARGET.RANDOM_EXCEPT_MERCENARY:
            case ENEMY_AI_TARGET.RANDOM_EXCEPT_MILLIONAIRE:
            case ENEMY_AI_TARGET.RANDOM_EXCEPT_THIEF:
            case ENEMY_AI_TARGET.RANDOM_EXCEPT_SINGER:
            case ENEMY_AI_TARGET.MERCENARY:
            case ENEMY_AI_TARGET.MILLIONAIRE:
            case ENEMY_AI_TARGET.THIEF:
            case ENEMY_AI_TARGET.SINGER:
            case ENEMY_AI_TARGET.WEAKNESS_USER_NOT_FOR_RANDOM:
            case ENEMY_AI_TARGET.RANDOM_INVOLVE_DEAD:
            case ENEMY_AI_TARGET.MERCENARY_INVOLVE_DEAD:
            case ENEMY_AI_TARGET.MILLIONAIRE_INVOLVE_DEAD:
            case ENEMY_AI_TARGET.THIEF_INVOLVE_DEAD:
            case ENEMY_AI_TARGET.SINGER_INVOLVE_DEAD:
            case ENEMY_AI_TARGET.WEAKNESS_USER_INVOLVE_DEAD_NOT_FOR_RANDOM:
            case ENEMY_AI_TARGET.HIGH_CRITICAL_USER:
            case ENEMY_AI_TARGET.LOW_CRITICAL_USER:
            case ENEMY_AI_TARGET.TRIGGER_TARGET:
                // For all of these types, every parameter is a plain integer.
                return Global.parseLong(a_param);

            case ENEMY_AI_TARGET.USER_PARAM_BUFF:
            case ENEMY_AI_TARGET.USER_PARAM_DEBUFF:
                switch (a_index)
                {
                    // Index 0 holds a SKILL_ROLE_BATTLE_PARAM name converted to its integer value,
                    // and the remaining indexes are plain integers.
                    case 0: return Global.parseEnum2Int<SKILL_ROLE_BATTLE_PARAM>(a_param);
                }
                return Global.parseLong(a_param);

            case ENEMY_AI_TARGET.USER_HP:
            case ENEMY_AI_TARGET.USER_HP_RATE:
            case ENEMY_AI_TARGET.USER_HAND_NUM:
                switch (a_index)
                {
                    // Index 0 holds an ARTHUR_TYPE name, and the remaining indexes are plain
                    // integers.
                    case 0: return Global.parseEnum2Int<ARTHUR_TYPE>(a_param);
                }
                return Global.parseLong(a_param);

            case ENEMY_AI_TARGET.USER_DEBUFF:
                // Every index of this type holds a SKILL_ROLE_KIND_DEBUFF name, not just the
                // first.
                return Global.parseEnum2Int<SKILL_ROLE_KIND_DEBUFF>(a_param);


            case ENEMY_AI_TARGET.USER_DEBUFF_DUPLICATE_SELECT:
                switch (a_index)
                {
                    // Index 0 is a debuff kind, index 1 is a selection rule, and any later index
                    // is a plain integer.
                    case 0: return Global.parseEnum2Int<SKILL_ROLE_KIND_DEBUFF>(a_param);
                    case 1: return Global.parseEnum2Int<ENEMY_AI_TARGET_SELECT_RULE>(a_param);
                }
                return Global.parseLong(a_param);


        }

        // A target type not listed above reaches here, is logged as an error, and yields 0 for
        // that parameter.
        Dbg.LogError("■EnemyLevelupDataContainer::getEnemyTargetParam: unsupport target_type! target_type=" + a_type);
        return 0;
    }

    #endregion
}
