using UnityEngine;

/// <summary>
/// Turns its transform about y, degrees a second, from the start until stop().
/// </summary>
public class auto_spin : MonoBehaviour {
	public float speed = 30f;

	bool spinning = true;

	void Update () {
		if (spinning) {
			transform.localRotation = transform.localRotation * Quaternion.Euler (0f, speed * Time.deltaTime, 0f);
		}
	}

	public void stop() {
		spinning = false;
	}

	public bool get_spinning() {
		return spinning;
	}
}
