using UnityEngine;

/// <summary>
/// Marks the collectibles that the game's bonuses may hand out.
/// </summary>
public class arthur_bonus : MonoBehaviour {
}
