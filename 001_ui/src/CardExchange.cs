using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using card_filtersort;

/// <summary>
/// カード交換所シーン。表示中の交換所の情報と、交換に使うカードの選択を持つ。
/// シーンが読み込まれていない間は instance が null のままになる。
/// </summary>
public class CardExchange : TSceneBaseBehaviourSingleton<CardExchange>
{
	/// <summary>
	/// 交換に使うカードの選択（ユニークID）
	/// </summary>
	public class WorkCardExchange
	{
		private List<long> m_select_uniqids = new List<long>();

		public List<long> selectUniqueIDs
		{
			get { return m_select_uniqids; }
		}

		// 選択から外す（ロックされたカードなど）
		public void RemoveSelectUniqueID(long uniqid)
		{
			m_select_uniqids.RemoveAll(a => a == uniqid);
		}
	}

	/// <summary>
	/// 表示中の交換所の基本データ
	/// </summary>
	public class ShopBaseData
	{
		public List<FILTER_CONFIG> m_all_str_filter_flg = new List<FILTER_CONFIG>();	// 交換所のカード一覧に掛けるフィルター
	}

	/// <summary>
	/// 表示中の交換所
	/// </summary>
	public class CardExchangeInfo
	{
		public proto.TradeShopInfo2 trade_shop;
	}

	/// <summary> バナーからイベント限定の交換所として開かれたか (CommandExecutor が設定する) </summary>
	public static bool is_event;

	/// <summary>
	/// 交換所の選択: the shop list opens a shop, whose lineups, switch button and owned resources then show.
	/// </summary>
	public class ShopController
	{
		private CardExchange m_scene;

		public ShopController(CardExchange scene) { m_scene = scene; }

		public void OnSelectProduct(proto.TradeShopInfo2 shop)
		{
			if (shop == null)
			{
				return;
			}
			m_scene._cardExchangeInfo.trade_shop = shop;
			m_scene.m_product_list.Close();
			m_scene.UIMgr.LineupInfos.SetProduct(true, true);
			m_scene.UIMgr.LineupInfos.OpenAndSetData();
			m_scene.m_switch_lineup.SetProduct();
			m_scene.m_switch_lineup.OpenAndSetData();
			m_scene.m_poss_material.OpenAndSetData();
		}

		/// <summary>The shop list again, the open shop closed.</summary>
		public void OnBackProductList()
		{
			m_scene._cardExchangeInfo.trade_shop = null;
			m_scene.UIMgr.LineupInfos.Close();
			m_scene.m_switch_lineup.Close();
			m_scene.m_poss_material.Close();
			m_scene.m_product_list.SetData();
			m_scene.m_product_list.Open();
		}
	}

	/// <summary>ラインナップの絞り込み (0 = 全アーサー)</summary>
	public class ArthurTabInfo
	{
		public ARTHUR_TYPE ShowArthurType = ARTHUR_TYPE.NULL;
	}

	/// <summary>
	/// ラインナップの表示と交換: a lineup picked is traded once for its price, card prices paid with the cards chosen.
	/// </summary>
	public class UIController
	{
		private CardExchange m_scene;

		public CardExchangeLineupList LineupInfos { get { return m_scene.m_lineup_list; } }

		public ArthurTabInfo ArthurTab = new ArthurTabInfo();

		public bool IsRevivalPossessionOnly { get; set; }

		public UIController(CardExchange scene) { m_scene = scene; }

		/// <summary>The confirm window, with the count to trade, for the lineup picked.</summary>
		public void OnSelectLineup(proto.TradeShopLineupInfo2 lineup)
		{
			m_scene.m_confirm_window.SetTradeInfo(lineup);
			m_scene.m_confirm_window.OnExchangeButtonFunc -= OnExchange;
			m_scene.m_confirm_window.OnExchangeButtonFunc += OnExchange;
			m_scene.m_confirm_window.Open();
		}

		private void OnExchange(int num)
		{
			var lineup = m_scene.m_confirm_window.SelectTradeShopLinupInfo;
			m_scene.m_confirm_window.Close();
			// 交換に使うカード: of each card price, its count of the cards neither locked nor in a deck.
			var select = m_scene.workCardExchange.selectUniqueIDs;
			select.Clear();
			var cardMgr = TSingleton<CardMgr>.Instance;
			foreach (var price in lineup.prices)
			{
				if (price.type == (int)PAY_TYPE.CARD)
				{
					select.AddRange(cardMgr.GetCardInfoArray(price.id)
						.Where(c => c.is_lock == 0 && !cardMgr.isUseCardMainDeck(c.uniqid, c.cardid) && !cardMgr.isUseCardSupportDeck(c.uniqid, c.cardid))
						.Select(c => c.uniqid).Take(price.num * num));
				}
			}
			TSingleton<CardExchangeMgr>.Instance.TradeShopBuy2Send(lineup.lineupid, select, num, OnTraded);
		}

		private void OnTraded(bool ok)
		{
			if (!ok)
			{
				return;
			}
			// The cards given and the card got: the card list is fetched again, then the open shop shows its new stock.
			TSingleton<CardMgr>.Instance.CardShowSend(() =>
			{
				m_scene._cardExchangeInfo.trade_shop = TSingleton<CardExchangeMgr>.Instance.IsShop(m_scene._cardExchangeInfo.trade_shop.trade_shopid);
				LineupInfos.SetProduct(true, false);
				LineupInfos.SetData();
				if (m_scene.m_poss_material.isOpen) m_scene.m_poss_material.SetData();
				TSingleton<DialogMgr>.Instance.openBeltDialog(TSingleton<CardExchangeMgr>.Instance.tradeShopBuyData.buy_lineup_name);
			});
		}
	}

	[SerializeField]
	private CardExchangeProductList m_product_list;
	[SerializeField]
	private CardExchangeLineupList m_lineup_list;
	[SerializeField]
	private CardExchangeSwitchLineup m_switch_lineup;
	[SerializeField]
	private CardExchangePossMaterial m_poss_material;
	[SerializeField]
	private ui.cmn.CmnExchangeConfirmWindow m_confirm_window;

	public ShopController ShopMgr { get; private set; }

	public UIController UIMgr { get; private set; }

	/// <summary>Lineup clicks wait while a tutorial script runs.</summary>
	public bool IsTutorialTrigger { get { return TSingleton<tutorial.TutorialMgr>.Instance.isRunning; } }

	public WorkCardExchange workCardExchange = new WorkCardExchange();

	public ShopBaseData shopBaseData_ = new ShopBaseData();
	public CardExchangeInfo _cardExchangeInfo = new CardExchangeInfo();

	protected override IEnumerator PreStart()
	{
		ShopMgr = new ShopController(this);
		UIMgr = new UIController(this);
		TSingleton<CardExchangeMgr>.Instance.tabType = is_event ? TRADE_SHOP_TAB_TYPE.EVENT : TRADE_SHOP_TAB_TYPE.NORMAL;
		yield return null;
	}

	/// <summary>
	/// The shops are fetched and listed; a shop asked for from elsewhere (how to get a card) opens at once.
	/// </summary>
	protected override IEnumerator PostStart()
	{
		// The owned cards first: a trade pays card prices with them.
		TSingleton<CardMgr>.Instance.CardShowSend(() => TSingleton<CardExchangeMgr>.Instance.TradeShopShow2Send(() =>
		{
			m_product_list.OpenAndSetData();
			OpenHowToGetShop();
		}));
		yield return null;
	}

	/// <summary>The shop GameMgr.how_to_get_content_id names, once.</summary>
	public void OpenHowToGetShop()
	{
		int shopid = TSingleton<GameMgr>.Instance.how_to_get_content_id;
		TSingleton<GameMgr>.Instance.how_to_get_content_id = 0;
		if (shopid != 0)
		{
			ShopMgr.OnSelectProduct(TSingleton<CardExchangeMgr>.Instance.IsShop(shopid));
		}
	}

	/// <summary>A long press on a lineup: the card it gives, in the card info window.</summary>
	public void OnOpenInfoWindow(proto.TradeShopLineupInfo2 info)
	{
		switch ((REWARD_TYPE)info.reward[0].type)
		{
			case REWARD_TYPE.CARD_STACK:
			case REWARD_TYPE.CARD:
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.set(info.reward[0], true);
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE, false, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
				break;
		}
	}

	/// <summary>Back: from a shop to the shop list, from the list to Home.</summary>
	public override void notifyBack()
	{
		if (_cardExchangeInfo.trade_shop != null)
		{
			ShopMgr.OnBackProductList();
			return;
		}
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
	}

	/// <summary>
	/// 入手方法から誘導された交換所 (GameMgr.how_to_get_content_id) のラインナップを取り直す
	/// </summary>
	public void OpenProduct()
	{
		TSingleton<CardExchangeMgr>.instance.TradeShopLineupShowSend(TSingleton<GameMgr>.instance.how_to_get_content_id);
	}
}
