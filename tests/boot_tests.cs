/*
 * Boots the game from empty storage, checks the hiscores, tips and daily crystals the first boot
 * makes and that it writes PlayerPrefs.json, then restarts and checks they are read back.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class boot_tests {
	[Fact]
	public void a_first_boot_makes_and_saves_the_data_and_a_later_boot_loads_it () {
		game_data gd = fresh.boot ();
		string[] names = File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "Resources", "names.txt"));
		// Both hiscore modes get 50 entries, each named from Resources/names.txt.
		foreach (int mode in new[] { 0, 1 }) {
			Assert.Equal (50, gd.get_hiscores (mode).Length);
			Assert.All (gd.get_hiscores (mode), h => Assert.Contains (h.name, names));
		}
		Assert.Equal (3, gd.num_tips);
		Assert.Equal (3, gd.plr_data.daily_crystals.Distinct ().Count ());
		Assert.True (File.Exists (Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.json")));

		gd.earn_coins (123);
		// The 123 coins earned before the restart must come back from storage, and real_first_boot
		// must then read 0.
		fresh.restart ();
		game_data later = game_data.Instance ();

		Assert.Equal (0, later.real_first_boot);
		Assert.Equal (123, later.get_coins ());
		Assert.Equal (gd.get_hiscores (1).Select (h => h.score), later.get_hiscores (1).Select (h => h.score));
	}
}
