/*
 * Drives the chest button, the cards shop and the AR marker through s.command strings such as
 * "frame", "tap name" and "touch x y", then reads results off the scene's objects and the player
 * data. loot sums the player's countable rewards, so a chest opening shows as a rise without
 * knowing which prize came.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the chest button, the cards shop and the AR viewer, driven as the example's host drives them
public class scene_tests {
	static int loot (player_data p) {
		return p.coins + p.ammos + p.shields + p.owls + p.potions + p.collectibles.Sum ();
	}

	[Fact]
	public void the_chest_button_dims_offers_a_video_or_shows_the_prizes_and_opens_a_chest () {
		scene s = fresh.scene ();
		player_data p = game_data.Instance ().plr_data;
		canvas_button button = s.buttons ["chest"];
		Image image = s.chest.GetComponent<Image> ();

		// With no video ready, a frame dims the chest to alpha 0.125 and disables its button.
		s.command ("video no");
		s.command ("frame");
		Assert.Equal (0.125f, image.color.a);
		Assert.False (button.enabled);
		// Tapping once a video is ready leaves it ready; the next frame lights _dot and enables
		// the button, and the second tap plays the video and gives loot.
		s.command ("video yes");
		s.command ("tap chest");
		Assert.True (ad_network.video_ready);

		s.command ("frame");
		Assert.True (s.chest.transform.FindChild ("_dot").gameObject.activeSelf);
		Assert.True (button.enabled);
		int before = loot (p);
		s.command ("tap chest");
		Assert.False (ad_network.video_ready);
		Assert.True (loot (p) > before);
		Assert.False (button.enabled);

		// With 2 prizes, the dot shows the count at full alpha, and a tap spends one prize,
		// leaving 1, and gives loot.
		s.command ("prize 2");
		s.command ("frame");
		Transform dot = s.chest.transform.FindChild ("dot");
		Assert.True (dot.gameObject.activeSelf);
		Assert.Equal ("2", dot.FindChild ("txt").GetComponent<Text> ().text);
		Assert.Equal (1f, image.color.a);
		before = loot (p);
		s.command ("tap chest");
		Assert.Equal (1, p.prizes);
		Assert.True (loot (p) > before);
	}

	[Fact]
	public void the_shop_scrolls_to_a_card_turns_its_model_equips_and_closes () {
		scene s = fresh.scene ();
		game_data gd = game_data.Instance ();
		gd.obtain_card (3);
		// Clearing card 0's model_prefab makes the shop show the stand model for that card.
		GameObject.Find ("parameters").GetComponent<arthur_shop_items> ().cards [0].GetComponent<arthur_card> ().model_prefab = null;
		s.command ("shop");
		s.command ("frame");
		Assert.Contains ("page 1 index 0 model stand", s.state ());

		// Dragging left in 30-pixel steps, releasing and waiting 20 frames scrolls to index 3,
		// showing card 3's model.
		foreach (string step in new[] { "touch 420 120", "touch 390 120", "touch 360 120", "touch 330 120", "release", "frame 20" }) {
			s.command (step);
		}
		Assert.Contains ("index 3 model card 3 model", s.state ());
		// A tap without a drag equips the shown card as current_armour.
		s.command ("touch 400 120");
		s.command ("release");
		Assert.Equal (3, gd.plr_data.current_armour);

		Transform man = s.shop.transform.FindChild ("_man_");
		float angle = man.localRotation.eulerAngles.y;
		// A drag lower on the screen turns _man_ instead, and the equipped armour stays 3.
		s.command ("touch 400 350");
		s.command ("touch 450 350");
		s.command ("release");
		Assert.NotEqual (angle, man.localRotation.eulerAngles.y, 1);
		Assert.Equal (3, gd.plr_data.current_armour);

		// On page 2, a tap equips shield 1.
		s.command ("tap page2");
		s.command ("frame");
		s.command ("touch 442 123");
		s.command ("release");
		Assert.Contains ("page 2", s.state ());
		Assert.Equal (1, gd.plr_data.current_shield);

		// Closing hides the shop and returns the game state to shop_enter.
		s.command ("tap close");
		Assert.False (s.shop.gameObject.activeSelf);
		Assert.Equal (gd.shop_enter, s.game.state);
	}

	[Fact]
	public void the_ar_marker_shows_a_hero_while_found_and_toggles_the_dev_pose () {
		scene s = fresh.scene ();
		AudioSource sound = s.marker.GetComponent<AudioSource> ();
		// Lost before any found plays nothing.
		s.command ("lost");
		Assert.Empty (sound.one_shots);

		// Found plays blast once, and after 30 frames the hero holds a sword only when dressed and
		// plays a pose that matches.
		s.command ("found");
		s.command ("frame 30");
		Transform chr = s.marker.transform.FindChild ("character");
		arthur hero = chr.GetComponent<arthur> ();
		Assert.Equal (s.marker.blast, sound.one_shots.Single ());
		Assert.Equal (!hero.get_naked (), hero.attached_sword != null);
		string[] poses = hero.get_naked () ? new[] { "shop_naked" } : new[] { "shop_sword", "shop_armour", "shop_shield" };
		Assert.Contains (poses, chr.GetComponent<Animation> ().IsPlaying);
		// The hero's mesh renderer stays disabled, and the marker text has faded below 0.1 alpha.
		Assert.False (chr.GetComponentsInChildren<SkinnedMeshRenderer> ().Single ().enabled);
		Assert.True (s.marker.text.color.a < 0.1f);

		// Lost removes the character and plays snd_lost.
		s.command ("lost");
		s.command ("frame");
		Assert.Null (s.marker.transform.FindChild ("character"));
		Assert.Equal (s.marker.snd_lost, sound.one_shots.Last ());

		// Each dev tap switches the marker between the origin and (1, 0, 3).
		s.command ("tap dev");
		Assert.Equal (Vector3.zero, s.marker.transform.localPosition);
		s.command ("tap dev");
		Assert.Equal (new Vector3 (1f, 0f, 3f), s.marker.transform.localPosition);
	}
}
