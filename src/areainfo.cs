using UnityEngine;

/// <summary>
/// A child of the areas root: the prefab of one area.
/// </summary>
public class areainfo : MonoBehaviour {
	public Transform area_prefab;
}
