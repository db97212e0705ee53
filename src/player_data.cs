using System;

/// <summary>
/// What the player owns and has chosen; game_data.save writes it whole with BinaryFormatter.
/// </summary>
[Serializable]
public class player_data
{
	public int prizes;
	public int current_armour;
	public int current_shield;
	public int current_weapon;
	public int current_owl;
	public int current_character;
	public int current_area;
	public int coins;
	public int earned_coins;
	public int spent_coins;
	public int current_crystal;
	public int rare_counter;
	public int wings;
	public int ammos;
	public int shields;
	public int lives;
	public int potions;
	public int owls;
	public int chests;

	// a bit a card, room for 100 cards
	public ushort[] cards_mask = new ushort[ ( 100 + 15 ) / 16 ];
	public int[] area_mask = new int[8];
	public ushort[] daily_crystals = new ushort[3];
	public int[] collectibles = new int[ Enum.GetNames( typeof( CollectibleType ) ).Length ];

	public void save()
	{
		game_data.Instance().save();
	}
}
