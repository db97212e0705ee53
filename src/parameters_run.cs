using UnityEngine;

/// <summary>
/// The run's tuning: swipe thresholds (screen fractions, and centimetres where the dpi is known) and
/// the units of the bonuses.
/// </summary>
public class parameters_run : MonoBehaviour {
	public float player_swipe_h_threshold = 0.05f;
	public float player_swipe_v_threshold = 0.05f;
	public float player_swipe_h_threshold_cm = 0.5f;
	public float player_swipe_v_threshold_cm = 0.5f;
	public int coinbag_units = 50;
	public int ammo_units = 5;
	public int wings_units = 1;
}
