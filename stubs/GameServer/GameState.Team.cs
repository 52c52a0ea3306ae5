// Stand-in for the game server's store of team battles, the tower, PvP and the team race: the one user's progress there and the master data of data/team.json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>The user's progress in team battles, the tower, PvP and the race.</summary>
	public class TeamProgress
	{
		public int playing_bossid;
		public List<int> cleared_bossids = new List<int>();
		/// <summary>The challenges of each boss that its won battles met (bit i: its challenge i).</summary>
		public Dictionary<int, int> challenge_bits = new Dictionary<int, int>();
		public int tower_floor = 1;
		public int tower_last_battle_floor;
		public int tower_lose_count;
		public List<int> tower_history = new List<int>();
		public int pvp_point;
		/// <summary>The NPC battle last started (PvpStart2 settles it): its result and points, for its PvpEnd.</summary>
		public JsonObject pvp_played;
		public int race_rating;
		public long roomid;
		public long next_roomid = 5000;
		/// <summary>The boss of the room the last search found; the room the user holds (reserve) while it decides.</summary>
		public int search_bossid;
		public long reserved_roomid;
		/// <summary>The boss groups whose schedule sends a push notice; the time a key opened a boss until.</summary>
		public List<int> push_groupids = new List<int>();
		public Dictionary<int, int> unlock_expire_time = new Dictionary<int, int>();
		/// <summary>The points each stage's won battles have earned; the stages whose clear notice was sent.</summary>
		public Dictionary<int, int> stage_points = new Dictionary<int, int>();
		public List<int> stage_clear_noticed = new List<int>();
	}

	public partial class GameState
	{
		JsonObject m_team;
		TeamProgress m_teamProgress;

		/// <summary>data/team.json: boss groups, partners, the tower, PvP and the race.</summary>
		public JsonObject TeamMaster
		{
			get { return m_team ?? (m_team = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "team.json")))); }
		}

		public TeamProgress Team
		{
			get
			{
				if (m_teamProgress == null)
					m_teamProgress = new TeamProgress { pvp_point = (int)TeamMaster["pvp"]["pvp_point"], race_rating = (int)TeamMaster["race"]["rating"] };
				return m_teamProgress;
			}
		}

		/// <summary>The boss of a team battle group or a tower floor with this id, or null.</summary>
		public JsonObject TeamBoss(int bossid)
		{
			var bosses = TeamMaster["groups"].AsArray().SelectMany(g => g["bosses"].AsArray()).Concat(TeamMaster["tower"]["floors"].AsArray());
			return (JsonObject)bosses.FirstOrDefault(b => (int)b["bossid"] == bossid);
		}

		/// <summary>The user's deck of an arthur type and index, or null.</summary>
		public Deck DeckOf(int arthurType, int idx) { return User.decks.FirstOrDefault(d => d.arthur_type == arthurType && d.idx == idx); }

		/// <summary>A deck's job and its hp, atkp, intp and mndp in a battle, as the game's deck gives them (DeckUtility.GetDeckParam):
		/// the job's and the main cards' (the leader's through the battle library's leader calc, which its stand-in, stubs/Battle5,
		/// answers with the stat as it is). The support cards' share is the library's support calc, which the stand-in answers with 0.</summary>
		public int[] DeckValues(Deck d)
		{
			var job = User.jobs[d.job_type];
			var cards = d.card_uniqid.Select(id => User.cards.FirstOrDefault(c => c.uniqid == id)).Where(c => c != null).Select(CardJson).ToList();
			int Sum(string k) { return cards.Sum(c => (int)c[k]); }
			return new[] { d.job_type, job.hp + Sum("hp"), job.atkp + Sum("atkp"), job.intp + Sum("intp"), job.mndp + Sum("mndp") };
		}

		/// <summary>Gives the rewards listed and answers them as ResultRewardInfo, with the new cards/spheres/items in the lists given.</summary>
		public JsonArray GiveAll(JsonNode rewards, List<Card> cards, List<Sphr> sphrs, List<Item> items)
		{
			var a = new JsonArray();
			foreach (var n in rewards.AsArray())
			{
				var r = RewardOf(n);
				int c = cards.Count, s = sphrs.Count;
				bool isNew = r.type == "CARD" && !User.cards.Any(x => x.cardid == r.reward_typeid);
				Give(r, cards, sphrs, items);
				a.Add(ResultRewardJson(r, cards.Skip(c).Select(x => x.uniqid).Concat(sphrs.Skip(s).Select(x => x.uniqid)), isNew));
			}
			while (User.exp >= LvExp(User.lv + 1)) User.lv++;
			return a;
		}
	}
}
