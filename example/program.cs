// The example's start: builds the scene, runs its first frame, then takes a command a line from
// standard input until the input ends.
using System;
using UnityEngine;

public static class program {
	public static void Main () {
		scene s = new scene ();
		player_loop.frame ();
		for (string line = Console.ReadLine (); line != null; line = Console.ReadLine ()) {
			s.command (line);
		}
	}
}
