using UnityEngine;

/// <summary>
/// A UI button: a tap sends fn to the target's button_click, unless the component is disabled.
/// </summary>
public class canvas_button : MonoBehaviour {
	public GameObject target;
	public int[] fn;

	public void click() {
		if (enabled) {
			target.SendMessage ("button_click", fn);
		}
	}
}
