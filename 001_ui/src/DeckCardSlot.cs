/*
 * Declares DeckCardSlot as an INSMonoBehaviour subclass that adds no fields or methods.
 */
using UnityEngine;

public class DeckCardSlot : INSMonoBehaviour {
}
