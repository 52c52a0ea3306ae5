using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Rules the card jobs rest on: gacha play count, deck validity, sell price and lock check, and
	/// the order of the level-up fusion errors. Master data goes in through card.csv's own load step.
	/// </summary>
	[Collection("Engine")]
	public class GameRuleTests
	{
		// Swaps a game singleton for the test's own and gives back the one it replaced.
		class Held<T> : TSingleton<T> where T : class, new() { public static T Put(T v) { T old = m_instance; m_instance = v; return old; } }

		class CardTable : CardDataContainer
		{
			// Rows of card id 100+n, same_cardid n, same_supportcardid n, sell 10*n.
			public CardTable(int count)
			{
				var text = new System.Text.StringBuilder("#id,base_cardid,same_cardid,...\r\n");
				for (int n = 1; n <= count; n++) {
					string[] cols = Enumerable.Repeat("0", 44).ToArray();
					cols[0] = (100 + n).ToString(); cols[2] = cols[3] = n.ToString();
					cols[7] = "RARE"; cols[42] = (10 * n).ToString(); cols[43] = "NONE";
					text.Append(string.Join(",", cols)).Append("\r\n");
				}
				load(text.ToString(), "Container/card/card.csv", null);
			}
		}

		// Runs body with a card table of 11 rows, an inventory holding uid n as card 100+n
		// (n = 1..11, uid 3 locked, each worth 100 gold per material) and the given gold.
		static void WithInventory(int gold, Action<CardMgr> body)
		{
			var mgr = new CardMgr();
			mgr.cardshow_data.card_list = Enumerable.Range(1, 11).Select(n => new proto.CardInfo {
				uniqid = n, cardid = 100 + n, base_add_price = 100, is_lock = (sbyte)(n == 3 ? 1 : 0) }).ToList();
			var game = new GameMgr(); var user = new proto.UserInfo { gold = gold }; game.setUserInfo(ref user);
			CardDataContainer oldTable = Held<CardDataContainer>.Put(new CardTable(11));
			CardMgr oldMgr = Held<CardMgr>.Put(mgr);
			CardWarehouseMgr oldHouse = Held<CardWarehouseMgr>.Put(new CardWarehouseMgr());
			GameMgr oldGame = Held<GameMgr>.Put(game);
			try { body(mgr); }
			finally {
				Held<CardDataContainer>.Put(oldTable); Held<CardMgr>.Put(oldMgr);
				Held<CardWarehouseMgr>.Put(oldHouse); Held<GameMgr>.Put(oldGame);
			}
		}

		[Theory]
		[InlineData(1000, 0, 0, 0, 0, 0, 5, 0)]		// a free gacha yields 0, never divides by zero
		[InlineData(1050, 100, 0, 0, 0, 0, 5, 10)]	// play_count_max 0: funds alone decide, rounded down
		[InlineData(500, 100, 0, 10, 7, 0, 5, 3)]	// only 3 plays left of 10
		[InlineData(1000, 100, 1, 0, 0, 0, 4, 4)]	// a pickup is capped at card_num_max
		[InlineData(0, 100, 1, 0, 0, 4, 4, 1)]		// a full card count forces 1
		public void GachaSetsFollowFundsPlayLimitAndPickupCap(int owned, int price, int type, int playMax, int played, int cardNum, int cardMax, int expected)
		{
			var info = new proto.GachaInfo { price = price, gacha_type = (sbyte)type, play_count_max = playMax,
				play_count = played, card_num = cardNum, card_num_max = cardMax };
			Assert.Equal(expected, GachaCalculator.PossibleExecutionNum(info, owned));
		}

		[Fact]
		public void DeckIsValidOnlyWithoutSizeSlotOrDuplicateFaults()
		{
			// Slot n holds a copy of card 100+n of its own uid; 0 is an empty slot.
			var table = new CardTable(12);
			proto.CardInfo[] Cards(int deck, int[] ns) => ns.Select((n, i) => n == 0 ? null : new proto.CardInfo { uniqid = deck + i, cardid = 100 + n }).ToArray();
			CardCsvData[] Rows(proto.CardInfo[] cs) => cs.Select(c => c == null ? null : table.getCardCsvData(c.cardid)).ToArray();
			int Check(int[] main, int[] support, sbyte unlocked) {
				proto.CardInfo[] m = Cards(1, main), s = Cards(101, support);
				return DeckUtility.IsValidDeck(m, Rows(m), s, Rows(s), unlocked);
			}
			int[] main = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
			int[] support = { 11, 12, 0, 0, 0, 0, 0, 0, 0, 0 };

			Assert.Equal(1, Check(main, support, 2));
			Assert.Equal(0, DeckUtility.IsValidDeck(null, null, Cards(101, support), Rows(Cards(101, support)), 2));
			Assert.Equal(-2, Check(main.Take(9).ToArray(), support, 2));				// main deck not DECK_CARD_MAX long
			Assert.Equal(-3, Check(main, support.Take(9).ToArray(), 2));				// support deck not SUPPORT_DECK_CARD_MAX long
			Assert.Equal(-3, Check(main, support, 1));								// a card in a locked support slot
			Assert.Equal(-2, Check(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 1 }, support, 2));	// two copies of one card in the main deck
			Assert.Equal(-3, Check(main, new[] { 11, 11, 0, 0, 0, 0, 0, 0, 0, 0 }, 2));	// two copies of one card in support
			Assert.Equal(-1, Check(main, new[] { 11, 5, 0, 0, 0, 0, 0, 0, 0, 0 }, 2));	// a copy of a main card in support
		}

		[Fact]
		public void SellPriceSumsKnownCardsAndLockBlocksTheSale()
		{
			WithInventory(0, mgr => {
				// uid 50 is held but has no card row; uid 99 is not held at all: both add nothing.
				mgr.cardshow_data.card_list.Add(new proto.CardInfo { uniqid = 50, cardid = 999 });
				Assert.Equal(70, CardSellCalculator.CalcSellPrice(new long[] { 99, 7, 50 }, new int[3], CardSellCalculator.ListType.Card));
				Assert.Equal(0, CardSellCalculator.CalcSellPrice(null, null, CardSellCalculator.ListType.Card));

				Assert.True(CardSellChecker.IsLockInCards(new long[] { 0, 1, 3 }));
				Assert.False(CardSellChecker.IsLockInCards(new long[] { 0, 99, 1, 2 }));
			});
		}

		[Fact]
		public void ExpFusionReportsTheFirstBrokenRule()
		{
			// 11 kinds are held: using up two would leave fewer than ten, which is checked before all else.
			WithInventory(99, mgr => {
				Assert.Equal(fusion.ErrorType.LessTenType, fusion.FusionChecker.IsExpFusionable(0, new long[] { 2, 3 }, false));
				Assert.Equal(fusion.ErrorType.NoBase, fusion.FusionChecker.IsExpFusionable(0, new long[] { 2 }, false));
				Assert.Equal(fusion.ErrorType.NoMaterial, fusion.FusionChecker.IsExpFusionable(1, new long[0], false));
				Assert.Equal(fusion.ErrorType.NoMoney, fusion.FusionChecker.IsExpFusionable(1, new long[] { 2 }, false));
				TSingleton<GameMgr>.Instance.user_info.gold = 100;
				Assert.Equal(fusion.ErrorType.None, fusion.FusionChecker.IsExpFusionable(1, new long[] { 2 }, false));
			});
		}
	}
}
