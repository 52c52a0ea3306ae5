using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A card.csv of the test's own goes through CardDataContainer's load step (the one run when the
	/// file has arrived), which parses each row into a CardCsvData; a row is then read back. The master
	/// data shipped in 001_ui/Resources loads through DataContainer after the login.
	/// </summary>
	[Collection("Engine")]
	public class MasterDataTests
	{
		// The container itself, with its protected load step opened to the test.
		class CardTable : CardDataContainer
		{
			public void LoadText(string text)
			{
				load(text, "Container/card/card.csv", null);
			}
		}

		static string CardRow()
		{
			var cols = new List<string> {
				"1001", "1000", "10", "20", "Eponym", "Name", "0", "SUPERRARE", "PURPLE", "12",
				"100", "200", "10",   "30", "60", "5",   "40", "80", "6",   "50", "90", "7",	// hp, atkp, intp, mndp: init, max, bonus
				"4", "60", "100", "5",								// limit_count, lv_max, love_max, fame_max
				"501", "502", "601", "", "", "", "701", "801", "10", "2",	// normal, arthur, 4 support, call, passive, skilllv_max, cutin_kind
				"9001", "0", "9002", "0", "L", "3", "500", "NONE",	// pict ids, enlarged size, exp table, sell, material type
				"flavor", "author", "voicer",
				"FEMALE", "80", "58", "82", "160", "45", "LEFT",
				"3", "7", "", "", "", "", "", "",					// group ids
				"F", "80-58-82", "160cm", "45kg", "Left",
			};
			for (int i = 0; i < (int)CardCsvData.COMMENT_TYPE.sizeof_COMMENT_TYPE; i++) cols.Add("comment" + i);
			for (int i = 0; i < (int)CardCsvData.VOICE_TYPE.sizeof_VOICE_TYPE; i++) cols.Add((1000 + i).ToString());
			cols.Add("1");	// is_downloading_view
			return string.Join(",", cols);
		}

		[Fact]
		public void CardCsvRowReadsBackThroughContainer()
		{
			var table = new CardTable();
			table.LoadText("#id,base_cardid,...\r\n\r\n" + CardRow() + "\r\n");

			Assert.True(table.initialized);
			Assert.Null(table.getCardCsvData(9999));

			CardCsvData card = table.getCardCsvData(1001);
			Assert.NotNull(card);
			Assert.Equal("Name", card.name);
			Assert.Equal((int)RARITY.SUPERRARE, card.rarity);
			Assert.True(card.IsPremiumRarity());
			Assert.Equal(60, card.param_max.atkp);
			Assert.Equal(7, card.param_bonus.mndp);
			Assert.Equal(501, card.GetNormalSkillID());
			Assert.Equal(502, card.GetBonusSkillID());
			Assert.Equal(new[] { 601, 0, 0, 0 }, card.skill_id.support_skillids);
			Assert.Equal((int)ui.cardinfo.ENLARGED_SIZE.L, card.enlarged_size);
			Assert.Equal(HAND.LEFT, card.profile.hand);
			Assert.Equal(new[] { 3, 7 }, card.profile.GetValidGroupIDs());
			Assert.Equal("160cm", card.disp_profile.height);
			Assert.Equal("comment0", card.GetComment(CardCsvData.COMMENT_TYPE.GACHA));
			Assert.Equal(1001, card.GetVoiceID(CardCsvData.VOICE_TYPE.LEVEL_UP));
			Assert.True(card.is_downloading_view);
			Assert.Equal(50f, card.getLovePer(50));
		}

		// After the login, DataContainer has loaded the master data shipped in 001_ui/Resources: every container
		// reports success, a card row reads back, and each deck of the server stand-in's user holds
		// Const.DECK_CARD_MAX cards of as many characters (same_cardid), so the ids of both sides agree.
		[Fact]
		public void ShippedMasterDataLoadsAndAgreesWithTheServersUser()
		{
			var server = new GameServer.GameServerHost();
			server.Start(GameServer.GameServerHost.FindFreePort());
			try
			{
				// as on a fresh start (an earlier battle in this process may have released its own containers)
				typeof(DataContainer).GetMethod("ClearContainer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
				EngineScenes.LogIn(server, () => DataContainer.initialized);
				Assert.True(DataContainer.initialized);
				var failed = DataContainer.container_list.Values.Where(c => !(bool)c.GetType().GetProperty("initialized").GetValue(c));
				Assert.Empty(failed.Select(c => c.GetType().Name));
				CardDataContainer cards = TSingleton<CardDataContainer>.instance;
				Assert.Equal("Aldo", cards.getCardCsvData(1001).name);
				var user = server.State.User;
				foreach (var deck in user.decks)
				{
					var chars = deck.card_uniqid.Select(u => cards.getCardCsvData(user.cards.First(c => c.uniqid == u).cardid).same_cardid);
					Assert.Equal(Const.DECK_CARD_MAX, chars.Distinct().Count());
				}
			}
			finally
			{
				server.Stop();
				EngineScenes.Clear();
			}
		}
	}
}
