using UnityEngine;

/// <summary>
/// The id that a shop card equips.
/// </summary>
public class gray_id : MonoBehaviour {
	public int _id;
}
