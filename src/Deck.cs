/*
 * An asset that holds the ordered list of cards forming a deck.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Decks/deck.asset", menuName = "Talvebex/deck")]
public class Deck : ScriptableObject {

	public Card[] cards;

}
