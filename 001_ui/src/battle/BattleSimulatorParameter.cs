/*
 * Holds the editable battle simulator settings: player stats, four decks of ten cards, enemy
 * party, seed and flags. It turns them into the proto UserInfo and CardShowReceiveData that
 * BattleSimulatorRoot passes to GameMgr and CardMgr. card_show_data creates every card before any
 * deck, because creating a card assigns the uniqid that the deck then copies. SaveParameter and
 * LoadParameter write and read the settings as key=value text lines. GetSetSkillid lets a card's
 * set_skillid override a skill ID during battle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

namespace battle
{
	public class BattleSimulatorParameter : BattleManageBase<BattleSimulatorParameter>
	{
		private const int DECK_NUM = 4;
		/// <summary>
		/// DECK_NUM * DECK_CARD_MAX gives the 40 card slots allocated in card_show_data.
		/// </summary>
		private const int DECK_CARD_MAX = 10;

		[System.Serializable]
			public class SimulatorUserData
		{
			public ARTHUR_TYPE arthur_type = ARTHUR_TYPE.MERCENARY;
			public int hp = 10000;
			public int atkp = 10000;
			public int intp = 10000;
			public int mndp = 10000;
		}

		[System.Serializable]
			public class SimulatorCardData
		{
			public int cardid = 10020010;
			public int card_lv = 1;
			public int add_atk = 0;
			public int set_skillid = 0;	// 差し替え用スキルID
			
			/// <summary>
			/// Holds the uniqid written by CreateCardInfo; it stays 0 until a card is created from
			/// this entry.
			/// </summary>
			private long m_cardid = 0;
			
			public SimulatorCardData(int _cardid, int _card_lv, int _add_atk, int _set_skillid)
			{
				cardid = _cardid;
				card_lv = _card_lv;
				add_atk = _add_atk;
				set_skillid = _set_skillid;
			}
			
			public long uniqid
			{
				get { return m_cardid; }
				set { m_cardid = value; }
			}

			
		}
		
		[System.Serializable]
		public class SimulatorDeckData
		{
			public ARTHUR_TYPE arthur_type;
			public JOB_TYPE job_type;
			
			/// <summary>
			/// Every deck starts with the same ten card IDs at level 1 with no additions.
			/// </summary>
			public SimulatorCardData[] cards = new SimulatorCardData[DECK_CARD_MAX]{
				new SimulatorCardData(99000050,1,0,0),
				new SimulatorCardData(99000051,1,0,0),
				new SimulatorCardData(99000052,1,0,0),
				new SimulatorCardData(99000053,1,0,0),
				new SimulatorCardData(99000054,1,0,0),
				new SimulatorCardData(99000055,1,0,0),
				new SimulatorCardData(99000056,1,0,0),
				new SimulatorCardData(99000057,1,0,0),
				new SimulatorCardData(99000058,1,0,0),
				new SimulatorCardData(99000059,1,0,0),
			};
			
			public SimulatorDeckData(ARTHUR_TYPE arthur_type_)
			{
				arthur_type = arthur_type_;
				// job_type takes the same numeric value as arthur_type.
				job_type = (JOB_TYPE)arthur_type;
			}
		}
		
		
		public SimulatorUserData m_user = new SimulatorUserData();
		
		public SimulatorDeckData[] m_decks = new SimulatorDeckData[DECK_NUM]{
			new SimulatorDeckData(ARTHUR_TYPE.MERCENARY),
			new SimulatorDeckData(ARTHUR_TYPE.MILLIONAIRE),
			new SimulatorDeckData(ARTHUR_TYPE.THIEF),
			new SimulatorDeckData(ARTHUR_TYPE.SINGER),
		};
		
		public int m_enemy_partyid = 90000005;

		public ENEMY_TYPE m_enemy_type;
		public int m_mapid;
		public int m_seed = 1;
		/// <summary>
		/// Any value above 0 makes Awake replace m_seed with a random value.
		/// </summary>
		public int m_is_seed_random = 1;
		public int m_is_shuffle = 1;
		public int m_is_deck_print = 1;
		
		
		/// <summary>
		/// Never reset, so a second read of card_show_data continues the numbering: the first read
		/// gives 1 to 40, the second 41 to 80.
		/// </summary>
		private int m_next_uniqid = 1;

		void CreateCardInfo(ref proto.CardInfo card, SimulatorCardData sim_card)
		{
			// A new CardInfo replaces whatever the ref slot held; ref lets the caller pass an
			// array element.
			card = new proto.CardInfo();

			card.cardid = sim_card.cardid;
			CardCsvData card_csv = TSingleton<CardDataContainer>.Instance.getCardCsvData(card.cardid);
			if(card_csv != null)
			{				
				card.lv = sim_card.card_lv;
				card.hp		= card_csv.param_init.hp;
				// add_atk is added to the CSV base attack. The stats are always the CSV initial
				// values, whatever card_lv is set.
				card.atkp 	= card_csv.param_init.atkp + sim_card.add_atk;
				card.intp 	= card_csv.param_init.intp;
				card.mndp 	= card_csv.param_init.mndp;
			}
			else
			{
				// An unknown card ID falls back to card 10010010 at level 1, and the stats are
				// left at their defaults.
				card.cardid = 10010010;
				card.lv = 1;
			}
			
			
			sim_card.uniqid = m_next_uniqid;
			card.uniqid = m_next_uniqid;
			m_next_uniqid++;
		}
		
		void CreateDeckInfo(ref proto.DeckInfo deck, SimulatorDeckData sim_deck)
		{
			deck = new proto.DeckInfo();
			deck.arthur_type 	= (sbyte)sim_deck.arthur_type;
			deck.job_type 		= (sbyte)sim_deck.job_type;
			deck.idx = 0;
			
			// Only the deck matching the user's arthur type is marked active and rental; the other
			// decks keep the default values.
			if(m_user.arthur_type == sim_deck.arthur_type)
			{
				deck.is_active = 1;
				deck.is_rental = 1;
			}

			deck.card_uniqid = new long[DECK_CARD_MAX];
			for(int i=0; i<DECK_CARD_MAX; i++)
			{
				// Copies uniqids already assigned by CreateCardInfo; a deck built before its cards
				// would hold zeros.
				deck.card_uniqid[i] = sim_deck.cards[i].uniqid;
			}
			deck.support_card_uniqid = new long[Const.SUPPORT_DECK_CARD_MAX];
			deck.sphr_uniqid = new long[Const.DECK_SPHR_MAX];
			deck.buddy_uniqid = new long[Const.DECK_BUDDY_MAX];
		}
		
		public int arthur_hp
		{
			get {return m_user.hp;}
		}
		
		public proto.UserInfo user_info
		{
			get {
				proto.UserInfo info = new proto.UserInfo();
				
				info.userid = 1;
				info.name = "Simulator";
				info.active_arthur_type = (sbyte)m_user.arthur_type;
				info.deck_max_per_arthur = 1;
				// Five JobInfo entries, all given the same user stats.
				info.jobs = new proto.JobInfo[5];
				for(int i=0; i<5; i++)
				{
					info.jobs[i] = new proto.JobInfo();
					info.jobs[i].hp = m_user.hp;
					info.jobs[i].atkp = m_user.atkp;
					info.jobs[i].intp = m_user.intp;
					info.jobs[i].mndp = m_user.mndp;
				}
				
				return info;
			}
		}
		
		public proto.CardShowReceiveData card_show_data
		{
			get {
				proto.CardShowReceiveData info = new proto.CardShowReceiveData();

				info.cards = new proto.CardInfo[40];
				for(int i=0; i<DECK_NUM; i++)
				{
					for(int j=0; j<DECK_CARD_MAX; j++)
					{
						// Flat index into the 40 slots. For example, deck 2, card 3 gives 2 * 10 +
						// 3 = 23.
						int cur = i*DECK_CARD_MAX+j;
						CreateCardInfo(ref info.cards[cur], m_decks[i].cards[j]);					
					}
				}
				
				info.decks = new proto.DeckInfo[DECK_NUM];
				for(int i=0; i<DECK_NUM; i++)
				{
					CreateDeckInfo(ref info.decks[i], m_decks[i]);
				}
				
				return info;
			}
		}
		
		public int enemy_partyid
		{
			get{return m_enemy_partyid;}
		}
		
		public ENEMY_TYPE enemy_type
		{
			get{return m_enemy_type;}
		}
		
		public int mapid
		{
			get{return m_mapid;}
		}
		
		public int seed
		{
			get{return m_seed;}
		}
		
		public int is_shuffle
		{
			get{return m_is_shuffle;}
		}

		public int is_deck_print
		{
			get{return m_is_deck_print;}
		}

		public void GetSetSkillid(ARTHUR_TYPE arthur, BATTLE5_CARD_TYPE set_index, int default_skill_id, ref int set_skill_id)
		{
			// Arthur value 1 maps to deck 0. Values outside 1 to 4, or card types outside 1 to 10,
			// return without changing set_skill_id.
			int deck_idx = (int)arthur - 1;
			if(deck_idx < 0 || deck_idx >= DECK_NUM)
				return;
			
			int card_idx = (int)set_index - 1;
			if(card_idx < 0 || card_idx >= DECK_CARD_MAX)
				return;
			
			int test_skill_id = m_decks[deck_idx].cards[card_idx].set_skillid;
			// A positive configured ID replaces set_skill_id; 0 or less leaves it as it was.
			set_skill_id = test_skill_id > 0 ? test_skill_id : set_skill_id;
		}
		
		void Start()
		{
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			Debug.Log("battle simulator parameter awake");

			if(m_is_seed_random > 0)
			{
				// Range(0, 100000) gives an int from 0 up to 99999. A seed loaded later by
				// LoadParameter is kept as read.
				m_seed = UnityEngine.Random.Range(0, 100000);
			}
		}

		/// <summary>
		/// mapid and m_is_deck_print are not written to the file, so loading keeps their current
		/// values.
		/// </summary>
		public void SaveParameter(string filepath)
		{
			Dbg.Log("SaveParameter:"+filepath);
			
			FileInfo fi = new FileInfo(filepath);
			StreamWriter w = fi.CreateText();
			
			w.WriteLine("[BattleSimulatorParameter]");
			{				
				w.WriteLine("user_arthur_type="+m_user.arthur_type);
				w.WriteLine("user_hp="+m_user.hp);
				w.WriteLine("user_atkp="+m_user.atkp);
				w.WriteLine("user_mndp="+m_user.mndp);
				w.WriteLine("user_intp="+m_user.intp);
				w.WriteLine("enemy_partyid="+m_enemy_partyid);
				w.WriteLine("enemy_type="+m_enemy_type);
				w.WriteLine("seed="+m_seed);
				w.WriteLine("is_seed_random="+m_is_seed_random);
				w.WriteLine("is_shuffle="+m_is_shuffle);
				
				for(int i=0; i<DECK_NUM; i++)
				{
					w.WriteLine("deck"+i+"_arthur_type="+m_decks[i].arthur_type);
					w.WriteLine("deck"+i+"_job_type="+m_decks[i].job_type);
					
					for(int j=0; j<DECK_CARD_MAX; j++)
					{
						w.WriteLine("deck"+i+"_card"+j+"_id="+m_decks[i].cards[j].cardid);
						w.WriteLine("deck"+i+"_card"+j+"_lv="+m_decks[i].cards[j].card_lv);
						w.WriteLine("deck"+i+"_card"+j+"_add_atk="+m_decks[i].cards[j].add_atk);
						w.WriteLine("deck"+i+"_card"+j+"_skillid="+m_decks[i].cards[j].set_skillid);
					}
				}
			}
			
			w.Flush();
			w.Close();
		}
		
		public void LoadParameter(string filepath)
		{
			if(!File.Exists(filepath))
			{
				Dbg.Log("LoadParameter:"+filepath+" not exist");
				return;
			}
			
			Dbg.Log("LoadParameter:"+filepath);
			
			FileInfo fi = new FileInfo(filepath);
			StreamReader reader = fi.OpenText();
			
			Dictionary<string, string> assoc = new Dictionary<string, string>();
			
			while(reader.Peek() >= 0)
			{
				string line = reader.ReadLine();
				// Only lines with exactly two parts are kept. The "[BattleSimulatorParameter]"
				// header and any value containing '=' are dropped, and a repeated key keeps its
				// last value.
				string[] token = line.Split('=');
				if(token.Length == 2)
				{
					string left	= token[0];
					string right = token[1];
					assoc[left] = right;
				}
			}
			
			reader.Close();
			
			// A missing key throws KeyNotFoundException, and a bad value throws from Parse. Fields
			// assigned before that point keep their new values.
			m_user.arthur_type = (ARTHUR_TYPE)Enum.Parse(typeof(ARTHUR_TYPE), assoc["user_arthur_type"]);
			m_user.hp = int.Parse(assoc["user_hp"]);
			m_user.atkp = int.Parse(assoc["user_atkp"]);
			m_user.intp = int.Parse(assoc["user_intp"]);
			m_user.mndp = int.Parse(assoc["user_mndp"]);			
			m_enemy_partyid = int.Parse(assoc["enemy_partyid"]);
			m_enemy_type = (ENEMY_TYPE)Enum.Parse(typeof(ENEMY_TYPE), assoc["enemy_type"]);
			m_seed = int.Parse(assoc["seed"]);
			m_is_seed_random = int.Parse(assoc["is_seed_random"]);
			m_is_shuffle = int.Parse(assoc["is_shuffle"]);
			
			for(int i=0; i<DECK_NUM; i++)
			{
				m_decks[i].arthur_type = (ARTHUR_TYPE)Enum.Parse(typeof(ARTHUR_TYPE), assoc["deck"+i+"_arthur_type"]);
				m_decks[i].job_type = (JOB_TYPE)Enum.Parse(typeof(JOB_TYPE), assoc["deck"+i+"_job_type"]);
				
				for(int j=0; j<DECK_CARD_MAX; j++)				
				{
					// Only the settings are updated; uniqids are assigned the next time
					// card_show_data is read.
					m_decks[i].cards[j].cardid = int.Parse(assoc["deck"+i+"_card"+j+"_id"]);
					m_decks[i].cards[j].card_lv = int.Parse(assoc["deck"+i+"_card"+j+"_lv"]);
					m_decks[i].cards[j].add_atk = int.Parse(assoc["deck"+i+"_card"+j+"_add_atk"]);
					m_decks[i].cards[j].set_skillid = int.Parse(assoc["deck"+i+"_card"+j+"_skillid"]);
				}
			}
		}
	}
}
