/*
 * Loads battle effect definitions from eight CSV files, one per effect kind, into a single list.
 * It then picks the effect to play for a battle event. loadCsvData chooses a Parser<T> for each
 * file. Each row gives a target, an effect name and a position, followed by columns that the
 * matching IBattleFxParam type reads itself. getBattleFxCsvData returns the first list entry whose
 * kind, target and param-specific test accept the caller's arguments. Because entries are kept in
 * file and row order, a row placed earlier in its CSV wins over any later row that would also
 * match.
 */
using System.Collections.Generic;

/// <summary>
/// バトルのエフェクトデータContainer
/// </summary>
public class BattleFxDataContainer : DataContainerBase< BattleFxDataContainer >
{
	#region constant
	private const string DAMAGE_FX_DATA_CSV_FILE_PATH           = "Container/effect/damage_fx.csv";
    private const string HEAL_FX_DATA_CSV_FILE_PATH             = "Container/effect/heal_fx.csv";
    private const string BUFF_FX_DATA_CSV_FILE_PATH             = "Container/effect/buff_fx.csv";
    private const string BUFF_RELEASE_FX_DATA_CSV_FILE_PATH     = "Container/effect/buff_release_fx.csv";
    private const string BUFF_EFFECT_FX_DATA_CSV_FILE_PATH      = "Container/effect/buff_effect_fx.csv";
    private const string BUFF_EFFECT_COUNT_FX_DATA_CSV_FILE_PATH = "Container/effect/buff_effect_count_fx.csv";
    private const string ACT_FX_DATA_CSV_FILE_PATH              = "Container/effect/act_fx.csv";
    private const string APPEND_CARD_FX_DATA_CSV_FILE_PATH      = "Container/effect/append_card_fx.csv";
    #endregion

    #region Dictionary(Cache)
    /// <summary>
    /// Declared here but not read or written anywhere in this class.
    /// </summary>
    private static Dictionary< string, int > _dictionary;

    #endregion

	/// <summary>
	/// Holds every loaded effect in load order. The order is the search priority used by
	/// getBattleFxCsvData.
	/// </summary>
	private List< BattleFxCsvData > m_battle_fx_list = new List< BattleFxCsvData >();
	/// <summary>
	/// クリア
	/// </summary>
	public override void clear()
	{
		m_battle_fx_list.Clear();
		base.clear();
	}

	/// <summary>
	/// エフェクトデータ取得
	/// </summary>
	public BattleFxCsvData getBattleFxCsvData( BattleFx.TYPE type, BattleFxCsvData.TARGET target, params object[] args )
	{
		// List.Find returns the first match or null. A row whose target is NONE acts as a wildcard
		// for any target. args is passed unchanged to the row's CompareFunc, so its length and
		// element types must fit that row's kind.
		return m_battle_fx_list.Find( ( BattleFxCsvData d ) => {
			if( d.type != type ) {
				return false;
			}
			if( d.target != BattleFxCsvData.TARGET.NONE && d.target != target ) {
				return false;
			}
			return d.param.CompareFunc( args );
		} );
	}

	/// <summary>
	/// BattleFxCsvDataのパース
	/// </summary>
	private bool TryParseBattleFxCsvData( CSV csv, out BattleFxCsvData value )
	{
		value = null;
		string s	= csv.popString( string.Empty );
		// The first cell is both the comment marker and the target enum name. Empty or '#' rows
		// are dropped.
		if( s.CompareTo( string.Empty ) == 0 || s[ 0 ] == '#') {
			return false;
		}
		string fx_name	= csv.popString( string.Empty );
		// Rows without an effect name are skipped without error, so the list never holds an entry
		// with an empty fx_name.
		if( string.IsNullOrEmpty( fx_name ) ) {
			return false;
		}

		value					= new BattleFxCsvData();
		value.fx_name			= fx_name;
		// An unknown target name falls back to NONE, which makes the row match any target.
		value.target			= Global.parseEnum( s, BattleFxCsvData.TARGET.NONE );
		value.effect_pos		= csv.popEnum( BUFF_EFFECT_POS.TARGET );
		return true;
	}

    private void Parser<ParamType>(CSV csv) where ParamType : IBattleFxParam, new()
    {
        BattleFxCsvData value;
        if (TryParseBattleFxCsvData(csv, out value))
        {
            // The param is set before the entry joins the list, so the type property never sees a
            // null param for listed entries.
            value.param = new ParamType();
            value.param.Parse(csv);
            m_battle_fx_list.Add(value);
        }
    }

	#region データ
	/// <summary>
	/// データcsv読み込み開始
	/// </summary>
	protected override void prevLoadCsvData()
	{
        prevLoadCsvData(DAMAGE_FX_DATA_CSV_FILE_PATH, null);
        prevLoadCsvData(HEAL_FX_DATA_CSV_FILE_PATH, null);
        prevLoadCsvData(BUFF_FX_DATA_CSV_FILE_PATH, null);
        prevLoadCsvData(BUFF_RELEASE_FX_DATA_CSV_FILE_PATH, null);
        prevLoadCsvData(BUFF_EFFECT_FX_DATA_CSV_FILE_PATH, null);
        prevLoadCsvData(BUFF_EFFECT_COUNT_FX_DATA_CSV_FILE_PATH, null);
        prevLoadCsvData(ACT_FX_DATA_CSV_FILE_PATH, null);
        prevLoadCsvData(APPEND_CARD_FX_DATA_CSV_FILE_PATH, null);
    }

	/// <summary>
	/// データcsv読み込み
	/// </summary>
	protected override bool loadCsvData( string csv_data, string file_path )
    {
        switch (file_path)
        {
            // Every known path returns true regardless of how many rows parsed; only an unknown
            // path reports failure.
            case DAMAGE_FX_DATA_CSV_FILE_PATH:            CSV.parser(csv_data, Parser<BattleFx.Damage>); return true;
            case HEAL_FX_DATA_CSV_FILE_PATH:              CSV.parser(csv_data, Parser<BattleFx.Heal>); return true;
            case BUFF_FX_DATA_CSV_FILE_PATH:              CSV.parser(csv_data, Parser<BattleFx.Buff>); return true;
            case BUFF_RELEASE_FX_DATA_CSV_FILE_PATH:      CSV.parser(csv_data, Parser<BattleFx.BuffRelease>); return true;
            case BUFF_EFFECT_FX_DATA_CSV_FILE_PATH:       CSV.parser(csv_data, Parser<BattleFx.BuffEffect>); return true;
            case BUFF_EFFECT_COUNT_FX_DATA_CSV_FILE_PATH: CSV.parser(csv_data, Parser<BattleFx.BuffEffectCount>); return true;
            case ACT_FX_DATA_CSV_FILE_PATH:               CSV.parser(csv_data, Parser<BattleFx.Act>); return true;
            case APPEND_CARD_FX_DATA_CSV_FILE_PATH:       CSV.parser(csv_data, Parser<BattleFx.AppendCard>); return true;
        }

        return false;
    }
    #endregion
}

/// <summary>
/// バトルエフェクトのCSVデータ
/// </summary>
public class BattleFxCsvData
{
	public enum TARGET
	{
		/// <summary>
		/// NONE is the wildcard value when effects are looked up.
		/// </summary>
		NONE = 0,
		ARTHUR,
		ENEMY,
		PARTNER,	// the other side's arthur in PvP
	}
	public TARGET target;
	public BUFF_EFFECT_POS effect_pos;
	public string fx_name				= string.Empty;
    public IBattleFxParam param;

    public BattleFx.TYPE type
    {
        get
        {
            // The kind comes from the param object, so it is fixed by which file the row was
            // loaded from.
            return param.GetFxType();
        }
    }
}

namespace BattleFx
{
    class Damage : IBattleFxParam
    {
        public int    val;
        public int    attr;

        public TYPE GetFxType()
        {
            return TYPE.DAMAGE;
        }

        public void Parse(CSV csv)
        {
			val  = csv.popInt( 0 );
            attr = csv.popEnum2Int<ATTR>( -1 );
        }

        /// <summary>
        /// args[0] is the damage amount and args[1] the attribute, both boxed as int; unboxing
        /// another type throws InvalidCastException. Example: a row with val 1000 listed before one
        /// with val 0 is chosen for damage 1500, while damage 500 falls through to the val 0 row.
        /// </summary>
        public bool CompareFunc( params object[] args ) {
			if( val > (int)args[ 0 ] ) {
				return false;
			}
			// An attribute of -1, from an empty column, accepts any attribute.
			if( attr != -1 && attr != (int)args[ 1 ] ) {
				return false;
			}
			return true;
		}
    }
    class Heal : IBattleFxParam
    {
        public int val;

        public TYPE GetFxType()
        {
            return TYPE.HEAL;
        }

        public void Parse(CSV csv)
        {
			val = csv.popInt( 0 );
		}

		public bool CompareFunc( params object[] args )
        {
			// A row matches only when the heal amount is below val. Example: val 100 matches a
			// heal of 50 but not 100.
			if( val <= (int)args[ 0 ]) {
				return false;
			}
			return true;
        }
    }
    class Buff : IBattleFxParam
    {
		BATTLE_BUFF buff;
		int role;
		int attr;

        public TYPE GetFxType()
        {
            return TYPE.BUFF;
        }

        public void Parse(CSV csv)
        {
			buff = csv.popEnum( BATTLE_BUFF.sizeof_BATTLE_BUFF );
			role = csv.popEnum2Int<SKILL_ROLE_BATTLE_PARAM>( -1 );
			attr = csv.popEnum2Int<ATTR>( -1 );
		}

		public bool CompareFunc( params object[] args )
        {
			// All three values must match exactly. Empty role or attribute columns give -1, which
			// matches only a caller that also passes -1.
			if( buff != (BATTLE_BUFF)args[ 0 ] ) {
				return false;
			}
			if( role != (int)args[ 1 ]  ) {
				return false;
			}
			if( attr != (int)args[ 2 ] ) {
				return false;
			}
			return true;
		}
	}
    class BuffRelease : IBattleFxParam
    {
        int target;

        public TYPE GetFxType()
        {
            return TYPE.BUFF_RELEASE;
        }

        public void Parse(CSV csv)
        {
			target = csv.popInt( 0 );
        }

		public bool CompareFunc( params object[] args )
        {
			// Exact match on the integer in args[0].
			if( target != (int)args[ 0 ] ) {
				return false;
			}
			return true;
        }
    }
    class BuffEffect : IBattleFxParam
    {
		BATTLE_BUFF buff;
		int role;
		int attr;

        public TYPE GetFxType()
        {
            return TYPE.BUFF_EFFECT;
        }

        public void Parse(CSV csv)
        {
			buff = csv.popEnum( BATTLE_BUFF.sizeof_BATTLE_BUFF );
			role = csv.popEnum2Int<SKILL_ROLE_BATTLE_PARAM>( -1 );
			attr = csv.popEnum2Int<ATTR>( -1 );
		}

        public bool CompareFunc( params object[] args )
        {
			if( buff != (BATTLE_BUFF)args[ 0 ] ) {
				return false;
			}
			if( role != (int)args[ 1 ] ) {
				return false;
			}
			if( attr != (int)args[ 2 ] ) {
				return false;
			}

			return true;
        }
    }
    class BuffEffectCount : IBattleFxParam
    {
		BATTLE_BUFF buff;
		int remain;
		int val;

        public TYPE GetFxType()
        {
            return TYPE.BUFF_EFFECTCOUNT;
        }

		public void Parse( CSV csv )
        {
			buff = csv.popEnum( BATTLE_BUFF.sizeof_BATTLE_BUFF );
			remain = csv.popInt( 0 );
			val = csv.popInt( 0 );
		}

        public bool CompareFunc( params object[] args )
        {
			if( buff != (BATTLE_BUFF)args[ 0 ] ) {
				return false;
			}
			// A remain of -1 ignores the remaining count. Otherwise the row needs args[1] to be at
			// least remain. An empty remain cell parses as 0, not -1.
			if( remain != -1 && remain > (int)args[ 1 ] ) { 
				return false;
			}
			switch( buff ) {
			case BATTLE_BUFF.ATTACK_BARRIER:
				// For ATTACK_BARRIER the comparison is reversed: the row matches while args[2] is
				// at most val.
				if( val < (int)args[ 2 ] ) {
					return false;
				}
				break;
			default:
				// Example: val 3 matches args[2] of 3 or more; val -1 matches any value.
				if( val != -1 && val > (int)args[ 2 ] ) {
					return false;
				}
				break;
			}

			return true;
        }
    }
    class Act : IBattleFxParam
    {
		BATTLE5_RESULT_CMD cmd;
		int val;

        public TYPE GetFxType()
        {
            return TYPE.ACT;
        }

        public void Parse(CSV csv)
        {
            cmd = csv.popEnum( BATTLE5_RESULT_CMD.sizeof_BATTLE5_RESULT_CMD );
            val = csv.popInt( 0 );
        }

        public bool CompareFunc( params object[] args )
        {
			if( cmd != (BATTLE5_RESULT_CMD)args[ 0 ] ) {
				return false;
			}

			switch( cmd ) {
			case BATTLE5_RESULT_CMD.DMG:
				// Only DMG commands compare args[1] with val; for every other command, args beyond
				// the first are not read.
				if( val != (int)args[ 1 ] ) {
					return false;
				}
				break;

			// 省略系
			default:
				break;
			}

			return true;
        }
    }
    class AppendCard : IBattleFxParam
    {
		BATTLE5_CARD_TYPE type;

        public TYPE GetFxType()
        {
            return TYPE.APPEND_CARD;
        }

        public void Parse(CSV csv)
        {
            type = csv.popEnum( BATTLE5_CARD_TYPE.sizeof_BATTLE5_CARD_TYPE );
        }

		public bool CompareFunc( params object[] args )
        {
			// Exact match on the card type passed in args[0].
			if( type != (BATTLE5_CARD_TYPE)args[ 0 ] ) {
				return false;
			}
			return true;
        }
    }
}
