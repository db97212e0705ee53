using UnityEngine;

/// <summary>
/// The pointer as the shop reads it: a button held, and where.
/// </summary>
public class input : MonoBehaviour {
	public bool get_click(int button) {
		return Input.GetMouseButton (button);
	}

	public Vector2 get_click_pos() {
		return new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
	}
}
