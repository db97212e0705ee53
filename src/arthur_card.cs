using UnityEngine;

/// <summary>
/// A card of the shop and the model it shows.
/// </summary>
public class arthur_card : MonoBehaviour {
	public Transform model_prefab;
	public float model_scale = 1f;
}
