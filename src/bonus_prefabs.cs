using UnityEngine;

/// <summary>
/// The prefabs that show each kind of bonus; crystals holds the 8 crystals of the daily sequence.
/// </summary>
public class bonus_prefabs : MonoBehaviour {
	public Transform bonus_potion;
	public Transform bonus_money_bag;
	public Transform bonus_ammos;
	public Transform bonus_shields;
	public Transform bonus_owls;
	public Transform bonus_armour;
	public Transform bonus_chest;
	public Transform bonus_wings;
	public Transform quest_collectible;
	public Transform bonus_double_coins;
	public Transform bonus_double_score;
	public Transform bonus_carpet;
	public Transform bonus_magnet;
	public Transform[] collectibles;
	public Transform[] crystals;
}
