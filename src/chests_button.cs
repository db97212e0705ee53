/*
 * Drives a chest button that opens a chest directly when the player holds prizes, or offers a
 * rewarded video when none remain. Update shows the prize count badge, or shows the _dot marker
 * and enables the button only while the jukebox has a video. A completed video opens the chest the
 * same way a held prize does.
 */
using UnityEngine;
using UnityEngine.UI;

public class chests_button : MonoBehaviour {
	runner _game;
	game_data _gamedata;

	Transform dot;
	Transform _dot;

	video_jukebox jukebox;

	void Start () {
		_game = GameObject.Find ("game").GetComponent<runner> ();
		_gamedata = game_data.Instance ();

		dot = transform.FindChild ("dot");
		_dot = transform.FindChild ("_dot");

		jukebox = _game.get_jukebox ();
	}

	void Update() {

		// The jukebox may not exist yet at Start, so it is fetched again each frame until found.
		if (jukebox == null) {
			jukebox = _game.get_jukebox ();
		}
		
		if (_gamedata.plr_data.prizes <= 0) {
			

			dot.gameObject.SetActive (false);

			if (jukebox == null || !jukebox.get_video_available ()) {
				gameObject.GetComponent<canvas_button> ().enabled = false;
				gameObject.GetComponent<Image> ().color = new Color(1f, 1f, 1f, 0.125f);
				_dot.gameObject.SetActive (false);
			} else {
				_dot.gameObject.SetActive (true);
				gameObject.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
				gameObject.GetComponent<canvas_button> ().enabled = true;
			}
		} else {
			gameObject.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
			gameObject.GetComponent<canvas_button> ().enabled = true;
			dot.gameObject.SetActive (true);
			dot.transform.FindChild ("txt").gameObject.GetComponent<Text> ().text = _gamedata.plr_data.prizes.ToString ();
		}
	}

	public void video_failed(int ctx) {
	}

	/// <summary>
	/// Called back after the video started in button_click; opens the chest without setting
	/// open_prize, then dims and disables the button.
	/// </summary>
	public void video_completed(int ctx) {
		_gamedata.fade_white = 0.99f;
		_game.open_chest ();

		GetComponent<canvas_button> ().enabled = false;
		GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.25f);
	}

	public void button_click(int[] fn) {
		// open_prize is reset on each click and set true only on the path that spends a held
		// prize, not on the video path.
		_gamedata.open_prize = false;

		switch (fn [0]) {
			case 410:

				if (_gamedata.plr_data.prizes <= 0) {
					jukebox.play_video (gameObject, -1, 1);
				} else {
					_gamedata.open_prize = true;
					_gamedata.fade_white = 0.99f;
					_game.open_chest ();

					GetComponent<canvas_button> ().enabled = false;
					GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.25f);
				}
				break;
		}
	}
}
