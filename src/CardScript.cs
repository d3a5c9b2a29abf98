/*
 * Holds a card's mana cost and the type string that selects its shot.
 */
using UnityEngine;

public class CardScript : MonoBehaviour
{
    public int cost;
    public string card_type;
}
