using UnityEngine;

/// <summary>
/// A hero: its skinned models and its naked model.
/// </summary>
public class arthur_character : MonoBehaviour {
	public Transform[] skins;
	public Transform naked;
}
