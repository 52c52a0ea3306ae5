// Stand-in for the game server's state of sub, event and team-battle stories, explore runs and stage quests (data/story_more.json).
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameState
	{
		JsonObject m_storyMore;

		/// <summary>data/story_more.json: characters, events, teambattle_stories, explore, stage_quest.</summary>
		public JsonObject StoryMore
		{
			get { return m_storyMore ?? (m_storyMore = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "story_more.json")))); }
		}

		public readonly List<int> ClearedSubIds = new List<int>();
		public readonly List<int> UnlockedEventSubIds = new List<int>();
		public readonly List<int> ClearedTeamBattleStoryIds = new List<int>();
		/// <summary>The sub or event story playing (0 none), the team-battle story playing (0 none).</summary>
		public int PlayingSubId, PlayingTeamBattleStoryId;
		/// <summary>The explore run under way: its events' rewards are given at its end (null: none).</summary>
		public JsonArray ExploreEvents;
	}
}
