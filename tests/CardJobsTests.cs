using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	/// <summary>The card jobs from the start command, through the host, the game's handlers and the server stand-in.</summary>
	[Collection("Engine")]
	public class CardJobsFromStartTests
	{
		static void Run(string menuTap, System.Action<Host.Session> check, params string[] taps) { Run(menuTap, null, check, taps); }

		// The sell mode offers no batch selection in the buddy view (SellSelectState.cs:24): its button stays out, nothing to press.
		[Fact]
		public void BuddyViewHasNoBatchSelection()
		{
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--tap", "ui.home.LoginBonusWindow.OnCloseButton", "--tap", "menu.Menu_KnightItem.onClickMain",
					"--tap", "menu.Menu_KnightItem.onClickSell", "--tap", View(4), "--tap", "ui.common.ToggleSprite.OnClick", "--tap", "card_inve.CardInventory.OnOpenBatchSelectWindow" }))
				{
					run.RunToEnd(12000);
					Assert.Equal("card_inve.CardInventory.OnOpenBatchSelectWindow", run.Unpressed);
					Assert.Equal(card_inve.InventoryStateKind.SellSelect, card_inve.CardInventory.Instance.currentKind);
				}
			}
			finally { EngineScenes.Clear(); }
		}

		// A hold on a deck's card slot (its own press and release handlers, DeckListCardSlot.onPressIcon) opens its card's info.
		[Fact]
		public void HoldOnADeckCardSlotOpensItsCard()
		{
			Run("onClickDeck", run => Assert.Contains("  Slash\n", run.Screen), "--hold ui.decksl.DeckListCardSlot");
		}

		// The card box's view tab N pressed (InventoryViewMode: 2 warehouse, 3 spheres, 4 buddies).
		static string View(int n) => "card_inve.CardInventory.inventoryUI.viewChangeToggleGroup.toggles[" + n + "].OnClick";

		static void Run(string menuTap, System.Action<GameState> setup, System.Action<Host.Session> check, params string[] taps)
		{
			EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_KnightItem.onClickMain", "menu.Menu_KnightItem." + menuTap }.Concat(taps).ToArray(), check, setup);
		}

		// Card sell: the sell mode, a batch selection (R and below, in no deck and no evolution's material) whose OK opens the
		// sale's confirm window, the sale confirmed with its OK: the server removes the cards and adds their price, the game shows the new gold and, once the
		// window has closed, its belt.
		[Fact]
		public void SellingABatchOfCards()
		{
			Run("onClickSell", run =>
			{
				var u = run.Server.State.User;
				Assert.Contains("api/CardSell -> 200", run.Server.Served);
				Assert.Equal(11, u.cards.Count);
				Assert.Equal(u.gold, GameMgr.instance.User.gold);
				Assert.True(u.gold > 5500);
				Assert.Contains("  +" + (u.gold - 5500) + " gold", run.Screen);
				Assert.Equal(u.cards.Count, CardMgr.instance.GetAllCardNum());
			}, "ui.common.ToggleSprite.OnClick", "card_inve.CardInventory.OnOpenBatchSelectWindow", "ui.card.BatchSelectWindow.OnLeftButton", "ui.card.CardCheckWindow.OnLeftButton");
		}

		// The spheres' batch selection: its picker lists the sphere rarities (222,22: N, R and below, MR and below).
		[Fact]
		public void SphereBatchSelectPickerListsTheSphereRarities()
		{
			Run("onClickSell", run => Assert.Contains("\n  N\n  MR and below", run.Screen), View(3), "ui.common.ToggleSprite.OnClick",
				"card_inve.CardInventory.OnOpenBatchSelectWindow", "ui.card.BatchSelectWindow.OnPickerOpen");
		}

		// Card sell of a levelled card (card 1, lv 40, row 3, in the deck): the deck warning, then the caution window (its
		// text from the string table) confirmed, the sale confirmed: the server removes card 1 and pays the price the sale
		// showed (card.csv's sell, whatever the level).
		[Fact]
		public void SellingALevelledCardPassesTheCaution()
		{
			Run("onClickSell", run =>
			{
				Assert.Contains("api/CardSell -> 200", run.Server.Served);
				Assert.DoesNotContain(run.Server.State.User.cards, c => c.uniqid == 1);
				Assert.Equal((5500 + 100, 5500 + 100), (run.Server.State.User.gold, GameMgr.instance.User.gold));
			}, "ui.common.ToggleSprite.OnClick", "ui.card.CardInventoryItem.notifyClick@3=true", "CardSell.OnSellButton", "ui.card.DeckCardUseCheckWindow.OnLeftButton",
				"ui.cmn.CmnWindow03.OnLeftButton", "ui.card.CardCheckWindow.OnLeftButton");
		}

		// Sphere sell: the card box switched to spheres, the chalice 505 (row 3) picked, the caution (an R sphere) and the
		// sale confirmed: SphrSell pays sphr.csv's sell_gold, the price the sale showed.
		[Fact]
		public void SellingAChalicePaysItsPrice()
		{
			Run("onClickSell", run =>
			{
				Assert.DoesNotContain(run.Server.State.User.sphrs, x => x.uniqid == 505);
				Assert.Equal((5500 + 50, 5500 + 50), (run.Server.State.User.gold, GameMgr.instance.User.gold));
			}, View(3), "ui.common.ToggleSprite.OnClick", "ui.card.CardInventoryItem.notifyClick@3=true", "CardSell.OnSellButton", "ui.cmn.CmnWindow03.OnLeftButton",
				"ui.card.CardCheckWindow.OnLeftButton");
		}

		// Buddy sell: the card box switched to buddies, the sell mode, the second Fox 606 (row 5) picked, the sale confirmed:
		// the server removes it and adds buddy.csv's price (80), the game drops it and shows the new gold.
		[Fact]
		public void BuddySoldFromTheSellScreen()
		{
			Run("onClickSell", run =>
			{
				var u = run.Server.State.User;
				Assert.DoesNotContain(u.buddies, b => b.uniqid == 606);
				Assert.Equal(5580, u.gold);
				Assert.Equal(u.gold, GameMgr.instance.User.gold);
				Assert.DoesNotContain(CardMgr.instance.cardshow_data.buddy_list, b => b.uniqid == 606);
			}, View(4), "ui.common.ToggleSprite.OnClick", "ui.card.CardInventoryItem.notifyClick@5=true", "CardSell.OnSellButton", "ui.card.CardCheckWindow.OnLeftButton");
		}

		// The game keeps buddies of as many kinds as arthurs with their burst unlocked (four, CardSell.cs:345-346): the sale of the
		// Hawk 602 (row 0), the only one of its kind, would leave three: refused.
		[Fact]
		public void SaleLeavingFewerBuddyKindsThanArthursIsRefused()
		{
			Run("onClickSell", run =>
			{
				Assert.Contains("Keep buddies of 4 kinds at least: this sale would leave fewer.", run.Screen);
				Assert.Single(UnityEngine.Object.FindObjectsOfType<ui.WindowBase>(), w => w.isOpened);
			}, View(4), "ui.common.ToggleSprite.OnClick", "ui.card.CardInventoryItem.notifyClick@0=true", "CardSell.OnSellButton");
		}

		// Card box to warehouse: the move mode, a batch selection, the move confirmed: the server holds the cards in the
		// warehouse, and the game's counts follow (the count of the warehouse before it was fetched rises by the cards moved);
		// the mode's own hint shows (CardMoveSelectState.UpdateInventory sets it).
		[Fact]
		public void MovingABatchOfCardsToTheWarehouse()
		{
			Run("onClickSell", run =>
			{
				var s = run.Server.State;
				Assert.Contains("api/CardMove -> 200", run.Server.Served);
				Assert.Equal(3, s.Box.container.Count);
				Assert.Equal(s.User.cards.Count, CardMgr.instance.GetAllCardNum());
				Assert.Equal(s.Box.container.Count, GameMgr.instance.User.card_container_num);
				Assert.Contains("Pick the cards to move to the warehouse.", run.Screen);
			}, "card_inve.CardInventory.OnCardMoveChange", "card_inve.CardInventory.OnOpenBatchSelectWindow", "ui.card.BatchSelectWindow.OnLeftButton",
				"ui.card.CardCheckWindow.OnLeftButton");
		}

		// Cards back from the warehouse: the card box switched to its warehouse view (CardContainerShow), the move mode, the
		// warehouse's card picked, the move confirmed: the server holds it in the card box again, and the game's counts follow.
		[Fact]
		public void CardsMovedBackFromTheWarehouse()
		{
			Run("onClickSell", run =>
			{
				var s = run.Server.State;
				Assert.Empty(s.Box.container);
				Assert.Contains(s.User.cards, c => c.uniqid == 901);
				Assert.Equal(s.User.cards.Count, CardMgr.instance.GetAllCardNum());
				Assert.Equal(0, GameMgr.instance.User.card_container_num);
			}, View(2), "card_inve.CardInventory.OnCardMoveChange", "ui.card.CardInventoryItem.notifyClick@0=true",
				"card_inve.CardInventory.OnDecisionButton", "ui.card.CardCheckWindow.OnLeftButton");
		}

		// Filter and sort in the card box: the filter window, its sort window with level picked (high first), the top-level
		// filter turned off, changed: card 5 (lv 3) leads the lv-1 cards (by card id) and card 1 (lv 40, its top) is gone.
		// The device keeps the choice (the other tests read the default order): dropped before and after.
		[Fact]
		public void CardBoxSortedAndFiltered()
		{
			string[] kept = { "InventoryNormalFilter", "InventoryNormalSort" };
			foreach (string k in kept) UnityEngine.PlayerPrefs.DeleteKey(k);
			try
			{
				Run("onClickSell", run =>
				{
					var info = CardUtility.GetCardListInfo(card_inve.InventoryViewMode.Normal);
					Assert.Equal(new long[] { 5, 6, 2, 7, 3, 4, 8, 9, 10, 11, 12, 13 }, info.sortedCardIndexAry.Select(i => info.cardInfoAry[i].uniqid));
				}, "card_inve.CardInventory.OnOpenFilterSortWindow", "ui.card.FilterSortMenuWindow.OnClickSort", "ui.card.CardInveSortSelectWindow.m_sort_toggle.toggles[0].OnClick",
					"ui.card.CardInveSortSelectWindow.OnCloseButton", "ui.card.FilterSortMenuWindow.filterSpecialToggles[0].OnClick", "ui.card.FilterSortMenuWindow.OnClickChange");
			}
			finally { foreach (string k in kept) UnityEngine.PlayerPrefs.DeleteKey(k); UnityEngine.PlayerPrefs.Save(); }
		}

		// The spheres' filter window (its special toggles top level, locked and EX, FilterSortMenuWindow.cs:145, 836): top level
		// turned off, changed: the chalice 504 (lv 10, its top) is gone, the other four stay (none has an EX skill).
		[Fact]
		public void SphereBoxFilteredByTopLevel()
		{
			string[] kept = { "InventorySphereFilter", "InventorySphereSort" };
			foreach (string k in kept) UnityEngine.PlayerPrefs.DeleteKey(k);
			try
			{
				Run("onClickSell", run =>
				{
					var info = CardUtility.GetCardListInfo(card_inve.InventoryViewMode.Sphere);
					Assert.Equal(new long[] { 501, 502, 505, 503 }, info.sortedCardIndexAry.Select(i => info.sphrInfoAry[i].uniqid));
					Assert.DoesNotContain("No spheres here.", run.Screen);
				}, View(3), "card_inve.CardInventory.OnOpenFilterSortWindow", "ui.card.FilterSortMenuWindow.filterSpecialToggles[0].OnClick",
					"ui.card.FilterSortMenuWindow.OnClickChange");
			}
			finally { foreach (string k in kept) UnityEngine.PlayerPrefs.DeleteKey(k); UnityEngine.PlayerPrefs.Save(); }
		}

		// Exp fusion: the fusion screen (its auto-fusion settings fetched), a base and two materials picked one by one in the card
		// box (rows 0, 4 and 6: cards 5, 6 and 7; the base tapped among the materials is refused by the row), fused with 500 gold
		// (the login bonus's) at the price a material the card's reply gives: the server removes only the materials, raises the
		// base's exp and takes the gold; the result scene's exp bar grows by two thirds.
		[Fact]
		public void ExpFusionFromTheCardBox()
		{
			Run("onClickExp", s => s.User.gold = 0, run =>
			{
				var u = run.Server.State.User;
				Assert.Equal("FusionRe", SceneManager.GetActiveScene().name);
				Assert.DoesNotContain(u.cards, c => c.uniqid == 6 || c.uniqid == 7);
				Assert.Equal(500, u.cards.First(c => c.uniqid == 5).exp);
				// The result's exp bar runs from the old exp in the level (0 of 300) to the new (200 of 300).
				var result = UnityEngine.Object.FindObjectOfType<fusion.ExpFusionResultUIController>();
				Assert.Equal(66f, (float)result.GetType().GetField("maxGrowthRate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(result));
				Assert.Equal(300, u.gold);
				Assert.Equal(u.gold, GameMgr.instance.User.gold);
				Assert.Equal(run.Server.State.Box.auto_fusion.rarity_less_equal, CardMgr.instance.auto_fusion_settings.rarity_less_equal);
			}, "ExpFusionBaseSlot.OnClickSlot", "ui.card.CardInventoryItem.notifyClick@0=true",
				"ExpFusion.OnMaterialSelectButton=0", "ui.card.CardInventoryItem.notifyClick@0=true", "ui.card.CardInventoryItem.notifyClick@4=true",
				"ui.card.CardInventoryItem.notifyClick@6=true", "card_inve.CardInventory.OnDecisionButton", "ExpFusion.OnFusionButton");
		}

		// Exp fusion of card 3 (row 1) with card 2 (row 5, in the deck) as its material: the deck warning tells of a card of a
		// deck as a material (ExpFusion.cs:470, the card's mode); the card box's hint went with the box.
		[Fact]
		public void ExpFusionWarnsOfADeckCardAmongItsMaterials()
		{
			Run("onClickExp", run =>
			{
				Assert.Contains("  Notice\n  A card of a deck is a material.\n  It leaves its deck.\n", run.Screen);
				Assert.DoesNotContain("Pick the materials.", run.Screen);
			},
				"ExpFusionBaseSlot.OnClickSlot", "ui.card.CardInventoryItem.notifyClick@1=true",
				"ExpFusion.OnMaterialSelectButton=0", "ui.card.CardInventoryItem.notifyClick@5=true", "card_inve.CardInventory.OnDecisionButton",
				"ExpFusion.OnFusionButton");
		}

		// Sphere fusion: the card box switched to spheres, the chalice 505 the base (row 3; the row takes no orb as a base) and
		// 502 the material (row 1), fused; 502 is in the deck, so the deck warning and the caution are confirmed: the server
		// removes 502 and raises 505, and the sphere result plays.
		[Fact]
		public void SphereFusionFromTheCardBox()
		{
			Run("onClickExp", run =>
			{
				var u = run.Server.State.User;
				Assert.Equal("FusionRe", SceneManager.GetActiveScene().name);
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<fusion.SphereFusionResult>());
				Assert.DoesNotContain(u.sphrs, x => x.uniqid == 502);
				Assert.Equal(100, u.sphrs.First(x => x.uniqid == 505).exp);
				Assert.Equal(u.gold, GameMgr.instance.User.gold);
			}, "ExpFusionBaseSlot.OnClickSlot", View(3), "ui.card.CardInventoryItem.notifyClick@3=true", "ExpFusion.OnMaterialSelectButton=0",
				"ui.card.CardInventoryItem.notifyClick@1=true", "card_inve.CardInventory.OnDecisionButton", "ExpFusion.OnFusionButton",
				"ui.card.DeckCardUseCheckWindow.OnLeftButton", "ui.cmn.CmnWindow03.OnLeftButton");
		}

		// Buddy fusion: the card box switched to buddies, buddy 602 the base (row 0) and 603 the material (row 1, lv 20), fused
		// and the raised material's warning confirmed: the server removes 603, raises 602 and takes the gold, and the buddy result plays.
		[Fact]
		public void BuddyFusionFromTheCardBox()
		{
			Run("onClickExp", run =>
			{
				var u = run.Server.State.User;
				Assert.Equal("FusionRe", SceneManager.GetActiveScene().name);
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<fusion.BuddyFusionResult>());
				Assert.DoesNotContain(u.buddies, x => x.uniqid == 603);
				Assert.Equal(2000, u.buddies.First(x => x.uniqid == 602).exp);
				Assert.Equal(u.gold, GameMgr.instance.User.gold);
			}, "ExpFusionBaseSlot.OnClickSlot", View(4), "ui.card.CardInventoryItem.notifyClick@0=true", "ExpFusion.OnMaterialSelectButton=0",
				"ui.card.CardInventoryItem.notifyClick@1=true", "card_inve.CardInventory.OnDecisionButton", "ExpFusion.OnFusionButton", "ui.cmn.CmnWindow03.OnLeftButton");
		}

		// Card info's fusion button on card 1 (row 3, at its top level): its window's evolve opens the evolution with card 1 its base.
		[Fact]
		public void CardInfoFusionButtonOpensTheEvolutionOnItsCard()
		{
			Run("onClickSell", run =>
			{
				Assert.Equal("FusionEv", SceneManager.GetActiveScene().name);
				Assert.Equal(new long[] { 1 }, TSingleton<fusion.CardFusionDataPool>.instance.EvoBaseUniqueIDArray);
			}, "--hold ui.card.CardInventoryItem@3", "ui.cardinfo.CardInfoStatus.onClickMoveExpFusion", "ui.cmn.CmnWindowFusion.OnClickEvoBtn");
		}

		// Evolution of a card at its top level (card 1 starts at lv 40): the screen fetches the warehouse, the base picked in
		// the card box, the evolution sent; the server turns it into the card its master names and takes the other copy. The
		// result, tapped twice, steps to the new card's detail without a throw.
		[Fact]
		public void EvolutionFromTheCardBox()
		{
			var thrown = EngineScenes.Thrown(() => Run("onClickEvo", run =>
			{
				var u = run.Server.State.User;
				Assert.Equal("FusionRe", SceneManager.GetActiveScene().name);
				Assert.Equal(1006, u.cards.First(c => c.uniqid == 1).cardid);
				Assert.DoesNotContain(u.cards, c => c.uniqid == 6);
				Assert.Equal(u.gold, GameMgr.instance.User.gold);
				Assert.Equal(run.Server.State.Box.container.Select(c => c.uniqid), CardWarehouseMgr.instance.cards.Select(c => c.uniqid));
				Assert.True(TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.isOpen());
			}, "EvoFusionBaseSlot.OnPressIcon", "EvoFusionBaseSlot.OnReleaseIcon", "EvoFusionBaseSlot.OnClickIcon",
				"ui.card.CardInventoryItem.notifyClick@0=true", "EvoFusion.OnFusionButton", "fusion.EvoFusionResultUIController.OnClick",
				"fusion.EvoFusionResultUIController.OnClick"));
			Assert.Empty(thrown);
		}

		// Evolution: the base picked, its material slot pressed and held shows the material's card (card 6, 1001 of level cap 40, not the
		// base, card 1) in the card info window; the evolution's row shows 1006 at lv 1 (its level not taken over, card_evolution.csv).
		[Fact]
		public void EvolutionMaterialSlotHeldShowsTheMaterialsCard()
		{
			Run("onClickEvo", run =>
			{
				Assert.True(ui.cardinfo.CardInfoWindow.Instance.isActiveAndEnabled);
				Assert.Equal(6, ui.cardinfo.CardInfoWindow.Instance.cardInfo.uniqid);
				Assert.Contains("  40\n  0\n  1\n  Slash\n  Sword\n  Bonus: Hits one foe.", run.Screen);
				Assert.Contains("  200\n  90\n  80\n  The level goes back to 1.", run.Screen);
			}, "EvoFusionBaseSlot.OnPressIcon", "EvoFusionBaseSlot.OnReleaseIcon", "EvoFusionBaseSlot.OnClickIcon",
				"ui.card.CardInventoryItem.notifyClick@0=true", "EvoFusionMaterialSlot.OnPressIcon", "--hold EvoFusionMaterialSlot");
		}

		// The deck's skill list (the check window's first button): a row for each card of the deck, its skill's text; its support
		// list (the second), the recommended support put in: its card's support skill (support_skill.csv); its sphere list (the
		// third): a row for each of the deck's three spheres.
		[Fact]
		public void DeckSkillAndSphereListsShowTheDecksParts()
		{
			Run("onClickDeck", run => Assert.Contains("  Deck 1\n  Deck skills\n  Hits one foe.\n  Burns one foe.\n  Hits one foe from afar.\n  Heals one ally.", run.Screen),
				"Deck.OnOpenSkillList", "ui.decksl.DeckSlCheckWindow.onClick01");
			Run("onClickDeck", run => Assert.Contains("  Support skills\n  Raises an ally's attack a little.", run.Screen), "ui.deck.DeckSideBtn.onEasyEdit",
				"ui.deck.DeckEasyWindow.onClickRecommendSupport", "ui.cmn.CmnWindow02.OnLeftButton", "Deck.OnOpenSkillList", "ui.decksl.DeckSlCheckWindow.onClick02");
			Run("onClickDeck", run =>
			{
				Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ui.decksl.DeckSlSphereWindowItem>().Length);
				Assert.Contains("  Use it at any time.", run.Screen);
			}, "Deck.OnOpenSkillList", "ui.decksl.DeckSlCheckWindow.onClick03");
		}

		// The card box's display button, its window's second toggle: display mode 6 (rarity; the box opens on 1, level); the
		// button shows that mode's sprite and the box's list takes it. The device keeps the mode: dropped before and after.
		[Fact]
		public void CardBoxDisplayModeRarity()
		{
			const string toggles = "ui.card_inve.CardInveCardViewChangeWindow.m_filter_toggle.toggles", kept = "InventoryCardViewMode";
			UnityEngine.PlayerPrefs.DeleteKey(kept);
			try
			{
				Assert.Empty(EngineScenes.Thrown(() => Run("onClickSell", run =>
				{
					var button = UnityEngine.Object.FindObjectOfType<ui.common.CardViewImageChangeBtn>();
					Assert.Equal(6, button.selectedIndex);
					Assert.Equal(ui.common.CardIcon20_00.ViewMode.Rarity, card_inve.CardInventory.Instance.cardViewMode);
				}, "ui.common.CardViewImageChangeBtn.OnClick", toggles + "[1].OnClick")));
			}
			finally { UnityEngine.PlayerPrefs.DeleteKey(kept); UnityEngine.PlayerPrefs.Save(); }
		}

		// Auto fusion: card 2 (row 5) picked for sale, then the sell screen's auto-select: card 5 picked as the base, card 1
		// (row 3, at its top level) refused, the settings' rarity raised to SR and below (its picker's row), each result
		// notified, saved (AutoFusionSet); the box back in the sale with its pick, the sale sells card 2 alone; the presents
		// received then: the SR card among them goes into card 5 (as a fusion does), and the result window shows.
		[Fact]
		public void AutoFusionSettingsSavedAndApplied()
		{
			Run("onClickSell", run =>
			{
				var s = run.Server.State;
				Assert.Equal(new long[] { 5 }, s.Box.auto_fusion.uniqids);
				Assert.Equal((int)RARITY.SUPERRARE, s.Box.auto_fusion.rarity_less_equal);
				Assert.Equal(1, s.Box.auto_fusion.notify_type);
				Assert.Contains("Auto fusion result", run.Screen);
				Assert.Equal(new long[] { 1, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 }, s.User.cards.Select(c => c.uniqid).OrderBy(u => u));
			}, "ui.common.ToggleSprite.OnClick", "ui.card.CardInventoryItem.notifyClick@5=true", "ui.card_inve.AutoFusionSelectButton.OnOpenAutoSelectWindow",
				"ui.card_inve.AutoSelectWindow.onAutoFusionButton", "ui.card.CardInventoryItem.notifyClick@0=true", "ui.card.CardInventoryItem.notifyClick@3=true",
				"card_inve.CardInventory.OnDecisionButton", "ui.card.AutoFusionMaterialSettingWindow.onPickerOpen",
				"ui.cmn.CmnTextPickerItem.notifyClick@2=true", "ui.cmn.CmnTextPickerWindow.OnDecisionButton",
				"ui.card.AutoFusionMaterialSettingWindow.m_notify_setting_tgl_grp.toggles[1].OnClick", "ui.card.AutoFusionMaterialSettingWindow.onDecisionButton", "CardSell.OnSellButton", "ui.card.DeckCardUseCheckWindow.OnLeftButton", "ui.card.CardCheckWindow.OnLeftButton",
				"menu.Menu.onClick_Menu", "menu.Menu_HomeItem.onClickMain", "menu.Menu_HomeItem.onClickPresent", "Present.getAll");
		}

		// Buddy evolution: the card box switched to buddies, the Pup 601 the base (row 2, lv 1: a buddy evolves at any
		// level), the game picks the other Pup (603, lv 20) as its material, the caution confirmed: the server turns 601
		// into the Hawk, takes 603 and the price, and the buddy evolution's result plays.
		[Fact]
		public void BuddyEvolutionFromTheCardBox()
		{
			Run("onClickEvo", run =>
			{
				var u = run.Server.State.User;
				Assert.Equal("FusionRe", SceneManager.GetActiveScene().name);
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<fusion.EvoFusionBuddyResultUIController>());
				Assert.Equal(4002, u.buddies.First(x => x.uniqid == 601).buddyid);
				Assert.DoesNotContain(u.buddies, x => x.uniqid == 603);
				Assert.Equal(5000, u.gold);
				Assert.Equal(u.gold, GameMgr.instance.User.gold);
			}, "EvoFusionBaseSlot.OnPressIcon", "EvoFusionBaseSlot.OnReleaseIcon", "EvoFusionBaseSlot.OnClickIcon", View(4),
				"ui.card.CardInventoryItem.notifyClick@2=true", "EvoFusion.OnFusionButton", "ui.cmn.CmnWindow03.OnLeftButton");
		}

		// Sphere evolution: the card box switched to spheres (the evolution lists chalices only), the Silver Chalice 505
		// the base (row 1, lv 1: a sphere evolves at any level), the game picks the other (504, lv 10) as its material,
		// the caution confirmed: the server turns 505 into the Gold Chalice, takes 504 and the price, and the sphere
		// evolution's result plays.
		[Fact]
		public void SphereEvolutionFromTheCardBox()
		{
			Run("onClickEvo", run =>
			{
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<fusion.EvoFusionSphereResultUIController>());
				var chalice = Assert.Single(run.Server.State.User.sphrs, x => x.sphrid >= 2004);
				Assert.Equal((505L, 2005, 5200), (chalice.uniqid, chalice.sphrid, GameMgr.instance.User.gold));
				Assert.Equal(5200, run.Server.State.User.gold);
			}, "EvoFusionBaseSlot.OnPressIcon", "EvoFusionBaseSlot.OnReleaseIcon", "EvoFusionBaseSlot.OnClickIcon", View(3),
				"ui.card.CardInventoryItem.notifyClick@1=true", "EvoFusion.OnFusionButton", "ui.cmn.CmnWindow03.OnLeftButton");
		}

		// Deck: a card slot opens the editor, one card of the deck picked off and another on in the card box, decided; the
		// deck renamed (typed into the row's name input); leaving saves the deck (CardDeckSet) and goes back to Home.
		[Fact]
		public void DeckEditedRenamedAndSavedWhenLeaving()
		{
			Run("onClickDeck", run =>
			{
				var d = run.Server.State.User.decks.First(x => x.arthur_type == 1 && x.idx == 0);
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Equal(new long[] { 1, 2, 3, 4, 13, 8, 9, 10, 11, 12 }, d.card_uniqid);
				Assert.Equal("Knights", d.name);
			}, "ui.decksl.DeckListCardSlot.onClickIcon", "ui.card.CardInventoryItem.notifyClick@0=true", "ui.card.CardInventoryItem.notifyClick@12=true", "card_inve.CardInventory.OnDecisionButton",
				"ui.decksl.DeckListItem.OnEditBtnClik", "ui.decksl.DeckListItem.m_deckNameEdit.OnClick=Knights", "ui.decksl.DeckListItem.OnSubmitName=Knights", "ui.deck.DeckBackBtn.onClick");
		}

		// A deck name longer than the game's 9 letters (DECK_NAME_MAX_LEN) is refused by CardDeckNameSet: the error window shows
		// it and the row keeps the deck's name.
		[Fact]
		public void DeckNameTooLongIsRefused()
		{
			Run("onClickDeck", run =>
			{
				Assert.Contains("  Deck 1\n", run.Screen);
				Assert.Contains("  deck name too long", run.Screen);
			}, "ui.decksl.DeckListItem.OnEditBtnClik", "ui.decksl.DeckListItem.m_deckNameEdit.OnClick=KnightsOfOld", "ui.decksl.DeckListItem.OnSubmitName=KnightsOfOld");
		}

		// Deck auto edit: from a saved deck holding card 13 in place of 5, the auto edit (the recommended ten of the master
		// data's balanced allotment, by the cards' stats) puts 5 back and leaves 10 out; leaving saves it.
		[Fact]
		public void DeckAutoEditSavedWhenLeaving()
		{
			Run("onClickDeck", s => s.User.decks[0].card_uniqid[4] = 13, run =>
			{
				Assert.Contains("api/CardDeckSet -> 200", run.Server.Served);
				Assert.Equal(new long[] { 1, 5, 4, 3, 12, 2, 13, 9, 11, 8 }, run.Server.State.User.decks.First(x => x.arthur_type == 1 && x.idx == 0).card_uniqid);
			}, "ui.deck.DeckSideBtn.onEasyEdit", "ui.deck.DeckEasyWindow.onClickRecommendMain", "ui.deck.DeckAutoEditSelectWindow.onDecisionButton", "ui.deck.DeckBackBtn.onClick");
		}

		// The easy-edit window's recommended spheres, confirmed (the confirm's text from the string table): leaving saves the
		// deck with the spheres the recommendation picked.
		[Fact]
		public void DeckEasyEditOfSpheresSavedWhenLeaving()
		{
			Run("onClickDeck", run =>
			{
				Assert.Equal(new long[] { 504, 503, 502 }, run.Server.State.User.decks.First(x => x.arthur_type == 1 && x.idx == 0).sphr_uniqid);
			}, "ui.deck.DeckSideBtn.onEasyEdit", "ui.deck.DeckEasyWindow.onClickRecommendSphere", "ui.cmn.CmnWindow02.OnLeftButton", "ui.deck.DeckBackBtn.onClick");
		}

		// Deck copy: the second deck (empty) shown, the easy-edit window's copy, the first deck picked as the source and
		// confirmed: leaving saves the second deck with the first one's cards, spheres and buddies.
		[Fact]
		public void DeckCopiedIntoAnotherDeck()
		{
			Run("onClickDeck", run =>
			{
				var decks = run.Server.State.User.decks.Where(x => x.arthur_type == 1).OrderBy(x => x.idx).ToArray();
				Assert.Equal(decks[0].card_uniqid, decks[1].card_uniqid);
				Assert.Equal(decks[0].sphr_uniqid, decks[1].sphr_uniqid);
				Assert.Equal(decks[0].buddy_uniqid, decks[1].buddy_uniqid);
				Assert.Equal(10, decks[1].card_uniqid.Count(id => id != 0));
			}, "ui.decksl.DeckList.OnRightButton", "ui.deck.DeckSideBtn.onEasyEdit", "ui.deck.DeckEasyWindow.onClickDeckCopy", "ui.decksl.DeckList.OnLeftButton",
				"ui.deck.DeckSideBtn.onCopyConfirm", "ui.deck.DeckBackBtn.onClick");
		}

		// Deck auto edit's enemies: the recommend's bosses (TeamBattleRecommendDeckShow) fill the enemy picker; the one picked
		// is the window's enemy, its name shown.
		[Fact]
		public void DeckAutoEditPicksARecommendBoss()
		{
			Run("onClickDeck", run =>
			{
				Assert.Equal(0, UnityEngine.Object.FindObjectOfType<ui.deck.DeckAutoEditSelectWindow>().enemyIndex);
				Assert.Contains("api/TeamBattleRecommendDeckShow -> 200", run.Server.Served);
				Assert.Contains("Enemies\n  Forest Golem\n", run.Screen);
			}, "ui.deck.DeckSideBtn.onEasyEdit", "ui.deck.DeckEasyWindow.onClickRecommendMain", "ui.deck.DeckAutoEditSelectWindow.onClickType", "ui.cmn.CmnTextPickerWindow.OnDecisionButton");
		}

		// A slot's tap: its touch control's press, release and click.
		static string[] Slot(string control, string at = "") { return new[] { "onPressTControl", "onReleaseTControl", "onClickTControl" }.Select(m => "ui.decksl." + control + "." + m + at).ToArray(); }

		// Deck: the display button to the spheres, a sphere slot, sphere 501 off and 504 on, decided; to the buddies, the fifth buddy
		// slot, buddy 602 added, decided; leaving saves the deck's three spheres and five buddies, with no exception on the way.
		[Fact]
		public void DeckSpheresAndBuddiesSaved()
		{
			string next = "ui.decksl.DeckSlDispSwitchBtn.onClick", decide = "card_inve.CardInventory.OnDecisionButton";
			Assert.Empty(EngineScenes.Thrown(() => Run("onClickDeck", run =>
			{
				var d = run.Server.State.User.decks.First(x => x.arthur_type == 1 && x.idx == 0);
				Assert.Equal(new long[] { 504, 502, 503 }, d.sphr_uniqid);
				Assert.Equal(new long[] { 601, 602, 0, 0, 0 }, d.buddy_uniqid);
			}, new[] { next, next }.Concat(Slot("DeckSlSphereTouchControl")).Concat(new[] { "ui.card.CardInventoryItem.notifyClick@0=true", "ui.card.CardInventoryItem.notifyClick@3=true", decide, next })
				.Concat(Slot("DeckSlBuddyTouchControl", "@4")).Concat(new[] { "ui.card.CardInventoryItem.notifyClick@1=true", decide, "ui.deck.DeckBackBtn.onClick" }).ToArray())));
		}

		// Deck: the arthur carousel's right button (arthur 2) and the deck list's (its second deck, empty); the auto edit fills
		// it, a buddy leader (the boosted arthur's deck needs one), and leaving saves it under arthur 2, index 1.
		[Fact]
		public void DeckOfAnotherArthurAndIndexSaved()
		{
			string next = "ui.decksl.DeckSlDispSwitchBtn.onClick";
			Run("onClickDeck", run =>
			{
				var d = run.Server.State.User.decks.Single(x => x.arthur_type == 2 && x.idx == 1);
				Assert.Equal(10, d.card_uniqid.Count(id => id != 0));
				Assert.Equal(602L, d.buddy_uniqid[0]);
			}, new[] { "ui.decksl.DeckArthurList.OnRightButton", "ui.decksl.DeckList.OnRightButton", "ui.deck.DeckSideBtn.onEasyEdit", "ui.deck.DeckEasyWindow.onClickRecommendMain",
				"ui.deck.DeckAutoEditSelectWindow.onDecisionButton", next, next, next }.Concat(Slot("DeckSlBuddyTouchControl"))
				.Concat(new[] { "ui.card.CardInventoryItem.notifyClick@0=true", "card_inve.CardInventory.OnDecisionButton", "ui.deck.DeckBackBtn.onClick" }).ToArray());
		}

		// Deck: the arthur carousel's second row scrolled into view selects its arthur (arthur 2) through the list's own change
		// event, as the carousel's right button does.
		[Fact]
		public void ArthurCarouselRowSelectsItsArthur()
		{
			Run("onClickDeck", run => Assert.Equal(ARTHUR_TYPE.MILLIONAIRE, DeckSl.instance.SelectedArthurType), "ui.decksl.DeckArthurListItem.notifyClick@1=true");
		}

		// Card info from the sell screen's card box (the row held: card 6), locked there (CardLock); its row tapped for sale
		// refuses it, so the sale finds none picked (CmnWindow06), nothing sent: the game and the server keep the card locked.
		[Fact]
		public void LockedCardIsNotSold()
		{
			Run("onClickSell", run =>
			{
				Assert.Equal(1, run.Server.State.User.cards.First(c => c.uniqid == 6).is_lock);
				Assert.Equal(1, CardMgr.instance.cardshow_data.card_list.First(c => c.uniqid == 6).is_lock);
				Assert.DoesNotContain("api/CardSell -> 200", run.Server.Served);
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<ui.cmn.CmnWindow06>());
				Assert.Contains("Pick what to sell.", run.Screen);
				Assert.DoesNotContain("Aldo", run.Screen);
			}, "ui.common.ToggleSprite.OnClick", "--hold ui.card.CardInventoryItem@4", "ui.cardinfo.ProtectBtn.onClick", "ui.cardinfo.BackBtn.onClick",
				"ui.card.CardInventoryItem.notifyClick@4=true", "CardSell.OnSellButton");
		}

		// A buddy locked from its info over the box (the Fox 605, row 4, picked with the Fox 606, row 5, in the sell mode of the
		// buddy view, then held) leaves the sale (CardInventory.OnCloseBuddyInfo), whose price is the other Fox's, as buddies
		// (SellSelectState.UpdateInventory); its row tapped again is refused (CardInventoryItem.cs IsSelectableForSellSelect).
		[Fact]
		public void LockedBuddyLeavesTheSale()
		{
			Run("onClickSell", run =>
			{
				Assert.Equal(1, run.Server.State.User.buddies.First(b => b.uniqid == 605).is_lock);
				Assert.Equal(new long[] { 606 }, CardInventorySettings.instance.selectUniqIDList);
				Assert.Contains("  Sale price\n  80\n", run.Screen);
			}, View(4), "ui.common.ToggleSprite.OnClick", "ui.card.CardInventoryItem.notifyClick@5=true", "ui.card.CardInventoryItem.notifyClick@4=true",
				"--hold ui.card.CardInventoryItem@4", "ui.buddyinfo.BuddyInfoProtectBtn.onClick", "ui.buddyinfo.BuddyInfoBackBtn.onClick",
				"ui.card.CardInventoryItem.notifyClick@4=true");
		}

		// Two cards whose characters have no other card (rows 0 and 12, cards 5 and 13): the sale would leave fewer than ten
		// characters, so the game refuses it and sends nothing.
		[Fact]
		public void SaleLeavingFewerThanTenCharactersIsRefused()
		{
			Run("onClickSell", run =>
			{
				Assert.Contains("Keep cards of ten characters at least: this sale would leave fewer.", run.Screen);
				Assert.DoesNotContain("api/CardSell -> 200", run.Server.Served);
			}, "ui.common.ToggleSprite.OnClick", "ui.card.CardInventoryItem.notifyClick@0=true", "ui.card.CardInventoryItem.notifyClick@12=true", "CardSell.OnSellButton");
		}

		// Love-up from card info (card 5's row held): one love-up item picked in its window, confirmed: the server raises the card's love and
		// takes the item and the gold.
		[Fact]
		public void LoveUpFromCardInfo()
		{
			Run("onClickSell", run =>
			{
				var u = run.Server.State.User;
				Assert.Equal(10, u.cards.First(c => c.uniqid == 5).love);
				Assert.Equal(5400, u.gold);
				Assert.Equal(4, u.items.First(i => i.itemid == 3101).num);
			}, "--hold ui.card.CardInventoryItem@0", "ui.cardinfo.CardInfoStatus.onClickLove", "ui.cardinfo.CardLoveUpListItem.notifyClick=true",
				"ui.cardinfo.CardLoveUpWindow.onDecide", "ui.cmn.CmnWindow02.OnLeftButton");
		}

		// Sphere and buddy info from the deck's first slots (held; the display button stepped to the spheres, then the buddies), each locked from its info screen (SphrLock, BuddyLock), closed;
		// back at Home.
		[Fact]
		public void SphereAndBuddyInfoLock()
		{
			Run("onClickDeck", run =>
			{
				var u = run.Server.State.User;
				Assert.Equal(1, u.sphrs.First(x => x.uniqid == 501).is_lock);
				Assert.Equal(1, u.buddies.First(x => x.uniqid == 601).is_lock);
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.DoesNotContain("Pup", run.Screen);
			}, "ui.decksl.DeckSlDispSwitchBtn.onClick", "ui.decksl.DeckSlDispSwitchBtn.onClick", "--hold ui.decksl.DeckSlSphereTouchControl", "ui.sphrinfo.SphrInfoProtectBtn.onClick",
				"ui.sphrinfo.SphrInfoBackBtn.onClick", "ui.decksl.DeckSlDispSwitchBtn.onClick", "--hold ui.decksl.DeckSlBuddyTouchControl", "ui.buddyinfo.BuddyInfoProtectBtn.onClick", "ui.buddyinfo.BuddyInfoBackBtn.onClick", "ui.deck.DeckBackBtn.onClick");
		}

		// The warehouse view's extend button (its move mode's: the plain view shows none) opens the extension's buy window (the
		// extension limit not reached); its button spends the coins it shows and the warehouse takes 5 more; the game keeps the
		// reply's user: its count (the move mode left) and coins follow.
		[Fact]
		public void WarehouseExtends()
		{
			Run("onClickSell", run =>
			{
				Assert.Equal(105, run.Server.State.User.card_container_max);
				Assert.Equal(50 - Const.COIN_USE_CARD_CONTAINER_MAX_EXTEND_COIN_NUM, run.Server.State.User.coin_free); // the coins the window shows
				Assert.Contains("  In the warehouse\n  1/105", run.Screen);
			}, View(2), "card_inve.CardInventory.OnCardMoveChange", "card_inve.CardInventory.OnWarehouseExtend", "CmnWindowBuy2.OnCenterButton", "ui.cmn.CmnWindow06.OnCenterButton",
				"card_inve.CardInventory.OnCardMoveCancel");
		}

		// The deck's support slots (one open for the arthur): the easy edit's recommended support, confirmed, fills it with
		// a card of no main slot, and leaving saves it.
		[Fact]
		public void RecommendedSupportIsSaved()
		{
			Run("onClickDeck", run =>
			{
				var deck = run.Server.State.User.decks.Single(d => d.arthur_type == 1 && d.idx == 0);
				Assert.Contains(13L, deck.support_card_uniqid);
				Assert.DoesNotContain(deck.support_card_uniqid.Where(x => x != 0), deck.card_uniqid.Contains);
			}, "ui.deck.DeckSideBtn.onEasyEdit", "ui.deck.DeckEasyWindow.onClickRecommendSupport", "ui.cmn.CmnWindow02.OnLeftButton", "ui.deck.DeckBackBtn.onClick");
		}

		// The support view's second slot (the next to open; deck_support_slot_unlock.csv's level, collection and gold met)
		// opens the unlock window, whose OK sends SupportCardSlotUnlock: the server takes its 2000 gold; the unlocked window
		// closed, the third slot (level 10 asked of a level 5 user) opens the requirement window.
		[Fact]
		public void SupportSlotUnlockedForItsGold()
		{
			Run("onClickDeck", run =>
			{
				Assert.Equal(3500, run.Server.State.User.gold);
				Assert.Equal(2, run.Server.State.User.support_slots.Single(x => x.arthur_type == 1).unlock_slot_num);
				Assert.Equal(2, TSingleton<CardMgr>.Instance.cardshow_data.getSupportCardSlotInfo(ARTHUR_TYPE.MERCENARY).unlock_slot_num);
				Assert.Contains("  To open the slot\n  Level 10 or more\n  Collection 10 or more", run.Screen);
			}, "ui.decksl.DeckSlDispSwitchBtn.onClick", "ui.decksl.DeckListCardSlot.onClickIcon@1", "ui.decksl.DeckSlSupportWindow01.onLeftButton",
				"ui.decksl.DeckSlSupportWindow03.onButton", "ui.decksl.DeckListCardSlot.onClickIcon@2");
		}

		// The deck's rank (the arthur row's rank sprite) is the lower of its stats' rank (param_rank.csv: job 1's and the cards',
		// 1845 HP / 6 + 597 + 517 + 481 = 1902, B+ from 1800) and its skills' (skill_rank.csv: ten skills of 200 points, their
		// levels and 100 for each of the three cards of the deck's arthur type, 2351, A). The row shows those stats (the leader's
		// included).
		[Fact]
		public void DeckRankFollowsItsStats()
		{
			Run("onClickDeck", run =>
			{
				var row = UnityEngine.Object.FindObjectOfType<ui.decksl.DeckArthurListItem>();
				var rank = (UISprite)row.GetType().GetField("deckRankSprite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row);
				Assert.Equal("Deck_Rank_" + ((int)DECK_RANK.B_PLUS).ToString("d2"), rank.spriteName);
				Assert.Contains("  1845\n  597\n  517\n  481\n", run.Screen);
			});
		}

		// The deck check window's buddy bursts list: a row for the deck's buddy (the Pup) with its passive skill's text.
		[Fact]
		public void BuddyBurstsListTheDecksBuddy()
		{
			Assert.Empty(EngineScenes.Thrown(() => Run("onClickDeck", run => Assert.Contains("  Buddy bursts\n  Raises the party's attack a little.", run.Screen),
				"Deck.OnOpenSkillList", "ui.decksl.DeckSlCheckWindow.onClick05")));
		}

		// A card's info (card 1, Aldo, its row held): the profile's story button goes to Aldo's character story in StoryMenu
		// (story_sub_section.csv), whose voice download (cv_chara_1001.cpk of the file list) goes through the download scene
		// and installs it; its close goes back to the character story, the voice no more to download.
		[Fact]
		public void CardStoryButtonJumpsToItsCharacterStoryWhoseVoiceDownloads()
		{
			string cpk = System.IO.Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, "cv_chara_1001.cpk");
			if (System.IO.File.Exists(cpk)) System.IO.File.Delete(cpk); // an earlier run's
			try
			{
				Run("onClickSell", run =>
				{
					Assert.Contains("res/cpk/CPK/cv_chara_1001.cpk -> 200", run.Server.Served);
					Assert.True(System.IO.File.Exists(cpk));
					Assert.Equal("StoryMenu", SceneManager.GetActiveScene().name);
					Assert.Contains("  Character story\n  Book 1", run.Screen);
					Assert.DoesNotContain("Voice data", run.Screen);
				}, "--hold ui.card.CardInventoryItem@3", "ui.cardinfo.CardInfoWindow.onClickProfile", "ui.cardinfo.CardInfoProfile.onClickJumpCharaStory", "StSubSl_ChrListItem.onDownloadBtnClick",
					"Download_Wait.onCloseButton");
			}
			finally { System.IO.File.Delete(cpk); }
		}

		// The card info's enlarge button (card 1's row held) loads its picture (card.csv's picture id) from the server's images.
		[Fact]
		public void CardEnlargedImageShows()
		{
			Run("onClickSell", run =>
			{
				Assert.Contains("res/img/chr51/chr51_10010010.png -> 200", run.Server.Served);
				Assert.True(UnityEngine.Object.FindObjectOfType<ui.cardinfo.CardEnlargedImage>().isOpen());
			}, "--hold ui.card.CardInventoryItem@3", "ui.cardinfo.CardInfoWindow.onClickEnlargedCard");
		}

		// Card voices come with the full sound mode (cv_card.cpk): its download from the options, then a card's info shows
		// the voice button (its voice playable), whose press plays the voice (5 s, cv_card.cpk's list): the button turns to stop.
		[Fact]
		public void CardVoicePlaysOnceTheFullSoundIsIn()
		{
			string cpk = System.IO.Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, "cv_card.cpk");
			foreach (string earlier in new[] { cpk, System.IO.Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, "bgm_full.cpk") }) if (System.IO.File.Exists(earlier)) System.IO.File.Delete(earlier);
			UnityEngine.PlayerPrefs.DeleteKey("DOWNLOAD_SOUND_MODE");
			try
			{
				EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_HomeItem.onClickOption", "menu.OptionWindow.OnDownload", "ui.cmn.CmnWindow02.OnLeftButton",
					"Download_Wait.onCloseButton", "menu.Menu_KnightItem.onClickMain", "menu.Menu_KnightItem.onClickSell", "--hold ui.card.CardInventoryItem@3", "ui.cardinfo.VoiceBtn.onClick" }, run =>
				{
					Assert.Contains("res/cpk/CPK/cv_card.cpk -> 200", run.Server.Served);
					Assert.True(Sound.isPlayableSound(100101));
					var button = TMonoBehaviourSingleton<ui.cardinfo.VoiceBtn>.inst;
					Assert.True(button.gameObject.activeInHierarchy);
					Assert.Equal(ui.cardinfo.VoiceBtn.MODE.STOP, button.GetType().GetField("m_mode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(button));
				});
			}
			finally
			{
				System.IO.File.Delete(cpk);
				UnityEngine.PlayerPrefs.DeleteKey("DOWNLOAD_SOUND_MODE");
				UnityEngine.PlayerPrefs.Save();
			}
		}

		// The buddy info's enlarge button loads the buddy's enlarged image from the server's images (res_img_url's chr51) and shows it.
		[Fact]
		public void BuddyEnlargedImageShows()
		{
			Run("onClickDeck", run =>
			{
				Assert.Contains("res/img/chr51/buddy51_00400101.png -> 200", run.Server.Served);
				Assert.True(UnityEngine.Object.FindObjectOfType<ui.cardinfo.CardEnlargedImage>().isOpen());
			}, "ui.decksl.DeckSlDispSwitchBtn.onClick", "ui.decksl.DeckSlDispSwitchBtn.onClick", "ui.decksl.DeckSlDispSwitchBtn.onClick", "--hold ui.decksl.DeckSlBuddyTouchControl",
				"BuddyInfoScene.onClickEnlargedBuddy");
		}

		// A card's info from the deck: its profile's group row (Sword) jumps to the collection filtered by the group.
		[Fact]
		public void CardInfoGroupRowJumpsToTheCollection()
		{
			Run("onClickDeck", run =>
			{
				Assert.Equal("CardCl", SceneManager.GetActiveScene().name);
				Assert.Contains("  Sword\n  Aldo\n  Blade", run.Screen);
			}, "--hold ui.decksl.DeckListCardSlot", "ui.cardinfo.CardInfoBtn.onClick", "ui.cardinfo.CardInfoGroupListItem.onClickJump");
		}

		// A card's profile (card 13, 1012, row 9) shows its page of the collection, whose row jumps to the collection on that page
		// (CardCl.cs:190, page 2); the collection's own card info hides the row (CardClMgr.cs:41): its jump finds nothing to press.
		[Fact]
		public void CardInfoCollectionRowJumpsToItsPage()
		{
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--tap", "ui.home.LoginBonusWindow.OnCloseButton", "--tap", "menu.Menu_KnightItem.onClickMain",
					"--tap", "menu.Menu_KnightItem.onClickSell", "--hold", "ui.card.CardInventoryItem@9", "--tap", "ui.cardinfo.CardInfoWindow.onClickProfile", "--tap", "ui.cardinfo.CardInfoProfile.onClickJumpCardCollection",
					"--tap", "ui.cardcl.CardClCardControl.pressCard@1", "--tap", "ui.cardcl.CardClCardControl.releaseCard@1", "--tap", "ui.cardinfo.CardInfoWindow.onClickProfile",
					"--tap", "ui.cardinfo.CardInfoProfile.onClickJumpCardCollection" }))
				{
					run.RunToEnd(12000);
					Assert.Equal("ui.cardinfo.CardInfoProfile.onClickJumpCardCollection", run.Unpressed);
					Assert.Equal("CardCl", SceneManager.GetActiveScene().name);
					Assert.Contains("  12\n  2\n", run.Screen);
					Assert.Contains("  A sage of old books.\n  Lore\n  Kael", run.Screen);
				}
			}
			finally { EngineScenes.Clear(); }
		}

		// The buddy info opens on its skills; its profile button switches them for its profile (BuddyInfoList.UpdateDisplay).
		[Fact]
		public void BuddyInfoSwitchesSkillsForProfile()
		{
			Run("onClickDeck", run =>
			{
				Assert.Contains("  A small loyal dog.", run.Screen);
				Assert.DoesNotContain("Pup Rally", run.Screen);
			}, "ui.decksl.DeckSlDispSwitchBtn.onClick", "ui.decksl.DeckSlDispSwitchBtn.onClick", "ui.decksl.DeckSlDispSwitchBtn.onClick", "--hold ui.decksl.DeckSlBuddyTouchControl",
				"ui.buddyinfo.BuddyInfoBtn.onClick");
		}
	}
}
