using System;
using proto;

namespace proto_cl
{
	/// <summary>
	/// The one protocol object of the client. Requests built by ProtoGen's *Send methods are handed
	/// to HttpMgr here, and every parsed reply is passed on to the manager that handles it, together
	/// with the common part of that reply.
	/// </summary>
	public class ProtoMgr : ProtoGen
	{
		static ProtoMgr m_instance;
		public static ProtoMgr instance {
			get {
				if (m_instance == null) m_instance = new ProtoMgr();
				return m_instance;
			}
		}

		/// <summary>The next request runs without the network error dialog (its errors reach the reply handler).</summary>
		public bool isSilent;
		/// <summary>The next request goes through HttpMgr's synchronous path.</summary>
		public bool isSync;
		/// <summary>Set while a battle continue request is in flight; cleared by its reply.</summary>
		public bool isContinueCommand;
		/// <summary>
		/// Takes the raw result of the next battle command (Libbattle*) reply and whether it failed
		/// with an error the battle can recover from. Cleared before it is called, so a new command
		/// can be sent from inside it.
		/// </summary>
		public Action<string, bool> responseCallback;
		/// <summary>Builds the body for a retry of the next request; used once.</summary>
		public Func<string> getRetryData;
		bool m_enable_retry;

		CommonReceiveData m_common = new CommonReceiveData();
		/// <summary>Common part of the last reply.</summary>
		public CommonReceiveData common { get { return m_common; } }

		/// <summary>The next request is sent once more, with the same body, if it fails.</summary>
		public void EnableRetry()
		{
			m_enable_retry = true;
		}

		protected override int SendCall(string json, PROTO_METHOD_DEF def, ProtoRecvFunc func)
		{
			Func<string> needRetry = getRetryData;
			if (needRetry == null && m_enable_retry)
				needRetry = () => null;
			bool silent = isSilent;
			bool sync = isSync;
			getRetryData = null;
			m_enable_retry = false;
			isSilent = false;
			isSync = false;

			TSingleton<HttpMgr>.instance.send(json, PROTO_METHOD_NAME[(int)def], func, silent, needRetry, sync);
			return 0;
		}

		protected override int onCommon(CommonReceiveData d)
		{
			m_common = d;
			if (d.notification != null) TSingleton<GameMgr>.instance.setNotificationInfo(d.notification[0]);
			return d.res_code;
		}

		int onBattleCommand(string result_cmd)
		{
			var cb = responseCallback;
			responseCallback = null;
			if (cb != null) {
				bool failed = m_common.res_code < 0;
				cb(failed ? null : result_cmd, failed);
			}
			return 0;
		}

		protected override int onLibbattleParam(LibbattleParamReceiveData d)
		{
			return onBattleCommand(d.result_cmd);
		}

		protected override int onLibbattleTeamBattle(LibbattleTeamBattleReceiveData d)
		{
			return onBattleCommand(d.result_cmd);
		}

		protected override int onLibbattlePvp(LibbattlePvpReceiveData d)
		{
			return onBattleCommand(d.result_cmd);
		}

		protected override int onAppStorePurchaseProductComplete(AppStorePurchaseProductCompleteReceiveData d)
		{
			var h = ServiceLocator<global::StoreMgr>.instanceNoCreate;
			if (h != null) h.onAppStorePurchaseProductComplete(d, m_common);
			return 0;
		}

		protected override int onAppStorePurchaseProductShow(AppStorePurchaseProductShowReceiveData d)
		{
			var h = ServiceLocator<global::StoreMgr>.instanceNoCreate;
			if (h != null) h.onAppStorePurchaseProductShow(d, m_common);
			return 0;
		}

		protected override int onAutoFusionSet(AutoFusionSetReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onAutoFusionSet(d, m_common);
			return 0;
		}

		protected override int onAutoFusionShow(AutoFusionShowReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onAutoFusionShow(d, m_common);
			return 0;
		}

		protected override int onAutoLoveupSet(AutoLoveupSetReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onAutoLoveupSet(d, m_common);
			return 0;
		}

		protected override int onAutoLoveupShow(AutoLoveupShowReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onAutoLoveupShow(d, m_common);
			return 0;
		}

		protected override int onAvatarPartsDeckSet(AvatarPartsDeckSetReceiveData d)
		{
			var h = global::AvatarMgr.instance;
			if (h != null) h.onAvatarPartsDeckSet(ref d, m_common);
			return 0;
		}

		protected override int onAvatarPartsShow(AvatarPartsShowReceiveData d)
		{
			var h = global::AvatarMgr.instance;
			if (h != null) h.onAvatarPartsShow(ref d, m_common);
			return 0;
		}

		protected override int onAvatarShopBuy(AvatarShopBuyReceiveData d)
		{
			var h = global::AvatarMgr.instance;
			if (h != null) h.onAvatarShopBuy(ref d, m_common);
			return 0;
		}

		protected override int onAvatarShopShow(AvatarShopShowReceiveData d)
		{
			var h = global::AvatarMgr.instance;
			if (h != null) h.onAvatarShopShow(ref d, m_common);
			return 0;
		}

		protected override int onBuddyEvolution(BuddyEvolutionReceiveData d)
		{
			fusion.CardFusionSender.OnBuddyEvoFusionReceive(d, m_common);
			return 0;
		}

		protected override int onBuddyFusion(BuddyFusionReceiveData d)
		{
			fusion.CardFusionSender.OnExpFusionReceive(d, m_common);
			return 0;
		}

		protected override int onBuddyLock(BuddyLockReceiveData d)
		{
			var h = global::BuddyInfoScene.instance;
			if (h != null) h.onBuddyLock(d, m_common);
			return 0;
		}

		protected override int onBuddySell(BuddySellReceiveData d)
		{
			global::BuddySellSender.onBuddySell(d, m_common);
			return 0;
		}

		protected override int onBuddyShow(BuddyShowReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onBuddyShow(ref d, m_common);
			return 0;
		}

		protected override int onBuddyUnlock(BuddyUnlockReceiveData d)
		{
			var h = global::BuddyInfoScene.instance;
			if (h != null) h.onBuddyUnlock(d, m_common);
			return 0;
		}

		protected override int onSphrLock(SphrLockReceiveData d)
		{
			var h = global::SphrInfoScene.instance;
			if (h != null) h.onSphrLock(d, m_common);
			return 0;
		}

		protected override int onSphrUnlock(SphrUnlockReceiveData d)
		{
			var h = global::SphrInfoScene.instance;
			if (h != null) h.onSphrUnlock(d, m_common);
			return 0;
		}

		protected override int onCardCategoryGet(CardCategoryGetReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCardCategoryGet(d, m_common);
			return 0;
		}

		protected override int onCardCollectionShow(CardCollectionShowReceiveData d)
		{
			var h = global::CardClMgr.instance;
			if (h != null) h.onCardCollectionShow(d, m_common);
			return 0;
		}

		protected override int onCardContainerLock(CardContainerLockReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCardContainerLock(ref d, m_common);
			return 0;
		}

		protected override int onCardContainerSell(CardContainerSellReceiveData d)
		{
			global::CardSellSender.OnCardSellReceive(d, m_common);
			return 0;
		}

		protected override int onCardContainerShow(CardContainerShowReceiveData d)
		{
			var h = global::CardWarehouseMgr.instance;
			if (h != null) h.OnCardWarehouseShow(d, m_common);
			return 0;
		}

		protected override int onCardContainerUnlock(CardContainerUnlockReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCardContainerUnlock(ref d, m_common);
			return 0;
		}

		protected override int onCardDeckNameSet(CardDeckNameSetReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCardDeckNameSet(ref d, m_common);
			return 0;
		}

		protected override int onCardDeckSet(CardDeckSetReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCardDeckSet(ref d, m_common);
			return 0;
		}

		protected override int onCardEvolution(CardEvolutionReceiveData d)
		{
			fusion.CardFusionSender.OnEvoFusionReceive(d, m_common);
			return 0;
		}

		protected override int onCardFusion2(CardFusion2ReceiveData d)
		{
			fusion.CardFusionSender.OnExpFusionReceive(d, m_common);
			return 0;
		}

		protected override int onCardLock(CardLockReceiveData d)
		{
			// The card info screen sends its own lock requests; its reply goes back to it.
			var info = ServiceLocator<global::CardInfoMgr>.instanceNoCreate;
			if (info != null && info.IsSending) { info.onCardLock(ref d, m_common); return 0; }
			var h = global::CardMgr.instance;
			if (h != null) h.onCardLock(ref d, m_common);
			return 0;
		}

		protected override int onCardLoveUp(CardLoveUpReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCardLoveUp(d, m_common);
			return 0;
		}

		protected override int onCardMove(CardMoveReceiveData d)
		{
			var h = global::CardWarehouseMgr.instance;
			if (h != null) h.OnCardMove(d, m_common);
			return 0;
		}

		protected override int onCardSell(CardSellReceiveData d)
		{
			global::CardSellSender.OnCardSellReceive(d, m_common);
			return 0;
		}

		protected override int onCardShow2(CardShow2ReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCardShow2(ref d, m_common);
			return 0;
		}

		protected override int onCardShow(CardShowReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCardShow(ref d, m_common);
			return 0;
		}

		protected override int onCardUnlock(CardUnlockReceiveData d)
		{
			var info = ServiceLocator<global::CardInfoMgr>.instanceNoCreate;
			if (info != null && info.IsSending) { info.onCardUnlock(ref d, m_common); return 0; }
			var h = global::CardMgr.instance;
			if (h != null) h.onCardUnlock(ref d, m_common);
			return 0;
		}

		protected override int onChallengeShow(ChallengeShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onChallengeShow(ref d, m_common);
			return 0;
		}

		protected override int onCoinUse(CoinUseReceiveData d)
		{
			var h = global::CoinCache.instance;
			if (h != null) h.OnUseCoin(d, m_common);
			return 0;
		}

		protected override int onConnect(ConnectReceiveData d)
		{
			var h = global::LoginMgr.instance;
			if (h != null) h.onConnect(ref d, m_common);
			return 0;
		}

		protected override int onCostumeSet(CostumeSetReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onCostumeSet(ref d, m_common);
			return 0;
		}

		protected override int onCostumeShow(CostumeShowReceiveData d)
		{
			var h = ui.cmn.CmnModelChangeWindow.instance;
			if (h != null) h.onCostumeShow(d, m_common);
			return 0;
		}

		protected override int onDailyClearRankShow(DailyClearRankShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onDailyClearRankShow(ref d, m_common);
			return 0;
		}

		protected override int onDebugPvpStart(DebugPvpStartReceiveData d)
		{
			var h = global::PvPMgr.instance;
			if (h != null) h.onDebugPvpStart(d, m_common);
			return 0;
		}

		protected override int onDeckLimitCardFilter(DeckLimitCardFilterReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onDeckLimitCardFilter(d, m_common);
			return 0;
		}

		protected override int onDeckLimitCardShow(DeckLimitCardShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onDeckLimitCardShow(d, m_common);
			return 0;
		}

		protected override int onDeckLimitShow(DeckLimitShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onDeckLimitShow(d, m_common);
			return 0;
		}

		protected override int onEventShopBuy(EventShopBuyReceiveData d)
		{
			var h = global::WebMgr.instance;
			if (h != null) h.onEventShopBuy(ref d, m_common);
			return 0;
		}

		protected override int onEventShopShow(EventShopShowReceiveData d)
		{
			var h = global::WebMgr.instance;
			if (h != null) h.onEventShopShow(ref d, m_common);
			return 0;
		}

		protected override int onEventShow(EventShowReceiveData d)
		{
			var h = global::EventPageMgr.instance;
			if (h != null) h.OnEventShowSend(d, m_common);
			return 0;
		}

		protected override int onExploreEnd(ExploreEndReceiveData d)
		{
			var h = ServiceLocator<global::ExploreMgr>.instanceNoCreate;
			if (h != null) h.onExploreEnd(ref d, m_common);
			return 0;
		}

		protected override int onExploreStart(ExploreStartReceiveData d)
		{
			var h = ServiceLocator<global::ExploreMgr>.instanceNoCreate;
			if (h != null) h.onExploreStart(ref d, m_common);
			return 0;
		}

		protected override int onFollowAdd(FollowAddReceiveData d)
		{
			var h = ServiceLocator<global::FriendMgr>.instanceNoCreate;
			if (h != null) h.OnRecvFollowAdd(d, m_common);
			return 0;
		}

		protected override int onFollowFollowerShow(FollowFollowerShowReceiveData d)
		{
			var h = ServiceLocator<global::FriendMgr>.instanceNoCreate;
			if (h != null) h.onFollowerShow(d, m_common);
			return 0;
		}

		protected override int onFollowUnFollow(FollowUnFollowReceiveData d)
		{
			var h = ServiceLocator<global::FriendMgr>.instanceNoCreate;
			if (h != null) h.OnRecvFollowUnFollow(d, m_common);
			return 0;
		}

		protected override int onFollowoFollowShow(FollowoFollowShowReceiveData d)
		{
			var h = ServiceLocator<global::FriendMgr>.instanceNoCreate;
			if (h != null) h.onFollowShow(d, m_common);
			return 0;
		}

		protected override int onFriendSearch(FriendSearchReceiveData d)
		{
			var h = ServiceLocator<global::FriendMgr>.instanceNoCreate;
			if (h != null) h.onFriendSearch(d, m_common);
			return 0;
		}

		protected override int onGachaBoxReset(GachaBoxResetReceiveData d)
		{
			var h = ServiceLocator<global::GachaMgr>.instanceNoCreate;
			if (h != null) h.OnResetBoxGacha(d, m_common);
			return 0;
		}

		protected override int onGachaItemPlay(GachaItemPlayReceiveData d)
		{
			var h = global::ItemCache.instance;
			if (h != null) h.onGachaItemPlay(ref d, m_common);
			return 0;
		}

		protected override int onGachaLineupShow2(GachaLineupShow2ReceiveData d)
		{
			var h = ServiceLocator<global::GachaMgr>.instanceNoCreate;
			if (h != null) h.OnGachaLineupShow2Send(ref d, m_common);
			return 0;
		}

		protected override int onGachaOddsShow(GachaOddsShowReceiveData d)
		{
			var h = ServiceLocator<global::GachaMgr>.instanceNoCreate;
			if (h != null) h.OnGachaOddsShowSend(ref d, m_common);
			return 0;
		}

		protected override int onGachaPlay2(GachaPlay2ReceiveData d)
		{
			var h = ServiceLocator<global::GachaMgr>.instanceNoCreate;
			if (h != null) h.onGachaPlay(d, m_common);
			return 0;
		}

		protected override int onGachaSelectLineupShow(GachaSelectLineupShowReceiveData d)
		{
			var h = ServiceLocator<global::GachaMgr>.instanceNoCreate;
			if (h != null) h.OnGachaSelectLineupShowSend(ref d, m_common);
			return 0;
		}

		protected override int onGachaSelectedListShow(GachaSelectedListShowReceiveData d)
		{
			var h = ServiceLocator<global::GachaMgr>.instanceNoCreate;
			if (h != null) h.OnGachaSelectedListShowSend(ref d, m_common);
			return 0;
		}

		protected override int onGachaShow(GachaShowReceiveData d)
		{
			var h = ServiceLocator<global::GachaMgr>.instanceNoCreate;
			if (h != null) h.onGachaShow(ref d, m_common);
			return 0;
		}

#if UNITY_ANDROID
		protected override int onGalbeliaPurchaseProductComplete(GalbeliaPurchaseProductCompleteReceiveData d)
		{
			var h = global::GALBELIAMgr.instanceNoCreate;
			if (h != null) h.onGalbeliaPurchaseProductComplete(d, m_common);
			return 0;
		}
#endif

#if UNITY_ANDROID
		protected override int onGalbeliaPurchaseProductShow(GalbeliaPurchaseProductShowReceiveData d)
		{
			var h = global::GALBELIAMgr.instanceNoCreate;
			if (h != null) h.onGalbeliaPurchaseProductShow(d, m_common);
			return 0;
		}
#endif

		protected override int onGooglePlayPurchaseProductComplete(GooglePlayPurchaseProductCompleteReceiveData d)
		{
			var h = ServiceLocator<global::StoreMgr>.instanceNoCreate;
			if (h != null) h.onGooglePlayPurchaseProductComplete(d, m_common);
			return 0;
		}

		protected override int onGooglePlayPurchaseProductRestore(GooglePlayPurchaseProductRestoreReceiveData d)
		{
			var h = ServiceLocator<global::StoreMgr>.instanceNoCreate;
			if (h != null) h.onGooglePlayPurchaseProductRestore(d, m_common);
			return 0;
		}

		// The age check's reply goes to the store whose monthly limit the age window waits on (AgeRegisterExecutor.OnDecisionConfirm).
		protected override int onPurchaseLimitSetBirthDate(PurchaseLimitSetBirthDateReceiveData d)
		{
			if (m_common.res_code < 0) return 0;
#if UNITY_ANDROID
			if (TSingleton<SettingsMgr>.I.settings.galbelia)
			{
				var g = global::GALBELIAMgr.instanceNoCreate;
				if (g != null) g.SetMonthryPurchase(d.monthry_purchase);
				return 0;
			}
#endif
			var h = ServiceLocator<global::StoreMgr>.instanceNoCreate;
			if (h != null) h.SetMonthryPurchase(d.monthry_purchase);
			return 0;
		}

		protected override int onGooglePlayPurchaseProductShow(GooglePlayPurchaseProductShowReceiveData d)
		{
			var h = ServiceLocator<global::StoreMgr>.instanceNoCreate;
			if (h != null) h.onGooglePlayPurchaseProductShow(d, m_common);
			return 0;
		}

		protected override int onHomeShow(HomeShowReceiveData d)
		{
			var h = global::GameMgr.instance;
			if (h != null) h.onHomeShow(ref d, m_common);
			return 0;
		}

		protected override int onHonorDeckSet(HonorDeckSetReceiveData d)
		{
			var h = global::HonorMgr.instance;
			if (h != null) h.OnHonorDeckSet(d, m_common);
			return 0;
		}

		protected override int onHonorDeckShow(HonorDeckShowReceiveData d)
		{
			var h = global::HonorMgr.instance;
			if (h != null) h.OnHonorDeckShow(d, m_common);
			return 0;
		}

		protected override int onHonorShow(HonorShowReceiveData d)
		{
			var h = global::HonorMgr.instance;
			if (h != null) h.OnHonorShow(d, m_common);
			return 0;
		}

		protected override int onHowToGetCardShow(HowToGetCardShowReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onHowToGetCard(ref d, m_common);
			return 0;
		}

		protected override int onInviteCodeEnter(InviteCodeEnterReceiveData d)
		{
			var h = global::WebMgr.instance;
			if (h != null) h.onInviteCodeEnter(ref d, m_common);
			return 0;
		}

		protected override int onItemExchange(ItemExchangeReceiveData d)
		{
			var h = global::ItemCache.instance;
			if (h != null) h.OnExchangeItem(d, m_common);
			return 0;
		}

		protected override int onItemShopBuy(ItemShopBuyReceiveData d)
		{
			var h = ServiceLocator<global::ShopMgr>.instanceNoCreate;
			if (h != null) h.onItemShopBuy(d, m_common);
			return 0;
		}

		protected override int onItemShopShow(ItemShopShowReceiveData d)
		{
			var h = ServiceLocator<global::ShopMgr>.instanceNoCreate;
			if (h != null) h.onItemShopShow(d, m_common);
			return 0;
		}

		protected override int onItemShow(ItemShowReceiveData d)
		{
			var h = global::ItemCache.instance;
			if (h != null) h.OnGetItemData(d, m_common);
			return 0;
		}

		protected override int onItemUse(ItemUseReceiveData d)
		{
			var h = global::ItemCache.instance;
			if (h != null) h.OnUseItem(d, m_common);
			return 0;
		}

		protected override int onMissionReward(MissionRewardReceiveData d)
		{
			var h = global::MissionMgr.instance;
			if (h != null) h.OnMissionRewardReceive(d, m_common);
			return 0;
		}

		protected override int onMissionShow(MissionShowReceiveData d)
		{
			var h = global::MissionMgr.instance;
			if (h != null) h.OnMissionListReceive(d, m_common);
			return 0;
		}

		protected override int onMissionURLOpen(MissionURLOpenReceiveData d)
		{
			var h = global::MissionMgr.instance;
			if (h != null) h.OnURLOpenCheck(d, m_common);
			return 0;
		}

		protected override int onNaviSelect(NaviSelectReceiveData d)
		{
			var h = global::GameMgr.instance;
			if (h != null) h.onNaviSelect(d, m_common);
			return 0;
		}

		protected override int onPopupExec(PopupExecReceiveData d)
		{
			var h = ServiceLocator<global::PopupMgr>.instanceNoCreate;
			if (h != null) h.OnPopupExec(d, m_common);
			return 0;
		}

		// Popups that come before anything has made PopupMgr are kept by it all the same.
		protected override int onPopup(PopupReceiveData d)
		{
			var h = d.popup != null ? ServiceLocator<global::PopupMgr>.Instance : ServiceLocator<global::PopupMgr>.instanceNoCreate;
			if (h != null) h.OnPopup(d, m_common);
			return 0;
		}

		protected override int onPresentBoxMultiRecv2(PresentBoxMultiRecv2ReceiveData d)
		{
			var h = ServiceLocator<global::PresentMgr>.instanceNoCreate;
			if (h != null) h.onPresentBoxRecvMultiSend(d, m_common);
			return 0;
		}

		protected override int onPresentBoxRecv(PresentBoxRecvReceiveData d)
		{
			var h = ServiceLocator<global::PresentMgr>.instanceNoCreate;
			if (h != null) h.onPresentBoxRecvSend(d, m_common);
			return 0;
		}

		protected override int onPresentBoxShow(PresentBoxShowReceiveData d)
		{
			var h = ServiceLocator<global::PresentMgr>.instanceNoCreate;
			if (h != null) h.onPresentBoxShowSend(d, m_common);
			return 0;
		}

		protected override int onPurchaseCheck(PurchaseCheckReceiveData d)
		{
#if UNITY_ANDROID
			// Where GALBELIAMgr is built and alive, the purchase check belongs to it.
			var galbelia = global::GALBELIAMgr.instanceNoCreate;
			if (galbelia != null) { galbelia.onPurchaseCheck(d, m_common); return 0; }
#endif
			var h = ServiceLocator<global::StoreMgr>.instanceNoCreate;
			if (h != null) h.onPurchaseCheck(d, m_common);
			return 0;
		}

		protected override int onPvpEnd(PvpEndReceiveData d)
		{
			var h = global::ResultMgr.instance;
			if (h != null) h.onPvpEnd(ref d, m_common);
			return 0;
		}

		protected override int onPvpOnlineEntry(PvpOnlineEntryReceiveData d)
		{
			var h = global::PvPMgr.instance;
			if (h != null) h.onPvPOnlineEntry(d, m_common);
			return 0;
		}

		protected override int onPvpOnlineResult(PvpOnlineResultReceiveData d)
		{
			var h = global::ResultMgr.instance;
			if (h != null) h.onPvPOnlineResult(ref d, m_common);
			return 0;
		}

		protected override int onPvpShow(PvpShowReceiveData d)
		{
			var h = global::PvPMgr.instance;
			if (h != null) h.onPvpShow(d, m_common);
			return 0;
		}

		protected override int onPvpStart2(PvpStart2ReceiveData d)
		{
			var h = global::PvPMgr.instance;
			if (h != null) h.onPvpStart(d, m_common);
			return 0;
		}

		protected override int onSengokuEnbuCollaboPlay(SengokuEnbuCollaboPlayReceiveData d)
		{
			var h = global::WebMgr.instance;
			if (h != null) h.onSengokuEnbuCollaboPlay(d, m_common);
			return 0;
		}

		protected override int onSerialCodeEnter(SerialCodeEnterReceiveData d)
		{
			var h = global::WebMgr.instance;
			if (h != null) h.onSerialCodeEnter(ref d, m_common);
			return 0;
		}

		protected override int onShareCodePublish(ShareCodePublishReceiveData d)
		{
			var h = global::GameMgr.instance;
			if (h != null) h.onShareCodePublish(d, m_common);
			return 0;
		}

		protected override int onShareCodeQuit(ShareCodeQuitReceiveData d)
		{
			var h = global::GameMgr.instance;
			if (h != null) h.onShareCodeQuit(d, m_common);
			return 0;
		}

		protected override int onSphrEvolution(SphrEvolutionReceiveData d)
		{
			fusion.CardFusionSender.OnSphereEvoFusionReceive(d, m_common);
			return 0;
		}

		protected override int onSphrFusion2(SphrFusion2ReceiveData d)
		{
			fusion.CardFusionSender.OnExpFusionReceive(d, m_common);
			return 0;
		}

		protected override int onSphrSell(SphrSellReceiveData d)
		{
			global::SphrSellSender.onSphrSell(d, m_common);
			return 0;
		}

		protected override int onSphrShow(SphrShowReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onSphrShow(ref d, m_common);
			return 0;
		}

		protected override int onStageQuestShow(StageQuestShowReceiveData d)
		{
			var h = global::StageMgr.instance;
			if (h != null) h.onStageQuestShow(ref d, m_common);
			return 0;
		}

		protected override int onStampDeckSet(StampDeckSetReceiveData d)
		{
			var h = global::ChatStampMgr.instance;
			if (h != null) h.onStampDeckSet(ref d, m_common);
			return 0;
		}

		protected override int onStampShow(StampShowReceiveData d)
		{
			var h = global::ChatStampMgr.instance;
			if (h != null) h.onStampPartsShow(ref d, m_common);
			return 0;
		}

		protected override int onStoryEventShow(StoryEventShowReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStoryEventShow(ref d, m_common);
			return 0;
		}

		protected override int onStoryEventUnlock(StoryEventUnlockReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStoryEventUnlock(ref d, m_common);
			return 0;
		}

		protected override int onStoryMainEnd(StoryMainEndReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStoryMainEnd(ref d, m_common);
			return 0;
		}

		protected override int onStoryMainShow(StoryMainShowReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStoryMainShow(ref d, m_common);
			return 0;
		}

		protected override int onStoryMainStart(StoryMainStartReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStoryMainStart(ref d, m_common);
			return 0;
		}

		protected override int onStoryStart(StoryStartReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.OnSendBattleId();
			return 0;
		}

		protected override int onStorySubEnd(StorySubEndReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStorySubEnd(ref d, m_common);
			return 0;
		}

		protected override int onStorySubShow(StorySubShowReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStorySubShow(ref d, m_common);
			return 0;
		}

		protected override int onStorySubStart(StorySubStartReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStorySubStart(ref d, m_common);
			return 0;
		}

		protected override int onStoryTeamBattleEnd(StoryTeamBattleEndReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStoryTeamBattleEnd(ref d, m_common);
			return 0;
		}

		protected override int onStoryTeamBattleStart(StoryTeamBattleStartReceiveData d)
		{
			var h = global::StoryMgr.instance;
			if (h != null) h.onStoryTeamBattleStart(ref d, m_common);
			return 0;
		}

		protected override int onSupportCardSlotUnlock(SupportCardSlotUnlockReceiveData d)
		{
			var h = global::CardMgr.instance;
			if (h != null) h.onSupportCardSlotUnlock(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleClearDeckShow(TeamBattleClearDeckShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleClearDeckShow(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleMultiRoomCreate(TeamBattleMultiRoomCreateReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleMultiRoomCreate(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleMultiRoomEnter(TeamBattleMultiRoomEnterReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleMultiRoomEnter(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleMultiRoomReserveCancel(TeamBattleMultiRoomReserveCancelReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleMultiRoomReserveCancel(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleMultiRoomReserve(TeamBattleMultiRoomReserveReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleMultiRoomReserve(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleMultiRoomSearch(TeamBattleMultiRoomSearchReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleMultiRoomSearch(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleMultiShow(TeamBattleMultiShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleMultiShow(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleRecommendDeckShow(TeamBattleRecommendDeckShowReceiveData d)
		{
			var h = global::DeckRecommendMgr.instance;
			if (h != null) h.OnRecvTeamBattleRecommendDeckShow(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleResult(TeamBattleResultReceiveData d)
		{
			var h = global::ResultMgr.instance;
			if (h != null) h.onTeamBattleResult(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleScheduleShow(TeamBattleScheduleShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleScheduleShow(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleScheduleUpdate(TeamBattleScheduleUpdateReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleScheduleUpdate(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleScoreRewardLineup(TeamBattleScoreRewardLineupReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleScoreRewardLineup(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleSoloContinue(TeamBattleSoloContinueReceiveData d)
		{
			isContinueCommand = false;
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleSoloContinue(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleSoloEnd(TeamBattleSoloEndReceiveData d)
		{
			var h = global::ResultMgr.instance;
			if (h != null) h.onTeamBattleSoloEnd(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleSoloPartnerInfo(TeamBattleSoloPartnerInfoReceiveData d)
		{
			var h = global::DeckSl.instance;
			if (h != null) h.OnShowPartnerDeckInfo(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleSoloPartnerRentalDeck(TeamBattleSoloPartnerRentalDeckReceiveData d)
		{
			var h = global::DeckSl.instance;
			if (h != null) h.OnTeamBattleSoloPartnerRentalDeckInfo(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleSoloPartnerShow(TeamBattleSoloPartnerShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleSoloPartnerShow(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleSoloShow(TeamBattleSoloShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleSoloShow(ref d, m_common);
			return 0;
		}

		protected override int onTeamBattleSoloStart(TeamBattleSoloStartReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTeamBattleSoloStart(ref d, m_common);
			return 0;
		}

		protected override int onTeamRaceEntry(TeamRaceEntryReceiveData d)
		{
			var h = global::TeamRaceMgr.instance;
			if (h != null) h.onTeamRaceEntryReceive(ref d, m_common);
			return 0;
		}

		protected override int onTeamRaceResult(TeamRaceResultReceiveData d)
		{
			var h = global::ResultMgr.instance;
			if (h != null) h.onTeamRaceResult(ref d, m_common);
			return 0;
		}

		protected override int onTeamRaceShow(TeamRaceShowReceiveData d)
		{
			var h = global::TeamRaceMgr.instance;
			if (h != null) h.onTeamRaceShowReceive(ref d, m_common);
			return 0;
		}

		protected override int onTowerQuestShow(TowerQuestShowReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onTowerQuestShowSend(ref d, m_common);
			return 0;
		}

		protected override int onTowerRankingShow(TowerRankingShowReceiveData d)
		{
			var h = tower_quest.TowerQuestMgr.instance;
			if (h != null) h.onTowerRankingShow(d, m_common);
			return 0;
		}

		protected override int onTradeShopBuy2(TradeShopBuy2ReceiveData d)
		{
			var h = global::CardExchangeMgr.instance;
			if (h != null) h.onTradeShopBuy2(ref d, m_common);
			return 0;
		}

		protected override int onTradeShopShow2(TradeShopShow2ReceiveData d)
		{
			var h = global::CardExchangeMgr.instance;
			if (h != null) h.onTradeShopShow2(ref d, m_common);
			return 0;
		}

		protected override int onTradeShopLineupShow(TradeShopLineupShowReceiveData d)
		{
			var h = global::CardExchangeMgr.instance;
			if (h != null) h.onTradeShopLineupShow(m_common);
			return 0;
		}

		protected override int onUpdGameOption(UpdGameOptionReceiveData d)
		{
			var h = global::GameMgr.instance;
			if (h != null) h.onGameOptionChange(d, m_common);
			return 0;
		}

		protected override int onUpdPushOption(UpdPushOptionReceiveData d)
		{
			var h = global::GameMgr.instance;
			if (h != null) h.onPushOptionChange(d, m_common);
			return 0;
		}

		protected override int onUserBuffExec(UserBuffExecReceiveData d)
		{
			var h = global::TeamBtMgr.instance;
			if (h != null) h.onUserBuffExec(d, m_common);
			return 0;
		}

		protected override int onUserCreate(UserCreateReceiveData d)
		{
			var h = global::IntroSlPl.instance;
			if (h != null) h.OnUserCreate(d, m_common);
			return 0;
		}

		protected override int onUserProfileShow(UserProfileShowReceiveData d)
		{
			var h = profile.Profile.instance;
			if (h != null) h.onUserProfileShow(d, m_common);
			return 0;
		}

		protected override int onUserSetComment(UserSetCommentReceiveData d)
		{
			var h = profile.Profile.instance;
			if (h != null) h.onUserSetComment(d, m_common);
			return 0;
		}

		protected override int onUserSetName(UserSetNameReceiveData d)
		{
			var h = profile.Profile.instance;
			if (h != null) h.onUserSetName(d, m_common);
			return 0;
		}

		protected override int onWebRequest(WebRequestReceiveData d)
		{
			var h = global::WebMgr.instance;
			if (h != null) h.onWebRequest(d, m_common);
			return 0;
		}
	}
}
