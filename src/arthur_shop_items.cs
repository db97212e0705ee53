using UnityEngine;

/// <summary>
/// On the parameters object: the heroes, shields, weapons and cards that the game offers.
/// </summary>
public class arthur_shop_items : MonoBehaviour {
	public Transform[] characters;
	public Transform[] shields;
	public Transform[] weapons;
	public Transform[] cards;
}
