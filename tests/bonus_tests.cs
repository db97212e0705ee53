/*
 * Checks how game_data picks and hands out bonuses: choose_bonus for the rare-or-normal draw,
 * choose_game_bonus for bonuses met during a run, and assign_bonus for giving one to the player.
 * Most tests start from fresh.scene(), take game_data.Instance(), and set spawn_area to a new
 * area_descriptor carrying a single distribution rule, so that choose_game_bonus has exactly one
 * rule to follow. The state that steers each choice lives on game_data and its plr_data, such as
 * counters, owned items and the current crystal. Tests therefore change those fields directly
 * between draws and read the outcome from the returned bonus_data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// the bonuses that the run hands out, and the rules that choose them
public class bonus_tests {
	/// <summary>
	/// The two types the rare path of choose_bonus may return; rare draws are matched against this
	/// set.
	/// </summary>
	static readonly BonusType[] rares = { BonusType.Potions, BonusType.Collectible };

	// the spawn area of the run, with one bonus_distribution rule
	static area_descriptor spawn (BonusType type, int every, bool external) {
		GameObject area = new GameObject ("spawn area");
		// every is the number of spawns of that bonus's kind between two awards, and external
		// decides which kind of draw the rule answers, as the distribution test shows.
		scene.rule (area, type, every, external);
		return area.AddComponent<area_descriptor> ();
	}

	/// <summary>
	/// Makes n draws in a row with the same external flag and keeps only the types, so a run such
	/// as None, Coins, None, Coins can be compared in one assert.
	/// </summary>
	static BonusType[] draw (game_data gd, int n, bool external) {
		return Enumerable.Range (0, n).Select (i => gd.choose_game_bonus (external).type).ToArray ();
	}

	[Fact]
	public void a_chosen_bonus_is_given_into_the_player_data () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		// On a fresh player this draw takes the rare path, so the result must be a potion or a
		// collectible.
		bonus_data bd = gd.choose_bonus (true, 1);
		Assert.Contains (bd.type, rares);
		gd.assign_bonus (bd, 1);
		// Exactly one item is given, so potions plus every collectible count must total one,
		// whichever rare was drawn.
		Assert.Equal (1, gd.plr_data.potions + gd.plr_data.collectibles.Sum ());

		// An every of 1 makes the coin rule fire on the very first external draw.
		gd.spawn_area = spawn (BonusType.Coins, 1, true);
		bd = gd.choose_game_bonus (true);
		Assert.Equal (BonusType.Coins, bd.type);
		Assert.Same (s.game.bonus_prefabs.bonus_money_bag, bd.prefab);
		gd.assign_bonus (bd, 1);
		// A second argument of 1 puts the bag's parms.coinbag_units into the player's coins rather
		// than temp_coins.
		Assert.Equal (s.game.parms.coinbag_units, gd.get_coins ());
	}

	[Fact]
	public void choose_bonus_takes_the_tutorial_rare_or_normal_path () {
		fresh.scene ();
		game_data gd = game_data.Instance ();
		player_data p = gd.plr_data;
		// With the third argument true, all thirty draws stay among potions, collectibles and
		// coins, and rare_counter is never touched.
		for (int n = 0; n < 30; n++) {
			Assert.Contains (gd.choose_bonus (true, 1, true).type, new[] { BonusType.Potions, BonusType.Collectible, BonusType.Coins });
			Assert.Equal (0, p.rare_counter);
		}
		for (int n = 0; n < 30; n++) {
			// At zero the rare path fires, and afterwards the counter holds a value from 4 to 8.
			p.rare_counter = 0;
			Assert.Contains (gd.choose_bonus (true, 1).type, rares);
			Assert.InRange (p.rare_counter, 4, 8);
			// Above zero a normal bonus comes and the counter drops by one, so 3 becomes 2.
			p.rare_counter = 3;
			Assert.Contains (gd.choose_bonus (true, 1).type, new[] { BonusType.Coins, BonusType.Ammos, BonusType.Shields, BonusType.Owls });
			Assert.Equal (2, p.rare_counter);
		}
	}

	[Fact]
	public void a_collect_quest_and_the_tutorial_jars_decide_the_game_bonus () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		// A collect quest overrides the area rule: an external draw gives the quest collectible
		// prefab, and a non-external draw gives None.
		gd.quest = new quest_descriptor { type = QuestType.Collect };
		bonus_data bd = gd.choose_game_bonus (true);
		Assert.Equal (BonusType.QuestCollectible, bd.type);
		Assert.Same (s.game.bonus_prefabs.quest_collectible, bd.prefab);
		Assert.Equal (BonusType.None, gd.choose_game_bonus (false).type);

		gd.quest = null;
		gd.tutorial_play = true;
		// With no quest and tutorial_play set, four non-external draws give the fixed jar order
		// Coins 20, Armour 1, Shields 1, Ammos 2.
		bonus_data[] jars = Enumerable.Range (0, 4).Select (i => gd.choose_game_bonus (false)).ToArray ();
		Assert.Equal (new[] { BonusType.Coins, BonusType.Armour, BonusType.Shields, BonusType.Ammos }, jars.Select (b => b.type));
		Assert.Equal (new[] { 20, 1, 1, 2 }, jars.Select (b => b.units));
	}

	[Fact]
	public void a_distribution_rule_gives_its_bonus_every_so_many_spawns_of_its_own_kind () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		gd.spawn_area = spawn (BonusType.Coins, 2, true);
		// An every of 2 on coins means the first external draw gives None and the second gives
		// Coins, and the count then starts again.
		Assert.Equal (new[] { BonusType.None, BonusType.Coins, BonusType.None, BonusType.Coins }, draw (gd, 4, true));
		// Non-external draws never match this external rule.
		Assert.Equal (new[] { BonusType.None, BonusType.None }, draw (gd, 2, false));

		gd.spawn_area = spawn (BonusType.Ammos, 3, false);
		// The Ammos counter is reset so the every-3 rule counts from zero, and the third
		// non-external draw awards parms.ammo_units ammos.
		gd.bonus_counters [(int)BonusType.Ammos] = 0;
		Assert.Equal (new[] { BonusType.None, BonusType.None }, draw (gd, 2, false));
		bonus_data bd = gd.choose_game_bonus (false);
		Assert.Equal (BonusType.Ammos, bd.type);
		Assert.Equal (s.game.parms.ammo_units, bd.units);
		// An external draw against a non-external rule gives None.
		Assert.Equal (BonusType.None, gd.choose_game_bonus (true).type);
	}

	[Fact]
	public void an_external_bonus_is_refused_while_the_player_has_it_and_armour_only_comes_to_a_naked_hero () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		player_data p = gd.plr_data;
		// With none owned, each of these bonuses comes on its own every-1 external rule.
		foreach (BonusType type in new[] { BonusType.Owls, BonusType.Ammos, BonusType.Wings }) {
			gd.spawn_area = spawn (type, 1, true);
			Assert.Equal (type, gd.choose_game_bonus (true).type);
		}
		// Once the player holds one of each, the same rules give None.
		p.owls = p.ammos = p.wings = 1;
		foreach (BonusType type in new[] { BonusType.Owls, BonusType.Ammos, BonusType.Wings }) {
			gd.spawn_area = spawn (type, 1, true);
			Assert.Equal (BonusType.None, gd.choose_game_bonus (true).type);
		}

		// Armour is refused while the run's hero is dressed and given once player_run.naked is
		// set.
		gd.spawn_area = spawn (BonusType.Armour, 1, true);
		Assert.Equal (BonusType.None, gd.choose_game_bonus (true).type);
		s.game.player_run.naked = true;
		Assert.Equal (BonusType.Armour, gd.choose_game_bonus (true).type);
	}

	[Fact]
	public void the_daily_crystal_is_forced_after_five_others_until_three_are_taken () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		player_data p = gd.plr_data;
		gd.spawn_area = spawn (BonusType.Crystal, 1, true);
		// With current_crystal at 1, the five draws before the daily one give crystals whose
		// subtype is not among daily_crystals.
		p.current_crystal = 1;
		for (int n = 0; n < 5; n++) {
			bonus_data other = gd.choose_game_bonus (true);
			Assert.Equal (BonusType.Crystal, other.type);
			Assert.DoesNotContain ((ushort)other.subtype, p.daily_crystals);
		}
		// The sixth draw is forced to daily_crystals[1], the entry current_crystal points at,
		// together with its prefab from crystals.
		bonus_data daily = gd.choose_game_bonus (true);
		Assert.Equal (p.daily_crystals [1], daily.subtype);
		Assert.Same (s.game.bonus_prefabs.crystals [daily.subtype], daily.prefab);

		// Once current_crystal reaches 3, the crystal rule yields None.
		p.current_crystal = 3;
		Assert.Equal (BonusType.None, gd.choose_game_bonus (true).type);
	}

	[Fact]
	public void a_live_boss_brings_ammos_to_a_hero_with_none () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		// An every of 100 keeps the coin rule from firing, so the 5 ammos come from the live boss
		// alone.
		gd.spawn_area = spawn (BonusType.Coins, 100, false);
		s.game.boss_alive = true;
		bonus_data bd = gd.choose_game_bonus (false);
		Assert.Equal (BonusType.Ammos, bd.type);
		Assert.Equal (5, bd.units);

		// With ammos owned and a sword attached, the live boss brings nothing.
		gd.plr_data.ammos = 3;
		s.game.player_run.attached_sword = s.game.transform;
		Assert.Equal (BonusType.None, gd.choose_game_bonus (false).type);
	}

	[Fact]
	public void assign_bonus_goes_to_a_registered_delegate_else_into_the_player_data () {
		fresh.scene ();
		game_data gd = game_data.Instance ();
		player_data p = gd.plr_data;
		bonus_data heard = null;
		// While the static OnAssignBonusAmmos is set, it receives the very same bonus_data and the
		// player's ammos stay 0. It is cleared before the asserts so that a failing assert cannot
		// leave it set for other tests.
		game_data.OnAssignBonusAmmos = b => heard = b;
		bonus_data ammos = new bonus_data { type = BonusType.Ammos, units = 5 };
		gd.assign_bonus (ammos, 1);
		game_data.OnAssignBonusAmmos = null;
		Assert.Same (ammos, heard);
		Assert.Equal (0, p.ammos);
		gd.assign_bonus (ammos, 1);
		Assert.Equal (5, p.ammos);

		bonus_data coins = new bonus_data { type = BonusType.Coins, units = 50 };
		// A second argument of 0 puts coins into temp_coins and leaves p.coins alone, while 1 puts
		// them into p.coins.
		gd.assign_bonus (coins, 0);
		Assert.Equal (new[] { 50, 0 }, new[] { gd.temp_coins, p.coins });
		gd.assign_bonus (coins, 1);
		Assert.Equal (50, p.coins);
		// A collectible adds one at the collectibles index given by its subtype.
		gd.assign_bonus (new bonus_data { type = BonusType.Collectible, subtype = 2 }, 1);
		Assert.Equal (1, p.collectibles [2]);
	}
}
