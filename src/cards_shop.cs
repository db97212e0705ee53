/*
 * Runs a card shop screen: a row of card items that the player scrolls by dragging, and a model
 * above them that shows the chosen card and can be turned by dragging elsewhere. init must be
 * called first; it finds the child transforms, builds the row and builds the first model. Update
 * then animates each card and turns a press into either a spin of the model or a scroll of the
 * row. On release it snaps the row to the nearest card and rebuilds the model when the index
 * changes. The scroll offset is kept separately for each page, indexed by current_page.
 */
using UnityEngine;
using UnityEngine.UI;

public class cards_shop : MonoBehaviour {
	public Camera camera;
	public Transform stand_prefab;

	runner _game;
	input input_class;
	float man_dmp;

	Transform _man;
	Transform _shop_mini;
	Image _shop_mini_icon;
	Transform _shop_mini_buttons;
	Text _shop_mini_title;
	Transform _items;
	Transform _current;

	game_data _gamedata;
	parameters_run parms;

	Vector3 drag_start;
	float drag_time;
	float drag_offset_start;
	float drag_angle_start;

	/// <summary>
	/// Model rotation in turns, not degrees: 1 means 360 degrees, applied in Update as man_angle *
	/// 360 when auto_spin is not spinning.
	/// </summary>
	float man_angle;
	float target_angle;
	float angle_dmp;
	/// <summary>
	/// Per-page scroll offsets, with their SmoothDamp velocities and snap targets; sized 6 so page
	/// numbers 1 to 5 index them directly.
	/// </summary>
	float[] offset;
	/// <summary>
	/// Card whose model is shown; chosen when a row drag ends and clamped to the number of cards in
	/// the row.
	/// </summary>
	int index;
	float[] offset_dmp;
	float[] target_offset;
	/// <summary>
	/// Rest position and random phase of each card in the row, used by Update for the bob and sway.
	/// </summary>
	Vector3[] start_positions;
	float[] start_angles;
	Transform[] items;
	int items_count;
	Vector2 swipe;
	Vector2 prev_pos;
	bool pressed;
	bool swiped;

	Transform canvas;
	RectTransform area_characters;
	RectTransform area_items;

	float item_index;

	Transform obj;
	float swipe_time;
	int current_page;

	arthur_shop_items shop_items;

	public void init() {

		_man = transform.FindChild("_man_");
		_items = transform.FindChild("items");
		_current = _items.transform.FindChild("selected");
		_gamedata = game_data.Instance ();

		_game = GameObject.Find ("game").GetComponent<runner> ();

		input_class = gameObject.GetComponent<input> ();

		parms = _game.get_parms();

		canvas = transform.FindChild("Canvas");

		// Fixed capacity of 100 card slots; set_page_items writes one slot per card in
		// shop_items.cards.
		start_positions = new Vector3[100];
		start_angles = new float[100];
		items = new Transform[100];
		offset = new float[6];
		offset_dmp = new float[6];
		target_offset = new float[6];

		current_page = 1;

		shop_items = parms.gameObject.GetComponent<arthur_shop_items> ();

		clear_items();
		set_page_items ();

		// set_page_items already built the model once; this call destroys it and builds it again
		// from the same index.
		generate_object ();

	}

	void Start() {
	}


	public void button_action() {
	}

	public void fold_all(int _exclude) {
	}


	/// <summary>
	/// Replaces the shown model with one for the card at index; the previous instance is destroyed
	/// first so only one exists under _man.
	/// </summary>
	void generate_object() {
		if (obj != null) {
			Destroy (obj.gameObject);
			obj = null;
		}

		Transform [] list = shop_items.cards;

		Transform temp = list [index].gameObject.GetComponent<arthur_card> ().model_prefab;

		// A card with no model, or one the player does not own according to game_data, shows
		// stand_prefab instead.
		if (temp == null || !_gamedata.owned_card(index)) {
			temp = stand_prefab;
		}

		if (temp != null) {
			obj = Instantiate (temp, Vector3.zero, Quaternion.Euler (0f, 180f, 0f)) as Transform;
			obj.transform.parent = _man;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;

			float scale = list [index].gameObject.GetComponent<arthur_card> ().model_scale;

			// Size is the prefab's own scale times the card's model_scale, halved; e.g. prefab
			// scale 1 and model_scale 2 give 1.
			obj.transform.localScale = temp.transform.localScale * scale * 0.5f;
			obj.name = "object";
			Animation _anim = obj.gameObject.GetComponent<Animation> ();

			if (_anim != null) {
				AnimationClip _clip = _anim.GetClip ("card");

				if (_clip != null) {
					_anim.Play ("card");
				}	
			}
		}
	}

	/// <summary>
	/// Stores the tapped id in the player data field for the open page: 1 armour, 2 shield, 3
	/// weapon, 4 owl, 5 character; other page values are ignored.
	/// </summary>
	void assign_current_id(int _id) {
		switch (current_page) {
			case 1:
				_gamedata.plr_data.current_armour = _id;
				break;
			case 2:
				_gamedata.plr_data.current_shield = _id;
				break;
			case 3:
				_gamedata.plr_data.current_weapon = _id;
				break;
			case 4:
				_gamedata.plr_data.current_owl = _id;
				break;
			case 5:
				_gamedata.plr_data.current_character = _id;
				break;
			default:
				break;

		}
	}

	/// <summary>
	/// Removes every row child except those whose names contain "selected". Destroy takes effect at
	/// frame end, so childCount and the indices stay fixed during the loop.
	/// </summary>
	void clear_items() {
		for (int i = 0; i < _items.childCount; i++) {
			Transform child = _items.GetChild (i);

			if (child.name.Contains ("selected")) {
				continue;
			}

			Destroy (child.gameObject);
		}
	}


	void set_indices() {

	}
		
	/// <summary>
	/// Rebuilds the row from shop_items.cards: each card is instantiated under _items at 0.4 scale,
	/// laid out 0.4 apart from x -0.4 (card 2 sits at 0.4), and given a random phase for the Update
	/// animation.
	/// </summary>
	void set_page_items() {
		Transform [] list = shop_items.cards;

		generate_object ();

		if (list != null) {

			for (int i = 0; i < list.Length; i++) {

				Vector3 temp_scale = new Vector3 (0.4f, 0.4f, 0.4f);

				Transform temp = Instantiate (list[i], Vector3.zero, Quaternion.identity) as Transform;

				temp.transform.parent = _items.transform;

				temp.transform.localPosition = new Vector3 (-0.4f + i * 0.4f, -0.125f, 0f);
				temp.transform.localRotation = Quaternion.identity;
				temp.transform.localScale = temp_scale;

				Animation _anim = temp.gameObject.GetComponent<Animation> ();

				if (_anim != null) {
					AnimationClip _clip = _anim.GetClip ("shop");

					if (_clip != null) {
						_anim.Play ("shop");
					}	
				}

				items [i] = temp.transform;

				start_positions [i] = temp.transform.localPosition;
				start_angles [i] = Random.value * 360f;
			}

			items_count = list.Length;
		}

		set_indices ();
	}

	/// <summary>
	/// fn[0] values 1 to 5 switch page, clearing and rebuilding the row; 99 asks runner to close
	/// the shop; other codes do nothing.
	/// </summary>
	public void button_click(int[] fn) {

		switch (fn [0]) {

			case 1:
	
				clear_items ();

				current_page = 1;

				set_page_items ();
			break;

			case 2:
	
				clear_items ();

				current_page = 2;

				set_page_items ();
			break;

			case 3:
				clear_items ();

				current_page = 3;
				set_page_items ();
			break;

			case 4:
	
				clear_items ();

				current_page = 4;
				set_page_items ();
			break;

			case 5:
	
				clear_items ();

				current_page = 5;
				set_page_items ();
			break;

			case 99:

				_game.close_shop (true);
				break;
		}
	}

	void Update () {

		Vector3 temp = _items.transform.localPosition;

		// The row sits 0.2 right of its origin plus the current page's scroll offset.
		temp.x = 0.2f + offset[current_page];

		_items.transform.localPosition = temp;


		for (int i = 0; i < items_count; i++) {

			Transform obj = items [i];

			// Each card sways up to 10 degrees around y with its own phase; cards the player does
			// not own are turned an extra 180 degrees to show their back.
			obj.transform.localRotation = Quaternion.Euler (0f, Mathf.Sin(Time.realtimeSinceStartup + start_angles [i]) * 10 + (_gamedata.owned_card(i)? 0 : 180), 0f);

			Vector3 pos = start_positions [i];
			// Using abs(sin) means cards only rise, up to 0.025 above their rest position.
			pos.y += Mathf.Abs (Mathf.Sin (Time.realtimeSinceStartup / 1.75f + start_angles [i]) * 0.025f);
			obj.transform.localPosition = pos;
		}

		Vector2 swipe_thrs = new Vector2 (parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);

		Vector3 base_pos = camera.WorldToScreenPoint (_items.transform.position);

		Vector2 screen_click_pos = input_class.get_click_pos ();

		Vector3 click_pos = camera.ScreenToWorldPoint(new Vector3(screen_click_pos.x, screen_click_pos.y, base_pos.z - camera.nearClipPlane));

		Ray ray = camera.ScreenPointToRay(new Vector3(screen_click_pos.x, screen_click_pos.y, 100));

		RaycastHit hit;
		BoxCollider col = _items.GetComponent<BoxCollider> ();
		int pos_action = 1;

		// A press that hits the row's BoxCollider within 10 units scrolls the row (pos_action 2);
		// any other press turns the model (pos_action 1).
		if (col.Raycast (ray, out hit, 10f)) {
			click_pos = hit.point;
			pos_action = 2;
		}

		if (input_class.get_click(0)) {
			// Any press stops the model's automatic spin so the drag controls it.
			_man.gameObject.GetComponent<auto_spin> ().stop ();

			if (!pressed) {
				drag_start = click_pos;

				_gamedata.drag_time = 0;

				switch (pos_action) {
				case 1:
						man_angle = drag_angle_start = _man.transform.localRotation.eulerAngles.y / 360f;
					target_angle = man_angle;
					break;
				case 2:
					drag_offset_start = offset [current_page];
					target_offset [current_page] = offset [current_page];
					break;
				}

				pressed = true;

				prev_pos = screen_click_pos;
				swipe = new Vector2 (0f, 0f);
				swiped = false;

				swipe_time = 0;


				// A tap on a child named with "current" whose SphereCollider the ray hits makes
				// that child's gray_id the current item for this page and rebuilds the model;
				// pressed is cleared so no drag continues from this press.
				for (int i = 0; i < _items.childCount; i++) {
					Transform child = _items.GetChild (i);

					if (!child.name.Contains ("current"))
						continue;

					SphereCollider col_selected = child.GetComponent<SphereCollider> ();


					if (col_selected != null && col_selected.Raycast (ray, out hit, 10f)) {
						int id = child.gameObject.GetComponent<gray_id>()._id;

						assign_current_id (id);

						set_indices ();

						generate_object ();

						pos_action = 0;
						pressed = false;

						break;
					}
				}
			} else {
				swipe_time += Time.deltaTime;

				swipe.x += prev_pos.x - screen_click_pos.x;
				swipe.y += prev_pos.y - screen_click_pos.y;
				prev_pos = screen_click_pos;

				switch (pos_action) {
				case 1:
					// Horizontal world movement maps one to one onto turns: dragging 0.25 units
					// left of the start adds a quarter turn.
					target_angle = drag_start.x - click_pos.x + drag_angle_start;

					man_angle = target_angle;
					angle_dmp = 0;

					break;
				case 2:
					// The row follows the press exactly; the velocity is zeroed so the release
					// smoothing starts from rest.
					target_offset [current_page] = click_pos.x - drag_start.x + drag_offset_start;
					offset [current_page] = target_offset [current_page];
					offset_dmp [current_page] = 0f;
					break;
				}

				if (!swiped) {

					// Swipe distance in pixels is scaled to a fraction of the screen, then to
					// centimetres when the screen reports a dpi.
					Vector2 swipe_velocity = swipe;

					swipe_velocity.x /= Screen.width;
					swipe_velocity.y /= Screen.height;

					float screen_width_cm = (Screen.width / Screen.dpi) * 2.54f;
					float screen_height_cm = (Screen.height / Screen.dpi) * 2.54f;

					if (Screen.dpi != 0) {
						swipe_velocity.x *= screen_width_cm;
						swipe_velocity.y *= screen_height_cm;

						swipe_thrs = new Vector2 (parms.player_swipe_h_threshold_cm, parms.player_swipe_v_threshold_cm);
					} else {
						swipe_thrs = new Vector2 (parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);
					}
				}

			}
		} else {

			if (pressed && !swiped) {
				if (pos_action == 1) {
					
				}

				if (pos_action == 2) {

					int last_index = index;

					// A row drag shorter than 0.1 keeps the index. Longer drags pick a card at one
					// per 0.2 of target offset: target -0.45 from start 0 gives floor(2.25) = 2,
					// plus one for a leftward drag, so 3; it is then clamped to 0..items_count-1
					// and the target snapped to -0.6.
					if (Mathf.Abs (offset [current_page] - drag_offset_start) > 0.1f) {
						index = Mathf.FloorToInt (-target_offset [current_page] / 0.2f);
						if (offset [current_page] < drag_offset_start)
							index++;
					}

					index = Mathf.Clamp (index, 0, items_count - 1);

					if (index != last_index) {
						generate_object ();
					}

					target_offset [current_page] = -(index * 0.2f);
				}
			}

			pressed = false;

			swipe = new Vector2 (0f, 0f);
			swiped = false;


			// While not pressed, the offset eases to its target over about 0.125 seconds, capped
			// at speed 500.
			offset [current_page] = Mathf.SmoothDamp (offset [current_page], target_offset [current_page], ref offset_dmp [current_page], 0.125f, 500f);

		}

		// The drag angle is applied only when auto_spin is not turning the model.
		if (!_man.gameObject.GetComponent<auto_spin> ().get_spinning ()) {
			_man.transform.localRotation = Quaternion.Euler (0f, man_angle * 360f, 0f);
		}


	}
}
