/*
 * Numbers inventory screen states from Inventory at 0 to AutoLoveUpSelect at 20; values are
 * implicit, so inserting a member shifts every later one.
 */
namespace card_inve {
/*
 * InventoryStateKind
 */
public enum InventoryStateKind : int
{
	Inventory,
	ExpBaseSelect,
	ExpMaterialSelect,
	SphereExpMaterialSelect,
	BuddyExpMaterialSelect,
	EvoBaseSelect,
	EvoMaterialSelect,
	DeckEdit,
	DeckOneEdit,
	SupportDeckEdit,
	SupportDeckOneEdit,
	SellSelect,
	CardMoveSelect,
	Exchange,
	HowToGetCardSelect,
	SphereDeckOneEdit,
	SphereDeckEdit,
	BuddyDeckOneEdit,
	BuddyDeckEdit,
	AutoFusionSelect,
	AutoLoveUpSelect,
};
}
