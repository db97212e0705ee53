using UnityEngine;

/// <summary>
/// A bonus chosen by game_data: what it is, how many units, and the prefab that shows it.
/// </summary>
public class bonus_data
{
	public int units;
	public float scale;
	public Transform prefab;
	public BonusType type;
	public int subtype;
}
