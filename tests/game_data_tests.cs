/*
 * Exercises game_data's public calls one group per test, each time checking the direct effect and
 * then an edge rule. Tests that need saved data start from fresh.boot() and check persistence in
 * one of two ways: by fresh.restart() followed by a new game_data.Instance(), or by save and load
 * calls on the same instance. Tests about a running level start from fresh.scene() and set
 * plr_data fields directly before calling the method under test.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// game_data's calls, then the rules they rest on
public class game_data_tests {
	/// <summary>
	/// Only the scores of a mode's table, so two tables can be compared by value rather than by
	/// entry identity.
	/// </summary>
	static int[] scores (game_data gd, int mode) {
		return gd.get_hiscores (mode).Select (h => h.score).ToArray ();
	}

	[Fact]
	public void hiscores_rank_the_player_and_survive_a_save_and_load () {
		game_data gd = fresh.boot ();
		hiscore_item[] table = gd.get_hiscores (0);
		// insert_score rewrites the table array in place, so after scoring ten above the top,
		// table[0] is the player's own entry at position 0.
		Assert.True (gd.insert_score ("me", table [0].score + 10, 3, true, table));
		Assert.Equal (0, gd.get_player_score_pos (table));
		Assert.Equal (table [0].score, gd.get_player_score (table));

		// After saving, both tables are spoiled with a million-point entry, and load_scores must
		// restore the saved scores and the player's top place.
		gd.save_scores ();
		int[] saved = scores (gd, 0), saved_distance = scores (gd, 1);
		gd.insert_score ("other", 1000000, 0, false, gd.get_hiscores (0));
		gd.insert_score ("other", 1000000, 0, false, gd.get_hiscores (1));
		gd.load_scores ();
		Assert.Equal (saved, scores (gd, 0));
		Assert.Equal (saved_distance, scores (gd, 1));
		Assert.Equal ("me", gd.get_hiscores (0) [0].name);
	}

	[Fact]
	public void a_players_better_score_replaces_the_entry_and_a_worse_or_zero_one_is_refused () {
		game_data gd = fresh.boot ();
		hiscore_item[] table = gd.get_hiscores (1);
		// One above entry 25 lands mid-table. A lower or zero score from the same player is then
		// refused, and the stored score stays mid.
		int mid = table [25].score + 1;
		Assert.True (gd.insert_score ("me", mid, 0, true, table));
		Assert.False (gd.insert_score ("me", mid - 1, 0, true, table));
		Assert.False (gd.insert_score ("me", 0, 0, true, table));
		Assert.Equal (mid, gd.get_player_score (table));
		// A far better score moves the player's single entry to the top, and the table stays
		// sorted in descending order.
		Assert.True (gd.insert_score ("me", mid + 100000, 0, true, table));
		Assert.Single (table, h => h.player);
		Assert.Equal (0, gd.get_player_score_pos (table));
		Assert.Equal (scores (gd, 1).OrderByDescending (n => n), scores (gd, 1));
	}

	[Fact]
	public void strings_come_in_english_and_tips_are_counted () {
		game_data gd = fresh.boot ();
		Assert.Equal ("Play", gd.get_string ("str_play"));
		// A key with no string gives "----".
		Assert.Equal ("----", gd.get_string ("str_missing"));
		// count_tips recounts from zero, here giving 3.
		gd.num_tips = 0;
		gd.count_tips ();
		Assert.Equal (3, gd.num_tips);
	}

	[Fact]
	public void an_obtained_card_is_owned_and_saved () {
		game_data gd = fresh.boot ();
		gd.obtain_card (17);
		Assert.True (gd.owned_card (17));
		Assert.False (gd.owned_card (16));
		// The card is still owned after a restart, so obtain_card saves it.
		fresh.restart ();
		Assert.True (game_data.Instance ().owned_card (17));
	}

	[Fact]
	public void discounts_are_saved_and_their_reminders_scheduled_and_cancelled () {
		game_data gd = fresh.boot ();
		AndroidNotificationManager notes = AndroidNotificationManager.instance;
		// Clearing first makes the notification counts below start from an empty list.
		gd.cancel_notifications ();
		gd.add_discount (4);
		fresh.restart ();
		gd = game_data.Instance ();
		Assert.Contains (4, gd.discounts_items);

		gd.schedule_discounts_reminder ();
		// The two scheduling calls together leave 29 notifications, and cancel_notifications
		// removes them all.
		Assert.Single (notes.scheduled);
		gd.schedule_remindme_notification ();
		Assert.Equal (29, notes.scheduled.Count);
		gd.cancel_notifications ();
		Assert.Empty (notes.scheduled);
	}

	[Fact]
	public void a_discount_is_added_once_ends_after_a_day_and_reminds_only_with_notifies_on () {
		game_data gd = fresh.boot ();
		gd.cancel_notifications ();
		gd.add_discount (7);
		// A repeated add keeps a single entry for 7.
		gd.add_discount (7);
		gd.add_discount (8);
		Assert.Single (gd.discounts_items, 7);
		// discounts runs parallel to discounts_items, so moving 7's time 25 hours back lets
		// check_discounts drop it while 8 stays.
		gd.discounts [Array.IndexOf (gd.discounts_items, 7)] = DateTime.Now.AddHours (-25);
		gd.check_discounts ();
		Assert.DoesNotContain (7, gd.discounts_items);
		Assert.Contains (8, gd.discounts_items);

		// With notifies at 0, neither scheduling call adds anything.
		gd.set_notifies (0);
		gd.schedule_discounts_reminder ();
		gd.schedule_remindme_notification ();
		Assert.Empty (AndroidNotificationManager.instance.scheduled);
	}

	[Fact]
	public void coins_and_items_are_earned_collected_and_consumed () {
		fresh.scene ();
		game_data gd = game_data.Instance ();
		player_data p = gd.plr_data;
		gd.earn_coins (200);
		// consume_coins takes the amount from the coins and adds the same amount to spent_coins.
		gd.consume_coins (50);
		Assert.Equal (150, gd.get_coins ());
		Assert.Equal (50, p.spent_coins);
		gd.collect_ammos (3);
		gd.collect_shields (2);
		gd.collect_wings (2);
		gd.collect_owls (1);
		gd.collect_potions (3);
		gd.collect_chests (2);
		// Each single consume takes one item, consume_potions takes the given count, and chests
		// are only collected.
		gd.consume_ammos ();
		gd.consume_shields ();
		gd.consume_wings ();
		gd.consume_owls ();
		gd.consume_potions (2);
		Assert.Equal (new[] { 2, 1, 1, 0, 1, 2 }, new[] { p.ammos, p.shields, p.wings, p.owls, p.potions, p.chests });
		// At the fresh current area the checkpoint cost is 100.
		Assert.Equal (100, gd.get_checkpoint_cost ());
		gd.quest = new quest_descriptor { type = QuestType.Crash };
		// Under a crash quest, a crashed jar raises quest_count.
		gd.crash_jar ();
		Assert.Equal (1, gd.quest_count);
		// save_lives_time_now writes lives_time into ObscuredPrefs as its ToBinary value.
		gd.save_lives_time_now ();
		Assert.Equal (gd.lives_time.ToBinary (), ObscuredPrefs.GetLong ("lvst"));
	}

	[Fact]
	public void coins_stay_at_zero_the_cost_is_capped_and_the_tutorial_spends_nothing () {
		fresh.scene ();
		game_data gd = game_data.Instance ();
		player_data p = gd.plr_data;
		gd.earn_coins (100);
		// Consuming more than is held leaves zero coins.
		gd.consume_coins (300);
		Assert.Equal (0, gd.get_coins ());
		// At area 7 the cost is capped at 500.
		p.current_area = 7;
		Assert.Equal (500, gd.get_checkpoint_cost ());

		// In tutorial play, wings and shields are not spent.
		gd.tutorial_play = true;
		p.wings = p.shields = 1;
		gd.consume_wings ();
		gd.consume_shields ();
		Assert.Equal (new[] { 1, 1 }, new[] { p.wings, p.shields });

		// A crashed jar does not count toward a collect quest.
		gd.quest = new quest_descriptor { type = QuestType.Collect };
		gd.crash_jar ();
		Assert.Equal (0, gd.quest_count);
	}

	[Fact]
	public void areas_come_from_the_roots_areainfo_children_and_follow_the_current_area () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		// With current_area at 1, every descriptor getter resolves to the area_descriptor on area
		// 1's area_prefab.
		Assert.Equal (2, gd.get_num_areas ());
		Assert.Equal ("area 1", gd.get_area (1).name);
		gd.plr_data.current_area = 1;
		area_descriptor second = gd.get_area (1).area_prefab.GetComponent<area_descriptor> ();
		Assert.Same (gd.get_area (1), gd.get_current_area ());
		Assert.All (new[] { gd.get_area_descriptor (1), gd.get_current_area_descriptor (), gd.get_curve_area_descriptor (), gd.get_cam_area_descriptor (0),
			gd.get_blocks_area_descriptor (), gd.get_env_area_descriptor (), gd.get_amb_area_descriptor () }, d => Assert.Same (second, d));
		// Passing true makes the blocks getter return null outside tutorial play and the tutorial
		// prefab inside it.
		Assert.Null (gd.get_blocks_area_descriptor (true));
		// Outside tutorial play, consume_wings does spend.
		gd.plr_data.wings = 1;
		gd.consume_wings ();
		Assert.Equal (0, gd.plr_data.wings);

		gd.tutorial_play = true;
		Assert.Same (s.game.prefab_area_tutorial, gd.get_current_area_descriptor ());
		Assert.Same (s.game.prefab_area_tutorial, gd.get_blocks_area_descriptor (true));
	}

	[Fact]
	public void settings_reach_the_sound_sources_and_the_prefs () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		AudioSource sfx = s.game.GetComponent<AudioSource> ();
		// set_sounds sets the effects volume to 0 or 1, and set_music stops or starts the music
		// source.
		gd.set_sounds (0);
		Assert.Equal (0f, sfx.volume);
		gd.set_sounds (1);
		Assert.Equal (1f, sfx.volume);
		gd.set_music (0);
		Assert.False (s.music.isPlaying);
		gd.set_music (1);
		Assert.True (s.music.isPlaying);

		gd.set_notifies (0);
		gd.set_cheats (1);
		// prefs_save writes notifies, cheats and sounds under their prf_ keys.
		gd.prefs_save ();
		Assert.Equal (new[] { 0, 1, 1 }, new[] { PlayerPrefs.GetInt ("prf_notifies"), PlayerPrefs.GetInt ("prf_cheats"), PlayerPrefs.GetInt ("prf_sounds") });
		Assert.True (gd.is_pc ());
		// change_scene loads the named level, and the game object is gone afterwards.
		gd.change_scene ("menu");
		Assert.Equal ("menu", Application.loadedLevelName);
		Assert.Null (GameObject.Find ("game"));
	}

	[Fact]
	public void a_music_clip_switches_and_plays_only_when_it_changes () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		AudioClip theme = new AudioClip { name = "theme" };
		// The false argument turns looping off, and a clip that changes is played.
		gd.set_music (theme, false);
		Assert.Same (theme, s.music.clip);
		Assert.True (s.music.isPlaying);
		Assert.False (s.music.loop);
		s.music.Stop ();
		// Setting the same clip again neither restarts the stopped source nor touches loop.
		gd.set_music (theme);
		Assert.False (s.music.isPlaying);
		Assert.False (s.music.loop);

		// With music off, a new clip is set but not played.
		gd.set_music (0);
		AudioClip battle = new AudioClip { name = "battle" };
		gd.set_music (battle);
		Assert.Same (battle, s.music.clip);
		Assert.False (s.music.isPlaying);
	}
}
