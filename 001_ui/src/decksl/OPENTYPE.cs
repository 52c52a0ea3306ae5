/*
 * Numbers deck screen open modes from DeckEdit at 0 to ClearDeckView at 4.
 */
namespace decksl {
/*
 * OpenType
 */
public enum OpenType : int
{
	DeckEdit,
	DeckSelect,
	DeckView,
	MyDeckView,
	ClearDeckView,
};
}
