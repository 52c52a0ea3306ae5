/*
 * Title ids with explicit values spaced mostly in tens, so related screens share a decade, such as
 * AreaSelect_Normal 50 to FloorSelect_Normal 52; gaps like 32 to 39 name no member, and a cast
 * from one yields an unnamed value.
 */
namespace menu {
/*
 * Title
 */
public enum Title : int
{
	None							= 0,
	Menu							= 10,
	Home							= 20,
	MainStory						= 30,
	/// <summary>
	/// StoryMenu shares 30 with MainStory, so the two compare equal, a switch cannot list both as
	/// separate cases, and converting 30 to text yields one name for both.
	/// </summary>
	StoryMenu						= 30,
	MainStory_RecollectionPlay		= 31,
	SubStory						= 40,
	AreaSelect_Normal				= 50,
	StageSelect_Normal				= 51,
	FloorSelect_Normal				= 52,
	BattleSelectDeck				= 56,
	BattleSelectParty				= 57,
	BattleSelectPartnerDeckView		= 58,
	TeamSelectEnemy					= 60,
	TeamSelectEnemyDiff				= 61,
	CardExpfusion					= 70,
	CardEvofusion					= 80,
	CardSell						= 90,
	TeamLobbyFriendSearch			= 101,
	Friend_List						= 110,
	Friend_Notice					= 111,
	CardCL							= 120,
	Deck							= 130,
	DeckCopy						= 131,
	Shop_Item						= 141,
	PresentBox						= 150,
	PresentLog						= 151,
	ItemInventory					= 160,
	ExplorePreparation_Result		= 170,
	TeamBtFameBonus					= 171,
	Profile							= 180,
	Mission							= 190,
	Avatar							= 200,
	AvatarShop						= 210,
	AvatarResult					= 220,
	ChatEdit						= 230,
	TeamRaceEntry					= 250,
	CardExchange					= 260,
	CardExchange_Lineup				= 261,
	CardExchange_Material			= 262,
	SelectGacha						= 270,
	TeamBtExBonus					= 280,
	TowerQuest						= 300,
	TowerQuestRanking				= 310,
	RaidResult						= 320,
	PvPResult						= 330,
	CharStory						= 340,
	EventStory						= 350,
	EventPage						= 360,
};
}
