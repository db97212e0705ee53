using UnityEngine;

/// <summary>
/// On an area's prefab, beside its bonus_distribution rules.
/// </summary>
public class area_descriptor : MonoBehaviour {
	public bool tutorial_area;
}
