/*
 * Builds enemy AI order records from one CSV file and keeps them in a container keyed by id,
 * parsing each row only when it is first read. loadCsvData passes the text to CSV.parserBisect,
 * which calls onCsvBisect for each row. That callback pops the id cell and a second string, and
 * wraps the string in a Lazy that later re-reads it through a fresh CSV. ParserEnemyAIOrderCsvData
 * then pops the cells in a fixed order: party, trance gauge, four HP bounds, turn flags, the loop
 * turn value and its flags, and finally the trigger, whose parameter cells ParseTrigger reads
 * according to the trigger type. The pop order must match the column order of the file, because
 * each pop moves the same cursor forward.
 */
using System;
using System.Collections.Specialized;

[Serializable]
public class EnemyAIOrderCsvData
{
    /// <summary>
    /// HP bounds are read in field order: low, high, parent_low, then parent_high.
    /// </summary>
    [System.Serializable]
    public class Hp {
        public long low;
        public long high;
        public long parent_low;
        public long parent_high;
    }

	/// <summary>
	/// Each turn column sets one bit of a BitVector32, using the mask 1 &lt;&lt; i for column i.
	/// For example, if columns 0 and 2 are true and column 1 is false, turn.Data is 1 + 4 = 5.
	/// </summary>
	[System.Serializable]
	public class Turn {
		public BitVector32 turn = new BitVector32(0);
		public int loop_turn_turn;
		public BitVector32 loop_turn = new BitVector32(0);
	}

	/// <summary>
	/// param always has Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX slots. Enum cells are stored as
	/// their int values, so one long array can hold every trigger layout.
	/// </summary>
	[System.Serializable]
	public class Trigger {
		public ENEMY_AI_ORDER_TRIGGER trigger;
		public long[] param = new long[Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX];

		/// <summary>
		/// A single instance is returned by ParseTrigger for every row whose trigger is NULL, so
		/// all those rows share it, and changing it changes what each of them sees.
		/// </summary>
		public static readonly Trigger Empty = new Trigger();
	}

    public int id;
    public ENEMY_AI_ORDER_PARTY party;
    public ENEMY_AI_ORDER_TRANCE_GAUGE trance_gauge;
    public Hp hp = new Hp();
	public Turn turn = new Turn();
	/// TRIGGER
	public Trigger trigger;
}
/// <summary>
/// Entries are Lazy wrappers, so a row's cells are parsed only when its Value is first read.
/// </summary>
public class EnemyAIOrderDataContainer : DataContainerBase< EnemyAIOrderDataContainer, int, System.Ex.Lazy< EnemyAIOrderCsvData > >
{
	public EnemyAIOrderDataContainer() {}

    static readonly string ENEMY_AI_ORDER_DATA_CSV_FILE_PATH = "Container/enemy/enemy_ai_order.csv";

    /// <summary>
    /// 指定のEnemyAIOrderCsvDataを返す、無い場合はnull.
    /// </summary>
    public EnemyAIOrderCsvData getEnemyAIOrderCsvData( int id )
    {
        // Reading Value here runs the row parser on the first lookup of that id; later lookups get
        // the same parsed object back.
        if( m_datacontainer.ContainsKey( id ) == true ) {
            return m_datacontainer[ id ].Value;
        }
        return null;        
    }
    /// <summary>
    /// Passes this container's single CSV path to the base class loader.
    /// </summary>
    protected override void prevLoadCsvData() { 
        prevLoadCsvData( ENEMY_AI_ORDER_DATA_CSV_FILE_PATH );
    }

	/// <summary>
	/// The pop order below must match the column order. Reading one cell too many or too few shifts
	/// every later field, including the trigger.
	/// </summary>
	private EnemyAIOrderCsvData ParserEnemyAIOrderCsvData(CSV csv, int id) {
		EnemyAIOrderCsvData d = new EnemyAIOrderCsvData();
		d.id = id;
		d.party = csv.popEnum<ENEMY_AI_ORDER_PARTY>(ENEMY_AI_ORDER_PARTY.NULL);
		d.trance_gauge = csv.popEnum<ENEMY_AI_ORDER_TRANCE_GAUGE>(ENEMY_AI_ORDER_TRANCE_GAUGE.NULL);

		d.hp.low = csv.popLong();
		d.hp.high = csv.popLong();
		d.hp.parent_low = csv.popLong();
		d.hp.parent_high = csv.popLong();
		for( int i = 0; i < Const.ENEMY_AI_ORDER_TURN_CONDITION_MAX; ++i ) {
			// Loops Const.ENEMY_AI_ORDER_TURN_CONDITION_MAX times, one bool column per bit,
			// starting at bit 0.
			d.turn.turn[ ( 1 << i ) ] = csv.popBool();
		}
		// This int column sits between the two flag groups, so it must be popped after the turn
		// flags and before the loop turn flags.
		d.turn.loop_turn_turn = csv.popInt();
		for( int i = 0; i < Const.ENEMY_AI_ORDER_LOOP_TURN_CONDITION_MAX; ++i ) {
			d.turn.loop_turn[ ( 1 << i ) ] = csv.popBool();
		}

		/// TRIGGER
		d.trigger = ParseTrigger(csv);
		return d;
	}

    private System.Ex.Lazy< EnemyAIOrderCsvData > CreateLazyEnemyAIOrderCsvData( int id, string dataStr )
    {
        // The closure captures id and dataStr, and each call builds a new CSV over the stored
        // string. Rows therefore never share a cursor, and parsing can happen in any order.
        return new System.Ex.Lazy< EnemyAIOrderCsvData >(() => {
            CSV csv = new CSV();
            csv.setData( dataStr );
            return ParserEnemyAIOrderCsvData(csv, id);
        });
    }
    
    private void onCsvBisect( CSV csv ) 
    {
        string id_str = csv.popString();
        // Skips rows with an empty id and rows whose id starts with '#'. The empty check comes
        // first, so id_str[0] is never read from an empty string.
        if( id_str.CompareTo( string.Empty ) != 0 && id_str[ 0 ] != '#' ) {
            int id = Global.parseInt( id_str );
            m_datacontainer.Add( id, CreateLazyEnemyAIOrderCsvData( id, csv.popString() ) );
        }
    }
    protected override bool loadCsvData( string loadTxt, string file_path )
    {
        // A null text logs a warning and returns false, and no rows are added.
        if( loadTxt == null ) {
            Dbg.LogWarning( "not found enemy ai order csv data!! file_path=" + file_path );
            return false;
        }

        CSV.parserBisect( loadTxt, onCsvBisect );
        return true;
    }

	/// <summary>
	/// TRIGGER
	/// </summary>
	private EnemyAIOrderCsvData.Trigger ParseTrigger(CSV csv) {
		// The trigger type is the first trigger cell. NULL is the fallback passed to popEnum, and
		// a NULL result takes the shared Empty instance below.
		ENEMY_AI_ORDER_TRIGGER trigger = csv.popEnum<ENEMY_AI_ORDER_TRIGGER>(ENEMY_AI_ORDER_TRIGGER.NULL);
		if( trigger == ENEMY_AI_ORDER_TRIGGER.NULL ) {
			// Skipping the parameter cells makes a NULL trigger consume as many cells as a typed
			// trigger does, so the cursor ends at the same column either way.
			csv.skip( Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX );
			return EnemyAIOrderCsvData.Trigger.Empty;
		}
		else {
			EnemyAIOrderCsvData.Trigger t = new EnemyAIOrderCsvData.Trigger();
			t.trigger = trigger;
			// Every case below pops exactly param.Length cells. Only the reading of each slot
			// changes: slots named by an enum go through popEnum2Int, and the rest are read as
			// plain longs.
			switch( t.trigger ) {
			case ENEMY_AI_ORDER_TRIGGER.BAD_STATUS:
				for( int i = 0; i < t.param.Length; ++i ) {
					t.param[ i ] = csv.popEnum2Int<BAD_STATUS>();
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_NOW_TURN:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_BY_USER:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_BY_ENEMY:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_BY_ENEMY_AND:
				for( int i = 0; i < t.param.Length; ++i ) {
					t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_KIND_DEBUFF>();
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_BUFF:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_BUFF_BY_USER:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_BUFF_NOW_TURN_BY_USER:
				for( int i = 0; i < t.param.Length; ++i ) {
					t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_KIND_BUFF>();
				}
				break;
			// Slot 0 is an enemy type; slots 1 onward are numbers.
			case ENEMY_AI_ORDER_TRIGGER.DEAD_COUNT:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.ATTR:
				for( int i = 0; i < t.param.Length; ++i ) {
					t.param[ i ] = csv.popEnum2Int<ATTR>();
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.ENEMY_DEAD:
			case ENEMY_AI_ORDER_TRIGGER.ENEMY_ALIVE:
			case ENEMY_AI_ORDER_TRIGGER.ENEMY_ALIVE_OR:
				for( int i = 0; i < t.param.Length; ++i ) {
					t.param[ i ] = csv.popEnum2Int<ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE>();
				}
				break;
			// Slot 0 is a physics type; slots 1 onward are numbers.
			case ENEMY_AI_ORDER_TRIGGER.DAMAGE_NUM:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_PHYSICS_TYPE>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.SKILL_KIND:
				for( int i = 0; i < t.param.Length; ++i ) {
					t.param[ i ] = csv.popEnum2Int<SKILL_KIND>();
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.ENCHANT_DAMAGE:
			case ENEMY_AI_ORDER_TRIGGER.USER_CURSE:
			case ENEMY_AI_ORDER_TRIGGER.USER_BLESS:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ATTR>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			// Slot 0 is an ARTHUR_TYPE, slot 1 is a battle parameter, and the remaining slots are
			// numbers.
			case ENEMY_AI_ORDER_TRIGGER.USER_PARAM_ONE:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ARTHUR_TYPE>();
					}
					else if( i == 1 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_BATTLE_PARAM>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.USER_PARAM_RANK:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_BATTLE_PARAM>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.USER_HP_RATE_ONE:
			case ENEMY_AI_ORDER_TRIGGER.DEAL_NUM_ONE:
			case ENEMY_AI_ORDER_TRIGGER.USER_HAND_NUM_ONE:
			case ENEMY_AI_ORDER_TRIGGER.USER_DEAD:
			case ENEMY_AI_ORDER_TRIGGER.USER_BURST_GAUGE_VALUE:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ARTHUR_TYPE>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			// Slot 0 picks the enemy type; every later slot is a debuff kind.
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_BY_ENEMY_ONE:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_BY_ENEMY_ONE_AND:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE>();
					}
					else {
						t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_KIND_DEBUFF>();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_BY_USER_ONE:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_BY_USER_ONE_AND:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ARTHUR_TYPE>();
					}
					else {
						t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_KIND_DEBUFF>();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_BUFF_BY_USER_ONE:
			case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_BUFF_BY_USER_ONE_AND:
			case ENEMY_AI_ORDER_TRIGGER.USER_CARD_BUFF:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ARTHUR_TYPE>();
					}
					else {
						t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_KIND_BUFF>();
					}
				}
				break;
			// Slots 0, 3 and 4 are enums (enemy type, ATTR, physics type). Slots 1, 2 and 5 onward
			// are longs. For example, with six slots, slots 1, 2 and 5 are numbers.
			case ENEMY_AI_ORDER_TRIGGER.ATTACK_AND_ENCHANT_DAMAGE:
			case ENEMY_AI_ORDER_TRIGGER.ATTACK_AND_ENCHANT_DAMAGE_TURN_APPOINT:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE>();
					}
					else if( i == 3 ) {
						t.param[ i ] = csv.popEnum2Int<ATTR>();
					}
					else if( i == 4 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_PHYSICS_TYPE>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			// This is the same layout as the case above, except slot 5 is read as a SKILL_ROLE_DOT
			// enum instead of a long.
			case ENEMY_AI_ORDER_TRIGGER.ALL_DAMAGE:
			case ENEMY_AI_ORDER_TRIGGER.ALL_DAMAGE_TURN_APPOINT:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE>();
					}
					else if( i == 3 ) {
						t.param[ i ] = csv.popEnum2Int<ATTR>();
					}
					else if( i == 4 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_PHYSICS_TYPE>();
					}
					else if( i == 5 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_DOT>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.USER_EXEC_CURSE:
			case ENEMY_AI_ORDER_TRIGGER.USER_EXEC_BLESS:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ATTR>();
					}
					else if( i == 1 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_KIND>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			// Slots 0 to 2 are ARTHUR_TYPE, ATTR and SKILL_KIND in that order, and later slots are
			// numbers. The total variant below drops the leading ARTHUR_TYPE.
			case ENEMY_AI_ORDER_TRIGGER.USER_PLAY_CARD_NUM:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ARTHUR_TYPE>();
					}
					else if( i == 1 ) {
						t.param[ i ] = csv.popEnum2Int<ATTR>();
					}
					else if( i == 2 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_KIND>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.USER_PLAY_CARD_NUM_TOTAL:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ATTR>();
					}
					else if( i == 1 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_KIND>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.TURN_SKILL_ATTACK_DAMAGE:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ATTR>();
					}
					else if( i == 1 ) {
						t.param[ i ] = csv.popEnum2Int<SKILL_PHYSICS_TYPE>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			case ENEMY_AI_ORDER_TRIGGER.USER_BURST_GAUGE_STATE:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ARTHUR_TYPE>();
					}
					else if( i == 1 ) {
						t.param[ i ] = csv.popEnum2Int<USER_BURST_GAUGE_STATE>();
					}
					else {
						t.param[ i ] = csv.popLong();
					}
				}
				break;
			// Slot 1 is a plain number between two enum slots; slots 2 onward are buff kinds.
			case ENEMY_AI_ORDER_TRIGGER.USER_BURST_BUFF:
			case ENEMY_AI_ORDER_TRIGGER.USER_BURST_BUFF_AND:
				for( int i = 0; i < t.param.Length; ++i ) {
					if( i == 0 ) {
						t.param[ i ] = csv.popEnum2Int<ARTHUR_TYPE>();
					}
					else if( i == 1 ) {
						t.param[ i ] = csv.popLong();
					}
					else {
						t.param[ i ] = csv.popEnum2Int<SKILL_ROLE_KIND_BUFF>();
					}
				}
				break;
			// Any trigger type not listed above reads every slot as a plain long.
			default:
				for( int i = 0; i < t.param.Length; ++i ) {
					t.param[ i ] = csv.popLong();
				}
				break;
			}

			return t;
		}
	}
}
