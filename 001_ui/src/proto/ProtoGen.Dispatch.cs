/*
 * Maps each protocol method identifier to the receive handler for it, and declares a send hook
 * that takes a JSON string together with such an identifier and handler. getFuncPtr is a pure
 * lookup: it reads no state, changes nothing, and returns a ProtoRecvFunc delegate for a matched
 * identifier or null otherwise. SendCall here does nothing and returns 0, so any behaviour beyond
 * that must come from an override in a derived class. Supporting a new protocol method takes an
 * enum member, a handler with the ProtoRecvFunc signature and a case in the switch; without the
 * case, lookups for it yield null.
 */
using UnityEngine;

namespace proto
{
public partial class ProtoGen
{
	/// <summary>
	/// Returns the handler as a delegate converted from a method group, and the compiler checks
	/// every case's handler against ProtoRecvFunc's signature. Callers must test the result for
	/// null before invoking it, because invoking a null delegate throws NullReferenceException.
	/// Example: getFuncPtr(PROTO_METHOD_DEF.PING) yields a delegate for PingReceive, while an
	/// integer cast to PROTO_METHOD_DEF that matches no case label yields null.
	/// </summary>
	public ProtoRecvFunc getFuncPtr(PROTO_METHOD_DEF def)
	{
		// Every case returns at once, so no break statements are needed and no label falls through
		// to the next. A value that matches no label leaves the switch and reaches the final
		// return. C# rejects two labels with the same constant value, so two enum members sharing
		// one underlying value could not both appear here.
		switch(def)
		{
			// COMMON and CONNECT are routed like any other identifier. Case order does not change
			// the result, because each label matches exactly one value.
			case PROTO_METHOD_DEF.COMMON: 			return CommonReceive;
			case PROTO_METHOD_DEF.CONNECT: 			return ConnectReceive;
			case PROTO_METHOD_DEF.PING: 			return PingReceive;
			case PROTO_METHOD_DEF.HOMESHOW: 			return HomeShowReceive;
			case PROTO_METHOD_DEF.USERCREATE: 			return UserCreateReceive;
			case PROTO_METHOD_DEF.USERSETNAME: 			return UserSetNameReceive;
			case PROTO_METHOD_DEF.USERSETCOMMENT: 			return UserSetCommentReceive;
			case PROTO_METHOD_DEF.NAVISELECT: 			return NaviSelectReceive;
			case PROTO_METHOD_DEF.CARDSHOW: 			return CardShowReceive;
			// Numbered identifiers such as CARDSHOW2 have their own case and handler. A lookup for
			// CARDSHOW never returns CardShow2Receive, so a caller that moves to a numbered
			// variant must also pass the numbered identifier.
			case PROTO_METHOD_DEF.CARDSHOW2: 			return CardShow2Receive;
			case PROTO_METHOD_DEF.CARDFUSION2: 			return CardFusion2Receive;
			case PROTO_METHOD_DEF.CARDEVOLUTION: 			return CardEvolutionReceive;
			case PROTO_METHOD_DEF.CARDSELL: 			return CardSellReceive;
			case PROTO_METHOD_DEF.CARDLOCK: 			return CardLockReceive;
			case PROTO_METHOD_DEF.CARDUNLOCK: 			return CardUnlockReceive;
			case PROTO_METHOD_DEF.CARDCOLLECTIONSHOW: 			return CardCollectionShowReceive;
			case PROTO_METHOD_DEF.CARDCONTAINERSHOW: 			return CardContainerShowReceive;
			case PROTO_METHOD_DEF.CARDMOVE: 			return CardMoveReceive;
			case PROTO_METHOD_DEF.CARDDECKSET: 			return CardDeckSetReceive;
			case PROTO_METHOD_DEF.CARDDECKNAMESET: 			return CardDeckNameSetReceive;
			case PROTO_METHOD_DEF.CARDCONTAINERSELL: 			return CardContainerSellReceive;
			case PROTO_METHOD_DEF.CARDCONTAINERLOCK: 			return CardContainerLockReceive;
			case PROTO_METHOD_DEF.CARDCONTAINERUNLOCK: 			return CardContainerUnlockReceive;
			case PROTO_METHOD_DEF.SUPPORTCARDSLOTUNLOCK: 			return SupportCardSlotUnlockReceive;
			case PROTO_METHOD_DEF.SPHRSHOW: 			return SphrShowReceive;
			case PROTO_METHOD_DEF.SPHRFUSION: 			return SphrFusionReceive;
			case PROTO_METHOD_DEF.SPHRFUSION2: 			return SphrFusion2Receive;
			case PROTO_METHOD_DEF.SPHREVOLUTION: 			return SphrEvolutionReceive;
			case PROTO_METHOD_DEF.SPHRSELL: 			return SphrSellReceive;
			case PROTO_METHOD_DEF.SPHRLOCK: 			return SphrLockReceive;
			case PROTO_METHOD_DEF.SPHRUNLOCK: 			return SphrUnlockReceive;
			// Start and end identifiers for the same activity map to separate handlers. The lookup
			// does not enforce that one is used before the other, so any ordering between them is
			// left to callers and handlers.
			case PROTO_METHOD_DEF.EXPLORESTART: 			return ExploreStartReceive;
			case PROTO_METHOD_DEF.EXPLOREEND: 			return ExploreEndReceive;
			case PROTO_METHOD_DEF.GACHASHOW: 			return GachaShowReceive;
			case PROTO_METHOD_DEF.GACHALINEUPSHOW2: 			return GachaLineupShow2Receive;
			case PROTO_METHOD_DEF.GACHAPLAY2: 			return GachaPlay2Receive;
			case PROTO_METHOD_DEF.GACHAITEMPLAY: 			return GachaItemPlayReceive;
			case PROTO_METHOD_DEF.GACHAODDSSHOW: 			return GachaOddsShowReceive;
			case PROTO_METHOD_DEF.GACHABOXRESET: 			return GachaBoxResetReceive;
			case PROTO_METHOD_DEF.GACHASELECTLINEUPSHOW: 			return GachaSelectLineupShowReceive;
			case PROTO_METHOD_DEF.GACHASELECTEDLISTSHOW: 			return GachaSelectedListShowReceive;
			case PROTO_METHOD_DEF.FRIENDSEARCH: 			return FriendSearchReceive;
			case PROTO_METHOD_DEF.FOLLOWADD: 			return FollowAddReceive;
			case PROTO_METHOD_DEF.FOLLOWUNFOLLOW: 			return FollowUnFollowReceive;
			case PROTO_METHOD_DEF.FOLLOWOFOLLOWSHOW: 			return FollowoFollowShowReceive;
			case PROTO_METHOD_DEF.FOLLOWFOLLOWERSHOW: 			return FollowFollowerShowReceive;
			case PROTO_METHOD_DEF.USERPROFILESHOW: 			return UserProfileShowReceive;
			case PROTO_METHOD_DEF.ITEMSHOW: 			return ItemShowReceive;
			case PROTO_METHOD_DEF.ITEMUSE: 			return ItemUseReceive;
			case PROTO_METHOD_DEF.ITEMEXCHANGE: 			return ItemExchangeReceive;
			case PROTO_METHOD_DEF.ITEMSHOPSHOW: 			return ItemShopShowReceive;
			case PROTO_METHOD_DEF.ITEMSHOPBUY: 			return ItemShopBuyReceive;
			case PROTO_METHOD_DEF.EVENTSHOPSHOW: 			return EventShopShowReceive;
			case PROTO_METHOD_DEF.EVENTSHOPBUY: 			return EventShopBuyReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESOLOSHOW: 			return TeamBattleSoloShowReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERINFO: 			return TeamBattleSoloPartnerInfoReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERSHOW: 			return TeamBattleSoloPartnerShowReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERRENTALDECK: 			return TeamBattleSoloPartnerRentalDeckReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESOLOSTART: 			return TeamBattleSoloStartReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESOLOEND: 			return TeamBattleSoloEndReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESOLOCONTINUE: 			return TeamBattleSoloContinueReceive;
			case PROTO_METHOD_DEF.TEAMBATTLECLEARDECKSHOW: 			return TeamBattleClearDeckShowReceive;
			case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMCREATE: 			return TeamBattleMultiRoomCreateReceive;
			case PROTO_METHOD_DEF.TEAMBATTLEMULTISHOW: 			return TeamBattleMultiShowReceive;
			case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCH: 			return TeamBattleMultiRoomSearchReceive;
			// The three room-search identifiers here each resolve to a distinct handler even
			// though they share a prefix. Matching is on the exact enum value, never on a prefix.
			case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHARTHURTYPE: 			return TeamBattleMultiRoomSearchArthurTypeReceive;
			case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHFORSTRESS: 			return TeamBattleMultiRoomSearchForStressReceive;
			case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMRESERVE: 			return TeamBattleMultiRoomReserveReceive;
			case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMRESERVECANCEL: 			return TeamBattleMultiRoomReserveCancelReceive;
			case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMENTER: 			return TeamBattleMultiRoomEnterReceive;
			case PROTO_METHOD_DEF.TEAMBATTLERESULT: 			return TeamBattleResultReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESCHEDULESHOW: 			return TeamBattleScheduleShowReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESCHEDULEUPDATE: 			return TeamBattleScheduleUpdateReceive;
			case PROTO_METHOD_DEF.TEAMBATTLERECOMMENDDECKSHOW: 			return TeamBattleRecommendDeckShowReceive;
			case PROTO_METHOD_DEF.TEAMBATTLESCOREREWARDLINEUP: 			return TeamBattleScoreRewardLineupReceive;
			case PROTO_METHOD_DEF.STORYMAINSHOW: 			return StoryMainShowReceive;
			case PROTO_METHOD_DEF.STORYMAINSTART: 			return StoryMainStartReceive;
			case PROTO_METHOD_DEF.STORYMAINEND: 			return StoryMainEndReceive;
			case PROTO_METHOD_DEF.STORYSUBSHOW: 			return StorySubShowReceive;
			case PROTO_METHOD_DEF.STORYSUBSTART: 			return StorySubStartReceive;
			case PROTO_METHOD_DEF.STORYSUBEND: 			return StorySubEndReceive;
			case PROTO_METHOD_DEF.STORYEVENTSHOW: 			return StoryEventShowReceive;
			case PROTO_METHOD_DEF.STORYEVENTUNLOCK: 			return StoryEventUnlockReceive;
			case PROTO_METHOD_DEF.STORYSTART: 			return StoryStartReceive;
			case PROTO_METHOD_DEF.USERBUFFEXEC: 			return UserBuffExecReceive;
			case PROTO_METHOD_DEF.MISSIONSHOW: 			return MissionShowReceive;
			case PROTO_METHOD_DEF.MISSIONREWARD: 			return MissionRewardReceive;
			case PROTO_METHOD_DEF.MISSIONURLOPEN: 			return MissionURLOpenReceive;
			case PROTO_METHOD_DEF.SETTUTORIALFLAG: 			return SetTutorialFlagReceive;
			case PROTO_METHOD_DEF.TUTORIALPROGRESS: 			return TutorialProgressReceive;
			case PROTO_METHOD_DEF.CARDLOVEUP: 			return CardLoveUpReceive;
			case PROTO_METHOD_DEF.UPDGAMEOPTION: 			return UpdGameOptionReceive;
			case PROTO_METHOD_DEF.STAMPSHOW: 			return StampShowReceive;
			case PROTO_METHOD_DEF.STAMPDECKSET: 			return StampDeckSetReceive;
			case PROTO_METHOD_DEF.STAGEQUESTSHOW: 			return StageQuestShowReceive;
			case PROTO_METHOD_DEF.TRADESHOPSHOW: 			return TradeShopShowReceive;
			case PROTO_METHOD_DEF.TRADESHOPSHOW2: 			return TradeShopShow2Receive;
			case PROTO_METHOD_DEF.TRADESHOPLINEUPSHOW: 			return TradeShopLineupShowReceive;
			case PROTO_METHOD_DEF.TRADESHOPBUY: 			return TradeShopBuyReceive;
			case PROTO_METHOD_DEF.TRADESHOPBUY2: 			return TradeShopBuy2Receive;
			case PROTO_METHOD_DEF.AUTOFUSIONSHOW: 			return AutoFusionShowReceive;
			case PROTO_METHOD_DEF.AUTOFUSIONSET: 			return AutoFusionSetReceive;
			case PROTO_METHOD_DEF.AUTOLOVEUPSHOW: 			return AutoLoveupShowReceive;
			case PROTO_METHOD_DEF.AUTOLOVEUPSET: 			return AutoLoveupSetReceive;
			case PROTO_METHOD_DEF.TOWERQUESTSHOW: 			return TowerQuestShowReceive;
			case PROTO_METHOD_DEF.TOWERRANKINGSHOW: 			return TowerRankingShowReceive;
			case PROTO_METHOD_DEF.DAILYCLEARRANKSHOW: 			return DailyClearRankShowReceive;
			// ADMINCMD and TEST are mapped with no condition around them, so getFuncPtr returns
			// their handlers in every build that compiles this file.
			case PROTO_METHOD_DEF.ADMINCMD: 			return AdminCmdReceive;
			case PROTO_METHOD_DEF.TEST: 			return TestReceive;
			case PROTO_METHOD_DEF.LIBBATTLEPARAM: 			return LibbattleParamReceive;
			case PROTO_METHOD_DEF.LIBBATTLETEAMBATTLE: 			return LibbattleTeamBattleReceive;
			case PROTO_METHOD_DEF.LIBBATTLEPVP: 			return LibbattlePvpReceive;
			case PROTO_METHOD_DEF.HOWTOGETCARDSHOW: 			return HowToGetCardShowReceive;
			case PROTO_METHOD_DEF.STORYTEAMBATTLESTART: 			return StoryTeamBattleStartReceive;
			case PROTO_METHOD_DEF.STORYTEAMBATTLEEND: 			return StoryTeamBattleEndReceive;
			case PROTO_METHOD_DEF.CHALLENGESHOW: 			return ChallengeShowReceive;
			case PROTO_METHOD_DEF.CARDCATEGORYGET: 			return CardCategoryGetReceive;
			case PROTO_METHOD_DEF.EVENTSHOW: 			return EventShowReceive;
			case PROTO_METHOD_DEF.DECKLIMITSHOW: 			return DeckLimitShowReceive;
			case PROTO_METHOD_DEF.DECKLIMITCARDSHOW: 			return DeckLimitCardShowReceive;
			case PROTO_METHOD_DEF.DECKLIMITCARDFILTER: 			return DeckLimitCardFilterReceive;
			case PROTO_METHOD_DEF.HONORSHOW: 			return HonorShowReceive;
			case PROTO_METHOD_DEF.HONORDECKSHOW: 			return HonorDeckShowReceive;
			case PROTO_METHOD_DEF.HONORDECKSET: 			return HonorDeckSetReceive;
			case PROTO_METHOD_DEF.BUDDYSHOW: 			return BuddyShowReceive;
			case PROTO_METHOD_DEF.BUDDYFUSION: 			return BuddyFusionReceive;
			case PROTO_METHOD_DEF.BUDDYEVOLUTION: 			return BuddyEvolutionReceive;
			case PROTO_METHOD_DEF.BUDDYSELL: 			return BuddySellReceive;
			case PROTO_METHOD_DEF.BUDDYLOCK: 			return BuddyLockReceive;
			case PROTO_METHOD_DEF.BUDDYUNLOCK: 			return BuddyUnlockReceive;
			// The purchase identifiers are grouped per store, each with separate show, complete or
			// restore handlers. Which store's identifier is used is decided by the caller; this
			// lookup only translates the identifier it is given.
			case PROTO_METHOD_DEF.PURCHASECHECK: 			return PurchaseCheckReceive;
			case PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTSHOW: 			return AppStorePurchaseProductShowReceive;
			case PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTCOMPLETE: 			return AppStorePurchaseProductCompleteReceive;
			case PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTSHOW: 			return GooglePlayPurchaseProductShowReceive;
			case PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTCOMPLETE: 			return GooglePlayPurchaseProductCompleteReceive;
			case PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTRESTORE: 			return GooglePlayPurchaseProductRestoreReceive;
			case PROTO_METHOD_DEF.COINUSE: 			return CoinUseReceive;
			case PROTO_METHOD_DEF.PURCHASELIMITSETBIRTHDATE: 			return PurchaseLimitSetBirthDateReceive;
			// This case and the next map to handlers whose names do not follow the enum member's
			// spelling, so searching by the identifier's name will not find the handler; the case
			// label is the only link.
			case PROTO_METHOD_DEF.SQMKPURCHASEPRODUCTSHOW: 			return GalbeliaPurchaseProductShowReceive;
			case PROTO_METHOD_DEF.SQMKPURCHASEPRODUCTCOMPLETE: 			return GalbeliaPurchaseProductCompleteReceive;
			case PROTO_METHOD_DEF.YAHOOPURCHASEPRODUCTSHOW: 			return YahooPurchaseProductShowReceive;
			// Here too the handler name does not follow the identifier's spelling.
			case PROTO_METHOD_DEF.SQEXACCOUNTPURCHASEPRODUCTSHOW: 			return DaltalorAccountPurchaseProductShowReceive;
			case PROTO_METHOD_DEF.WEBGLPURCHASEINFOSYNC: 			return WebglPurchaseInfoSyncReceive;
			case PROTO_METHOD_DEF.PRESENTBOXSHOW: 			return PresentBoxShowReceive;
			case PROTO_METHOD_DEF.PRESENTBOXRECV: 			return PresentBoxRecvReceive;
			case PROTO_METHOD_DEF.PRESENTBOXMULTIRECV2: 			return PresentBoxMultiRecv2Receive;
			case PROTO_METHOD_DEF.UPDPUSHOPTION: 			return UpdPushOptionReceive;
			case PROTO_METHOD_DEF.INVITECODEENTER: 			return InviteCodeEnterReceive;
			case PROTO_METHOD_DEF.SERIALCODEENTER: 			return SerialCodeEnterReceive;
			case PROTO_METHOD_DEF.PVPSHOW: 			return PvpShowReceive;
			case PROTO_METHOD_DEF.PVPSTART: 			return PvpStartReceive;
			case PROTO_METHOD_DEF.PVPSTART2: 			return PvpStart2Receive;
			// DEBUGPVPSTART has its own handler, separate from PvpStartReceive and
			// PvpStart2Receive, so the three start identifiers never share a handler through this
			// lookup.
			case PROTO_METHOD_DEF.DEBUGPVPSTART: 			return DebugPvpStartReceive;
			case PROTO_METHOD_DEF.PVPEND: 			return PvpEndReceive;
			case PROTO_METHOD_DEF.PVPONLINEENTRY: 			return PvpOnlineEntryReceive;
			case PROTO_METHOD_DEF.PVPONLINERESULT: 			return PvpOnlineResultReceive;
			case PROTO_METHOD_DEF.TEAMRACESHOW: 			return TeamRaceShowReceive;
			case PROTO_METHOD_DEF.TEAMRACEENTRY: 			return TeamRaceEntryReceive;
			case PROTO_METHOD_DEF.TEAMRACERESULT: 			return TeamRaceResultReceive;
			case PROTO_METHOD_DEF.COSTUMESHOW: 			return CostumeShowReceive;
			case PROTO_METHOD_DEF.COSTUMESET: 			return CostumeSetReceive;
			case PROTO_METHOD_DEF.AVATARPARTSSHOW: 			return AvatarPartsShowReceive;
			case PROTO_METHOD_DEF.AVATARPARTSDECKSET: 			return AvatarPartsDeckSetReceive;
			case PROTO_METHOD_DEF.AVATARSHOPSHOW: 			return AvatarShopShowReceive;
			case PROTO_METHOD_DEF.AVATARSHOPBUY: 			return AvatarShopBuyReceive;
			// WEBREQUEST and WEBREQUESTTEMPLATE resolve to two different handlers; the template
			// variant does not fall back to the plain one.
			case PROTO_METHOD_DEF.WEBREQUEST: 			return WebRequestReceive;
			case PROTO_METHOD_DEF.WEBREQUESTTEMPLATE: 			return WebRequestTemplateReceive;
			case PROTO_METHOD_DEF.VOTETOP: 			return VoteTopReceive;
			case PROTO_METHOD_DEF.VOTECHARASHOW: 			return VoteCharaShowReceive;
			case PROTO_METHOD_DEF.VOTEUSETICKET: 			return VoteUseTicketReceive;
			case PROTO_METHOD_DEF.VOTETWEETBONUS: 			return VoteTweetBonusReceive;
			case PROTO_METHOD_DEF.FESTOP: 			return FesTopReceive;
			case PROTO_METHOD_DEF.FESENTRY: 			return FesEntryReceive;
			case PROTO_METHOD_DEF.FESTWEETBONUS: 			return FesTweetBonusReceive;
			case PROTO_METHOD_DEF.WEBTRADESHOW: 			return WebTradeShowReceive;
			case PROTO_METHOD_DEF.WEBTRADESHOPLINEUPSHOW: 			return WebTradeShopLineupShowReceive;
			case PROTO_METHOD_DEF.WEBTRADESHOPBUY: 			return WebTradeShopBuyReceive;
			case PROTO_METHOD_DEF.SENGOKUENBUCOLLABOSHOW: 			return SengokuEnbuCollaboShowReceive;
			case PROTO_METHOD_DEF.SENGOKUENBUCOLLABOPLAY: 			return SengokuEnbuCollaboPlayReceive;
			case PROTO_METHOD_DEF.POPUP: 			return PopupReceive;
			case PROTO_METHOD_DEF.POPUPEXEC: 			return PopupExecReceive;
			case PROTO_METHOD_DEF.SHARECODEVERIFY: 			return ShareCodeVerifyReceive;
			case PROTO_METHOD_DEF.SHARECODEPUBLISH: 			return ShareCodePublishReceive;
			// This is the last mapped identifier. Any enum member without a case ends up at the
			// null return below.
			case PROTO_METHOD_DEF.SHARECODEQUIT: 			return ShareCodeQuitReceive;
		}

		// Reached for any value no case covers, including integers cast to PROTO_METHOD_DEF that
		// name no member. Null is the only signal of an unknown identifier, since the method
		// neither throws nor logs.
		return null;
	}
	/// <summary>
	/// The base body ignores json, def and func and returns 0 without calling func, so without an
	/// override a handler passed here never runs. It takes the same identifier type and delegate
	/// type that getFuncPtr deals in, so a caller can pass an identifier together with the handler
	/// looked up for it. Being protected, it can be called only from ProtoGen and derived classes.
	/// </summary>
	protected virtual int SendCall(string json, PROTO_METHOD_DEF def, ProtoGen.ProtoRecvFunc func){ return 0; }

}
}
