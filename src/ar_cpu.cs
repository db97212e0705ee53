/*
 * Drives an augmented-reality view. When tracking finds a target, found spawns a randomly equipped
 * character with a particle burst under this object. When tracking is lost, lost destroys that
 * character. Update fades a text and image hint in while nothing is shown and out while a
 * character is shown, following the fade_in flag that found and lost set. Start records the
 * starting local pose so that button_click can switch between it and a zeroed pose.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using LCVRKitFree;

public class ar_cpu : MonoBehaviour {

	public parameters_run parms;
	public Transform rot_btn;
	public Transform ptc_prefab;
	public AudioClip blast;
	public AudioClip snd_lost;
	public Text text;
	public RawImage image;

	Vector3 initPos = Vector3.zero;
	/// <summary>
	/// Replaced in Start by the object's own local rotation.
	/// </summary>
	Quaternion initRot = new Quaternion(0,0,0,0);
	float alpha = 0.0f;
	/// <summary>
	/// Velocity state that SmoothDamp reads and writes each frame, so it must persist between
	/// frames.
	/// </summary>
	float aspd = 0.0f;

	bool fade_in = true;
	bool dev_mode = false;

	Transform chr;

	void Start () {
		initPos = transform.localPosition;
		initRot = transform.localRotation;

		Shader.SetGlobalColor("amb_color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		Shader.SetGlobalColor("fog_color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		Shader.SetGlobalFloat("fog_factor",1.0f);

		Shader.SetGlobalVector("curve",new Vector4(0,0,0,0));

		rot_btn.gameObject.SetActive(false);
	}

	void Update () {
		// The focus mode is requested again on every frame, not once.
		Vuforia.CameraDevice.Instance.SetFocusMode( Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO );

		// Eases alpha toward 1 or 0 with a smoothing time of 0.25 s, capped at 500 units per
		// second.
		if(fade_in)
			alpha = Mathf.SmoothDamp(alpha,1.0f,ref aspd,0.25f,500.0f);
		else
			alpha = Mathf.SmoothDamp(alpha,0.0f,ref aspd,0.25f,500.0f);

		text.color = new Color (1.0f, 1.0f, 1.0f, alpha);
		// The image always shows at half the text's opacity, for example 0.5 when the text is
		// fully opaque.
		image.color = new Color (1.0f, 1.0f, 1.0f, alpha/2);

	}


	public void lost() {
		GoogleAnalytics.Client.SendEventHit( "Legendary", "Augmented Lost", string.Empty, -1 );

		// The lost sound plays only if a character existed, so repeated lost calls stay silent.
		if (chr != null) {
			Destroy(chr.gameObject);
			chr = null;

			GetComponent<AudioSource>().PlayOneShot(snd_lost);
		}
		fade_in = true;
		rot_btn.gameObject.SetActive(false);
	}

	public void found() {
		GoogleAnalytics.Client.SendEventHit( "Legendary", "Augmented Found", string.Empty, -1 );

		GetComponent<AudioSource>().PlayOneShot(blast);
		generate_character();
		fade_in = false;
		rot_btn.gameObject.SetActive(true);
	}

	void generate_character() {

		// Scales a random value to an index. For example, 0.6 with 5 characters gives floor(3.0) =
		// 3.
		int c= (int)Mathf.Floor(UnityEngine.Random.value*(parms.gameObject.GetComponent<arthur_shop_items>().characters.Length));
		arthur_character cs = parms.gameObject.GetComponent<arthur_shop_items>().characters[c].gameObject.GetComponent<arthur_character>();
		

		if (chr != null) {
			Destroy (chr.gameObject);
			chr=null;
		}
		int i = (int)Mathf.Floor (UnityEngine.Random.value * cs.skins.Length); 

		// One chance in eight (0.125) of the naked variant, which later skips the shield and
		// weapon.
		bool naked=(UnityEngine.Random.value<0.125f)?true:false;
		
		chr = Instantiate (naked?cs.naked:cs.skins[i], Vector3.zero, Quaternion.Euler(0, 180.0f, 0)) as Transform;

		if (ptc_prefab != null) {
			Transform blt = Instantiate (ptc_prefab, Vector3.zero, Quaternion.identity) as Transform;
			blt.transform.parent = this.gameObject.transform;
			blt.transform.localPosition = new Vector3 (0, 0.25f, -0.1f);
			blt.transform.localScale = new Vector3(100, 100, 100);
			blt.transform.localRotation = Quaternion.identity;

			// The loop below also visits the root, because GetComponentsInChildren includes it. It
			// expects a ParticleSystem on every transform in the burst.
			blt.GetComponent<ParticleSystem>().startSize = 100;

			Transform[] transforms = blt.GetComponentsInChildren<Transform>();
			foreach(Transform tm in transforms) {
				tm.GetComponent<ParticleSystem>().startSize = 100;
			}
		}

		int sh= (int) Mathf.Floor(UnityEngine.Random.value*(parms.gameObject.GetComponent<arthur_shop_items>().shields.Length));
		int wp= (int) Mathf.Floor(UnityEngine.Random.value*(parms.gameObject.GetComponent<arthur_shop_items>().weapons.Length));


		chr.gameObject.GetComponent<arthur>().parms = parms;
		chr.gameObject.GetComponent<arthur>().set_dress(false);
		if(!naked) {
			chr.gameObject.GetComponent<arthur>().set_shield(sh);
			chr.gameObject.GetComponent<arthur>().set_weapon(wp);
		}
		chr.gameObject.GetComponent<arthur>().set_shop(true);

		// Hides every skinned mesh whose object name contains "Wings".
		foreach(Transform child in chr.GetComponentsInChildren<Transform>()){
			if(child.name.Contains("Wings")){
				child.gameObject.GetComponent<SkinnedMeshRenderer>().enabled=false;
			}
		}
		chr.gameObject.GetComponent<arthur>().search_dummies();
		// Only a provisional animation; the random choice below replaces it.
		chr.gameObject.GetComponent<arthur>().set_init_anim("shop_armour");
		if(!naked) {
			chr.gameObject.GetComponent<arthur>().wear_shield();
			chr.gameObject.GetComponent<arthur>().wear_weapon();
		}
		// Picks 0 to 4. Cases 0, 3 and 4 all play shop_sword, so the sword pose comes up in three
		// of five non-naked spawns.
		int init_anim=(int)Mathf.Floor (UnityEngine.Random.value * (5)); 

		if(naked) {
			chr.gameObject.GetComponent<arthur>().play_anim("shop_naked");
			chr.gameObject.GetComponent<arthur>().set_init_anim("shop_naked");
		}else{
			switch(init_anim) {
			case 0:
				chr.gameObject.GetComponent<arthur>().play_anim("shop_sword");
				chr.gameObject.GetComponent<arthur>().set_init_anim("shop_sword");
				break;
			case 1:
				chr.gameObject.GetComponent<arthur>().play_anim("shop_armour");
				chr.gameObject.GetComponent<arthur>().set_init_anim("shop_armour");
				break;
			case 2:
				chr.gameObject.GetComponent<arthur>().play_anim("shop_shield");
				chr.gameObject.GetComponent<arthur>().set_init_anim("shop_shield");
				break;
			case 3:
				chr.gameObject.GetComponent<arthur>().play_anim("shop_sword");
				chr.gameObject.GetComponent<arthur>().set_init_anim("shop_sword");
				break;
			case 4:
				chr.gameObject.GetComponent<arthur>().play_anim("shop_sword");
				chr.gameObject.GetComponent<arthur>().set_init_anim("shop_sword");
				break;
			}
		}


		// Reparenting resets the local pose, so the 180° spawn rotation is overwritten and the
		// character sits at this object's origin.
		chr.transform.parent = this.gameObject.transform;
		chr.transform.localPosition = Vector3.zero;
		chr.transform.localScale = Vector3.one;
		chr.transform.localRotation = Quaternion.identity;

		chr.name = "character";
	}
	
	/// <summary>
	/// Only fn[0] is read. Codes 301–303 do nothing, and 304 toggles between a zeroed pose and the
	/// pose recorded in Start.
	/// </summary>
	public void button_click( int[] fn ) {
		switch(fn[0]) {
		case 301:
			break;
		case 302:
			break;
		case 303:
			break;
		case 304:
			dev_mode = !dev_mode;
			if(dev_mode) {
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
			}
			else {
				transform.localPosition = initPos;
				transform.localRotation = initRot;
			}
			break;
		}
	}
}
