/*
 * Keeps the run's references for other scripts, spends prizes on chests and moves the game in and
 * out of the cards shop, all through the game_data singleton. Start hands the area prefabs to
 * game_data and adds the video_jukebox, so get_jukebox gives null before the object's first frame.
 * open_shop stores the current state in game_data before switching to CardsShop, and close_shop
 * restores it; a second open_shop before close_shop would store CardsShop itself.
 */
using UnityEngine;
using DawnArenaType;

/// <summary>
/// On the object named "game": the run's scene parts, the prize chest and the cards shop.
/// </summary>
public class runner : MonoBehaviour {
	public parameters_run parms;
	public bonus_prefabs bonus_prefabs;
	public area_descriptor prefab_area_tutorial;
	public Transform prefab_areas;
	public arthur player_run;
	public cards_shop shop;
	public bool boss_alive;
	public GameState state;

	video_jukebox jukebox;
	int tutorial_jar;

	void Start () {
		game_data.Instance ().set_prefab_areas (prefab_areas);
		jukebox = gameObject.AddComponent<video_jukebox> ();
	}

	public parameters_run get_parms() {
		return parms;
	}

	public video_jukebox get_jukebox() {
		return jukebox;
	}

	public arthur get_player_run() {
		return player_run;
	}

	public bool get_boss_alive() {
		return boss_alive;
	}

	// the tutorial's jars, in turn: coins, armour, shields, ammos
	public int get_tutorial_jar() {
		int jar = tutorial_jar;
		tutorial_jar = (tutorial_jar + 1) % 4;
		return jar;
	}

	public void open_chest() {
		game_data gd = game_data.Instance ();

		if (gd.open_prize) {
			gd.plr_data.prizes--;
		}
		gd.assign_bonus (gd.choose_bonus (true, 1), 1);
		gd.plr_data.save ();
	}

	public void open_shop() {
		game_data.Instance ().shop_enter = state;
		state = GameState.CardsShop;
		shop.gameObject.SetActive (true);
		shop.init ();
	}

	public void close_shop(bool save) {
		shop.gameObject.SetActive (false);
		state = game_data.Instance ().shop_enter;
		if (save) {
			game_data.Instance ().plr_data.save ();
		}
	}
}
