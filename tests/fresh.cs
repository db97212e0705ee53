using System.Reflection;
using UnityEngine;
using Xunit;

// game_data and PlayerPrefs are static: one test at a time
[assembly: CollectionBehavior (DisableTestParallelization = true)]

static class fresh {
	// a new device: no prefs, and the first start of the game
	public static game_data boot () {
		PlayerPrefs.DeleteAll ();
		restart ();
		return game_data.Instance ();
	}

	// the program started again on the same device: the same prefs, no game_data yet
	public static void restart () {
		typeof (game_data).GetField ("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
	}

	// the example's scene on a new device, after its first frame
	public static scene scene () {
		Application.LoadLevel ("test");
		boot ();
		scene s = new scene ();
		player_loop.frame ();
		return s;
	}
}
