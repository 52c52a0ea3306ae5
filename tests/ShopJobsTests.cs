using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	/// <summary>The shop area's jobs from the start command (shop, items, gacha, card exchange), through the host, the game's handlers and the server stand-in.</summary>
	[Collection("Engine")]
	public class ShopJobsFromStartTests
	{
		static void Run(System.Action<Host.Session> check, params string[] taps)
		{
			EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton" }.Concat(taps).ToArray(), check);
		}

		// The item-shop entry opens the shop (not the card exchange); its first row, the AP potion (10 coins), then its
		// second, the BP potion (500 gold), are bought through the confirm window (the purchase window closed between).
		[Fact]
		public void ShopBuySpendsCoinsAndAddsTheItem()
		{
			Run(run =>
			{
				Assert.Equal("Shop", SceneManager.GetActiveScene().name);
				Assert.Equal(40, run.Server.State.User.coin_free);
				Assert.Equal(6, run.Server.State.ItemNum(3001));
				Assert.Equal(40, GameMgr.instance.TotalCoin);
				Assert.Equal(4, run.Server.State.ItemNum(3002));
				Assert.Equal(5000, GameMgr.instance.User.gold);
				// the bought row's stock as the shop shows it
				Assert.Contains("  AP potion\n  2 left today", run.Screen);
				// the purchase window names the lineup and the sets bought (ShopMgr.cs:898)
				Assert.Contains("  BP potion x1 bought.", run.Screen);
			}, "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemShop", "ShopItemListItem.onClick", "ui.cmn.CmnBuyCheckWindow.OnBuyButton",
				"ui.cmn.CmnWindow06.OnCenterButton", "ShopItemListItem.onClick@1", "ui.cmn.CmnBuyCheckWindow.OnBuyButton");
		}

		// A lineup with stock (the AP potion: 3): each buy lowers it; once none is left the game refuses the next buy (its
		// error window) and sends none.
		[Fact]
		public void ShopStockFallsAndRunsOut()
		{
			string[] buy = { "ShopItemListItem.onClick", "ui.cmn.CmnBuyCheckWindow.OnBuyButton", "ui.cmn.CmnWindow06.OnCenterButton" };
			Run(run =>
			{
				Assert.Equal(3, run.Server.State.ShopUser.bought["item:1"]);
				Assert.Equal(5 + 3, run.Server.State.ItemNum(3001));
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<ui.cmn.CmnWindow01>(), w => w.isActiveAndEnabled);
			}, new[] { "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemShop" }.Concat(buy).Concat(buy).Concat(buy).Concat(new[] { "ShopItemListItem.onClick" }).ToArray());
		}

		// The quantity picker offers the buys left: one AP potion bought (2 left), its picker's second row is pressed, its third
		// finds nothing to press.
		[Fact]
		public void ShopQuantityPickerOffersTheStockLeft()
		{
			var args = new[] { "--press-start", "--first-download-done" }.Concat(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_ShopItem.onClickMain",
				"menu.Menu_ShopItem.onClickItemShop", "ShopItemListItem.onClick", "ui.cmn.CmnBuyCheckWindow.OnBuyButton", "ui.cmn.CmnWindow06.OnCenterButton", "ShopItemListItem.onClick",
				"ui.cmn.CmnBuyCheckWindow.OnOpenItemSetNumSelectWindow", "ui.cmn.CmnTextPickerItem.notifyClick@1=true", "ui.cmn.CmnTextPickerItem.notifyClick@2=true" }.SelectMany(t => new[] { "--tap", t })).ToArray();
			try
			{
				using (var run = new Host.Session(args))
				{
					run.RunToEnd(20000);
					Assert.Equal("ui.cmn.CmnTextPickerItem.notifyClick@2", run.Unpressed);
					Assert.Contains("  AP potion\n  2 left today", run.Screen);
				}
			}
			finally { EngineScenes.Clear(); }
		}

		// The age check the crystal entry asks first: the birth date the window starts at (1970/01) registered and confirmed.
		static readonly string[] AgeCheck = { "ui.cmn.CmnAgeInputWindow.OnRegisterButton", "ui.cmn.CmnWindow02.OnLeftButton" };

		// Crystals: the shop tab's crystal entry asks the birth date first (registered on the server: no monthly limit at that
		// age), then the buy-crystal window shows the billing stand-in's packs (name, price); the purchase
		// bonus's info button opens its page in the web view (closed by its script); the possession button shows the paid and
		// free crystals.
		[Fact]
		public void CrystalShopAsksTheAgeThenListsThePacks()
		{
			var loaded = new System.Collections.Generic.List<string>();
			UnityEngine.Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("[webview] load ")) loaded.Add(text); };
			UnityEngine.Application.logMessageReceived += log;
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			System.Console.SetOut(seen);
			try
			{
				Run(run =>
				{
					Assert.Equal(1970, run.Server.State.User.login.birth_year);
					Assert.Contains("  60 crystals\n  ￥120\n  60 crystals (+0 free)\n  300 crystals\n  ￥600\n", seen.ToString().Replace("\r", ""));
					Assert.Contains(loaded, l => l.EndsWith("/web/bonus"));
					Assert.Contains("0 crystals\n  50 crystals", run.Screen);
				}, new[] { "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickCrystalShop" }.Concat(AgeCheck).Concat(new[] { "ui.cmn.CmnBuyCrystalWindow.OnPurchaseBonusInfoButton",
					"WebViewObject.CallFromJS=unity:close", "ui.cmn.CmnBuyCrystalWindow.OnPossessionButton" }).ToArray());
			}
			finally { UnityEngine.Application.logMessageReceived -= log; System.Console.SetOut(was); }
		}

		// A purchase bonus with no page (its info_page ""): the buy-crystal window shows no info button, nothing to press.
		[Fact]
		public void PurchaseBonusWithoutAPageHasNoInfoButton()
		{
			var taps = new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickCrystalShop" }.Concat(AgeCheck)
				.Concat(new[] { "ui.cmn.CmnBuyCrystalWindow.OnPurchaseBonusInfoButton" });
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done" }.Concat(taps.SelectMany(t => new[] { "--tap", t })).ToArray()))
				{
					run.Server.State.Shop["purchase_bonus"]["info_page"] = "";
					run.RunToEnd(8000);
					Assert.Equal("ui.cmn.CmnBuyCrystalWindow.OnPurchaseBonusInfoButton", run.Unpressed);
				}
			}
			finally { EngineScenes.Clear(); }
		}

		// A pack bought: the server's purchase check passes, the billing stand-in answers unpaid and the game shows its
		// refusal.
		[Fact]
		public void CrystalPackIsRefusedUnpaid()
		{
			Run(run =>
			{
				Assert.Contains("The store could not complete the purchase.", run.Screen);
			}, new[] { "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickCrystalShop" }.Concat(AgeCheck).Concat(new[] { "ui.cmn.BuyCrystalLineupItem.OnBuyButton" }).ToArray());
		}

		// An AP potion used from the item list: one fewer on the server, the AP it gives reaches the game's user, and the
		// use window has closed; used again at full AP, the game refuses it with its error window and sends nothing.
		[Fact]
		public void ItemUseRestoresApInTheGame()
		{
			Run(run =>
			{
				Assert.Equal(4, run.Server.State.ItemNum(3001));
				Assert.Equal(run.Server.State.User.ap_max, GameMgr.instance.userInfo.ap);
				Assert.DoesNotContain("Use AP potion?", run.Screen);
				Assert.Contains("  Error\n  AP is already full.", run.Screen);
			}, "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemInventory", "ui.item.ItemInventoryListItem.OnUseButton@4", "ui.cmn.CmnWindow02.OnLeftButton", "ui.item.ItemInventoryListItem.OnUseButton@4");
		}

		// The gacha ticket from the item list (its use button, the check window's one draw): GachaItemPlay draws a card of the
		// ticket's lineup, and the result window's row shows that card.
		[Fact]
		public void GachaTicketResultWindowShowsTheDrawnCard()
		{
			Run(run =>
			{
				var w = UnityEngine.Object.FindObjectOfType<ui.cmn.CmnWindowGachaResult>();
				Assert.True(w.isOpened);
				var icon = w.GetComponentsInChildren<ui.common.RewardIcon>().Single(i => i.rewardInfo != null);
				Assert.Equal(run.Server.State.User.cards.Last().cardid, icon.rewardInfo.reward_typeid);
			}, "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemInventory", "ui.item.ItemInventoryListItem.OnUseButton@2", "ui.cmn.CmnWindowGachaCheck.OnClickOneUseBtn");
		}

		// The same draw with the card box full: the server refuses it, and the game shows its error window (the refusal's text).
		[Fact]
		public void GachaTicketRefusedShowsTheError()
		{
			EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemInventory",
				"ui.item.ItemInventoryListItem.OnUseButton@2", "ui.cmn.CmnWindowGachaCheck.OnClickOneUseBtn" },
				run => Assert.Contains("  card box full", run.Screen),
				s => s.User.card_max = s.User.cards.Count);
		}

		// Gacha: the coin group's row (its ten-draw button) opens the check window with its two draws' prices (the coins
		// cover the single one's); its odds button opens the odds window (GachaOddsShow), whose lineup's button lists the cards' odds. All closed, the friend-point gacha's row, the list's second,
		// opens its check window on the single draw the player's points (100) pay for at its price (100). The draw itself stops at GachaMgr's hidden hash.
		[Fact]
		public void GachaCheckWindowShowsThePriceAndTheOdds()
		{
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			System.Console.SetOut(seen);
			try
			{
				Run(run =>
				{
					Assert.Equal("Gacha", SceneManager.GetActiveScene().name);
					Assert.Contains("Friend Gacha\n  Play with friend points?\n  1 draw(s)", run.Screen);
				}, "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickRight", "ui.gacha.GachaCheckWindow.OnOpenUnitRatioWindow",
					"GachaUnitRatioMessageBtn.onClick", "GachaUnitRatioWindow.OnCloseButton", "GachaUnitRatioWindow02.OnCloseButton", "ui.gacha.GachaCheckWindow.OnCloseButton", "ui.gacha.GachaLineupListItem.OnClickLeft@1");
			}
			finally { System.Console.SetOut(was); }
			string shown = seen.ToString().Replace("\r", "");
			Assert.Contains("1 draw(s)\n  50 coins\n  500 coins", shown);
			Assert.Contains("Odds of Coin Gacha", shown);
			// its lineup's button lists the three cards' odds, a third each
			Assert.Contains("  SR\n  Cole\n  0%\n  33.33333%\n  Dana\n  UR\n  Eryk\n", shown);
		}

		// Gacha: with fewer friend points than the friend-point row's price (50 of 100), its check window says so and offers Close in
		// place of the draw.
		[Fact]
		public void GachaFriendPointShortageOffersNoDraw()
		{
			EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickLeft@1" },
				run => Assert.Contains("Play with friend points?\n  1 draw(s)\n  100 friend points\n  Not enough friend points.\n  Close", run.Screen), s => s.User.fp = 50);
		}

		// Gacha arthur pickup: the group's row opens the Arthur select window with a button per Arthur of the group; the thief's
		// opens the check window of that Arthur's gacha, its gifts the fixed AP potion then the lineup's icon (its lineup the
		// thief cards), its banner the gacha's info page in the web view.
		[Fact]
		public void GachaArthurPickupGiftsAndInfo()
		{
			Run(run =>
			{
				Assert.Contains("Arthur Pickup\n  Pick an Arthur, then play with coins?\n  1 draw(s)\n  50 coins", run.Screen);
				var gifts = ServiceLocator<GachaMgr>.Instance.BoxGachaGiftList[0];
				Assert.Equal(new[] { 3001, GachaMgr.GachaRandomGiftListIconID }, gifts.Select(g => g.reward_typeid));
				Assert.Equal(new[] { 1007, 1010 }, ServiceLocator<GachaMgr>.Instance.BoxGachaGiftList[1].Select(g => g.reward_typeid));
				var url = typeof(WebMgr).GetField("m_url", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(TSingleton<WebMgr>.Instance);
				Assert.StartsWith(run.Server.BaseUrl + "web/gacha_pickup?", (string)url);
			}, "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickLeft@2", "ui.cmn.ArthurPickupCheckWindow.OnThiefButton",
				"ui.gacha.GachaCheckWindow.OnBanner");
		}

		// The arthur pickup's check window closed (the thief's) gives the menu's button back, which the Arthur select window,
		// closed by the thief's button, no longer does: the menu opens and its shop tab goes to the shop.
		[Fact]
		public void GachaArthurPickupClosedGivesTheMenuBack()
		{
			Run(run => Assert.Equal("Shop", SceneManager.GetActiveScene().name), "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickLeft@2",
				"ui.cmn.ArthurPickupCheckWindow.OnThiefButton", "ui.gacha.GachaCheckWindow.OnCloseButton", "menu.Menu.onClick_Menu", "menu.Menu_ShopItem.onClickMain",
				"menu.Menu_ShopItem.onClickItemShop");
		}

		// The arthur pickup's gift list shows its gifts side by side: the second, the lineup's icon, held opens the random gifts
		// window on the thief's lineup (1007, 1010), whose second row held shows its card.
		[Fact]
		public void GachaArthurPickupRandomGiftsWindowListsTheLineup()
		{
			Run(run =>
			{
				Assert.Contains("Random gifts\n  One of these gifts comes with each draw.", run.Screen);
				Assert.Contains("  Hex\n  Curse\n", run.Screen);
			}, "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickLeft@2", "ui.cmn.ArthurPickupCheckWindow.OnThiefButton",
				"--hold GachaGiftListItem@1", "--hold GachaRandomGiftListItem@1");
		}

		// The gacha's rules button opens its rules page (1000,10,11) in the web view.
		[Fact]
		public void GachaRulesButtonOpensItsPage()
		{
			Run(run =>
			{
				var url = typeof(WebMgr).GetField("m_url", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(TSingleton<WebMgr>.Instance);
				Assert.StartsWith(run.Server.BaseUrl + "web/gacha_rule", (string)url);
			}, "menu.Menu_GachaItem.onClickMain", "Gacha.OnRegulationButton");
		}

		// A pick gacha (user_select_max 2): its row opens the Arthur select window; an Arthur's button opens the lineup select
		// (GachaSelectLineupShow) on the gacha's lineup; last time (GachaSelectedListShow) has none before a play (its error
		// window closed), auto select picks two (1001, 1005); a third row is refused, the first pick's row takes it off, the
		// confirm one short is refused (its error window closed), row 3 picks 1011 and the confirm opens the check window on them.
		[Fact]
		public void GachaLineupSelectPicksTheUsersCount()
		{
			Run(run =>
			{
				Assert.Equal(new[] { 1005, 1011 }, TSceneBaseBehaviourSingleton<LineupSl>.Instance.select_info_list.Select(i => i.prize.reward_typeid));
				Assert.Contains("  Pick Gacha\n  Play with coins from your 2 picks?\n", run.Screen);
			}, "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickLeft@3", "ui.cmn.ArthurPickupCheckWindow.OnMercenaryButton",
				"LineupSelectWindow.OnLastTimeButton", "ui.cmn.CmnWindow06.OnCenterButton", "LineupSelectWindow.OnAutoSelButton", "ui.gacha.LineupSelectListItem.notifyClick@2=true",
				"ui.gacha.LineupConfirmListItem.notifyClick@0=true", "LineupSelectWindow.OnConfirmButton", "ui.cmn.CmnWindow06.OnCenterButton",
				"ui.gacha.LineupSelectListItem.notifyClick@3=true", "LineupSelectWindow.OnConfirmButton");
		}

		// Another Arthur's pick gacha (the singer's, gacha 12): its picks' check window is that gacha's, not the group's first
		// (the mercenary's, gacha 9): its odds are gacha 12's.
		[Fact]
		public void GachaPickOfAnotherArthurChecksItsOwnGacha()
		{
			Run(run =>
			{
				Assert.Equal(12, ServiceLocator<GachaMgr>.Instance.SelectedGachaInfo.gachaid);
				Assert.Contains("  Bria\n", run.Screen);
			}, "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickLeft@3", "ui.cmn.ArthurPickupCheckWindow.OnSingerButton",
				"LineupSelectWindow.OnAutoSelButton", "LineupSelectWindow.OnConfirmButton", "ui.gacha.GachaCheckWindow.OnOpenUnitRatioWindow", "GachaUnitRatioMessageBtn.onClick");
		}

		// Gacha lineup: the coin group's lineup button opens the lineup window (GachaLineupShow2) on the group's ten draw,
		// its rows the gacha's cards.
		[Fact]
		public void GachaLineupWindowShowsTheGroupsCards()
		{
			Run(run =>
			{
				var w = UnityEngine.Object.FindObjectOfType<ui.gacha.GachaLineupWindow>();
				Assert.True(w.isOpened);
				Assert.Equal(new[] { 1003, 1004, 1005 }, w.GetGachaLinenupInfoArray().Select(i => i.prize.reward_typeid));
				Assert.Contains("Cards of this gacha:\n  10 draw(s)", run.Screen);
				// its first row held: the card info window shows the card (its name); its profile button, pressed over the lineup, the profile
				Assert.Contains("  Arrow\n  Cole", run.Screen);
				Assert.Contains("  An archer of the hills.", run.Screen);
			}, "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickLineup", "--hold ui.gacha.GachaLineupWindowListItem", "ui.cardinfo.CardInfoBtn.onClick");
		}

		// The card exchange's lineup card held opens the scene's own card info window on the card (its skill).
		[Fact]
		public void CardExchangeHeldCardShowsItsInfo()
		{
			Run(run =>
			{
				Assert.True(TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instanceNoCreate.isOpen());
				Assert.Contains("Hits one foe.", run.Screen);
				Assert.Contains("  Slash", run.Screen);
			}, "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickCardExchange", "CardExchangeProductListItem.notifyClick=true", "--hold CardExchangeLineupListItem");
		}

		// How to get a card: the collection's card 1006 (not owned) pressed opens its info; the how-to-get button's reply
		// names the trade shop whose lineup gives it (1) and the card it evolves from (1001), and the window's rows say so.
		[Fact]
		public void CollectionCardTellsHowToGetIt()
		{
			Run(run =>
			{
				var how = TSingleton<CardMgr>.instance.m_how_to_get_card_list_data;
				Assert.Equal(1006, how.cardid);
				Assert.Equal(new[] { ((int)HOW_TO_GET_CARD_TYPE.TRADE_SHOP, 1), ((int)HOW_TO_GET_CARD_TYPE.NORMAL_EVOLUTION, 1001) }, how.get_cards.Select(g => (g.type, g.contentid)));
				Assert.Contains("From an R card: normal evolution", run.Screen);
				Assert.Contains("  Card exchange", run.Screen);
			}, "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickCardCl", "ui.cardcl.CardClCardControl.pressCard@5", "ui.cardcl.CardClCardControl.releaseCard@5", "ui.cardinfo.CardInfoHowToGetCardBtn.onClick");
		}

		// Its exchange row's jump goes to the card exchange, which opens that shop (CardExchange.OpenHowToGetShop) at once.
		[Fact]
		public void HowToGetExchangeRowOpensThatShop()
		{
			Run(run =>
			{
				Assert.Equal("CardExchange", SceneManager.GetActiveScene().name);
				Assert.Equal(1, CardExchange.instance._cardExchangeInfo.trade_shop.trade_shopid);
				Assert.Contains("  5 left\n  Card 1006", run.Screen);
			}, "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickCardCl", "ui.cardcl.CardClCardControl.pressCard@5", "ui.cardcl.CardClCardControl.releaseCard@5", "ui.cardinfo.CardInfoHowToGetCardBtn.onClick",
				"ui.cardinfo.CardInfoHowToGetCardButtonListItem.notifyClick@1=true");
		}

		// An owned card's (1001) how-to-get window says it is owned and can evolve (the rows of its types, 213,30).
		[Fact]
		public void OwnedCardTellsItIsOwned()
		{
			Run(run => Assert.Contains("  You own this card.\n  You own this card. It can evolve.", run.Screen),
				"menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickCardCl", "ui.cardcl.CardClCardControl.pressCard@0", "ui.cardcl.CardClCardControl.releaseCard@0", "ui.cardinfo.CardInfoHowToGetCardBtn.onClick");
		}

		// Gacha shortage: with 40 coins the check window's button (a draw of 50) goes to the buy-crystal window (after the age
		// check), and nothing is drawn or paid.
		[Fact]
		public void GachaCoinShortageOpensTheBuyCrystalWindow()
		{
			EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_GachaItem.onClickMain", "ui.gacha.GachaLineupListItem.OnClickRight",
				"ui.gacha.GachaCheckWindowBtn.onClick", AgeCheck[0], AgeCheck[1], "ui.cmn.CmnBuyCrystalWindow.OnPossessionButton" }, run =>
			{
				Assert.Contains("0 crystals\n  40 crystals", run.Screen);
			}, s => s.User.coin_free = 40);
		}

		// The group filter opens on its "All" tab (card_base_category.csv), the server's Characters after it, both shown: Characters picked.
		[Fact]
		public void GroupFilterPicksTheCharactersCategory()
		{
			Run(run =>
			{
				Assert.Equal("Characters", TSingleton<CardGroupDataContainer>.Instance.getCategoryCsvData(ui.card.CardGroupFilterWindow.instance.category_id).name);
				Assert.Contains("  All\n  Characters", run.Screen);
			},
				"menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickCardCl", "ui.cardcl.CardClGroupFilterBtn.onClick", "ui.card.CardCategoryListItem.notifyClick@1=true");
		}

		// Card collection: the group filter (groups from CardCategoryGet) keeps Aldo's two cards (1001, 1006), then the
		// owned-only view keeps the one the user has found; the filter again, Aldo off and the second group (Bria) on, keeps 1002.
		[Fact]
		public void CardCollectionGroupFilterThenOwnedOnly()
		{
			Run(run =>
			{
				Assert.Equal(new[] { 1002 }, CardCl.instance.cardinfo_list.Select(c => c.cardid));
				Assert.Matches("\\[host\\] screen: CardCl\n  1\n  \\d+:\\d\\d\n", run.Screen);
			}, "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickCardCl", "ui.cardcl.CardClGroupFilterBtn.onClick", "CardGroupListItem.notifyClick=true", "CardGroupFilterWindow.onDecide",
				"ui.cardcl.CardClGetOnlyBtn.onClick", "ui.cardcl.CardClGroupFilterBtn.onClick", "CardGroupListItem.notifyClick=true", "CardGroupListItem.notifyClick@1=true", "CardGroupFilterWindow.onDecide");
		}

		// A shop row's contents button opens the set window, which lists the row's contents (the AP potion's one potion) with
		// their item icons.
		[Fact]
		public void ShopSetWindowListsTheRowsContents()
		{
			Run(run =>
			{
				var icons = UnityEngine.Object.FindObjectsOfType<ui.common.ItemIcon10_00>().Where(i => i.isActiveAndEnabled && i.gameObject.GetComponentInParent<ShopSetItemDetailWindow>() != null);
				Assert.Contains(icons, i => i.num == 1);
			}, "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemShop", "ShopItemListItem.OnOpenDetailWindow");
		}

		// The card collection's home button goes back Home.
		[Fact]
		public void CardCollectionHomeButtonGoesHome()
		{
			Run(run => Assert.Equal("Home", SceneManager.GetActiveScene().name), "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickCardCl", "ui.cardcl.CardClBackHomeBtn.onClick");
		}

		// Card collection: the page jump to page 2 (typed in the jump window, OK) shows the second page, its label and its row.
		[Fact]
		public void CardCollectionPageJumpShowsPageTwo()
		{
			Run(run =>
			{
				Assert.Equal(new[] { 1 }, UnityEngine.Object.FindObjectsOfType<ui.cardcl.CardClPageListItem>().Select(r => r.index));
				Assert.Matches("\\[host\\] screen: CardCl\n  11\n  12\n  2\n  \\d+:\\d\\d\n", run.Screen);
			}, "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickCardCl", "ui.cardcl.CardClPageJumpBtn.onClick", "InputLabel.onSubmit=2", "CardClJumpWindow.OnOKButton");
		}

		// Its page arrows go round (CardClCardList.OnRightButton, OnLeftButton): right from the last page shows the first,
		// left from the first the last; right, right, left ends on page 2.
		[Fact]
		public void CardCollectionArrowsTurnThePagesRound()
		{
			Run(run =>
			{
				Assert.Equal(new[] { 1 }, UnityEngine.Object.FindObjectsOfType<ui.cardcl.CardClPageListItem>().Select(r => r.index));
				Assert.Matches("\\[host\\] screen: CardCl\n  11\n  12\n  2\n  \\d+:\\d\\d\n", run.Screen);
			}, "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickCardCl", "ui.cardcl.CardClCardList.OnRightButton", "ui.cardcl.CardClCardList.OnRightButton",
				"ui.cardcl.CardClCardList.OnLeftButton");
		}

		// Card exchange: the shop's row, its lineup's row and the confirm window trade a free material card (not one in a
		// deck) for the lineup's card (TradeShopBuy2); the stock goes down by one. Home and the card exchange again, the item
		// shop (the list's second row) shows its lineup and its material row, the medal (the row's label fits its width, no
		// shrink loop).
		[Fact]
		public void CardExchangeTradeSpendsTheMaterialAndAddsTheCard()
		{
			Run(run =>
			{
				var cards = run.Server.State.User.cards;
				Assert.Contains(cards, c => c.cardid == 1006);
				Assert.Equal(1, cards.Count(c => c.cardid == 1001));
				Assert.Equal(4, CardExchangeMgr.instance.tradeShopShowData.shops[0].lineups[0].stock_remain_num);
				Assert.Equal(2, CardExchange.instance._cardExchangeInfo.trade_shop.trade_shopid);
				Assert.Contains("BP potion\n  x1\n  Event medal", run.Screen);
				Assert.DoesNotContain("Exchange for Card 1006?", run.Screen);
			}, "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickCardExchange", "CardExchangeProductListItem.notifyClick=true", "CardExchangeLineupListItem.notifyClick=true",
				"ui.cmn.CmnExchangeConfirmWindow.OnExchangeButton", "menu.Menu.onClick_Menu", "menu.Menu_HomeItem.onClickMain", "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickCardExchange",
				"CardExchangeProductListItem.notifyClick@1=true");
		}

		// Avatar: the shop's second row and purchase window buy the red cape (1000 gold spent), then the first the short sword (the
		// orb spent), which completes the Traveler set: AvatarResult shows its reward.
		[Fact]
		public void AvatarBuysCompleteASetAndShowAvatarResult()
		{
			Run(run =>
			{
				Assert.Equal("AvatarResult", SceneManager.GetActiveScene().name);
				Assert.Equal(new[] { 101, 103, 102 }, run.Server.State.ShopUser.avatar_partsids);
				Assert.Equal(0, run.Server.State.ItemNum(3006));
				Assert.Equal(4500, GameMgr.instance.userInfo.gold);
				Assert.Contains("AP potion", run.Screen);
			}, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickAvatar", "AvatarShopBtn.onClick", "AvatarShopListItem.onClickPurchase@1", "AvatarShopPurchaseWindow.onClickPurchase",
				"AvatarShopListItem.onClickPurchase", "AvatarShopPurchaseWindow.onClickPurchase");
		}

		// Avatar shop's old series: its button lists the series of the parts not on the new list (the Knight set), the series'
		// row its parts, a part's buy its purchase window on the first of its two payment sets (500 gold); its right arrow
		// chooses the second (an orb), which buys it.
		[Fact]
		public void AvatarShopOldSeriesAndPaymentSets()
		{
			Run(run =>
			{
				Assert.Equal(new[] { 2 }, TSingleton<AvatarMgr>.instance.old_series_list.Select(x => x.series_id));
				Assert.Equal(new[] { 101, 104 }, run.Server.State.ShopUser.avatar_partsids);
				Assert.Equal(5500, GameMgr.instance.userInfo.gold);
			}, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickAvatar", "AvatarShopBtn.onClick", "AvatarShop.onShowOldSeriesList",
				"AvatarShopSeriesListItem.notifyClick=true", "AvatarShopListItem.onClickPurchase", "AvatarShopPurchaseWindow.onRightButton", "AvatarShopPurchaseWindow.onClickPurchase");
		}

		// With 500 gold (none but the login bonus's), the Knight cloak's purchase window opens on its first set that can be paid
		// (10 coins, not 800 gold), whose buy button shows: the buy spends the coins.
		[Fact]
		public void AvatarShopPurchaseOpensOnTheFirstSetThatCanBePaid()
		{
			EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickAvatar", "AvatarShopBtn.onClick",
				"AvatarShop.onShowOldSeriesList", "AvatarShopSeriesListItem.notifyClick=true", "AvatarShopListItem.onClickPurchase@1", "AvatarShopPurchaseWindow.onClickPurchase" }, run =>
			{
				Assert.Equal(new[] { 101, 105 }, run.Server.State.ShopUser.avatar_partsids);
				Assert.Equal((500, 40), (GameMgr.instance.User.gold, GameMgr.instance.TotalCoin));
			}, s => s.User.gold = 0);
		}

		// With 500 gold (none but the login bonus's), the avatar shop's red cape (1000 gold) is out of reach: its row's button
		// reads Details, its window refuses.
		[Fact]
		public void AvatarShopRedCapeOutOfReachWithTooLittleGold()
		{
			EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickAvatar", "AvatarShopBtn.onClick",
				"AvatarShopListItem.onClickPurchase@1" }, run =>
			{
				Assert.Equal(500, GameMgr.instance.userInfo.gold);
				Assert.Contains("  Red cape\n  Details\n  Not enough to buy it.", run.Screen);
			}, s => s.User.gold = 0);
		}

		// The avatar shop's sort window: its slots' All button clears them, its weapon button lists the weapons alone in the shown
		// list (the short sword); that row's series button opens the Traveler set's window, its parts in their slots (the sword,
		// the red cape), its one complete reward's button alone shown.
		[Fact]
		public void AvatarShopSortAndSeriesWindows()
		{
			const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
			Assert.Empty(EngineScenes.Thrown(() => Run(run =>
			{
				var shown = typeof(AvatarShop).GetField("m_shop_list", own).GetValue(UnityEngine.Object.FindObjectOfType<AvatarShop>());
				var lineup = (System.Collections.IList)typeof(AvatarShopList).GetField("m_lineup_list", own).GetValue(shown);
				Assert.Equal(new[] { 102 }, lineup.Cast<AvatarShopList.Data>().Select(d => d.parts_csv_data.id));
				var parts = (AvatarShopSeriesWindow.AvatarParts[])typeof(AvatarShopSeriesWindow).GetField("m_parts", own).GetValue(UnityEngine.Object.FindObjectOfType<AvatarShopSeriesWindow>());
				Assert.Equal(new[] { "WEAPON 102", "ACCBACK 103" }, parts.Where(p => p.icon_tex.enabled).Select(p => p.slot + " " + p.parts_csv_data.id));
				var rewards = (AvatarShopSeriesWindow.CompleteReward[])typeof(AvatarShopSeriesWindow).GetField("m_comp_reward", own).GetValue(UnityEngine.Object.FindObjectOfType<AvatarShopSeriesWindow>());
				Assert.Equal(new[] { true, false, false }, rewards.Select(r => r.gameobject.activeSelf));
			}, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickAvatar", "AvatarShopBtn.onClick", "AvatarShopSideBtn.onClick",
				"AvatarShopSortWindow.onClickSlot08", "AvatarShopSortWindow.onClickSlot04", "AvatarShopSortWindow.onCloseButton", "AvatarShopListItem.onClickSeries")));
		}

		// Avatar parts deck: the third arthur's button, the head slot's list equips the owned cap, the list closed; the second's
		// the same, and the way back home saves both decks; opened again (the first arthur's), the same saves the first's
		// (AvatarPartsDeckSet); opened once more, the screen's model wears the cap of the saved deck.
		[Fact]
		public void AvatarPartsDeckSavedAndWornAgain()
		{
			string[] equip = { "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickAvatar", "AvatarEquipSlot.onClickEquip01", "AvatarEquipListItem.onClickEquip", "AvatarBackBtn.onClick" };
			Run(run =>
			{
				Assert.All(new[] { 1, 2, 3 }, a => Assert.Equal(new[] { 101, 0, 0, 0, 0, 0, 0 }, run.Server.State.ShopUser.avatar_decks.Single(d => d.arthur_type == a).avatar_partsids));
				Assert.Equal("Leather cap", UnityEngine.Object.FindObjectOfType<Avatar>().ArthurModel.ChrEquip.GetEquipItem(chr.Slot.Head).name);
			}, equip.Take(2).Append("AvatarSelectArthurBtn.onClick@2").Concat(equip.Skip(2).Take(2)).Append("AvatarEquipList.onCloseButton")
				.Append("AvatarSelectArthurBtn.onClick@1").Concat(equip.Skip(2)).Concat(equip).Concat(equip.Take(2)).ToArray());
		}

		// Costume: the deck screen's model button opens the costume window (CostumeShow); the owned costume picked is set on
		// the arthur (CostumeSet) as the window closes.
		[Fact]
		public void CostumeSetFromTheDeckScreen()
		{
			Run(run =>
			{
				var c = Assert.Single(run.Server.State.ShopUser.costumes);
				Assert.Equal((1, 1), (c.arthur_type, c.costumeid));
			}, "menu.Menu_KnightItem.onClickMain", "menu.Menu_KnightItem.onClickDeck", "ui.decksl.DeckSlModelChangeBtn.onClick",
				"ui.cmn.CmnModelChangeItem.notifyClick@1=true", "ui.cmn.CmnModelChangeWindow.onCloseButton");
		}

		// The shop's second tab (of the five the stand-in sends) holds nothing: its empty view shows; back on the first tab
		// (its toggle pressed) the rows show again and the empty tab's text goes with the object the game turns off.
		[Fact]
		public void ShopSecondTabIsEmpty()
		{
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			System.Console.SetOut(seen);
			try
			{
				Run(run =>
				{
					Assert.Equal(ITEM_SHOP_TAB_TYPE.ITEM, ServiceLocator<ShopMgr>.Instance.CurrentTabType);
					Assert.Contains("AP potion", run.Screen);
					Assert.DoesNotContain("Nothing on sale in this tab.", run.Screen);
				}, "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemShop", "Shop.m_tab_toggles.toggles[1].OnClick", "Shop.m_tab_toggles.toggles[0].OnClick");
			}
			finally { System.Console.SetOut(was); }
			string second = seen.ToString().Split("[host] tap Shop.m_tab_toggles.toggles[")[1];
			Assert.Contains("Nothing on sale in this tab.", second);
		}

		// Item exchange from the item list: five sets typed, the count brought down on leaving the input to the three sets the
		// ten medals make (three a set), which become three AP potions, on the server and in the game's items (the reply's new
		// items are what the exchange gave, which the game adds to what it holds).
		[Fact]
		public void ItemExchangeFromTheItemList()
		{
			Run(run =>
			{
				Assert.Equal((1, 8), (run.Server.State.ItemNum(3005), run.Server.State.ItemNum(3001)));
				Assert.Equal((1, 8), (TSingleton<ItemCache>.Instance.GetHaveItemNumFromID(3005), TSingleton<ItemCache>.Instance.GetHaveItemNumFromID(3001)));
			}, "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemInventory", "ui.item.ItemInventoryListItem.OnExchangeButton@1", "ui.cmn.CmnItemExchangePickerWindow.OnExchangeButton=5", "ui.cmn.CmnWindow02.OnLeftButton");
		}

		// The same exchange near the potions' cap (97 held, 99 at most): the five sets typed come down to the two that still
		// fit under the cap (one potion a set), which the exchange gives.
		[Fact]
		public void ItemExchangeNearTheCapGivesTheSetsThatFit()
		{
			EngineScenes.WithData(d => { string p = System.IO.Path.Combine(d, "user.json"); System.IO.File.WriteAllText(p, System.IO.File.ReadAllText(p).Replace("{ \"itemid\": 3001, \"num\": 5 }", "{ \"itemid\": 3001, \"num\": 97 }")); }, () =>
				Run(run => Assert.Equal((4, 99), (run.Server.State.ItemNum(3005), run.Server.State.ItemNum(3001))),
					"menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemInventory", "ui.item.ItemInventoryListItem.OnExchangeButton@1", "ui.cmn.CmnItemExchangePickerWindow.OnExchangeButton=5", "ui.cmn.CmnWindow02.OnLeftButton"));
		}

		// Stamps: the chat editor's third stamp (its row tapped) goes to the deck's first free slot, saved (StampDeckSet) on the way back.
		[Fact]
		public void StampDeckSavedFromTheChatEditor()
		{
			Run(run =>
			{
				Assert.Equal("Deck", SceneManager.GetActiveScene().name);
				Assert.Equal(new[] { 1, 2, 3, 0 }, run.Server.State.ShopUser.stamp_deck.Take(4));
			}, "menu.Menu_KnightItem.onClickMain", "menu.Menu_KnightItem.onClickDeck", "ui.decksl.DeckSlChatBtn.onClick", "ChatSelectStampItem.notifyClick@2=true", "ChatSelect.m_enter_btn.onClick");
		}

		// A stamp already in the deck (the first) tapped in the chat editor takes it out: its slot is saved empty.
		[Fact]
		public void StampTakenOutOfTheDeckInTheChatEditor()
		{
			Run(run => Assert.Equal(new[] { 0, 2, 0 }, run.Server.State.ShopUser.stamp_deck.Take(3)),
				"menu.Menu_KnightItem.onClickMain", "menu.Menu_KnightItem.onClickDeck", "ui.decksl.DeckSlChatBtn.onClick", "ChatSelectStampItem.notifyClick@0=true", "ChatSelect.m_enter_btn.onClick");
		}
	}
}
