using UnityEngine;

/// <summary>
/// On each hero model: wears the shield and weapon picked from the shop items at the model's
/// attachment dummies, and plays its poses. The naked model has naked set.
/// </summary>
public class arthur : MonoBehaviour {
	public parameters_run parms;
	public bool naked;
	public Transform attached_sword;

	int shield;
	int weapon;
	bool dress;
	bool shop;
	string init_anim;
	Transform dummy_shield;
	Transform dummy_weapon;

	public bool get_naked() {
		return naked;
	}

	public void set_shield(int i) {
		shield = i;
	}

	public void set_weapon(int i) {
		weapon = i;
	}

	public void set_dress(bool d) {
		dress = d;
	}

	public void set_shop(bool s) {
		shop = s;
	}

	public void set_init_anim(string nm) {
		init_anim = nm;
	}

	public void play_anim(string nm) {
		GetComponent<Animation> ().Play (nm);
	}

	public void search_dummies() {
		foreach (Transform t in GetComponentsInChildren<Transform> ()) {
			if (t.name == "dummy_shield") dummy_shield = t;
			if (t.name == "dummy_weapon") dummy_weapon = t;
		}
	}

	public void wear_shield() {
		wear (parms.GetComponent<arthur_shop_items> ().shields [shield], dummy_shield);
	}

	public void wear_weapon() {
		attached_sword = wear (parms.GetComponent<arthur_shop_items> ().weapons [weapon], dummy_weapon);
	}

	Transform wear(Transform prefab, Transform dummy) {
		Transform t = Instantiate (prefab, dummy.position, dummy.rotation) as Transform;
		t.parent = dummy;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		return t;
	}
}
