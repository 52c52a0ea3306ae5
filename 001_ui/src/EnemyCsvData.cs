/*
 * Loads enemy stats and enemy voice tables from three CSV files into sorted containers, parsing
 * each row only when it is first looked up. It also holds an extension table filled at runtime
 * from a CSV string, which takes priority over the file data in getEnemyCsvData. prevLoadCsvData
 * chains the loads: the voice file, then the enemy file, then the tower voice file, each started
 * from the previous one's callback. loadCsvData dispatches on the path: enemy rows go to
 * m_datacontainer, and both voice files go into the single m_voice_datacontainer. Extension rows
 * are parsed straight away rather than wrapped in Lazy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[Serializable]
public class EnemyCsvData
{
    public enum SIZE 
    {
        S,
        M,
        L,
        P,
    }

    public int id;//< ID
    public int tribalid;
    public string model_id;//< Model ID
    public float effect_scale;//< 発生エフェクトのスケール値
    public int image_id;//< Image ID
    public string live2d_fname;//< Live2D File name
    public string name;//< Name
    public ATTR attr;
    public long hp;//< HP
    public long atkp;//< 攻撃力 力
    public long intp;//< 攻撃力 魔力
    public long mndp;//< 攻撃力 体力
    public long def;//< 防御力 物理
    public long mdef;//< 防御力 魔法
    public int damage_down;//< ダメージ軽減率
    public int attr_fixed_fire;
    public int attr_fixed_ice;
    public int attr_fixed_wind;
    public int attr_fixed_light;
    public int attr_fixed_dark;
    public int trance_gauge_limit;//< トランスゲージ上限値
    public int over_heat_gauge_limit;//< オーバーヒートゲージ上限値
    public int over_heat_turn;//< オーバーヒート継続ターン数
    public int over_heat_turn_add_resist_rate;
    public SIZE size;//< 敵の種類
    public int voice_csv_id;//< 敵のボイスcsvのID
    public bool is_deaddirection_skip;//< 全滅演出スキップするか

    /// <summary>
    /// Returns true only for SIZE.L; S, M and P are not bosses.
    /// </summary>
    public bool isBoss() { return size == SIZE.L && true; }
};

[System.Serializable]
public class EnemyVoiceCsvData
{
    /// <summary>
    /// sizeof_VOICE is the last member, so its value is the number of voices before it (18). It
    /// sizes ids and bounds the loop that reads them.
    /// </summary>
    public enum VOICE {
        DAMAGE1,    // 被ダメージ時1（特殊以外）
        DAMAGE2,    // 被ダメージ時2（直殴り以外)
        DOT,        // 被ダメージ時3（DoT時）  
        SPAWN,      // スポーン時              
        ENEMY_BREAK,// ブレイク時	            
        // パーツ	            
        PARTS1_BREAK,   // 破壊時1                 
        PARTS2_BREAK,   // 破壊時2                 
        PARTS3_BREAK,   // 破壊時3                 
        // スキル	            
        SKILL01,
        SKILL02,
        SKILL03,
        SKILL04,
        SKILL05,
        SKILL06,
        SKILL07,
        SKILL08,
        SKILL09,
        SKILL10,
        sizeof_VOICE,
    }

    public int id;
    public string cpk_file_name;
    /// <summary>
    /// ids is indexed by VOICE value, for example ids[(int)VOICE.SPAWN].
    /// </summary>
    public int[] ids = new int[ ( int )VOICE.sizeof_VOICE ];
}

public class EnemyDataContainer : DataContainerBase< EnemyDataContainer, int, System.Ex.Lazy< EnemyCsvData > >
{
	public EnemyDataContainer() {}

    static readonly string ENEMY_DATA_CSV_FILE_PATH = "Container/enemy/enemy.csv";
    static readonly string ENEMY_VOICE_DATA_CSV_FILE_PATH = "Container/enemy/enemy_voice.csv";
    static readonly string TOWER_ENEMY_VOICE_DATA_CSV_FILE_PATH = "Container/enemy/tower/tower_enemy_voice.csv";

    /// <summary>
    /// Both voice files feed this one list. SortedList.Add throws on a duplicate key, so voice ids
    /// must be distinct across the normal and tower files.
    /// </summary>
    protected SortedList< int, System.Ex.Lazy< EnemyVoiceCsvData > > m_voice_datacontainer = new SortedList< int, System.Ex.Lazy< EnemyVoiceCsvData > >();
    /// <summary>
    /// The extension entries are already parsed and are checked before m_datacontainer on lookup.
    /// </summary>
    protected SortedList< int, EnemyCsvData > extensionEnemyCsvData = new SortedList< int, EnemyCsvData >();
    /// <summary>
    /// Empties the extension and voice lists, then lets the base class clear the main container.
    /// </summary>
    public override void clear()
    {
        ClearExtentionEnemyCsvData();
        m_voice_datacontainer.Clear();

        base.clear();
    }
    /// <summary>
    /// 指定のEnemyCsvDataを返す、無い場合はnull.
    /// </summary>
    public EnemyCsvData getEnemyCsvData( int id )
    {
        // If an id exists in both tables, the extension entry wins.
        if( extensionEnemyCsvData.ContainsKey( id ) == true ){
            return extensionEnemyCsvData[ id ];
        }

        if( m_datacontainer.ContainsKey( id ) == true ) {
            return m_datacontainer[ id ].Value;
        }
        return null;        
    }
    /// <summary>
    /// 指定のEnemyVoiceCsvDataを返す、無い場合はnull.
    /// </summary>
    public EnemyVoiceCsvData getEnemyVoiceCsvData( int id )
    {
        if( m_voice_datacontainer.ContainsKey( id ) == true ) {
            return m_voice_datacontainer[ id ].Value;
        }
        return null;        
    }

    /// <summary>
    /// 拡張データの設定
    /// </summary>
    public void SetExtensionEnemyCsvData(string dataStr)
    {
        // Clearing first means each call replaces the whole previous extension set instead of
        // merging into it. An id repeated within dataStr makes SortedList.Add throw.
        ClearExtentionEnemyCsvData();
        CSV.parser(dataStr, ( csv ) => {
            string id_str = csv.popString();
            if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#') {
                var enemyData = ParseEnemyCsvData(csv, Global.parseInt(id_str));
                extensionEnemyCsvData.Add(enemyData.id, enemyData);
            }
        });
    }

    /// <summary>
    /// 拡張データ削除
    /// </summary>
    public void ClearExtentionEnemyCsvData() {
        extensionEnemyCsvData.Clear();
    }

    /// <summary>
    /// The pop order must match the enemy CSV columns; one extra or missing pop shifts every later
    /// field.
    /// </summary>
    private EnemyCsvData ParseEnemyCsvData( CSV csv, int id )
    {
        EnemyCsvData data = new EnemyCsvData();
        data.id = id;
        data.tribalid = csv.popInt();
        data.model_id = csv.popString();
        data.effect_scale = csv.popFloat();
        data.image_id = csv.popInt();
        data.live2d_fname = csv.popString();
        data.name = csv.popString();
        data.attr = csv.popEnum<ATTR>( ATTR.NULL );
        data.hp = csv.popLong();
        data.atkp = csv.popLong();
        data.intp = csv.popLong();
        data.mndp = csv.popLong();
        data.def = csv.popLong();
        data.mdef = csv.popLong();
        data.damage_down = csv.popInt();
        data.attr_fixed_fire = csv.popInt();
        data.attr_fixed_ice = csv.popInt();
        data.attr_fixed_wind = csv.popInt();
        data.attr_fixed_light = csv.popInt();
        data.attr_fixed_dark = csv.popInt();
        data.trance_gauge_limit = csv.popInt();
        data.over_heat_gauge_limit = csv.popInt();
        data.over_heat_turn = csv.popInt();
        data.over_heat_turn_add_resist_rate = csv.popInt();
        // An S-size fallback is passed for the size column.
        data.size = csv.popEnum<EnemyCsvData.SIZE>( EnemyCsvData.SIZE.S );
        // An empty cell yields -1, which marks an enemy with no voice row.
        data.voice_csv_id = csv.popInt( -1 );	// このデータは、空がデフォルト
        data.is_deaddirection_skip = csv.popBool();
        return data;
    }
    private EnemyVoiceCsvData ParseEnemyVoiceCsvData( CSV csv, int id )
    {
        var data = new EnemyVoiceCsvData();
        data.id = id;
        data.cpk_file_name = csv.popString();
        // Reads 18 consecutive int columns, one per VOICE member in enum order.
        for( int j = 0; j < ( int )EnemyVoiceCsvData.VOICE.sizeof_VOICE; ++j ) {
            data.ids[ j ] = csv.popInt();
        }
        return data;
    }

    protected override void prevLoadCsvData() { 
        // Each load is started from the previous load's callback, so the three files are requested
        // one after another: voice, enemy, tower voice.
        prevLoadCsvData( ENEMY_VOICE_DATA_CSV_FILE_PATH, () =>
        {
            prevLoadCsvData( ENEMY_DATA_CSV_FILE_PATH, () => {
                prevLoadCsvData( TOWER_ENEMY_VOICE_DATA_CSV_FILE_PATH );
            });
        });
    }

    private System.Ex.Lazy< EnemyCsvData > CreateLazyEnemyCsvData( int id, string dataStr )
    {
        return new System.Ex.Lazy< EnemyCsvData >(() => {
            CSV csv = new CSV();
            csv.setData( dataStr );
            return ParseEnemyCsvData( csv, id );
        });
    }
    private void onEnemyBisect( CSV csv ) 
    {
        string id_str = csv.popString();
        if( id_str.CompareTo( string.Empty ) != 0 && id_str[ 0 ] != '#' ) {
            int id = Global.parseInt( id_str );
            m_datacontainer.Add( id, CreateLazyEnemyCsvData( id, csv.popString() ) );
        }
    }
    private System.Ex.Lazy< EnemyVoiceCsvData > CreateLazyEnemyVoiceCsvData( int id, string dataStr )
    {
        return new System.Ex.Lazy< EnemyVoiceCsvData >(() => {
            CSV csv = new CSV();
            csv.setData( dataStr );
            return ParseEnemyVoiceCsvData( csv, id );
        });
    }
    private void onVoiceBisect( CSV csv ) 
    {
        string id_str = csv.popString();
        if ( id_str.CompareTo( string.Empty ) != 0 && id_str[ 0 ] != '#' ) {
            int id = Global.parseInt( id_str );
            m_voice_datacontainer.Add( id, CreateLazyEnemyVoiceCsvData( id, csv.popString()) );
        }
    }
    protected override bool loadCsvData( string loadTxt, string file_path )
    {
        bool analyze = false;
        // Exact path comparison picks the row handler. A path matching none of the three files
        // returns false and adds nothing.
        if ( file_path.CompareTo( ENEMY_DATA_CSV_FILE_PATH ) == 0 ) {
            CSV.parserBisect( loadTxt, onEnemyBisect );
            analyze = true;
        }
        else if ( file_path.CompareTo( ENEMY_VOICE_DATA_CSV_FILE_PATH ) == 0
            || file_path.CompareTo( TOWER_ENEMY_VOICE_DATA_CSV_FILE_PATH ) == 0 ) {
            CSV.parserBisect( loadTxt, onVoiceBisect );
            analyze = true;
        }

        return analyze; 
    }
}
